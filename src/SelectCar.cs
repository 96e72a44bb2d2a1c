/*
 * Drives the car- and weapon-selection screen: it browses six cars on a rotating turntable,
 * unlocks cars, buys and upgrades three weapons, and applies results from in-app payments. Awake
 * caches scene transforms by hierarchy path, and show() then restores the saved car and weapon and
 * opens one of two panels through changeUI. Clicks arrive in onClick, which spends gold through
 * LocalDB and refreshes the view with updateCarIdx or updateWeaponIdx; these also save LocalDB.
 * Two flags gate input while animations run: downComplete blocks car switching and canChangeUI
 * blocks panel switching. Purchases handed to UnityFacade.doBilling come back through paySuccess,
 * keyed by the same billing ids.
 */
using UnityEngine;

using MobileEngine.Patterns;

public class SelectCar : MonoBehaviour
{
	/// <summary>
	/// Subtracted from LocalDB.gold before every display and from each table price before it is
	/// charged or shown, so displayed gold is always LocalDB.gold - COIN_OFFSET.
	/// </summary>
	private const int COIN_OFFSET = -446732;
	
	public Transform carPort;
	public Transform carPoint;
	public Transform weaponPoint;
	
	/// <summary>
	/// Index into cars, 0 to 5; updateCarIdx wraps it, and the weapon panel never reads it.
	/// </summary>
	private int curCarIdx;
	
	private Transform lockObj;
	private Transform buyNormalCarBtn;
	private Transform playBtn;
	private Transform buyLastCarBtn;
	
	private Transform carPriceTrans;
	private UILabel carCoinNum;
	private UILabel weaponCoinNum;
	private Transform lifeIcons;
	
	private Transform selectWeaponBtn;
	
	private Transform carUI;
	private Transform weaponUI;
	
	/// <summary>
	/// Start positions recorded in Awake, so every drop animation restarts from the same spot.
	/// </summary>
	private Vector3[] carOriginPos = new Vector3[6];
	private Transform[] cars = new Transform[6];
	private Animation[] carAnims = new Animation[6];
	
	/// <summary>
	/// Stays false for 1.5 seconds after each car change while the drop plays; updateCarIdx ignores
	/// calls until a timer sets it back.
	/// </summary>
	private bool downComplete = true;
	
	private UISprite[] selectCarPoint = new UISprite[6];
	/// <summary>
	/// False while the turntable tweens between panels; changeUI returns at once when it is false.
	/// </summary>
	private bool canChangeUI;
	
	private AutoRotate autoRotate;
	
	private Transform curWeaponSign;
	private UISprite weaponDamageBar;
	private int curWeaponIdx = 0;
	private UILabel weaponPrice;
	private UILabel weaponUpgradePrice;
	
	private Transform weaponBuyBtn;
	private Transform weaponUpgradeBtn;
	
	private Transform weaponMax;
	private Transform weaponLevelUnlock;
	
	private Transform[] weaponsLock = new Transform[3];
	private Transform[] weaponsLevel = new Transform[5];
	private Transform[] weaponsDetail = new Transform[3];
	
	private Transform skill2Lock;
	
	private Transform[] carSkill1Icon = new Transform[6];
	private Transform[] carSkill1Tip = new Transform[6];
	private Transform[] carSkill2Icon = new Transform[6];
	private Transform[] carSkill2Tip = new Transform[6];
	
	private UISpriteAnimation tipAnim;
	private Transform activeSkill2Btn;
	
	/// <summary>
	/// Shared materials of the highest-numbered car, tinted white or black to show whether car
	/// index 5 is unlocked.
	/// </summary>
	private Material[] lastCarMaterials;
	
	/// <summary>
	/// Chooses which panel show() opens first: the weapon panel when true, the car panel otherwise.
	/// </summary>
	public static bool showWeapon = false;
	
