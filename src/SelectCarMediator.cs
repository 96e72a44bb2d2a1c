/*
 * Drives the car-selection screen through the facade's notification system. When it is registered,
 * it finds the shared popup dialogs under the scene's popup anchor, hides them and shows the car
 * selector. After that, each subscribed notification does one of three things: it opens one of
 * those dialogs, it passes a money refresh or purchase result to the selector, or it removes this
 * mediator and starts a scene load through the loading panel. The dialog fields are set only in
 * OnRegister, so HandleNotification depends on registration having run first.
 */
using UnityEngine;
using System.Collections;
using MobileEngine.Interfaces;
using MobileEngine.Patterns;
public class SelectCarMediator : Mediator
{
    private SelectCar selectCar;
    private Loading loading;
    private GoldBuyDlg buyGoldDlg;
    private GoldNoEnough goldNoEnough;
    private LotteryDlg lottery;
    private VIPDlg vip;
    private GiftBagDlg gift;

    public SelectCarMediator(SelectCar selectCar)
    {
        this.selectCar = selectCar;
    }

    public override void OnRegister()
    {
        // Every lookup below uses this absolute hierarchy path. If the popup object is missing,
        // Find returns null and reading transform throws.
        Transform popup = GameObject.Find("/Popup/Camera/Anchor/Popup").transform;
        loading = popup.Find("Loading").GetComponent<Loading>();
        EndLoading endLoad = popup.Find("EndLoading").GetComponent<EndLoading>();
        // The end-loading overlay is only shown here and is not stored in a field, so this class
        // never hides it afterwards.
        endLoad.Show();
        buyGoldDlg = popup.Find("GoldBuy").GetComponent<GoldBuyDlg>();
        goldNoEnough = popup.Find("GoldNotEnough").GetComponent<GoldNoEnough>();
        lottery = popup.Find("Lottery").GetComponent<LotteryDlg>();
        vip = popup.Find("VIP").GetComponent<VIPDlg>();
        gift = popup.Find("GiftBag").GetComponent<GiftBagDlg>();

        // The loading panel and all five dialogs start hidden, and each one appears again only
        // when its matching notification arrives.
        loading.hide();
        buyGoldDlg.Hide();
        goldNoEnough.Hide();
        lottery.Hide();
        vip.Hide();
        gift.Hide();
        selectCar.show();
    }

    public override System.Collections.Generic.IList<int> ListNotificationInterests()
    {
        var list = new System.Collections.Generic.List<int>();
        list.Add(Notes.CAR);
        list.Add(Notes.MAIN);
        list.Add(Notes.GOLD_BUY);
        list.Add(Notes.GOLD_NOT_ENOUGH);
        list.Add(Notes.LOTTERY);
        list.Add(Notes.VIP);
        list.Add(Notes.GIFTBAG);
        list.Add(Notes.UPDATE_MONEY);
        list.Add(Notes.BUY_SUCCESS);
        list.Add(Notes.BUY_FAILED);
        return list;
    }

    public override void HandleNotification(INotification notification)
    {
        // Body is read for every notification but is used only by the two purchase-result cases.
        object body = notification.Body;
        int type = notification.Name;
        switch (type)
        {
            case Notes.CAR:
                // The mediator is removed before the load begins, so this screen stops handling
                // notifications once the transition has started.
                Facade.Instance.RemoveMediator(MediatorName);
                loading.Load("SelectLevelUI");
                break;
            case Notes.WEAPON:
                Facade.Instance.RemoveMediator(MediatorName);
                loading.Load("SelectCarUI");
                break;
            case Notes.MAIN:
                Facade.Instance.RemoveMediator(MediatorName);
                loading.Load("MainMenuUI");
                break;
            case Notes.GOLD_BUY:
                buyGoldDlg.Show();
                break;
            case Notes.GOLD_NOT_ENOUGH:
                goldNoEnough.Show();
                break;
            case Notes.LOTTERY:
                lottery.Show();
                break;
            case Notes.VIP:
                vip.Show();
                break;
            case Notes.GIFTBAG:
                gift.Show();
                break;
            case Notes.UPDATE_MONEY:
                selectCar.updateNums();
                break;
            case Notes.BUY_SUCCESS:
                // The cast requires the notification body to be a boxed int; any other body throws
                // InvalidCastException.
                selectCar.paySuccess((int)body);
                break;
            case Notes.BUY_FAILED:
                selectCar.payFailed((int)body);
                break;
        }
    }
}
