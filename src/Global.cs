/*
 * Holds the game's shared settings as one static holder. These include scene and resource path
 * strings, tables for levels, cars and weapons, price and count tables, sound and message enums,
 * and a few mutable statics. Several tables are parallel arrays read with the same index; for
 * example, car index 0 to 5 runs across CAR_LIFE, CAR_GOLD_PRICE, CAR_SKILL_DETAIL and both skill
 * id tables. Only two methods carry behaviour: updateScore adjusts the shared score, and
 * CheckPerformanceLevel fills PF_LV once from device information. Call CheckPerformanceLevel
 * before reading PF_LV, because -1 means the level has not been measured yet.
 */
using UnityEngine;
using System;

public sealed class Global
{

	/// <summary>
	/// firstLoading starts true, and shopFromScene starts as the same text as MAIN_MENU_SCENE. Both
	/// are plain mutable statics, so every reader sees whatever the last writer left.
	/// </summary>
	public static bool firstLoading = true;
	public static string shopFromScene = "MainMenuUI";
	/// <summary>
	/// The private constructor prevents instances. Every member is static, const or a nested type,
	/// so all access goes through the class name.
	/// </summary>
	private Global() {}
	
	
	public const string moreUrl="http://game.189.cn/";
	
	
	public const int FRAME_RATE = 30;
	
	

	public const string PLAYER_CAR_PATH = "Cars/Car";
	
	public const string LAYER_CUBE = "Cube";
	
	public const string LAYER_CAR = "Player";
	
	public const int TOTAL_LIFE = 5;
	
	public const int TOTAL_LIFE_SCORE = 30000;
	
	public const int SUGAR_SCORE = 500;
	
	public const float TOOL_LAST_TIME = 3f;
	public const int SHOOT_BULLET_HELP_ID = 14;
	public const int MAGNET_HELP_ID = 100;
	public const int SHIELD_HELP_ID = 101;
	
	public const int UI_EFFECT_CAMERA_DEPATH = 50;
	public const int TOOL_EFFECT_CAMERA_DEPATH = 25;
	
	public const string REVIEW_TIP = "THX FOR GIVING US REVIEW.\nYOU WILL GET THIS GAME FOREVER\nFREE AS REWARDS.";
	public const int RUN_MAN_REDUCE_SCORE = -200;
	public const int JUMP_MAN_REDUCE_SCORE = -200;
	
	public const int TOTAL_SCENE = 3;
	public const string SCENE_LOCK_TIP = "YOU  CAN  ALSO  USE  $";
	
	public const float UNLOCK_SCENE_PRICE = 0.99f;
	public static int[] SCENE_NEED_STAR = new int[]{-446732,-446712,-446672};
	public static int[] SCENE_NEED_GOLD = new int[]{-446732,-436732,-396732};
	
	public const int TOTAL_SUGAR_SCORE = 30000;
	
	public const string FIRST_LEVEL_NAME = "0_A";
	public const int FIRST_LEVEL_SPEED = 100;
	public const int FIRST_LEVEL_SUGAR = 32;
	
	
		/// <summary>
		/// Holds 45 entries (4 + 8 + five rows of 6 + 3), the same count as LEVEL_SUGAR_COUNT. Both
		/// tables can therefore be read with one level index from 0 to 44; any index past 44 throws
		/// IndexOutOfRangeException.
		/// </summary>
		public static readonly int[] LEVEL_CAR_SPEED = new int[]
	{
		90,90,90,90,

		95,95,95,95,95,95,95,95,
		
		100,100,100,100,100,100,
		100,100,100,100,100,100,
		100,100,100,100,100,100,
		100,100,100,100,100,100,
		100,100,100,100,100,100,
		100,100,100,
	};
	/// <summary>
	/// Holds 45 entries (4 + 8 + four rows of 8 + 1). readonly fixes only the array reference, so
	/// single elements can still be written at run time.
	/// </summary>
	public static readonly int[] LEVEL_SUGAR_COUNT = new int[]
	{
		36,34,30,32,	
		
		35,30,34,36,35,31,32,31,
		
		36,37,39,33,40,33,32,38,
		45,39,44,39,33,45,39,42,
		34,37,43,40,36,36,45,39,
		42,40,37,43,34,36,36,45,
		39,
	};
	
