using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using MobileEngine.Patterns;
using Xunit;

/// <summary>
/// Shared steps of the menu tests.
/// </summary>
public static class Menu
{
	/// <summary>
	/// A returning player who took today's login reward, in the main menu once PlayBtn is enabled.
	/// </summary>
	public static void mainMenu()
	{
		string folder = Fixture.start();
		LocalDB.Init();
		LocalDB.updateLoginReward(false);
		LocalDB.save();
		// The restart drops the in-memory LocalDB, so the scene loads the save just written and
		// finds no reward due today.
		Fixture.start(folder);
		Host.LoadScene("MainMenuUI");
		// After 100 steps the menu is past step 96, the step from which the first test sees
		// PlayBtn take touches.
		Host.Step(100);
	}

	public static bool shown(string name)
	{
		// Loading is looked up by its Loading component and every other popup by BasePopupUI.
		// Fixture.find uses First, so a name with no object carrying that component throws instead
		// of returning false.
		return name == "Loading" ? Fixture.find<Loading>(name).gameObject.activeSelf
			: Fixture.find<BasePopupUI>(name).gameObject.activeSelf;
	}

	public static bool active(string name)
	{
		return Fixture.find<Transform>(name).gameObject.activeSelf;
	}

	public static string text(string parent, string label)
	{
		return Fixture.find<Transform>(parent).Find(label).GetComponent<UILabel>().text;
	}

	public static bool logged(string line)
	{
		return Fixture.log.Contains(line);
	}

	/// <summary>
	/// What a coin label that showed labelBefore when the gold was goldBefore shows once it follows the gold.
	/// </summary>
	public static string coinsAfter(string labelBefore, int goldBefore)
	{
		// The label moves by the same amount as LocalDB.gold, so any fixed offset between them
		// cancels out. For example, label "100", goldBefore 600 and gold now 2600 give 100 + 2000
		// = "2100".
		return (int.Parse(labelBefore) + LocalDB.gold - goldBefore).ToString();
	}

	/// <summary>
	/// Billing answers paid, and the player buys on the screen that is up: gift bags 0..3 (each
	/// with the next gift id; bag 4 is the last car), the gold packs 5..8 and the VIP 9.
	/// </summary>
	public static void assertPaidPurchases()
	{
		UnityFacade.instance().answerPaid = true;
		string coins = Fixture.find<Transform>("Coin").Find("Text").GetComponent<UILabel>().text;
		int start = LocalDB.gold;
		// gold, magnets, shields, missiles
		int[,] adds = { { 2000, 3, 3, 0 }, { 0, 5, 5, 5 }, { 10000, 0, 10, 10 }, { 20000, 20, 0, 20 } };
		// Each round reads the four counters, opens the gift bag, which must show Gift<id>, buys,
		// and checks the row for that id. For id 2 that is +10000 gold, +10 shields and +10
		// missiles, with curGiftBagId moving to 3.
		for (int id = 0; id < 4; id++)
		{
			int gold = LocalDB.gold, magnets = LocalDB.magnetCount, shields = LocalDB.shieldCount;
			int missiles = LocalDB.missileCount;
			Fixture.click("Libao");
			Assert.True(active("Gift" + id));
			Fixture.click("Buy");
			Assert.Equal(gold + adds[id, 0], LocalDB.gold);
			Assert.Equal(magnets + adds[id, 1], LocalDB.magnetCount);
			Assert.Equal(shields + adds[id, 2], LocalDB.shieldCount);
			Assert.Equal(missiles + adds[id, 3], LocalDB.missileCount);
			Assert.Equal(id + 1, LocalDB.curGiftBagId);
			Assert.True(logged("sdk buyGift " + id));
		}
		int[] packs = { 2000, 5000, 10000, 30000 };
		// Pack n is bought through AddCoinBtn then Buy<n> and must add packs[n-1], so pack 3 adds
		// 10000 gold.
		for (int pack = 1; pack <= 4; pack++)
		{
			int gold = LocalDB.gold;
			Fixture.click("AddCoinBtn");
			Fixture.click("Buy" + pack);
			Assert.Equal(gold + packs[pack - 1], LocalDB.gold);
		}
		// The VIP is bought through the lottery's VIP button, and Back closes the lottery so the
		// Coin label read next belongs to the screen itself.
		Fixture.click("Lottery");
		Fixture.click("Button_1_VIP");
		Fixture.click("Buy");
		Assert.True(LocalDB.vipState);
		Fixture.click("Back");
		// The label must have followed every gold change of the whole run, gift bags and packs
		// alike.
		Assert.Equal(coinsAfter(coins, start), Fixture.find<Transform>("Coin").Find("Text").GetComponent<UILabel>().text);
	}
}

