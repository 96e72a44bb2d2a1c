/*
 * Holds the game's saved progress and settings in static fields that mirror Unity PlayerPrefs
 * keys. Init must run first: it loads each key once into the fields, forces the first car and
 * first scene unlocked, works out screen scaling, and decides whether today's login reward is due.
 * Each update method changes a field and writes its key, but only save() flushes PlayerPrefs to
 * disk, and among the updaters only updateGold and updateVipState call it themselves. Gold and
 * login days are held offset by SALT, so their starting and lowest values sit at SALT rather than
 * zero.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Text;
using System.Globalization;

public sealed class LocalDB{
	/// <summary>
	/// Offset applied to gold, login days and the scene star thresholds; a gold value of exactly
	/// SALT is both the starting balance and the floor.
	/// </summary>
	public const int SALT = -446732;
	#region 键值
	private const string GOLD = "gold_";
	private const string BIG_LEVEL = "bigLevel_";
	private const string SUB_LEVEL = "subLevel_";
	private const string LEVEL_STAR = "star_";
	private const string LEVEL_PERFECT = "perfect_";
	private const string LEVEL_SCORE = "score_";
	private const string USE_GRAVITY = "gravity_";
	private const string CAR_UNLOCK = "carUnlock_";
	private const string WEAPON_UNLOCK = "weaponUnlock_";
	private const string CURRENT_CAR = "currentCar_";
	private const string CURRENT_WEAPON = "currentWeapon_";
	private const string WEAPON_LEVEL = "weaponLevel_";
	private const string SHIELD = "shield_";
	private const string MAGNET = "magnet_";
	private const string GAME_ACTIVE = "active_";
	private const string FIRST_PLAY = "firstPlay_";
	private const string CHANGE_DATA_WAY = "changeDataWay_";
	private const string KILLED_BOSS = ".killedBoss_";
	private const string LOGIN_DAY = "loginDay_";
	private const string LOGIN_DATE = "loginDate_";
	private const string SOUND_OFF = "soundOff_";
	private const string MUSIC_OFF = "musicOff_";
	private const string MISSILE = "missile_";
	
	private const string CAR_ACTIVE_SKILL2 = "carActiveSkill2_";
	private const string VIP_STATE = "vipState_";
	private const string GIFT_BAG_ID = "giftBagId_";
	private const string FREE_LOTTERY = "freeLoggery_";
	private const string LEVEL_TIP_ID = "levelTip_";
	private const string VIP_DAY = "vipDay_";
	#endregion
	
	#region 字段
	/// <summary>
	/// Set once Init has run, so later Init calls return at once and never re-read PlayerPrefs.
	/// </summary>
	private static bool _hasInit = false;
	public static int totalStar = 0;			//总的星星数
	public static int maxBigLevel = 0;			//最高通过的关卡
	public static int maxSubLevel = 0;			//最高通过的关卡
	/// <summary>
	/// Indexed [bigLevel, subLevel]; Init and updateStar keep every star entry within 0..3.
	/// </summary>
	public static int[,] levelStars = new int[3,10];	//所有关卡的星星
	public static int[,] levelPerfect = new int[3,10];	//所有关卡是否完美
	public static int[,] levelScore = new int[3,10];	//所有关卡的最高得分
	public static bool useGravitySensor = true;			//使用重力传感器
	public static bool[] carUnlocked = new bool[6];		//小车解锁情况
	public static bool[] weaponUnlocked = new bool[3];	//武器解锁情况
	public static int curWeaponIdx = 0;				//当前使用的武器
	public static int curCarIdx = -1;					//当前使用的飞机
	public static int[] weaponLevel = new int[3];		//武器等级
	//分辨率适配
	public static float scaleX = 1f;
	public static float scaleY = 1f;
	public static float mouseMoveRatio = 0.05f;			//适配手指移动的距离
	public static int shieldCount = 0;			//护盾的个数
	public static int magnetCount = 0;			//磁铁的个数
	public static bool[] sceneUnlocked = new bool[3];	//场景解锁情况
	public static bool firstPlay = true;					//第一次玩游戏
	public static bool hasLoginReward = true;				//新一天，可以领登陆礼物
	public static int loginDay = 0;							//连续登陆天数
	public static bool soundOff = false;					//关闭音效
	public static bool musicOff = false;					//关闭音乐
	public static int missileCount = 0;						//追踪火箭数量
	public static int[] carSkill2Id = new int[6];			//小车的技能2是什么
	public static bool vipState = false;					//VIP状态
	public static int curGiftBagId = 0;						//当前礼包的ID
	/// <summary>
	/// Starts at SALT, the zero-balance value, and updateGold never lets it drop below that.
	/// </summary>
	public static int gold = SALT;							//玩家的金币数量
	public static int freeLotteryIdx = 1;					//免费抽奖的下标
	public static int levelTipIdx = 0;						//上一次关卡提示的下标
	public static int vipDay = 1;							//VIP召唤天数
	private static int killedBoss = 0;
	#endregion
	
	#region 方法
	private LocalDB(){
	}
	/* 清楚本地数据 */
	public static void Clear(){
		// Deletes every key but leaves the static fields and _hasInit untouched, so a later Init
		// returns early and does not reload defaults.
		PlayerPrefs.DeleteAll();
	}
	/* 初始化 */
	public static void Init(){
		if(_hasInit){
			return;
		}
		gold = PlayerPrefs.GetInt(GOLD, SALT);
		_hasInit = true;
		scaleX = Screen.width/Global.SCR_WIDTH;
		scaleY = Screen.height/Global.SCR_HEIGHT;
		
		// The finger movement ratio shrinks as the screen widens: with scaleX at 2 it becomes
		// 0.025.
		mouseMoveRatio = 0.05f/scaleX;
		maxBigLevel = PlayerPrefs.GetInt(BIG_LEVEL, 0);		//最高通过的关卡
		maxSubLevel = PlayerPrefs.GetInt(SUB_LEVEL, 0);		//最高通过的关卡
		useGravitySensor = PlayerPrefs.GetInt(USE_GRAVITY, 0)>0?true:false;	//使用重力传感器

		//关卡星星情况
		int i = 0;
		int j = 0;
		int end = 3;
		int sub = 10;
		int star = 0;
		totalStar = 0;
		for(; i<end; i++){
			for(j=0; j<sub; j++){
				// Keys join both indexes as digits, so bigLevel 1 and subLevel 2 read "star_12"; a
				// stored value above 3 is capped before it counts toward totalStar.
				star = PlayerPrefs.GetInt(LEVEL_STAR+i+j, 0);
				if(star > 3){
					star = 3;
				}
				levelStars[i,j] = star;
				totalStar += star;
				levelPerfect[i,j] = PlayerPrefs.GetInt(LEVEL_PERFECT+i+j, 0);
				levelScore[i,j] = PlayerPrefs.GetInt(LEVEL_SCORE+i+j, 0);
			}
		}
		// With no saved value the car defaults to 0 and the weapon to -1.
		curCarIdx = PlayerPrefs.GetInt(CURRENT_CAR, 0);//当前使用的飞机
		curWeaponIdx = PlayerPrefs.GetInt(CURRENT_WEAPON, -1);//当前使用的武器
		//小车解锁情况
		PlayerPrefs.SetInt(CAR_UNLOCK+0, 1);	//第一辆车必须解锁
		// The key for car 0 is written just before this loop reads it, so carUnlocked[0] always
		// comes out true.
		i = carUnlocked.Length-1;
		for(; i>=0; --i){
			if(PlayerPrefs.GetInt(CAR_UNLOCK+i, 0) == 0){
				carUnlocked[i] = false;
			}
			else{
				carUnlocked[i] = true;
			}
			carSkill2Id[i] = PlayerPrefs.GetInt(CAR_ACTIVE_SKILL2+i, -1);
		}
		//武器解锁情况
		i = weaponUnlocked.Length-1;
		for(; i>=0; --i){
			if(PlayerPrefs.GetInt(WEAPON_UNLOCK+i, 0) == 0){
				weaponUnlocked[i] = false;
			}
			else{
				weaponUnlocked[i] = true;
			}
			weaponLevel[i] = PlayerPrefs.GetInt(WEAPON_LEVEL+i, 0);
		}
		//道具个数
		magnetCount = PlayerPrefs.GetInt(MAGNET, 1);
		// Missing keys give one of each item, the same default that updateMagnet, updateShield and
		// the reset methods read.
		shieldCount = PlayerPrefs.GetInt(SHIELD, 1);
		missileCount = PlayerPrefs.GetInt(MISSILE, 1);
		
		//场景解锁情况
		PlayerPrefs.SetInt("Scene"+0, 1);	//第一个场景必须解锁
		// Scene 0 was forced to 1 just above, so sceneUnlocked[0] always comes out true.
		i = sceneUnlocked.Length-1;
		for(; i>=0; --i){
			end = PlayerPrefs.GetInt("Scene"+i, 0);
			if(end > 0){
				sceneUnlocked[i] = true;
			}
			else{
				sceneUnlocked[i] = false;
			}
		}
		//第一次玩
		if(PlayerPrefs.GetInt(FIRST_PLAY, 1)>0){
			firstPlay = true;
		}
		else{
			firstPlay = false;
		}
		
		killedBoss = PlayerPrefs.GetInt(KILLED_BOSS, 0);
		
		// Login days count up from SALT+1; a streak more than 7 past SALT, such as SALT+8,
		// restarts at SALT+1.
		loginDay = PlayerPrefs.GetInt(LOGIN_DAY, SALT+1);
		if(loginDay-SALT>7){
			loginDay = SALT+1;
		}
		var curDate = System.DateTime.Today;
		string lastDay = PlayerPrefs.GetString(LOGIN_DATE, "firstLogin");
		// The placeholder default marks a device with no saved claim date, which always gets the
		// reward and restarts the streak.
		if(lastDay.Equals("firstLogin")){//第一次玩游戏
			hasLoginReward = true;
			loginDay = SALT+1;
		}
		else{//不是第一次玩游戏
			hasLoginReward = false;
			// updateLoginReward writes the date in the invariant culture, so it reads the same under
			// any device language.
			var dateObj = System.DateTime.Parse(lastDay, CultureInfo.InvariantCulture);
			// Compares year, then month, then day, so the reward is due only when today is later
			// than the stored date; a stored date in the future leaves it false.
			if(curDate.Year > dateObj.Year){
				hasLoginReward = true;
			}
			else if(curDate.Year == dateObj.Year){
				if(curDate.Month > dateObj.Month){
					hasLoginReward = true;
				}
				else if(curDate.Month == dateObj.Month){
					if(curDate.Day > dateObj.Day){
						hasLoginReward = true;
					}
				}
			}
		}
		soundOff = PlayerPrefs.GetInt(SOUND_OFF, 0)>0?true:false;					//关闭音效
		musicOff = PlayerPrefs.GetInt(MUSIC_OFF, 0)>0?true:false;						//关闭音乐
		vipState = PlayerPrefs.GetInt(VIP_STATE, 0)>0?true:false;						//VIP状态
		curGiftBagId = PlayerPrefs.GetInt(GIFT_BAG_ID, 0);							//当前礼包的ID
		freeLotteryIdx = PlayerPrefs.GetInt(FREE_LOTTERY, 1);						//免费大转盘的下标
		levelTipIdx = PlayerPrefs.GetInt(LEVEL_TIP_ID, 0);							//上一次关卡提示的下标
		vipDay = PlayerPrefs.GetInt(VIP_DAY, 1);									//VIP召唤天数
	}
	/* 保存 */
	public static void save(){
		PlayerPrefs.Save();
	}
	/* 修改关卡 */
	public static void updateMaxBigLevel(int level){
		maxBigLevel = level;
		PlayerPrefs.SetInt(BIG_LEVEL, level);
	}
	public static void updateMaxSubLevel(int level){
		maxSubLevel = level;
		PlayerPrefs.SetInt(SUB_LEVEL, level);
	}
	/* 修改星星 */
	public static void updateStar(int bigLevel, int subLevel, int star){
		if(star > 3){
			star = 3;
		}
		// Moves the total by the difference only: replacing 2 stars with 3 adds 1, and a lower
		// star count subtracts.
		totalStar += star-levelStars[bigLevel, subLevel];
		levelStars[bigLevel, subLevel] = star;
		// Thresholds are checked on every call, so once reached, each later call unlocks the scene
		// and notifies UnityFacade again.
		if(totalStar >= (Global.SCENE_NEED_STAR[1]-SALT)){
			updateSceneUnlocked(1, true);
			UnityFacade.instance().unlockSecondScene(UnityFacade.UnlockSceneWay.Star);
		}
		if(totalStar >= (Global.SCENE_NEED_STAR[2]-SALT)){
			updateSceneUnlocked(2, true);
			UnityFacade.instance().unlockThirdScene(UnityFacade.UnlockSceneWay.Star);
		}
		PlayerPrefs.SetInt(LEVEL_STAR+bigLevel+subLevel, star);
	}
	/* 修改是不是完美通关 */
	public static void updatePerfect(int bigLevel, int subLevel, int perfect){
		levelPerfect[bigLevel, subLevel] = perfect;
		PlayerPrefs.SetInt(LEVEL_PERFECT+bigLevel+subLevel, perfect);
	}
	/* 修改最高得分 */
	public static void updateScore(int bigLevel, int subLevel, int score){
		levelScore[bigLevel, subLevel] = score;
		PlayerPrefs.SetInt(LEVEL_SCORE+bigLevel+subLevel, score);
	}
	/* 修改金币 */
	public static void updateGold(int num){
		gold += num;
		// Spending more than the balance clamps gold at SALT instead of going lower; the new value
		// is then flushed to disk at once.
		if(gold < SALT){
			gold = SALT;
		}
		PlayerPrefs.SetInt(GOLD, gold);
		save();
	}
	/* 修改是不是使用传感器 */
	public static void updateUseGravity(bool useGravity){
		useGravitySensor = useGravity;
		PlayerPrefs.SetInt(USE_GRAVITY, (useGravity?1:0));
	}
	/* 修改当前的坦克 */
	public static void updateCurCar(int idx){
		curCarIdx = idx;
		PlayerPrefs.SetInt(CURRENT_CAR, idx);
	}
	/* 修改当前的武器 */
	public static void updateCurWeapon(int idx){
		curWeaponIdx = idx;
		PlayerPrefs.SetInt(CURRENT_WEAPON, idx);
	}
	/* 修改坦克的锁定状态 */
	public static void updateCarUnlocked(int idx, bool unlocked){
		// Unlocking also makes this car the current one; locking leaves the current selection as
		// it was.
		carUnlocked[idx] = unlocked;
		if(unlocked){
			updateCurCar(idx);
			PlayerPrefs.SetInt(CAR_UNLOCK+idx, 1);
		}
		else{
			PlayerPrefs.SetInt(CAR_UNLOCK+idx, 0);
		}
	}
	/* 修改武器的锁定的状态 */
	public static void updateWeaponUnlocked(int idx, bool unlocked){
		// Unlocking also makes this weapon the current one; locking leaves the current selection
		// as it was.
		weaponUnlocked[idx] = unlocked;
		if(unlocked){
			updateCurWeapon(idx);
			PlayerPrefs.SetInt(WEAPON_UNLOCK+idx, 1);
		}
		else{
			PlayerPrefs.SetInt(WEAPON_UNLOCK+idx, 0);
		}
	}
	/* 修改武器等级 */
	public static void updateWeaponLevel(int weaponId, int level){
		weaponLevel[weaponId] = level;
		PlayerPrefs.SetInt(WEAPON_LEVEL+weaponId, level);
	}
	/* 修改磁铁的个数 */
	public static void updateMagnet(int num){
		// Adds to the saved count, not the in-memory one, so in-memory changes since the last
		// write are dropped; the result is floored at 0.
		magnetCount = num+PlayerPrefs.GetInt(MAGNET, 1);
		if(magnetCount < 0){
			magnetCount = 0;
		}
		PlayerPrefs.SetInt(MAGNET, magnetCount);
	}
	/* 修改护盾的个数 */
	public static void updateShield(int num){
		// Same as updateMagnet: starts from the saved shield count and floors the result at 0.
		shieldCount = num+PlayerPrefs.GetInt(SHIELD, 1);
		if(shieldCount < 0){
			shieldCount = 0;
		}
		PlayerPrefs.SetInt(SHIELD, shieldCount);
	}
	/* 统计总星星数 */
	public static void countTotalStar(){
		// Rows come from the array's first dimension, but every row is read as 10 columns.
		int i = levelStars.GetLength(0)-1;
		int j = 0;
		totalStar = 0;
		for(; i>=0; i--){
			j = 9;
			for(; j>=0; j--){
				totalStar += levelStars[i,j];
			}
		}
	}
	/* 修改场景的解锁状态 */
	public static void updateSceneUnlocked(int idx, bool unlocked){
		sceneUnlocked[idx] = unlocked;
		PlayerPrefs.SetInt("Scene"+idx, (unlocked?1:0));
	}
	/* 重置磁铁数量 */
	public static void resetMagnet(){
		// Discards any in-memory change and reloads the saved count.
		magnetCount = PlayerPrefs.GetInt(MAGNET, 1);
	}
	/* 重置护盾数量 */
	public static void resetShield(){
		shieldCount = PlayerPrefs.GetInt(SHIELD, 1);
	}
	/* 修改游戏是不是处于激活状态 */
	public static void updateActive(bool active){//游戏处于激活状态
		if(active){
			PlayerPrefs.SetInt(GAME_ACTIVE, 1);
		}
		else{
			PlayerPrefs.SetInt(GAME_ACTIVE, 0);
		}
	}
	/* 游戏是不是处于激活状态 */
	public static bool gameActive(){
		return true;
	}
	/* 第一次玩游戏 */
	public static void updateFirstPlay(bool value){
		firstPlay = value;
		PlayerPrefs.SetInt(FIRST_PLAY, value?1:0);
	}
	/* 是不是杀死了boss */
	public static bool isKilledBoss(){
		if(killedBoss>0){
			return true;
		}
		return false;
	}
	/* 是不是杀死了boss */
	public static void updateKilledBoss(bool killed){
		if(killed){
			killedBoss = 1;
		}
		else{
			killedBoss = 0;
		}
		PlayerPrefs.SetInt(KILLED_BOSS, killedBoss);
	}
	/* 更新登陆奖励 */
	public static void updateLoginReward(bool hasReward){
		hasLoginReward = hasReward;
		// Passing false records a claim: the streak grows by one and today's date is stored in the
		// invariant culture for Init to parse; passing true changes only the field.
		if(!hasReward){
			loginDay++;
			PlayerPrefs.SetInt(LOGIN_DAY, loginDay);
			PlayerPrefs.SetString(LOGIN_DATE, DateTime.Today.ToString(CultureInfo.InvariantCulture));
		}
	}
	/* 修改音效开关 */
	public static void updateSoundOff(bool off){
		soundOff = off;
		PlayerPrefs.SetInt(SOUND_OFF, off?1:0);
	}
	/* 修改音乐开关 */
	public static void updateMusicOff(bool off){
		musicOff = off;
		PlayerPrefs.SetInt(MUSIC_OFF, off?1:0);
	}
	/* 修改追踪火箭个数 */
	public static void updateMissile(int num){
		// Unlike magnets and shields, missiles add to the in-memory count rather than the saved
		// one.
		missileCount += num;
		if(missileCount < 0){
			missileCount = 0;
		}
		PlayerPrefs.SetInt(MISSILE, missileCount);
	}
	/* 坦克技能2的id */
	public static void updateCarSkill2(int idx){
		// Takes the skill id from Global's table for that car instead of from an argument.
		carSkill2Id[idx] = Global.CAR_SKILL2_ID[idx];
		PlayerPrefs.SetInt(CAR_ACTIVE_SKILL2+idx, Global.CAR_SKILL2_ID[idx]);
	}
	/* 修改VIP状态 */
	public static void updateVipState(bool state){
		vipState = state;
		if(state){
			PlayerPrefs.SetInt(VIP_STATE, 1);
		}
		else{
			PlayerPrefs.SetInt(VIP_STATE, 0);
		}
		// vipDay is reset to 0 so that updateVipDay raises it to 1 and saves it.
		vipDay = 0;
		updateVipDay();
		save();
	}
	/* 修改礼包ID */
	public static void updateGiftBagId(){
		curGiftBagId++;
		// Past the last bag the id wraps to 4, and 4 becomes 3 once car 5 is unlocked; from then
		// on each call goes from 3 to 4 and back to 3.
		if(curGiftBagId >= Global.TOTAL_GIFT_BAG){
			curGiftBagId = 4;
		}
		if(curGiftBagId == 4 && carUnlocked[5]){
			curGiftBagId = 3;
		}
		PlayerPrefs.SetInt(GIFT_BAG_ID, curGiftBagId);
	}
	/* 修改免费大转盘下标 */
	public static void updateFreeLottery(){
		freeLotteryIdx++;
		PlayerPrefs.SetInt(FREE_LOTTERY, freeLotteryIdx);
	}
	/* 修改关卡提示ID*/
	public static void updateLevelTipIdx(){
		// Packs the two levels into one number: big level 2 and sub level 5 give 25.
		levelTipIdx = maxBigLevel*10+maxSubLevel;
		PlayerPrefs.SetInt(LEVEL_TIP_ID, levelTipIdx);
	}
	/* 修改VIP召唤天数 */
	public static void updateVipDay(){
		vipDay++;
		PlayerPrefs.SetInt(VIP_DAY, vipDay);
	}
	#endregion
}