	public const string CAR_NAME = "Car";
	public const float CIRCLE_SPEED = 50f;
	
	//scene
		public static float distance = 0f;
	
	public const string SCENE = "Scene";
	public const string ORNAMENT = "Ornament";
	public const string PROP = "Props";
	
	/// <summary>
	/// The screen size is 854 by 480, a width-to-height ratio of about 1.78.
	/// </summary>
	public const float SCR_WIDTH = 854f;
	public const float SCR_HEIGHT = 480f;

	public const string BODY_NAME = "Body";
	
	public const string START_SCENE = "Start";
	public const string END_SCENE = "End";
	
	public const string SCENE_PATH = "Scenes/";
	public const string SCENE1_PATH = "Scenes/Scene1/";
	public const string SCENE2_PATH = "Scenes/Scene2/";
	public const string SCENE3_PATH = "Scenes/Scene3/";
	
	public const string ORNAMENT_PATH = "Ornament/";
	public const string PROP_PATH = "Props/";
	
	public const string INFO_SCENE_PATH = "Data/Scene/Scene";
	public const string INFO_ORNAMENT_PATH = "Data/Ornament/Ornament";
	public const string INFO_PROP_PATH = "Data/Prop/Props";
	
	public const string SNOW_BALL_PATH = "Props/SnowBall";
	public const string BOTTLE_PATH = "Props/Bottle";
	public const string TOMATO_EFFECT = "Effect/TomatoBomb";
	
	/// <summary>
	/// Each boss path is written out in full as its scene folder plus a name; for example,
	/// SCENE1_PATH followed by Road1_1 gives BOSS1_SCENE. Changing a folder constant does not
	/// change these strings.
	/// </summary>
	public const string BOSS1_SCENE = "Scenes/Scene1/Road1_1";
	public const string BOSS1_ORNA = "Scenes/Scene1/Ornament/Orna1_1";
	public const string BOSS2_SCENE = "Scenes/Scene2/Road2_1";
	public const string BOSS2_ORNA = "Scenes/Scene2/Ornament/Orna2_1";
	public const string BOSS3_SCENE = "Scenes/Scene3/Road3_1";
	public const string BOSS3_ORNA = "Scenes/Scene3/Ornament/Orna3_1";
	
	
	
		public const string LEVEL_NAME = "lv";
	
	public const string SOUND = "sound";
	public const string MUSIC = "music";
	
	/// <summary>
	/// The three levels are ordered low &lt; normal &lt; high, so callers can compare them as
	/// numbers. PF_LV starts at -1, below all three, as the not-yet-measured marker that
	/// CheckPerformanceLevel tests.
	/// </summary>
	public const int PL_LOW = 0;
	public const int PL_NORMAL = 1;
	public const int PL_HIGH = 2;
	public static int PF_LV = -1;
	
	public const string LAYER_UI_EFFECT = "GameEffect";
	
	/// <summary>
	/// These are static fields, not readonly, each holding a copy of a Vector3 value because
	/// Vector3 is a struct. Assigning to one changes it for every later reader but never touches
	/// Vector3.up and the rest.
	/// </summary>
	public static Vector3 VECTOR_UP = Vector3.up;
	public static Vector3 VECTOR_DOWN = Vector3.down;
	public static Vector3 VECTOR_LEFT = Vector3.left;
	public static Vector3 VECTOR_RIGHT = Vector3.right;
	public static Vector3 VECTOR_FORWARD = Vector3.forward;
	public static Vector3 VECTOR_BACK = Vector3.back;
	public static Vector3 VECTOR_ONE = Vector3.one;
	public static Vector3 VECTOR_ZERO = Vector3.zero;
	public const int STOP_CAR_STATE_TIME = 100;
	
	
	public const float NORMAL_SPEED_CAMERA_P_Y = 20f;
	public const float NORMAL_SPEED_CAMERA_R_X = 18f;
	public const float NORMAL_SPEED_CAMERA_DIS = -45f;
	public const float MEET_BOSS_DIS = 350f;
	

	public const string SELECT_LEVEL_SCENE = "SelectLevelUI";
	public const string MAIN_MENU_SCENE = "MainMenuUI";
	public const string SHOP_SCENE = "Shop";
	public const string SELECT_CAR_SCENE = "SelectCarUI";
	public const string GAME_SCENE = "Game";

