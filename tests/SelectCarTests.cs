/*
 * Drives the car selection screen: browsing the six cars, buying cars and weapons with gold, the
 * weapon view's tween, and the paid SDK items. carScreen loads the screen for a new player and
 * waits 75 steps for the first car to land on the stand. browse clicks Left or Right and waits the
 * same 75 steps before the next check. carUI and on read objects under CarUI by relative path, one
 * child name per segment.
 */
using UnityEngine;
using Xunit;

public class SelectCarTests
{
	/// <summary>
	/// The car screen of a new player, once the first car has dropped onto the stand.
	/// </summary>
	static void carScreen()
	{
		Fixture.start();
		Host.LoadScene("SelectCarUI");
		Host.Step(75);
	}

	static Transform carUI(string path)
	{
		return Fixture.find<Transform>("CarUI").Find(path);
	}

	static bool on(string path)
	{
		return carUI(path).gameObject.activeSelf;
	}

	static void browse(string button)
	{
		Fixture.click(button);
		Host.Step(75);
	}

	[Fact]
	public void leftAndRightBrowseTheSixCarsWithWrapAround()
	{
		carScreen();
		// Left from the first car wraps round to car 6 (index 5). Only its model, skill icons and
		// point are on; car 1's point shows unlocked and the others locked.
		browse("Left");
		for (int i = 1; i <= 6; i++)
		{
			Assert.Equal(i == 6, Fixture.find<Transform>("Car_" + i).gameObject.activeSelf);
			Assert.Equal(i == 6, on("SkillUI/skill_1/Icon/Icon_" + i));
			Assert.Equal(i == 6, on("SkillUI/skill_2/Fout/Fout_" + i));
			Color point = carUI("CarForm/Point" + i).GetComponent<UISprite>().color;
			Assert.Equal(i == 6 ? Global.CUR_CAR_POINT : i == 1 ? Global.UNLOCKED_CAR_POINT : Global.LOCKED_CAR_POINT, point);
		}
		// Car 6 is locked and sold through BuyLast, not BuyCar, so play is off.
		Assert.True(on("Lock") && on("BuyLast") && on("SkillUI/Skill2Lock"));
		Assert.False(on("PlayButton") || on("BuyCar"));
		for (int i = 1; i <= 5; i++)
		{
			Assert.Equal(i <= Global.CAR_LIFE[5], on("Life/LifeIcon/Life_" + i));
		}
		// Browsing onto a locked car does not select it, so curCarIdx stays 0.
		Assert.Equal(0, LocalDB.curCarIdx);

		browse("Right");
		Assert.True(Fixture.find<Transform>("Car_1").gameObject.activeSelf);
		Assert.True(on("PlayButton"));
		Assert.False(on("Lock") || on("BuyCar") || on("BuyLast"));
		// Two clicks with no step between them move only one car, to car 2, so a click during the
		// car's drop is ignored.
		Fixture.click("Right");
		Fixture.click("Right");
		Host.Step(75);
		Assert.True(Fixture.find<Transform>("Car_2").gameObject.activeSelf);
		Assert.True(on("BuyCar") && on("BuyCar/Text/Price_2"));
		Assert.False(on("BuyCar/Text/Price_3"));
		// Car 2 shows only its own price label, and its life icons stop at CAR_LIFE[1].
		Assert.False(on("Life/LifeIcon/Life_" + (Global.CAR_LIFE[1] + 1)));
	}

	[Fact]
	public void buyCarTakesItsPriceAndSelectsItOrOpensGoldNotEnough()
	{
		carScreen();
		string coins = Menu.text("CarUI", "Coin/Text");
		int start = LocalDB.gold;
		// Gold rises by twice car 2's shown price, CAR_GOLD_PRICE[1] minus SALT. That is enough
		// for car 2 and, after buying it, not enough for car 3.
		LocalDB.updateGold(2 * (Global.CAR_GOLD_PRICE[1] - LocalDB.SALT));
		int gold = LocalDB.gold;
		browse("Right");
		Fixture.click("BuyCar");
		Assert.True(LocalDB.carUnlocked[1]);
		Assert.Equal(1, LocalDB.curCarIdx);
		Assert.Equal(gold - (Global.CAR_GOLD_PRICE[1] - LocalDB.SALT), LocalDB.gold);
		Assert.Equal(Menu.coinsAfter(coins, start), Menu.text("CarUI", "Coin/Text"));
		Assert.True(on("PlayButton"));
		Assert.True(Menu.logged("sdk buyCar 1 " + (Global.CAR_GOLD_PRICE[1] - LocalDB.SALT)));

		// Wait for the bought car to land before browsing on.
		Host.Step(75);
		browse("Right");
		Fixture.click("BuyCar");
		Assert.True(Menu.shown("GoldNotEnough"));
		Assert.False(LocalDB.carUnlocked[2]);
		Assert.Equal(1, LocalDB.curCarIdx);
	}

