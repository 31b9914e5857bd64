/*
 * Drives one football player in a 3D match: it loads tuning and looks, moves, animates, tackles
 * and knocks other players over, shoots or passes the ball, and plays end-of-match poses. Awake
 * fetches child objects and base tuning from PlayAccount. Start resets position data, sets up the
 * Animator, subscribes to game events and hides effects, then applies RoleConfig and calls the
 * virtual Init. Each state method stores RoleState, lets RoleStateFun set the speed and movement
 * flags, then starts a clip. The per-step methods (StartMove, HitFlyFun, RoleTackleFun,
 * RoleWinRunFun) advance by a fixed amount per call, not by elapsed time. Teammate and opponent
 * lists are copied once from RoleManager and cached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoleBase : MonoBehaviour
{
    public Animator CurrectAnimator;            //动画组件
    public GameObject AllCapParent;             //帽子
    public GameObject RayPoint;                 //射线脚底检测点
    public GameObject Ring;                     //箭头
    public RoleConfig RoleConfig;
    #region 基础数据
    //角色类型
    public AiRoleType RoleType = AiRoleType.Attack;
    //角色状态
    public RoleStateType RoleState;
    /// <summary>
    /// Starts true so nothing moves before RunGameFun; EndGameFun also returns early while this is
    /// set.
    /// </summary>
    public bool IsPause = true;                     //是否暂停
    public int RoleGroup = 0;               //球队
    public bool IsCanMove = false;                  //是否可以移动
    #endregion
    #region 角色移动
    //移动放下
    public Vector3 MoveDir = Vector3.zero;
    //移动速度
    public float MoveSpeed = 0.05f;                 //角色当前移动速度
    //旋转速度
    public float RotateSpeed = 0.05f;               //当前角色旋转速度
    //角色移动方向更新延迟
    public int MoveDirDelay = 12;         //角色移动方向更新延迟
    /// <summary>
    /// HitFlyFun and RoleTackleFun set this to MoveDirDelay / 5, which is integer division, so the
    /// default 12 gives 2, not 2.4.
    /// </summary>
    public float MoveDirTiming = 0f;                //角色移动方向更新计时器
    #endregion
    //移动动画曲线控制
    #region 加速状态
    public float Acceleration = 0.0f;               // 加速度系数  0 - 1
    /// <summary>
    /// Awake overwrites this with PlayAccount's PlayerSpeed, and InitRoleConfig scales it by
    /// RoleSpeed; the medium and fast speeds are built as multiples of it.
    /// </summary>
    public float SlowMoveSpeed = 0.09f;             //角色慢速移动方式、
    public float MediumMoveSpeed = 0.1f;            //角色中速移动方式
    public float FastMoveSpeed = 0.14f;             //角色快速度移动方式
    public float RoleSpeed = 0.05f;                 //角色当前速度
    //射门速度影响距离
    public float Shooting = 1f;                     //射门速度 控制射出后尽头的距离
    public float RoleAcceleration = 0.01f;          //角色加速度
    /// <summary>
    /// Multiplied by MoveSpeed in SpeedAndPowerProduct, which ColliderJupde compares between two
    /// players.
    /// </summary>
    public float Rolepower = 1f;                    //角色力量  影响防守
    public float RoleBody = 1f;                     //角色身体对抗(pk)
    #endregion

    #region 碰撞检测
    public GameObject FootPoint;             //角色脚底检测点
    public GameObject BallFollowPoint;          //球吸附点
    public BallController BallSprite3D;          //吸附在角色身上的球
    public GameObject GoalSprite3D;         //球门
    public GameObject OpponentGoalSprite3D;         //球门
    #endregion

    #region 起始点
    //角色起始位置
    public Vector3 RoleStartPoint = Vector3.zero;            //角色起始位置
    //角色跑位目标点
    public Vector3 RoleMoveArmPoint = Vector3.zero;         //角色移动到那个点   ps：射击情况下会设置这个点
    #endregion

    #region 射门参数
    public float RunDistance = 0f;
    public float RunHalfDistance = 0f;

    #endregion
    #region 传球参数
    public float PassBallDistance = 10f;             //认识人的距离
    #endregion

    #region 击飞相关
    protected float HitFlyGravity;
    /// <summary>
    /// Hit-fly tuning: HitFlySpeed is the sideways step per HitFlyFun call, and HitFlyStartY is the
    /// height held during the knockback.
    /// </summary>
    protected float HitFlyDefGravity = 2f;
    protected float HitFlySpeed = 0.02f;
    protected float HitFlyStartY;
    protected bool IsHitFly = false;
    /// <summary>
    /// Two players closer than this count as touching in ColliderJupde.
    /// </summary>
    public float collidersDistance = 1f;
    #endregion

    #region 铲球
    /// <summary>
    /// Awake overwrites it from PlayAccount; it multiplies the tackle slide speed and is also the
    /// force passed to GiveUPBall when a ball is knocked loose.
    /// </summary>
    public float TackleSpeedMF = 3;
    public float TackleTime = 0f;
    /// <summary>
    /// RoleTackleFun counts TackleTime down from this by 1 per call, so with 24 the tackle ends on
    /// the 25th call, the first one where the value drops below zero.
    /// </summary>
    public float TackleDelay = 24f;
    /// <summary>
    /// PassBallJupde uses half of this as its danger radius, 3.5 by default.
    /// </summary>
    public float TackleDistance = 7f;
    protected float TackleShakeDelay = 12f;
    public float TackInterval;
    public float TackIntervalDelay = 5;
    #endregion

    #region 传球
    /// <summary>
    /// ShootEvent divides this by SlowMoveSpeed, so the shot scales with this speed relative to the
    /// player's base speed.
    /// </summary>
    protected float ShootSpeed;
    protected float ShootShakeDelay = 12f;
    protected float DribbleShakeDelay = 12f;
    /// <summary>
    /// One-shot guard: PassBallJupde clears it the first time it finds a nearby opponent, so every
    /// later call returns false until something sets it again.
    /// </summary>
    public bool IsPassBallJupde = true;

    #region 队友
    /// <summary>
    /// Built on first access and never rebuilt, so changes to RoleManager's lists or to RoleGroup
    /// after that first read are not reflected.
    /// </summary>
    private List<GameObject> TeammateObjectList;            //队友
    public List<GameObject> GetTeammateObjectList
    {
        get
        {
            // Group 0 gathers RoleManager's teammate list plus the controlled player; any other
            // group takes RoleManager's opponent list.
            if (TeammateObjectList == null)
            {
                TeammateObjectList = new List<GameObject>();
                if (RoleGroup == 0)
                {
                    List<GameObject> list = RoleManager.getMe().TeammateSprite3D;
                    for (int i = 0; i < list.Count; i++)
                    {
                        TeammateObjectList.Add(list[i]);
                    }
                    TeammateObjectList.Add(RoleManager.getMe().PlayerSprite3D);
                }
                else
                {
                    List<GameObject> list = RoleManager.getMe().OpponentSprite3DList;
                    for (int i = 0; i < list.Count; i++)
                    {
                        TeammateObjectList.Add(list[i]);
                    }
                }
            }
            return TeammateObjectList;
        }
    }

    #endregion
    #region 对手
    /// <summary>
    /// Mirror of the teammate cache: group 0 sees RoleManager's opponent list as opponents, and
    /// other groups see the teammates plus the controlled player.
    /// </summary>
    private List<GameObject> OpponentSprite3DList;            //对手
    public List<GameObject> GetOpponentSprite3DList
    {
        get
        {
            if (OpponentSprite3DList == null)
            {
                OpponentSprite3DList = new List<GameObject>();
                if (RoleGroup != 0)
                {
                    List<GameObject> list = RoleManager.getMe().TeammateSprite3D;
                    for (int i = 0; i < list.Count; i++)
                    {
                        OpponentSprite3DList.Add(list[i]);
                    }
                    OpponentSprite3DList.Add(RoleManager.getMe().PlayerSprite3D);
                }
                else
                {
                    List<GameObject> list = RoleManager.getMe().OpponentSprite3DList;
                    for (int i = 0; i < list.Count; i++)
                    {
                        OpponentSprite3DList.Add(list[i]);
                    }
                }
            }
            return OpponentSprite3DList;
        }
    }
    #endregion
    #region 进攻队员
    /// <summary>
    /// Same grouping as the teammate cache, but keeps only Attack roles; for group 0 the controlled
    /// player is added whatever its type. Each listed object must carry a RoleBase, or GetComponent
    /// returns null and the check throws.
    /// </summary>
    private List<GameObject> AttackTeammateObjectList;
    public List<GameObject> GetAttackTeammateObjectList
    {
        get
        {
            if (AttackTeammateObjectList == null)
            {
                AttackTeammateObjectList = new List<GameObject>();
                if (RoleGroup == 0)
                {
                    List<GameObject> list = RoleManager.getMe().TeammateSprite3D;
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i].GetComponent<RoleBase>().RoleType == AiRoleType.Attack)
                        {
                            AttackTeammateObjectList.Add(list[i]);
                        }
                    }
                    AttackTeammateObjectList.Add(RoleManager.getMe().PlayerSprite3D);
                }
                else
                {
                    List<GameObject> list = RoleManager.getMe().OpponentSprite3DList;
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i].GetComponent<RoleBase>().RoleType == AiRoleType.Attack)
                        {
                            AttackTeammateObjectList.Add(list[i]);
                        }
                    }
                }
            }
            return AttackTeammateObjectList;
        }
    }
    #endregion



    #region 特效
    /// <summary>
    /// InitFX finds both effects under the "FX" child and hides them.
    /// </summary>
    protected GameObject JiaSuFx;               //加速特效
    protected GameObject YanFx;                 //炎特效
    #endregion

    #region 胜利动作
    /// <summary>
    /// RoleWinRunFun takes 0.01 off WinRunTiming per call, so 0.3 lasts about 30 calls.
    /// </summary>
    protected float WinRunDelay = 0.3f;     //胜利跑动
    protected float WinRunTiming = 0f;
    protected bool WinRunIsEnd = true;         //胜利跑动是否结束
    protected float ShakeTiming = 0;       //震动时间
    #endregion

    /// <summary>
    /// Holds the Animator speed from the moment of pausing so ContinueGameFun can put it back.
    /// </summary>
    private float GamePauseAnimatorSpeed;
   
    /// <summary>
    /// Each Find(...).gameObject throws if the child path is missing. Awake runs before Start, so
    /// SlowMoveSpeed already holds the PlayAccount value when InitRoleConfig scales it.
    /// </summary>
    private void Awake()
    {
        AllCapParent = transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 Head/Bip001 HeadNub/Cap").gameObject;
        RayPoint = transform.Find("RayPoint").gameObject;

        Ring = transform.Find("Ring").gameObject;

        SlowMoveSpeed = PlayAccount.getMe().PlayerSpeed;            
        RoleAcceleration = PlayAccount.getMe().RoleAcceleration;
        TackleSpeedMF = PlayAccount.getMe().TackleSpeedMF;
    }

    private void Start()
    {
        
        IsCanMove = false;
        // Uses the same "RayPoint" child as RayPoint.
        FootPoint = transform.Find("RayPoint").gameObject;
        BallFollowPoint = transform.Find("Ball").gameObject;

        MoveDir = Vector3.zero;
        // Start height is kept: every move below pins y to RoleStartPoint.y.
        RoleStartPoint = transform.position;
        RoleMoveArmPoint = transform.position;

        // InitAniamtor enters Idle, whose RoleStateFun calls ShowJiaSuFX and ShowYanFX before
        // InitFX has found the effects; their null checks make this order work.
        InitAniamtor();
        AddEvent();
        InitFX();



        // Without a config the default speeds and look stay as set in Awake.
        if (this.RoleConfig != null)
        {
            InitRoleConfig(this.RoleConfig);
        }

        // Subclass hook, called last so every reference and stat is already in place.
        Init();
    }

    public virtual void Init()
    {
        //直接对应config即可
    }
    /// <summary>
    /// 读取角色配置文件，初始化行动加速
    /// </summary>
    /// <param name="config">角色配置</param>
    protected virtual void InitRoleConfig(RoleConfig config)
    {
        Ring.SetActive(false);
        //初始化角色  --读取配置文件
        NpcData npcConfig = ConfigManager.getMe().GetNpcInfoConfig(config.npcId);
        var role = config.skinID;
        var cap = config.HatId;
        //子弹时间的时候速度
        float BODY_TIME_MEDIUM_RUN_ = PlayAccount.getMe().medium_speed;
        float BODY_TIME_FAST_RUN_ = PlayAccount.getMe().high_speed;
        //随着配置文件的改变 速度可能会改变

        //球员速度  身体速度不变-慢动作的速度
        RoleSpeed = (100 + npcConfig.speed) / 100f;
        // Dex scales the per-call ramp: dex 50 turns 0.01 into 0.015, so Acceleration reaches 1 in
        // about 67 StartMove calls instead of 100.
        RoleAcceleration = RoleAcceleration * (100 + npcConfig.dex) / 100f;
        Rolepower = (100 + npcConfig.strength) / 100f;
        Shooting = (100 + npcConfig.shoot) / 100f;
        // Body is taken raw, not as a percent factor.
        RoleBody = npcConfig.body;

        SlowMoveSpeed *= RoleSpeed;
        MediumMoveSpeed = SlowMoveSpeed * BODY_TIME_MEDIUM_RUN_;
        FastMoveSpeed = SlowMoveSpeed * BODY_TIME_FAST_RUN_;

        //换皮肤
        SkinnedMeshRenderer skin = transform.Find("character").GetComponent<SkinnedMeshRenderer>();
        // The material comes from ResourcesManager, keyed by skinID.
        skin.material = ResourcesManager.getMe().GetRoleMaterialDic(role);
        // HatId is 1-based: HatId 3 shows child index 2 and hides the rest; 0 or any value past
        // the child count hides every hat.
        for (int i = 0; i < AllCapParent.transform.childCount; i++)
        {
            GameObject itemCap = AllCapParent.transform.GetChild(i).gameObject;
            if (i == cap - 1)
            {
                itemCap.SetActive(true);
            }
            else
            {
                itemCap.SetActive(false);
            }
        }
    }

    //   事件监听
    protected virtual void AddEvent()
    {
        // These handlers are removed again in RemoveEvent, called from OnDestroy; a handler added
        // here without a matching GameOff would stay subscribed after the object is destroyed.
        EventManager.GameOn(GameStatType.RunGame, RunGameFun);
        EventManager.GameOn(GameStatType.PauseGame, PauseGameFun);
        EventManager.GameOn(GameStatType.ContinueGame, ContinueGameFun);
        EventManager.GameOn(GameStatType.EndGame, EndGameFun);
    }
    protected virtual void RemoveEvent()
    {
        // Hides the ring and its arrow and ring1 parts before unsubscribing.
        Ring.SetActive(false);

        Ring.transform.Find("arrow").gameObject.SetActive(false);
        Ring.transform.Find("ring1").gameObject.SetActive(false);

        EventManager.GameOff(GameStatType.RunGame, RunGameFun);
        EventManager.GameOff(GameStatType.PauseGame, PauseGameFun);
        EventManager.GameOff(GameStatType.ContinueGame, ContinueGameFun);
        EventManager.GameOff(GameStatType.EndGame, EndGameFun);
    }
    /// <summary>开始游戏事件
    /// 
    /// </summary>
    protected virtual void RunGameFun(object obj = null)
    {
        IsPause = false;
        IsCanMove = true;
    }
    /// <summary>
    /// 暂停游戏
    /// </summary>
    protected virtual void PauseGameFun(object obj = null)
    {
        GamePauseAnimatorSpeed = Animator.speed;
        IsPause = true;
        IsCanMove = false;
    }
    /// <summary>
    /// 继续游戏
    /// </summary>
    protected virtual void ContinueGameFun(object obj = null)
    {
        IsPause = false;
        IsCanMove = true;
        Animator.speed = GamePauseAnimatorSpeed;
    }
    /// <summary>
    /// 结束游戏
    /// </summary>
    /// <param name="obj"></param>
    public void EndGameFun(object obj = null)
    {
        // A role that is already paused ignores the end, so EndGame before RunGame, a second
        // EndGame, or one during a win run (SetRoleWinRunFun sets IsPause) plays no pose.
        if (IsPause)
        {
            return;
        }
        IsPause = true;
        IsCanMove = false;
        // GameIsWin is read from group 0's side: group 0 wins when it is true, and every other
        // group wins when it is false.
        if (GameManager.getMe().GameIsWin)
        {
            if (RoleGroup == 0)
            {
                WinState();
            }
            else
            {
                FailState();
            }
        }
        else
        {
            if (RoleGroup == 0)
            {
                FailState();
            }
            else
            {
                WinState();
            }
        }
        // Stops RoleWinRunFun from moving the role any further.
        WinRunIsEnd = true;
    }
    #region 控制角色移动
    /// <summary>
    /// 开始移动
    /// </summary>
    protected virtual void StartMove()
    {

        // Each call adds RoleAcceleration and shows the speed effect until Acceleration reaches 1.
        // With RoleAcceleration 0.01 and no ball, about 100 calls lift the role from slow to
        // medium; Acceleration then resets to 0, and about 100 more calls reach fast.
        if (Acceleration < 1f)
        {
            Acceleration += RoleAcceleration;
            ShowJiaSuFX(true);
        }

        if (BallSprite3D == null)
        {
            if (Acceleration >= 1f)
            {
                if (MoveSpeed != FastMoveSpeed)
                {
                    if (MoveSpeed < MediumMoveSpeed)
                    {
                        // Going from slow to medium restarts the ramp, so reaching fast needs a
                        // second full build-up.
                        Acceleration = 0;
                        MoveSpeed = MediumMoveSpeed;
                    }
                    else if (MoveSpeed < FastMoveSpeed)
                    {
                        // At fast speed the speed effect gives way to the flame effect, and
                        // Acceleration stays at 1 so no further tier change fires.
                        Acceleration = 1;
                        MoveSpeed = FastMoveSpeed;
                        ShowJiaSuFX(false);
                        ShowYanFX(true);
                    }
                }
            }
        }
        else
        {
            // A ball carrier tops out at medium. If MoveSpeed is already above medium when the
            // ball is picked up, nothing here lowers it.
            if (Acceleration >= 1f)
            {
                if (MoveSpeed != MediumMoveSpeed)
                {
                    if (MoveSpeed < MediumMoveSpeed)
                    {
                        Acceleration = 1;
                        MoveSpeed = MediumMoveSpeed;
                        ShowJiaSuFX(false);
                    }
                }
            }
        }




        // Turns first, then steps along transform.forward rather than MoveDir, so the path curves
        // while the rotation catches up.
        RoleRotate();

        // A wall hit stops the forward step but not the turn or the collision check; only
        // RoleRayDetect here clears the flag.
        if (!RayDetectIsWall)
        {
            var t = transform.forward;
            Vector3 tempPos = transform.position + t * MoveSpeed;
            tempPos.y = RoleStartPoint.y;
            transform.position = tempPos;
        }

        // Runs after the step so contact is measured from the new position.
        ColliderJupde();
    }
    /// <summary>
    /// 角色移动位置
    /// </summary>
    protected virtual void RoleRotate()
    {
        // With no horizontal direction the facing stays unchanged.
        if (MoveDir.x == 0 && MoveDir.z == 0)
        {
            return;
        }
        CurrectRotate = Quaternion.LookRotation(MoveDir, new Vector3(0f, 1f, 0f));
        // MoveSpeed doubles as the lerp factor, so faster players turn faster: at 0.1 each call
        // covers 10% of the remaining angle.
        CurrectRotate = Quaternion.Lerp(transform.rotation, CurrectRotate, MoveSpeed);

        transform.rotation = CurrectRotate;
    }

    /// <summary>
    /// 角色位置移动
    /// </summary>
    protected virtual void RoleMovePos()
    {
        // Unlike StartMove, this steps straight along MoveDir whatever way the role is facing.
        Vector3 tempPos = transform.position + MoveDir * MoveSpeed;
        tempPos.y = RoleStartPoint.y;
        transform.position = tempPos;
    }

    /// <summary>
    /// 获取角色的移方向
    /// </summary>
    /// <param name="startPoint">初始点</param>
    /// <param name="armPoint">目的地</param>
    /// <param name="IsIgnoreY">是否旋略Y轴</param>
    /// <returns></returns>
    protected virtual Vector3 GetMoveDir(Vector3 startPoint, Vector3 armPoint, bool IsIgnoreY = true)
    {
        // With IsIgnoreY the result lies flat. Equal points give a zero vector, because Unity's
        // Normalize returns zero for near-zero input.
        Vector3 tempDir = armPoint - startPoint;
        if (IsIgnoreY)
        {
            tempDir.y = 0;
        }
        tempDir = Vector3.Normalize(tempDir);
        return tempDir;
    }

    /// <summary>
    /// Sidesteps away from a ball chaser ahead. A candidate must lie in front (dot above 0), within
    /// 3 units, and nearer the ball than the best found so far, which starts at this role's own
    /// distance. The role then moves MoveSpeed directly away from the chosen chaser.
    /// </summary>
    protected virtual void MoveAvoiJupe()
    {
        #region 队友避让
        float newSpeed = 3f;
        Vector3 ballPoint = RoleManager.getMe().BallSprite3D.transform.position;
        BallController tempBC = RoleManager.getMe().BallSprite3D.GetComponent<BallController>();

        Vector3 rolePoint = transform.position;
        GameObject TargetRoleObject = null;
        List<GameObject> roleList = RoleManager.getMe().ChaseBallSprite3DList;
        float disTemp = Vector3.Distance(rolePoint, ballPoint);
        for (int i = 0; i < roleList.Count; i++)
        {
            GameObject proprietor = roleList[i];
            // If this role owns the ball, the loop exits on its first pass with no target, so the
            // owner never sidesteps.
            if (tempBC.roleBase != null)
            {
                if (gameObject == tempBC.roleBase.gameObject)
                {
                    break;
                }
            }
            Vector3 moveDir = GetMoveDir(rolePoint, proprietor.transform.position);
            // When this role appears in the list, its direction to itself is zero and the dot is
            // 0, so it never becomes the target.
            float angle = ColliderAngleJupde(MoveDir, moveDir);
            if (angle > 0)
            {
                //是否正方向
                float tempDis = Vector3.Distance(proprietor.transform.position, ballPoint);
                float tempDis2 = Vector3.Distance(proprietor.transform.position, rolePoint);
                //判断是否比传球点的更近
                if (tempDis < disTemp && tempDis2 <= newSpeed)
                {
                    TargetRoleObject = roleList[i];
                    disTemp = tempDis;
                }
            }
        }

        if (TargetRoleObject != null)
        {
            Vector3 moveDir = GetMoveDir(TargetRoleObject.transform.position, rolePoint);
            Vector3 tempPos = transform.position + moveDir * MoveSpeed;
            tempPos.y = RoleStartPoint.y;
            transform.position = tempPos;
        }
        #endregion
    }

    /// <summary>
    /// 随机方向
    /// </summary>
    /// <returns></returns>
    protected virtual Vector3 RangeMoveDir()
    {
        // Each of x and z is picked from -2..2 on its own; (2,0,-1) normalizes to about (0.894, 0,
        // -0.447).
        int x = Random.Range(0, 2);
        int x1 = Random.Range(0, 3);
        if (x == 0)
        {
            x1 = -x1;
        }
        int y = Random.Range(0, 2);
        int y1 = Random.Range(0, 3);
        if (y == 0)
        {
            y1 = -y1;
        }

        Vector3 TData = new Vector3(x1, 0, y1);
        TData = Vector3.Normalize(TData);
        // Both picks are zero in 1 of 9 cases; the method then draws again by calling itself.
        if (Mathf.Abs(TData.x) == 0 && Mathf.Abs(TData.z) == 0)
        {
            return RangeMoveDir();
        }
        else
        {
            return TData;
        }
    }
    #endregion

    /// <summary>
    /// 预判移动方向
    /// </summary>
    /// <param name="currObject">当前对象</param>
    /// <param name="currObjectSpeed">当前对象速度</param>
    /// <param name="armObject">目标对象</param>
    /// <param name="armObjectMoveDir">目标对象移动方式</param>
    /// <param name="armObjectSpeed">目标对象速度</param>
    /// <returns>返回预判的拦截方向</returns>
    public Vector3 GetPrejudgeMoveDir(GameObject currObject, float currObjectSpeed, GameObject armObject, Vector3 armObjectMoveDir, float armObjectSpeed, float distance)
    {
        // Leads the target. The time to reach it is distance / currObjectSpeed; the target is
        // pushed forward by its direction * speed * that time, and the aim points at that spot.
        // Example: 10 apart at chaser speed 0.1 gives 100 steps; a target moving (1,0,0) at 0.05
        // is led 5 units along x.
        Vector3 PassPoint = armObject.transform.position;
        Vector3 currPoint = currObject.transform.position;
        float disTempFloat = Vector3.Distance(currPoint, PassPoint);
        float disTempFloatTime = disTempFloat / currObjectSpeed;
        PassPoint = new Vector3(PassPoint.x + armObjectMoveDir.x * armObjectSpeed * disTempFloatTime, 0f, PassPoint.z + armObjectMoveDir.z * armObjectSpeed * disTempFloatTime);

        Vector3 tempRation = Vector3.Normalize(PassPoint - currPoint);
        return tempRation;
    }

    #region 角色状态
    /// <summary>
    /// 角色丢球
    /// </summary>
    public void RoleDropBall()
    {
        BallSprite3D = null;
        // Starts the TackInterval countdown from TackIntervalDelay once the ball is lost.
        TackInterval = TackIntervalDelay;
    }
    /// <summary>
    /// 脚底射线
    /// </summary>
    public void RoleRayDetect()
    {
        RayDetectIsWall = false;
    }
    
    #region "动画"
    /// <summary>
    /// 初始化设置动作组件
    /// </summary>
    public void InitAniamtor()
    {
        Animator = this.GetComponent<Animator>();
        IdleState();
    }
    protected bool RayDetectIsWall = false;
    protected Quaternion CurrectRotate;
    protected Animator Animator;
    protected string CurrectAnimationName;
    /// <summary>
    /// A request for the clip already playing is ignored, including its speed, so re-entering a
    /// state each call does not restart its animation.
    /// </summary>
    protected virtual void RoleAnimation(string name, float spped = 1.0f)
    {
        if (Animator == null)
        {
            Debug.Log(gameObject.name + "没有Animaator");
            return;
        }
        if (CurrectAnimationName == name)
        {
            return;
        }
        Animator.Play(name);
        Animator.speed = spped;

        CurrectAnimationName = name;
    }
    #region 攻防守状态
    /// <summary>
    /// Every state method follows the same order: store RoleState, let RoleStateFun set speed and
    /// flags, then play the clip.
    /// </summary>
    protected virtual void IdleState()
    {
        RoleState = RoleStateType.Idle;
        RoleStateFun();
        RoleAnimation("Idle", 1f);
    }
    protected virtual void SmallRunState()
    {
        RoleState = RoleStateType.SmallRun;
        RoleStateFun();
        RoleAnimation("SmallRun", 1f);
    }
    protected virtual void RunState()
    {
        RoleState = RoleStateType.Run;
        RoleStateFun();
        RoleAnimation("Run", 1f);
    }
    protected virtual void TackleState()
    {
        RoleState = RoleStateType.Tackle;
        RoleStateFun();
        RoleAnimation("Tackle", 1f);
    }
    protected virtual void TackleUpState()
    {
        RoleState = RoleStateType.TackleUp;
        RoleStateFun();
        RoleAnimation("TackleUp", 1f);
    }
    protected virtual void FallState()
    {
        RoleState = RoleStateType.Fall;
        RoleStateFun();
        RoleAnimation("Fall", 1f);
    }
    protected virtual void SmallRunWaveState()
    {
        RoleState = RoleStateType.SmallRunWave;
        RoleStateFun();
        RoleAnimation("SmallRunWave", 1f);
    }
    protected virtual void RunWaveState()
    {
        RoleState = RoleStateType.RunWave;
        RoleStateFun();
        RoleAnimation("RunWave", 1f);
    }
    //进攻射门

    protected virtual void ShootState()
    {
        RoleState = RoleStateType.Shoot;
        RoleStateFun();
        RoleAnimation("Shoot", 2f);
    }
    protected virtual void WinState()
    {
        RoleState = RoleStateType.Win;
        RoleStateFun();
        RoleAnimation("Win", 1f);
    }
    protected virtual void WinRunStat()
    {
        RoleState = RoleStateType.WinRun;
        RoleStateFun();
        RoleAnimation("WinRun", 1.2f);
    }
    protected virtual void FailState()
    {
        RoleState = RoleStateType.Fail;
        RoleStateFun();
        RoleAnimation("Fail", 1f);
    }
    #endregion

    #region 状态管理
    public virtual void RoleStateFun()
    {
        // Standing and action states reset MoveSpeed to SlowMoveSpeed, clear Acceleration, block
        // movement and hide both effects. Running states only allow movement and keep the current
        // speed, so a tackle slides at SlowMoveSpeed * TackleSpeedMF (0.09 * 3 = 0.27 per call by
        // default).
        switch (RoleState)
        {
            case RoleStateType.Idle:
            case RoleStateType.Tackle:
            case RoleStateType.Fall:
            case RoleStateType.Shoot:
            case RoleStateType.Win:
            case RoleStateType.WinRun:
            case RoleStateType.Fail:
                MoveSpeed = SlowMoveSpeed;
                Acceleration = 0;
                IsCanMove = false;
                ShowJiaSuFX(false);
                ShowYanFX(false);
                break;
            case RoleStateType.SmallRun:
            case RoleStateType.Run:
            case RoleStateType.SmallRunWave:
            case RoleStateType.RunWave:
            case RoleStateType.TackleUp:
                IsCanMove = true;
                break;
        }
    }
    #endregion
    /// <summary>
    /// 动作撞门点
    /// </summary>
    public void ShootEvent()
    {
        // Releases the ball along MoveDir with strength Shooting * (ShootSpeed / SlowMoveSpeed):
        // with shoot 20 and ShootSpeed equal to SlowMoveSpeed that is 1.2. Clearing BallSprite3D
        // makes a repeat call do nothing.
        if (BallSprite3D != null)
        {
            BallSprite3D.RoleShoot(this, MoveDir, Shooting * (ShootSpeed / SlowMoveSpeed));
            BallSprite3D = null;
        }
    }
    /// <summary>
    /// 射门结束
    /// </summary>
    public void ShootEndEvent()
    {
        IdleState();
    }
    /// <summary>
    /// 启动射门
    /// </summary>
    /// <returns></returns>
    IEnumerator IEShootEndEvent()
    {
        yield return new WaitForSeconds(3f);

    }
    /// <summary>
    /// 角色倒地结束
    /// </summary>
    public void FallEndEvent()
    {
        SoundManager.getMe().PlayTackleDown();
        IdleState();
    }
    /// <summary>
    /// 角色铲球后起身
    /// </summary>
    public void TackleUpEvent()
    {
        IdleState();
    }
    /// <summary>
    /// 启动击飞方法
    /// </summary>
    /// <param name="moveDir"></param>
    public void StartHitFlyFun(Vector3 moveDir)
    {
        // A player already in Fall cannot be knocked again until FallEndEvent returns it to Idle.
        if (RoleState == RoleStateType.Fall)
        {
            return;
        }
        FallState();

        // The current height is stored so HitFlyFun can hold it throughout the knockback.
        HitFlyStartY = transform.position.y;
        IsHitFly = true;
        MoveDir = moveDir;

        SoundManager.getMe().PlayTackleUp();
    }
    /// <summary>
    /// 击飞中
    /// </summary>
    public void HitFlyFun()
    {
        // Slides HitFlySpeed per call along the hit direction at the stored height, for as long as
        // the state stays Fall.
        if (RoleState != RoleStateType.Fall)
            return;



        if (!RayDetectIsWall)
        {
            Vector3 tempPos = transform.position;
            tempPos = new Vector3(tempPos.x + MoveDir.x * HitFlySpeed, HitFlyStartY, tempPos.z + MoveDir.z * HitFlySpeed);
            transform.position = tempPos;
        }
        MoveDirTiming = MoveDirDelay / 5;
    }

    #region 碰撞
    /// <summary>
    /// 碰撞撞判断
    /// </summary>
    public void ColliderJupde()
    {
        // Body contact only counts at full fast speed without the ball.
        if (MoveSpeed != FastMoveSpeed || BallSprite3D != null)
            return;

        Vector3 rolePoint = transform.position;
        for (int i = 0; i < GetOpponentSprite3DList.Count; i++)
        {
            GameObject proprietor = GetOpponentSprite3DList[i];
            if (proprietor == null)
            {
                continue;
            }
            RoleBase tempRoleBase = proprietor.GetComponent<RoleBase>();

            // Player and Goalkeeper types cannot be knocked over this way.
            if (tempRoleBase.RoleType == AiRoleType.Player || tempRoleBase.RoleType == AiRoleType.Goalkeeper)
            {
                continue;
            }
            #region 角色力量判断
            // Ties go to the mover: 0.14 * 1.2 = 0.168 against 0.1 * 1.5 = 0.15 knocks the other
            // player over, and a smaller product skips them.
            if (SpeedAndPowerProduct < tempRoleBase.SpeedAndPowerProduct)
            {
                continue;
            }
            #endregion


            // Fallen players and ball holders are skipped here, before the distance test.
            if (tempRoleBase.RoleState == RoleStateType.Fall || tempRoleBase.BallSprite3D != null)
            {
                continue;
            }
            if (Vector3.Distance(proprietor.transform.position, rolePoint) < collidersDistance)
            {
                #region 避让判断
                Vector3 otherDir = GetMoveDir(rolePoint, proprietor.transform.position);
                // A dot at or below 0 means the opponent is beside or behind the line of travel.
                if (ColliderAngleJupde(otherDir, MoveDir) <= 0)
                {
                    continue;
                }
                #endregion


                if (tempRoleBase.BallSprite3D != null)
                {
                    tempRoleBase.BallSprite3D = null;
                    BallController tempBLC = RoleManager.getMe().BallSprite3D.GetComponent<BallController>();
                    Vector3 TargerPassPoint = RoleManager.getMe().BallSprite3D.transform.position;
                    Vector3 TargerStartPoint = GetMoveDir(rolePoint, TargerPassPoint);
                    tempBLC.GiveUPBall(TargerStartPoint, TackleSpeedMF);
                }
                // The opponent is knocked along the line from this role to them.
                tempRoleBase.StartHitFlyFun(otherDir);

            }
        }
    }

    /// <summary>
    /// 判斷角度判斷碰撞傷害如角度差距
    /// </summary>
    /// <param name="dir1">攻方的位置</param>
    /// <param name="dir2">攻方的移动方向</param>
    /// <returns></returns>
    public float ColliderAngleJupde(Vector3 dir1, Vector3 dir2)
    {
        // Returns the cosine of the angle between the two directions: 1 for the same way, 0 for a
        // right angle, -1 for opposite. RoleTackleFun's 0.7 limit means within about 45 degrees. A
        // zero vector yields 0.
        dir1 = Vector3.Normalize(dir1);
        dir2 = Vector3.Normalize(dir2);
        float dots = Vector3.Dot(dir1, dir2);
        return dots;
    }
    #endregion
    #region 随机抢球
    /// <summary>
    /// 开始铲球
    /// </summary>
    public void StartTackle()
    {
        // No tackle while holding the ball or while already tackling; TackleState also resets
        // MoveSpeed to the slow speed the slide is based on.
        if (BallSprite3D)
        {
            return;
        }
        if (RoleState == RoleStateType.Tackle)
        {
            return;
        }
        TackleState();
        TackleTime = TackleDelay;
        Vector3 newPoint = transform.position + MoveDir;
        transform.LookAt(newPoint, new Vector3(0f, 1f, 0f));

        SoundManager.getMe().PlayTackle();
        // Only the controlled player's tackle triggers the shock feedback.
        if (RoleType == AiRoleType.Player)
        {
            SoundManager.getMe().shock();
        }
    }
    /// <summary>
    /// 铲球中
    /// </summary>
    public void RoleTackleFun()
    {
        // One slide step per call: moves MoveSpeed * TackleSpeedMF along MoveDir, counts
        // TackleTime down, and checks opponents for a hit.
        if (RoleState == RoleStateType.Tackle)
        {
            MoveDirTiming = MoveDirDelay / 5;
            Vector3 tempPos = transform.position;
            if (!RayDetectIsWall)
            {
                // tempPos is the point the contact test measures from; when a wall blocks the step
                // it stays at the old position.
                tempPos = transform.position + MoveDir * MoveSpeed * TackleSpeedMF;
                tempPos.y = RoleStartPoint.y;
                transform.position += MoveDir * MoveSpeed * TackleSpeedMF;
            }


            TackleTime -= 1.0f;
            // TackleUpState ends the tackle for later calls, but the hit check below still runs
            // during this call.
            if (TackleTime < 0)
            {
                TackleUpState();
            }
            Vector3 rolePoint = transform.position;
            for (int i = 0; i < GetOpponentSprite3DList.Count; i++)
            {
                if (GetOpponentSprite3DList[i] == null)
                {
                    continue;
                }
                Vector3 proprietorPoint = GetOpponentSprite3DList[i].transform.position;
                RoleBase Temp = GetOpponentSprite3DList[i].GetComponent<RoleBase>();

                if (Vector3.Distance(tempPos, proprietorPoint) < 1f)
                {
                    // Fallen or tackling players and members of this role's own group are never
                    // hit.
                    if (Temp.RoleState == RoleStateType.Fall || Temp.RoleState == RoleStateType.Tackle || Temp.RoleGroup == RoleGroup)
                        continue;
                    Vector3 otherDir = GetMoveDir(rolePoint, proprietorPoint);
                    // A hit needs the opponent within 1 unit and within about 45 degrees of
                    // MoveDir.
                    if (ColliderAngleJupde(otherDir, MoveDir) > 0.7)
                    {
                        // The victim loses the ball, which is sent away from the tackler at
                        // TackleSpeedMF force.
                        if (Temp.BallSprite3D != null)
                        {
                            Temp.BallSprite3D = null;
                            BallController tempBLC = RoleManager.getMe().BallSprite3D.GetComponent<BallController>();
                            Vector3 TargerPassPoint = tempBLC.transform.position;
                            Vector3 TargerStartPoint = GetMoveDir(rolePoint, TargerPassPoint);
                            tempBLC.GiveUPBall(TargerStartPoint, TackleSpeedMF);
                        }
                        otherDir = GetMoveDir(rolePoint, proprietorPoint);
                        Temp.StartHitFlyFun(otherDir);

                        if (RoleType == AiRoleType.Player)
                        {
                            // Counts a completed tackle toward the task only for the controlled
                            // player.
                            DataManager.getMe().SetTaskData(TaskType.完成n铲球, 1);
                        }

                    }
                }
            }
        }
    }
    #endregion

    #region 传球
    public bool PassBallJupde()
    {
        //判断附近的对手
        if (IsPassBallJupde)
        {
            // Half the tackle distance, 3.5 by default, is the radius in which a ball chaser from
            // another group makes this return true.
            float distance = TackleDistance / 2;
            List<GameObject> list = RoleManager.getMe().ChaseBallSprite3DList;
            for (int i = 0; i < list.Count; i++)
            {
                GameObject roleGameObject = list[i];
                RoleBase tempRoleBase = roleGameObject.GetComponent<RoleBase>();
                if (list[i] == gameObject)
                {
                    continue;
                }
                if (tempRoleBase.RoleGroup != RoleGroup)
                {
                    float tempDistance = Vector3.Distance(transform.position, roleGameObject.transform.position);
                    if (tempDistance < distance)
                    {
                        IsPassBallJupde = false;
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 开始传球
    /// </summary>
    public void StartPassBall()
    {
        // Needs the ball and no shot already in progress; this only turns the role and starts the
        // Shoot clip, and ShootEvent releases the ball later.
        if (BallSprite3D == null)
        {
            return;
        }

        if (RoleState == RoleStateType.Shoot)
        {
            return;
        }

        Vector3 newPoint = transform.position + MoveDir;
        transform.LookAt(newPoint, new Vector3(0f, 1f, 0f));
        ShootState();

        SoundManager.getMe().PlayShoot();
    }
    #endregion



    #endregion
    #endregion

    /// <summary>
    /// 速度 力量 乘积
    /// </summary>
    public float SpeedAndPowerProduct
    {
        get
        {
            // MoveSpeed changes between tiers, so the same player is stronger in contact when
            // running fast.
            return MoveSpeed * Rolepower;
        }
    }

    #region Construction
    /// <summary>
    /// 获取随机区间点
    /// </summary>
    /// <param name="point1"></param>
    /// <param name="point2"></param>
    /// <returns></returns>
    public Vector3 GetRangePoint(Vector3 point1, Vector3 point2)
    {

        // Picks x at random between the two x values, keeps point1's z and sets y to 0: (2,_,5)
        // and (8,_,1) give x in [2, 8] with z 5.
        float point1x = 0;
        float point2x = 0;
        if (point1.x > point2.x)
        {
            point1x = point1.x;
            point2x = point2.x;
        }
        else
        {
            point1x = point2.x;
            point2x = point1.x;
        }
        float x = Random.Range(point2x, point1x);
        return new Vector3(x, 0, point1.z);
    }


    #endregion

    #region 特效

    public void InitFX()
    {
        // Needs an "FX" child holding "jiasu" and "yan", or Find(...).gameObject throws.
        Transform fxTransform = transform.Find("FX");
        JiaSuFx = fxTransform.transform.Find("jiasu").gameObject;
        JiaSuFx.SetActive(false);
        YanFx = fxTransform.transform.Find("yan").gameObject;
        YanFx.SetActive(false);
    }
    /// <summary>
    /// 加速特效
    /// </summary>
    /// <param name="_bo"></param>
    public void ShowJiaSuFX(bool _bo)
    {
        if (JiaSuFx != null)
            JiaSuFx.SetActive(_bo);
    }

    public void ShowYanFX(bool _bo)
    {
        if (YanFx != null)
            YanFx.SetActive(_bo);
    }
    #endregion

    /// <summary>
    /// 设置角色的自动跑动事件
    /// </summary>
    public void SetRoleWinRunFun()
    {
        // Ignored if already in a win run or paused. It pauses normal play and aims MoveDir at
        // GoalSprite3D. WinRunStat then runs RoleStateFun, which resets MoveSpeed to
        // SlowMoveSpeed, so the run itself moves at slow speed.
        if (RoleState == RoleStateType.WinRun)
        {
            return;
        }
        if (IsPause)
        {
            return;
        }
        IsPause = true;
        IsCanMove = false;
        WinRunTiming = WinRunDelay;
        WinRunIsEnd = false;
        MoveDir = GetMoveDir(transform.position, GoalSprite3D.transform.position);
        MoveSpeed = FastMoveSpeed;
        StartCoroutine(IESetRoleWinRunFun());
        WinRunStat();
        RoleManager.getMe().ShowCaiDaiFX(gameObject);
    }

    /// <summary>
    /// 延迟展示
    /// </summary>
    /// <returns></returns>
    IEnumerator IESetRoleWinRunFun()
    {
        // Switches to Win three seconds (scaled time) after the win run starts.
        yield return new WaitForSeconds(3f);
        WinState();
    }

    protected virtual void ShowCaiDaiFX()
    {

    }

    /// <summary>
    /// 角色胜利跑动
    /// </summary>
    public void RoleWinRunFun()
    {
        // Moves along MoveDir and turns toward it each call until WinRunTiming drops below 0,
        // about 30 calls; the WinRun state itself lasts until the coroutine switches to Win.
        if (RoleState != RoleStateType.WinRun)
        {
            return;
        }
        if (WinRunIsEnd)
        {
            return;
        }
        
        RoleMovePos();
        RoleRotate();
        WinRunTiming -= 0.01f;
        if (WinRunTiming < 0)
        {
            WinRunIsEnd = true;
        }
    }
    #endregion

    #region 教学箭头
    //箭头展示

    /// <summary>
    /// 打开指箭
    /// </summary> 
    public void ShowRing(bool _bo)
    {
        if (Ring)
        {
            // The ring object is always switched on; _bo controls only its arrow and ring1
            // children.
            Ring.SetActive(true);
            Ring.transform.Find("arrow").gameObject.SetActive(_bo);
            Ring.transform.Find("ring1").gameObject.SetActive(_bo);
        }
    }

    public void CloseRing(bool _bo)
    {
        if (Ring)
        {
            Ring.SetActive(false);
        }
    }
    #endregion
    private void OnDestroy()
    {
        // Undoes the AddEvent subscriptions so the game events stop reaching a destroyed role.
        RemoveEvent();
    }
}
