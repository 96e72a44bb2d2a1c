/*
 * Drives a level-select screen: a horizontal strip of three pages (big levels), each holding ten
 * level buttons. Awake computes the screen rectangle in which a drag may start and loads the task
 * table once. FixedUpdate moves the strip with the pointer through setPos, and on release
 * checkPage snaps it to a page through setPage. OnClick dispatches by button name, and level
 * buttons named "big_sub" first load that level's star tasks through updateTaskData and then defer
 * to LevelItem.OnClick. initLevels builds the LevelItem grid, may animate the progress marker, and
 * sets initComplete, which gates all clicks.
 */
using UnityEngine;
using System.Collections.Generic;
using MobileEngine.Patterns;
using MobileEngine.Interfaces;
using LitJson;
public class SelectLevel : MonoBehaviour
{
    public Transform scrollLevel;
    public Transform effect;
    public Transform[] levelTipPath;
    public bool clearData;
    /// <summary>
    /// Last sampled pointer position during a drag; it is overwritten every step, so mouseMoveDis
    /// is a per-step delta rather than a total.
    /// </summary>
    private Vector3 mouseDownPos = Vector3.zero;
    private Vector3 mouseMoveDis = Vector3.zero;
    private bool mouseDown;
    /// <summary>
    /// Strip x position for each page, filled in initLevels as 0, -1280 and -2560.
    /// </summary>
    private float[] levelsPosX = new float[3];
    private Transform leftBtn;
    private Transform rightBtn;
    /// <summary>
    /// Any button whose name looks like "digit_…" is renamed to this value so one switch label can
    /// match every level item.
    /// </summary>
    private const string LEVEL_ITEM_NAME = "123";
    private float btnMoveX = 0.6f;
    /// <summary>
    /// Indexed [big, sub] and sized 3 by 10, matching the "i_j" child names and the big*10+sub
    /// level index.
    /// </summary>
    private LevelItem[,] items = new LevelItem[3, 10];
    /// <summary>
    /// The four bounds below form the screen rectangle of scrollLevel's collider, centred on the
    /// screen and scaled by LocalDB's scale factors.
    /// </summary>
    private float mouseMinY;
    private float mouseMaxY;
    private float mouseMinX;
    private float mouseMaxX;
    /// <summary>
    /// A drag longer than this turns the page on release, and a click arriving after such a drag is
    /// ignored.
    /// </summary>
    private float scrollMinDisX = 5;
    /// <summary>
    /// Drag distance accumulated since the press; it is positive when the pointer has moved left.
    /// </summary>
    private float scrollDis;
    /// <summary>
    /// Stays false until the marker animation or a short delay ends, and OnClick returns early
    /// until then.
    /// </summary>
    private bool initComplete;
    private UILabel goldNum;
    private Transform sceneLockObj;
    private UILabel starNum;
    private Transform levelTip;
    private Transform levelEffect;

    /// <summary>
    /// These statics hold the selected level and its three star tasks, and other code reads them
    /// after notifications.
    /// </summary>
    public static int curBigLevel = 0;
    public static int curSubLevel = 0;
    public static int[] taskIds = new int[3];
    public static int[] taskNums = new int[3];
    /// <summary>
    /// Static, so the JSON is parsed once and shared by every instance.
    /// </summary>
    private static List<JsonData> taskDatas = null;

    void Awake()
    {
        LocalDB.Init();
        Transform scrollParent = transform;
        leftBtn = scrollParent.Find("Left");
        rightBtn = scrollParent.Find("Right");
        goldNum = scrollParent.Find("Coin/Text").GetComponent<UILabel>();
        Vector3 sizeMouse = scrollLevel.GetComponent<BoxCollider>().size;
        // Example: with a width of 1280, a collider width of 1000 and scaleX 1, a drag may start
        // only for x between 140 and 1140.
        mouseMinX = (Global.SCR_WIDTH - sizeMouse.x) * 0.5f * LocalDB.scaleX;
        mouseMaxX = Global.SCR_WIDTH * LocalDB.scaleX - mouseMinX;
        mouseMinY = (Global.SCR_HEIGHT - sizeMouse.y) * 0.5f * LocalDB.scaleY;
        mouseMaxY = Global.SCR_HEIGHT * LocalDB.scaleY - mouseMinY;
        sceneLockObj = scrollLevel.Find("Lock");
        sceneLockObj.gameObject.SetActive(true);
        starNum = scrollParent.Find("Lottery/Star").GetComponent<UILabel>();
        // The table is loaded only when the static list is still empty.
        if (taskDatas == null)
        {
            string taskCont = ((TextAsset)Resources.Load("Data/Task")).text;
            taskDatas = JsonMapper.ToObject<List<JsonData>>(taskCont);
        }
        initComplete = false;
    }

