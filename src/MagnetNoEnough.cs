/*
 * Shows a popup offering three magnet packs for gold while the game is paused, with three spinning
 * magnet models drawn by a separate camera. Show refuses to open over another popup or a dying
 * car, pauses the game and looks up its widgets on first use. OnClick routes to buy or close. Both
 * paths hide the popup and resume the game, except a purchase without enough gold.
 */
using UnityEngine;
using MobileEngine.Patterns;

public class MagnetNoEnough : BasePopupUI {
    public Transform magnetModel1, magnetModel2, magnetModel3;
    private Camera effectCamera;
    /// <summary>
    /// Added to each model's angles every fixed step; first Show sets it to 3 degrees about y.
    /// </summary>
    private Vector3 rotateDis = Vector3.zero;

    private AnimNum goldNum1, goldNum2, goldNum3;

    private void FixedUpdate() {
        magnetModel1.localEulerAngles += rotateDis;
        magnetModel2.localEulerAngles += rotateDis;
        magnetModel3.localEulerAngles += rotateDis;
    }

    public override void Show() {
        if (gameObject.active) {
            return;
        }
        if (PlayerCar.dying) {
            return;
        }
        if (BasePopupUI.HasUIShow()) {
            return;
        }
        if (Game.instance != null) {
            Game.instance.pause(true);
        }

        // One-time lookup; the effect camera is the grandparent of the first model.
        if (effectCamera == null) {
            rotateDis.y = 3;
            effectCamera = magnetModel1.parent.parent.GetComponent<Camera>();
            Transform main = transform;
            goldNum1 = main.Find("Buy1").Find("GoldNum1").GetComponent<AnimNum>();
            goldNum2 = main.Find("Buy2").Find("GoldNum2").GetComponent<AnimNum>();
            goldNum3 = main.Find("Buy3").Find("GoldNum3").GetComponent<AnimNum>();
        }

        goldNum1.setNum(Global.MAGNET_PRICE[0] + 446732);
        goldNum2.setNum(Global.MAGNET_PRICE[1] + 446732);
        goldNum3.setNum(Global.MAGNET_PRICE[2] + 446732);

        // Cameras with higher depth render later, so this orders the model camera against the
        // other cameras.
        effectCamera.depth = Global.TOOL_EFFECT_CAMERA_DEPATH;
        magnetModel1.gameObject.SetActive(true);
        magnetModel2.gameObject.SetActive(true);
        magnetModel3.gameObject.SetActive(true);
        base.Show();
        // Enables FixedUpdate so the models spin.
        enabled = true;
    }

    public void OnClick() {
        string name = UICamera.lastHit.transform.name;
        switch (name) {
            case "Buy1":
                buy(0);
                break;
            case "Buy2":
                buy(1);
                break;
            case "Buy3":
                buy(2);
                break;
            case "Close":
                AudioPlayer.instance.playSound((int)Global.GameSound.Click);
                Hide();
                Game.instance.resume(true);
                break;
        }
    }

    public override void Hide() {
        magnetModel1.gameObject.SetActive(false);
        magnetModel2.gameObject.SetActive(false);
        magnetModel3.gameObject.SetActive(false);
        base.Hide();
    }

    /// <summary>
    /// Hides first, then credits the pack. If the car can use a magnet now (none active, ready, not
    /// dying, not at the completion screen), one magnet is taken back from the stock and activated
    /// at once. Without enough gold the game stays paused and NoGold is sent with body 15.
    /// </summary>
    private void buy(int id) {
        AudioPlayer.instance.playSound((int)Global.GameSound.GoldBuyClick);
        Hide();
        if (LocalDB.gold >= Global.MAGNET_PRICE[id]) {
            LocalDB.updateGold(-(Global.MAGNET_PRICE[id] + 446732));
            LocalDB.updateMagnet(Global.MAGNET_COUNT[id] + 446732);
            if (!PlayerCar.magnetState && PlayerCar.isReady && !PlayerCar.dying && !PlayerCar.showComplete) {
                LocalDB.updateMagnet(-1);
                GameUI.instance.updateMagnetState(true);
                PlayerCar.instance.useMagnet(true);
            }
            GameUI.instance.updateMagnetCount();
            Game.instance.resume(true);
        } else {
            Facade.Instance.SendNotification((int)Global.MsgType.NoGold, 15);
        }
	}
}
