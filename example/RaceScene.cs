// Stands in for the race scene of the engine's editor ("Game", and "lv0".."lv2" on restart): the car, the
// items along the track, the level's boss, the race UI and popups, and the prefabs Game.getItem makes.
using System.Collections.Generic;
using UnityEngine;
using MobileEngine.Patterns;

public static class RaceScene
{
	/// <summary>
	/// Where the level's boss stands (the track's end, GameUI's full progress).
	/// </summary>
	public const float BOSS_Z = 900f;

	public static void register()
	{
		Host.RegisterScene(Global.GAME_SCENE, build);
		for (int i = 0; i < Global.TOTAL_LEVEL; i++)
		{
			Host.RegisterScene(Global.LEVEL_NAME + i, build);
		}
		Host.RegisterPrefab(Global.BOMB_EFFECT, bombEffect);
		foreach (string name in Global.BOSS_BULLET)
		{
			string ball = name;
			Host.RegisterPrefab(ball, () => bossBullet(ball));
		}
		Host.RegisterPrefab(Global.BULLET_NAME, bullet);
		Host.RegisterPrefab(Global.MISSILE_NAME, missile);
	}

	/// <summary>
	/// The race of SelectLevel.curBigLevel/curSubLevel: Boss1 ends sub-levels 4 and 9, BigMouth the
	/// other levels of the first big scene, BigCookie those of the later ones.
	/// </summary>
	public static void build()
	{
		MenuScenes.camera();
		Transform cam = Camera.main.transform;
		cam.position = new Vector3(0, Global.NORMAL_SPEED_CAMERA_P_Y, Global.NORMAL_SPEED_CAMERA_DIS);
		cam.eulerAngles = new Vector3(Global.NORMAL_SPEED_CAMERA_R_X, 0, 0);
		MenuScenes.audio();
		car();

		Game game = MenuScenes.node(null, "Game").gameObject.AddComponent<Game>();
		game.camBg = cam;
		game.road = MenuScenes.node(null, "Road");
		game.road.localScale = new Vector3(24, 1, 2 * BOSS_Z);
		game.road.position = new Vector3(0, 0, BOSS_Z);

		List<Item> items = new List<Item>();
		// The switch opens the gate across the middle of the road: its Open clip lifts it clear.
		Item sw = item<Item>("Switch", Item.ITEM_TYPE.SWITCH, 0, 60);
		sw.id = 1;
		items.Add(sw);
		Item gate = item<Item>("Gate", Item.ITEM_TYPE.GATE, 0, 110);
		gate.GetComponent<BoxCollider>().size = new Vector3(10, 2, 2);
		gate.id = 1;
		items.Add(animated(gate, "Open", 0.25f, new Vector3(0, 4, 0)));
		items.Add(item<Item>("Coin", Item.ITEM_TYPE.COIN, 0, 130));
		items.Add(item<Item>("Letter", Item.ITEM_TYPE.LETTER, 0, 160));
		items.Add(item<Item>("Speed", Item.ITEM_TYPE.SPEED, 0, 190));
		items.Add(item<Item>("RandTool", Item.ITEM_TYPE.RAND_TOOL, 0, 220));
		items.Add(item<Item>("Gum", Item.ITEM_TYPE.GUM, 0, 250));
		items.Add(item<Item>("SnowMan", Item.ITEM_TYPE.SNOW_MAN, 0, 280));
		// The level's sugars on the car's lane.
		for (int i = 0; i < Global.LEVEL_SUGAR_COUNT[SelectLevel.curBigLevel * 10 + SelectLevel.curSubLevel]; i++)
		{
			items.Add(item<Item>("Sugar", Item.ITEM_TYPE.SUGAR, 0, 95 + 10 * i));
		}
		// The other hurting items stand or roll beside the car's lane; the gyro crosses it. The fork
		// hangs above the road and drops when the car comes within its trigger distance.
		Item fork = item<Item>("Fork", Item.ITEM_TYPE.FORK, -8, 400);
		fork.transform.position = new Vector3(-8, 6, 400);
		fork.triggerDis = 300f;
		items.Add(animated(fork, "Drop", 0.5f, new Vector3(0, -6, 0)));
		items.Add(animated(item<Item>("Pencil", Item.ITEM_TYPE.PENCIL, 8, 440), "Roll", 1f, Vector3.zero));
		for (int i = 1; i <= 3; i++)
		{
			items.Add(hurtable("Obstacle" + i, i % 2 == 1 ? -8 : 8, 440 + 40 * i));
		}
		items.Add(rolling("RunBall", Item.ITEM_TYPE.RUN_BALL, -4, 650));
		items.Add(rolling("SnowBall", Item.ITEM_TYPE.SNOW_BALL, 4, 700));
		items.Add(item<Item>("Gyro", Item.ITEM_TYPE.GYRO, 8, 750));
		if (SelectLevel.curSubLevel == 4 || SelectLevel.curSubLevel == 9)
		{
			// On the car's lane, where its shots reach once it fights Boss1: the first weapon's third
			// shot breaks it.
			Item target = hurtable("Target", 0, 700);
			target.initBlood = 1f;
			items.Add(target);
			items.Add(boss1());
		}
		else
		{
			game.boss = boss(SelectLevel.curBigLevel == 0 ? Boss.BOSS_TYPE.BigMouth : Boss.BOSS_TYPE.BigCookie);
		}
		game.trackItems = items.ToArray();

		gameUI();
		popups();
	}

