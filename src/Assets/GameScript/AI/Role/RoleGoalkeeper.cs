/*
 * Drives a goalkeeper AI on a throttled decision loop like the defender's, but it measures the
 * ball's ground distance to its own goal in both axes. It catches any ball it touches and turns
 * toward the opponent goal for a short time after a catch. Each Update runs the catch timer, then
 * the decision step, then tackle, hit-fly and movement handling. OnTriggerEnter stores possession
 * in BallSprite3D and restarts the catch timer. The decision step then passes or carries the ball,
 * depending on whether the ball reports being in this group's restricted area. SetRole must run
 * first to assign goals and zone depth.
 */
using UnityEngine;

public class RoleGoalkeeperController : RoleBase
{
    //角色属性设置
    private int CatchBallTiming = 24;
    /// <summary>
    /// The timer reloads from CatchBallDelay; after a catch it takes 25 unpaused frames (24 down to
    /// -1) before IsCatchBall clears.
    /// </summary>
    private int CatchBallDelay = 24;
    bool IsCatchBall;
    public void SetRole(int _RoleGroup,RoleConfig config)
    {
        RoleGroup = _RoleGroup;
        RoleType = AiRoleType.Goalkeeper;
        // Same goal assignment as the defender: group 0 defends AGoal.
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

        RunDistance = RoleManager.getMe().HalfDistance - 2;
        RoleConfig = config;
        TackIntervalDelay = 10;
    }

    //游戏里运行
    void Update()
    {
        if (IsPause) return;
        // While the catch timer runs, the keeper faces the opponent goal every frame; the decision
        // step below still runs afterwards.
        if (IsCatchBall)
        {
            CatchBallTiming--;
            if (CatchBallTiming< 0)
            {
                IsCatchBall = false;
            }
            MoveDir = GetMoveDir(gameObject.transform.position, OpponentGoalSprite3D.transform.position); //跑动方向
            RoleRotate();
        }
        JupdeBallIsEnterGoalRamgeNewOne();
        RoleTackleFun();
        HitFlyFun();
        // When movement is blocked, the keeper still turns toward MoveDir.
        if (IsCanMove)
        {
            StartMove();
        }
        else
        {
            //计算可选方向，如果可选方向与原方向不符，则重新计算角度
            RoleRotate();
        }

    }

    //判断足球是否进入禁区范围
    public void JupdeBallIsEnterGoalRamgeNewOne()
    {
        // Same throttle as the defender: with MoveDirDelay D, one call in D + 1 decides.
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
        // Copying the ball's height into the goal point makes the distance ignore height, so a
        // high ball over the goal area still counts as close.
        goalPos.y = ballPos.y;
        Vector3 myPos = gameObject.transform.position;
        // Ground distance from ball to goal: a ball 6 units across and 8 up the pitch gives 10.
        // Branches run in order: near with empty hands, then holding the ball, then far. A ball at
        // exactly RunDistance with empty hands matches none, and the previous state stays.
        float ballMeg = Vector3.Distance(ballPos, goalPos);
        // True when the ball reports being in this group's restricted area; it only matters once
        // the keeper holds the ball.
        bool IsPlayeGoalraeg =ballController.BallRestrictedArea ==RoleGroup;

        //计算足球是否靠进禁区
        if (ballMeg < RunDistance && BallSprite3D == null)
        {
            //足球无持球者
            if (ballController.roleBase == null)
            {
                //追击足球
                MoveDir = GetMoveDir(gameObject.transform.position, ballPos); //追击方向
                RunState();
            }
            //足球有持球者
            else if (ballController.roleBase != null && ballController.roleBase.RoleGroup != RoleGroup)
            {
                float targetMeg = Vector3.Distance(gameObject.transform.position, ballPos);
                //追击足球
                MoveDir = GetMoveDir(gameObject.transform.position, ballPos); //追击方向
                if (targetMeg < TackleDistance)
                {
                    // Unlike the defender, the keeper tackles straight at the ball with no
                    // prediction, using the same eleven-step countdown after a reload.
                    TackInterval--;
                  
                        if(TackInterval < 0)
                        {
                            TackInterval = TackIntervalDelay;
                            StartTackle();
                        }
                        else
                        {
                            RunState();
                        }

                }
                else
                {
                    RunState();
                }
            }
            //足球有队友持球者
            else if (ballController.roleBase != null && ballController.roleBase.RoleGroup == RoleGroup)
            {
                MoveDir = GetMoveDir(gameObject.transform.position, RoleStartPoint); //追击方向
                // Home tolerance is 1 unit here, tighter than the 2 used when the ball is far;
                // once home, the keeper idles facing the opponent goal.
                if (Vector3.Distance(gameObject.transform.position, RoleStartPoint) < 1)
                {
                    IdleState();
                    MoveDir = GetMoveDir(gameObject.transform.position, OpponentGoalSprite3D.transform.position); //跑动方向
                    //计算可选方向，如果可选方向与原方向不符，则重新计算角度
                    RoleRotate();
                }
                else
                {
                    RunState();
                }
            }
        }

        //足球有持球者
        else if (BallSprite3D != null)
        {
            // Outside its own restricted area the keeper passes at once; inside it, it runs the
            // ball toward the opponent goal.
            if (!IsPlayeGoalraeg)
            {
                GoalkeeperPassBall();
            }
            else
            {
                MoveDir = GetMoveDir(gameObject.transform.position, OpponentGoalSprite3D.transform.position); //跑动方向
                RunState();
            }
        }

        //足球无持球者
        else if (ballMeg > RunDistance)
        {
            MoveDir = GetMoveDir(gameObject.transform.position, RoleStartPoint); //追击方向
            if (Vector3.Distance(gameObject.transform.position, RoleStartPoint) < 2)
            {
                IdleState();
                MoveDir = GetMoveDir(gameObject.transform.position, OpponentGoalSprite3D.transform.position); //跑动方向
                //计算可选方向，如果可选方向与原方向不符，则重新计算角度
                RoleRotate();
            }
            else
            {
                RunState();
            }
        }
    }