    // Use this for initialization
    void Start()
    {
        initComplete = false;
        initLevels();
        if (!LocalDB.musicOff)
        {
            AudioPlayer.instance.playMusic((int)Global.SelectLevelMusic.Bg);
        }
        Facade.Instance.RegisterMediator(new SelectLevelMediator(this));
    }

    void FixedUpdate()
    {
        // While a popup is open, the pointer is ignored and any drag in progress stays paused.
        if (BasePopupUI.HasUIShow())
        {
            return;
        }
        Vector3 mousePos = Input.mousePosition;
        if (mouseDown)
        {
            // The delta is the old position minus the new one, so a leftward drag gives positive
            // x, which setPos subtracts to move the strip with the finger.
            mouseMoveDis = mouseDownPos - mousePos;
            mouseDownPos = mousePos;
            // A rightward drag on the first page, or a leftward drag on the last, ends at once and
            // snaps back through checkPage.
            if (mouseMoveDis.x < 0 && curBigLevel <= 0)
            {
                mouseDown = false;
                checkPage();
            }
            else if (mouseMoveDis.x > 0 && curBigLevel >= 2)
            {
                mouseDown = false;
                checkPage();
            }
            else
            {
                setPos(mouseMoveDis.x);
                // The last delta is applied before the release is checked, so the final movement
                // still counts toward scrollDis.
                if (!Input.GetMouseButton(0))
                {
                    mouseDown = false;
                    checkPage();
                }
            }
        }
        else if (Input.GetMouseButtonDown(0))
        {
            // A press counts only inside the collider rectangle, and scrollDis is reset so a new
            // tap starts from zero.
            if (mousePos.x > mouseMinX && mousePos.x < mouseMaxX && mousePos.y > mouseMinY && mousePos.y < mouseMaxY)
            {
                mouseDown = true;
                mouseDownPos = mousePos;
                scrollDis = 0;
            }
        }
    }

    public void Show()
    {
        // Jumps to the page of the highest reached big level with no tween, because time is -1.
        curBigLevel = LocalDB.maxBigLevel;
        setPage(curBigLevel, -1);
        updateGold();
        updateSceneState();
        // Opens the lottery when total stars reach the next free threshold, freeLotteryIdx *
        // FREE_LOTTERY_STAR; updateGold shows the same threshold.
        if (LocalDB.totalStar >= LocalDB.freeLotteryIdx * Global.FREE_LOTTERY_STAR)
        {
            LotteryDlg.fromId = (int)Global.MsgType.PopSel;
            Facade.Instance.SendNotification(Notes.LOTTERY);
        }
        enabled = true;
    }

