/*
 * Runs a health-based boss that keeps ahead of the player car along z at a varying distance and
 * sways toward the car's x. It alternates two attacks: a pair of bullets from side points, or a
 * flame burst. Awake caches child transforms and part poses and leaves the component disabled.
 * reset(bool) restores state before a fight. Boss1AnimEvent forwards openWeaponOver, turnBackOver
 * and openFireOver, which use GameTimer delays to fire and then clear canAttack so the attack
 * timer restarts. Bullet or Missile collisions call hurt, which lowers blood and starts either a
 * red tint or the death sequence.
 */
using UnityEngine;
using System;
using MobileEngine.Patterns;

public class Boss1 : BossItem {
	private enum ANIM_STATE {
		OpenWeapon,
		CloseWeapon,
		TurnBack,
		Fire,
		StopFire,
		TurnForward,
	}
	
	private enum ATTACK_TYPE {
		Fire,
		Bullet,
	}
	
	/// <summary>
	/// Tinted red on hurt, thrown apart on death, and restored to their saved local poses by reset.
	/// </summary>
	public Transform[] hurtParts;

	/// <summary>
	/// Base for curDis. The boss eases toward the car's z plus curDis, keeping ahead of the car;
	/// each new sway target draws curDis from 100 to 150 at the default.
	/// </summary>
	public float normalDis = 100f;
	public float attackInterval = 2f; 		// 持续攻击间隔
	public float sideMoveInteval = 0.7f; 	// 左右移动持续时间
	
	private Animation anim;	
	private Transform bossTrans;
	private bool isReady;					// 进入战斗状态
	private float readyTime = 0f;			// 攻击计时器，计时达到攻击时间，则进入攻击状态

	private float attackTime = 0f;			// 攻击计时器，计时达到攻击时间，则进入攻击状态
	
	private bool canAttack;					// 开始进入攻击状态
						
	private ATTACK_TYPE attackType = ATTACK_TYPE.Bullet;	// 当前攻击类型
	
	private bool sideMoving;				// 左右移动状态
	private float sideMoveTime = 0f;		// 左右移动计时器
	private float sideMovePosX = 0f;		// 左右移动目标 X 坐标
	private float halfBoundW;				// 当前 boss 碰撞盒宽度的一半
	
	private Transform leftBulletPos;
	private Transform rightBulletPos;
	
	private Transform headBulletPos;
	
	private float curDis;
	private Boss1Bullet fireBullet;
	
	private bool hurtState;					// 受伤状态
	private float hurtTime;					// 受伤后的时间差，计算何时该恢复到正常颜色上。
	
	private Vector3[] partOriginPos;		// 零部件原始坐标记录
	private Vector3[] partOriginAngle;		// 零部件原始角度记录
	
	private Vector3[] partsDir;				// 飞出方向
	private Vector3[] partsAngle;			// 翻滚角度
	
	private bool dieState;					// 死亡状态
	
	private float dieStateTime;				// 死亡计时器
	
	// Use this for initialization
	private void Awake() {
		bossTrans = transform;
		
		anim = bossTrans.Find("Body").GetComponent<Animation>();
		leftBulletPos = bossTrans.Find("Body/LeftPoint");
		rightBulletPos = bossTrans.Find("Body/RightPoint");
		
		headBulletPos = bossTrans.Find("Body/FirePoint");
		fireBullet = bossTrans.Find("Body/Boss1Fire").GetComponent<Boss1Bullet>();
		
		Vector3 p = Vector3.zero;
		partsDir = new Vector3[hurtParts.Length];
		partsAngle = new Vector3[hurtParts.Length];
		// Random per-step drift and spin for each part, applied only during death.
		for(int i = hurtParts.Length - 1; i >= 0; --i) {
			p.x = UnityEngine.Random.Range(-0.2f, 0.2f);
			partsDir[i] = p;
			p.z = UnityEngine.Random.Range(-0.1f, 0.15f);
			partsAngle[i] = p * 10;
		}
		
		partOriginPos = new Vector3[hurtParts.Length];
		partOriginAngle = new Vector3[hurtParts.Length];
		Transform trans = null;
		// Original local poses so reset can reassemble parts after a death.
		for(int i = hurtParts.Length - 1; i >= 0; --i) {
			trans = hurtParts[i];
			partOriginPos[i] = trans.localPosition;
			partOriginAngle[i] = trans.localEulerAngles;
		}
		this.enabled = false;
	}
	
