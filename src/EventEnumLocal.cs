/// <summary>
/// Notification ids of the race scene.
/// </summary>
public static class EventEnumLocal
{
	public const int bossDie = 50;
}
