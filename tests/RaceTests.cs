/*
 * Drives whole races through the test Host. Each Fact calls Fixture.start, may seed LocalDB and
 * Random.rng, then calls race to load the game scene, and the helpers advance it frame by frame
 * with Host.Step. Assertions read the static state the game keeps (PlayerCar flags, LocalDB
 * counters, GameUI labels), so every run must restart the fixture first. Seeding Random.rng before
 * or during a race fixes which random choices the game makes from then on. Fixture.start returns a
 * folder. Starting again with that folder and calling LocalDB.Init reads back what the earlier
 * race saved.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The race through Game's own step, the magnet-pack gold check, the rand tool's collection and the
/// tweens it shows. RaceScene lays the track out: the switch and the gate across the middle at
/// z 60 and 110, pickups and the level's sugars at x 0 from z 95, hazards at x +-8 from z 400,
/// balls rolling at x +-4 and the gyro, the boss at z 900.
/// </summary>
public class RaceTests
{
	/// <summary>
	/// Evaluated on each access, so it always reflects the current PlayerCar.instance rather than
	/// one captured earlier.
	/// </summary>
	static Transform car
	{
		get { return PlayerCar.instance.trans; }
	}

	/// <summary>
	/// Starts the race of level big_sub as the level select does, with the tasks Task.json gives
	/// the first scene's levels.
	/// </summary>
	static void race(int big, int sub)
	{
		// Tests that seed LocalDB call its update methods before race, and their values must hold
		// after this Init for the assertions that follow.
		LocalDB.Init();
		SelectLevel.curBigLevel = big;
		SelectLevel.curSubLevel = sub;
		// The name joins big and sub with an underscore; race(1, 3) gives "1_3", which the failure
		// test finds in the sdk log and again after a restart.
		LevelItem.clickedItemName = big + "_" + sub;
		// taskIds and taskNums are parallel: ArriveEnd needs 1, CollectSugar 10 and AtLeast3Life
		// 3. The sugar test overwrites index 1 after race.
		SelectLevel.taskIds = new[] { (int)Global.TASK_TYPE.ArriveEnd, (int)Global.TASK_TYPE.CollectSugar, (int)Global.TASK_TYPE.AtLeast3Life };
		SelectLevel.taskNums = new[] { 1, 10, 3 };
		Host.LoadScene(Global.GAME_SCENE);
	}

	static void driveTo(float z)
	{
		// The 2000-step cap ends the loop for a car that stops, dies or is paused, so a miss shows
		// up as a failed assertion rather than a hang. The loop stops on the first step at or past
		// z, so the car may be slightly beyond it.
		for (int i = 0; i < 2000 && car.position.z < z; i++)
		{
			Host.Step();
		}
	}

	/// <summary>
	/// Drags the car sideways to x as the player does.
	/// </summary>
	static void steer(float x)
	{
		// Presses at screen point (400, 240), then drags by the wanted world offset divided by
		// mouseMoveRatio. If the ratio were 0.02, steering from x 0 to 8 would drag 400 pixels, to
		// 800.
		Host.SetMouse(400, 240, true);
		Host.Step();
		Host.SetMouse(400 + (x - car.position.x) / LocalDB.mouseMoveRatio, 240, true);
		Host.Step();
		// Each of press, drag and release gets its own step, so the game sees them on separate
		// frames.
		Host.SetMouse(0, 240, false);
		Host.Step();
	}

	/// <summary>
	/// The car on its last life steered into the fork.
	/// </summary>
	static void crash()
	{
		// With one life left, the single hit in the hazard lane at x -8 is fatal. The loop waits
		// up to 400 steps for PlayerCar.dying.
		PlayerCar.instance.lives = 1;
		steer(-8);
		for (int i = 0; i < 400 && !PlayerCar.dying; i++)
		{
			Host.Step();
		}
	}

	static Item item(string name)
	{
		return Fixture.find<Item>(name);
	}

	static string label(string path)
	{
		return GameUI.instance.transform.Find(path).GetComponent<UILabel>().text;
	}

	static bool shown(string path)
	{
		return GameUI.instance.transform.Find(path).gameObject.activeSelf;
	}

	static bool shaking()
	{
		Vector3 cam = Camera.main.transform.position;
		// The camera rests at x 0 and at the height NORMAL_SPEED_CAMERA_P_Y. An offset of more
		// than 1e-4 on either axis counts as shaking, so float noise does not.
		return Mathf.Abs(cam.x) > 1e-4f || Mathf.Abs(cam.y - Global.NORMAL_SPEED_CAMERA_P_Y) > 1e-4f;
	}

	/// <summary>
	/// A pooled shot placed so that its first move takes it into the target.
	/// </summary>
	static Item shoot(string shot, Transform target)
	{
		// getItem hands out a pooled instance, so after a shot is recycled the same object comes
		// back, which the bullet test relies on.
		Item it = Game.instance.getItem(shot);
		Vector3 p = target.position;
		// Places the shot at the target's x and y, 5 units short of it in z, with zero rotation
		// and scale 1 on every axis.
		it.reset(0, 0f, p.x, p.y, p.z - 5f, 0f, 0f, 0f, 1f, 1f, 1f);
		return it;
	}

	/// <summary>
	/// Steps a BigMouth/BigCookie fight until its die clip plays; the attack clips begun meanwhile.
	/// </summary>
	static int attacksBeforeDying(Boss boss)
	{
		Animation anim = boss.animation;
		int attacks = 0;
		bool attacking = false;
		// The 3000-step cap bounds a fight whose die clip never plays.
		for (int i = 0; i < 3000 && !anim["die"].enabled; i++)
		{
			Host.Step();
			bool now = anim["ballAttack"].enabled || anim["jumpAttack"].enabled;
			// Only a rising edge counts. An attack clip that stays enabled over many steps counts
			// once, and the next attack counts only after both clips were off for a step.
			if (now && !attacking)
			{
				attacks++;
			}
			attacking = now;
		}
		return attacks;
	}

	[Fact]
	public void pickupsTouchedOnTheCarsLaneDoTheirPart()
	{
		Fixture.start();
		race(0, 0);
		int gold = LocalDB.gold;
		int missiles = LocalDB.missileCount;
		Transform sugar = item("Sugar").transform;
		// After one step nothing near the car has been taken yet. The rand tool far ahead is still
		// active and the missile count is unchanged, so pickups act only on contact.
		Host.Step();
		// The rand tool far ahead is not collected.
		Assert.True(item("RandTool").gameObject.activeSelf);
		Assert.Equal(missiles, LocalDB.missileCount);

		// Steps until the first sugar is counted, at most 100 steps.
		for (int i = 0; i < 100 && GameUI.instance.rings == 0; i++)
		{
			Host.Step();
		}
		Assert.Equal("1", label("Ring/Text"));
		Assert.True(car.Find("EatEffect").gameObject.activeSelf);
		// It shrinks behind the car (scaleTo), then is recycled.
		Host.Step(5);
		// Five steps in, the sugar is partway through its shrink, with scale between 0.1 and 0.9,
		// and held 5 units behind the car to 3 decimals.
		Assert.InRange(sugar.localScale.x, 0.1f, 0.9f);
		Assert.Equal(car.position.z - 5f, sugar.position.z, 3);
		Host.Step(5);
		Assert.False(sugar.gameObject.activeSelf);

		driveTo(135);
		// The coin adds one to the saved gold and one to the race's coin label.
		Assert.Equal(gold + 1, LocalDB.gold);
		Assert.Equal("1", label("Coin/Text"));
		Assert.False(item("Coin").gameObject.activeSelf);
		driveTo(165);
		Assert.True(shown("Letter/Letter_0"));
		Assert.False(item("Letter").gameObject.activeSelf);
		driveTo(195);
		// By z 195 a pickup has set Game.carSpeed to exactly 1.5 times PlayerCar.initMaxSpeed.
		Assert.Equal(PlayerCar.initMaxSpeed * 1.5f, Game.carSpeed);
		driveTo(205);
		// The seed is set here, after the earlier steps, so that none of their random draws shift
		// the sequence the rand tool draws from.
		Random.rng = new System.Random(5);	// the rand tool gives a missile
		driveTo(225);
		Assert.Equal(missiles + 1, LocalDB.missileCount);
		Assert.Equal((missiles + 1).ToString(), label("Missile/Num"));
		Assert.True(car.Find("BoxEffect").gameObject.activeSelf);
		driveTo(255);
		Assert.True(shown("Gum"));
		// The snowball state is still off at z 255 and turns on by z 285.
		Assert.False(PlayerCar.snowBallState);
		driveTo(285);
		Assert.True(PlayerCar.snowBallState);
	}

	[Fact]
	public void theSwitchLiftsTheGateClearAndAMissedSwitchCostsALifeAtTheGate()
	{
		// Each case starts a fresh fixture. The untouched case steers to x -4, off the switch.
		foreach (bool touched in new[] { true, false })
		{
			Fixture.start();
			race(0, 0);
			if (!touched)
			{
				steer(-4);
			}
			int lives = PlayerCar.instance.lives;
			driveTo(120);
			// switchItemsId holds the ids the switch raised: just the gate's id when touched, and
			// empty otherwise.
			Assert.Equal(touched ? new[] { item("Gate").id } : new int[0], Game.instance.switchItemsId);
			// A raised gate sits at y 4 and the car passes it. A gate left at y 0 costs exactly
			// one life.
			Assert.Equal(touched ? 4f : 0f, item("Gate").transform.position.y, 3);
			Assert.Equal(touched ? lives : lives - 1, PlayerCar.instance.lives);
		}
	}

	[Fact]
	public void allTheLevelsSugarsMeetItsCollectSugarTaskAndWithLivesKeptWinThreeStars()
	{
		Fixture.start();
		Random.rng = new System.Random(1);
		race(0, 0);
		int sugars = Global.LEVEL_SUGAR_COUNT[0];
		// The task is raised to the level's full sugar count. The drive target assumes one sugar
		// every 10 units from z 95, plus 30 to spare; 20 sugars would mean z 325.
		SelectLevel.taskNums[1] = sugars;
		driveTo(95 + 10 * sugars + 30);
		Assert.Equal(sugars, GameUI.instance.rings);
		// bossDie ends the race without the fight. All three tasks are met, so the level saves 3
		// stars.
		PlayerCar.instance.bossDie();
		Assert.Equal(3, LocalDB.levelStars[0, 0]);
	}

	[Fact]
	public void magnetPullsSugarsInAndCoinsOnlyForACarWithTheCoinSkill()
	{
		// carIdx takes 0, then 3. skill is true for whichever car has CAR_SKILL1_ID equal to 8,
		// and only that car's magnet takes the coin.
		for (int carIdx = 0; carIdx <= 3; carIdx += 3)
		{
			Fixture.start();
			LocalDB.Init();
			LocalDB.updateCarUnlocked(carIdx, true);
			race(0, 0);
			int gold = LocalDB.gold;
			// At x 8 the car is off the pickup lane, so any sugar it gets must come from the
			// magnet's pull.
			steer(8);
			Assert.True(Fixture.click("Magnet"));
			Assert.True(PlayerCar.magnetState);
			Assert.True(shown("Magnet/On"));
			// After the click the label reads 0, so the click used the fresh store's only magnet;
			// the shop test relies on this too.
			Assert.Equal("0", label("Magnet/Num"));
			driveTo(145);
			Assert.True(GameUI.instance.rings > 0);
			bool skill = Global.CAR_SKILL1_ID[carIdx] == 8;
			Assert.Equal(skill ? gold + 1 : gold, LocalDB.gold);
			Assert.Equal(!skill, item("Coin").gameObject.activeSelf);
			// The rand tool beyond the pull is not collected.
			Assert.True(item("RandTool").gameObject.activeSelf);
		}
	}

	[Fact]
	public void hazardsSteeredIntoShakeTheCameraAndCostALifeUnlessTheCarFlashes()
	{
		Fixture.start();
		race(0, 0);
		steer(-8);
		Item fork = item("Fork");
		Animation pencil = item("Pencil").animation;
		// Two units before the fork's trigger distance, Drop has not been set to speed 0.3. Two
		// units past it, it has, so the trigger fires once the car is within triggerDis in z.
		driveTo(fork.transform.position.z - fork.triggerDis - 2f);
		Assert.NotEqual(0.3f, fork.animation["Drop"].speed);
		driveTo(fork.transform.position.z - fork.triggerDis + 2f);
		Assert.Equal(0.3f, fork.animation["Drop"].speed);
		Assert.True(fork.animation["Drop"].enabled);
		driveTo(item("Pencil").transform.position.z - item("Pencil").triggerDis + 2f);
		Assert.True(pencil["Roll"].enabled);
		Assert.Contains("sound Pencil", Fixture.log);
		// The fork has dropped onto the road before the car is there.
		Assert.Contains("sound ForkDown", Fixture.log);
		driveTo(fork.transform.position.z - 10f);
		// Ten units before the car reaches it, the fork already lies at y 0.
		Assert.Equal(0f, fork.transform.position.y, 3);

		int lives = PlayerCar.instance.lives;
		for (int i = 0; i < 100 && PlayerCar.instance.lives == lives; i++)
		{
			Host.Step();
		}
		// lossLife is added to lives, so a hit's cost is stored as a negative change.
		Assert.Equal(lives + fork.lossLife, PlayerCar.instance.lives);
		Assert.True(PlayerCar.flashState);
		Assert.True(shaking());
		Host.Step(10);
		// The shake ends within 10 steps while the car keeps flashing.
		Assert.False(shaking());

		// Obstacle1 comes while the car still flashes, Obstacle3 after.
		driveTo(485);
		// Obstacle1 is passed during the flash: lives are unchanged and its collider is off. The
		// loop then waits up to 60 steps for Obstacle3's hit.
		Assert.Equal(lives + fork.lossLife, PlayerCar.instance.lives);
		Assert.False(item("Obstacle1").collider.enabled);
		for (int i = 0; i < 60 && PlayerCar.instance.lives == lives + fork.lossLife; i++)
		{
			Host.Step();
		}
		Assert.Equal(lives + fork.lossLife + item("Obstacle3").lossLife, PlayerCar.instance.lives);
		Assert.True(shaking());
	}

	[Fact]
	public void inSnowballFormTheHazardsFlyOffInsteadOfHurting()
	{
		Fixture.start();
		race(0, 0);
		driveTo(285);
		Assert.True(PlayerCar.snowBallState);
		steer(-8);
		int lives = PlayerCar.instance.lives;
		Transform fork = item("Fork").transform;
		Transform obstacle = item("Obstacle1").transform;
		// Driving to 405 and then to 485 brings the car through the fork and then Obstacle1 in the
		// hazard lane.
		driveTo(405);
		driveTo(485);
		Assert.True(PlayerCar.snowBallState);
		Assert.Equal(lives, PlayerCar.instance.lives);
		// The hurt sound still plays, but no life is lost.
		Assert.Contains("sound PlayerHurt", Fixture.log);
		Assert.True(fork.position.y > 0f);
		Vector3 flying = obstacle.position;
		Host.Step();
		// A knocked hazard keeps rising on the next step, and both are recycled within 80 steps.
		Assert.True(obstacle.position.y > flying.y);
		Host.Step(80);
		Assert.False(fork.gameObject.activeSelf);
		Assert.False(obstacle.gameObject.activeSelf);
	}

	[Fact]
	public void itemsBehindTheCameraOrFallenOffAreRecycled()
	{
		Fixture.start();
		race(0, 0);
		steer(8);
		Item gum = item("Gum");
		// A gum moved below the road, at y -3, is recycled on the very next step.
		gum.transform.position = new Vector3(0f, -3f, 250f);
		Host.Step();
		Assert.False(gum.gameObject.activeSelf);
		Item sugar = item("Sugar");
		// Stopping 2.5 units short of the point where the sugar falls camDisZ behind the car
		// leaves it active. Two more steps carry it past, and it is recycled uncollected.
		driveTo(sugar.transform.position.z - PlayerCar.camDisZ - 2.5f);
		Assert.True(sugar.gameObject.activeSelf);
		Host.Step(2);
		Assert.False(sugar.gameObject.activeSelf);
		Assert.Equal(0, GameUI.instance.rings);
		// Recycled to the pool: handed out again.
		Assert.Same(sugar, Game.instance.getItem("Sugar"));
		Assert.Same(gum, Game.instance.getItem("Gum"));
	}

	[Fact]
	public void aBulletTintsAnItemWithHurtPartsAndBreaksItAtNoBlood()
	{
		Fixture.start();
		race(0, 0);
		steer(4);
		driveTo(440);
		Item obstacle = item("Obstacle1");
		Material body = obstacle.hurtParts[0].renderer.material;
		// Damage of 0.6 of initBlood leaves 0.4 after the first shot. The second shot takes blood
		// to -0.2 and breaks the obstacle.
		Bullet.damage = obstacle.initBlood * 0.6f;
		Item bullet = shoot(Global.BULLET_NAME, obstacle.transform);
		Host.Step();
		Assert.False(bullet.gameObject.activeSelf);
		// The hurt tint stays red for at least four steps and is back to white by the sixth.
		Assert.Equal(Color.red, body.colors["_TintColor"]);
		Host.Step(3);
		Assert.Equal(Color.red, body.colors["_TintColor"]);
		Host.Step(2);
		Assert.Equal(Color.white, body.colors["_TintColor"]);
		Assert.True(obstacle.gameObject.activeSelf);

		// The recycled bullet is handed out again for the second shot.
		Assert.Same(bullet, shoot(Global.BULLET_NAME, obstacle.transform));
		Host.Step();
		Assert.False(obstacle.gameObject.activeSelf);
		EffectItem bomb = Fixture.find<EffectItem>(Global.BOMB_EFFECT);
		Assert.True(bomb.gameObject.activeSelf);
		// The bomb effect appears where the obstacle stood and is recycled within 26 steps.
		Assert.Equal(obstacle.transform.position, bomb.transform.position);
		Host.Step(26);
		Assert.False(bomb.gameObject.activeSelf);
	}

	[Fact]
	public void aMissileFiredOnAnObstaclesLaneBreaksItAndTheCarPassesUnhurt()
	{
		Fixture.start();
		Random.rng = new System.Random(1);
		race(0, 0);
		driveTo(450);
		// At z 450 the car steers to x 8, into Obstacle2's lane, before firing.
		steer(8);
		int lives = PlayerCar.instance.lives;
		Item obstacle = item("Obstacle2");
		Fixture.click("Missile");
		// Within 15 steps the missile reaches the obstacle: both are gone and the bomb shows.
		Host.Step(15);
		Assert.False(obstacle.gameObject.activeSelf);
		Assert.True(Fixture.find<EffectItem>(Global.BOMB_EFFECT).gameObject.activeSelf);
		Assert.False(Fixture.find<Missile>(Global.MISSILE_NAME).gameObject.activeSelf);
		driveTo(530);
		Assert.Equal(lives, PlayerCar.instance.lives);
	}

	[Fact]
	public void gyroRunBallAndSnowBallComeAtTheCarAndOneMetCostsALife()
	{
		Fixture.start();
		Random.rng = new System.Random(1);
		race(0, 0);
		Transform[] movers = { item("RunBall").transform, item("SnowBall").transform, item("Gyro").transform };
		Vector3[] from = movers.Select(t => t.position).ToArray();
		// Only RunBall and SnowBall have a spinning Body, so only the first two movers are
		// sampled.
		Vector3[] turned = movers.Take(2).Select(t => t.Find("Body").localEulerAngles).ToArray();
		Host.Step(10);
		for (int i = 0; i < 3; i++)
		{
			Assert.True(movers[i].position.z < from[i].z);
		}
		// The gyro also moves sideways, and both balls' bodies turn.
		Assert.NotEqual(from[2].x, movers[2].position.x);
		Assert.NotEqual(turned[0], movers[0].Find("Body").localEulerAngles);
		Assert.NotEqual(turned[1], movers[1].Find("Body").localEulerAngles);

		// Beside the snowman and the rand tool, whose snowball form would shield the car.
		driveTo(200);
		steer(-4);
		int lives = PlayerCar.instance.lives;
		// Steps until RunBall is no longer ahead of the car, at most 200 steps; exactly one
		// lossLife is charged.
		for (int i = 0; i < 200 && movers[0].position.z > car.position.z; i++)
		{
			Host.Step();
		}
		Assert.Equal(lives + item("RunBall").lossLife, PlayerCar.instance.lives);
	}

	[Fact]
	public void boss1MetWithin350TakesShotsOnceReadyAttacksDiesAndTheRaceIsWon()
	{
		string folder = Fixture.start();
		LocalDB.Init();
		// Weapon 1 at level 4, and 9 recorded as the furthest sub-level, so that 0_9 counts as the
		// furthest level raced.
		LocalDB.updateWeaponUnlocked(1, true);
		LocalDB.updateWeaponLevel(1, 4);
		LocalDB.updateMaxSubLevel(9);
		Random.rng = new System.Random(1);
		race(0, 9);
		Boss1 boss = Fixture.find<Boss1>("Boss1");
		UISprite bar = Fixture.find<UISprite>("Life");
		for (int i = 0; i < 400 && !PlayerCar.fightingBoss; i++)
		{
			Host.Step();
		}
		// The fight starts with the boss 340 to 350 units ahead, at full blood and a full bar.
		Assert.InRange(boss.transform.position.z - car.position.z, 340f, 350f);
		Assert.Equal(100f, boss.blood);
		Assert.True(bar.gameObject.activeInHierarchy);
		Assert.Equal(1f, bar.fillAmount);

		// The bullet's damage is the weapon's base plus its upgrade damage times the level, 4
		// here.
		Assert.Equal(Global.WEAPON_DAMAGE[1] + Global.WEAPON_UPGRADE_DAMAGE[1] * 4, Bullet.damage);

		Transform head = boss.hurtParts[0];
		Vector3 headAt = head.localPosition;
		GameObject fire = boss.transform.Find("Body/" + Global.BOSS1_FIRE).gameObject;
		bool shotAt = false;
		bool burnt = false;
		for (int i = 0; i < 2000 && !boss.bossDie; i++)
		{
			Host.Step();
			// On every step the bar's fill equals blood over initBlood, to 4 decimals.
			Assert.Equal(boss.blood / boss.initBlood, bar.fillAmount, 4);
			// The flags record whether a boss bullet or the fire showed at any step of the fight.
			shotAt |= Host.objects.Any(go => go.name == Global.BOSS_BULLET[0] && go.activeSelf);
			burnt |= fire.activeSelf;
		}
		Assert.True(shotAt);
		Assert.True(burnt);
		Assert.True(boss.blood <= 0f);
		Assert.False(bar.gameObject.activeInHierarchy);
		Assert.True(Fixture.find<EffectItem>(Global.BOMB_EFFECT).gameObject.activeSelf);
		Host.Step(10);
		// The head has moved ten steps after death. The loop then waits up to 100 steps for the
		// level select to load.
		Assert.NotEqual(headAt, head.localPosition);
		for (int i = 0; i < 100 && Application.loadedLevelName == Global.GAME_SCENE; i++)
		{
			Host.Step();
		}
		Assert.Equal(Global.SELECT_LEVEL_SCENE, Application.loadedLevelName);

		// Won: arrived, the sugars and every life kept; the furthest level was 0_9.
		Fixture.start(folder);
		// Reloaded from the saved folder: winning 0_9 moves the furthest level to big 1, sub 0,
		// and records the boss as killed.
		LocalDB.Init();
		Assert.Equal(3, LocalDB.levelStars[0, 9]);
		Assert.Equal(1, LocalDB.maxBigLevel);
		Assert.Equal(0, LocalDB.maxSubLevel);
		Assert.True(LocalDB.isKilledBoss());
	}

	[Fact]
	public void theFirstWeaponsShotsBreakTheTargetOnTheBoss1LevelsBeforeTheCarGetsThere()
	{
		Fixture.start();
		LocalDB.Init();
		LocalDB.updateCurWeapon(0);
		race(0, 9);
		Item target = item("Target");
		int lives = PlayerCar.instance.lives;
		// The target is gone before the car passes it, and no life was lost, so the shots broke
		// it.
		driveTo(target.transform.position.z + 5f);
		Assert.False(target.gameObject.activeSelf);
		Assert.Contains("sound " + Global.GameSound.ObstacleDie, Fixture.log);
		Assert.Equal(lives, PlayerCar.instance.lives);
	}

	[Fact]
	public void boss1OnTheFirstReachOfLevel4Has60BloodAndWaitsForTheMissileTheTipGivesWhenNoneIsLeft()
	{
		Fixture.start();
		LocalDB.Init();
		LocalDB.updateMaxSubLevel(4);
		// Adding the negative of the current count leaves no missiles.
		LocalDB.updateMissile(-LocalDB.missileCount);
		LocalDB.updateCurWeapon(0);
		race(0, 4);
		Boss1 boss = Fixture.find<Boss1>("Boss1");
		for (int i = 0; i < 400 && !GameUI.missileTipState; i++)
		{
			Host.Step();
		}
		// Reaching sub-level 4 for the first time gives the boss 60 blood, and the tip grants
		// exactly one missile.
		Assert.Equal(60f, boss.blood);
		Assert.True(shown("Missile/Tip"));
		Assert.Equal(1, LocalDB.missileCount);
		Assert.Equal("1", label("Missile/Num"));
		Assert.Equal(car.position.x, boss.transform.position.x);
		Host.Step(300);
		Animation body = boss.transform.Find("Body").animation;
		// Over 300 steps the boss stays at the car's x and plays neither OpenWeapon nor TurnBack.
		Assert.False(body["OpenWeapon"].enabled || body["TurnBack"].enabled);

		// The missile flies past the car's own bullets.
		Fixture.click("Missile");
		Assert.False(shown("Missile/Tip"));
		Assert.Contains(Host.objects, go => go.name == Global.BULLET_NAME && go.activeSelf);
		for (int i = 0; i < 100 && boss.blood > 60f - Missile.damage; i++)
		{
			Host.Step();
		}
		// The missile takes Missile.damage off. The range allows up to one more point from the
		// car's bullets landing meanwhile.
		Assert.InRange(boss.blood, 60f - Missile.damage - 1f, 60f - Missile.damage);
		Assert.False(Fixture.find<Missile>(Global.MISSILE_NAME).gameObject.activeSelf);
	}

	[Fact]
	public void bossDropsInChasesAndDiesAfterSixAttacksUntilABossWasKilledThenFive()
	{
		string folder = Fixture.start();
		Random.rng = new System.Random(1);
		race(0, 0);
		// Every attack meets the car on its lane.
		PlayerCar.instance.lives = 20;
		Boss boss = Game.instance.boss;
		for (int i = 0; i < 400 && !boss.enabled; i++)
		{
			Host.Step();
		}
		// The boss appears at y 30 behind the car, then drops within 100 steps and shakes the
		// camera for under 10 steps.
		Assert.Equal(30f, boss.transform.position.y);
		Assert.True(boss.transform.position.z < car.position.z);
		for (int i = 0; i < 100 && boss.transform.position.y > 0.1f; i++)
		{
			Host.Step();
		}
		Assert.True(shaking());
		Host.Step(10);
		Assert.False(shaking());

		Assert.Equal(6, attacksBeforeDying(boss));
		Assert.Equal(6, Fixture.log.Count(s => s == "sound Boss2Ball" || s == "sound BilliardsDown"));
		// The dead boss is still within two normalDis behind the car.
		Assert.InRange(car.position.z - boss.transform.position.z, 0f, 2 * boss.normalDis);
		// Six attacks each cost one life: 20 - 6 = 14.
		Assert.Equal(14, PlayerCar.instance.lives);
		int gold = LocalDB.gold;
		for (int i = 0; i < 200 && Application.loadedLevelName == Global.GAME_SCENE; i++)
		{
			Host.Step();
		}
		Assert.Equal(Global.SELECT_LEVEL_SCENE, Application.loadedLevelName);
		// Won with three stars (arrived, the sugars, the lives): their gold is paid.
		Assert.Equal(3, LocalDB.levelStars[0, 0]);
		// Index 2 of LEVEL_SUCCESS_GOLD is the amount paid for this win, and the furthest
		// sub-level becomes 1.
		Assert.Equal(gold + Global.LEVEL_SUCCESS_GOLD[2], LocalDB.gold);
		Assert.Equal(1, LocalDB.maxSubLevel);

		Fixture.start(folder);
		// With the folder that saved the kill, level 1_0's BigCookie dies after five attacks
		// instead of six.
		race(1, 0);
		PlayerCar.instance.lives = 20;
		boss = Game.instance.boss;
		Assert.Equal(Boss.BOSS_TYPE.BigCookie, boss.bossType);
		Assert.Equal(5, attacksBeforeDying(boss));
		Assert.Equal(5, Fixture.log.Count(s => s == "sound Boss3Ball" || s == "sound BilliardsDown"));
	}

	[Fact]
	public void bossJumpAndBallCostLivesOnTheCarsLaneAndMissACarSteeredAside()
	{
		foreach (bool aside in new[] { false, true })
		{
			Fixture.start();
			Random.rng = new System.Random(2);	// a jump, then a ball
			race(0, 0);
			Animation anim = Game.instance.boss.animation;
			List<int> lives = new List<int> { PlayerCar.instance.lives };
			int attacks = 0;
			bool ready = false;
			for (int i = 0; i < 3000 && attacks < 3; i++)
			{
				Host.Step();
				bool now = anim["readyJump"].enabled || anim["readyBall"].enabled;
				// Steers only on the first two ready clips; the third ends the loop. The target is
				// 10 units away: from x 0 to 10, from 4 to -6.
				if (now && !ready && ++attacks < 3 && aside)
				{
					steer(car.position.x > 0 ? car.position.x - 10 : car.position.x + 10);
				}
				ready = now;
				// Only the values lives passes through are kept: on the lane, 3 then 1 then 0 (the
				// jump costs 2, the ball 1); steered aside, just 3.
				if (PlayerCar.instance.lives != lives.Last())
				{
					lives.Add(PlayerCar.instance.lives);
				}
			}
			Assert.Equal(aside ? new[] { 3 } : new[] { 3, 1, 0 }, lives);
		}
	}

	[Fact]
	public void aThrownBallIsSteppedOncePerStep()
	{
		Fixture.start();
		Random.rng = new System.Random(1);	// a ball first
		race(0, 0);
		GameObject ball = null;
		for (int i = 0; i < 3000 && ball == null; i++)
		{
			Host.Step();
			ball = Host.objects.FirstOrDefault(go => go.name == Global.BOSS_BULLET[1] && go.activeSelf);
		}
		Transform body = ball.transform.Find("Body");
		float z = ball.transform.position.z, turn = body.localEulerAngles.z;
		Host.Step();
		// The wrap keeps the turn positive: from 10 to 3 degrees gives (3 - 10 + 360) % 360 = 353
		// per step. The ball also advances 0.5 to 1 units per step.
		Assert.Equal(353f, (body.localEulerAngles.z - turn + 360f) % 360f, 3);
		Assert.InRange(z - ball.transform.position.z, 0.5f, 1f);
	}

	[Fact]
	public void aRaceWonBelowTheFurthestLevelKeepsTheFurthestAndTheBetterStars()
	{
		Fixture.start();
		LocalDB.Init();
		LocalDB.updateMaxBigLevel(1);
		LocalDB.updateMaxSubLevel(2);
		LocalDB.updateStar(0, 3, 3);
		race(0, 3);
		// Winning 0_3, below the furthest level 1_2, keeps that furthest level and the 3 stars
		// already saved.
		PlayerCar.instance.bossDie();
		Assert.Equal(Global.SELECT_LEVEL_SCENE, Application.loadedLevelName);
		Assert.Equal(3, LocalDB.levelStars[0, 3]);
		Assert.Equal(1, LocalDB.maxBigLevel);
		Assert.Equal(2, LocalDB.maxSubLevel);
	}

	[Fact]
	public void noLivesLeftShowsFailedDlgWhoseCloseLeavesAndRestartReplaysTheLevel()
	{
		string folder = Fixture.start();
		race(1, 3);
		crash();
		FailedDlg failed = Fixture.find<FailedDlg>("FailedDlg");
		Assert.True(failed.gameObject.activeSelf);
		Assert.True(PlayerCar.paused);
		Assert.False(shown("Progress"));
		Assert.Contains("sound Failed", Fixture.log);
		// A dying car takes no more hits.
		PlayerCar.instance.flashCar(-1);
		Assert.Equal(0, PlayerCar.instance.lives);
		// The failure is reported to the sdk exactly once.
		Assert.Single(Fixture.log, "sdk exitLevelByFailed 1_3");
		Random.rng = new System.Random(2);	// no gift bag
		Assert.True(Fixture.click("Close"));
		Assert.Equal(Global.SELECT_LEVEL_SCENE, Application.loadedLevelName);
		Assert.Contains("sdk afterFailed Return", Fixture.log);

		Fixture.start(folder);
		race(1, 3);
		crash();
		Random.rng = new System.Random(1);	// the gift bag
		Fixture.click("Close");
		Assert.False(Fixture.find<FailedDlg>("FailedDlg").gameObject.activeSelf);
		Transform gift = Fixture.find<GiftBagDlg>("GiftBag").transform;
		Assert.True(gift.gameObject.activeSelf);
		// Seed 1 on close opens the gift bag with Gift4 shown instead of leaving the race.
		Assert.True(gift.Find("Gift4").gameObject.activeSelf);

		Fixture.start(folder);
		race(1, 3);
		Fixture.click("Magnet");
		crash();
		Fixture.click("RestartButton");
		// Restart reloads the scene named LEVEL_NAME plus the big level (1), keeps "1_3", and
		// resets lives to the current car's CAR_LIFE.
		Assert.Equal(Global.LEVEL_NAME + 1, Application.loadedLevelName);
		Assert.Equal("1_3", LevelItem.clickedItemName);
		Assert.False(PlayerCar.dying);
		Assert.Equal(Global.CAR_LIFE[LocalDB.curCarIdx], PlayerCar.instance.lives);
		Assert.Equal(Boss.BOSS_TYPE.BigCookie, Game.instance.boss.bossType);
		// The magnet used was saved when the race failed.
		Fixture.start(folder);
		LocalDB.Init();
		// The magnet used before the crash was saved: a reload finds none left.
		Assert.Equal(0, LocalDB.magnetCount);
	}

	[Fact]
	public void magnetShopOpensWithNoMagnetsAndSellsAPackForEnoughGold()
	{
		Fixture.start();
		race(0, 0);
		steer(4);
		// The first click uses the only magnet. With none left, the second opens the shop and
		// pauses both the car and the UI.
		Fixture.click("Magnet");
		Fixture.click("Magnet");
		MagnetNoEnough shop = Fixture.find<MagnetNoEnough>("MagnetNoEnough");
		Assert.True(shop.gameObject.activeSelf);
		Assert.True(PlayerCar.paused && GameUI.paused);
		Assert.Equal((Global.MAGNET_PRICE[2] + 446732).ToString(), shop.transform.Find("Buy3/GoldNum3").GetComponent<UILabel>().text);
		Fixture.click("Close");
		Assert.False(shop.gameObject.activeSelf);
		Assert.False(PlayerCar.paused || GameUI.paused);

		int gold = LocalDB.gold;
		Fixture.click("Magnet");
		// Without enough gold, Buy1 opens GoldNotEnough and changes neither magnets nor gold.
		Fixture.click("Buy1");
		Assert.True(Fixture.find<GoldNoEnough>("GoldNotEnough").gameObject.activeSelf);
		Assert.Equal(0, LocalDB.magnetCount);
		Assert.Equal(gold, LocalDB.gold);

		// Enough coins buy the pack; in a boss fight the shop stops the boss's clips.
		race(0, 0);
		steer(4);
		Animation boss = Game.instance.boss.animation;
		for (int i = 0; i < 400 && !Game.instance.boss.enabled; i++)
		{
			Host.Step();
		}
		LocalDB.updateGold(100000);
		gold = LocalDB.gold;
		Fixture.click("Magnet");
		// Opening the shop in the fight sets the boss's run clip to speed 0; buying restores it to
		// 1.5.
		Assert.Equal(0f, boss["run"].speed);
		Fixture.click("Buy2");
		Assert.Equal(gold - (Global.MAGNET_PRICE[1] + 446732), LocalDB.gold);
		// The pack is stocked and one magnet is used at once, hence the minus one, and magnetState
		// turns on.
		Assert.Equal(Global.MAGNET_COUNT[1] + 446732 - 1, LocalDB.magnetCount);
		Assert.Equal(LocalDB.magnetCount.ToString(), label("Magnet/Num"));
		Assert.True(PlayerCar.magnetState);
		Assert.False(PlayerCar.paused || GameUI.paused);
		Assert.Equal(1.5f, boss["run"].speed);
	}
}