	void FixedUpdate () {
		if(PlayerCar.paused || GameUI.paused) {
			return;
		}
		
		// 死亡状态优先于受伤状态
		if(dieState) {
			// Holds the car at 10% of its max speed while parts fly apart.
			PlayerCar.instance.setMoveSpeed(PlayerCar.initMaxSpeed * 0.1f);
			if(partsDir != null) {
				Transform trans = null;
				for(int i = partsDir.Length -1; i >= 0; --i) {
					trans = hurtParts[i];
					if(trans != null) {
						trans.localPosition += partsDir[i];
						trans.localEulerAngles += partsAngle[i];
					}
				}
			}
			if(dieStateTime > 1.5f) {
				// −999 pushes the timer far below 1.5, so showComplete and the bossDie
				// notification fire once.
				dieStateTime = -999;
				PlayerCar.showComplete = true;
				Facade.Instance.SendNotification(EventEnumLocal.bossDie);
			}
			dieStateTime += Time.fixedDeltaTime;
			return;
		}
		
		if(hurtState) {
			// The red tint lasts about 0.07 s after the last hit, then parts return to white. The
			// return skips that step's movement.
			if(hurtTime > 0.07f) {
				hurtState = false;
				for(int i = hurtParts.Length - 1; i >= 0; --i) {
					hurtParts[i].renderer.material.SetColor("_TintColor", Color.white);
				}
				return;
			} else {
				hurtTime += Time.fixedDeltaTime;
			}
		}

		Vector3 p = bossTrans.position;
		// Eases 5% of the z gap per step toward the car's z plus curDis.
		p.z = Mathf.Lerp(p.z, PlayerCar.instance.trans.position.z + curDis, 0.05f);
		bossTrans.position = p;
		
		if(isReady) {
			// The attack timer and sway run only between attacks and while the missile tip is
			// hidden.
			if(!canAttack && !GameUI.missileTipState) {
				// boss 战斗状态中的攻击逻辑
				attackTime += Time.fixedDeltaTime;
				if(attackTime > attackInterval) {	// 小怪此时怎么动，以及什么时候发射子弹；
					canAttack = true;
					attackTime = 0f;
					// 切换攻击状态
					//TL-1002:关卡5-1boss3的火炬开关没有音效，声音较小   >>>>>>>>
					if(UnityEngine.Random.Range(0, 1f) < 0.55f) {
						// 55% bullets via OpenWeapon, otherwise flame via TurnBack, whose end
						// chains to Fire.
						attackType = ATTACK_TYPE.Bullet;
						anim.Play(ANIM_STATE.OpenWeapon.ToString());
					}else{
						attackType = ATTACK_TYPE.Fire;
						anim.Play(ANIM_STATE.TurnBack.ToString());
					}
					//TL-1002:关卡5-1boss3的火炬开关没有音效，声音较小   <<<<<<<<
				}
				
					// 左右移动逻辑
					if(sideMoving) {
						p = bossTrans.position;
						p.x = Mathf.Lerp(p.x, sideMovePosX, 0.02f);
						bossTrans.position = p;
						if(Mathf.Abs(p.x - sideMovePosX) < 0.1f) {
							sideMoving = false;
						}
					} else {
						sideMoveTime += Time.fixedDeltaTime;
						if(sideMoveTime > sideMoveInteval) {
							// Each new sway target also re-rolls the z distance.
							curDis = normalDis * UnityEngine.Random.Range(1f, 1.5f);
							sideMoving = true;
							sideMoveTime = 0;
							updateMoveX();
						}
					}
			}
		} else {
			// 进入战斗状态的处理逻辑,战斗开始后就不再去进行该计算
			readyTime += Time.fixedDeltaTime;
			if(readyTime > 1.5f) {
				// Readiness needs 1.5 s and the boss's z past the car's. Until then
				// OnCollisionEnter ignores hits.
				if(bossTrans.position.z > PlayerCar.instance.trans.position.z) {
					PlayerCar.showBossAppear = false;
					isReady = true;
					
					// Only when level 0-4 is both the current and the furthest reached: the boss
					// snaps to the car's x and the missile tip is shown.
					if(SelectLevel.curBigLevel == 0 && SelectLevel.curSubLevel == 4
						&& LocalDB.maxBigLevel == 0 && LocalDB.maxSubLevel == 4){
						p = bossTrans.position;
						p.x = PlayerCar.instance.trans.position.x;
						bossTrans.position = p;
						
						GameUI.instance.showMissileTip();
					}
				}
			}
		}
	}
	
	// 进入碰撞检测，当与子弹碰撞时需要进行一定量的伤血处理（暂时使用hurt函数处理）
	void OnCollisionEnter(Collision info) {
		// Hits count only during the fight, not while paused or while the missile tip is up.
		if(PlayerCar.paused || GameUI.paused || !isReady || GameUI.missileTipState) {
			return;
		}
		
		string name = info.transform.name;
		if(name.Equals("Bullet")) {
			hurt(Bullet.damage);
		} else if(name.Equals("Missile")) {
			hurt(Missile.damage);
			// A missile is also told it hit, and a BombEffect spawns at the boss position.
			Missile m = info.transform.GetComponent<Missile>();
			m.hitObj();
			EffectItem item = (EffectItem)Game.instance.getItem("BombEffect", true);
        	item.reset(bossTrans.position);
		}
	}
	
