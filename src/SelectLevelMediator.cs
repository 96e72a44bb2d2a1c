/*
 * Drives the level-selection screen through the facade's notifications. Unlike the car mediator,
 * the constructor itself finds the popup objects, shows the end-loading overlay and hides the
 * loading panel and nine dialogs, so that setup runs as soon as the object is created, before it
 * is registered. OnRegister only shows the level selector. HandleNotification then does one of
 * four things: it opens a dialog, it refreshes the gold and task prop counts, it forwards a
 * purchase result, or it removes this mediator and loads another scene.
 */
using UnityEngine;
using System.Collections;
using MobileEngine.Interfaces;
using MobileEngine.Patterns;

public class SelectLevelMediator : Mediator
{
    private SelectLevel selectLevel;
    private Loading loading;
    private GoldBuyDlg buyGoldDlg;
    private PropBuyDlg buyPropDlg;
    private TaskDlg taskDlg;
    private GoldNoEnough goldNotEnough;
    private LotteryDlg lottery;
    private VIPDlg vip;
    private GiftBagDlg gift;
    private WeaponTipDlg weaponTip;
    private CarTipDlg carTip;

    public SelectLevelMediator(SelectLevel selectLevel)
    {
        // Each Find below depends on this exact hierarchy path and these child names. A missing
        // object makes Find return null, and the next member access throws.
        Transform popup = GameObject.Find("/Popup/Camera/Anchor/Popup").transform;
        loading = popup.Find("Loading").GetComponent<Loading>();
        EndLoading endLoad = popup.Find("EndLoading").GetComponent<EndLoading>();
        endLoad.Show();
        buyGoldDlg = popup.Find("GoldBuy").GetComponent<GoldBuyDlg>();
        buyPropDlg = popup.Find("PropBuy").GetComponent<PropBuyDlg>();
        taskDlg = popup.Find("Target").GetComponent<TaskDlg>();
        goldNotEnough = popup.Find("GoldNotEnough").GetComponent<GoldNoEnough>();
        lottery = popup.Find("Lottery").GetComponent<LotteryDlg>();
        vip = popup.Find("VIP").GetComponent<VIPDlg>();
        gift = popup.Find("GiftBag").GetComponent<GiftBagDlg>();
        weaponTip = popup.Find("WeaponTip").GetComponent<WeaponTipDlg>();
        carTip = popup.Find("CarTip").GetComponent<CarTipDlg>();

        loading.hide();
        buyGoldDlg.Hide();
        buyPropDlg.Hide();
        taskDlg.Hide();
        goldNotEnough.Hide();
        lottery.Hide();
        vip.Hide();
        gift.Hide();
        weaponTip.Hide();
        carTip.Hide();
        // selectLevel is assigned last. OnRegister calls Show on it, so it must be non-null by the
        // time the mediator is registered.
        this.selectLevel = selectLevel;
    }

    public override void OnRegister()
    {
        selectLevel.Show();
    }

    public override System.Collections.Generic.IList<int> ListNotificationInterests()
    {
        // The facade delivers only the IDs in this list to HandleNotification, so a new case in
        // the switch also needs its ID added here.
        var list = new System.Collections.Generic.List<int>();
        list.Add(Notes.MAIN);
        list.Add(Notes.GAME);
        list.Add(Notes.SHOP);
        list.Add(Notes.WEAPON);
        list.Add(Notes.GOLD_BUY);
        list.Add(Notes.PROP_BUY);
        list.Add(Notes.TASK);
        list.Add(Notes.UPDATE_MONEY);
        list.Add(Notes.GOLD_NOT_ENOUGH);
        list.Add(Notes.LOTTERY);
        list.Add(Notes.VIP);
        list.Add(Notes.GIFTBAG);
        list.Add(Notes.WEAPONTIP);
        list.Add(Notes.CARTIP);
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
            case Notes.MAIN:
                // The mediator is removed before each scene load, so this screen stops reacting to
                // notifications once the transition has started.
                Facade.Instance.RemoveMediator(MediatorName);
                loading.Load("MainMenuUI");
                break;
            case Notes.GAME:
                Facade.Instance.RemoveMediator(MediatorName);
                loading.Load("Game");
                break;
            case Notes.SHOP:
                // The shop route is the only one that records where it came from. It stores this
                // scene's own name in a global before this mediator is removed and the shop loads.
                Global.shopFromScene = "SelectLevelUI";
                Facade.Instance.RemoveMediator(MediatorName);
                loading.Load("Shop");
                break;
            case Notes.WEAPON:
                Facade.Instance.RemoveMediator(MediatorName);
                loading.Load("SelectCarUI");
                break;
            case Notes.GOLD_BUY:
                buyGoldDlg.Show();
                break;
            case Notes.PROP_BUY:
                buyPropDlg.Show();
                break;
            case Notes.TASK:
                taskDlg.Show();
                break;
            case Notes.UPDATE_MONEY:
                // A single money change refreshes two views: the selector's gold count and the
                // task dialog's prop counts.
                selectLevel.updateGold();
                taskDlg.updatePropNum();
                break;
            case Notes.GOLD_NOT_ENOUGH:
                goldNotEnough.Show();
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
            case Notes.WEAPONTIP:
                weaponTip.Show();
                break;
            case Notes.CARTIP:
                carTip.Show();
                break;
            case Notes.BUY_SUCCESS:
                // The cast requires a boxed int body; a body of any other type throws
                // InvalidCastException. The same applies to the failure case below.
                selectLevel.paySuccess((int)body);
                break;
            case Notes.BUY_FAILED:
                selectLevel.payFailed((int)body);
                break;
        }

    }
}
