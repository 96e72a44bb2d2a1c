/*
 * Runs a chasing boss. It drops in from above behind the player car, follows it, and after a few
 * seconds loops between a swaying phase and an attack phase. Each attack either throws pooled ball
 * items toward the car or jumps forward. reset must run first because it caches the transform,
 * animation and camera and sets every flag and timer. The public methods readyAttackOver,
 * cookieBossThrowBall, jumpMaxOver and attackOver advance each attack from outside, while
 * FixedUpdate only moves the boss, its balls and the camera. After totalAttackCount finished
 * attacks it plays die, then disables itself and calls PlayerCar.bossDie.
 */
using UnityEngine;
using System;

public class Boss : MonoBehaviour {

	///////////////////////////////////// inspactor var......
	public int lossLife = -2;
	/// <summary>
	/// Held balls are pinned to this transform's position every fixed step, and thrown balls are
	/// reset to start from it.
	/// </summary>
	public Transform ballPosTrans;
	public BOSS_TYPE bossType = BOSS_TYPE.BigMouth;

	///////////////////////////////////// private var......
	public enum ANIM_STATE {
		run,
		readyJump,
		jumpAttack,
		readyBall,
		ballAttack,
		die,
	}
	
	// 攻击类型
	public enum ATTACK_TYPE {
		Ball,		// 投球
		Jump,		// 跳跃
	}
		
	// boss类型
	public enum BOSS_TYPE{
		BigMouth,		// 大嘴 BOSS（第一关）
		BigCookie,		// 饼干 BOSS（第二关）
	}
	
	private static string[] animStateNames = new string[] {"run", "readyJump", "jumpAttack", "readyBall", "ballAttack", "die"};
	
	// 攻击距离
	public float normalDis = 50f;
	
	private Animation anim;
	private Transform trans;
	// 投球频率
	private float ball2Rate = -1;
	private float attackDis = 50f;						// 攻击距离
	private bool ready;									// 进入战斗状态
	/// <summary>
	/// Counts up during the sway phase. Passing attackInterval starts the next attack or, once
	/// enough attacks are done, the death sequence.
	/// </summary>
	private float attackTime = 0f;						// 攻击计时器，计时达到攻击时间，则进入攻击状态
	private float attackInterval = 2f; 					// 持续攻击间隔
	private float curBall1TargetX;						// 球目标X坐标
	private float curBall2TargetX;						// 球 2 目标X坐标
	
	private bool canAttack;								// 当前是否可以攻击
	
	private ATTACK_TYPE attackType = ATTACK_TYPE.Ball;	// 当前攻击类型
	
	private bool sideMoving;							// 左右移动状态
	private float sideMoveTime = 0f;					// 左右移动计时器
	private float sideMoveInteval = 1f; 				// 左右移动持续时间
	private float sideMovePosX = 0f;					// 左右移动目标 X 坐标
	private float halfBoundW;							// 当前 boss 碰撞盒宽度的一半
	
	/// <summary>
	/// Per-state clip speeds saved in reset so resumeAnim can restore them after pauseAnim zeroes
	/// every clip.
	/// </summary>
	private float[] animSpeed = new float[animStateNames.Length];
	
	/// <summary>
	/// While true, FixedUpdate snaps the ball to ballPosTrans instead of moving or hit-checking it.
	/// </summary>
	private bool ball1StayAtBoss = true;				// 球1是否还在小怪手上
	private bool ball2StayAtBoss = true;				// 球2是否还在小怪手上
	
	private bool attacking;								// 正在攻击状态（跳跃中间状态）
		
	private float initJumpDis = 0.5f;					// 最大跳跃距离
	private float jumpDis = 0.2f;						// 当前跳跃距离
	private float jumpAcc = 0.08f;						// 跳跃加速度
	
	private Transform camTrans;							// 相机 trans 缓存
	
	private Vector3 moveSpeed = Vector3.zero;
	
