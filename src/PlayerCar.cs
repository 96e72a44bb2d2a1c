using UnityEngine;

/// <summary>
/// The player's car in the race: drives ahead with the camera behind it, is steered by dragging,
/// loses lives when hit, takes the tools it touches and shoots at the boss it meets.
/// </summary>
public class PlayerCar : MonoBehaviour
{
	public static PlayerCar instance;
	public static bool paused;
	public static bool dying;
	public static bool flashState;
	public static bool magnetState;
	public static bool snowBallState;
	public static bool bottleState;
	public static bool fightingBoss;
	public static bool isReady;
	public static bool showBossAppear;
	public static bool showComplete;
	public static float camDisZ = Global.NORMAL_SPEED_CAMERA_DIS;
	public static float initMaxSpeed;
	/// <summary>
	/// Units per second.
	/// </summary>
	public static float moveSpeed;
	public static int firstSkillId;
	public static int secondSkillId;

	private const float FLASH_TIME = 1.5f;
	private const float EFFECT_TIME = 0.3f;

	[HideInInspector]
	public Transform trans;
	/// <summary>
	/// The boss met (missiles fly to it).
	/// </summary>
	[HideInInspector]
	public BossItem boss;
	[HideInInspector]
	public int lives;

	private Transform camTrans;
	private Renderer body;
	private float halfW;
	private bool mouseDown;
	private float mouseX;
	private float flashTime;
	private float magnetTime;
	private float snowBallTime;
	private float speedTime;
	private bool speedUp;
	private float shootTime;

	void Awake()
	{
		LocalDB.Init();
		instance = this;
		trans = transform;
		body = trans.Find("Body").renderer;
		paused = dying = flashState = magnetState = snowBallState = bottleState = false;
		fightingBoss = isReady = showBossAppear = showComplete = false;
		int car = LocalDB.curCarIdx;
		lives = Global.CAR_LIFE[car];
		firstSkillId = Global.CAR_SKILL1_ID[car];
		secondSkillId = LocalDB.carSkill2Id[car];
		initMaxSpeed = Global.LEVEL_CAR_SPEED[SelectLevel.curBigLevel * 10 + SelectLevel.curSubLevel];
		setMoveSpeed(initMaxSpeed);
		halfW = ((BoxCollider)collider).size.x * 0.5f;
	}

	void Start()
	{
		camTrans = Camera.main.transform;
		isReady = true;
	}

	void FixedUpdate()
	{
		if (paused || dying)
		{
			return;
		}
		float delta = Time.fixedDeltaTime;
		Vector3 pos = trans.position;
		pos.z += moveSpeed * delta;
		// Dragging moves the car sideways by the drag in pixels times mouseMoveRatio.
		if (Input.GetMouseButton(0))
		{
			float x = Input.mousePosition.x;
			if (mouseDown)
			{
				pos.x = Mathf.Clamp(pos.x + (x - mouseX) * LocalDB.mouseMoveRatio, -Game.sceneHalfW + halfW, Game.sceneHalfW - halfW);
			}
			mouseDown = true;
			mouseX = x;
		}
		else
		{
			mouseDown = false;
		}
		trans.position = pos;
		Vector3 camPos = camTrans.position;
		camPos.z = pos.z + camDisZ;
		camTrans.position = camPos;

		if (flashState)
		{
			flashTime += delta;
			body.enabled = (int)(flashTime * 10f) % 2 == 1;
			if (flashTime > FLASH_TIME)
			{
				flashState = false;
				body.enabled = true;
			}
		}
		if (magnetState)
		{
			magnetTime += delta;
			if (magnetTime > Global.MAGNET_TIME)
			{
				magnetState = false;
				GameUI.instance.updateMagnetState(false);
			}
		}
		if (snowBallState)
		{
			snowBallTime += delta;
			if (snowBallTime > Global.TOOL_LAST_TIME)
			{
				snowBallState = false;
			}
		}
		if (speedUp)
		{
			speedTime += delta;
			if (speedTime > Global.TOOL_LAST_TIME)
			{
				speedUp = false;
				setMoveSpeed(initMaxSpeed);
			}
		}
		if (fightingBoss && !boss.bossDie && LocalDB.curWeaponIdx >= 0)
		{
			shootTime += delta;
			if (shootTime >= Global.SHOOT_INTERVAL[LocalDB.curWeaponIdx])
			{
				shootTime = 0f;
				shoot();
			}
		}
	}

