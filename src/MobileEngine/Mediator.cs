using System.Collections.Generic;
using MobileEngine.Interfaces;

namespace MobileEngine.Patterns
{
	/// <summary>
	/// Receives the notifications it lists once registered with the Facade.
	/// </summary>
	public class Mediator
	{
		public Mediator()
		{
			MediatorName = GetType().Name;
		}

		public string MediatorName { get; protected set; }

		public virtual void OnRegister()
		{
		}

		public virtual IList<int> ListNotificationInterests()
		{
			return new List<int>();
		}

		public virtual void HandleNotification(INotification notification)
		{
		}
	}
}
