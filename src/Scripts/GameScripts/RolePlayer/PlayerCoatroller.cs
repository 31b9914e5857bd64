/*
 * Drives the role the user controls with a mouse or touch. Init turns the account's attribute
 * levels and per-user bonuses into acceleration, power, shooting and three speed tiers, and shows
 * only the chosen hat. Each frame, Update reads the pointer. A drag measured from the press point
 * sets MoveDir and calls StartMove, which ramps Acceleration and raises MoveSpeed one tier at a
 * time. Releasing the pointer passes the held ball, or starts a tackle if no ball is held.
 * RoleStateFun and OnTriggerEnter change the same movement flags and ball ownership that these
 * steps read.
 */
using UnityEngine;

public class PlayerCoatroller : RoleBase
{
    //是否按住屏幕
	private bool IsOnTouch;
    //鼠标按下位置
	private Vector3 MouseEnterPos;
    //鼠标当前位置
	private Vector3 MouseCurrectPos;
    //鼠标滑动起始距离
	private float MouseMoveMinDistance = 5f;

	/// <summary>
	/// 初始化
	/// </summary>
    public override void Init()
	{
		SlowMoveSpeed = PlayAccount.getMe().PlayerSpeed;

		//角色分组0，双方基本参数数值配置
        RoleGroup = 0;
        RoleAcceleration = 0.3f;//加速度

		//基础参数属性
		int StrengthID = InitAttr(UserAttr.AttrStrength);//力量
		// The Dex bonus scales acceleration as a percentage: with DexID 15 and a user Dex of 5,
		// 0.3 * 120 / 100 gives 0.36 per moving frame.
		int DexID = InitAttr(UserAttr.AttrDex);//敏捷
		int ShootID = InitAttr(UserAttr.AttrShoot);//射击   
		RoleSpeed = InitAttr(UserAttr.AttrSpeed);//速度
        //额外特殊参数     (衣服 武器 配饰 伏羲兔子 女娲兔子 境界 命格 宗门）
        RoleAcceleration = RoleAcceleration * (100 + DexID + DataManager.Instance.Dex) / 100f;
		Rolepower = (100 + StrengthID + DataManager.Instance.Strength) / 100;
		Shooting = (100 + ShootID + DataManager.Instance.Shoot) / 100;


		//獸初始化默認參數
		float medium_speed = PlayAccount.getMe().medium_speed;//中速度倍率
        float high_speed = PlayAccount.getMe().high_speed;//高速度倍率
		// Worked example: base speed 10, RoleSpeed 20 and user Speed 10 give 10 * 130 / 100 = 13.
		// Medium and fast are then 13 times their multipliers, and movement starts at the slow
		// tier.
		SlowMoveSpeed = SlowMoveSpeed * (100f + RoleSpeed+DataManager.Instance.Speed) / 100f;
        MediumMoveSpeed = SlowMoveSpeed * medium_speed;
        FastMoveSpeed = SlowMoveSpeed * high_speed;
        MoveSpeed = SlowMoveSpeed;


		//角色类型
		GoalSprite3D = RoleManager.getMe().AGoal;
        RoleType = AiRoleType.Player;


        //参数初始化
        int currentSkinId = DataManager.Instance.GetShiYongSkin.UserHatID;
        // The hat id is mapped to an icon id, and child index iconId - 1 is the one shown. Icon 1
        // shows the first child; 0 or any value above childCount hides every hat.
        currentSkinId = ConfigManager.getMe().GetSkinIconID(currentSkinId);
        for (int i = 0; i < AllCapParent.transform.childCount; i++)
        {
            GameObject go = AllCapParent.transform.GetChild(i).gameObject;
            if (i == currentSkinId - 1)
            {
                go.SetActive(true);       
            }
            else
            {
				go.SetActive(false);	
            }
        }
        Ring.SetActive(true);     
    }

