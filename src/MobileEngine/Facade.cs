/*
 * The shared Instance holds one name-to-mediator table. A mediator hears only the notifications
 * sent between its RegisterMediator and RemoveMediator calls.
 */
using System.Collections.Generic;
using MobileEngine.Interfaces;

namespace MobileEngine.Patterns
{
	/// <summary>
	/// Keeps the mediators by name and delivers each notification to those that list its id.
	/// </summary>
	public class Facade
	{
		public static readonly Facade Instance = new Facade();

		private Dictionary<string, Mediator> mediators = new Dictionary<string, Mediator>();

		public void RegisterMediator(Mediator mediator)
		{
			// A second mediator with the same name replaces the earlier one, which gets no notice.
			mediators[mediator.MediatorName] = mediator;
			mediator.OnRegister();
		}

		public void RemoveMediator(string name)
		{
			mediators.Remove(name);
		}

		public void SendNotification(int name)
		{
			SendNotification(name, null);
		}

		public void SendNotification(int name, object body)
		{
			INotification note = new Notification(name, body);
			// Iterating a copy lets handlers add or remove mediators mid-dispatch, and
			// ContainsValue skips any mediator removed meanwhile.
			foreach (Mediator m in new List<Mediator>(mediators.Values))
			{
				if (mediators.ContainsValue(m) && m.ListNotificationInterests().Contains(name))
					m.HandleNotification(note);
			}
		}
	}
}
