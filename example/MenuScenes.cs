// Stands in for the menu scenes of the engine's editor: builds only the objects the scripts look up, blank placeholder art.
using System;
using UnityEngine;

public static class MenuScenes
{
	public static void buildMainMenu()
	{
		camera();
		// The level table: the same clicks as the main menu's, and the lottery's sounds it lacks.
		audio(typeof(Global.SelectLevelSound));
		MainMenu menu = node(null, "MainMenu").gameObject.AddComponent<MainMenu>();
		foreach (string name in new[] { "PlayBtn", "Setting", "MoreGame", "About", "TuiChu", "Lottery" })
		{
			button(menu.transform, name, menu.OnClick);
		}

		Transform popup = popupRoot();
		SettingDlg setting = popupOf<SettingDlg>(popup, "Setting");
		button(setting.transform, Global.SOUND, setting.OnClick);
		button(setting.transform, Global.MUSIC, setting.OnClick);
		node(popupOf<LoginRewardDlg>(popup, "Everyday").transform, "VIP");
		vip(popup);
		popupOf<GoldNoEnough>(popup, "GoldNotEnough");
		lottery(popup);
		popupOf<AboutDlg>(popup, "About");
	}

	public static void buildSelectCar()
	{
		camera();
		audio(typeof(Global.SelectCarSound));
		SelectCar sel = node(null, "SelectCar").gameObject.AddComponent<SelectCar>();
		sel.carPort = carPort();
		sel.carPoint = node(null, "CarPoint");
		sel.weaponPoint = node(null, "WeaponPoint");
		sel.weaponPoint.position = new Vector3(-1.5f, 0, 0);
		sel.weaponPoint.eulerAngles = new Vector3(0, 90, 0);
		Action click = sel.onClick;

		Transform ui = node(sel.transform, "CarUI");
		node(ui, "Lock");
		button(ui, "PlayButton", click);
		button(ui, "BuyLast", click);
		Transform prices = node(button(ui, "BuyCar", click), "Text");
		for (int i = 2; i <= 6; i++)
		{
			sprite(prices, "Price_" + i);
		}
		coin(ui, click);
		for (int i = 1; i <= 5; i++)
		{
			sprite(ui, "Life/LifeIcon/Life_" + i);
		}
		Transform weapon = button(ui, "Weapon", click);
		sprite(weapon, "AddSign");
		for (int i = 1; i <= 3; i++)
		{
			sprite(weapon, "Icon_" + i);
		}
		for (int i = 1; i <= 6; i++)
		{
			sprite(ui, "CarForm/Point" + i);
			for (int k = 1; k <= 2; k++)
			{
				sprite(ui, "SkillUI/skill_" + k + "/Icon/Icon_" + i);
				sprite(ui, "SkillUI/skill_" + k + "/Fout/Fout_" + i);
			}
		}
		sprite(ui, "SkillUI/Skill2Lock");
		button(ui, "SkillUI/ActivateButton", click);
		hint(ui);
		label(button(ui, "Lottery", click), "Star");
		foreach (string name in new[] { "Left", "Right", "CarBack", "Libao" })
		{
			button(ui, name, click);
		}

		ui = node(sel.transform, "WeaponUI");
		coin(ui, click);
		sprite(ui, "CurWeapon");
		label(button(ui, "BuyWeapon", click), "Text");
		label(button(ui, "UpgradeWeapon", click), "Text");
		sprite(ui, "WeaponMax");
		sprite(ui, "WeaponLevelUnlock");
		sprite(ui, "Upgrade/Damage");
		for (int i = 1; i <= 5; i++)
		{
			sprite(ui, "Upgrade/Level/Level_" + i);
		}
		for (int i = 1; i <= 3; i++)
		{
			sprite(ui, "Upgrade/Detail_" + i);
			sprite(ui, "Lock_" + i);
			button(ui, "WeaponBtn" + i, click).localPosition = new Vector3(-200 + 150 * i, -100, 0);
		}
		button(ui, "WeaponBack", click);

		shopPopups();
	}

