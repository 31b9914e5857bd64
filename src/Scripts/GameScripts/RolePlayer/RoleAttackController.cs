/*
 * AI attacker for either team. SetRole decides which goal counts as GoalSprite3D and which as
 * OpponentGoalSprite3D. Every frame, Update runs the throttled decision in
 * JupdeBallIsEnterGoalRamge and moves only while IsCanMove is set. The decision reads who holds
 * the ball, adds or removes this role in RoleManager's chase list, and sets MoveDir and the run
 * state. When this role holds the ball, it heads to a point near the opponent goal and then
 * releases the ball. OnTriggerEnter gives it the ball, which switches the decision onto the
 * holding branch.
 */
using UnityEngine;

public class RoleAttackController : RoleBase
{
    //队友是否拿球
  private bool TeammateIsHaveBall;
    //射门距离
    private int ShootBallDistance = 18;
    //队友拿球移动点
    private Vector3 TeammateHaveBallMovePoint = new Vector3(0, 0, 0);

	/// <summary>
	/// 设置角色
	/// </summary>
	public void SetRole(int _RoleGroup, RoleConfig config)
	{
		//角色分组  对方基本参数数值配置
		RoleGroup = _RoleGroup;
		RoleType = AiRoleType.Attack;
        // Group 0 gets AGoal as GoalSprite3D and BGoal as the opponent goal. Any other group value
        // gets the reverse.
        if (RoleGroup == 0)
        {
            GoalSprite3D = RoleManager.getMe().AGoal;
            OpponentGoalSprite3D = RoleManager.getMe().BGoal;
        }
        else
        {
            GoalSprite3D = RoleManager.getMe().BGoal;
            OpponentGoalSprite3D = RoleManager.getMe().AGoal;
        }

		// Half the pitch distance is the threshold for the support-run bands below.
		RunDistance = RoleManager.getMe().HalfDistance;  //距离
		this.RoleConfig = config;

    }

    private void Update()
    {
        // Runs before the pause check, like the player's Update, and the decision runs before
        // movement so StartMove uses this frame's MoveDir.
        RoleWinRunFun();
        if (IsPause)
            return;
        RoleRayDetect();
        JupdeBallIsEnterGoalRamge();
        RoleTackleFun();
        HitFlyFun();
        if (IsCanMove)
        {
            StartMove();
            MoveAvoiJupe();
        }
    }