	private Item curBall1;								// 当前自己巢内取出的球，最好使用一个队列保存
	/// <summary>
	/// Set to 5 in reset, or 6 while LocalDB.isKilledBoss() is false. Reaching it makes the next
	/// timer expiry start the death sequence.
	/// </summary>
	private int totalAttackCount;						// boss 总的攻击次数，保证跑出融合怪
	private int curAttackCount = 0;						// 当前统计下来的攻击次数
	private bool isReady;								// 已经准备好战斗状态
	private float readyTime = 0f;						// 准备进入战斗状态的计时器
	
	private bool curBall1MovingX;						// 当前球1是否正在移动
	
	private bool dying;									// 正在死亡状态
	private float dyingTime;							// 死亡过度时间，在此过程中继续让小怪前进，播放小怪退缩动画	
	
	// 用于处理第二个球动画播放处理过程中的几个逻辑判断
	private Item curBall2;								// 当前自己巢内取出的球，最好使用一个队列保存
	private bool curBall2MovingX;						// 当前球2是否正在移动
	
	private bool readyAttack;							// 正在做ready动作过程中的标志
	
	private string curState;							// 记录当前动画状态
	
	/////////////////////////////////// 无需赋值 var
	
	void OnCollisionEnter(Collision info) {
		// Skips the penalty while PlayerCar.flashState is set, so repeated contacts during that
		// state cost nothing extra.
		if(!PlayerCar.flashState && info.transform.name.Equals("Car")) {
			PlayerCar.instance.flashCar(lossLife);
		}
	}
	