	/// <summary>
	/// Returns the table bonus for the account's level of one attribute. Level 0 returns 0 without
	/// looking up the config, and an unhandled type also returns 0.
	/// </summary>
	private int InitAttr(UserAttr _type)
	{
		int id = PlayAccount.getMe().GetUserAttr(_type);
        if (id == 0)
        {
			return 0;
        }

        switch (_type)
        {
		    case UserAttr.AttrStrength:
				//力量参数配置
				return ConfigManager.getMe().GetStrengthDataID(id).strength;   
		    case UserAttr.AttrDex:
				//敏捷参数配置
                return ConfigManager.getMe().GetDexDataID(id).dex;    
		    case UserAttr.AttrSpeed:
				//速度参数配置
                return ConfigManager.getMe().GetSpeedDataID(id).speed;
		    case UserAttr.AttrShoot:
				//射击参数配置
                return ConfigManager.getMe().GetShootDataID(id).shoot;    
		
		    default:
			    return 0;
        }
	}

	//玩家逻辑
    public override void RoleStateFun()
    {
        // Non-moving states put speed back to the slow tier and Acceleration to zero, so the next
        // run ramps up from the start. Running states only re-enable movement and the ring, and
        // keep the current speed.
        switch (RoleState)
        {
            case RoleStateType.Fall:
                ShowRing(false);
                CloseRing(false);
                MoveSpeed = SlowMoveSpeed;
                Acceleration = 0f;
                IsCanMove = false;
                ShowJiaSuFX(false);
                ShowYanFX(false);
                break;
            case RoleStateType.Idle:
            case RoleStateType.Tackle:
            case RoleStateType.Shoot:
            case RoleStateType.Win:
            case RoleStateType.WinRun:
            case RoleStateType.Fail:

                MoveSpeed = SlowMoveSpeed;
                Acceleration = 0f;
                IsCanMove = false;
                ShowJiaSuFX(false);
                ShowYanFX(false);
                ShowRing(false);
                break;
            case RoleStateType.SmallRun:
            case RoleStateType.Run:
            case RoleStateType.SmallRunWave:
            case RoleStateType.RunWave:
                IsCanMove = true;
                ShowRing(true);
                break;
        }
    }

    /// <summary>
    /// 触摸事件 上帧更新
    /// </summary>
    void Update()
    {
        #region 触摸事件
        // The press point stays as the fixed anchor, so later direction is measured from it and
        // not from the previous frame.
        if (Input.GetMouseButtonDown(0))
        {
            if (IsPause)
                return;
            MouseEnterPos = Input.mousePosition;
            IsOnTouch = true;
            IsCanMove = true;
        }

        if (Input.GetMouseButtonUp(0))
        {
            // When paused, the release is ignored, so IsOnTouch can stay true until the next
            // release that arrives unpaused.
            if (IsPause)
                return;
            IsOnTouch = false;
            IsCanMove = false;
            if (BallSprite3D != null)
            {
                // The pass leaves with the speed reached while dribbling.
                ShootSpeed = MoveSpeed;
                StartPassBall();
            }
            else
            {
                // This return also skips ShowRing(false) and every per-frame call below, for this
                // frame only.
                if (RoleState == RoleStateType.Tackle || RoleState == RoleStateType.Fall)
                {
                    return;
                }
                StartTackle();
            }
            ShowRing(false);
        }
        #endregion

        // Runs before the pause check, so the win run continues while paused.
        RoleWinRunFun();
        if (IsPause)
            return;
        RoleRayDetect();
        MoveFun();
        HitFlyFun();
        RoleTackleFun();
    }

	//角色待机状态重写
    protected override void IdleState()
    {
        IsCanMove = true;
        RoleState = RoleStateType.Idle;
        RoleAnimation("Idle", 1f);
    }

    /// <summary>
    /// 计算角色移动方向，以及角色移动状态
    /// </summary>
    void MoveFun()
    {
        if (!IsOnTouch)
            return;
        if (!IsCanMove)
            return;
        if (RoleState == RoleStateType.Tackle || RoleState == RoleStateType.Fall)
        {
            return;
        }


        MouseCurrectPos = Input.mousePosition;
        // A drag shorter than 5 pixels leaves MoveDir, state and speed untouched for this frame.
        if (Vector3.Distance(MouseEnterPos, MouseCurrectPos) >= MouseMoveMinDistance)
        {
            MoveDir = MouseCurrectPos - MouseEnterPos;
            MoveDir = Vector3.Normalize(MoveDir);
            // Screen x/y become world x/z on the ground plane: a drag of (30,40) normalizes to
            // (0.6,0.8) and becomes (0.6,0,0.8).
            MoveDir = new Vector3(MoveDir.x, 0, MoveDir.y);

            if (MoveSpeed < FastMoveSpeed)
            {
                SmallRunState();
            }
            else
            {
                RunState();
            }
            StartMove();
        }
    }