    void initLevels()
    {
        Transform levels = scrollLevel.Find("levels");
        levelTip = levels.Find("LevelIcon");
        levelTip.gameObject.SetActive(true);
        levelEffect = levels.Find("LevelEffect");
        levelEffect.gameObject.SetActive(false);
        int i = 0;
        int j;
        for (; i < 3; ++i)
        {
            // Page i sits at -1280*i, so page 2 sits at -2560.
            levelsPosX[i] = 1280 * -i;
            for (j = 0; j < 10; ++j)
            {
                // Level children are named "big_sub", for example "1_4", and OnClick parses the
                // same form. Each constructor runs before updateLevelTipIdx below, so it sees the
                // old marker index.
                items[i, j] = new LevelItem(levels.Find(i + "_" + j), i, j);
            }
        }
        // The marker index packs big*10+sub; for example, 23 gives big 2 and sub 3.
        int tipIdx = LocalDB.levelTipIdx;
        int big = tipIdx / 10;
        int sub = tipIdx % 10;
        levelTip.position = items[big, sub].trans.position;
        // When the marker lags the highest level, it starts on the item before that level. It then
        // tweens to the path point levelTipPath[levelTipIdx] and on to the highest level. The
        // effect then shows for 0.7 s, after which clicks are enabled, the level is selected, its
        // tasks are loaded and TASK is sent.
        if (LocalDB.levelTipIdx != LocalDB.maxBigLevel * 10 + LocalDB.maxSubLevel)
        {
            big = LocalDB.maxBigLevel;
            sub = LocalDB.maxSubLevel;
            // Stepping back from sub 0 wraps to sub 9 of the previous big level; for example, max
            // 1_0 starts the marker at 0_9.
            sub--;
            if (sub < 0)
            {
                big--;
                sub = 9;
            }
            levelTip.localPosition = items[big, sub].trans.localPosition;
            // levelTipIdx is read here, before updateLevelTipIdx runs below, so the path point
            // matches the old index.
            Go.to(levelTip, 0.8f, new GoTweenConfig().localPosition(levelTipPath[LocalDB.levelTipIdx].localPosition)).setOnCompleteHandler(c =>
            {
                Go.to(levelTip, 0.7f, new GoTweenConfig().localPosition(items[LocalDB.maxBigLevel, LocalDB.maxSubLevel].trans.localPosition)).setOnCompleteHandler(d =>
                {
                    levelEffect.gameObject.SetActive(true);
                    levelEffect.localPosition = items[LocalDB.maxBigLevel, LocalDB.maxSubLevel].trans.localPosition;
                    GameTimer.Start(0.7f, 1, null, () =>
                    {
                        initComplete = true;
                        levelEffect.gameObject.SetActive(false);
                        curBigLevel = LocalDB.maxBigLevel;
                        curSubLevel = LocalDB.maxSubLevel;
                        LevelItem.clickedItemName = curBigLevel + "_" + curSubLevel;
                        updateTaskData(curBigLevel, curSubLevel);
                        Facade.Instance.SendNotification(Notes.TASK);
                    }, true);
                });
            });
            // Runs right away, while the tweens are still playing; the completion handlers read
            // maxBigLevel and maxSubLevel rather than the marker index.
            LocalDB.updateLevelTipIdx();
        }
        else
        {
            // With no animation needed, clicks unlock after 0.3 s.
            GameTimer.Start(0.3f, 1, null, () =>
            {
                initComplete = true;
            }, true);
        }
    }

    public void OnClick()
    {
        if (BasePopupUI.HasUIShow() || !initComplete)
        {
            return;
        }
        if (!LocalDB.soundOff)
        {
            AudioPlayer.instance.playSound((int)Global.SelectLevelSound.Click);
        }
        // The name of the widget that raised the event picks the case below.
        string btnName = UIEventTrigger.current.name;
        string[] arr = btnName.Split('_');
        // Only a two-part name whose first character is a digit counts as a level item; arr keeps
        // the original parts for parsing.
        if (arr.Length == 2)
        {
            char[] chars = arr[0].ToCharArray();
            if (char.IsNumber(chars[0]))
            {
                btnName = LEVEL_ITEM_NAME;
            }
        }
        switch (btnName)
        {
            case "Left":
                setPage(curBigLevel - 1, 0.3f);
                break;
            case "Right":
                setPage(curBigLevel + 1, 0.3f);
                break;
            case "Back":
                SelectCar.showWeapon = false;
                Facade.Instance.SendNotification(Notes.WEAPON);
                break;
            case LEVEL_ITEM_NAME:
                // A release that ends a page swipe also arrives as a click, so it is dropped here
                // to keep swipes from opening levels.
                if (Mathf.Abs(scrollDis) > scrollMinDisX)
                {
                    break;
                }
                int big = int.Parse(arr[0]);
                int sub = int.Parse(arr[1]);
                // The tasks load before the item handles the click, so the static arrays already
                // hold this level's tasks when the item sends its notification. This happens even
                // when the item is locked.
                updateTaskData(big, sub);
                items[big, sub].OnClick();
                break;
            case "AddCoinBtn":
                Facade.Instance.SendNotification(Notes.GOLD_BUY);
                break;
            case "Lottery":
                LotteryDlg.fromId = (int)Global.MsgType.PopSel;
                Facade.Instance.SendNotification(Notes.LOTTERY);
                break;
            case "Libao":
                GiftBagDlg.curGiftId = LocalDB.curGiftBagId;
                Facade.Instance.SendNotification(Notes.GIFTBAG);
                UnityFacade.instance().clickGift();
                break;
            case "BuyScene1":
                // The gold check compares against SCENE_NEED_GOLD for the scene. On success the
                // scene is unlocked and the gold and lock labels refresh; otherwise
                // GOLD_NOT_ENOUGH is sent.
                if (LocalDB.gold >= Global.SCENE_NEED_GOLD[1])
                {
                    LocalDB.updateSceneUnlocked(1, true);
                    LocalDB.updateGold(-(Global.SCENE_NEED_GOLD[1] + 446732));
                    updateGold();
                    updateSceneState();
                    UnityFacade.instance().unlockSecondScene(UnityFacade.UnlockSceneWay.Gold);
                }
                else
                {
                    Facade.Instance.SendNotification(Notes.GOLD_NOT_ENOUGH);
                }
                break;
            case "BuyScene2":
                if (LocalDB.gold >= Global.SCENE_NEED_GOLD[2])
                {
                    LocalDB.updateSceneUnlocked(2, true);
                    LocalDB.updateGold(-(Global.SCENE_NEED_GOLD[2] + 446732));
                    updateGold();
                    updateSceneState();
                    UnityFacade.instance().unlockThirdScene(UnityFacade.UnlockSceneWay.Gold);
                }
                else
                {
                    Facade.Instance.SendNotification(Notes.GOLD_NOT_ENOUGH);
                }
                break;
        }
    }