	public static void buildSelectLevel()
	{
		camera();
		audio(typeof(Global.SelectLevelSound));
		SelectLevel sel = node(null, "SelectLevel").gameObject.AddComponent<SelectLevel>();
		Action click = sel.OnClick;
		foreach (string name in new[] { "Left", "Right", "Back", "Libao" })
		{
			button(sel.transform, name, click);
		}
		coin(sel.transform, click);
		label(button(sel.transform, "Lottery", click), "Star");

		// The drag area: the screen's width, the middle of its height.
		Transform scroll = node(sel.transform, "ScrollLevel");
		scroll.gameObject.AddComponent<BoxCollider>().size = new Vector3(854, 300, 1);
		sel.scrollLevel = scroll;
		for (int i = 1; i <= 2; i++)
		{
			Transform level = node(scroll, "Lock/Level" + i);
			level.localPosition = new Vector3(1280 * i, 0, 0);
			label(level, "Price");
			label(level, "Star");
			button(level, "BuyScene" + i, click);
		}

		// Page b sits at x = 1280 * b (SelectLevel scrolls to -1280 * b); ten levels in two rows.
		Transform levels = node(scroll, "levels");
		sprite(levels, "LevelIcon");
		sprite(levels, "LevelEffect");
		sel.levelTipPath = new Transform[30];
		for (int b = 0; b < 3; b++)
		{
			for (int s = 0; s < 10; s++)
			{
				Vector3 pos = new Vector3(1280 * b - 400 + 200 * (s % 5), s < 5 ? 100 : -100, 0);
				levelItem(levels, b + "_" + s, click, s < 9).localPosition = pos;
				sel.levelTipPath[b * 10 + s] = node(levels, "TipPath/Tip_" + (b * 10 + s));
				sel.levelTipPath[b * 10 + s].localPosition = pos + new Vector3(100, 0, 0);
			}
		}

		sel.effect = node(null, "Effect");
		for (int i = 1; i <= 3; i++)
		{
			node(sel.effect, "Scene_" + i);
		}

		Transform popup = shopPopups();
		popupOf<PropBuyDlg>(popup, "PropBuy");
		TaskDlg task = popupOf<TaskDlg>(popup, "Target");
		foreach (string name in new[] { "Task1", "Task2", "Task3", "Magnet", "Shield", "Missile" })
		{
			label(task.transform, name);
		}
		button(task.transform, "Start", task.OnClick);
		WeaponTipDlg weaponTip = popupOf<WeaponTipDlg>(popup, "WeaponTip");
		button(weaponTip.transform, "OK", weaponTip.OnClick);
		CarTipDlg carTip = popupOf<CarTipDlg>(popup, "CarTip");
		button(carTip.transform, "OK", carTip.OnClick);
	}

	/// <summary>
	/// The shop is only loaded, never used by the scripts.
	/// </summary>
	public static void buildShop()
	{
		camera();
		audio();
	}

	/// <summary>
	/// The popup root every menu scene holds, with the Loading and EndLoading curtains.
	/// </summary>
	public static Transform popupRoot()
	{
		Transform popup = node(null, "Popup/Camera/Anchor/Popup");
		popup.parent.parent.gameObject.AddComponent<Camera>();
		Transform loading = node(popup, "Loading");
		loading.gameObject.AddComponent<Loading>();
		hint(loading);
		node(popup, "EndLoading").gameObject.AddComponent<EndLoading>();
		return popup;
	}

	/// <summary>
	/// A popup under the root with its Close button wired to Hide.
	/// </summary>
	public static T popupOf<T>(Transform popup, string name) where T : BasePopupUI
	{
		T dlg = node(popup, name).gameObject.AddComponent<T>();
		button(dlg.transform, "Close", dlg.Hide);
		return dlg;
	}

	public static void camera()
	{
		GameObject cam = node(null, "Main Camera").gameObject;
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
	}

	/// <summary>
	/// The scene's AudioPlayer with its sound clips: the race's by default, else the named table.
	/// </summary>
	public static void audio(Type sounds = null)
	{
		AudioPlayer player = node(null, "AudioPlayer").gameObject.AddComponent<AudioPlayer>();
		if (sounds != null)
		{
			player.sounds = Enum.GetNames(sounds);
		}
	}

	/// <summary>
	/// The object at path under parent (a new root when parent is null), made with the missing
	/// objects on the way.
	/// </summary>
	public static Transform node(Transform parent, string path)
	{
		foreach (string name in path.Split('/'))
		{
			Transform t = parent == null ? null : parent.Find(name);
			if (t == null)
			{
				t = new GameObject(name).transform;
				t.parent = parent;
			}
			parent = t;
		}
		return parent;
	}

	public static Transform button(Transform parent, string path, Action onClick)
	{
		Transform t = node(parent, path);
		t.gameObject.AddComponent<BoxCollider>();
		t.gameObject.AddComponent<UIEventTrigger>().onClick = onClick;
		return t;
	}

	public static UILabel label(Transform parent, string path)
	{
		return node(parent, path).gameObject.AddComponent<UILabel>();
	}

	public static UISprite sprite(Transform parent, string path)
	{
		return node(parent, path).gameObject.AddComponent<UISprite>();
	}