public class MainMenuTests
{
	/// <summary>
	/// A fresh run with no save: the scene fills both tips, all popups start hidden, the menu
	/// appears at step 25, PlayBtn and the login reward wait until step 96, and closing the reward
	/// takes it.
	/// </summary>
	[Fact]
	public void mainMenuReadsTipsHidesPopupsShowsAfterHalfASecondAndPopsTheLoginReward()
	{
		Fixture.start();
		// Blanked first, so the Contains checks prove that loading the scene set the tips.
		Global.buySuccessTip = Global.buyFailedTip = "";
		Host.LoadScene("MainMenuUI");
		Assert.Contains("success", Global.buySuccessTip);
		Assert.Contains("failed", Global.buyFailedTip);
		foreach (string popup in new[] { "Setting", "Everyday", "VIP", "GoldNotEnough", "Lottery", "About", "Loading" })
		{
			Assert.False(Menu.shown(popup));
		}
		Assert.True(Fixture.log.Exists(l => l.StartsWith("music")));
		Host.Step(24);
		Assert.False(Menu.active("MainMenu"));
		Host.Step(1);
		Assert.True(Menu.active("MainMenu"));
		Assert.False(Fixture.click("PlayBtn"));
		// At step 95 PlayBtn still refuses touches and the reward is not up; one more step brings
		// both.
		Host.Step(70);
		Assert.False(Fixture.click("PlayBtn"));
		Assert.False(Menu.shown("Everyday"));
		Host.Step(1);
		Assert.True(Menu.shown("Everyday"));
		// PlayBtn takes touches again, but the menu ignores them under the popup.
		Assert.True(Fixture.click("PlayBtn"));
		Assert.False(Menu.shown("Loading"));
		Fixture.click("Close");
		Assert.False(LocalDB.hasLoginReward);
	}

	/// <summary>
	/// The save says music is off and today's reward is taken; the scene must read that from disk
	/// instead of using the values set in memory just before.
	/// </summary>
	[Fact]
	public void mainMenuLoadsTheSaveSoNoMusicWhenOffAndNoRewardTheSameDay()
	{
		string folder = Fixture.start();
		LocalDB.Init();
		LocalDB.updateMusicOff(true);
		LocalDB.updateLoginReward(false);
		LocalDB.save();
		Fixture.start(folder);
		// Set against the save, so the asserts only pass if the scene reloaded LocalDB.
		LocalDB.musicOff = false;
		LocalDB.hasLoginReward = true;
		Host.LoadScene("MainMenuUI");
		Host.Step(100);
		Assert.True(LocalDB.musicOff);
		Assert.False(Fixture.log.Exists(l => l.StartsWith("music")));
		Assert.False(Menu.shown("Everyday"));
	}

	/// <summary>
	/// About does not open while Setting is up, only after Close. PlayBtn reports the SDK login and
	/// resets SelectCar.showWeapon, and 25 steps later the car screen is loaded.
	/// </summary>
	[Fact]
	public void mainMenuButtonsOpenPopupsTheUrlQuitAndTheCarScreen()
	{
		Menu.mainMenu();
		Fixture.click("Setting");
		Assert.True(Menu.shown("Setting"));
		Fixture.click("About");
		Assert.False(Menu.shown("About"));
		Fixture.click("Close");
		Fixture.click("About");
		Assert.True(Menu.shown("About"));
		Fixture.click("Close");
		Fixture.click("MoreGame");
		Assert.True(Menu.logged("Application.OpenURL " + Global.moreUrl));
		Fixture.click("TuiChu");
		Assert.True(Menu.logged("Application.Quit"));
		// Set true so the assert shows that the PlayBtn path clears it.
		SelectCar.showWeapon = true;
		Fixture.click("PlayBtn");
		Assert.True(Menu.logged("sdk login"));
		Assert.False(SelectCar.showWeapon);
		Host.Step(25);
		Assert.Equal("SelectCarUI", Application.loadedLevelName);
	}