	/// <summary>
	/// The car at the start: Body (flashes), EatEffect and BoxEffect (shown a moment).
	/// </summary>
	static void car()
	{
		Transform car = MenuScenes.node(null, "Car");
		BoxCollider box = car.gameObject.AddComponent<BoxCollider>();
		box.size = new Vector3(4, 3, 6);
		box.center = new Vector3(0, 1.5f, 0);
		car.gameObject.AddComponent<Rigidbody>();
		car.gameObject.AddComponent<PlayerCar>();
		MenuScenes.node(car, "Body").gameObject.AddComponent<Renderer>();
		MenuScenes.node(car, "EatEffect").gameObject.SetActive(false);
		MenuScenes.node(car, "BoxEffect").gameObject.SetActive(false);
	}

	/// <summary>
	/// A track item at (x, z) on the road with a 2x2x2 collider.
	/// </summary>
	static T item<T>(string name, Item.ITEM_TYPE type, float x, float z) where T : Item
	{
		Transform t = MenuScenes.node(null, name);
		t.position = new Vector3(x, 0, z);
		return itemOn<T>(t.gameObject, type, new Vector3(2, 2, 2));
	}

	static T itemOn<T>(GameObject go, Item.ITEM_TYPE type, Vector3 size) where T : Item
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.center = new Vector3(0, size.y * 0.5f, 0);
		T it = go.AddComponent<T>();
		it.type = type;
		it.hurtParts = new Transform[0];
		return it;
	}

	/// <summary>
	/// A blocking obstacle whose Body turns red when shot.
	/// </summary>
	static Item hurtable(string name, float x, float z)
	{
		Item obstacle = item<Item>(name, Item.ITEM_TYPE.OBSTACLE, x, z);
		obstacle.isBlock = true;
		obstacle.hurtParts = new Transform[] { MenuScenes.node(obstacle.transform, "Body") };
		obstacle.hurtParts[0].gameObject.AddComponent<Renderer>();
		return obstacle;
	}

	/// <summary>
	/// A ball rolling toward the car, its Body turning; the snowball hurts the car it touches.
	/// </summary>
	static Item rolling(string name, Item.ITEM_TYPE type, float x, float z)
	{
		Item ball = item<Item>(name, type, x, z);
		ball.isBlock = type == Item.ITEM_TYPE.SNOW_BALL;
		MenuScenes.node(ball.transform, "Body").gameObject.AddComponent<Renderer>();
		return ball;
	}

	/// <summary>
	/// Gives the item its default clip (fork, pencil, gate); a clip that moves the item holds its end.
	/// </summary>
	static Item animated(Item it, string clip, float length, Vector3 move)
	{
		it.gameObject.AddComponent<Animation>().clip = new AnimationClip { name = clip, length = length, localMove = move,
			wrapMode = move == Vector3.zero ? WrapMode.Once : WrapMode.ClampForever };
		return it;
	}

	static void clips(GameObject go, params AnimationClip[] list)
	{
		Animation anim = go.AddComponent<Animation>();
		foreach (AnimationClip c in list)
		{
			anim.AddClip(c, c.name);
		}
	}

	/// <summary>
	/// A clip with events given as time, function name pairs.
	/// </summary>
	static AnimationClip clip(string name, float length, params object[] events)
	{
		AnimationClip c = new AnimationClip { name = name, length = length };
		for (int i = 0; i < events.Length; i += 2)
		{
			c.AddEvent(new AnimationEvent { time = (float)events[i], functionName = (string)events[i + 1] });
		}
		return c;
	}

	/// <summary>
	/// Boss1 at the track's end: its Item meets the car within 350, the Body's clips call back
	/// through Boss1AnimEvent, the side guns shoot Boss1Bullets, Boss1Fire is the flame.
	/// </summary>
	static Item boss1()
	{
		Transform root = MenuScenes.node(null, "Boss1");
		root.position = new Vector3(0, 0, BOSS_Z);
		Item it = itemOn<Item>(root.gameObject, Item.ITEM_TYPE.BOSS1, new Vector3(12, 10, 8));
		Transform body = MenuScenes.node(root, "Body");
		clips(body.gameObject,
			clip("OpenWeapon", 0.5f, 0.5f, "openWeaponOver"),
			clip("CloseWeapon", 0.5f),
			clip("TurnBack", 0.5f, 0.5f, "turnBackOver"),
			clip("Fire", 0.3f, 0.3f, "openFireOver"),
			clip("StopFire", 0.3f),
			clip("TurnForward", 0.5f));
		body.gameObject.AddComponent<Boss1AnimEvent>();
		MenuScenes.node(body, "LeftPoint").localPosition = new Vector3(-6, 2, -4);
		MenuScenes.node(body, "RightPoint").localPosition = new Vector3(6, 2, -4);
		MenuScenes.node(body, "FirePoint").localPosition = new Vector3(0, 3, -4);
		Transform fire = MenuScenes.node(body, Global.BOSS1_FIRE);
		fire.localPosition = new Vector3(0, 3, -4);
		Boss1Bullet flame = itemOn<Boss1Bullet>(fire.gameObject, Item.ITEM_TYPE.OBSTACLE, new Vector3(3, 3, 60));
		flame.GetComponent<BoxCollider>().center = new Vector3(0, 0, -30);
		flame.isBlock = true;
		flame.speed = 0;
		fire.gameObject.SetActive(false);
		List<Transform> parts = new List<Transform>();
		foreach (string name in new[] { "Head", "LeftArm", "RightArm" })
		{
			Transform part = MenuScenes.node(body, name);
			part.gameObject.AddComponent<Renderer>();
			parts.Add(part);
		}
		root.gameObject.AddComponent<Boss1>().hurtParts = parts.ToArray();
		return it;
	}

	/// <summary>
	/// BigMouth or BigCookie, off until Game starts it: its clips call back at the ends of the ready
	/// and attack moves, at the jump's top and, for BigCookie, when the ball leaves the hand. It runs
	/// close behind the car and stops chasing for 0.15 s before an attack (BigCookie plays its ready
	/// clips faster); the short jump lands on the car, the balls roll back at it from ahead of it,
	/// BigMouth's at its height, BigCookie's falling through it. A car steered aside is missed.
	/// </summary>
	static Boss boss(Boss.BOSS_TYPE type)
	{
		Transform root = MenuScenes.node(null, type.ToString());
		root.position = new Vector3(0, 0, BOSS_Z);
		itemOn<Item>(root.gameObject, type == Boss.BOSS_TYPE.BigMouth ? Item.ITEM_TYPE.BIG_MOUTH : Item.ITEM_TYPE.BIG_COOKIE, new Vector3(8, 10, 6));
		bool cookie = type == Boss.BOSS_TYPE.BigCookie;
		float readyJump = cookie ? 0.27f : 0.15f, readyBall = cookie ? 0.3f : 0.15f;
		AnimationClip run = clip("run", 1f);
		run.wrapMode = WrapMode.Loop;
		clips(root.gameObject,
			run,
			clip("readyJump", readyJump, readyJump, "readyAttackOver"),
			clip("jumpAttack", 0.35f, 0.15f, "jumpMaxOver", 0.35f, "attackOver"),
			clip("readyBall", readyBall, readyBall, "readyAttackOver"),
			cookie
				? clip("ballAttack", 1f, 0.4f, "cookieBossThrowBall", 1f, "attackOver")
				: clip("ballAttack", 1f, 1f, "attackOver"),
			clip("die", 2.5f));
		MenuScenes.node(root, "Body").gameObject.AddComponent<Renderer>();
		MenuScenes.node(root, "LeftTalk");
		MenuScenes.node(root, "RightTalk");
		Boss b = root.gameObject.AddComponent<Boss>();
		b.bossType = type;
		// Close enough behind the car to be seen, with the camera further back.
		b.normalDis = 15f;
		b.ballPosTrans = MenuScenes.node(root, "BallPos");
		b.ballPosTrans.localPosition = new Vector3(1, cookie ? 3.5f : 1.5f, 48);
		b.enabled = false;
		return b;
	}

	/// <summary>
	/// The race UI: counters, letters, the magnet and missile buttons, progress, boss bar, gum.
	/// </summary>
	static void gameUI()
	{
		GameUI ui = MenuScenes.node(null, "GameUI").gameObject.AddComponent<GameUI>();
		ui.trackLength = BOSS_Z;
		Transform t = ui.transform;
		MenuScenes.label(t, "Ring/Text");
		MenuScenes.label(t, "Coin/Text");
		for (int i = 0; i < 5; i++)
		{
			MenuScenes.sprite(t, "Letter/Letter_" + i).gameObject.SetActive(false);
		}
		foreach (string name in new[] { "Magnet", "Missile" })
		{
			MenuScenes.label(MenuScenes.button(t, name, ui.OnClick), "Num");
		}
		MenuScenes.sprite(t, "Magnet/On").gameObject.SetActive(false);
		MenuScenes.sprite(t, "Missile/Tip").gameObject.SetActive(false);
		MenuScenes.sprite(t, "Progress");
		MenuScenes.sprite(t, "BossBar/Life");
		t.Find("BossBar").gameObject.SetActive(false);
		MenuScenes.sprite(t, "Gum").gameObject.SetActive(false);
	}

	static void popups()
	{
		Transform popup = MenuScenes.node(null, "Popup/Camera/Anchor/Popup");
		popup.parent.parent.gameObject.AddComponent<Camera>();

		FailedDlg failed = MenuScenes.node(popup, "FailedDlg").gameObject.AddComponent<FailedDlg>();
		MenuScenes.button(failed.transform, "Close", failed.OnClick);
		MenuScenes.button(failed.transform, "RestartButton", failed.OnClick);

		MagnetNoEnough magnet = MenuScenes.node(popup, "MagnetNoEnough").gameObject.AddComponent<MagnetNoEnough>();
		for (int i = 1; i <= 3; i++)
		{
			MenuScenes.label(MenuScenes.button(magnet.transform, "Buy" + i, magnet.OnClick), "GoldNum" + i).gameObject.AddComponent<AnimNum>();
		}
		MenuScenes.button(magnet.transform, "Close", magnet.OnClick);
		// The magnets turn in front of their own camera, magnetModel1.parent.parent.
		Transform models = MenuScenes.node(magnet.transform, "EffectCamera/Models");
		models.parent.gameObject.AddComponent<Camera>();
		magnet.magnetModel1 = MenuScenes.node(models, "Magnet1");
		magnet.magnetModel2 = MenuScenes.node(models, "Magnet2");
		magnet.magnetModel3 = MenuScenes.node(models, "Magnet3");

		GiftBagDlg gift = MenuScenes.popupOf<GiftBagDlg>(popup, "GiftBag");
		for (int i = 0; i < 5; i++)
		{
			MenuScenes.sprite(gift.transform, "Gift" + i);
		}
		// After a failed race the gift bag's Close goes on to the level select, like FailedDlg's other path.
		gift.transform.Find("Close").GetComponent<UIEventTrigger>().onClick += () => Facade.Instance.SendNotification(Notes.CAR);
		// The magnet shop leaves the race paused when it sends NoGold: closing this popup resumes it.
		MenuScenes.popupOf<GoldNoEnough>(popup, "GoldNotEnough").transform.Find("Close").GetComponent<UIEventTrigger>().onClick
			+= () => Game.instance.resume(true);
	}

	static GameObject bombEffect()
	{
		GameObject go = new GameObject(Global.BOMB_EFFECT);
		EffectItem it = go.AddComponent<EffectItem>();
		// A type with no part of its own on the track: checkHit leaves the effect alone.
		it.type = Item.ITEM_TYPE.TIP_ARROW;
		it.hurtParts = new Transform[0];
		return go;
	}

	/// <summary>
	/// Boss1's shot (Boss1Bullet) and the balls the other bosses throw (Boss2Bullet, Boss3Bullet
	/// roll on their Body); all hurt the car they touch.
	/// </summary>
	static GameObject bossBullet(string name)
	{
		GameObject go = new GameObject(name);
		Item it = name == Global.BOSS_BULLET[0]
			? (Item)itemOn<Boss1Bullet>(go, Item.ITEM_TYPE.OBSTACLE, new Vector3(2, 2, 2))
			: itemOn<Item>(go, Item.ITEM_TYPE.BILLIARDS, new Vector3(3, 3, 3));
		it.isBlock = true;
		go.AddComponent<Rigidbody>();
		MenuScenes.node(go.transform, "Body").gameObject.AddComponent<Renderer>();
		return go;
	}

	static GameObject bullet()
	{
		GameObject go = new GameObject(Global.BULLET_NAME);
		// Long enough not to step past a 2-unit item between two steps.
		itemOn<Item>(go, Item.ITEM_TYPE.OBSTACLE, new Vector3(0.5f, 0.5f, 4));
		go.AddComponent<Bullet>();
		return go;
	}

	static GameObject missile()
	{
		GameObject go = new GameObject(Global.MISSILE_NAME);
		// Long enough not to step past a 2-unit item between two steps, like the bullet.
		itemOn<Item>(go, Item.ITEM_TYPE.OBSTACLE, new Vector3(1, 1, 5));
		go.AddComponent<Missile>();
		return go;
	}
}
