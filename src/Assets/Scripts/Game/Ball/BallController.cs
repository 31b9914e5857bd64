/*
 * Moves the match ball. While a role holds it, each frame pulls the ball toward that role's
 * BallFollowPoint. Kicks and releases hand it to physics and start a short no-contact countdown.
 * The Rigidbody stays kinematic until the RunGame event arrives. Triggers track which named area
 * the ball is in and put it back at its start if it meets BallGround. Collisions bounce it off
 * walls and, in goal A or B, record the result, end the game and pass control to
 * RoleManager.RemoveBall.
 */
using UnityEngine;

public class BallController : MonoBehaviour
{
    /// <summary>
    /// Role now holding the ball, or null while it is loose; Update reads it every frame to drag
    /// the ball along.
    /// </summary>
    public RoleBase roleBase;
    /// <summary>
    /// Last role that kicked through RoleShoot; the goal handlers use it to choose who celebrates,
    /// and SetFollowPoint does not clear it.
    /// </summary>
    public RoleBase LastRoleBase;
    private Rigidbody Rigidbody;
    /// <summary>
    /// 球当前的移动速度
    /// </summary>
    private float moveSpeed = 10;

    //当前是否接触过
    public bool IsCanContact = true;
    //接触冷却时间
    private float ContactDelay = 12f;
    /// <summary>
    /// Counts down by one per Update call, so a ContactDelay of 12 lasts 12 frames, not 12 seconds.
    /// </summary>
    private float ContactTiming;

    //判断是否踢中人
    public float ShootRoleGroup = -1f;
    /// <summary>
    /// 0 while inside the trigger named AA, 1 inside BB, -1 otherwise.
    /// </summary>
    public float BallRestrictedArea = -1f;
    /// <summary>
    /// Captured in Start; the ball is put back here when it touches BallGround.
    /// </summary>
    private Vector3 BallStartPos = new Vector3(0f, 0f, 0f);
    void Start()
    {
        roleBase = null;
        Rigidbody = GetComponent<Rigidbody>();
        BallStartPos = transform.position;
        // Frozen until RunGameFun runs on the RunGame event, so physics cannot move the ball
        // before kickoff.
        Rigidbody.isKinematic = true;
        AddEvent();
    }
    protected void AddEvent()
    {
        EventManager.GameOn(GameStatType.RunGame, RunGameFun);
    }
    protected void RemoveEvent()
    {
        // Freezes the ball again and unsubscribes, the reverse of Start and AddEvent.
        Rigidbody.isKinematic = true;
        EventManager.GameOff(GameStatType.RunGame, RunGameFun);
    }
    private void RunGameFun(object obj = null)
    {
        Rigidbody.isKinematic = false;
    }
    //设置球跟着谁走
    public void SetFollowPoint(RoleBase _roleBase)
    {
        SoundManager.getMe().PlayGrabBall();
        // The previous holder is told to drop the ball first, so at most one role holds it.
        // ShootRoleGroup goes back to -1 because the ball is no longer in flight from a kick.
        if (roleBase != null)
        {
            roleBase.RoleDropBall();
            roleBase = null;
        }
        //获得拿球人的阵营
        roleBase = _roleBase;
        ShootRoleGroup = -1f;
    }
    //角色踢球
    public void RoleShoot(RoleBase _roleBase, Vector3 _moveDir, float Shooting)
    {
        // Only the current holder can kick; a call from any other role is ignored. Example:
        // _moveDir (0,0,1) with Shooting 2 gives velocity (0,0,20).
        if (roleBase == _roleBase)
        {
            LastRoleBase = _roleBase;//踢球的人
            ShootRoleGroup = roleBase.RoleGroup;//踢球人的阵营（0，1）
            roleBase = null;
            Rigidbody.velocity = new Vector3(_moveDir.x * moveSpeed * Shooting, 0f, _moveDir.z * moveSpeed * Shooting);
            // Blocks contact for ContactDelay Update calls, counted down in Update.
            IsCanContact = false;
            ContactTiming = ContactDelay;
        }
    }
    //放弃持球，失去控球权
    public void GiveUPBall(Vector3 dir, float Shooting)
    {
        // Unlike RoleShoot, this does not check the holder and does not set LastRoleBase or
        // ShootRoleGroup.
        roleBase = null;
        Rigidbody.velocity = new Vector3(dir.x * moveSpeed * Shooting, 0f, dir.z * moveSpeed * Shooting);
        IsCanContact = false;
        ContactTiming = ContactDelay;
    }

    void Update()
    {
        if (roleBase != null)
        {
            Vector3 BallPos = transform.position;
            Vector3 FollowPoint = roleBase.BallFollowPoint.transform.position;
            FollowPoint.y = BallPos.y;
            float distance = Vector3.Distance(BallPos, FollowPoint);

            // moveDir is not normalized, so its length equals distance and the speed is moveSpeed
            // times distance squared. At 0.5 units away the speed is 2.5. At 2 units it is 40,
            // which BallLinearVelocityLimit cuts to 30 later in this Update.
            Vector3 moveDir = new Vector3(FollowPoint.x - BallPos.x, 0, FollowPoint.z - BallPos.z);
            Rigidbody.velocity = new Vector3(moveDir.x * moveSpeed * distance, 0f, moveDir.z * moveSpeed * distance);
        }

        // Counts the cooldown down only while contact is blocked; IsCanContact returns to true on
        // the frame the counter reaches zero.
        if (!IsCanContact && ContactTiming > 0)
        {
            ContactTiming = ContactTiming - 1;
            if (ContactTiming <= 0)
            {
                IsCanContact = true;
            }
        }
        // Runs after the follow step, so the speed cap also applies to the velocity just set.
        BallLinearVelocityLimit();
        JupdeIsScene();
    }