	/// <summary>
	/// Nothing moves while either pause flag is set, including the camera and balls.
	/// </summary>
	void FixedUpdate () {
		if(PlayerCar.paused || GameUI.paused) {
			return;
		}

		Vector3 p = Vector3.zero;
		float hitPosZ = Game.instance.camBg.position.z;
		// 处理当前球的状态，自动跟随等等；
		if(curBall1 != null) {
			// checkHit runs every step, but its result only matters once the ball is neither held
			// nor sliding. A ball more than 10 units past the camera in z is also returned to the
			// pool.
			bool state = curBall1.checkHit(Game.instance.camBg.position.z);
			if(ball1StayAtBoss) {
				curBall1.transform.position = ballPosTrans.position;
			} else if(curBall1MovingX) {
				p = curBall1.transform.position;
				// Each step closes 1.6% of the remaining x gap. A 10-unit gap becomes 9.84 after
				// one step, and sliding stops once it is under 0.2.
				p.x = Mathf.Lerp(p.x, curBall1TargetX, 0.016f);
				curBall1.transform.position = p;
				if(Mathf.Abs(p.x - curBall1TargetX) < 0.2f) {
					curBall1MovingX = false;
				}
			} else if(state == true) {
				Game.instance.recycleItem(curBall1, true);
				curBall1 = null;
				curBall1MovingX = false;
			} else {
				if(curBall1.transform.position.z > (camTrans.position.z + 10)) {
					Game.instance.recycleItem(curBall1, true);
					curBall1 = null;
					curBall1MovingX = false;
				}
			}
		}
		// 处理当前球 2 的状态，自动跟随等等；
		if(curBall2 != null) {
			// Same handling as ball 1, driven by the ball 2 flags and target.
			bool state =curBall2.checkHit(Game.instance.camBg.position.z);
			if(ball2StayAtBoss) {
				curBall2.transform.position = ballPosTrans.position;
			} else if(curBall2MovingX) {
				p = curBall2.transform.position;
				p.x = Mathf.Lerp(p.x, curBall2TargetX, 0.016f);
				curBall2.transform.position = p;
				if(Mathf.Abs(p.x - curBall2TargetX) < 0.2f) {
					curBall2MovingX = false;
				}
			} else if(state == true) {
				Game.instance.recycleItem(curBall2, true);
				curBall2 = null;
				curBall2MovingX = false;
			} else {
				if(curBall2.transform.position.z > (camTrans.position.z + 10)) {
					Game.instance.recycleItem(curBall2, true);
					curBall2 = null;
					curBall2MovingX = false;
				}
			}
		}
		
		// 死亡状态判断 / 死亡过渡状态判断
		if(dying) {
			// Ball handling above keeps running during this 2.5 s window, but the boss stops
			// chasing. Disabling the component stops FixedUpdate, so bossDie is called once.
			dyingTime += Time.fixedDeltaTime;
			if(dyingTime > 2.5f) {
				dying = false;
				this.enabled = false;
				PlayerCar.instance.bossDie();
			}
			return;
		}
		
		// 追击
		if(!readyAttack) {
			// Forward chase at car speed pauses while readyAttack is set, that is, between
			// choosing an attack and readyAttackOver.
			trans.Translate(Vector3.forward * Game.carSpeed * Time.fixedDeltaTime);
		}
		
		// 处理战斗状态切换逻辑
		if(!ready) {
			// reset places the boss at y = 30, so dropping 0.5 per step lands it after 60 steps
			// (0.5 to 0.0). Landing sets ready and shakes the camera for 0.2 s.
			if(trans.position.y > 0.1f) {
				p = trans.position;
				p.y -= 0.5f;
				p.z = Mathf.Lerp(p.z, PlayerCar.instance.trans.position.z - normalDis, 0.015f);
				trans.position = p;
				if(p.y <= 0.1f) {
					ready = true;
					Go.to(camTrans, 0.2f, new GoTweenConfig().shake(new Vector3(1, 1, 0), GoShakeType.Position).setUpdateType(GoUpdateType.FixedUpdate));
				}
			}
		}
		
		// 相机必须自己更新，否则会出现抖动现象；
		p = camTrans.position;
		// The camera's z is set from the car here every step, so it stays at PlayerCar.camDisZ
		// from the car during the fight.
		p.z = PlayerCar.instance.trans.position.z + PlayerCar.camDisZ;
		camTrans.position = p;
			
		// isReady comes from the 3 s timer below, independent of the landing above.
		if(isReady) {
			if(canAttack) {
				// 攻击阶段，小怪并不处理攻击逻辑，只处理左右移动，跳跃移动逻辑
				if(attacking) {
					// Only jump attacks move the boss here. Ball attacks leave attacking set with
					// no effect in this method.
					if(attackType == ATTACK_TYPE.Jump) {
						// 跳跃状态上升下降
						p = trans.position;
						// y rises by jumpDis and jumpDis grows by jumpAcc. With reset's values,
						// the first step lifts 0.5 and moves z forward 1.425 (0.5 × 2.85). After
						// jumpMaxOver both are negative, so the fall speeds up. At the ground y is
						// clamped to 0 and z stops advancing.
						p.y += jumpDis;
						if(p.y < 0) {
							p.y = 0;
						} else {
							p.z += Mathf.Abs(jumpDis) * 2.85f;
						}
						trans.position = p;
						jumpDis += jumpAcc;
					}
				}
			} else {
				attackTime += Time.fixedDeltaTime;
				if(attackTime > attackInterval) {
					if(curAttackCount >= totalAttackCount) {
						//TL-1017:boss被击败时的消失动画没有显示   >>>>>>>>
						anim.Stop();
						//TL-1017:boss被击败时的消失动画没有显示   <<<<<<<<
					
						dying = true;
						// Restarts the 2.5 s death transition counted at the top of FixedUpdate.
						dyingTime = 0;
						playAnim(ANIM_STATE.die.ToString());
						if(bossType == BOSS_TYPE.BigMouth) {
							AudioPlayer.instance.playSound((int)Global.GameSound.BossDie);
						} else {
							AudioPlayer.instance.playSound((int)Global.GameSound.BossDie);
						}
					} else {
						canAttack = true;
						attackTime = 0;
						attacking = false;
						
						jumpDis = initJumpDis;
						// jumpMaxOver negates jumpAcc, so its sign is restored for the rise of
						// every new jump.
						jumpAcc = Mathf.Abs(jumpAcc);

						readyAttack = true;
						
						// 小怪投球初始化
						float rate = 0.45f;
						// rate is the jump chance: a roll above it picks a ball attack. That gives
						// 55% balls once LocalDB.isKilledBoss() is true, 90% otherwise.
						if(!LocalDB.isKilledBoss()) {
							rate = 0.1f;
						}
						
						if(UnityEngine.Random.Range(0f, 1f) > rate) {
							// The collider is off during ball attacks, so OnCollisionEnter cannot
							// damage the car. It is on during jumps.
							trans.collider.enabled = false;
							// 准备投球
							attackType = ATTACK_TYPE.Ball;
							playAnim(ANIM_STATE.readyBall.ToString());
							
							ball1StayAtBoss = true;
							ball2StayAtBoss = true;
						} else {
							// 准备跳跃
							trans.collider.enabled = true;
							attackType = ATTACK_TYPE.Jump;
							playAnim(ANIM_STATE.readyJump.ToString());
						}
					}
				} else {
					// 摆动阶段，小怪不处理移动逻辑，只处理攻击逻辑
					// 前进后退逻辑
					p = trans.position;
					// During sway the boss eases 1.8% per step toward the car's z minus normalDis.
					p.z = Mathf.Lerp(p.z, PlayerCar.instance.trans.position.z - normalDis, 0.018f);
					trans.position = p;
					
					// 左右移动逻辑
					if(sideMoving) {
						// Eases 2% of the x gap per step and stops within 0.1. A new target is
						// chosen only after sideMoveInteval seconds of standing still.
						p = trans.position;
						p.x = Mathf.Lerp(p.x, sideMovePosX, 0.02f);
						trans.position = p;
						if(Mathf.Abs(p.x - sideMovePosX) < 0.1f) {
							sideMoving = false;
						}
					} else {
						sideMoveTime += Time.fixedDeltaTime;
						if(sideMoveTime > sideMoveInteval) {
							// The target is the car's current x, taken at this moment, so the boss
							// trails the car's sideways movement.
							sideMoving = true;
							sideMoveTime = 0;
							// 此帧更新目标点X坐标，那么下一帧才开始移动
							// 因为飞机相对于小怪是静止的，所以每次都必须动态更新目标点坐标
							// (飞机的坐标只能改变，因为回血门就会改变飞机的坐标)
							sideMovePosX = PlayerCar.instance.trans.position.x;
						}
					}
				}
			}
		} else {
			// 进入战斗状态计时
			readyTime += Time.fixedDeltaTime;
			// After 3 s of readyTime, attacks begin on the next sway-timer cycles.
			if(readyTime > 3) {
				isReady = true;
			}
		}
	}
	