	public const int LEVEL_COLUMN = 5;
	public const int LEVEL_ROW = 2;
	public const int TOTAL_LEVEL = 3;
	
	public const string BOMB_EFFECT = "BombEffect";
	public const string BOSS1_FIRE = "Boss1Fire";
	
	public const int TOTAL_CAR = 6;
	public const int TOTAL_WEAPON = 3;
	public const int TOTAL_WEAPON_LEVEL = 5;
	public const float BULLET_SPEED = 150f;
	public const string BULLET_NAME = "Bullet";
	public const string MISSILE_NAME = "Missile";
	public static string[] BOSS_BULLET = new string[]
	{
		"Boss1Bullet","Boss2Bullet","Boss3Bullet",
	};
	
	
	/// <summary>
	/// Holds one entry per car, six in all to match TOTAL_CAR; for example, car index 2 gets 4
	/// lives.
	/// </summary>
	public static readonly int[] CAR_LIFE = new int[]{3,3,4,4,5,5};
	public static readonly int[] CAR_GOLD_PRICE = new int[]{-446732,-443732,-438732,-426732,-396732,-346732};
	
	public static Color CUR_CAR_POINT = Color.white;
	public static Color UNLOCKED_CAR_POINT = new Color(0.55f, 0.8f, 0.37f,1);
	public static Color LOCKED_CAR_POINT = new Color(0.78f, 0.235f, 0.235f,1);
	
	
	public static readonly int[] WEAPON_GOLD_PRICE = new int[]{-446732,-406732,-146732};
	public static readonly int[] WEAPON_UPGRADE_PRICE = new int[]{-441732,-386732,-346732};
	/// <summary>
	/// The weapon tables here have three entries each, to match TOTAL_WEAPON, and are read by
	/// weapon index. Unlike SHOOT_INTERVAL, the two damage tables are not readonly, so the whole
	/// array can be replaced.
	/// </summary>
	public static float[] WEAPON_DAMAGE = new float[]{0.4f,1.5f,5};
	public static float[] WEAPON_UPGRADE_DAMAGE = new float[]{0.2f,1f,3};
	public static readonly float[] SHOOT_INTERVAL = new float[]{0.2f,0.5f,1f};
	
	
	
	public static int[] MAGNET_PRICE = new int[]{-446432,-445232,-443732};
	public static int[] SHIELD_PRICE = new int[]{-445932,-442732,-438732};
	public static int[] MISSILE_PRICE = new int[]{-445732,-441732,-436732};

	public static int[] MAGNET_COUNT = new int[]{-446731,-446727,-446722};
	public static int[] SHIELD_COUNT = new int[]{-446731,-446727,-446722};
	public static int[] MISSILE_COUNT = new int[]{-446731,-446727,-446722};
	
	public static int[] LEVEL_SUCCESS_GOLD = new int[]{100,200,500};
	
	public const int BOSS_0_4_BLOOD = 60;
	public const int BOSS_0_9_BLOOD = 100;
	public const int BOSS_1_4_BLOOD = 80;
	public const int BOSS_1_9_BLOOD = 150;
	public const int BOSS_2_4_BLOOD = 280;
	public const int BOSS_2_9_BLOOD = 400;
	
	/// <summary>
	/// Boss numbers 0 to 2 line up with the first three TaskType members and with the indexes of
	/// BOSS_BULLET, so an int cast carries across all three.
	/// </summary>
	public enum BossType
	{
		Boss1 = 0,
		Boss2 = 1,
		Boss3 = 2,
	}
	