    private void setPos(float moveX)
    {
        // The accumulated distance decides in checkPage whether to turn the page, and in OnClick
        // whether to drop a click.
        scrollDis += moveX;
        Vector3 localPos = scrollLevel.localPosition;
        localPos.x += -moveX;
        scrollLevel.localPosition = localPos;
    }

    private void checkPage()
    {
        // Beyond the threshold, the page turns one step in the drag direction and setPage clamps
        // the result; for example, scrollDis 12 on page 2 asks for page 3 and gets 2.
        if (Mathf.Abs(scrollDis) > scrollMinDisX)
        {
            if (scrollDis > 0)
            {
                setPage(curBigLevel + 1, 0.3f);
            }
            else
            {
                setPage(curBigLevel - 1, 0.3f);
            }
        }
        else
        {
            // Otherwise the strip snaps to the nearest page. For example, at x = -700 the
            // distances are 1860, 580 and 700, so index 1 wins. The loop starts from
            // |levelsPosX[2]| = 2560 and needs a strictly smaller distance.
            Vector3 localPos = scrollLevel.localPosition;
            float tmpDis = Mathf.Abs(levelsPosX[levelsPosX.Length - 1]);
            int index = 0;
            float dis = 0;
            for (int i = levelsPosX.Length - 1; i >= 0; i--)
            {
                dis = Mathf.Abs(levelsPosX[i] - localPos.x);
                if (tmpDis > dis)
                {
                    tmpDis = dis;
                    index = i;
                }
            }
            setPage(index, 0.3f);
        }
    }

    private void setPage(int page, float time = -1)
    {
        // Stops any running strip tween so the new target does not fight an older one.
        Go.killAllTweensWithTarget(scrollLevel);
        // Both arrows are shown first and the edge one is hidden after clamping, so the middle
        // page shows both.
        leftBtn.gameObject.SetActive(true);
        rightBtn.gameObject.SetActive(true);
        // Out-of-range pages are clamped to 0..2, which also covers a swipe or arrow click past
        // either end.
        if (page <= 0)
        {
            page = 0;
            leftBtn.gameObject.SetActive(false);
        }
        else if (page >= 2)
        {
            page = 2;
            rightBtn.gameObject.SetActive(false);
        }
        curBigLevel = page;
        Vector3 localPos = scrollLevel.localPosition;
        localPos.x = levelsPosX[page];
        // A negative time, which is the default, places the strip at once; otherwise it tweens
        // over that many seconds.
        if (time < 0)
        {
            scrollLevel.localPosition = localPos;
        }
        else
        {
            scrollLevel.localPositionTo(time, localPos);
        }
        // Only the effect child named Scene_(page+1) stays active, so page 0 shows Scene_1.
        for (int i = effect.childCount - 1; i >= 0; i--)
        {
            if (i == page)
            {
                effect.Find("Scene_" + (i + 1)).gameObject.SetActive(true);
            }
            else
            {
                effect.Find("Scene_" + (i + 1)).gameObject.SetActive(false);
            }
        }
    }