	/// <summary>
	/// Must run before FixedUpdate uses trans, anim or camTrans. It disables any Item component on
	/// the boss so that script does not act on it.
	/// </summary>
	public void reset() {
		trans = transform;
		Item item = trans.GetComponent<Item>();
		if(item != null) {
			item.enabled = false;	
		}
		anim = trans.animation;
		playAnim(ANIM_STATE.run.ToString());
		
		// Spawns at x = 0, 30 units up and normalDis behind the car, facing straight ahead.
		Vector3 p = PlayerCar.instance.trans.position;
		p.x = 0;
		p.y = 30;
		p.z = p.z - normalDis;
		trans.position = p;
		p = Vector3.zero;
		p.y = 0;
		trans.eulerAngles = p;
		
		// Half the collider's world width, from BoxCollider size times x scale.
		halfBoundW = trans.GetComponent<BoxCollider>().size.x * trans.localScale.x * 0.5f;
		
		ball1StayAtBoss = true;
		ball2StayAtBoss = true;
		
		readyAttack = false;
		dying = false;
		dyingTime = 0f;
		
		isReady = false;				// 重置为没有准备
		readyTime = 0;					// 重置准备战斗状态逻辑计时器
		attacking = false;				// 重置为当前没有攻击
		
		jumpAcc = 0.02f;
		jumpDis = initJumpDis;
		
		attackTime = 0f;				// 重置攻击逻辑计时器
		canAttack = false;				// 先不能攻击
		
		ready = false;					// 没有进入战斗状态
		sideMoving = false;				// 开始不摇摆
		sideMoveTime = 0;				// 重置摆动计时器
		sideMovePosX = 0;				// 重置摆动目标值（百分比模式下）
		curAttackCount = 0;
		curBall1TargetX = curBall2TargetX = 0f;
		curBall1MovingX = curBall2MovingX = false;
		
		moveSpeed = Game.carSpeed * Time.fixedDeltaTime * Vector3.forward;

		totalAttackCount = 5;
		if(!LocalDB.isKilledBoss()) {
			totalAttackCount = 6;
		}
		ball2Rate = -1;
		
			// Run plays at 1.5 and every other clip at 1. BigCookie then speeds readyJump to 1.8
			// and readyBall to 2, and animSpeed mirrors each value for resumeAnim.
			int length = animStateNames.Length - 1;
			string str = ANIM_STATE.run.ToString();
			for(int i = length; i >= 0; --i) {
				if(animStateNames[i].Equals(str)) {
					animSpeed[i] = 1.5f;
					anim[animStateNames[i]].speed = 1.5f;
				} else {
					animSpeed[i] = 1;
					anim[animStateNames[i]].speed = 1;
				}
			}
			if(bossType == BOSS_TYPE.BigCookie) {
				anim[ANIM_STATE.readyJump.ToString()].speed = 1.8f;
				anim[ANIM_STATE.readyBall.ToString()].speed = 2f;
				
				animSpeed[(int)ANIM_STATE.readyJump] = 1.8f;
				animSpeed[(int)ANIM_STATE.readyBall] = 2;
			}

		camTrans = Camera.main.transform;
		this.enabled = true;
		this.gameObject.SetActive(true);
		// Returns balls kept from an earlier fight to the pool before the next one.
		this.trans.Find("Body").gameObject.layer = LayerMask.NameToLayer("GameEffect");
		// Balls still held from a previous fight go back to the pool.
		recycleAllBalls();
	}
	
