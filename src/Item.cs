/*
 * Drives every pooled track item (obstacles, pickups, switches and gates, bosses) through one
 * component whose behaviour branches on type. Awake caches the transform, collider and animation
 * and disables the component; reset then places the item and rebuilds its per-type state each time
 * it is taken from the pool. checkHit is polled with the camera's z and moves the item, tests its
 * cached bounds against the car's collider and returns true once the item is finished, while
 * OnCollisionEnter handles physical contact with bullets, missiles and the car. hurt and
 * updateState share blood, hurtTime and hurtState to flash hurtParts red. The static player,
 * carHeight and sceneHalfW are shared by all items; carHeight and sceneHalfW are filled once, on
 * the first reset that finds them still negative.
 */
using UnityEngine;

/// <summary>
/// Each ITEM_TYPE gets its own cases in reset and checkHit, so adding a type means adding branches
/// in both places.
/// </summary>
public class Item : MonoBehaviour {

    /// <summary>
    /// Types with no case of their own in checkHit fall into its default branch, which only plays a
    /// crash motion once one has been armed.
    /// </summary>
    public enum ITEM_TYPE
    {
        SUGAR,//糖果
        OBSTACLE,//障碍
        BOX,//纸箱
        TNT_BOX,//TNT纸箱
        OREO,//奥利奥饼干
        BIG_COOKIE,//大风车
        BIG_MOUTH,//大嘴
        RUN_MAN,//跑步机
        JUMP_MAN,//跳跃的小人
        FLY_MAN,//飞行的小人
        BILLIARDS,//台球
        CHANGE_AREO,//奥利奥骨架
        CHANGE_SMALL,//小车骨架
        CHANGE_BOTTLE,
        SMALL_OBSTACLE,//小障碍
        FORK,//叉子
        BOTTLE,//瓶子
        FENCE,//围栏
        TOMATO,//番茄怪物
        BALLOON,//气球
        BANANA,//香蕉皮
        SCENE_TURN_TRIGGER,//场景切换触发器
        HELP_TRIGGER,//帮助触发器
        MAGNET,//磁铁旱
        ORNA,//橄榄
        SPEED,//加速器
        LETTER,//爱心
        GATE,//门
        SWITCH,//开关
        GYRO,//陀螺
        PENCIL,//铅笔
        RUN_BALL,//吸铁石滚轮
        BOSS1,//boss1
        BOSS2,//boss2
        BOSS3,//boss3
        TIP_ARROW,//提示箭头
        COIN,
        GUM,
        SNOW_BALL,
        SNOW_MAN,
        RAND_TOOL,
        BATTERY,//电池,
    }

    public ITEM_TYPE type;
    /// <summary>
    /// Read only by OnCollisionEnter, which copies it into addScore; under flash state every type
    /// except BOX and TNT_BOX has that copy set to 0.
    /// </summary>
    public int score;
    /// <summary>
    /// When true, a physical collision with an object named "Car" in OnCollisionEnter counts as the
    /// car crashing into this item.
    /// </summary>
    public bool isBlock;
    private Transform trans;
    /// <summary>
    /// SUGAR only: set once the sugar has reached the car and its shrink tween has started, after
    /// which each checkHit just pins it 5 units behind the car in z until the tween's callback
    /// recycles it.
    /// </summary>
    private bool scaled;
    [HideInInspector]
    public Bounds bounds;
    [HideInInspector]
    public Animation defAnim;
    /// <summary>
    /// Renderers whose tint turns red while hurt. An item with an empty array ignores bullets
    /// entirely.
    /// </summary>
    public Transform[] hurtParts;
    
    /// <summary>
    /// Lateral step per checkHit for GYRO, whose sign flips when it crosses ±sceneHalfW. reset
    /// randomizes it for FLY_MAN, RUN_MAN and GYRO.
    /// </summary>
    private float moveX = 0.2f;
    /// <summary>
    /// Child local positions and angles for BOX, TNT_BOX and FLY_MAN, captured on the first reset
    /// and written back on every later reset.
    /// </summary>
    private Vector3[] partsOriginPos;
    private Vector3[] partsOriginAngle;
    /// <summary>
    /// Per-child scatter offsets filled lazily by initPartsDir; reset sets it to null so they are
    /// rebuilt for the next life.
    /// </summary>
    private Vector3[] partsDir;
    private Vector3[] partsAngle;
    /// <summary>
    /// Per-life latch whose meaning depends on type: collected for pickups, struck by the car for
    /// obstacles, fight started for bosses.
    /// </summary>
    private bool hitted;
    /// <summary>
    /// One counter with several uses: seconds spent in crash motion (removal after 1.5), seconds of
    /// magnet pull (sugar snaps after 0.3, coin and rand tool are collected after 0.5), and seconds
    /// of sugar flight.
    /// </summary>
    private float crashTime;
    /// <summary>
    /// Speed toward -z; reset turns it into moveSpeed.
    /// </summary>
    private float moveZRatio;
    /// <summary>
    /// FENCE only: bounds of the Left, Mid and Right children, taken at reset after positioning.
    /// </summary>
    private Bounds leftBounds;
    private Bounds midBounds;
    private Bounds rightBounds;
    private bool hurtState;
    private float hurtTime;
    public float initBlood = 100f;
    private float blood;
    /// <summary>
    /// Child named "Body" that BILLIARDS, RUN_BALL and SNOW_BALL spin in local space while the root
    /// translates.
    /// </summary>
    private Transform rotateBody;
    [HideInInspector]
    public bool canMove = true;
    private Vector3 randDir = Vector3.zero;
    private Vector3 randAngle = Vector3.zero;
    /// <summary>
    /// Collider used for every overlap test and turned off on death or flash; refCollider replaces
    /// the object's own collider when assigned.
    /// </summary>
    private Collider defCollider;
    private bool canOpenGate;
    /// <summary>
    /// World-space translation applied once per checkHit, equal to VECTOR_BACK scaled by
    /// moveZRatio.
    /// </summary>
    private Vector3 moveSpeed;
    private Vector3 rotateSpeed;
    /// <summary>
    /// FORK and PENCIL: set once the car comes within triggerDis along z, which starts their
    /// animation.
    /// </summary>
    private bool triggered;
    /// <summary>
    /// Set only by checkCrashDir, and only under snowball state; while true, each checkHit adds
    /// crashDir and crashAngle to the item.
    /// </summary>
    private bool crashState;
    private Vector3 crashDir;
    private Vector3 crashAngle;
    /// <summary>
    /// A SWITCH adds it to Game.instance.switchItemsId and a GATE opens when it finds its own id
    /// there; LETTER passes it to addLetter.
    /// </summary>
    public int id;
    public Collider refCollider;
    public Animation refAnimation;
    /// <summary>
    /// Passed to player.flashCar when the car hits this item outside snowball and flash state.
    /// </summary>
    public int lossLife = -1;
    public float triggerDis = 150f;
    public bool isWood = true;
    /// <summary>
    /// FORK only: makes the drop sound play once per life.
    /// </summary>
    private bool droped;

