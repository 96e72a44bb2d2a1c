using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class SaveDataTests
{
	[Fact]
	public void updatesAreReadBackByInitInANewRun()
	{
		string folder = Fixture.start();
		LocalDB.Init();
		int gold = LocalDB.gold;
		LocalDB.updateGold(500);
		LocalDB.updateCurCar(2);
		LocalDB.updateMissile(3);
		LocalDB.updateWeaponLevel(1, 4);
		// Level 3 of scene 0 at 2 stars; it must read back in levelStars[0, 3] and make a total of
		// 2.
		LocalDB.updateStar(0, 3, 2);
		LocalDB.save();

		Fixture.start(folder);
		LocalDB.Init();
		Assert.Equal(gold + 500, LocalDB.gold);
		Assert.Equal(2, LocalDB.curCarIdx);
		Assert.Equal(4, LocalDB.missileCount);
		Assert.Equal(4, LocalDB.weaponLevel[1]);
		Assert.Equal(2, LocalDB.levelStars[0, 3]);
		Assert.Equal(2, LocalDB.totalStar);
	}

	[Fact]
	public void goldIsFlooredAtZeroCoins()
	{
		Fixture.start();
		LocalDB.Init();
		LocalDB.updateGold(100);
		LocalDB.updateGold(-1000000);
		// Gold reads with LocalDB.SALT added, so zero coins shows as SALT.
		Assert.Equal(LocalDB.SALT, LocalDB.gold);
	}

	[Fact]
	public void starsUnlockTheSecondSceneAt20AndTheThirdAt60()
	{
		Fixture.start();
		LocalDB.Init();
		// Six levels at 3 stars give 18, and level 6 at 1 star makes 19, still locked. Raising
		// level 6 to 2 gives 20 and unlocks scene 1, so updateStar replaces a level's stars
		// instead of adding to them.
		for (int s = 0; s < 6; s++)
			LocalDB.updateStar(0, s, 3);
		LocalDB.updateStar(0, 6, 1);
		Assert.False(LocalDB.sceneUnlocked[1]);
		LocalDB.updateStar(0, 6, 2);
		Assert.True(LocalDB.sceneUnlocked[1]);
		Assert.Equal(20, LocalDB.totalStar);
		// Scene 1's ten levels add 30, making 50, and three levels of scene 2 add 9, making 59.
		// One more star gives 60 and unlocks scene 2.
		for (int s = 0; s < 10; s++)
			LocalDB.updateStar(1, s, 3);
		LocalDB.updateStar(2, 0, 3);
		LocalDB.updateStar(2, 1, 3);
		LocalDB.updateStar(2, 2, 3);
		Assert.Equal(59, LocalDB.totalStar);
		Assert.False(LocalDB.sceneUnlocked[2]);
		LocalDB.updateStar(2, 3, 1);
		Assert.True(LocalDB.sceneUnlocked[2]);
	}

	[Fact]
	public void loginRewardIsDueOnANewDayOnly()
	{
		string folder = Fixture.start();
		LocalDB.Init();
		Assert.True(LocalDB.hasLoginReward);
		LocalDB.updateLoginReward(false);
		LocalDB.save();

		Fixture.start(folder);
		LocalDB.Init();
		Assert.False(LocalDB.hasLoginReward);
		// A login date of yesterday, in the invariant format, makes the reward due again on the
		// next Init.
		PlayerPrefs.SetString("loginDate_", DateTime.Today.AddDays(-1).ToString(CultureInfo.InvariantCulture));
		PlayerPrefs.Save();

		Fixture.start(folder);
		LocalDB.Init();
		Assert.True(LocalDB.hasLoginReward);

		// The reward is taken under one device language and the game starts under another.
		CultureInfo culture = CultureInfo.CurrentCulture;
		try
		{
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			LocalDB.updateLoginReward(false);
			LocalDB.save();
			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			Fixture.start(folder);
			LocalDB.Init();
			// The date written under de-DE must still read as today under en-US.
			Assert.False(LocalDB.hasLoginReward);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void giftBagIdsRunUpToFourOrThreeOnceTheLastCarIsOwned()
	{
		Fixture.start();
		LocalDB.Init();
		// The id counts 1 to 4 and then stays at 4. Once car 5 is unlocked it drops to 3, since
		// bag 4 sells the last car.
		for (int i = 1; i <= 4; i++)
		{
			LocalDB.updateGiftBagId();
			Assert.Equal(i, LocalDB.curGiftBagId);
		}
		LocalDB.updateGiftBagId();
		Assert.Equal(4, LocalDB.curGiftBagId);
		LocalDB.updateCarUnlocked(5, true);
		LocalDB.updateGiftBagId();
		Assert.Equal(3, LocalDB.curGiftBagId);
	}

	[Fact]
	public void vipStateChangesLeaveVipDayOne()
	{
		Fixture.start();
		LocalDB.Init();
		// Two day counts come before the state change, which must put vipDay back to 1.
		LocalDB.updateVipDay();
		LocalDB.updateVipDay();
		LocalDB.updateVipState(true);
		Assert.True(LocalDB.vipState);
		Assert.Equal(1, LocalDB.vipDay);
	}

	[Fact]
	public void scoreIsFlooredAtZero()
	{
		// From 150, adding RUN_MAN_REDUCE_SCORE must leave exactly 0, never less. The 300 is then
		// added from that 0.
		Global.score = 150;
		Global.updateScore(Global.RUN_MAN_REDUCE_SCORE);
		Assert.Equal(0f, Global.score);
		Global.updateScore(300);
		Assert.Equal(300f, Global.score);
	}

	/// <summary>
	/// A Galaxy with one core is low at 300 MB, normal at 600 and high at 601, so 600 is the top of
	/// normal. Four cores give high even at 256 MB.
	/// </summary>
	[Theory]
	[InlineData("iPhone4", 512, 2, Global.PL_NORMAL)]
	[InlineData("iPad3", 1024, 1, Global.PL_HIGH)]
	[InlineData("Galaxy", 300, 1, Global.PL_LOW)]
	[InlineData("Galaxy", 600, 1, Global.PL_NORMAL)]
	[InlineData("Galaxy", 601, 1, Global.PL_HIGH)]
	[InlineData("Galaxy", 256, 4, Global.PL_HIGH)]
	public void performanceLevelFollowsModelMemoryAndCores(string model, int memory, int cores, int level)
	{
		SystemInfo.deviceModel = model;
		SystemInfo.systemMemorySize = memory;
		SystemInfo.processorCount = cores;
		// Reset before each case so a level left by an earlier case cannot satisfy the assert.
		Global.PF_LV = -1;
		Global.CheckPerformanceLevel();
		Assert.Equal(level, Global.PF_LV);
	}
}