	/// <summary>
	/// Ends the ready phase, so forward chase resumes, and starts the chosen attack.
	/// </summary>
	public void readyAttackOver() {
		readyAttack = false;
		if(attackType == ATTACK_TYPE.Ball) {
			if(bossType == BOSS_TYPE.BigMouth) {
				AudioPlayer.instance.playSound((int)Global.GameSound.Boss2Ball);
			}
			
			// Balls still out from the previous throw are returned to the pool before new ones are
			// taken.
			if(curBall1 != null) {
				Game.instance.recycleItem(curBall1, true);
				curBall1 = null;
				curBall1MovingX = false;
			}
			if(curBall2 != null) {
				Game.instance.recycleItem(curBall2, true);
				curBall2 = null;
				curBall2MovingX = false;
			}
			
			playAnim(ANIM_STATE.ballAttack.ToString());
			// The ball prefab is picked at random from Global.BOSS_BULLET. A null item only logs
			// an error, and the attack continues.
			Item item = Game.instance.getItem(Global.BOSS_BULLET[UnityEngine.Random.Range(0, Global.BOSS_BULLET.Length)]);
			if(item != null) {
                item.gameObject.layer = LayerMask.NameToLayer("GameEffect");
				
				// BigCookie keeps the ball at ballPosTrans with canMove off until
				// cookieBossThrowBall releases it. Other bosses launch it at once toward the car's
				// current x.
				if(bossType == BOSS_TYPE.BigCookie) {
					// 如果当前是饼干BOSS，那么让球储存在palm上，等投出来以后再进行移动；
					curBall1 = item;
					//TL-724:关卡1,2的bossRun动画
					curBall1.canMove = false;
					curBall1MovingX = false;
					ball1StayAtBoss = true;
					curBall1.transform.position = ballPosTrans.position;
				} else {
					curBall1 = item;
					curBall1MovingX = true;
					item.reset(0, 0f, ballPosTrans.position.x, ballPosTrans.position.y, ballPosTrans.position.z, 0f, 0, 0f, 0f, 0f, 0f);
					curBall1TargetX = PlayerCar.instance.trans.position.x;
					ball1StayAtBoss = false;
				}
			} else {
				Debug.LogError("ball 1 get null");
			}
	
			// Second ball, placed away from ball 1 by setBall2PosX.
			if(UnityEngine.Random.Range(0, 1.01f) < ball2Rate) {
				item = Game.instance.getItem(Global.BOSS_BULLET[UnityEngine.Random.Range(0, Global.BOSS_BULLET.Length)]);
				if(item != null) {
					item.gameObject.layer = LayerMask.NameToLayer("GameEffect");
					
					if(bossType == BOSS_TYPE.BigCookie) {
						// 如果当前是饼干BOSS，那么让球储存在palm上，等投出来以后再进行移动；
						curBall2 = item;
						//TL-724:关卡1,2的bossRun动画
						curBall2.canMove = false;
						
						curBall1MovingX = false;
						ball2StayAtBoss = true;
						curBall2.transform.position = ballPosTrans.position;
					} else {
						curBall2 = item;
						curBall2MovingX = true;
						item.reset(0, 0f, ballPosTrans.position.x, ballPosTrans.position.y, ballPosTrans.position.z, 0f, 0, 0f, 0f, 0f, 0f);
						setBall2PosX();
						ball2StayAtBoss = false;
					}
				} else {
					Debug.LogError("ball 2 get null");
				}
			}
		} else {
			// Jump movement itself happens in FixedUpdate once attacking is set below.
			playAnim(ANIM_STATE.jumpAttack.ToString());
			AudioPlayer.instance.playSound((int)Global.GameSound.BilliardsDown);
		}
		attacking = true;
	}
	