	private UILabel starNum;
	private Transform weapon1Up;
	private Transform weapon2Up;
	private Transform weapon3Up;
    void Awake()
    {
		// Runs first because every lookup below and every later method reads LocalDB state.
		LocalDB.Init();
		
		Transform cars = carPort.Find("Cars");
		autoRotate = carPort.GetComponent<AutoRotate>();
		autoRotate.enabled = true;
		
		Transform carTrans = null;
		
		// Car_1 to Car_6 are stored at indexes 0 to 5, so at most six children fit the fixed
		// arrays. The loop stops each animation, leaving nothing playing until updateCarIdx starts
		// one.
		for (int i = cars.childCount - 1; i >= 0; i--)
		{
			carTrans = cars.Find("Car_" + (i + 1));
			
			this.cars[i] = carTrans;
			carOriginPos[i] = carTrans.localPosition;
			carAnims[i] = carTrans.GetComponent<Animation>();
			carAnims[i].Stop();
			
			// Filled only once, for the first car visited, which is the highest index (Car_6 with
			// six children). Only children that have a renderer and shared material get an entry;
			// the rest stay null.
			if (lastCarMaterials == null)
			{
				lastCarMaterials = new Material[carTrans.childCount];
				
				Renderer rdr = null;
				
				for (int j = carTrans.childCount - 1; j >= 0; j--)
				{
					lastCarMaterials[j] = null;
					
					rdr = carTrans.GetChild(j).renderer;
					
					if (rdr != null && rdr.sharedMaterial != null)
					{
						lastCarMaterials[j] = rdr.sharedMaterial;
					}
				}
			}
		}
		
		// LevelUp effects for Weapon0 to Weapon2; show() hides them and a successful buy or
		// upgrade turns them on again.
		weapon1Up = carPort.Find("Weapons/Weapon0/LevelUp");
		weapon2Up = carPort.Find("Weapons/Weapon1/LevelUp");
		weapon3Up = carPort.Find("Weapons/Weapon2/LevelUp");
		
		Transform ui = transform;
		
		carUI = ui.Find("CarUI");
		weaponUI = ui.Find("WeaponUI");
		
		lockObj = carUI.Find("Lock");
		buyNormalCarBtn = carUI.Find("BuyCar");
		playBtn = carUI.Find("PlayButton");
		buyLastCarBtn = carUI.Find("BuyLast");
		
		carPriceTrans = buyNormalCarBtn.Find("Text");
		
		carCoinNum = carUI.Find("Coin/Text").GetComponent<UILabel>();
		lifeIcons = carUI.Find("Life/LifeIcon");
		
		selectWeaponBtn = carUI.Find("Weapon");
		
		Transform carForm = carUI.Find("CarForm");
		// Point1 to Point6 map to indexes 0 to 5, one indicator per car.
		for (int j = selectCarPoint.Length; j > 0; j--)
		{
			selectCarPoint[j - 1] = carForm.Find("Point" + j).GetComponent<UISprite>();
		}
		
		Transform skillIcon = carUI.Find("SkillUI/skill_1/Icon");
		
		// Each skill group has one Icon_n and one Fout_n child per car, and updateCarIdx shows
		// only the one matching the current car.
		for (int j = 6; j > 0; j--)
		{
			carSkill1Icon[j - 1] = skillIcon.Find("Icon_" + j);
		}
		
		skillIcon = carUI.Find("SkillUI/skill_1/Fout");
		
		for (int j = 6; j > 0; j--)
		{
			carSkill1Tip[j - 1] = skillIcon.Find("Fout_" + j);
		}
		
		skillIcon = carUI.Find("SkillUI/skill_2/Icon");
		
		for (int j = 6; j > 0; j--)
		{
			carSkill2Icon[j - 1] = skillIcon.Find("Icon_" + j);
		}
		
		skillIcon = carUI.Find("SkillUI/skill_2/Fout");
		
		for (int j = 6; j > 0; j--)
		{
			carSkill2Tip[j - 1] = skillIcon.Find("Fout_" + j);
		}
		
		skill2Lock = carUI.Find("SkillUI/Skill2Lock");
		
		activeSkill2Btn = carUI.Find("SkillUI/ActivateButton");
		
		tipAnim = carUI.Find("Hint/Hint_1").GetComponent<UISpriteAnimation>();
		// Built here so updateCarIdx can jump straight to a random frame with gotoAndStop.
		tipAnim.RebuildSpriteList();
		
		starNum = carUI.Find("Lottery/Star").GetComponent<UILabel>();
		weaponCoinNum = weaponUI.Find("Coin/Text").GetComponent<UILabel>();
		
		curWeaponSign = weaponUI.Find("CurWeapon");
		
		weaponBuyBtn = weaponUI.Find("BuyWeapon");
		weaponUpgradeBtn = weaponUI.Find("UpgradeWeapon");
		
		weaponMax = weaponUI.Find("WeaponMax");
		
		weaponPrice = weaponBuyBtn.Find("Text").GetComponent<UILabel>();
		weaponUpgradePrice = weaponUpgradeBtn.Find("Text").GetComponent<UILabel>();
		
		weaponLevelUnlock = weaponUI.Find("WeaponLevelUnlock");
		
		Transform weaponUpgrade = weaponUI.Find("Upgrade");
		
		weaponDamageBar = weaponUpgrade.Find("Damage").GetComponent<UISprite>();
		
		// Level_1 to Level_5 become indexes 0 to 4, one marker per upgrade level up to the maximum
		// of 5.
		for (int j = 5; j > 0; j--)
		{
			weaponsLevel[j - 1] = weaponUpgrade.Find("Level/Level_" + j);
		}
		
		for (int j = 3; j > 0; j--)
		{
			weaponsDetail[j - 1] = weaponUpgrade.Find("Detail_" + j);
		}
		
		for (int j = 0; j < 3; j++)
		{
			weaponsLock[j] = weaponUI.Find("Lock_" + (j + 1));
		}
		
		this.enabled = true;
    }
	
