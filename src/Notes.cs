/// <summary>
/// Notification ids of the menu scenes. One id space with Global.MsgType: a message sent by one
/// screen's code reaches the mediator of whichever screen is up.
/// </summary>
public static class Notes
{
	public const int MAIN = 0;
	public const int CAR = 1;
	public const int GAME = 2;
	public const int WEAPON = 3;
	public const int SHOP = 4;
	public const int PROP_BUY = 5;
	public const int TASK = 6;
	public const int VIP = 7;
	public const int WEAPONTIP = 8;
	public const int CARTIP = 9;
	public const int BUY_SUCCESS = 10;
	public const int BUY_FAILED = 11;
	public const int GOLD_NOT_ENOUGH = 14;
	public const int GOLD_BUY = 36;
	public const int UPDATE_MONEY = 38;
	public const int LOTTERY = 39;
	public const int GIFTBAG = 40;
}