    //限制球位移速度
    private void BallLinearVelocityLimit()
    {
        Vector3 curSpeed = Rigidbody.velocity;
        // The speed is found as a velocity component divided by the same component of the unit
        // vector. Example: (24,0,32) gives normVec (0.6,0,0.8) and 24/0.6 = 40, which is clamped
        // to (18,0,24). If both x and z are zero, the speed stays 0 and nothing is clamped.
        Vector3 normVec = Vector3.Normalize(curSpeed);
        //用方向向量的分量除实际速度的分量，求得速度大小
        float ComputeSpeed = 0f;
        if (normVec.x != 0f)
        {
            ComputeSpeed = curSpeed.x / normVec.x;
        }
        else if (normVec.z != 0f)
        {
            ComputeSpeed = curSpeed.z / normVec.z;
        }
        if (ComputeSpeed > 30f)// 限制球的最大速度
        {
            // The clamped velocity also drops any vertical component.
            Rigidbody.velocity = new Vector3(normVec.x * 30f, 0f, normVec.z * 30f);
        }
    }

    //触发区域相关判断
    void OnTriggerEnter(Collider other)
    {
        // Once a goal is scored, area and reset triggers are ignored.
        if (BallIsEnterGoal)
        {
            return;
        }
        GameObject go = other.gameObject;
        if (go.name == "AA")
        {
            BallRestrictedArea = 0f;
        }
        else if (go.name == "BB")
        {
            BallRestrictedArea = 1f;
        }
        else if (go.name == "BallGround")
        {
            // BallGround resets position and stops the ball on both enter and exit.
            transform.position = BallStartPos;
            Rigidbody.velocity = new Vector3(0f, 0f, 0f);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (BallIsEnterGoal)
        {
            return;
        }
        GameObject go = other.gameObject;
        if (go.name == "AA")
        {
            // Leaving either area sets -1, even if the ball is still inside the other one.
            BallRestrictedArea = -1.0f;
        }
        else if (go.name == "BB")
        {
            BallRestrictedArea = -1.0f;
        }
        else if (go.name == "BallGround")
        {
            transform.position = BallStartPos;
            Rigidbody.velocity = new Vector3(0f, 0f, 0f);
        }
    }

    /// <summary>
    /// Set on a goal; stops all later collision handling.
    /// </summary>
    private bool BallIsEnd;//进球后用，防止再次触发碰撞
    /// <summary>
    /// Set on a goal; stops all later trigger handling.
    /// </summary>
    private bool BallIsEnterGoal;

    void OnCollisionEnter(Collision collision)
    {
        if (BallIsEnd)
        {
            return;
        }
        GameObject go = collision.gameObject;
        if (go.name == "wall")
        {
            // A wall bounce pushes the ball away from the first contact point on the flat plane at
            // moveSpeed/2 = 5, whatever its incoming speed.
            ContactPoint contact = collision.contacts[0];
            Vector3 PointPos = contact.point;
            Vector3 selfPos = transform.position;
            Vector3 tempDir = new Vector3(selfPos.x - PointPos.x, 0, selfPos.z - PointPos.z);
            tempDir = Vector3.Normalize(tempDir);
            Rigidbody.isKinematic = true;
            Rigidbody.isKinematic = false;
            Rigidbody.velocity = new Vector3(tempDir.x * moveSpeed / 2, 0f, tempDir.z * moveSpeed / 2);
        }
        else if (go.name == "A")
        {
            // Goal A means GameIsWin is false. The camera and celebration go to the last kicker
            // only if its group is not 0; otherwise nobody celebrates.
            BallIsEnd = true;
            BallIsEnterGoal = true;
            GameManager.Instance.GameIsWin = false;//主场对方进球,我方输了
            if (LastRoleBase != null && LastRoleBase.RoleGroup != 0)
            {
                LastRoleBase.SetRoleWinRunFun();
                CameraManager.getMe().setFollowSprite3D(LastRoleBase.gameObject);
            }
            GameManager.getMe().SetGameStatType(GameStatType.EndGame);
            ShowResultView();
            SoundManager.getMe().shock();
        }
        else if (go.name == "B")
        {
            BallIsEnd = true;
            BallIsEnterGoal = true;
            GameManager.Instance.GameIsWin = true;//客场进球，我方赢了
            // If the last kicker is not in group 1, it celebrates and the goal task counts only
            // when it is the player. With no kicker or a group-1 kicker, the player's role
            // celebrates and the task is still counted.
            if (LastRoleBase != null && LastRoleBase.RoleGroup != 1)
            {
                LastRoleBase.SetRoleWinRunFun();
                CameraManager.getMe().setFollowSprite3D(LastRoleBase.gameObject);
                if (LastRoleBase.RoleType == AiRoleType.Player)
                {
                    DataManager.getMe().SetTaskData(TaskType.完成n个进球);
                }
            }
            else
            {
                RoleManager.getMe().PlayerSprite3D.GetComponent<RoleBase>().SetRoleWinRunFun();
                DataManager.getMe().SetTaskData(TaskType.完成n个进球);
            }
            SoundManager.getMe().shock();
            GameManager.getMe().SetGameStatType(GameStatType.EndGame);
            ShowResultView();
        }
    }



    /// <summary>
    /// 显示小球在画面中的位置
    /// </summary>
    private void JupdeIsScene()
    {
        // Sends the world position to GameInPanel every frame.
        Vector3 BallPos = transform.position;
        GameInPanel.getMe().ShowBall(BallPos);
    }

    void ShowResultView()
    {
        // GameIsWin must already be set here, because RemoveBall reads it to choose the win or
        // fail sound.
        Rigidbody.isKinematic = true;
        RoleManager.getMe().RemoveBall();
    }
}