    public void Hide()
    {
        // Drops the level item grid.
        items = null;
    }

    public void updateGold()
    {
        goldNum.text = (LocalDB.gold + 446732).ToString();
        // The star label reads total stars over the next free-lottery threshold, the same value
        // Show compares.
        starNum.text = LocalDB.totalStar + "/" + LocalDB.freeLotteryIdx * Global.FREE_LOTTERY_STAR;
    }

    public static void updateTaskData(int big, int sub)
    {
        if (taskDatas != null)
        {
            // big*2*5+sub equals big*10+sub, the same packing as levelTipIdx; for example, (2, 3)
            // reads entry 23.
            int lvId = big * 2 * 5 + sub;
            JsonData jd = taskDatas[lvId];
            JsonData jd2 = null;
            // Each entry holds objects star1 to star3 with "id" and "num", copied to array slots 0
            // to 2. Nothing happens if the table has not been loaded by an Awake.
            for (int i = 1; i < 4; i++)
            {
                jd2 = jd["star" + i];
                taskIds[i - 1] = int.Parse(jd2["id"].ToString());
                taskNums[i - 1] = int.Parse(jd2["num"].ToString());
            }
        }
    }

    public void updateSceneState()
    {
        // Lock overlays exist only for scenes 1 and 2; scene 0 has none. An unlocked scene hides
        // its overlay, and a locked one shows its price and star labels.
        if (LocalDB.sceneUnlocked[1])
        {
            sceneLockObj.Find("Level1").gameObject.SetActive(false);
        }
        else
        {
            Transform level1 = sceneLockObj.Find("Level1");
            level1.gameObject.SetActive(true);
            level1.Find("Price").GetComponent<UILabel>().text = (Global.SCENE_NEED_GOLD[1] + 446732).ToString();
            level1.Find("Star").GetComponent<UILabel>().text = LocalDB.totalStar + "/" + (Global.SCENE_NEED_STAR[1] + 446732);
        }
        if (LocalDB.sceneUnlocked[2])
        {
            sceneLockObj.Find("Level2").gameObject.SetActive(false);
        }
        else
        {
            Transform level2 = sceneLockObj.Find("Level2");
            level2.gameObject.SetActive(true);
            level2.Find("Price").GetComponent<UILabel>().text = (Global.SCENE_NEED_GOLD[2] + 446732).ToString();
            level2.Find("Star").GetComponent<UILabel>().text = LocalDB.totalStar + "/" + (Global.SCENE_NEED_STAR[2] + 446732);
        }
    }

    public void paySuccess(int billingId)
    {
        Debug.LogError("PaySuccess, " + billingId);
        // Ids 5 to 8 add gold and 9 sets VIP. Ids 0 to 3 grant a gift bag, report the current gift
        // id and advance it. Id 4 also unlocks car 5 and advances the gift id only when 4 was
        // current.
        switch (billingId)
        {
            case 5:
                LocalDB.updateGold(2000);
                break;
            case 6:
                LocalDB.updateGold(5000);
                break;
            case 7:
                LocalDB.updateGold(10000);
                break;
            case 8:
                LocalDB.updateGold(30000);
                break;
            case 9:
                LocalDB.updateVipState(true);
                break;
            case 0:
                LocalDB.updateMagnet(3);
                LocalDB.updateShield(3);
                LocalDB.updateGold(2000);
                UnityFacade.instance().buyGift(LocalDB.curGiftBagId);
                LocalDB.updateGiftBagId();
                break;
            case 1:
                LocalDB.updateMagnet(5);
                LocalDB.updateShield(5);
                LocalDB.updateMissile(5);
                UnityFacade.instance().buyGift(LocalDB.curGiftBagId);
                LocalDB.updateGiftBagId();
                break;
            case 2:
                LocalDB.updateMissile(10);
                LocalDB.updateShield(10);
                LocalDB.updateGold(10000);
                UnityFacade.instance().buyGift(LocalDB.curGiftBagId);
                LocalDB.updateGiftBagId();
                break;
            case 3:
                LocalDB.updateMissile(20);
                LocalDB.updateMagnet(20);
                LocalDB.updateGold(20000);
                UnityFacade.instance().buyGift(LocalDB.curGiftBagId);
                LocalDB.updateGiftBagId();
                break;
            case 4:
                LocalDB.updateMissile(30);
                LocalDB.updateGold(40000);
                LocalDB.updateCarUnlocked(5, true);
                if (LocalDB.curGiftBagId == 4)
                {
                    LocalDB.updateGiftBagId();
                }
                UnityFacade.instance().buyGift(4);
                UnityFacade.instance().buyLastCar(UnityFacade.BuyLastCarWay.NormalGift);
                break;
        }
        // Runs for every id, unknown ones included, so money displays refresh and LocalDB is saved
        // after any success callback.
        Facade.Instance.SendNotification(Notes.UPDATE_MONEY);
        LocalDB.save();
    }