    public void JupdeBallIsEnterGoalRamge()
    {
        // Throttle: after a decision the counter is set to MoveDirDelay, so with a delay of 5 the
        // decision runs once every 6 frames. Between decisions, movement keeps the last MoveDir.
        if (MoveDirTiming > 0)
        {
            MoveDirTiming--;
            return;
        }
        MoveDirTiming = MoveDirDelay;
        Vector3 BallPos = RoleManager.getMe().BallSprite3D.transform.position;
        BallController ballController = RoleManager.getMe().BallSprite3D.GetComponent<BallController>();
        Vector3 SelfPos = this.transform.position;
        Vector3 GoalPos = GoalSprite3D.transform.position;
        Vector3 OpponentGoalPos = OpponentGoalSprite3D.transform.position;

        // BallSprite3D is non-null when OnTriggerEnter has given this role the ball.
        if (BallSprite3D == null)//无人拿球：1.球处自由 2.对手拿球
        {
            if (ballController.roleBase == null){//球处自由
                RoleManager.getMe().AddChaseBallSprite3DList(this.gameObject);
                TeammateIsHaveBall = false; 
                // A free ball makes every attacker that sees it join the chase list and run
                // straight at it.
                MoveDir = GetMoveDir(this.gameObject.transform.position, BallPos, true);
                RunState();
            }
            else if (ballController.roleBase != null && ballController.roleBase.RoleGroup != RoleGroup)//球在对方脚下
            {
                TeammateIsHaveBall = false;
                if (ballController.roleBase.RoleType == AiRoleType.Goalkeeper)//球在守门员脚下
                {
                    RoleManager.getMe().RemoveChaseBallSprite3DList(this.gameObject);
                    // When the keeper holds the ball, the attacker stops chasing and runs along
                    // the line between the goals, with the opponent goal passed first.
                    MoveDir = GetMoveDir(OpponentGoalSprite3D.transform.position, GoalSprite3D.transform.position, true);
                    RunState();
                }
                else {
                    RoleManager.getMe().AddChaseBallSprite3DList(this.gameObject);
                    if (Vector3.Distance(this.gameObject.transform.position, BallPos) < TackleDistance)
                    {
                        // TackInterval counts down only on in-range decisions. With
                        // TackIntervalDelay 2 it goes 1, 0, then -1, so the tackle comes on the
                        // third in-range decision, which is also spaced by the throttle.
                        TackInterval--;
                        if (TackInterval < 0)
                        {
                            TackInterval = TackIntervalDelay;
                            StartTackle();
                        }
                        else
                        {
                            MoveDir = GetMoveDir(this.gameObject.transform.position, BallPos, true);
                            RunState();
                        }
                    }
                    else
                    {
                        MoveDir = GetMoveDir(this.gameObject.transform.position, BallPos, true);
                        RunState();
                    }
                }
            }
            else if (ballController.roleBase != null && ballController.roleBase.RoleGroup == RoleGroup){//球在自己队友脚下
                RoleManager.getMe().RemoveChaseBallSprite3DList(this.gameObject);
                //自己站位的位置更靠近己方球门区域还是更远离己方球门区域，靠近就趋向对方禁区，靠远就后退
                //队友位置跟自己对比
                float selfProntEvaluate = Mathf.Abs(SelfPos.z - OpponentGoalPos.z) ;
                // Larger self value means the teammate is nearer the opponent goal along z.
                float teammateProntEvaluate = Mathf.Abs(ballController.roleBase.gameObject.transform.position.z - OpponentGoalPos.z) ;
                
                //跑位点距离对方中心门的距离离自己最近还是对队友最近
                float SelfProntEvaluate = Vector3.Distance(SelfPos, OpponentGoalPos);

                //判断靠前还是靠后拿球，
                if (selfProntEvaluate > teammateProntEvaluate){
                    ////队友靠前拿球   靠近对方中心门
                    MoveDir = GetMoveDir(GoalPos, OpponentGoalPos, true);
                    // Within 11 units of the opponent goal the attacker stops instead of running
                    // on.
                    if (SelfProntEvaluate < 11)
                    { 
                        IsCanMove = false;
                    }
                    else
                    {
                        RunState();
                    }
                }
                else
                {
                    //队友靠后拿球   分左跑右跑中跑三种策略
                    //    计算机计算跑位点优先级策略：
                    //  1-球员1在左右边路   行动1最少
                    //  2-球员在中场跑动3号
                    //  2-其他位置的时候1号最少
                    float teammateIsEvaluate = Mathf.Abs(ballController.roleBase.gameObject.transform.position.z - OpponentGoalPos.z);
                    float selfIsEvaluate = Mathf.Abs(SelfPos.z - OpponentGoalPos.z);
                   
                    // Example with RunDistance 20: teammate 30 and self 25 push forward; teammate
                    // 30 and self 15 use RangeMoveDir; both 15 push forward; teammate 15 and self
                    // 8 head back. Values exactly on 20 or 10 match no band and keep the previous
                    // MoveDir.
                    if (teammateIsEvaluate > RunDistance && selfIsEvaluate > RunDistance)//队友位置和自己位置对于中心点离岸距离大，远离后进带助攻
                    {
                        MoveDir = GetMoveDir(GoalPos, OpponentGoalPos, true);
                        RunWaveState();
                    }
                    else if (teammateIsEvaluate > RunDistance && selfIsEvaluate < RunDistance && selfIsEvaluate > RunDistance/2)//队友位置对于中心点离岸距离大，自己位置靠近禁区，传到接球直接禁区不合理，所以回去接应，中后场点出接应
                    {
                        MoveDir = RangeMoveDir();
                        RunWaveState();
                    }
                    else if (teammateIsEvaluate < RunDistance && selfIsEvaluate < RunDistance && selfIsEvaluate > RunDistance/2)//队友位置和自己靠近禁区，传到接球直接禁区不合理，正常加助攻
                    {
                        MoveDir = GetMoveDir(GoalPos, OpponentGoalPos, true);
                        RunWaveState();
                    }
                    else if(teammateIsEvaluate < RunDistance && selfIsEvaluate < RunDistance/2)//实际不存在，因为都回去接应了
                    {
                        MoveDir = GetMoveDir(OpponentGoalPos, GoalPos, true);
                        RunWaveState();
                    }
                }
            }
        }
        else//有人拿球：1.在自己队友脚下 2.在自己脚下
        {
            RoleManager.getMe().AddChaseBallSprite3DList(this.gameObject);
            // The flag makes the target point be chosen once per possession. It needs an
            // "AttackPoint" child under the opponent goal with at least two children.
            if (!TeammateIsHaveBall)
            {
                TeammateIsHaveBall = true;

                //队友拿球跑动点
                GameObject AttackPointGO = OpponentGoalSprite3D.transform.Find("AttackPoint").gameObject;
                GameObject PointA = AttackPointGO.transform.GetChild(0).gameObject;
                GameObject PointB = AttackPointGO.transform.GetChild(1).gameObject;
                //计算第二截击点位置
                TeammateHaveBallMovePoint = GetRangePoint(PointA.transform.position, PointB.transform.position);
            }

            //向跑动位置行动
            MoveDir = GetMoveDir(SelfPos, TeammateHaveBallMovePoint, true);
            RunState();

            //计算自己是否应该射门
            //持球和射门距离相差无几或者会被抢球时，如果队友停下则射门
            if (Vector3.Distance(BallPos, TeammateHaveBallMovePoint) < ShootBallDistance || PassBallJupde())
            {
                RoleManager.getMe().RemoveChaseBallSprite3DList(this.gameObject);
                TeammateIsHaveBall = false;
                ShootSpeed = MoveSpeed;
                StartPassBall();
            }
        }
    }

    //任何碰撞，目前只有碰撞到球
    void OnTriggerEnter(Collider other)
    {
        // Unlike the player, this role never takes the ball from a teammate: only a free ball or
        // one held by a weaker, non-goalkeeper opponent.
        if (RoleState == RoleStateType.Fall
     || RoleState == RoleStateType.Tackle
     || RoleState == RoleStateType.TackleUp)
            return;
        GameObject go = other.gameObject;
        if (go.name == "Ball")
        {
            //碰撞到球
            BallController ballController = go.GetComponent<BallController>();
            if (ballController.IsCanContact || ballController.ShootRoleGroup == RoleGroup || ballController.ShootRoleGroup == -1f)
            {
                if (ballController.roleBase == null ||
                    (ballController.roleBase != null &&
                     ballController.roleBase.RoleGroup != RoleGroup &&
                     SpeedAndPowerProduct > ballController.roleBase.SpeedAndPowerProduct &&
                     ballController.roleBase.RoleType != AiRoleType.Goalkeeper)
                  )  
                {
                    IsPassBallJupde = true;
                    BallSprite3D = ballController;
                    BallSprite3D.SetFollowPoint(this);
                }
            }
        }
    }
}