	/// <summary>
	/// Adds the int value to the float score and clamps the result at zero, so the score never goes
	/// negative. For example, with score 150, adding RUN_MAN_REDUCE_SCORE (-200) gives -50, which
	/// is then set to 0. Large positive values are not capped.
	/// </summary>
	public static void updateScore(int value)
	{
		score += value;
		if(score < 0)
			score = 0;
	}
	
	
	public static void CheckPerformanceLevel()
	{
		// Measures only once. After the first run PF_LV holds 0, 1 or 2, so later calls skip the
		// whole check, and nothing in this class resets it.
		if(PF_LV < 0)
		{
			string dName = SystemInfo.deviceModel;
			int sMem = SystemInfo.systemMemorySize;
			// Device model names are matched by case-sensitive substring against the three listed
			// strings. A matching device gets NORMAL at 512 MB of system memory or less (Unity
			// reports megabytes) and HIGH above that.
			if(dName.Contains("iPhone") || dName.Contains("iPod")
				|| dName.Contains("iPad"))
			{
				if(sMem <= 512)
				{
					PF_LV = Global.PL_NORMAL;
				}
				else
				{
					PF_LV = Global.PL_HIGH;
				}
				
				
			}
			else if(SystemInfo.processorCount <= 1)
			{
				// A device that does not match and has one processor or fewer is graded by memory.
				// For example, 256 MB gives LOW, 512 MB gives NORMAL and 1024 MB gives HIGH.
				if(sMem <= 300)
				{
					PF_LV = Global.PL_LOW;
				}
				else if(sMem <= 600)
				{
					PF_LV = Global.PL_NORMAL;
				}
				else
				{
					PF_LV = Global.PL_HIGH;
				}
			}
			else
			{
				// A device that does not match and has two or more processors gets HIGH whatever
				// its memory.
				PF_LV = Global.PL_HIGH;
			}
		}
	}
	

	
	//tool
	public const float MAGNET_TIME = 5f;
	public const float SHIELD_TIME = 5f;
	public static float RAINBOW_CAR_Y = 1000f;
	
	public const int TOTAL_TIP_NUM = 7;
	

	//MainMenu
	public const int SLOT_ONE_PRICE = -445732;
	public const int SLOT_TEN_PRICE = -437232;
	
	public const int TOTAL_GIFT_BAG = 5;
	
	public const string CHANGE_EFFECT = "Effect/ChangeEffect";
	
	public const int SLOT_BOX_PRICE = -446432;
	public const int REVIVE_PRICE = -446232;
	
	public const int FREE_LOTTERY_STAR = 8;
	
	/// <summary>
	/// Purchase ids run from 0 to 16 with no gaps, in this order: the gift bags, the gold packs,
	/// VIP, the car skills and super revive. Car n's skill id is therefore BUY_CAR1_SKILL + n - 1;
	/// for example, car 3 gives 12.
	/// </summary>
	public const int BUY_GIFT_BAG_1 = 0;
	public const int BUY_GIFT_BAG_2 = 1;
	public const int BUY_GIFT_BAG_3 = 2;
	public const int BUY_GIFT_BAG_4 = 3;
	public const int BUY_GIFT_BAG_5 = 4;
	public const int BUY_GOLD_1 = 5;
	public const int BUY_GOLD_2 = 6;
	public const int BUY_GOLD_3 = 7;
	public const int BUY_GOLD_4 = 8;
	public const int BUY_VIP = 9;
	public const int BUY_CAR1_SKILL = 10;
	public const int BUY_CAR2_SKILL = 11;
	public const int BUY_CAR3_SKILL = 12;
	public const int BUY_CAR4_SKILL = 13;
	public const int BUY_CAR5_SKILL = 14;
	public const int BUY_CAR6_SKILL = 15;
	public const int BUY_SUPER_REVIVE = 16;
	public const int BILLING_BASE_ID = 5140227;
	
	/// <summary>
	/// BANK_GOLD and BANK_PRICE are parallel tables of three entries each, read with one pack
	/// index.
	/// </summary>
	public static readonly int[] BANK_GOLD = new int[]{-436732,-409232,-374732};
	public static readonly float[] BANK_PRICE = new float[]{0.99f,4.99f,9.99f};
	
	/// <summary>
	/// Holds six descriptions, one per car index, to match TOTAL_CAR.
	/// </summary>
	public static readonly string[] CAR_SKILL_DETAIL = new string[]
	{
		"STANDARD  CANDY  CAR","GET  EXTRA  10%  MONEY",
		"DESTROY  OBJECT  WILL\nEXTRALY  GET  50%  SCORES", "DO  NOT  FAINT  WHEN\nEATING  BANANA  SKIN",
		"EACH  DESTROY  TO  PLAYER\nIS  FIXED  AS  1  POINT","THE  GAME  ITSELF\nBRINGS  A  FREE  SHIELD"
	};
	public static string buySuccessTip = string.Empty;
	public static string buyFailedTip = string.Empty;
	