	private void shoot()
	{
		Item bullet = Game.instance.getItem(Global.BULLET_NAME);
		Vector3 pos = trans.position;
		bullet.reset(0, 0f, pos.x, pos.y + 1f, pos.z + 3f, 0f, 0f, 0f, 1f, 1f, 1f);
		if (!LocalDB.soundOff)
		{
			AudioPlayer.instance.playSound((int)Global.GameSound.Weapon1 + LocalDB.curWeaponIdx);
		}
	}

	public void setMoveSpeed(float speed)
	{
		moveSpeed = speed;
		Game.carSpeed = speed;
	}

	/// <summary>
	/// Adds lossLife (negative) to the lives. With lives left the car flashes for a moment and is
	/// not hurt meanwhile; with none left it is dying, takes no more hits, and the failed popup shows.
	/// </summary>
	public void flashCar(int lossLife)
	{
		if (dying)
		{
			return;
		}
		lives += lossLife;
		if (lives <= 0)
		{
			dying = true;
			GameObject.Find("/Popup/Camera/Anchor/Popup").transform.Find("FailedDlg").GetComponent<FailedDlg>().Show();
			return;
		}
		flashState = true;
		flashTime = 0f;
	}

	public void useMagnet(bool use)
	{
		magnetState = use;
		magnetTime = 0f;
	}

	public void eatSpeed()
	{
		speedUp = true;
		speedTime = 0f;
		setMoveSpeed(initMaxSpeed * 1.5f);
	}

	public void changeSnowBall()
	{
		snowBallState = true;
		snowBallTime = 0f;
	}

	public void showEatEffect()
	{
		showEffect(trans.Find("EatEffect").gameObject);
	}

	public void showBoxEffect()
	{
		showEffect(trans.Find("BoxEffect").gameObject);
	}

	private void showEffect(GameObject effect)
	{
		effect.SetActive(true);
		GameTimer.Start(EFFECT_TIME, 1, null, delegate() {
			effect.SetActive(false);
		}, true);
	}

	public void resetRigid()
	{
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
	}

	/// <summary>
	/// The fight with a BossItem begins: it is started and the car shoots at it with the current
	/// weapon.
	/// </summary>
	public void meetBoss(BossItem bossItem)
	{
		boss = bossItem;
		fightingBoss = true;
		showBossAppear = true;
		shootTime = 0f;
		int weapon = LocalDB.curWeaponIdx;
		if (weapon >= 0)
		{
			Bullet.damage = Global.WEAPON_DAMAGE[weapon] + Global.WEAPON_UPGRADE_DAMAGE[weapon] * LocalDB.weaponLevel[weapon];
		}
		GameUI.instance.endProgress(false);
		boss.enabled = true;
		boss.reset(false);
	}

	/// <summary>
	/// The boss is dead and the race is won: a star for each of the level's tasks met, the gold
	/// for that many stars, the next level opened when this was the furthest, then back to the level
	/// select.
	/// </summary>
	public void bossDie()
	{
		fightingBoss = false;
		showComplete = true;
		GameUI.instance.bossDie();
		int big = SelectLevel.curBigLevel;
		int sub = SelectLevel.curSubLevel;
		int stars = 0;
		for (int i = 0; i < 3; i++)
		{
			if (taskMet((Global.TASK_TYPE)SelectLevel.taskIds[i], SelectLevel.taskNums[i]))
			{
				stars++;
			}
		}
		if (stars > LocalDB.levelStars[big, sub])
		{
			LocalDB.updateStar(big, sub, stars);
		}
		if (stars > 0)
		{
			LocalDB.updateGold(Global.LEVEL_SUCCESS_GOLD[stars - 1]);
		}
		if (big == LocalDB.maxBigLevel && sub == LocalDB.maxSubLevel)
		{
			if (sub < 9)
			{
				LocalDB.updateMaxSubLevel(sub + 1);
			}
			else if (big < Global.TOTAL_LEVEL - 1)
			{
				LocalDB.updateMaxBigLevel(big + 1);
				LocalDB.updateMaxSubLevel(0);
			}
		}
		LocalDB.updateKilledBoss(true);
		LocalDB.save();
		if (!LocalDB.soundOff)
		{
			AudioPlayer.instance.playSound((int)Global.GameSound.Success);
		}
		Application.LoadLevel(Global.SELECT_LEVEL_SCENE);
	}

	private bool taskMet(Global.TASK_TYPE type, int num)
	{
		switch (type)
		{
			case Global.TASK_TYPE.CollectSugar:
				return GameUI.instance.rings >= num;
			case Global.TASK_TYPE.ArriveEnd:
				return true;
			case Global.TASK_TYPE.AtLeast3Life:
				return lives >= num;
		}
		return false;
	}
}
