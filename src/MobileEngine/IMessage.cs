namespace MobileEngine.Interfaces
{
	public interface IMessage
	{
		/// <summary>
		/// Only the send without a body; the overload that takes a body is on Facade alone.
		/// </summary>
		void SendNotification(int name);
	}
}