	/// <summary>
	/// 开始移动
	/// </summary>
	protected override void StartMove()
    {
        // With RoleAcceleration 0.3, Acceleration reaches 1.2 on the fourth call, which triggers a
        // tier change.
        ColliderJupde();
        if (Acceleration < 1f)
        {
            Acceleration += RoleAcceleration;
        }
        if (BallSprite3D == null)
        {
            //无球移动速度逻辑
            if (Acceleration >= 1f && MoveSpeed != FastMoveSpeed)
            {
                if (MoveSpeed < MediumMoveSpeed)
                {
                    // Acceleration is reset here, so a second ramp is needed before the jump from
                    // medium to fast. At fast it is held at 1.
                    Acceleration = 0;
                    MoveSpeed = MediumMoveSpeed;
                    ShowJiaSuFX(true);
                }
                else if (MoveSpeed < FastMoveSpeed)
                {
                    Acceleration = 1;
                    MoveSpeed = FastMoveSpeed;
                    ShowYanFX(true);
                }
            }
        }
        else
        {
            //有球时移动速度逻辑
            if (Acceleration >= 1f && MoveSpeed != MediumMoveSpeed)
            {
                // While dribbling, speed only rises to medium. A speed already above medium is not
                // lowered here.
                if (MoveSpeed < MediumMoveSpeed)
                {
                    Acceleration = 1;
                    MoveSpeed = MediumMoveSpeed;
                    ShowYanFX(true);
                }
            }

            // Counts down on each moving frame with the ball and rewinds to DribbleShakeDelay at
            // zero.
            ShakeTiming--;
            if (ShakeTiming <= 0)
            {
                ShakeTiming = DribbleShakeDelay;
            }
        }

        CurrectRotate = Quaternion.LookRotation(MoveDir, new Vector3(0, 1, 0));
        // Quaternion.Lerp clamps t to 0..1, so any MoveSpeed of 1 or more snaps straight to the
        // target facing.
        CurrectRotate = Quaternion.Lerp(transform.rotation, CurrectRotate, MoveSpeed);
        transform.rotation = CurrectRotate;
        // When a wall is detected the role still turns but does not move.
        if (!RayDetectIsWall)
            RoleMovePos();
    }


	//2d和3d的碰撞有点不太通用
	void OnTriggerEnter(Collider other)
	{
		GameObject go = other.gameObject;
		//t投球中or铲球中，不判定碰撞
		if (RoleState == RoleStateType.Fall 
      || RoleState == RoleStateType.Tackle 
      || RoleState == RoleStateType.TackleUp)
			return;
		
		if (go.name == "Ball")
		{
			//碰撞到球
      BallController ballController = go.GetComponent<BallController>();
			// The ball can be touched if it is flagged contactable, was last shot by this group,
			// or has a ShootRoleGroup of -1.
			if (ballController.IsCanContact || ballController.ShootRoleGroup == RoleGroup || ballController.ShootRoleGroup == -1f)
			{
        // Possession is taken when the ball is free, held by a teammate other than this role, or
        // held by a non-goalkeeper opponent with a lower SpeedAndPowerProduct. On equal products
        // the holder keeps the ball.
        if (ballController.roleBase == null ||
            (ballController.roleBase != null &&
             ballController.roleBase.RoleGroup == RoleGroup &&
             ballController.roleBase != this) ||
            (ballController.roleBase != null &&
             ballController.roleBase.RoleGroup != RoleGroup &&
             SpeedAndPowerProduct > ballController.roleBase.SpeedAndPowerProduct &&
             ballController.roleBase.RoleType != AiRoleType.Goalkeeper)
          ) {
					ShakeTiming = DribbleShakeDelay;
					BallSprite3D = ballController;
					BallSprite3D.SetFollowPoint(this);
          SoundManager.getMe().shock();
				}
			}
		}
	}

}