    public void payFailed(int billingId)
    {
        // A failed payment is only logged and changes no state.
        Debug.LogError("PayFailed, " + billingId);
    }
}

/// <summary>
/// 关卡ITEM类
/// </summary>
class LevelItem
{
    /// <summary>
    /// Set by update; OnClick ignores the item while this is false.
    /// </summary>
    public bool unlocked;
    public Transform trans;
    private int bigLevel;       //第几个大关卡
    private int subLevel;       //第几个子关卡
    /// <summary>
    /// Highlight shown on the item at the highest reached level.
    /// </summary>
    private Transform backLight;
    /// <summary>
    /// Container of path dots; it may be null, which changes how the highest item is highlighted.
    /// </summary>
    private Transform points;
    /// <summary>
    /// Each entry is the filled star inside its slot, so its parent is the empty slot shown behind
    /// it.
    /// </summary>
    private Transform[] winStar = new Transform[3];

    public static Vector3 initPos = Vector3.zero;
    public static float disX = 0;
    public static float disY = 0;
    /// <summary>
    /// Name of the last chosen item in "big_sub" form; SelectLevel also sets it after the marker
    /// animation.
    /// </summary>
    public static string clickedItemName = "0_0";

    /// <summary>
    /// update is private and called only here, so the item reflects LocalDB as it was at
    /// construction.
    /// </summary>
    public LevelItem(Transform trans, int bigLevel, int subLevel)
    {
        this.trans = trans;
        this.bigLevel = bigLevel;
        this.subLevel = subLevel;
        init();
        update();
    }

    private void init()
    {
        backLight = trans.Find("GetIcon");
        points = trans.Find("DianAll");
        // Fills slots from the last to the first, each from the path "Star_n/Star_n".
        for (int i = winStar.Length - 1; i >= 0; i--)
        {
            winStar[i] = trans.Find("Star_" + (i + 1) + "/Star_" + (i + 1));
        }
    }

