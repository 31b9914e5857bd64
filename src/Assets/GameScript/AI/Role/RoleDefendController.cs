/*
 * Drives a defender AI that decides on a throttled step. It checks whether the ball is near its
 * own goal and on the same side of x = 0 as its start point. It then chases a loose ball, tackles
 * an opposing carrier, walks home when a teammate has the ball, or passes when it holds the ball
 * itself. SetRole must run before Init and Update, since it picks both goals and the zone depth
 * from RoleManager. OnTriggerEnter takes possession by storing the ball in BallSprite3D, and the
 * decision step reads that field to choose between passing and defending. While chasing, the role
 * sits in RoleManager's shared chase list; otherwise it is removed.
 */
using UnityEngine;

public class RoleDefendController : RoleBase
{
    bool TeammateIsHaveBall;
    //角色属性设置
    public void SetRole(int _RoleGroup, RoleConfig config)
    {
        RoleGroup = _RoleGroup;
        RoleType = AiRoleType.Defend;
        // Group 0 defends AGoal and attacks BGoal; any other group value gets the reverse.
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
        // Zone depth: the ball counts as near when its z gap to the own goal is under this, two
        // units short of the half distance.
        RunDistance = RoleManager.getMe().HalfDistance-2;

        RoleConfig = config;
        // Ten decision steps between tackles; see the tackle countdown in the decision step.
        TackIntervalDelay = 10;
    }

    //初始化
    public override void Init()
    {
        //根据角色朝向确定跑动方位
        if (RoleStartPoint.x < 0)
        {
            // The sign of the start x picks this role's side, and a start at exactly x = 0 gets
            // +1. Ball x times this sign is positive only on the same side: start x = -3 and ball
            // x = -5 give 5 > 0.
            RunHalfDistance = -1;
        }
        else
        {
            RunHalfDistance = 1;
        }
    }

    //游戏里运行
    void Update()
    {
        // Order matters: the decision step sets MoveDir and state first, then tackle and hit-fly
        // handling run, and movement applies last, only when IsCanMove allows it.
        if (IsPause) return;
        JupdeBallIsEnterGoalRamge();
        RoleTackleFun();
        HitFlyFun();

        if (IsCanMove)
        {
            StartMove();
        }
    }

    //判断足球是否进入禁区范围
    public void JupdeBallIsEnterGoalRamge()
    {
        // Throttle: the body runs only once the counter reaches zero, then reloads it to
        // MoveDirDelay, so with a delay of 5 one call in every 6 decides.
        if (MoveDirTiming > 0)
        {
            MoveDirTiming--;
            return;
        }
        else
        {
            MoveDirTiming = MoveDirDelay;
        }

        Vector3 ballPos = RoleManager.getMe().BallSprite3D.transform.position;
        BallController ballController = RoleManager.getMe().BallSprite3D.GetComponent<BallController>();
        Vector3 goalPos = GoalSprite3D.transform.position;
        // Only the z gap to the own goal is measured; x is covered by the side test below.
        float ballMeg = Mathf.Abs(goalPos.z - ballPos.z);
        Vector3 myPos = gameObject.transform.position;
        Vector3 myGoalPos = OpponentGoalSprite3D.transform.position;
        // A ball at exactly x = 0 is on neither side, so it counts as outside the zone.
        bool IsPlayeGoalraeg = (ballPos.x * RunHalfDistance) > 0;
        //计算足球是否靠进禁区
        if (ballMeg < RunDistance && IsPlayeGoalraeg)
        {
            //铲球无持球者
            if (BallSprite3D == null)
            {
                //足球无持球者
                if (ballController.roleBase == null)
                {
                    // BallSprite3D is null while this defender does not hold the ball; with no
                    // carrier at all it joins the chase list and runs at the ball.
                    RoleManager.getMe().AddChaseBallSprite3DList(gameObject);
                    //追击足球
                    TeammateIsHaveBall = false;
                    MoveDir = GetMoveDir(myPos, ballPos); //追击方向
                    RunState();
                }
                //足球有持球者
                else if (ballController.roleBase != null && ballController.roleBase.RoleGroup != RoleGroup)
                {
                    RoleManager.getMe().AddChaseBallSprite3DList(gameObject);
                    TeammateIsHaveBall = false;
                    //追击敌对好友
                    if (ballController.roleBase.RoleType == AiRoleType.Goalkeeper)
                    {
                        // An opposing goalkeeper is not tackled; the defender runs along the
                        // direction from the opponent goal toward its own goal instead.
                        MoveDir = GetMoveDir(OpponentGoalSprite3D.transform.position, goalPos); //追击方向
                        RunState();
                    }
                    else
                    {
                        //判断距离
                        if (Vector3.Distance(myPos, ballPos) < TackleDistance)
                        {
                            // The countdown only moves while the carrier is within TackleDistance
                            // and otherwise keeps its value. After a reload to 10, the eleventh
                            // in-range step tackles.
                            TackInterval--;
                            if (TackInterval < 0)
                            {
                                TackInterval = TackIntervalDelay;
                                // The tackle direction is predicted from the carrier's position,
                                // heading and speed, set against this role's boosted tackle speed.
                                MoveDir = GetPrejudgeMoveDir(gameObject, MoveSpeed * TackleSpeedMF, ballController.roleBase.gameObject, ballController.roleBase.MoveDir, ballController.roleBase.MoveSpeed, 0.5f); //预判动作
                                StartTackle();
                            }
                            else
                            {
                                MoveDir = GetMoveDir(myPos, ballPos); //追击方向
                                RunState();
                            }
                        }
                        else
                        {
                            MoveDir = GetMoveDir(myPos, ballPos); //追击方向
                            RunState();
                        }
                    }
                }
                //足球有队友持球者
                else if (ballController.roleBase != null && ballController.roleBase.RoleGroup == RoleGroup)
                {
                    // With a teammate carrying, the defender leaves the chase list and walks back
                    // to its start point, idling within 2 units of it.
                    RoleManager.getMe().RemoveChaseBallSprite3DList(gameObject);
                    MoveDir = GetMoveDir(myPos, RoleStartPoint); //追击方向
                    if (Vector3.Distance(myPos, RoleStartPoint) < 2)
                    {
                        IdleState();
                    }
                    else
                    {
                        RunState();
                    }
                }
            }
            //铲球有持球者
            else
            {
                // Holding the ball inside the zone: pass it on at once.
                RoleManager.getMe().RemoveChaseBallSprite3DList(gameObject);
                DefendPassBall();
            }
        }
        //足球未靠近
        else
        {
            //足球有持球者
            if (BallSprite3D != null)
            {
                // Outside the zone a held ball is passed too; with empty hands the defender
                // returns home.
                RoleManager.getMe().RemoveChaseBallSprite3DList(gameObject);
                DefendPassBall();
            }
            //足球无持球者
            else
            {
                RoleManager.getMe().RemoveChaseBallSprite3DList(gameObject);
                MoveDir = GetMoveDir(myPos, RoleStartPoint); //追击方向
                if (Vector3.Distance(myPos, RoleStartPoint) < 2)
                {
                    IdleState();
                }
                else
                {
                    RunState();
                }
            }
        }
    }