    void Start()
    {
		// Hands this component to a mediator, through which the rest of the game reaches show,
		// updateNums and paySuccess.
		Facade.Instance.RegisterMediator(new SelectCarMediator(this));
		
		if (!LocalDB.musicOff)
		{
			AudioPlayer.instance.playMusic((int)Global.SelectCarMusic.Bg);
		}
    }
	
	/// <summary>
	/// Sets downComplete and canChangeUI to true first, because updateCarIdx and changeUI both
	/// return without doing anything while these flags are false.
	/// </summary>
	public void show()
	{
		downComplete = true;
		
		// Snaps the turntable to the car pose, which changeUI then keeps or replaces.
		carPort.position = carPoint.position;
		carPort.eulerAngles = carPoint.eulerAngles;
		
		updateNums();
		
		canChangeUI = true;
		
		// A stored curWeaponIdx below 0 is allowed here; updateWeaponIdx clamps it to 0.
		curWeaponIdx = LocalDB.curWeaponIdx;
		curCarIdx = LocalDB.curCarIdx;
		
		changeUI(showWeapon, false);
		
		// Opens the lottery dialog by itself whenever a free draw is waiting, and records this
		// screen as where it was opened from.
		if (LotteryDlg.firstFree)
		{
			LotteryDlg.fromId = Global.MENU_ID.SelectCar;
			
			Facade.Instance.SendNotification(Notes.LOTTERY);
		}
		
		weapon1Up.gameObject.SetActive(false);
		weapon2Up.gameObject.SetActive(false);
		weapon3Up.gameObject.SetActive(false);
	}
	
	public void updateNums()
	{
		// Both panels show the same gold figure. The star label reads total stars over
		// freeLotteryIdx * FREE_LOTTERY_STAR; for example, 7 stars with freeLotteryIdx 2 and a
		// rate of 10 reads "7/20".
		carCoinNum.text = (LocalDB.gold - COIN_OFFSET).ToString();
		weaponCoinNum.text = (LocalDB.gold - COIN_OFFSET).ToString();
		starNum.text = LocalDB.totalStar + "/" + (LocalDB.freeLotteryIdx * Global.FREE_LOTTERY_STAR);
	}
	
	/// <summary>
	/// Handles every button on both panels by the clicked GameObject's name, so renaming a widget
	/// in the scene silently unhooks it. Nothing happens while a popup is open.
	/// </summary>
	public void onClick()
	{
		if (BasePopupUI.HasUIShow()) return;
		
		switch (UIEventTrigger.current.name)
		{
		case "BuyCar":
			if (!LocalDB.soundOff)
			{
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.Click);
			}
			
			// On success the car is unlocked, then redisplayed with the shake animation through
			// updateCarIdx, which also makes it the current car and saves.
			if (LocalDB.gold >= Global.CAR_GOLD_PRICE[curCarIdx])
			{
				LocalDB.updateGold(-(Global.CAR_GOLD_PRICE[curCarIdx] - COIN_OFFSET));
			
				LocalDB.updateCarUnlocked(curCarIdx, true);
			
				updateCarIdx(curCarIdx, false);
				
				UnityFacade.instance().buyCar(curCarIdx, Global.CAR_GOLD_PRICE[curCarIdx] - COIN_OFFSET);
			}
			else
			{
				Facade.Instance.SendNotification(Notes.GOLD_NOT_ENOUGH);
			}
			break;
		case "PlayButton":
			if (!LocalDB.soundOff)
			{
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.Click);
			}
			