	/// <summary>
	/// Releases held balls: each is reset at ballPosTrans, pushed down with a 10-unit impulse, and
	/// slid toward its target x. Ball 1's target is set before setBall2PosX reads it.
	/// </summary>
	public void cookieBossThrowBall() {
		// 投球音效
		AudioPlayer.instance.playSound((int)Global.GameSound.Boss3Ball);
		if(curBall1 != null) {
			curBall1MovingX = true;
			ball1StayAtBoss = false;
			curBall1.reset(0, 0f, ballPosTrans.position.x, ballPosTrans.position.y, ballPosTrans.position.z, 0f, 0, 0f, 0f, 0f, 0f);
			curBall1.rigidbody.AddForce(new Vector3(0, -10, 0), ForceMode.Impulse);
			curBall1TargetX = PlayerCar.instance.trans.position.x;
		} else {
			Debug.LogError("throw ball now, ball 1 is null");
		}
		if(curBall2 != null) {
			curBall2MovingX = true;
			ball2StayAtBoss = false;
			curBall2.reset(0, 0f, ballPosTrans.position.x, ballPosTrans.position.y, ballPosTrans.position.z, 0f, 0, 0f, 0f, 0f, 0f);
			curBall2.rigidbody.AddForce(new Vector3(0, -10, 0), ForceMode.Impulse);
			setBall2PosX();
		}
	}
	