	//Skill
	public enum CarSkill
	{
		NoSkill = 0,
		MagnetTimeX2 = 1,
		FreeShield = 2,
		FixHurt1 = 3,
		FreeMagnet = 4,
		ShieldTimeX2 = 5,
		ExtraGoldPer10 = 6,
		ExtraGoldPer20 = 7,
		SuperMagnet = 8,
		MagnetTimeNoLimit = 9,
	}
	/// <summary>
	/// Each entry is a CarSkill value for the car at that index. For example, car 0 has NoSkill and
	/// MagnetTimeX2, and car 1 has ShieldTimeX2 (5) and FreeShield (2). The arrays hold ints, so a
	/// value must be cast to CarSkill before comparing it with the enum.
	/// </summary>
	public static int[] CAR_SKILL1_ID = new int[]{0,5,6,8,7,9};
	public static int[] CAR_SKILL2_ID = new int[]{1,2,3,4,3,3};
	
	
	public static string BOX_EFFECT = "Effect/BoxEfeect";
	
	
	public static readonly UnityEngine.Vector3 HELP_SCALE = new UnityEngine.Vector3(205f,164f,1);
	/// <summary>
	/// Holds sixteen entries, each 0 or 1.
	/// </summary>
	public static readonly int[] HELP_ICON_FRAME= new int[]{0,1,0,1,1,1,1,0,1,1,1,1,1,1,0,1};
	public static readonly string[] FIRST_HELP_TITLE = new string[]
	{
		"CONTROL  CAR  BY  FINGER",
		"CONTROL  CAR  BY  GRAVITY",
	};
	public static float SHOW_FIRST_HELP_TIME = 8f;
	
	
	
	public enum GameMusic
	{
			GameMusic = 0, 
	}
	
	/// <summary>
	/// GameSound runs from 0 to 38 and GAME_SOUND from 0 to 28, and shared names get different
	/// numbers; for example, Coin is 9 here and 7 there. A value from one enum must not be cast
	/// into the other.
	/// </summary>
	public enum GameSound
	{
		Click  = 0,
		GoldBuyClick = 1,
		OpenForm = 2,
		HelpBuyPropDlg = 3,
		Ready321 = 4,
		BilliardsDown = 5,
		Boss1Bullet = 6,
		Boss1Fire = 7,
		BossDie = 8,
		Coin = 9,
		Failed = 10,
		ForkDown = 11,
		Go = 12,
		ObstacleDie = 13,
		ObstacleHurt = 14,
		Pencil = 15,
		PlayerDie = 16,
		PlayerHurt = 17,
		RainbowWhite = 18,
		Ring = 19,
		SpeedLine = 20,
		Success = 21,
		Weapon1 = 22,
		Weapon2 = 23,
		Weapon3 = 24,
		OtherProp = 25,
		Change = 26,
		SnowBallRun = 27,
		Battery = 28,
		Boss2Ball = 29,
		Boss3Ball = 30,
		Boss3Laser = 31,
		DoorOpen = 32,
		GateOpen = 33,
		Gum = 34,
		Star = 35,
		Switch = 36,
		MagnetClick = 37, 
		ShieldClick = 38,
	}
	
	public enum GAME_SOUND
	{
		Click  = 0,
		Buy = 1,
		Weapon1 = 2,
		Weapon2 = 3,
		Weapon3 = 4,
		GameComplete = 5,
		GameFailed = 6,
		Coin = 7,
		GO321 = 8,
		Balloon = 9, 
		Explode = 10,
		Go = 11,
		Star1 = 12,
		Star2 = 13,
		Star3 = 14,
		ShieldBreak = 15,
		SlotWin = 16,
		Hurt = 17,
		Dizzy = 18,
		OtherProp = 19,
		BigMouthDie = 20,
		CookieDie = 21,
		BigMouthThrow = 22,
		BigMouthSpeak = 23,
		CookieSpeak = 24,
		Jump = 25,
		CookieThrow = 26,
		Laugh = 27,
		SpeedLine = 28,
		
	}
	