    /// <summary>
    /// Shared by all items; a negative value means not yet computed. The first reset sets it to
    /// Game.sceneHalfW - 1, and GYRO bounces off that limit.
    /// </summary>
    private static float sceneHalfW = -1f;
    private static Vector3 shakePos = new Vector3(1f, 1f, 1f);

    /// <summary>
    /// Resolves the collider and animation once per object; reset repeats none of this, so
    /// refCollider and refAnimation have to be assigned before Awake runs.
    /// </summary>
    void Awake()
    {
        trans = transform;
        defCollider = collider;
        if (refCollider != null)
        {
            defCollider = refCollider;
        }
        crashTime = 0f;
        if (defCollider != null)
        {
            // Bounds are stored in world space, so reset recomputes them after moving the item.
            bounds = defCollider.bounds;
        }
        defAnim = animation;
        if (refAnimation != null)
        {
            defAnim = refAnimation;
        }
        // The component ends up disabled; reset disables it again on each reuse.
        this.enabled = false;
    }

    /// <summary>
    /// Dispatches on the name of the colliding transform. Bosses return at once, so bullets,
    /// missiles and the car never affect them here.
    /// </summary>
    void OnCollisionEnter(Collision info)
    {
        if (type == ITEM_TYPE.BOSS1 || type == ITEM_TYPE.BOSS2 || type == ITEM_TYPE.BOSS3)
        {
            return;
        }
        string name = info.transform.name;
        if (name.Equals("Bullet"))
        {
            // Zeroing the velocities keeps the bullet impact from pushing the item, so only the
            // damage applies.
            if (hurtParts.Length > 0)
            {
                if (rigidbody != null)
                {
                    rigidbody.velocity = Vector3.zero;
                    rigidbody.angularVelocity = Vector3.zero;
                }
                hurt(Bullet.damage);

            }
            // Every bullet contact ends here, so a bullet never reaches the car-crash path below.
            return;
        }
        if (name.Equals("Missile"))
        {
            // A missile destroys any non-boss item in one hit: bomb effect at the item, recycle,
            // then notify the missile. There is no return, but the isBlock branch below only
            // reacts to "Car".
            EffectItem effect = (EffectItem)Game.instance.getItem("BombEffect");
            effect.reset(trans.position);
            Game.instance.recycleItem(this);
            Missile mis = info.transform.GetComponent<Missile>();
            mis.hitObj();
        }
        else if (type == ITEM_TYPE.BILLIARDS && name.Equals("Body"))
        {//小球和道具要发出子弹的振动声
            if (!LocalDB.soundOff)
            {
                AudioPlayer.instance.playSound((int)Global.GameSound.BilliardsDown);
            }
        }
        if (isBlock)
        {
            // Physical crash into a blocking item. With snowball state active, checkCrashDir arms
            // the knock-away motion that checkHit then plays for 1.5 s.
            if (name.Equals("Car"))
            {
                hitted = true;
                checkCrashDir();

                int addScore = score;
                // In flash state the collider is turned off so the car passes through, and every
                // type except BOX and TNT_BOX has addScore set to 0.
                if (PlayerCar.flashState)
                {
                    if (defCollider != null)
                    {
                        defCollider.enabled = false;
                    }
                    if (type != ITEM_TYPE.BOX && type != ITEM_TYPE.TNT_BOX)
                    {
                        addScore = 0;
                    }
                    if (addScore < 0)
                    {
                        addScore = 0;
                    }
                }
                else
                {
                    // Snowball state protects the car: only the hurt sound plays, with no shake
                    // and no life loss.
                    if (PlayerCar.snowBallState)
                    {
                        if (!LocalDB.soundOff) {
                            AudioPlayer.instance.playSound((int)Global.GameSound.PlayerHurt);
                        }
                    }
                    else
                    {
                        // Normal crash: 2x camera shake for 0.2 s, and the car loses lossLife
                        // through flashCar.
                        Game.instance.shakeCam(Global.VECTOR_ONE * 2f, 0.2f);
                        player.flashCar(lossLife);
                        if (!LocalDB.soundOff && type == ITEM_TYPE.BATTERY){
                            AudioPlayer.instance.playSound((int)Global.GameSound.Battery);
                        }
                    }
                }
                return;
            }
        }
    }

    static float carHeight = -1f;