    //后卫传球
    private void DefendPassBall()
    {
        Vector3 targetPos = GoalSprite3D.transform.position;
        float goalMeg = Mathf.Abs(gameObject.transform.position.z - targetPos.z);
        Vector3 myPos = gameObject.transform.position;
        // Candidates must be farther from the own goal along z than this defender, so passes only
        // go forward.
        float myGoalMeg = Mathf.Abs(myPos.z - targetPos.z);
        GameObject AttTeammate = null;
        // The start value of 100 means teammates 100 or more units away are never picked; the
        // nearest remaining one wins, and the first found wins a tie.
        float Distance = 100;
        for (int i = 0; i < GetAttackTeammateObjectList.Count; i++)
        {
            Vector3 tpos = GetAttackTeammateObjectList[i].transform.position;
            float d = Vector3.Distance(myPos, tpos);
            float TeammateGoalMeg = Mathf.Abs(tpos.z - targetPos.z);
            if (Distance > d && TeammateGoalMeg > myGoalMeg)
            {
                AttTeammate = GetAttackTeammateObjectList[i];
                Distance = d;
            }
        }
        // Pass speed matches this role's run speed.
        ShootSpeed = MoveSpeed;
        if (AttTeammate != null)
        {
            MoveDir = GetMoveDir(gameObject.transform.position, AttTeammate.transform.position);
        }
        else
        {
            // With no candidate, the pass goes along the direction from the own goal to the
            // opponent goal.
            MoveDir = GetMoveDir(GoalSprite3D.transform.position, OpponentGoalSprite3D.transform.position);
        }
        StartPassBall();
    }

    //触发事件
    void OnTriggerEnter(Collider other)
    {
        // No pickup while fallen or in either tackle state.
        if (RoleState == RoleStateType.Fall ||
            RoleState == RoleStateType.Tackle || RoleState == RoleStateType.TackleUp) return;
        GameObject _go = other.gameObject;

        if (_go.name == "Ball")
        {

            BallController ballController = _go.GetComponent<BallController>();
            // The ball is takeable only when contact is allowed, when its ShootRoleGroup is this
            // group, or when that value is -1.
            if (ballController.IsCanContact ||
                ballController.ShootRoleGroup == RoleGroup ||
                ballController.ShootRoleGroup == -1)
            {
                // Steal rule: a loose ball is always taken. An opponent loses it only if our
                // SpeedAndPowerProduct is strictly greater and the carrier is not a goalkeeper, so
                // equal values leave the ball where it is.
                if (ballController.roleBase == null ||
                        (ballController.roleBase != null &&
                        ballController.roleBase.RoleGroup != RoleGroup &&
                        SpeedAndPowerProduct > ballController.roleBase.SpeedAndPowerProduct&& ballController.roleBase.RoleType != AiRoleType.Goalkeeper))
                {
                    // Possession is stored and the ball is told to follow this role; the next
                    // decision step then sees BallSprite3D set and passes.
                    IsPassBallJupde = false;
                    BallSprite3D = ballController;
                    BallSprite3D.SetFollowPoint(this);
                }
            }
        }
    }
    Vector3 TeammateHaveBallMovePoint = new Vector3(0, 0, 0);
}
