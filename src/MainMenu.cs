/*
 * Starts the main menu scene. It sets up LocalDB, reads buy tip strings from a JSON resource, and
 * registers the mediator that owns the menu's popups. The menu stays hidden until Show reveals it
 * through nested timers. OnClick turns button names into notifications or platform calls, and the
 * pay callbacks save VIP state.
 */
using UnityEngine;
using LitJson;
using MobileEngine.Patterns;

public class MainMenu : MonoBehaviour {
    void Awake() {
        // Awake runs before Start, so LocalDB is ready when Start and the mediator use it.
        LocalDB.Init();
        Application.targetFrameRate = 30;
        enabled = true;
    }

    void Start() {
        string filePath = "Data/About";
        TextAsset ta = (TextAsset)Resources.Load(filePath);
        // Data/About must hold string fields buySuccess and buyFailed.
        JsonData j = JsonMapper.ToObject(ta.text);
        Global.buySuccessTip = (string)j["buySuccess"];
        Global.buyFailedTip = (string)j["buyFailed"];

        Facade.Instance.RegisterMediator(new MainMenuMediator(this));
        // Show reactivates the object only from a timer callback, so this keeps the menu hidden
        // until then.
        gameObject.SetActive(false);
        enabled = false;

        if (!LocalDB.musicOff) {
            AudioPlayer.instance.playMusic((int)Global.MainMenuMusic.Bg);
        }
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

	void OnDestroy() { 
		LocalDB.save();
	}

    public void Show() {
        // PlayBtn's collider stays off until the inner timer fires, so Play cannot be tapped while
        // the menu appears; a pending login reward popup is raised at that same point.
        transform.Find("PlayBtn").collider.enabled = false;
        GameTimer.Start(0.5f, 1, null, () =>
        {
            GameTimer.Start(1.5f, 1, null, () =>
            {
                transform.Find("PlayBtn").collider.enabled = true;
                if (LocalDB.hasLoginReward) {
                    Facade.Instance.SendNotification((int)Global.MsgType.PopLoginReward);
                }
            }, true);
            gameObject.SetActive(true);
        }, true);
    }

    public void OnClick() {
        if (BasePopupUI.HasUIShow()) {
            return;
        }
        if (!LocalDB.soundOff) {
            AudioPlayer.instance.playSound((int)Global.MainMenuSound.Click);
        }

        string name = UIEventTrigger.current.name;
        switch (name) {
            case "PlayBtn":
                SelectCar.showWeapon = false;
                Facade.Instance.SendNotification((int)Global.MsgType.PopWeapon);
                UnityFacade.instance().login();
                break;
            case "Setting":
                Facade.Instance.SendNotification((int)Global.MsgType.PopSetting);
                break;
            case "MoreGame":
                UnityFacade.instance().more();
                break;
            case "About":
                Facade.Instance.SendNotification((int)Global.MsgType.PopAbout);
                break;
            case "TuiChu":
                UnityFacade.instance().quit();
                break;
            case "Lottery":
                // Tells LotteryDlg it was opened from the main menu, which sets which rule decides
                // whether its Free button shows.
                LotteryDlg.fromId = (int)Global.MsgType.PopMainMenu;
                Facade.Instance.SendNotification((int)Global.MsgType.PopLottery);
                break;
        }
    }

    public void paySuccess(int billingId) {
        Debug.LogError("PaySuccess, " + billingId);
        // Billing id 9 is the only one that changes state here; the mediator also refreshes the
        // login reward VIP object for it.
        if (billingId == 9) {
            LocalDB.updateVipState(true);
        }
		LocalDB.save();
    }

    public void payFailed(int billingId) {
        Debug.LogError("PayFailed, " + billingId);
    }
}
