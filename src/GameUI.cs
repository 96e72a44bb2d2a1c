using UnityEngine;

/// <summary>
/// The race's labels and buttons: rings, coins, letters, the magnet and missile buttons with their
/// counts, the progress toward the boss and the boss's life bar.
/// </summary>
public class GameUI : MonoBehaviour
{
	public static GameUI instance;
	public static bool paused;
	/// <summary>
	/// The missile tip is up (Boss1 waits for the missile).
	/// </summary>
	public static bool missileTipState;

	/// <summary>
	/// The z where the progress is full (the boss's place).
	/// </summary>
	public float trackLength = 1000f;
	[HideInInspector]
	public int rings;

	private const float GUM_TIME = 2f;
	private static Global.RandTool[] randTools = new Global.RandTool[] { Global.RandTool.SnowBall, Global.RandTool.Missile, Global.RandTool.Magnet };

	private int coins;
	private bool progressing = true;
	private UILabel ringNum;
	private UILabel coinNum;
	private UILabel magnetNum;
	private UILabel missileNum;
	private UISprite progress;
	private UISprite bossLife;
	private Transform letters;
	private GameObject magnetOn;
	private GameObject missileTip;
	private GameObject gum;
	private GameObject bossBar;
	private MagnetNoEnough magnetDlg;

	void Awake()
	{
		instance = this;
		paused = false;
		missileTipState = false;
		Transform ui = transform;
		ringNum = ui.Find("Ring/Text").GetComponent<UILabel>();
		coinNum = ui.Find("Coin/Text").GetComponent<UILabel>();
		magnetNum = ui.Find("Magnet/Num").GetComponent<UILabel>();
		missileNum = ui.Find("Missile/Num").GetComponent<UILabel>();
		progress = ui.Find("Progress").GetComponent<UISprite>();
		bossLife = ui.Find("BossBar/Life").GetComponent<UISprite>();
		letters = ui.Find("Letter");
		magnetOn = ui.Find("Magnet/On").gameObject;
		missileTip = ui.Find("Missile/Tip").gameObject;
		gum = ui.Find("Gum").gameObject;
		bossBar = ui.Find("BossBar").gameObject;
	}

	void Start()
	{
		magnetDlg = GameObject.Find("/Popup/Camera/Anchor/Popup").transform.Find("MagnetNoEnough").GetComponent<MagnetNoEnough>();
		ringNum.text = "0";
		coinNum.text = "0";
		updateMagnetCount();
		updateMissileCount();
	}

	void FixedUpdate()
	{
		if (progressing)
		{
			progress.fillAmount = Mathf.Clamp(PlayerCar.instance.trans.position.z / trackLength, 0f, 1f);
		}
	}

	public void OnClick()
	{
		if (paused || PlayerCar.paused)
		{
			return;
		}
		switch (UIEventTrigger.current.name)
		{
			case "Magnet":
				if (LocalDB.magnetCount > 0)
				{
					if (!PlayerCar.magnetState)
					{
						LocalDB.updateMagnet(-1);
						updateMagnetState(true);
						PlayerCar.instance.useMagnet(true);
						updateMagnetCount();
					}
				}
				else
				{
					magnetDlg.Show();
				}
				break;
			case "Missile":
				if (LocalDB.missileCount > 0)
				{
					LocalDB.updateMissile(-1);
					updateMissileCount();
					missileTipState = false;
					missileTip.SetActive(false);
					Item missile = Game.instance.getItem(Global.MISSILE_NAME);
					Vector3 pos = PlayerCar.instance.trans.position;
					missile.reset(0, 0f, pos.x, pos.y + 1.75f, pos.z + 5f, 0f, 0f, 0f, 1f, 1f, 1f);
				}
				break;
		}
	}

	public void addRing(int num)
	{
		rings += num;
		ringNum.text = rings.ToString();
	}

	/// <summary>
	/// Coins picked up also go into the player's gold.
	/// </summary>
	public void addCoin(int num)
	{
		coins += num;
		coinNum.text = coins.ToString();
		LocalDB.updateGold(num);
	}

	public void addLetter(int id)
	{
		letters.Find("Letter_" + id).gameObject.SetActive(true);
	}

	/// <summary>
	/// Gives one of the tools the race has: the snowball form, a missile or a magnet.
	/// </summary>
	public void showRandTool()
	{
		switch (randTools[Random.Range(0, randTools.Length)])
		{
			case Global.RandTool.SnowBall:
				PlayerCar.instance.changeSnowBall();
				break;
			case Global.RandTool.Missile:
				LocalDB.updateMissile(1);
				updateMissileCount();
				break;
			case Global.RandTool.Magnet:
				updateMagnetState(true);
				PlayerCar.instance.useMagnet(true);
				break;
		}
	}

	/// <summary>
	/// The gum sticks on the screen for a moment.
	/// </summary>
	public void showGum(Vector3 pos)
	{
		gum.SetActive(true);
		GameTimer.Start(GUM_TIME, 1, null, delegate() {
			gum.SetActive(false);
		}, true);
	}

	/// <summary>
	/// The tip waits for a missile to be fired: with none left, it gives one.
	/// </summary>
	public void showMissileTip()
	{
		if (LocalDB.missileCount <= 0)
		{
			LocalDB.updateMissile(1);
			updateMissileCount();
		}
		missileTipState = true;
		missileTip.SetActive(true);
	}

	public void updateBossLifeBar(float ratio)
	{
		bossBar.SetActive(true);
		bossLife.fillAmount = ratio;
	}

	public void bossDie()
	{
		bossBar.SetActive(false);
	}

	/// <summary>
	/// The progress stops where it is; hide also takes it off the screen.
	/// </summary>
	public void endProgress(bool hide)
	{
		progressing = false;
		progress.gameObject.SetActive(!hide);
	}

	public void updateMagnetState(bool on)
	{
		magnetOn.SetActive(on);
	}

	public void updateMagnetCount()
	{
		magnetNum.text = LocalDB.magnetCount.ToString();
	}

	private void updateMissileCount()
	{
		missileNum.text = LocalDB.missileCount.ToString();
	}
}
