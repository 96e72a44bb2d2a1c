/*
 * Holds a notification's id and body, fixed at construction; mediators switch on Name.
 */
using MobileEngine.Interfaces;

namespace MobileEngine.Patterns
{
	public class Notification : INotification
	{
		public Notification(int name, object body)
		{
			Name = name;
			Body = body;
		}

		public int Name { get; private set; }
		public object Body { get; private set; }
	}
}