	/// <summary>
	/// The probe key shows that PlayBtn writes PlayerPrefs to disk before loading starts. The 300
	/// calls of Load must between them produce exactly the hint frames 0 to 6.
	/// </summary>
	[Fact]
	public void loadingSavesShowsAHintFrameOfSevenAndLoadsAfterHalfASecond()
	{
		Menu.mainMenu();
		PlayerPrefs.SetInt("probe", 1);
		Fixture.click("PlayBtn");
		Assert.Contains("probe", File.ReadAllText(Path.Combine(Host.prefsFolder, "PlayerPrefs.prefs")));
		Loading loading = Fixture.find<Loading>("Loading");
		Assert.True(loading.gameObject.activeSelf);
		Host.Step(24);
		Assert.Equal("MainMenuUI", Application.loadedLevelName);
		Host.Step(1);
		Assert.Equal("SelectCarUI", Application.loadedLevelName);

		var frames = new HashSet<int>();
		for (int i = 0; i < 300; i++)
		{
			loading.Load("MainMenuUI");
			frames.Add(Loading.tipIdx);
		}
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6 }, new SortedSet<int>(frames));
	}

	/// <summary>
	/// Each message is sent from a freshly loaded main menu, because the previous one has just left
	/// for another scene.
	/// </summary>
	[Fact]
	public void mainMenuMessagesSwitchScenes()
	{
		Menu.mainMenu();
		// Cleared so the final asserts show that one of the messages set these values.
		Global.shopFromScene = "";
		LevelItem.clickedItemName = "";
		var moves = new (Global.MsgType, string)[] { (Global.MsgType.PopLevelCraft, "SelectLevelUI"),
			(Global.MsgType.PopShop, "Shop"), (Global.MsgType.PopInfiniteLevel, "lv0"), (Global.MsgType.PopWeapon, "SelectCarUI") };
		foreach (var (msg, scene) in moves)
		{
			Host.LoadScene("MainMenuUI");
			Facade.Instance.SendNotification((int)msg);
			Host.Step(25);
			Assert.Equal(scene, Application.loadedLevelName);
		}
		Assert.Equal("MainMenuUI", Global.shopFromScene);
		Assert.Equal(Global.FIRST_LEVEL_NAME, LevelItem.clickedItemName);
	}

	/// <summary>
	/// Each popup message opens its popup, which is hidden again so the next message is checked on
	/// its own.
	/// </summary>
	[Fact]
	public void mainMenuMessagesOpenPopups()
	{
		Menu.mainMenu();
		var pops = new (Global.MsgType, string)[] { (Global.MsgType.PopVIP, "VIP"), (Global.MsgType.NoGold, "GoldNotEnough"),
			(Global.MsgType.PopLottery, "Lottery"), (Global.MsgType.PopLoginReward, "Everyday"),
			(Global.MsgType.PopSetting, "Setting"), (Global.MsgType.PopAbout, "About") };
		foreach (var (msg, popup) in pops)
		{
			Facade.Instance.SendNotification((int)msg);
			Assert.True(Menu.shown(popup));
			Fixture.find<BasePopupUI>(popup).Hide();
		}
	}

	/// <summary>
	/// The VIP sign inside the login reward popup is fetched once and shows whether the VIP state
	/// reached that popup. An unpaid id 9 changes nothing. A paid answer for the gold id, called
	/// directly, changes neither gold nor VIP. A paid id 9 sets both.
	/// </summary>
	[Fact]
	public void mainMenuPaymentSetsVipOnlyWhenPaidAndOnlyForId9()
	{
		Menu.mainMenu();
		LocalDB.updateVipState(false);
		Facade.Instance.SendNotification((int)Global.MsgType.PopLoginReward);
		Transform vipSign = Fixture.find<LoginRewardDlg>("Everyday").transform.Find("VIP");
		Facade.Instance.SendNotification((int)Global.MsgType.PopVIP);
		Fixture.click("Buy");
		Assert.True(Menu.logged("billing 9: unpaid"));
		Assert.False(LocalDB.vipState);
		UnityFacade.instance().answerPaid = true;
		int gold = LocalDB.gold;
		UnityFacade.instance().doBilling(Global.BUY_GOLD_1);
		Assert.Equal(gold, LocalDB.gold);
		Assert.False(LocalDB.vipState || vipSign.gameObject.activeSelf);
		Facade.Instance.SendNotification((int)Global.MsgType.PopVIP);
		Fixture.click("Buy");
		Assert.True(LocalDB.vipState);
		Assert.True(vipSign.gameObject.activeSelf);
	}

	/// <summary>
	/// On the car screen the lottery's GoldNotEnough opens. After CarBack, NoGold opens nothing
	/// until the main menu has loaded, so a message only reaches the mediator of the screen that is
	/// up.
	/// </summary>
	[Fact]
	public void aMessageReachesTheMediatorOfTheScreenThatIsUpAndNotARemovedOne()
	{
		Fixture.start();
		Host.LoadScene("SelectCarUI");
		Host.Step(75);
		Fixture.click("Lottery");
		Fixture.click("Button_1");
		Assert.True(Menu.shown("GoldNotEnough"));
		Fixture.click("Close");
		Fixture.click("Back");
		Assert.False(Menu.shown("Lottery"));
		// In this gap the car screen's mediator must not act, and the main menu's is not there
		// yet.
		Fixture.click("CarBack");
		Facade.Instance.SendNotification((int)Global.MsgType.NoGold);
		Assert.False(Menu.shown("GoldNotEnough"));
		Host.Step(25);
		Assert.Equal("MainMenuUI", Application.loadedLevelName);
		Facade.Instance.SendNotification((int)Global.MsgType.NoGold);
		Assert.True(Menu.shown("GoldNotEnough"));
	}

	/// <summary>
	/// With a new returning player's gold, Button_1 opens GoldNotEnough. The VIP button's popup
	/// bills id 9, and the failed payment logs an error line.
	/// </summary>
	[Fact]
	public void mainMenuLotteryShowsGoldNotEnoughWithNoGoldAndTheVipPopupThatBills9()
	{
		Menu.mainMenu();
		Assert.True(Fixture.click("Lottery"));
		Assert.True(Menu.shown("Lottery"));
		Fixture.click("Button_1");
		Assert.True(Menu.shown("GoldNotEnough"));
		Fixture.click("Close");
		Fixture.click("Button_1_VIP");
		Assert.True(Menu.shown("VIP"));
		Fixture.click("Buy");
		Assert.True(Menu.logged("billing 9: unpaid"));
		Assert.True(Menu.logged("Error: PayFailed, 9"));
	}

	/// <summary>
	/// Sound and music are switched off in Setting. The log is then cleared so the About click
	/// shows that no sound line is logged. A restart on the same folder proves another scene reads
	/// both flags from the save.
	/// </summary>
	[Fact]
	public void settingSwitchesSoundAndMusicOffAndTheSaveKeepsThem()
	{
		Menu.mainMenu();
		Fixture.click("Setting");
		Fixture.click("sound");
		Fixture.click("music");
		Fixture.click("Close");
		Fixture.log.Clear();
		Fixture.click("About");
		Assert.True(Menu.shown("About"));
		Assert.DoesNotContain(Fixture.log, l => l.StartsWith("sound"));

		Fixture.start(Host.prefsFolder);
		Host.LoadScene("SelectLevelUI");
		Assert.True(LocalDB.soundOff && LocalDB.musicOff);
		Assert.DoesNotContain(Fixture.log, l => l.StartsWith("music"));
	}

	[Fact]
	public void tuiChuEndsTheProgramWithTheSaveWritten()
	{
		// Program.Main runs with the save folder as the current directory and three commands as
		// input. Both are restored in finally so a failing run cannot spill into later tests.
		string folder = Fixture.start(), cwd = Directory.GetCurrentDirectory();
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Directory.SetCurrentDirectory(folder);
		Console.SetIn(new StringReader("step 30\nclick TuiChu\nshow\n"));
		Console.SetOut(output);
		try
		{
			Program.Main();
		}
		finally
		{
			Directory.SetCurrentDirectory(cwd);
			Console.SetOut(console);
		}
		Assert.True(Menu.logged("Application.Quit"));
		// The missing echo of show is taken to mean Main stopped reading commands once TuiChu
		// quit. The prefs file shows it saved first.
		Assert.DoesNotContain("> show", output.ToString());
		Assert.True(File.Exists(Path.Combine(folder, "PlayerPrefs.prefs")));
	}
}
