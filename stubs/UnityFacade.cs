// Stand-in for the platform SDK bridge (billing, sign-in, analytics); not the real SDK.
// Billing answers unpaid; only the tests (InternalsVisibleTo) can make it answer paid.
using System.Runtime.CompilerServices;
using UnityEngine;
using MobileEngine.Patterns;

[assembly: InternalsVisibleTo("Tests")]

public class UnityFacade
{
	public enum AfterFailedOp { Return }
	public enum BuyLastCarWay { Buy, Lottery, NormalGift }
	public enum UnlockSceneWay { Star, Gold }

	private static UnityFacade self = new UnityFacade();

	internal bool answerPaid = false;

	public static UnityFacade instance()
	{
		return self;
	}

	public void doBilling(int billingId)
	{
		Debug.Log("billing " + billingId + ": " + (answerPaid ? "paid" : "unpaid"));
		Facade.Instance.SendNotification((int)(answerPaid ? Global.MsgType.OnPaySuccess : Global.MsgType.OnPayFailed), billingId);
	}

	public void more()
	{
		Application.OpenURL(Global.moreUrl);
	}

	public void quit()
	{
		Application.Quit();
	}

	public void login() { report("login"); }
	public void buyCar(int car, int price) { report("buyCar " + car + " " + price); }
	public void buyGift(int giftId) { report("buyGift " + giftId); }
	public void buyLastCar(BuyLastCarWay way) { report("buyLastCar " + way); }
	public void clickGift() { report("clickGift"); }
	public void unlockSecondScene(UnlockSceneWay way) { report("unlockSecondScene " + way); }
	public void unlockThirdScene(UnlockSceneWay way) { report("unlockThirdScene " + way); }
	public void exitLevelByFailed(int big, int sub) { report("exitLevelByFailed " + big + "_" + sub); }
	public void afterFailed(AfterFailedOp op) { report("afterFailed " + op); }
	public void freeLottery() { report("freeLottery"); }

	private void report(string what)
	{
		Debug.Log("sdk " + what);
	}
}