	[Fact]
	public void carScreenButtonsOpenLevelsMainMenuAndItsPopups()
	{
		carScreen();
		Fixture.click("AddCoinBtn");
		Assert.True(Menu.shown("GoldBuy"));
		Fixture.click("Close");
		// Reset so the assert shows that the Lottery button records SelectCar as where the popup
		// came from.
		LotteryDlg.fromId = 0;
		Fixture.click("Lottery");
		Assert.True(Menu.shown("Lottery"));
		Assert.Equal(Global.MENU_ID.SelectCar, LotteryDlg.fromId);
		Fixture.click("Back");
		// After one updateGiftBagId the gift bag shows Gift1 and hides Gift0.
		LocalDB.updateGiftBagId();
		Fixture.click("Libao");
		Assert.True(Menu.shown("GiftBag"));
		Assert.True(Menu.active("Gift1"));
		Assert.False(Menu.active("Gift0"));
		Assert.True(Menu.logged("sdk clickGift"));
		Fixture.click("Close");

		Fixture.click("PlayButton");
		Host.Step(25);
		Assert.Equal("SelectLevelUI", Application.loadedLevelName);
		Host.LoadScene("SelectCarUI");
		Fixture.click("CarBack");
		Host.Step(25);
		Assert.Equal("MainMenuUI", Application.loadedLevelName);
	}

	[Fact]
	public void weaponViewSwitchesByTweenAndTakesClicksAgainWhenItEnds()
	{
		carScreen();
		Transform port = Fixture.find<Transform>("CarPort");
		Transform weaponPoint = Fixture.find<Transform>("WeaponPoint");
		Fixture.click("Weapon");
		Assert.True(Menu.active("WeaponUI"));
		Assert.False(Menu.active("CarUI"));
		// The tween takes 23 steps. At step 22 the port is still short of WeaponPoint and
		// WeaponBack does not switch the view; one step later position and angles match. Going
		// back takes 25 steps to reach CarPoint, after which Weapon takes clicks again.
		Host.Step(22);
		Assert.NotEqual(weaponPoint.position, port.position);
		Fixture.click("WeaponBack");
		Assert.True(Menu.active("WeaponUI"));
		Host.Step(1);
		Assert.Equal(weaponPoint.position, port.position);
		Assert.Equal(weaponPoint.eulerAngles, port.eulerAngles);
		Fixture.click("WeaponBack");
		Assert.True(Menu.active("CarUI"));
		Host.Step(25);
		Assert.Equal(Fixture.find<Transform>("CarPoint").position, port.position);
		Fixture.click("Weapon");
		Assert.True(Menu.active("WeaponUI"));
	}

	[Fact]
	public void weaponsAreBoughtAndUpgradedAtPriceTimesNextLevelUpToFive()
	{
		carScreen();
		Fixture.click("Weapon");
		Assert.True(Menu.active("WeaponLevelUnlock"));
		Assert.False(Menu.active("BuyWeapon"));
		int upgrade = Global.WEAPON_UPGRADE_PRICE[1] - LocalDB.SALT;
		// A new player holds zero coins, so this gold pays exactly weapon 2 plus one upgrade and
		// leaves gold at SALT.
		LocalDB.updateGold(Global.WEAPON_GOLD_PRICE[1] - LocalDB.SALT + upgrade);
		Fixture.click("WeaponBtn2");
		Assert.Equal(Fixture.find<Transform>("WeaponBtn2").localPosition, Fixture.find<Transform>("CurWeapon").localPosition);
		Assert.True(Menu.active("Detail_2") && Menu.active("Lock_2"));
		Assert.Equal((Global.WEAPON_GOLD_PRICE[1] - LocalDB.SALT).ToString(), Menu.text("BuyWeapon", "Text"));
		Fixture.click("BuyWeapon");
		Assert.True(LocalDB.weaponUnlocked[1]);
		Assert.Equal(1, LocalDB.curWeaponIdx);
		Assert.False(Menu.active("Lock_2"));
		Assert.True(Fixture.find<Transform>("CarPort").Find("Weapons/Weapon1/LevelUp").gameObject.activeSelf);
		Assert.Equal(upgrade.ToString(), Menu.text("UpgradeWeapon", "Text"));

		// The upgrade from level k costs upgrade times (k + 1), so 0 to 1 costs one upgrade and 3
		// to 4 costs four.
		Fixture.click("UpgradeWeapon");
		Assert.Equal(LocalDB.SALT, LocalDB.gold);
		Assert.Equal(1, LocalDB.weaponLevel[1]);
		Fixture.click("UpgradeWeapon");
		Assert.True(Menu.shown("GoldNotEnough"));
		Assert.Equal(1, LocalDB.weaponLevel[1]);
		Fixture.click("Close");

		LocalDB.updateGold(1000000);
		for (int level = 1; level < 5; level++)
		{
			int gold = LocalDB.gold;
			Fixture.click("UpgradeWeapon");
			Assert.Equal(gold - upgrade * (level + 1), LocalDB.gold);
			Assert.True(Menu.active("Level_" + (level + 1)));
		}
		Assert.Equal(5, LocalDB.weaponLevel[1]);
		Assert.True(Menu.active("WeaponMax"));
		// At level 5 the upgrade button refuses touches.
		Assert.False(Fixture.click("UpgradeWeapon"));

		// The gold left after the upgrades does not buy weapon 3, so GoldNotEnough opens and
		// weapon 3 stays locked.
		Fixture.click("WeaponBtn3");
		Fixture.click("BuyWeapon");
		Assert.True(Menu.shown("GoldNotEnough"));
		Assert.False(LocalDB.weaponUnlocked[2]);
	}