    static PlayerCar player = null;
    /// <summary>
    /// Polled with the camera's z; true means the item is done. Checks run in a fixed order: fell
    /// below the track, hurt-tint timer, behind the camera, then the per-type branch. Movement is
    /// applied as fixed steps per call, while timers add Time.fixedDeltaTime, so one call is
    /// assumed per physics step.
    /// </summary>
    public bool checkHit(float camZ)
    {
        // Fall test: with a bounds height of 4, the item counts as done once its y drops below -4.
        // ORNA is exempt.
        if (type != ITEM_TYPE.ORNA)
        {
            if (trans.position.y < -bounds.size.y)
            {
                return true;
            }
        }
        // The red hurt tint only times out through these calls, so it stays on if checkHit stops
        // being called.
        if (hurtState)
        {
            updateState();
        }
        // Refreshes the shared static every call, because reset only sets it when carHeight has
        // not yet been computed.
        player = PlayerCar.instance;
        // Anything whose z is behind the camera is finished, except bosses, which are never
        // removed by this test.
        if (trans.position.z < camZ)
        {
            switch (type)
            {
                case ITEM_TYPE.BOSS1:
                case ITEM_TYPE.BOSS2:
                case ITEM_TYPE.BOSS3:
                    return  false;
                default:
                    return true;
            }
        }
        Vector3 pos = Global.VECTOR_ZERO, angle = Global.VECTOR_ZERO;
        float delta = Time.fixedDeltaTime;
        switch (type)
        {
            case ITEM_TYPE.SUGAR://糖
                // Collected sugar flies to a point carHeight above the car, then shrinks and is
                // recycled by the tween callback. This branch therefore never returns true itself.
                if (hitted)
                {
                    pos = player.trans.position;
                    Vector3 posCur = trans.position;
                    if (scaled)
                    {
                        posCur.z = pos.z - 5f;
                        posCur.x = pos.x;
                        trans.position = posCur;
                        return false;
                    }
                    else
                    {
                        // When the car is above y 90, the target y becomes carHeight itself
                        // instead of an offset from the car's height.
                        pos.y += carHeight;
                        if (pos.y > 90f)
                        {
                            pos.y = carHeight;
                        }
                        // Closes 20% of the gap each call; a 10-unit gap becomes 8, then 6.4.
                        // After 0.3 s of flight the item snaps straight onto the target.
                        trans.position = Vector3.Lerp(posCur, pos, 0.2f);
                        if (crashTime >= 0.3f)
                        {
                            trans.position = pos;
                        }
                        // Within 0.2 below the target the ring is counted once; scaled then routes
                        // later calls to the pinning branch above.
                        if (pos.y - trans.position.y < 0.2f)
                        {
                            scaled = true;
                            if (!LocalDB.soundOff)
                            {
                                AudioPlayer.instance.playSound((int)Global.GameSound.Ring);
                            }
                            GameUI.instance.addRing(1);
                            player.showEatEffect();
                            trans.scaleTo(0.2f, Global.VECTOR_ONE * 0.001f, false).setOnCompleteHandler((c) => { Game.instance.recycleItem(this, false); });
                        }
                        crashTime += delta;
                    }
                }
                else
                {
                    pos = player.trans.position;
                    // Magnet or flash pulls uncollected sugar within 40 units in z at 9% per call,
                    // snapping after 0.3 s of pull. In bottle state the target is raised 3 and
                    // pushed 5 forward.
                    if (PlayerCar.magnetState || PlayerCar.flashState)
                    {
                        if (Mathf.Abs(trans.position.z - pos.z) < 40f)
                        {
                            if (pos.y > 90f)
                            {
                                pos.y = carHeight;
                            }
                            else if (PlayerCar.bottleState)
                            {
                                pos.y += 3f;
                                pos.z += 5f;
                            }
                            trans.position = Vector3.Lerp(trans.position, pos, 0.09f);
                            if (crashTime > 0.3f)
                            {
                                trans.position = pos;
                            }
                            bounds = defCollider.bounds;
                            crashTime += delta;
                        }
                    }
                    // Spins 2 degrees around y per call.
                    angle = trans.eulerAngles;
                    angle.y += 2f;
                    trans.eulerAngles = angle;
                    // Contact only sets hitted; the flight starts on the next call.
                    if (bounds.Intersects(player.trans.collider.bounds))
                    {
                        hitted = true;
                    }
                   
                }
                break;
            case ITEM_TYPE.BILLIARDS:
                // Once hit, the item plays its crash motion if one was armed, otherwise it just
                // waits; after 1.5 s the car's rigidbody is reset and the item is finished.
                if (hitted)
                {
                    if (crashTime > 1.5f)
                    {
                        player.resetRigid();
                        return true;
                    }
                    else if (crashState)
                    {
                        trans.position += crashDir;
                        trans.eulerAngles += crashAngle;
                    }
                    crashTime += delta;
                }
                else if (canMove)
                {
                    trans.Translate(moveSpeed, Space.World);
                    rotateBody.Rotate(rotateSpeed, Space.Self);
                }
                break;
            case ITEM_TYPE.FORK://叉子
                if (hitted)
                {
                    if (crashTime > 1.5f)
                    {
                        player.resetRigid();
                        return true;
                    }
                    else if (crashState)
                    {
                        trans.position += crashDir;
                        trans.eulerAngles += crashAngle;
                    }
                    crashTime += delta;
                }
                else if (triggered)
                {
                    defAnim[defAnim.clip.name].speed = 0.3f;
                    defAnim.Play();
                    if (!droped)
                    {
                        if (defAnim[defAnim.clip.name].normalizedTime > 0.95f)
                        {
                            droped = true;
                            if (!LocalDB.soundOff)
                            {
                                AudioPlayer.instance.playSound((int)Global.GameSound.ForkDown);
                            }
                        }
                    }
                    // The overlap test is skipped while the car is dying or flashing, so those
                    // states pass through harmlessly.
                    if (!PlayerCar.dying && !PlayerCar.flashState)
                    {
                        bounds = defCollider.bounds;
                        if (bounds.Intersects(player.trans.collider.bounds))
                        {
                            hitted = true;
                            if (PlayerCar.snowBallState)
                            {
                                checkCrashDir();
                                if (!LocalDB.soundOff)
                                {
                                    AudioPlayer.instance.playSound((int)Global.GameSound.PlayerHurt);
                                }
                            }
                            else
                            {
                                Game.instance.shakeCam(Global.VECTOR_ONE * 2f, 0.2f);
                                player.flashCar(lossLife);
                            }
                        }
                    }
                }
                else
                {
                    // Waits until the car is within triggerDis along z, then stops the reversed
                    // clip that reset started.
                    if (Mathf.Abs(player.trans.position.z - trans.position.z) < this.triggerDis)
                    {
                        triggered = true;
                        defAnim.Stop();
                    }
                }
                break;
            case ITEM_TYPE.SPEED:
                // One-shot boost using the cached bounds. It never returns true, so the item stays
                // until it falls behind the camera.
                if (!hitted)
                {
                    if (bounds.Intersects(player.trans.collider.bounds))
                    {
                        hitted = true;
                        player.eatSpeed();
                    }
                }
                break;
            case ITEM_TYPE.LETTER:
                if (!hitted)
                {
                    // Magnet attraction toward the car applies only if either equipped skill is
                    // SuperMagnet.
                    if (PlayerCar.magnetState || PlayerCar.flashState)
                    {
                        if (PlayerCar.firstSkillId == (int)Global.CarSkill.SuperMagnet || PlayerCar.secondSkillId == (int)Global.CarSkill.SuperMagnet)
                        {
                            pos = player.trans.position;
                            if (Mathf.Abs(trans.position.z - pos.z) < 40f)
                            {
                                // Counts seconds of pull, but unlike COIN and RAND_TOOL this
                                // branch never reads the counter.
                                crashTime += delta;
                                trans.position = Vector3.Lerp(trans.position, pos, 0.1f);
                            }
                        }
                    }
                    bounds = defCollider.bounds;
                    if (bounds.Intersects(player.trans.collider.bounds))
                    {
                        hitted = true;
                        if (!LocalDB.soundOff)
                        {
                            AudioPlayer.instance.playSound((int)Global.GameSound.OtherProp);
                        }
                        GameUI.instance.addLetter(id);
                        player.showEatEffect();
                        // Collecting a letter finishes the item at once.
                        return true;
                    }
                }
                break;
            case ITEM_TYPE.GATE:
                if (hitted)
                {
                    if (crashTime > 1.5f)
                    {
                        player.resetRigid();
                        return true;
                    }
                    else if (crashState)
                    {
                        trans.position += crashDir;
                        trans.eulerAngles += crashAngle;
                    }
                    crashTime += delta;
                }
                else
                {
                    // Same hit handling as FORK, but with no trigger distance: the gate is solid
                    // from the start.
                    if (!PlayerCar.dying && !PlayerCar.flashState)
                    {
                        bounds = defCollider.bounds;
                        if (bounds.Intersects(player.trans.collider.bounds))
                        {
                            hitted = true;
                            if (PlayerCar.snowBallState)
                            {
                                checkCrashDir();
                                if (!LocalDB.soundOff)
                                {
                                    AudioPlayer.instance.playSound((int)Global.GameSound.PlayerHurt);
                                }
                            }
                            else
                            {
                                Game.instance.shakeCam(Global.VECTOR_ONE * 2f, 0.2f);
                                player.flashCar(lossLife);
                            }
                        }
                    }
                    // An opened gate keeps calling Play every step at speed 1.
                    if (canOpenGate)
                    {
                        defAnim[defAnim.clip.name].speed = 1f;
                        defAnim.Play();
                    }
                    else
                    {
                        // Scans the shared switch ids from the end. The first match opens the gate
                        // and plays the wood or door sound once, since canOpenGate then skips this
                        // scan.
                        for (int i = Game.instance.switchItemsId.Count - 1; i >= 0; i--)
                        {
                            if (Game.instance.switchItemsId[i] == this.id)
                            {
                                canOpenGate = true;
                                defAnim.Stop();
                                if (!LocalDB.soundOff){
                                    if (isWood)
                                    {
                                        AudioPlayer.instance.playSound((int)Global.GameSound.GateOpen);
                                    }
                                    else
                                    {
                                        AudioPlayer.instance.playSound((int)Global.GameSound.DoorOpen);
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
                break;
            case ITEM_TYPE.SWITCH:
                // Stepping on a switch records its id for every gate with the same id; those gates
                // open on their next checkHit.
                if (!hitted)
                {
                    if (bounds.Intersects(player.trans.collider.bounds))
                    {
                        if (!LocalDB.soundOff)
                        {
                            AudioPlayer.instance.playSound((int)Global.GameSound.Switch);
                        }
                        hitted = true;
                        Game.instance.switchItemsId.Add(this.id);
                        return true;
                    }
                }
                break;
            case ITEM_TYPE.GYRO://陀螺
                // GYRO uses crashState rather than hitted to leave its weaving, so after an
                // unarmed hit it keeps moving.
                if (crashState)
                {
                    if (crashTime > 1.5f)
                    {
                        player.resetRigid();
                        return true;
                    }
                    else 
                    {
                        trans.position += crashDir;
                        trans.eulerAngles += crashAngle;
                    }
                    crashTime += delta;
                }
                else
                {
                    trans.Translate(moveSpeed, Space.World);
                    pos = trans.position;
                    // Reflects at the scene edge: with sceneHalfW 9, x 9.1 and moveX 0.2, the step
                    // becomes -0.2 and x goes to 8.9.
                    if (pos.x > sceneHalfW || pos.x < -sceneHalfW)
                    {
                        moveX = -moveX;
                    }
                    pos.x += moveX;
                    trans.position = pos;
                    if (!hitted && !PlayerCar.dying && !PlayerCar.flashState)
                    {
                        bounds = defCollider.bounds;
                        if (bounds.Intersects(player.trans.collider.bounds))
                        {
                            hitted = true;
                            if (PlayerCar.snowBallState)
                            {
                                checkCrashDir();
                                if (!LocalDB.soundOff)
                                {
                                    AudioPlayer.instance.playSound((int)Global.GameSound.PlayerHurt);
                                }
                            }
                            else
                            {
                                Game.instance.shakeCam(Global.VECTOR_ONE * 2f, 0.2f);
                                player.flashCar(lossLife);
                            }
                        }
                    }
                }
                break;
            case ITEM_TYPE.PENCIL://铅笔
                if (hitted)
                {
                    if (crashTime > 1.5f)
                    {
                        player.resetRigid();
                        return true;
                    }
                    else if (crashState)
                    {
                        trans.position += crashDir;
                        trans.eulerAngles += crashAngle;
                    }
                    crashTime += delta;
                }
                else if (triggered)
                {
                    defAnim[defAnim.clip.name].speed = 1f;
                    defAnim.Play();
                    if (!PlayerCar.dying && !PlayerCar.flashState)
                    {
                        bounds = defCollider.bounds;
                        if (bounds.Intersects(player.trans.collider.bounds))
                        {
                            hitted = true;
                            if (PlayerCar.snowBallState)
                            {
                                checkCrashDir();
                                if (!LocalDB.soundOff)
                                {
                                    AudioPlayer.instance.playSound((int)Global.GameSound.PlayerHurt);
                                }
                            }
                            else
                            {
                                Game.instance.shakeCam(Global.VECTOR_ONE * 2f, 0.2f);
                                player.flashCar(lossLife);
                            }
                        }
                    }
                }
                else
                {
                    // Triggering also plays the pencil sound once, since triggered then blocks
                    // this branch.
                    if (Mathf.Abs(player.trans.position.z - trans.position.z) < this.triggerDis)
                    {
                        triggered = true;
                        defAnim.Stop();
                        if (!LocalDB.soundOff)
                        {
                            AudioPlayer.instance.playSound((int)Global.GameSound.Pencil);
                        }
                    }
                }
                break;
            case ITEM_TYPE.RUN_BALL:
                if (crashState)
                {
                    if (crashTime > 1.5f)
                    {
                        player.resetRigid();
                        return true;
                    }
                    else
                    {
                        trans.position += crashDir;
                        trans.eulerAngles += crashAngle;
                    }
                    crashTime += delta;
                }
                else
                {
                    // Moves like BILLIARDS but spins its body around local y, and uses crashState
                    // instead of hitted to stop moving.
                    rotateBody.Rotate(rotateSpeed, Space.Self);
                    trans.Translate(moveSpeed, Space.World);
                    if (!PlayerCar.dying && !PlayerCar.flashState)
                    {
                        bounds = defCollider.bounds;
                        if (bounds.Intersects(player.trans.collider.bounds))
                        {
                            hitted = true;
                            if (PlayerCar.snowBallState)
                            {
                                checkCrashDir();
                                if (!LocalDB.soundOff)
                                {
                                    AudioPlayer.instance.playSound((int)Global.GameSound.PlayerHurt);
                                }
                            }
                            else
                            {
                                Game.instance.shakeCam(Global.VECTOR_ONE * 2f, 0.2f);
                                player.flashCar(lossLife);
                            }
                        }
                    }
                }
                break;
            case ITEM_TYPE.BOSS1:
            case ITEM_TYPE.BOSS2:
            case ITEM_TYPE.BOSS3:
                if (!hitted)
                {
                    // A boss starts its fight when the car comes within MEET_BOSS_DIS along z. hitted
                    // makes sure meetBoss runs only once.
                    if (Mathf.Abs(trans.position.z - player.trans.position.z) < Global.MEET_BOSS_DIS)
                    {
                        hitted = true;
                        // Hands the boss component to the car. reset disabled that component, and
                        // hitted keeps this from repeating.
                        player.meetBoss(trans.GetComponent<BossItem>());
                    }
                }
                break;
            case ITEM_TYPE.COIN:
                if (!hitted)
                {
                    // Pull happens only in magnet or flash state, and only when either equipped
                    // skill is SuperMagnet.
                    if (PlayerCar.magnetState || PlayerCar.flashState)
                    {
                        if (PlayerCar.firstSkillId == (int)Global.CarSkill.SuperMagnet || PlayerCar.secondSkillId == (int)Global.CarSkill.SuperMagnet)
                        {
                            pos = player.trans.position;
                            if (Mathf.Abs(trans.position.z - pos.z) < 40f)
                            {
                                crashTime += delta;
                                trans.position = Vector3.Lerp(trans.position, pos, 0.1f);
                            }
                        }
                    }
                    angle = trans.eulerAngles;
                    angle.y += 2f;
                    trans.eulerAngles = angle;
                    bounds = defCollider.bounds;
                    // Collection deactivates the object as well as returning true; reset
                    // reactivates it on reuse.
                    if (bounds.Intersects(player.trans.collider.bounds))
                    {
                        hitted = true;
                        if (!LocalDB.soundOff)
                        {
                            AudioPlayer.instance.playSound((int)Global.GameSound.Coin);
                        }
                        GameUI.instance.addCoin(1);
                        player.showEatEffect();
                        gameObject.SetActive(false);
                        return true;
                    }
                    // After 0.5 s of pull the coin counts as collected even without touching the
                    // car.
                    if (crashTime > 0.5f)
                    {
                        if (!LocalDB.soundOff)
                        {
                            AudioPlayer.instance.playSound((int)Global.GameSound.Coin);
                        }
                        hitted = true;
                        GameUI.instance.addCoin(1);
                        player.showEatEffect();
                        gameObject.SetActive(false);
                        return true;
                    }
                }
                break;
            case ITEM_TYPE.GUM:
                // Uses the cached bounds, so the gum has to be overlapped where it stood at its
                // last refresh.
                if (!hitted)
                {
                    if (bounds.Intersects(player.trans.collider.bounds))
                    {
                        if (!LocalDB.soundOff)
                        {
                            AudioPlayer.instance.playSound((int)Global.GameSound.Gum);
                        }
                        hitted = true;
                        GameUI.instance.showGum(trans.position);
                        return true;
                    }
                }
                break;                
            case ITEM_TYPE.SNOW_BALL:
                // Rolls toward -z with its body spinning around local x until hit. It has no
                // overlap test here, so hitted comes from OnCollisionEnter or hurt.
                if (hitted)
                {
                    if (crashTime > 1.5f)
                    {
                        player.resetRigid();
                        return true;
                    }
                    else if (crashState)
                    {
                        trans.position += crashDir;
                        trans.eulerAngles += crashAngle;
                    }
                    crashTime += delta;
                }
                else
                {
                    rotateBody.Rotate(rotateSpeed, Space.Self);
                    trans.Translate(moveSpeed, Space.World);
                }
                break;
            case ITEM_TYPE.SNOW_MAN:
                // Spinning pickup that switches the car into snowball state.
                if (!hitted)
                {
                    angle = trans.eulerAngles;
                    angle.y += 2f;
                    trans.eulerAngles = angle;
                    bounds = defCollider.bounds;
                    if (bounds.Intersects(player.trans.collider.bounds))
                    {
                        if (!LocalDB.soundOff)
                        {
                            AudioPlayer.instance.playSound((int)Global.GameSound.OtherProp);
                        }
                        hitted = true;
                        player.changeSnowBall();
                        player.showEatEffect();
                        return true;
                    }
                }
                break;
            case ITEM_TYPE.RAND_TOOL:
                if (!hitted)
                {
                    angle = trans.eulerAngles;
                    angle.y += 2f;
                    trans.eulerAngles = angle;
                    if (PlayerCar.magnetState || PlayerCar.flashState)
                    {
                        if (PlayerCar.firstSkillId == (int)Global.CarSkill.SuperMagnet || PlayerCar.secondSkillId == (int)Global.CarSkill.SuperMagnet)
                        {
                            pos = player.trans.position;
                            if (Mathf.Abs(trans.position.z - pos.z) < 40f)
                            {
                                crashTime += delta;
                                trans.position = Vector3.Lerp(trans.position, pos, 0.1f);
                            }
                        }
                    }
                    bounds = defCollider.bounds;
                    if (bounds.Intersects(player.trans.collider.bounds))
                    {
                        if (!LocalDB.soundOff)
                        {
                            AudioPlayer.instance.playSound((int)Global.GameSound.OtherProp);
                        }
                        hitted = true;
                        GameUI.instance.showRandTool();
                        player.showEatEffect();
                        player.showBoxEffect();
                        return true;
                    }
                    // After 0.5 s of magnet pulling the tool is collected even without touching the car.
                    if (crashTime > 0.5f)
                    {
                        if (!LocalDB.soundOff)
                        {
                            AudioPlayer.instance.playSound((int)Global.GameSound.OtherProp);
                        }
                        hitted = true;
                        GameUI.instance.showRandTool();
                        player.showEatEffect();
                        player.showBoxEffect();
                        return true;
                    }
                }
                break;
            default:
                // Only reacts once checkCrashDir has armed crashState; these items are otherwise
                // removed by the fall or camera test.
                if (crashState)
                {
                    if (crashTime > 1.5f)
                    {
                        player.resetRigid();
                        return true;
                    }
                    else
                    {
                        trans.position += crashDir;
                        trans.eulerAngles += crashAngle;
                    }
                    crashTime += delta;
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// Reuses a pooled item. The nine floats are position, Euler angles and local scale in x, y, z
    /// order. All per-life flags are cleared, shared statics are filled on first use, and the
    /// type-specific setup runs before moveSpeed and the collider bounds are recomputed from the
    /// new placement.
    /// </summary>
    public void reset(int id, float triDis, float pX, float pY, float pZ, float aX, float aY, float aZ, float sX, float sY, float sZ)
    {
        enabled = false;
        this.id = id;
        triggerDis = triDis;
        Vector3 information = Vector3.zero;
        information.x = pX;
        information.y = pY;
        information.z = pZ;
        trans.position = information;
        information.x = aX;
        information.y = aY;
        information.z = aZ;
        trans.eulerAngles = information;
        information.x = sX;
        information.y = sY;
        information.z = sZ;
        trans.localScale = information;
        droped = false;
        crashAngle = Global.VECTOR_ZERO;
        crashDir = Global.VECTOR_ZERO;
        crashState = false;
        triggered = false;
        canOpenGate = false;
        canMove = true;
        hitted = false;
        scaled = false;
        partsDir = null;//初始化添加数据
        trans = transform;//初始化添加数据
        // Reactivation undoes the SetActive(false) that collected coins apply to themselves.
        gameObject.SetActive(true);
        // Kinematic bodies are left alone; a dynamic one has its velocities cleared so the
        // previous life's motion does not carry over.
        if (rigidbody != null && !rigidbody.isKinematic)
        {
            rigidbody.velocity = Vector3.zero;
            rigidbody.angularVelocity = Vector3.zero;
        }
        crashTime = 0f;
        // Computed once for all items from the car's BoxCollider height plus 1.5; a collider
        // height of 2 gives 3.5. It stays negative until a reset runs with PlayerCar.instance set.
        if (carHeight < 0f)
        {
            player = PlayerCar.instance;
            if (player != null)
            {
                Vector3 playCarScale = ((BoxCollider)player.collider).size;
                carHeight = playCarScale.y + 1.5f;
            }
        }
        if (sceneHalfW < 0f)
        {
            sceneHalfW = Game.sceneHalfW - 1f;
        }
        hurtState = false;//初始化添加
        hurtTime = 0f;//初始化添加
        blood = initBlood;//初始化添加
        // Clears any red tint left from a hurt flash in the previous life.
        if (hurtParts.Length > 0)
        {
            for (int i = hurtParts.Length - 1; i >= 0; i--)
            {
                hurtParts[i].renderer.material.SetColor("_TintColor", Color.white);
            }
        }
        switch (type)
        {
            case ITEM_TYPE.SUGAR://糖果
                trans.localScale = Vector3.one;
                break;
            // Random speed, and a 70% chance (a roll above 0.3) of moving toward -x. It then jumps
            // into the BOX case to snapshot or restore its children.
            case ITEM_TYPE.FLY_MAN://飞行的小人
                moveZRatio = Random.Range(0.3f, 0.8f);
                moveX = Random.Range(0.08f, 0.2f);
                if (Random.Range(0f, 1f) > 0.3f)
                {
                    moveX = -moveX;
                }
                goto case ITEM_TYPE.BOX;
            case ITEM_TYPE.BOX://纸箱子
            case ITEM_TYPE.TNT_BOX:
                Transform tf = null;
                // Restoring by index assumes the item has the same child count as when the first
                // snapshot was taken.
                if (partsOriginPos == null)
                {
                    partsOriginPos = new Vector3[trans.childCount];
                    partsOriginAngle = new Vector3[trans.childCount];
                    for (int i = trans.childCount - 1; i >= 0; i--)
                    {
                        tf = trans.GetChild(i);
                        partsOriginPos[i] = tf.localPosition;
                        partsOriginAngle[i] = tf.localEulerAngles;
                    }
                }
                else
                {
                    for (int i = trans.childCount - 1; i >= 0; i--)
                    {
                        tf = trans.GetChild(i);
                        tf.localEulerAngles = partsOriginAngle[i];
                        tf.localPosition = partsOriginPos[i];
                    }
                }

                break;
            case ITEM_TYPE.RUN_MAN://跑步的小人
                moveX = Random.Range(0.08f, 0.25f);
                moveZRatio = Random.Range(0.3f, 0.8f);
                if (Random.Range(0f, 1f) > 0.3f)
                {
                    moveX = -moveX;
                }
                break;
            case ITEM_TYPE.FENCE:
                // Bounds are taken after the item has been positioned, so they match this life's
                // placement.
                leftBounds = trans.Find("Left").collider.bounds;
                midBounds = trans.Find("Mid").collider.bounds;
                rightBounds = trans.Find("Right").collider.bounds;
                break;
            case ITEM_TYPE.FORK:
                // A negative speed plays the clip backwards, here 10 times fast. The item is also
                // added to Game.instance.hasAnimItems; GATE and PENCIL do the same.
                defAnim[defAnim.clip.name].speed = -10f;
                defAnim.Play();
                Game.instance.hasAnimItems.Add(this);
                break;
            case ITEM_TYPE.BILLIARDS:
                rotateBody = trans.Find("Body");
                moveZRatio = Random.Range(0.5f, 1f);
                // Spins the body around local z at 7 degrees per step, and rolls toward -z with a
                // ratio between 0.5 and 1.
                rotateSpeed = Global.VECTOR_BACK * 7f;
                break;
            case ITEM_TYPE.JUMP_MAN:
                // Random jump vector, with spin four times that vector.
                randDir.x = Random.Range(-0.5f, 0.5f);
                randDir.y = Random.Range(0.1f, 0.3f);
                randDir.z = Random.Range(0.8f, 1.5f);
                randAngle = randDir * 4f;
                break;
            case ITEM_TYPE.OREO:
                this.rotateBody = trans.Find("Body");
                this.moveZRatio = Random.Range(0.3f, 0.8f);
                this.rotateSpeed = Global.VECTOR_LEFT * 10f;
                break;
            case ITEM_TYPE.BIG_MOUTH:
                moveZRatio = Random.Range(0.3f, 0.8f);
                break;
            case ITEM_TYPE.BIG_COOKIE:
                break;
            case ITEM_TYPE.GATE:
                defAnim[defAnim.clip.name].speed = -10f;
                defAnim.Play();
                Game.instance.hasAnimItems.Add(this);
                break;
            case ITEM_TYPE.GYRO:
                moveZRatio = Random.Range(0.5f, 1f);
                moveX = Random.Range(0.08f, 0.25f);
                if (Random.Range(0f, 1f) > 0.3f)
                {
                    moveX = -moveX;
                }
                break;
            case ITEM_TYPE.PENCIL:
                defAnim[defAnim.clip.name].speed = -10f;
                defAnim.Play();
                Game.instance.hasAnimItems.Add(this);
                break;
            case ITEM_TYPE.RUN_BALL:
                rotateBody = trans.Find("Body");
                moveZRatio = Random.Range(0.5f, 1f);
                rotateSpeed = Global.VECTOR_UP * 10f;
                break;
            case ITEM_TYPE.BOSS1:
            case ITEM_TYPE.BOSS2:
            case ITEM_TYPE.BOSS3:
                moveZRatio = Random.Range(0.3f, 0.6f);
                // The boss logic stays off until the car meets the boss in checkHit.
                trans.GetComponent<BossItem>().enabled = false;
                break;
            case ITEM_TYPE.SNOW_BALL:
                rotateBody = trans.Find("Body");
                moveZRatio = Random.Range(0.3f, 0.8f);
                rotateSpeed = Global.VECTOR_RIGHT * 7f;
                break;
        }
        // Types not handled above keep whatever moveZRatio the instance already held, which is 0
        // on a new instance, so such items stay still.
        moveSpeed = Global.VECTOR_BACK * moveZRatio;
        if (defCollider != null)
        {
            // Turns the collider back on after a flash pass or death switched it off, and re-reads
            // the bounds at the new position.
            defCollider.enabled = true;
            bounds = defCollider.bounds;
        }
    }

    /// <summary>
    /// Builds the per-child scatter only when partsDir is null, so it runs once per life. With
    /// PlayerCar.moveSpeed 100, hitCar gives z between 0.1 and 0.5 (between -0.5 and -0.1
    /// otherwise), x within ±0.3, and spin ten times the offset.
    /// </summary>
    private void initPartsDir(bool hitCar = true)
    {
        if (partsDir == null)
        {
            partsDir = new Vector3[trans.childCount];
            partsAngle = new Vector3[partsDir.Length];
            Vector3 h = Vector3.zero;
            float minZ = 0f;
            float maxZ = 0f;
            if (hitCar)
            {
                minZ = PlayerCar.moveSpeed * 0.001f;
                maxZ = PlayerCar.moveSpeed * 0.005f;
            }
            else
            {
                minZ = -PlayerCar.moveSpeed * 0.005f;
                maxZ = -PlayerCar.moveSpeed * 0.001f;
            }
            for (int i = partsDir.Length - 1; i >= 0; i--)
            {
                h.x = Random.Range(-0.3f, 0.3f);
                h.z = Random.Range(minZ, maxZ);
                partsDir[i] = h;
                partsAngle[i] = h * 10f;
            }
        }
    }

    /// <summary>
    /// Subtracts damage from blood; with initBlood 100 and damage 30, the fourth hit kills. Death
    /// disables the collider and recycles the item, passing a different argument while a boss fight
    /// is on. A survived hit restarts the 0.07 s red tint.
    /// </summary>
    public void hurt(float damage)
    {
        blood -= damage;
        if (blood <= 0f)
        {
            hitted = true;
            if (!LocalDB.soundOff)
            {
                AudioPlayer.instance.playSound((int)Global.GameSound.ObstacleDie);
            }

            // Balloons die without the bomb effect.
            if (type != ITEM_TYPE.BALLOON)
            {
                EffectItem effect = (EffectItem)Game.instance.getItem("BombEffect");
                effect.reset(trans.position);
            }
            if (defCollider != null)
            {
                defCollider.enabled = false;
            }
            if (PlayerCar.fightingBoss)
            {
                Game.instance.recycleItem(this);
            }
            else
            {
                Game.instance.recycleItem(this, false);
            }
        }
        else
        {
            if (!LocalDB.soundOff)
            {
                AudioPlayer.instance.playSound((int)Global.GameSound.ObstacleHurt);
            }
            // Each hit restarts the timer, so continuous fire keeps the tint on. An already red
            // item skips re-tinting.
            hurtTime = 0f;
            if (hurtState)
            {
                return;
            }
            for (int i = hurtParts.Length - 1; i >= 0; i--)
            {
                hurtParts[i].renderer.material.SetColor("_TintColor", Color.red);
            }
            hurtState = true;
        }
    }

    /// <summary>
    /// Clears the tint once more than 0.07 s has built up. With fixedDeltaTime 0.02 the timer
    /// reaches 0.08 after four calls, and the fifth call clears it.
    /// </summary>
    private void updateState()
    {
        if (hurtTime > 0.07f)
        {
            hurtState = false;
            for (int i = hurtParts.Length - 1; i >= 0; i--)
            {
                hurtParts[i].renderer.material.SetColor("_TintColor", Color.white);
            }
        }
        else
        {
            hurtTime += Time.fixedDeltaTime;
        }
    }

    /// <summary>
    /// Arms the knock-away motion only under snowball state; otherwise nothing changes and hit
    /// branches just wait out their 1.5 s. crashTime restarts so the 1.5 s runs from this hit.
    /// </summary>
    private void checkCrashDir()
    {
        if (PlayerCar.snowBallState)
        {
            crashTime = 0f;
            crashState = true;
            crashAngle.x = Random.Range(-2f, 2f);
            crashAngle.y = Random.Range(-2f, 2f);
            crashAngle.z = Random.Range(-2f, 2f);
            // The push moves away from the car sideways (0.5 to 1.5 per step), slightly up and
            // toward +z. An item left of the car goes to -x, and one at equal x goes to +x.
            crashDir.x = Random.Range(0.5f, 1.5f);
            crashDir.y = Random.Range(0.1f, 0.5f);
            crashDir.z = Random.Range(0.1f, 0.5f);
            if (trans.position.x < player.trans.position.x)
            {
                crashDir.x *= -1f;
            }
        }
    }
    /// <summary>
    /// For callers that move the item outside reset, so that checkHit's overlap tests use the new
    /// position.
    /// </summary>
    public void resetBounds()
    {
        if (defCollider != null)
        {
            bounds = defCollider.bounds;
        }
    }
}