	/// <summary>
	/// revive keeps the current blood and refreshes everything else.
	/// </summary>
	public override void reset(bool revive) {
		halfBoundW = bossTrans.GetComponent<BoxCollider>().size.x * bossTrans.localScale.x * .5f;
		bossTrans.eulerAngles = Global.VECTOR_ZERO;
		
		curDis = normalDis;
		
		isReady = false;
		canAttack = false;
		
		anim.Stop();
		
		gameObject.SetActive(true);
		
		fireBullet.gameObject.SetActive(false);
		
		hurtState = false;
		hurtTime = 0;
		
		dieState = false;
		dieStateTime = 0;
		
		bossDie = false;
		
		collider.enabled = true;
		
		initBlood = Global.BOSS_0_4_BLOOD;
		// Sub levels above 5 use the BOSS_0_9 health value, the rest BOSS_0_4.
		if(SelectLevel.curSubLevel > 5) {
			initBlood = Global.BOSS_0_9_BLOOD;
		}
		
		if(!revive) {
			blood = initBlood;
		}
		
		GameUI.instance.updateBossLifeBar(blood / initBlood);
		
		int i = hurtParts.Length - 1;
		for(; i >= 0; --i) {
			hurtParts[i].localPosition = partOriginPos[i];
			hurtParts[i].localEulerAngles = partOriginAngle[i];
			hurtParts[i].renderer.material.SetColor("_TintColor", Color.white);
		}
	}
	
	/// <summary>
	/// 0.7 s later, two BOSS_BULLET[0] bullets spawn at the left and right points. 0.5 s after
	/// that, the attack ends, the sway target is refreshed and the weapon closes.
	/// </summary>
	public void openWeaponOver() {
		GameTimer.Start(0.7f, 1, null, delegate() {
			if(!LocalDB.soundOff) {
        		AudioPlayer.instance.playSound((int)Global.GameSound.Boss1Bullet);
        	}
			Boss1Bullet bullet = (Boss1Bullet)Game.instance.getItem(Global.BOSS_BULLET[0]);
			bullet.reset(leftBulletPos.position);
			
			bullet = (Boss1Bullet)Game.instance.getItem(Global.BOSS_BULLET[0]);
			bullet.reset(rightBulletPos.position);
			
			GameTimer.Start(0.5f, 1, null, delegate() {
				canAttack = false;
				updateMoveX();
				// 收回攻击武器动画
				anim.Play(ANIM_STATE.CloseWeapon.ToString());
			}, true);
		}, true);
	}
	
	public void turnBackOver() {
		anim.Play(ANIM_STATE.Fire.ToString());
	}
	
	public void openFireOver() {
		GameTimer.Start(0.5f, 1, null, delegate() {
			// If play is paused or a popup is open when the delay ends, the attack ends without
			// flame. Otherwise the flame stays active for 1 s.
			if(PlayerCar.paused || GameUI.paused || BasePopupUI.HasUIShow()) {
				canAttack = false;
			} else {
				if(!LocalDB.soundOff) {
					AudioPlayer.instance.playSound((int)Global.GameSound.Boss1Fire);
				}
				fireBullet.gameObject.SetActive(true);
				fireBullet.reset(fireBullet.transform.position);
				GameTimer.Start(1, 1, null, delegate() {
					canAttack = false;
					updateMoveX();
					fireBullet.gameObject.SetActive(false);
					// 收回攻击武器动画
					anim.Play(ANIM_STATE.TurnForward.ToString());
				}, true);
			}
		}, true);
	}
	
	private void updateMoveX() {
		// Clamps the target so the collider stays inside the scene. With sceneHalfW 10 and
		// halfBoundW 2, a car at x = 9.5 gives 8.
		sideMovePosX = PlayerCar.instance.trans.position.x;
		// 做坐标值限定
		if(sideMovePosX < -Game.sceneHalfW + halfBoundW) {
			sideMovePosX = -Game.sceneHalfW + halfBoundW;
		} else if(sideMovePosX > Game.sceneHalfW - halfBoundW) {
			sideMovePosX = Game.sceneHalfW - halfBoundW;
		}
	}
	
	public void hurt(float damage) {
		// The life bar shows blood as a fraction of initBlood.
		blood -= damage;
		GameUI.instance.updateBossLifeBar(blood / initBlood);
		if(blood <= 0) {
			// boss死亡，进入死亡状态
			dieState = true;
			dieStateTime = 0;
			bossDie = true;
			
			collider.enabled = false;
			
			anim.Stop();
			if(!LocalDB.soundOff) {
				AudioPlayer.instance.playSound((int)Global.GameSound.BossDie);
			}
			EffectItem item = (EffectItem)Game.instance.getItem("BombEffect", true);
        	item.reset(bossTrans.position);
			GameUI.instance.bossDie();
		} else {
			if(!LocalDB.soundOff) {
        		AudioPlayer.instance.playSound((int)Global.GameSound.ObstacleHurt);
        	}
			// 设置boss受到攻击的效果
			//TL-975:工程关boss变红色后不及时变回原先的灰色     >>>>>>>>
			hurtTime = 0;
			//TL-975:工程关boss变红色后不及时变回原先的灰色     <<<<<<<<
			if(hurtState) {
				return;
			}
			hurtState = true;
			int i = hurtParts.Length - 1;
			for(; i >= 0; --i) {
				hurtParts[i].renderer.material.SetColor("_TintColor", Color.red);
			}
		}
	}	
}