	/// <summary>
	/// Hint/Hint_1: the tips animation, one frame per tip.
	/// </summary>
	static void hint(Transform parent)
	{
		node(parent, "Hint/Hint_1").gameObject.AddComponent<UISpriteAnimation>().frameCount = 7;
	}

	static void coin(Transform parent, Action click)
	{
		label(parent, "Coin/Text");
		button(parent, "Coin/AddCoinBtn", click);
	}

	static void giftBag(Transform popup)
	{
		GiftBagDlg gift = popupOf<GiftBagDlg>(popup, "GiftBag");
		for (int i = 0; i < 5; i++)
		{
			sprite(gift.transform, "Gift" + i);
		}
		button(gift.transform, "Buy", gift.buy);
	}

	/// <summary>
	/// The popup root with the popups both the car and the level select hold.
	/// </summary>
	static Transform shopPopups()
	{
		Transform popup = popupRoot();
		goldBuy(popup);
		popupOf<GoldNoEnough>(popup, "GoldNotEnough");
		vip(popup);
		giftBag(popup);
		lottery(popup);
		return popup;
	}

	static void vip(Transform popup)
	{
		VIPDlg vip = popupOf<VIPDlg>(popup, "VIP");
		button(vip.transform, "Buy", vip.buy);
	}

	static void goldBuy(Transform popup)
	{
		GoldBuyDlg gold = popupOf<GoldBuyDlg>(popup, "GoldBuy");
		for (int i = 1; i <= 4; i++)
		{
			button(gold.transform, "Buy" + i, gold.OnClick);
		}
	}

	/// <summary>
	/// The car stand: six cars (Down drops a car onto the stand, Shake is its idle loop) and the
	/// three weapons.
	/// </summary>
	static Transform carPort()
	{
		Transform port = node(null, "CarPort");
		port.gameObject.AddComponent<AutoRotate>();
		for (int i = 1; i <= 6; i++)
		{
			Transform car = node(port, "Cars/Car_" + i);
			Animation anim = car.gameObject.AddComponent<Animation>();
			anim.clip = new AnimationClip { name = "Down", length = 1f };
			anim.AddClip(new AnimationClip { name = "Shake", length = 0.5f, wrapMode = WrapMode.Loop }, "Shake");
			node(car, "Body").gameObject.AddComponent<Renderer>();
			node(car, "Wheels").gameObject.AddComponent<Renderer>();
		}
		for (int i = 0; i < 3; i++)
		{
			node(port, "Weapons/Weapon" + i + "/LevelUp");
		}
		return port;
	}

	/// <summary>
	/// The wheel: the buttons, one reward panel per number of draws (hidden), and the popups that
	/// can open over it.
	/// </summary>
	static void lottery(Transform popup)
	{
		LotteryDlg dlg = node(popup, "Lottery").gameObject.AddComponent<LotteryDlg>();
		Transform t = dlg.transform;
		node(t, "Circle");
		foreach (string name in new[] { "Back", "Button_1", "Button_1_VIP", "Button_2", "Button_2_VIP", "Free" })
		{
			button(t, name, dlg.OnClick);
		}
		int[] draws = { 1, 2, 3, 10, 11, 16, 17 };
		dlg.rewards = new Transform[draws.Length];
		for (int i = 0; i < draws.Length; i++)
		{
			Transform panel = node(t, "RewardX" + draws[i]);
			button(panel, "Accept", dlg.OnClick);
			for (int r = 0; r < draws[i]; r++)
			{
				for (int k = 0; k < 10; k++)
				{
					sprite(panel, "Reward" + r + "/Icon_" + k);
				}
			}
			panel.gameObject.SetActive(false);
			dlg.rewards[i] = panel;
		}
		dlg.dlgs = new[] { popup.Find("VIP"), popup.Find("GoldNotEnough") };
	}

	/// <summary>
	/// A level button: back light, open and locked icons, three star slots, and the dots of the
	/// road to the next level.
	/// </summary>
	static Transform levelItem(Transform levels, string name, Action click, bool dots)
	{
		Transform item = button(levels, name, click);
		sprite(item, "GetIcon");
		sprite(item, "Icon_1");
		sprite(item, "Icon_2");
		for (int k = 1; k <= 3; k++)
		{
			sprite(item, "Star_" + k + "/Star_" + k);
		}
		for (int i = 0; dots && i < 3; i++)
		{
			Transform dot = node(item, "DianAll/Dian" + i);
			TweenAlpha fade = sprite(dot, "DianLight" + i).gameObject.AddComponent<TweenAlpha>();
			fade.from = 0f;
			fade.to = 1f;
			fade.enabled = false;
			sprite(dot, "DianBG");
		}
		return item;
	}
}