	[Fact]
	public void firstWeaponUnlocksItselfOnceLevel0_3IsPassed()
	{
		carScreen();
		// Sub level 3 is not enough. At 4 the click on WeaponBtn1 unlocks weapon 1 at no cost and
		// selects it.
		LocalDB.updateMaxSubLevel(3);
		Fixture.click("Weapon");
		Assert.False(LocalDB.weaponUnlocked[0]);
		LocalDB.updateMaxSubLevel(4);
		Fixture.click("WeaponBtn1");
		Assert.True(LocalDB.weaponUnlocked[0]);
		Assert.Equal(0, LocalDB.curWeaponIdx);
		Assert.True(Menu.active("UpgradeWeapon"));
	}

	[Fact]
	public void carScreenBillingChangesNothingUnpaidAndAppliesEachPaidId()
	{
		Fixture.start();
		LocalDB.Init();
		// Cars 0 to 4 are owned, so only the last car, index 5, is left to buy.
		for (int car = 4; car >= 0; car--)
		{
			LocalDB.updateCarUnlocked(car, true);
		}
		Host.LoadScene("SelectCarUI");
		Host.Step(75);
		int gold = LocalDB.gold;
		// Unpaid, the skill and last-car billings (ids 10 and 4) change nothing: car 5 stays
		// locked, car 0's skill id stays -1 and gold is unchanged.
		Fixture.click("ActivateButton");
		browse("Left");
		Fixture.click("BuyLast");
		Assert.True(Menu.logged("billing 10: unpaid") && Menu.logged("billing 4: unpaid"));
		Assert.False(LocalDB.carUnlocked[5]);
		Assert.Equal(-1, LocalDB.carSkill2Id[0]);
		Assert.Equal(gold, LocalDB.gold);

		Menu.assertPaidPurchases();
		gold = LocalDB.gold;
		int missiles = LocalDB.missileCount;
		// Billing stays paid after assertPaidPurchases. The last car adds 40000 gold and 30
		// missiles, and curGiftBagId, at 4 after the four bags, falls back to 3.
		Fixture.click("BuyLast");
		Assert.True(LocalDB.carUnlocked[5]);
		Assert.Equal(5, LocalDB.curCarIdx);
		Assert.Equal(gold + 40000, LocalDB.gold);
		Assert.Equal(missiles + 30, LocalDB.missileCount);
		Assert.Equal(3, LocalDB.curGiftBagId);
		Assert.True(on("PlayButton") && on("SkillUI/ActivateButton"));
		Assert.False(on("BuyLast"));
		Assert.True(Menu.logged("sdk buyLastCar Buy"));
		// Starting on car 6, each round activates the shown car's second skill and then moves
		// right, so car runs 5, 0, 1, 2, 3, 4. For example, i = 1 bills BUY_CAR1_SKILL + 0, and
		// the steps let each car land before its click.
		for (int i = 0; i < 6; i++)
		{
			Host.Step(75);
			int car = (5 + i) % 6;
			Fixture.click("ActivateButton");
			Assert.True(Menu.logged("billing " + (Global.BUY_CAR1_SKILL + car) + ": paid"));
			Assert.Equal(Global.CAR_SKILL2_ID[car], LocalDB.carSkill2Id[car]);
			Assert.False(on("SkillUI/ActivateButton") || on("SkillUI/Skill2Lock"));
			Host.Step(75);
			Fixture.click("Right");
		}
	}
}
