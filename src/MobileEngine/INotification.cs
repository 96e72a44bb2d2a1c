/*
 * A message passed to mediators: an int id and a payload.
 */
namespace MobileEngine.Interfaces
{
	public interface INotification
	{
		int Name { get; }
		object Body { get; }
	}
}