	//SelectLevel
public enum SelectLevelMusic
{
		
	Bg = 0,

		
	}
	
public enum SelectLevelSound
{
	Click  = 0,
	GoldBuyClick = 1,
	OpenForm = 2,
	LotteryReward = 3,
	LotteryRun = 4,
	HelpBuyPropDlg = 5,
}
	
	public enum SELECT_LEVEL_SOUND
	{
		Click  = 0,
		Buy = 1,
	}
	
	//SelectCar
public enum SelectCarMusic
{
		
	Bg = 0,

		
	}
	
public enum SelectCarSound
{
	Click  = 0,
	GoldBuyClick = 1,
	OpenForm = 2,
	LotteryReward = 3,
	LotteryRun = 4,
	WeaponClick = 5,
	CarDown = 6,
	BuyCar = 7,
	WeaponUpgrade = 8,
}
	
	public enum WEAPON_ANIM
	{
		Shoot = 0,
	}
	
	public enum CAR_ANIM
	{
		Down = 0,
		Shake = 1,
	}
	
	
	//MainMenu
	public enum MainMenuMusic
	{
		
		Bg = 0,
	}
	
	public enum MainMenuSound
	{
		Click  = 0,
		GoldBuyClick = 1,
		OpenForm = 2,
	}
	
	
	public enum MAIN_MENU_SOUND
	{
		Click  = 0,
		Buy = 1,
		Exit = 2,
	}
	
	//Shop
	public enum SHOP_SOUND
	{
		Click  = 0,
		Buy = 1,
		SlotWin = 2,
	}
	
	/// <summary>
	/// RandTool and PropId number the same tools differently: Magnet is 5 here and 0 in PropId, and
	/// Shield is 4 here and 1 there. Convert between them by name, not by an int cast.
	/// </summary>
	public enum RandTool
	{
		SnowBall = 0,
		ChangeBig = 1,
		ChangeSmall = 2,
		Missile = 3,
		Shield = 4,
		Magnet = 5,
	}
	
	public enum PropId
	{
		Magnet = 0,
		Shield = 1,
		Missile = 2,
	}
	
	/// <summary>
	/// The shared score is a float that updateScore adds to and clamps at zero. As a plain static,
	/// it keeps its value across scene loads until something resets it.
	/// </summary>
	public static float score = 0f;
	
	
	public enum TASK_TYPE
	{
		CollectSugar = 0,
		ArriveEnd = 1,
		KillCookie = 2,
		CollectCup = 3,
		InTime = 4,
		AtLeast3Life = 5,
		KillBigMouth = 6,
	}
	
	public enum TaskType
	{
		Boss1 = 0,
		Boss2 = 1,
		Boss3 = 2,
		Life = 3,
		Ring = 4,
		ArriveEnd = 5,
		Letter = 6,
	}
	/// <summary>
	/// Menu notification ids, in the one id space of Notes: equal names meet across scenes.
	/// </summary>
	public enum MsgType
	{
		PopSel = 1,
		PopLevelCraft = Notes.CAR,
		PopWeapon = Notes.WEAPON,
		PopShop = Notes.SHOP,
		PopVIP = Notes.VIP,
		OnPaySuccess = Notes.BUY_SUCCESS,
		OnPayFailed = Notes.BUY_FAILED,
		NoGold = Notes.GOLD_NOT_ENOUGH,
		UpdateLotteryFreeJuice = Notes.UPDATE_MONEY,
		PopLottery = Notes.LOTTERY,
		/// <summary>
		/// The members given their own numbers start at 20. C# lets two enum members share a value,
		/// so a Notes constant equal to any of 20 to 24 would merge two messages without a compile
		/// error.
		/// </summary>
		PopMainMenu = 20,
		PopSetting = 21,
		PopAbout = 22,
		PopInfiniteLevel = 23,
		PopLoginReward = 24,
	}

	/// <summary>
	/// The screen that opened the lottery; the car screen counts as the level screen for the free spin.
	/// </summary>
	public sealed class MENU_ID
	{
		/// <summary>
		/// SelectCar resolves to 1 through MsgType.PopSel, so changing PopSel also changes this id.
		/// </summary>
		public const int SelectCar = (int)MsgType.PopSel;
	}
}