			// Starts the game only with an unlocked car; for a locked car the click just plays a
			// sound.
			if (LocalDB.carUnlocked[curCarIdx])
			{
			   Facade.Instance.SendNotification(Notes.CAR);
			}
			break;
		case "BuyLast":
			if (!LocalDB.soundOff)
			{
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.Click);
			}
			
			if (!LocalDB.carUnlocked[5])
			{
				// The last car (index 5) is not sold for gold; billing id 4 is resolved later in
				// paySuccess case 4, which unlocks it.
				UnityFacade.instance().doBilling(4);
			}
			break;
		case "Left":
			if (!LocalDB.soundOff)
			{
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.Click);
			}
			
			// Index -1 and 6 are wrapped to 5 and 0 inside updateCarIdx, so browsing loops around.
			updateCarIdx(curCarIdx - 1, true);
			break;
		case "Right":
			if (!LocalDB.soundOff)
			{
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.Click);
			}
			
			updateCarIdx(curCarIdx + 1, true);
			break;
        case "AddCoinBtn":
			if (!LocalDB.soundOff)
			{
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.Click);
			}
			
            Facade.Instance.SendNotification(Notes.GOLD_BUY);
            break;
		case "Weapon":
			if (!LocalDB.soundOff)
			{
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.Click);
			}
			
			if (canChangeUI)
			{
				changeUI(true, true);
			}
			break;
		case "CarBack":
			if (!LocalDB.soundOff)
			{
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.Click);
			}
			
			Facade.Instance.SendNotification(Notes.MAIN);
			break;
		case "WeaponBack":
			if (!LocalDB.soundOff)
			{
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.Click);
			}
			
			if (canChangeUI)
			{
				changeUI(false, true);
			}
			break;
		// These three cases play no click sound here because updateWeaponIdx plays its own.
		case "WeaponBtn1":
			updateWeaponIdx(0);
			break;
		case "WeaponBtn2":
			updateWeaponIdx(1);
			break;
		case "WeaponBtn3":
			updateWeaponIdx(2);
			break;
		case "BuyWeapon":
			if (!LocalDB.soundOff)
			{
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.WeaponUpgrade);
			}
			
			if (LocalDB.gold >= Global.WEAPON_GOLD_PRICE[curWeaponIdx])
			{
				LocalDB.updateGold(-(Global.WEAPON_GOLD_PRICE[curWeaponIdx] - COIN_OFFSET));
			
				LocalDB.updateWeaponUnlocked(curWeaponIdx, true);
			
				updateWeaponIdx(curWeaponIdx);
				
				// Only the LevelUp effect of the weapon just bought or upgraded is turned on;
				// show() turns all of them off again.
				if (curWeaponIdx == 0)
				{
					weapon1Up.gameObject.SetActive(true);
				}
				else if (curWeaponIdx == 1)
				{
					weapon2Up.gameObject.SetActive(true);
				}
				else if (curWeaponIdx == 2)
				{
					weapon3Up.gameObject.SetActive(true);
				}
			}
			else
			{
				Facade.Instance.SendNotification(Notes.GOLD_NOT_ENOUGH);
			}
			break;
		case "UpgradeWeapon":
			if (!LocalDB.soundOff)
			{
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.WeaponUpgrade);
			}
			
			// Upgrade cost grows with the level being bought: base * (level + 1). For example,
			// with a base of 100 and level 2, reaching level 3 costs 300. The stored gold has the
			// offset subtracted before the compare, the same way it is shown.
			if (LocalDB.gold - COIN_OFFSET >= (Global.WEAPON_UPGRADE_PRICE[curWeaponIdx] - COIN_OFFSET) * (LocalDB.weaponLevel[curWeaponIdx] + 1))
			{
				LocalDB.updateGold(-((Global.WEAPON_UPGRADE_PRICE[curWeaponIdx] - COIN_OFFSET) * (LocalDB.weaponLevel[curWeaponIdx] + 1)));
			
				LocalDB.updateWeaponLevel(curWeaponIdx, LocalDB.weaponLevel[curWeaponIdx] + 1);
			
				updateWeaponIdx(curWeaponIdx);
				
				if (curWeaponIdx == 0)
				{
					weapon1Up.gameObject.SetActive(true);
				}
				else if (curWeaponIdx == 1)
				{
					weapon2Up.gameObject.SetActive(true);
				}
				else if (curWeaponIdx == 2)
				{
					weapon3Up.gameObject.SetActive(true);
				}
			}
			else
			{
				Facade.Instance.SendNotification(Notes.GOLD_NOT_ENOUGH);
			}
			break;
		case "ActivateButton":
			if (!LocalDB.soundOff)
			{
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.Click);
			}
			
			// Billing ids 10 to 15 match cars 0 to 5, and paySuccess turns each id back into
			// updateCarSkill2 for that car.
			if (LocalDB.carUnlocked[curCarIdx])
			{
				switch (curCarIdx)
				{
				case 0:
					UnityFacade.instance().doBilling(10);
					break;
				case 1:
					UnityFacade.instance().doBilling(11);
					break;
				case 2:
					UnityFacade.instance().doBilling(12);
					break;
				case 3:
					UnityFacade.instance().doBilling(13);
					break;
				case 4:
					UnityFacade.instance().doBilling(14);
					break;
				case 5:
					UnityFacade.instance().doBilling(15);
					break;
				}
			}
			break;
		case "Lottery":
			if (!LocalDB.soundOff)
			{
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.Click);
			}
			
			LotteryDlg.fromId = Global.MENU_ID.SelectCar;
			
			Facade.Instance.SendNotification(Notes.LOTTERY);
			break;
		case "Libao":
			if (!LocalDB.soundOff)
			{
				AudioPlayer.instance.playSound((int)Global.SelectCarSound.Click);
			}
			
			// Opens the gift bag that is next in the sequence; paySuccess moves the sequence on
			// after a gift bag is bought.
			GiftBagDlg.curGiftId = LocalDB.curGiftBagId;
			
			Facade.Instance.SendNotification(Notes.GIFTBAG);
			
			UnityFacade.instance().clickGift();
			break;
		}
	}
	
	/// <summary>
	/// Shows car idx and refreshes every car-panel widget for it. Calls made during a running drop
	/// are ignored completely, including the widget refresh. showDownAnim picks the drop animation;
	/// without it the car only shakes.
	/// </summary>
	private void updateCarIdx(int idx, bool showDownAnim)
	{
		if (!downComplete)
		{
			return;
		}
		
		if (!LocalDB.soundOff)
		{
			AudioPlayer.instance.playSound((int)Global.SelectCarSound.CarDown);
		}
		
		downComplete = false;
		
		// Random.Range excludes the upper bound; picking 2 leads to a second draw from 3 upward,
		// so tip frame 2 is never shown.
		int clipId = UnityEngine.Random.Range(0, Global.TOTAL_TIP_NUM);
		
		if (clipId == 2)
		{
			clipId = UnityEngine.Random.Range(3, Global.TOTAL_TIP_NUM);
		}
		
		tipAnim.gotoAndStop(clipId);
		
		if (idx < 0)
		{
			idx = cars.Length - 1;
		}
		else if (idx >= cars.Length)
		{
			idx = 0;
		}
		
		curCarIdx = idx;
		
		for (int i = cars.Length - 1; i >= 0; i--)
		{
			carAnims[i].Stop();
			
			if (i == idx)
			{
				cars[i].gameObject.SetActive(true);
			}
			else
			{
				cars[i].gameObject.SetActive(false);
			}
		}
		
		cars[idx].localPosition = carOriginPos[idx];
		if (showDownAnim)
		{
			carAnims[idx].Play(Global.CAR_ANIM.Down.ToString());
		}
		else
		{
			carAnims[idx].Play(Global.CAR_ANIM.Shake.ToString());
		}
		// After 1.5 seconds the timer allows the next switch and loops the shake animation. The
		// this == null test uses Unity's destroyed-object comparison, so a screen closed in the
		// meantime is not touched.
		GameTimer.Start(1.5f, 1, null, delegate ()
		{
			downComplete = true;
			
			if (this == null || carAnims == null || carAnims.Length < 1 || carAnims[idx] == null)
			{
				return;
			}
			
			carAnims[idx].Stop();
			carAnims[idx].Play(Global.CAR_ANIM.Shake.ToString());
		}, true);
		
		if (LocalDB.carUnlocked[idx])
		{
			lockObj.gameObject.SetActive(false);
			playBtn.gameObject.SetActive(true);
			buyNormalCarBtn.gameObject.SetActive(false);
			buyLastCarBtn.gameObject.SetActive(false);
			
			// A skill-2 id of 0 or more means that skill is owned, so the activate button and lock
			// overlay are hidden.
			if (LocalDB.carSkill2Id[idx] >= 0)
			{
				activeSkill2Btn.gameObject.SetActive(false);
				skill2Lock.gameObject.SetActive(false);
			}
			else
			{
				activeSkill2Btn.gameObject.SetActive(true);
				skill2Lock.gameObject.SetActive(true);
			}
			
			// Tinting changes shared materials, so every renderer using them turns white or black
			// together.
			if (idx == 5)
			{
				for (int i = lastCarMaterials.Length - 1; i >= 0; i--)
				{
					lastCarMaterials[i].SetColor("_TintColor", Color.white);
				}
			}
		}
		else
		{
			activeSkill2Btn.gameObject.SetActive(true);
			skill2Lock.gameObject.SetActive(true);
			lockObj.gameObject.SetActive(true);
			playBtn.gameObject.SetActive(false);
			
			if (idx == 5)
			{
				buyNormalCarBtn.gameObject.SetActive(false);
				buyLastCarBtn.gameObject.SetActive(true);
			}
			else
			{
				buyNormalCarBtn.gameObject.SetActive(true);
				buyLastCarBtn.gameObject.SetActive(false);
				
				// Price child i belongs to car i + 1; car 0 never shows one here, and car 5 uses
				// the BuyLast button instead.
				for (int i = carPriceTrans.childCount - 1; i >= 0; i--)
				{
					if (idx == i + 1)
					{
						carPriceTrans.GetChild(i).gameObject.SetActive(true);
					}
					else
					{
						carPriceTrans.GetChild(i).gameObject.SetActive(false);
					}
				}
			}
			
			if (idx == 5)
			{
				for (int i = lastCarMaterials.Length - 1; i >= 0; i--)
				{
					lastCarMaterials[i].SetColor("_TintColor", Color.black);
				}
			}
		}
		
		int lifeCount = Global.CAR_LIFE[idx];
		
		// Shows the first CAR_LIFE[idx] icons; with a value of 3, children 0 to 2 show and the
		// rest hide.
		for (int i = lifeIcons.childCount - 1; i >= 0; i--)
		{
			if (i < lifeCount)
			{
				lifeIcons.GetChild(i).gameObject.SetActive(true);
			}
			else
			{
				lifeIcons.GetChild(i).gameObject.SetActive(false);
			}
		}
		
		for (int i = selectCarPoint.Length - 1; i >= 0; i--)
		{
			if (idx == i)
			{
				selectCarPoint[i].color = Global.CUR_CAR_POINT;
			}
			else if (LocalDB.carUnlocked[i])
			{
				selectCarPoint[i].color = Global.UNLOCKED_CAR_POINT;
			}
			else
			{
				selectCarPoint[i].color = Global.LOCKED_CAR_POINT;
			}
		}
		
		for (int i = carSkill1Icon.Length - 1; i >= 0; i--)
		{
			if (idx == i)
			{
				carSkill1Icon[i].gameObject.SetActive(true);
			}
			else
			{
				carSkill1Icon[i].gameObject.SetActive(false);
			}
		}
		
		for (int i = carSkill1Tip.Length - 1; i >= 0; i--)
		{
			if (idx == i)
			{
				carSkill1Tip[i].gameObject.SetActive(true);
			}
			else
			{
				carSkill1Tip[i].gameObject.SetActive(false);
			}
		}
		
		for (int i = carSkill2Icon.Length - 1; i >= 0; i--)
		{
			if (idx == i)
			{
				carSkill2Icon[i].gameObject.SetActive(true);
			}
			else
			{
				carSkill2Icon[i].gameObject.SetActive(false);
			}
		}
		
		for (int i = carSkill2Tip.Length - 1; i >= 0; i--)
		{
			if (idx == i)
			{
				carSkill2Tip[i].gameObject.SetActive(true);
			}
			else
			{
				carSkill2Tip[i].gameObject.SetActive(false);
			}
		}
		
		// Browsing onto a locked car changes only curCarIdx; the saved current car stays the last
		// unlocked one viewed.
		if (LocalDB.carUnlocked[idx])
		{
			LocalDB.updateCurCar(idx);
		}
		
		updateNums();
		
		LocalDB.save();
	}
	
	/// <summary>
	/// Switches between the car panel and the weapon panel. With tweenMove the turntable glides for
	/// 0.5 seconds and panel switching stays blocked until the rotation tween finishes; without it,
	/// it snaps at once. The turntable starts from the other panel's pose first, so the glide
	/// always runs the whole path.
	/// </summary>
	private void changeUI(bool showWeapon, bool tweenMove)
	{
		if (!canChangeUI)
		{
			return;
		}
		
		updateNums();
		
		this.canChangeUI = false;
		
		if (showWeapon)
		{
			// The turntable holds still while the weapon panel is open and spins again on the car
			// panel.
			autoRotate.enabled = false;
			
			carUI.gameObject.SetActive(false);
			weaponUI.gameObject.SetActive(true);
			
			carPort.position = carPoint.position;
			carPort.eulerAngles = carPoint.eulerAngles;
			
			updateWeaponIdx(curWeaponIdx);
			
			if (tweenMove)
			{
				Go.to(carPort, 0.5f, new GoTweenConfig().position(weaponPoint.position, false));
				Go.to(carPort, 0.5f, new GoTweenConfig().rotation(weaponPoint.eulerAngles, false)).setOnCompleteHandler(
					delegate (AbstractGoTween c)
					{
						this.canChangeUI = true;
					});
			}
			else
			{
				this.canChangeUI = true;
				carPort.position = weaponPoint.position;
				carPort.eulerAngles = weaponPoint.eulerAngles;
			}
		}
		else
		{
			autoRotate.enabled = true;
			carUI.gameObject.SetActive(true);
			weaponUI.gameObject.SetActive(false);
			
			carPort.position = weaponPoint.position;
			carPort.eulerAngles = weaponPoint.eulerAngles;

			// Also plays the drop animation for the current car. If a drop from the last 1.5
			// seconds is still running, this call is ignored.
			updateCarIdx(curCarIdx, true);
			
			if (tweenMove)
			{
				Go.to(carPort, 0.5f, new GoTweenConfig().position(carPoint.position, false));
				Go.to(carPort, 0.5f, new GoTweenConfig().rotation(carPoint.eulerAngles, false)).setOnCompleteHandler(
					delegate (AbstractGoTween c)
					{
						this.canChangeUI = true;
					});
			}
			else
			{
				this.canChangeUI = true;
				carPort.position = carPoint.position;
				carPort.eulerAngles = carPoint.eulerAngles;
			}

			// Turns off every child, then turns on AddSign when no weapon is equipped, or Icon_n
			// for the equipped weapon.
			for (int i = selectWeaponBtn.childCount - 1; i >= 0; i--)
			{
				selectWeaponBtn.GetChild(i).gameObject.SetActive(false);
			}
			
			if (LocalDB.curWeaponIdx < 0)
			{
				selectWeaponBtn.Find("AddSign").gameObject.SetActive(true);
			}
			else
			{
				selectWeaponBtn.Find("Icon_" + (LocalDB.curWeaponIdx + 1)).gameObject.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Selects weapon idx and rebuilds the weapon panel: locks, detail panel, damage bar, level
	/// markers and buy or upgrade buttons. Choosing an unlocked weapon also equips it, and the
	/// method saves LocalDB.
	/// </summary>
	private void updateWeaponIdx(int idx)
	{
		if (!LocalDB.soundOff)
		{
			AudioPlayer.instance.playSound((int)Global.SelectCarSound.WeaponClick);
		}
		
		if (idx < 0)
		{
			idx = 0;
		}
		
		curWeaponIdx = idx;
		
		// Relies on the buttons being named WeaponBtn1 to WeaponBtn3 under weaponUI.
		curWeaponSign.localPosition = weaponUI.Find("WeaponBtn" + (idx + 1)).localPosition;
		
		// Weapon 0 cannot be bought; it unlocks on its own once maxBigLevel is above 0 or
		// maxSubLevel is above 3.
		if (idx == 0 && !LocalDB.weaponUnlocked[0])
		{
			if (LocalDB.maxBigLevel > 0 || LocalDB.maxSubLevel > 3)
			{
				LocalDB.updateWeaponUnlocked(0, true);
			}
		}
		
		for (int i = 0; i < 3; i++)
		{
			if (LocalDB.weaponUnlocked[i])
			{
				weaponsLock[i].gameObject.SetActive(false);
			}
			else
			{
				weaponsLock[i].gameObject.SetActive(true);
			}
			
			if (i == idx)
			{
				weaponsDetail[i].gameObject.SetActive(true);
			}
			else
			{
				weaponsDetail[i].gameObject.SetActive(false);
			}
		}
		
		int level = LocalDB.weaponLevel[idx];
		
		// Fill is current damage over damage at level 5. For example, a base of 10 with +2 per
		// level at level 3 gives 16 / 20 = 0.8, and level 0 gives 10 / 20 = 0.5. Both branches
		// give the same value at level 0.
		if (level > 0)
		{
			weaponDamageBar.fillAmount = (Global.WEAPON_DAMAGE[idx] + Global.WEAPON_UPGRADE_DAMAGE[idx] * level) * 1f / (Global.WEAPON_DAMAGE[idx] + Global.WEAPON_UPGRADE_DAMAGE[idx] * 5f);
		}
		else
		{
			weaponDamageBar.fillAmount = Global.WEAPON_DAMAGE[idx] * 1f / (Global.WEAPON_DAMAGE[idx] + Global.WEAPON_UPGRADE_DAMAGE[idx] * 5f);
		}
		
		// A level of 3 shows Level_1 to Level_3 and hides the other two.
		for (int i = 4; i >= 0; i--)
		{
			if (level > i)
			{
				weaponsLevel[i].gameObject.SetActive(true);
			}
			else
			{
				weaponsLevel[i].gameObject.SetActive(false);
			}
		}
		
		if (LocalDB.weaponUnlocked[idx])
		{
			LocalDB.updateCurWeapon(idx);
			
			weaponBuyBtn.gameObject.SetActive(false);
			weaponLevelUnlock.gameObject.SetActive(false);
			
			// Level 5 is the maximum: the upgrade button gives way to the max marker.
			if (LocalDB.weaponLevel[idx] >= 5)
			{
				weaponMax.gameObject.SetActive(true);
				weaponUpgradeBtn.gameObject.SetActive(false);
			}
			else
			{
				weaponMax.gameObject.SetActive(false);
				weaponUpgradeBtn.gameObject.SetActive(true);
				weaponUpgradePrice.text = ((Global.WEAPON_UPGRADE_PRICE[idx] - COIN_OFFSET) * (LocalDB.weaponLevel[idx] + 1)).ToString();
			}
		}
		else
		{
			weaponPrice.text = (Global.WEAPON_GOLD_PRICE[idx] - COIN_OFFSET).ToString();
			
			weaponUpgradeBtn.gameObject.SetActive(false);
			weaponMax.gameObject.SetActive(false);
			
			// A locked weapon 0 shows its level-unlock hint in place of a buy button.
			if (idx == 0)
			{
				weaponBuyBtn.gameObject.SetActive(false);
				weaponLevelUnlock.gameObject.SetActive(true);
			}
			else
			{
				weaponBuyBtn.gameObject.SetActive(true);
				weaponLevelUnlock.gameObject.SetActive(false);
			}
		}
		
		weaponCoinNum.text = (LocalDB.gold - COIN_OFFSET).ToString();
		
		LocalDB.save();
	}
	
	/// <summary>
	/// Applies the reward for a completed payment, keyed by the billing id that was sent to
	/// doBilling. Ids 5 to 8 add gold, 9 turns on VIP, 0 to 3 are gift bags that move the gift
	/// sequence on, 4 is the last bundle and unlocks car 5, and 10 to 15 unlock skill 2 for cars 0
	/// to 5. Every path ends by refreshing money displays and saving.
	/// </summary>
	public void paySuccess(int billingId)
	{
		Debug.LogError("PaySuccess, " + billingId);
		
		switch( billingId )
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
		case 4:// 最后一个礼包
			LocalDB.updateMissile(30);
			LocalDB.updateGold(40000);
			LocalDB.updateCarUnlocked(5, true);
			
			// Moves the gift sequence on only when this bundle was the one on offer, since it can
			// also be bought through BuyLast.
			if (LocalDB.curGiftBagId == 4)
			{
				LocalDB.updateGiftBagId();
			}
			// The car panel is redrawn only while it is visible; otherwise the next changeUI to
			// the car panel calls updateCarIdx.
			if (carUI.gameObject.activeSelf)
			{
				updateCarIdx(curCarIdx, false);
			}

			UnityFacade.instance().buyGift(4);
			UnityFacade.instance().buyLastCar(UnityFacade.BuyLastCarWay.Buy);
			break;
		case 10:
			LocalDB.updateCarSkill2(0);
			
			if (carUI.gameObject.activeSelf)
			{
				updateCarIdx(curCarIdx, false);
			}
			break;
		case 11:
			LocalDB.updateCarSkill2(1);
			
			if (carUI.gameObject.activeSelf)
			{
				updateCarIdx(curCarIdx, false);
			}
			break;
		case 12:
			LocalDB.updateCarSkill2(2);
			
			if (carUI.gameObject.activeSelf)
			{
				updateCarIdx(curCarIdx, false);
			}
			break;
		case 13:
			LocalDB.updateCarSkill2(3);
			
			if (carUI.gameObject.activeSelf)
			{
				updateCarIdx(curCarIdx, false);
			}
			break;
		case 14:
			LocalDB.updateCarSkill2(4);
			
			if (carUI.gameObject.activeSelf)
			{
				updateCarIdx(curCarIdx, false);
			}
			break;
		case 15:
			LocalDB.updateCarSkill2(5);
			
			if (carUI.gameObject.activeSelf)
			{
				updateCarIdx(curCarIdx, false);
			}
			break;
		}

        // Sent for every billing id, so gold labels elsewhere refresh even for purchases that add
        // no gold.
        Facade.Instance.SendNotification(Notes.UPDATE_MONEY);

		LocalDB.save();
	}

	public void payFailed(int billingId)
	{
		Debug.LogError("PayFailed, " + billingId);
	}
}