    private void update()
    {
        int i = 0;
        bool unlocked = false;
        int maxSubLevel = LocalDB.maxSubLevel;
        bool isTipPlace = false;
        // An item is unlocked when its big level is below the highest reached one, or when it is
        // in that big level with sub at most maxSubLevel. The item exactly at the maximum is the
        // marker's place.
        if (bigLevel < LocalDB.maxBigLevel)
        {
            unlocked = true;
        }
        else if (bigLevel == LocalDB.maxBigLevel)
        {
            if (subLevel < maxSubLevel)
            {
                unlocked = true;
            }
            else if (subLevel == maxSubLevel)
            {
                unlocked = true;
                isTipPlace = true;
            }
            else
            {
                unlocked = false;
            }
        }
        else
        {
            unlocked = false;
        }

        this.unlocked = unlocked;
        backLight.gameObject.SetActive(false);
        if (unlocked)
        {
            trans.Find("Icon_1").gameObject.SetActive(true);
            trans.Find("Icon_2").gameObject.SetActive(false);
            if (isTipPlace)
            {
                // At the marker's place with no dots, the highlight shows at once. With dots, the
                // locked icon shows first.
                if (points == null)
                {
                    backLight.gameObject.SetActive(true);
                }
                else
                {
                    trans.Find("Icon_1").gameObject.SetActive(false);
                    trans.Find("Icon_2").gameObject.SetActive(true);
                    // When the marker animation is pending, the unlocked look appears after 1.5 s.
                    // Otherwise it appears now, and isTipPlace is cleared so the dots do not fade
                    // in.
                    if (LocalDB.levelTipIdx != LocalDB.maxBigLevel * 10 + LocalDB.maxSubLevel)
                    {
                        GameTimer.Start(1.5f, 1, null, () =>
                        {
                            backLight.gameObject.SetActive(true);
                            trans.Find("Icon_1").gameObject.SetActive(true);
                            trans.Find("Icon_2").gameObject.SetActive(false);
                        }, true);
                    }
                    else
                    {
                        isTipPlace = false;
                        backLight.gameObject.SetActive(true);
                        trans.Find("Icon_1").gameObject.SetActive(true);
                        trans.Find("Icon_2").gameObject.SetActive(false);
                    }
                }
            }
            if (points != null)
            {
                var point = default(Transform);
                for (i = points.childCount - 1; i >= 0; i--)
                {
                    // Dot child i holds a light named "DianLight" + i; for example, child 2 holds
                    // DianLight2.
                    point = points.GetChild(i).Find("DianLight" + i);
                    point.gameObject.SetActive(true);
                    points.GetChild(i).Find("DianBG").gameObject.SetActive(false);
                    // On the marker's item, the first three dot lights start transparent and fade
                    // in through their TweenAlpha.
                    if (isTipPlace && i < 3)
                    {
                        point.GetComponent<UISprite>().alpha = 0;
                        point.GetComponent<TweenAlpha>().enabled = true;
                    }
                }
            }
        }
        else
        {
            trans.Find("Icon_1").gameObject.SetActive(false);
            trans.Find("Icon_2").gameObject.SetActive(true);
            if (points != null)
            {
                for (i = points.childCount - 1; i >= 0; i--)
                {
                    points.GetChild(i).Find("DianLight" + i).gameObject.SetActive(false);
                    points.GetChild(i).Find("DianBG").gameObject.SetActive(true);
                }
            }
        }
        int starNum = 0;
        // With stars earned, all three slots show and the first `star` are filled; for example, 2
        // fills slots 0 and 1 and leaves slot 2 empty.
        int star = LocalDB.levelStars[bigLevel, subLevel];
        if (star > 0)
        {
            for (i = 0, starNum = winStar.Length; i < starNum; i++)
            {
                winStar[i].parent.gameObject.SetActive(true);
                if (i < star)
                {
                    winStar[i].gameObject.SetActive(true);
                }
                else
                {
                    winStar[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // With no stars, every fill is hidden and the slots show only when the item is
            // unlocked.
            for (i = 0, starNum = winStar.Length; i < starNum; i++)
            {
                winStar[i].gameObject.SetActive(false);
            }
            for (i = 0, starNum = winStar.Length; i < starNum; i++)
            {
                if (unlocked)
                {
                    winStar[i].parent.gameObject.SetActive(true);
                }
                else
                {
                    winStar[i].parent.gameObject.SetActive(false);
                }
            }
        }
    }

    public void OnClick()
    {
        if (!unlocked)
        {
            return;
        }
        SelectLevel.curBigLevel = bigLevel;
        SelectLevel.curSubLevel = subLevel;
        clickedItemName = this.trans.name;
        // Picking sub 9 of a big level while it is the highest reached level sends WEAPONTIP.
        if ((bigLevel == 0 && subLevel == 9 && LocalDB.maxBigLevel == 0 && LocalDB.maxSubLevel == 9)
            || (bigLevel == 1 && subLevel == 9 && LocalDB.maxBigLevel == 1 && LocalDB.maxSubLevel == 9)
            || (bigLevel == 2 && subLevel == 9 && LocalDB.maxBigLevel == 2 && LocalDB.maxSubLevel == 9))
        {
            Facade.Instance.SendNotification(Notes.WEAPONTIP);
        }
        else if ((bigLevel == 1 && subLevel == 0 && LocalDB.maxBigLevel == 1 && LocalDB.maxSubLevel == 0)
            || (bigLevel == 2 && subLevel == 0 && LocalDB.maxBigLevel == 2 && LocalDB.maxSubLevel == 0))
        {
            Facade.Instance.SendNotification(Notes.CARTIP);
        }
        else
        {
            Facade.Instance.SendNotification(Notes.TASK);
        }
    }
}