	/// <summary>
	/// Ends any attack. It grounds a jump, returns to run, counts the attack toward
	/// totalAttackCount, and clears canAttack so the attack timer restarts.
	/// </summary>
	public void attackOver() {
		canAttack = false;
		attacking = false;
		
		Vector3 p = trans.position;
		if(attackType == ATTACK_TYPE.Jump) {
			p.y = 0;
		}
		trans.position = p;
		playAnim(ANIM_STATE.run.ToString());
		
		curAttackCount++;
		
		// Re-aims a sway already in progress at the car's new x.
		if(sideMoving) {
			sideMovePosX = PlayerCar.instance.trans.position.x;
		}
		
		// 40% chance to call showTalk 0.5 s later through GameTimer.
		if(UnityEngine.Random.Range(0f, 1f) < 0.4f) {
			GameTimer.Start(0.5f, 1, null, delegate() {
				showTalk();
			}, true);
		}
	}
	
	/// <summary>
	/// Switches a jump from rising to falling: speed becomes -initJumpDis and the acceleration
	/// flips sign.
	/// </summary>
	public void jumpMaxOver() {
		jumpDis = -initJumpDis;
		jumpAcc *= -1;
	}
	
	public void recycleAllBalls() {
		if(curBall1 != null) {
			Game.instance.recycleItem(curBall1, true);
		}
		if(curBall2 != null) {
			Game.instance.recycleItem(curBall2, true);
		}
		// Flags are cleared even for null slots, so balls left in the pool are never moved again
		// from here.
		curBall1MovingX = curBall2MovingX = false;
		curBall1 = curBall2 = null;
	}
	
	private void setBall2PosX() {
		BoxCollider box = curBall2.transform.GetComponent<BoxCollider>();
		// Full collider width in x times scale, used as the gap between the two balls.
		float curBall2Radius = box.size.x * curBall2.transform.localScale.x;
		float leftMax = 0f;
		float rightMax = 0f;
		bool left = false;
		
		// With both bounds at 0, the first branch needs t − r > 0 and t + r < 0 together, which
		// cannot hold for r ≥ 0. So t = 3, r = 1 goes left with Range(0, 2), and t = −3 goes right
		// with Range(−2, 0).
		if((curBall1TargetX - curBall2Radius) > leftMax
			&& (curBall1TargetX + curBall2Radius) < rightMax) {
			if(UnityEngine.Random.Range(0, 1.01f) > 0.5f) {
				left = true;
			}
		} else if((curBall1TargetX - curBall2Radius) > leftMax ) {
			left = true;
		}
		
		if(left) {
			curBall2TargetX = UnityEngine.Random.Range(leftMax, curBall1TargetX - curBall2Radius);
		} else {
			curBall2TargetX = UnityEngine.Random.Range(curBall1TargetX + curBall2Radius, rightMax);
		}
	}
	
	/// <summary>
	/// Every clip change goes through here so curState tracks the last clip played.
	/// </summary>
	private void playAnim(string stateName) {
		curState = stateName;
        anim.Play(stateName);
	}

	/// <summary>
	/// Zeroes every clip's speed. resumeAnim restores them from animSpeed.
	/// </summary>
	public void pauseAnim() {
		for(int i = animStateNames.Length - 1; i >= 0; --i) {
			anim[animStateNames[i]].speed = 0;
		}
	}
	
	public void resumeAnim() {
		for(int i = animStateNames.Length - 1; i >= 0; --i) {
			anim[animStateNames[i]].speed = animSpeed[i];
		}
	}
	
	private void showTalk() {
		Transform trans = null;
		bool leftState = false;
		// Looks up the LeftTalk or RightTalk child with even odds and plays the OtherProp sound.
		if(UnityEngine.Random.Range(0f, 1f) < 0.5f) {
			leftState = true;
			trans = this.trans.Find("LeftTalk");
		} else {
			leftState = false;
			trans = this.trans.Find("RightTalk");
		}
		if(bossType == BOSS_TYPE.BigMouth) {
			AudioPlayer.instance.playSound((int)Global.GameSound.OtherProp);
		} else {
			AudioPlayer.instance.playSound((int)Global.GameSound.OtherProp);
		}
	}
}