    //守门员传球
    private void GoalkeeperPassBall()
    {
        Vector3 myPos = gameObject.transform.position;
        GameObject AttTeammate = null;
        float Distance = 100;
        for (int i = 0; i < GetTeammateObjectList.Count; i++)
        {
            GameObject obj = GetTeammateObjectList[i];
            // The keeper appears in its own teammate list, so it is skipped.
            if (gameObject == obj) continue;
            Vector3 tpos = obj.transform.position;
            float goalMeg = Mathf.Abs(gameObject.transform.position.z - GoalSprite3D.transform.position.z);
            float otherGoalMeg = Mathf.Abs(obj.transform.position.z - GoalSprite3D.transform.position.z);

            // Teammates strictly closer to the own goal along z are skipped, while equal depth
            // stays eligible; among the rest, the nearest under 100 units wins.
            if (goalMeg > otherGoalMeg) continue;
            float d = Vector3.Distance(myPos, tpos);
            if (Distance > d)
            {
                AttTeammate = GetTeammateObjectList[i];
                Distance = d;
            }
        }

        if (AttTeammate == null)
        {
            // With no eligible teammate, the kick goes along the direction from the own goal to
            // the opponent goal.
            MoveDir = GetMoveDir(GoalSprite3D.transform.position, OpponentGoalSprite3D.transform.position);
        }
        else
        {
            MoveDir = GetMoveDir(gameObject.transform.position, AttTeammate.transform.position);
        }
        ShootSpeed = MoveSpeed;
        StartPassBall();
    }

    //触发事件
    void OnTriggerEnter(Collider other)
    {
        // Unlike the defender, a keeper mid-tackle can still catch. There is no contact,
        // shooter-group or power check: it takes a loose ball or one held by any opponent.
        if (RoleState == RoleStateType.Fall ||  RoleState == RoleStateType.TackleUp) return;

        GameObject _go = other.gameObject;
        if (_go.name == "Ball")
        {
            BallController ballController = _go.GetComponent<BallController>();

            if (ballController.roleBase == null ||
                    (ballController.roleBase != null &&
                    ballController.roleBase.RoleGroup != RoleGroup))
            {

                // A catch ends the tackle by dropping to idle.
                if (RoleState == RoleStateType.Tackle)
                {
                    IdleState();
                }
                BallSprite3D = ballController;
                BallSprite3D.SetFollowPoint(this);
                // Restarting the catch timer makes Update turn the keeper toward the opponent
                // goal.
                CatchBallTiming = CatchBallDelay;
                IsCatchBall = true;
            }
        }
    }
}
