/*
 * Connects the main menu to its popups through notifications. OnRegister finds each dialog under
 * one popup root, shows EndLoading, hides the dialogs and shows the menu. HandleNotification opens
 * dialogs in place for popup messages. For scene changes it first removes itself from the facade,
 * then loads the next scene. Pay results are forwarded to MainMenu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MobileEngine.Interfaces;
using MobileEngine.Patterns;

public class MainMenuMediator : Mediator {
    private MainMenu main;

    private Loading loading;
    private SettingDlg setting;
    private LoginRewardDlg loginRewardDlg;
    private VIPDlg vip;
    private GoldNoEnough goldNotEnough;
    private LotteryDlg lottery;
    private AboutDlg about;

    public MainMenuMediator(MainMenu main) {
        this.main = main;
    }

    public override void OnRegister() {
        // Every dialog is found under this fixed hierarchy path; a missing child makes Find return
        // null and the following GetComponent call throw.
        var popups = GameObject.Find("/Popup/Camera/Anchor/Popup").transform;
        loading = popups.Find("Loading").GetComponent<Loading>();
        EndLoading end = popups.Find("EndLoading").GetComponent<EndLoading>();
        end.Show();
        setting = popups.Find("Setting").GetComponent<SettingDlg>();
        loginRewardDlg = popups.Find("Everyday").GetComponent<LoginRewardDlg>();
        vip = popups.Find("VIP").GetComponent<VIPDlg>();
        goldNotEnough = popups.Find("GoldNotEnough").GetComponent<GoldNoEnough>();
        lottery = popups.Find("Lottery").GetComponent<LotteryDlg>();
        about = popups.Find("About").GetComponent<AboutDlg>();

        // Every dialog starts hidden, and main.Show then starts the menu's timed reveal.
        setting.Hide();
        loginRewardDlg.Hide();
        vip.Hide();
        loading.hide();
        goldNotEnough.Hide();
        lottery.Hide();
        about.Hide();
        main.Show();
    }

    /// <summary>
    /// Only these message ids reach HandleNotification; UpdateLotteryFreeJuice is listed but has no
    /// case there, so this mediator ignores it.
    /// </summary>
    public override IList<int> ListNotificationInterests() {
        IList<int> result = new List<int>();
        result.Add((int)Global.MsgType.PopLevelCraft);
        result.Add((int)Global.MsgType.PopSetting);
        result.Add((int)Global.MsgType.PopShop);
        result.Add((int)Global.MsgType.PopInfiniteLevel);
        result.Add((int)Global.MsgType.UpdateLotteryFreeJuice);
        result.Add((int)Global.MsgType.PopLoginReward);
        result.Add((int)Global.MsgType.PopWeapon);
        result.Add((int)Global.MsgType.PopVIP);
        result.Add((int)Global.MsgType.PopLottery);
        result.Add((int)Global.MsgType.NoGold);
        result.Add((int)Global.MsgType.PopAbout);
        result.Add((int)Global.MsgType.OnPaySuccess);
        result.Add((int)Global.MsgType.OnPayFailed);
        return result;
    }

    public override void HandleNotification(INotification notification) {
        object body = notification.Body;
        int msg = notification.Name;
        switch (msg) {
            case (int)Global.MsgType.PopLevelCraft:
                // Unregistering before Load stops later messages from reaching this scene's
                // dialogs.
                Facade.Instance.RemoveMediator(MediatorName);
                loading.Load("SelectLevelUI");
                break;
            case (int)Global.MsgType.PopSetting:
                setting.Show();
                break;
            case (int)Global.MsgType.PopShop:
                Global.shopFromScene = "MainMenuUI";
                Facade.Instance.RemoveMediator(MediatorName);
                loading.Load("Shop");
                break;
            case (int)Global.MsgType.PopInfiniteLevel:
                Facade.Instance.RemoveMediator(MediatorName);
                LevelItem.clickedItemName = "0_A";
                loading.Load("lv0");
                break;
            case (int)Global.MsgType.PopLoginReward:
                loginRewardDlg.Show();
                break;
            case (int)Global.MsgType.PopWeapon:
                Facade.Instance.RemoveMediator(MediatorName);
                loading.Load("SelectCarUI");
                break;
            case (int)Global.MsgType.PopVIP:
                vip.Show();
                break;
            case (int)Global.MsgType.NoGold:
                goldNotEnough.Show();
                break;
            case (int)Global.MsgType.PopLottery:
                lottery.Show();
                break;
            case (int)Global.MsgType.PopAbout:
                about.Show();
                break;
            case (int) Global.MsgType.OnPaySuccess:
                // The body must be a boxed int billing id; any other body makes the cast throw.
                main.paySuccess((int) body);
                if ((int) body == 9) {
                    loginRewardDlg.updateVipObj();
                }
                break;
            case (int) Global.MsgType.OnPayFailed:
                main.payFailed((int) body);
                break;
        }
    }
}
