// Rules of the roles (RoleBase) and the ball (BallController) on objects built as the prefabs are.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks role and ball rules on objects built the way the prefabs are. Each test builds roles, a
/// ball and collider boxes through the helpers below, then runs one Engine.Frame so the scripts
/// start. It then either calls role and ball methods directly or advances frames, and asserts on
/// states, positions and velocities. The RoleManager made in the constructor is shared with the
/// helpers: Role puts group-1 roles in its opponent list and Ball sets its ball object, so objects
/// must come from the helpers before the code under test runs. Every object goes into made, so
/// GameTest.Dispose destroys it after the test.
/// </summary>
public class RoleTests : GameTest
{
    /// <summary>
    /// A new manager per test; its lists start empty, so each test sees only the roles it built
    /// itself.
    /// </summary>
    readonly RoleManager roles;
    /// <summary>
    /// Unit +z, used throughout as the running, tackling and shooting direction.
    /// </summary>
    static readonly Vector3 Ahead = new Vector3(0, 0, 1);

    public RoleTests()
    {
        roles = Make("RoleManager").AddComponent<RoleManager>();
        roles.TeammateSprite3D = new List<GameObject>();
        roles.OpponentSprite3DList = new List<GameObject>();
        roles.ChaseBallSprite3DList = new List<GameObject>();
    }

    // The example's "role" prefab; the script comes on top.
    RoleBase Role(float x, float z, int group, AiRoleType type = AiRoleType.Attack, RoleConfig config = null)
    {
        RoleBase role = null;
        // The prefab, the script and its RoleConfig are all set inside one build, so the config is
        // in place before the role's first Engine.Frame.
        Engine.Build(() =>
        {
            var go = Prefabs.Role();
            // The object comes from the prefab factory rather than Make, so it is added to made by
            // hand to be destroyed in Dispose.
            made.Add(go);
            go.transform.position = new Vector3(x, 0, z);
            role = go.AddComponent<RoleBase>();
            role.RoleConfig = config;
        });
        role.RoleGroup = group;
        role.RoleType = type;
        // Only group-1 roles enter the opponent list; group-0 roles are never listed there, which
        // is why the knock-down tests make their victims group 1.
        if (group == 1) roles.OpponentSprite3DList.Add(role.gameObject);
        return role;
    }

    BallController Ball(float x, float z)
    {
        var go = Make("Ball", x, z);
        // Radius 0.3 is the ball's contact size; the wall and goal distances in the tests below
        // are measured against it.
        go.AddComponent<SphereCollider>().radius = 0.3f;
        go.AddComponent<Rigidbody>();
        go.AddComponent<MeshRenderer>();
        // The manager's ball object is replaced on each call, so a test should make at most one
        // ball.
        roles.BallSprite3D = go;
        return go.AddComponent<BallController>();
    }

    GameObject Box(string name, float x, float z, float width, float depth, bool trigger = false)
    {
        var go = Make(name, x, z);
        var box = go.AddComponent<BoxCollider>();
        // Height 2 makes the box tall enough that a ball rolling at y 0 meets it.
        box.size = new Vector3(width, 2, depth);
        box.isTrigger = trigger;
        return go;
    }

    static Rigidbody Body(BallController ball) => ball.GetComponent<Rigidbody>();

    static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
        => Assert.True(Vector3.Distance(expected, actual) < tolerance, $"expected {expected}, got {actual}");

    /// <summary>
    /// The body is made non-kinematic first, because physics only moves a non-kinematic body by its
    /// velocity.
    /// </summary>
    static void Kick(BallController ball, Vector3 velocity)
    {
        Body(ball).isKinematic = false;
        Body(ball).velocity = velocity;
    }

    [Fact]
    public void NpcConfigScalesSpeedsAndDressesTheRole()
    {
        // NPC 3 with skin 2 and hat 3; the speeds, powers and dress asserted below all come from
        // this config after one frame.
        var role = Role(0, 0, 1, config: new RoleConfig { npcId = 3, skinID = 2, HatId = 3 });
        Engine.Frame();
        // Slow speed is the player's speed times 1.05; medium is 1.2 times slow and fast is 1.5
        // times slow.
        float slow = PlayAccount.getMe().PlayerSpeed * 1.05f;
        Assert.Equal(new[] { slow, slow * 1.2f, slow * 1.5f }, new[] { role.SlowMoveSpeed, role.MediumMoveSpeed, role.FastMoveSpeed });
        Assert.Equal(new[] { 1.03f, 1.03f, 3f }, new[] { role.Rolepower, role.Shooting, role.RoleBody });
        Assert.Equal("2", role.transform.Find("character").GetComponent<SkinnedMeshRenderer>().material.name);
        var caps = role.AllCapParent.transform;
        // Hat 3 leaves only the third cap child (index 2) active, and the other three hidden.
        Assert.Equal(new[] { false, false, true, false }, System.Array.ConvertAll(new[] { 0, 1, 2, 3 }, i => caps.GetChild(i).gameObject.activeSelf));
        Assert.False(role.Ring.activeSelf);
    }

    [Fact]
    public void ANewMatchCountsItsOwnPlayerAmongTheBallChasers()
    {
        // A stale player object from an earlier match; the test checks that the player made by
        // CreateSprite3D replaces it in the chaser list.
        roles.PlayerSprite3D = Make("last match's player");
        var map = Make("Map");
        // Map children by index: 0 AGoal, 1 BGoal, 2 Ball, 3 and 4 the two A3 spawn points.
        foreach (var name in new[] { "AGoal", "BGoal", "Ball", "A3", "A3" }) Make(name).transform.SetParent(map.transform);
        // Children 3 and 4 (the two A3 objects) each get a Camera child.
        for (int i = 3; i < 5; i++) Make("Camera").transform.SetParent(map.transform.GetChild(i));
        roles.CreateSprite3D(map);
        // These objects are created by CreateSprite3D rather than Make, so they are added to made
        // for cleanup.
        made.AddRange(new[] { roles.PlayerSprite3D, roles.BallSprite3D, roles.TeammateSprite3D[0] });
        Assert.Contains(roles.PlayerSprite3D, roles.ChaseBallSprite3DList);
    }

    [Fact]
    public void CollisionAngleDecidesWhomAFastRunnerKnocksDown()
    {
        var runner = Role(0, 0, 0);
        var ahead = Role(0, 0.5f, 1);
        var behind = Role(0, -0.5f, 1, AiRoleType.Defend);
        var keeper = Role(0.5f, 0.5f, 1, AiRoleType.Goalkeeper);
        var strong = Role(-0.5f, 0.5f, 1);
        Engine.Frame();
        // The three results match the dot product of the normalized vectors: (0,0,2) against +z
        // gives 1, (1,0,0) gives 0, and (3,0,4) normalized to (0.6,0,0.8) against (0,0,-1) gives
        // -0.8.
        Assert.Equal(1f, runner.ColliderAngleJupde(new Vector3(0, 0, 2), Ahead), 4);
        Assert.Equal(0f, runner.ColliderAngleJupde(new Vector3(1, 0, 0), Ahead), 4);
        Assert.Equal(-0.8f, runner.ColliderAngleJupde(new Vector3(3, 0, 4), new Vector3(0, 0, -1)), 4);

        // Power 2 is above the runner's own, and this is what keeps this role standing although it
        // sits ahead of the runner.
        strong.Rolepower = 2;
        runner.MoveDir = Ahead;
        // At its default speed the runner knocks nobody down; only after switching to
        // FastMoveSpeed does the role straight ahead fall.
        runner.ColliderJupde();
        Assert.Equal(RoleStateType.Idle, ahead.RoleState);
        runner.MoveSpeed = runner.FastMoveSpeed;
        runner.ColliderJupde();
        Assert.Equal(RoleStateType.Fall, ahead.RoleState);
        // The fallen role is pushed along the runner's direction, and behind (dot -1), the
        // goalkeeper and the stronger role all stay Idle.
        Near(Ahead, ahead.MoveDir);
        Assert.Equal(new[] { RoleStateType.Idle, RoleStateType.Idle, RoleStateType.Idle }, new[] { behind.RoleState, keeper.RoleState, strong.RoleState });
    }

    [Fact]
    public void TackleKnocksDownTheOpponentAheadAndFreesItsBall()
    {
        var tackler = Role(0, 0, 0);
        var holder = Role(0, 0.5f, 1);
        var side = Role(0.8f, 0.3f, 1);
        var ball = Ball(0, 1.3f);
        Engine.Frame();
        ball.SetFollowPoint(holder);
        holder.BallSprite3D = ball;
        tackler.MoveDir = Ahead;

        // A tackle is refused while the tackler holds the ball, so the state stays Idle.
        tackler.BallSprite3D = ball;
        tackler.StartTackle();
        Assert.Equal(RoleStateType.Idle, tackler.RoleState);
        tackler.BallSprite3D = null;

        tackler.StartTackle();
        Assert.Equal(RoleStateType.Tackle, tackler.RoleState);
        Near(Ahead, tackler.transform.forward);
        // One tackle step moves the tackler SlowMoveSpeed × TackleSpeedMF along +z from z 0, which
        // brings it into reach of the holder at z 0.5.
        tackler.RoleTackleFun();
        Assert.Equal(tackler.SlowMoveSpeed * tackler.TackleSpeedMF, tackler.transform.position.z, 4);
        Assert.Equal(RoleStateType.Fall, holder.RoleState);
        Assert.Null(holder.BallSprite3D);
        Assert.Null(ball.roleBase);
        // The freed ball is sent along the tackle direction at 10 × TackleSpeedMF and cannot be
        // caught at once; the role off to the side at (0.8, 0.3) is not hit.
        Near(new Vector3(0, 0, 10 * tackler.TackleSpeedMF), Body(ball).velocity);
        Assert.False(ball.IsCanContact);
        Assert.Equal(RoleStateType.Idle, side.RoleState);

        // Together with the first step that makes 24 steps still in Tackle; the 25th step ends it
        // in TackleUp.
        for (int i = 0; i < 23; i++) tackler.RoleTackleFun();
        Assert.Equal(RoleStateType.Tackle, tackler.RoleState);
        tackler.RoleTackleFun();
        Assert.Equal(RoleStateType.TackleUp, tackler.RoleState);
    }

    [Fact]
    public void HitFlySlidesTheFallenRoleUntilItGetsUp()
    {
        var role = Role(1, 1, 1);
        Engine.Frame();
        role.transform.position = new Vector3(1, 0.5f, 1);
        // Starts the fall along +x; the second call with +z below leaves MoveDir at +x, so a fall
        // in progress is not redirected.
        role.StartHitFlyFun(new Vector3(1, 0, 0));
        Assert.Equal(RoleStateType.Fall, role.RoleState);
        Assert.False(role.IsCanMove);
        role.StartHitFlyFun(Ahead);
        Near(new Vector3(1, 0, 0), role.MoveDir);
        for (int i = 0; i < 10; i++) role.HitFlyFun();
        // Ten slide steps move the role 0.2 along x in all, and y stays at 0.5.
        Near(new Vector3(1.2f, 0.5f, 1), role.transform.position);

        role.FallEndEvent();
        Assert.Equal(RoleStateType.Idle, role.RoleState);
        // Once FallEndEvent has returned the role to Idle, HitFlyFun no longer moves it.
        role.HitFlyFun();
        Near(new Vector3(1.2f, 0.5f, 1), role.transform.position);
    }

    [Fact]
    public void ScorerWinRunHeadsForTheGoalThenStops()
    {
        var role = Role(0, 0, 0);
        role.GoalSprite3D = Make("AGoal", 0, 10);
        Engine.Frame();
        // Refused while the game is not in RunGame, so the state stays Idle.
        role.SetRoleWinRunFun();
        Assert.Equal(RoleStateType.Idle, role.RoleState);

        GameManager.getMe().SetGameStatType(GameStatType.RunGame);
        role.SetRoleWinRunFun();
        Assert.Equal(RoleStateType.WinRun, role.RoleState);
        // The ribbon effect is shown at the scorer's position.
        Assert.True(roles.CaiDaiSprite.activeSelf);
        Near(role.transform.position, roles.CaiDaiSprite.transform.position);
        // Ending the game does not override a win run already under way.
        role.EndGameFun();
        Assert.Equal(RoleStateType.WinRun, role.RoleState);

        // Forty steps carry the role straight toward the goal at z 10 without leaving x 0; after
        // that further steps leave it where it stopped, and a few seconds later it turns to Win.
        for (int i = 0; i < 40; i++) role.RoleWinRunFun();
        var stop = role.transform.position;
        Assert.True(stop.z > 1 && stop.x == 0, "ran to " + stop);
        role.RoleWinRunFun();
        Assert.Equal(stop, role.transform.position);
        Engine.Run(3f);
        Assert.Equal(RoleStateType.Win, role.RoleState);
    }

    [Fact]
    public void EndOfMatchPosesFollowTheResultAndTheSide()
    {
        var home = Role(0, 0, 0);
        var away = Role(2, 0, 1);
        Engine.Frame();
        // The game has to be in RunGame before EndGame, and GameIsWin is set just before the end.
        GameManager.getMe().SetGameStatType(GameStatType.RunGame);
        GameManager.getMe().GameIsWin = false;
        GameManager.getMe().SetGameStatType(GameStatType.EndGame);
        // Side 0 takes the pose of the result and side 1 the opposite; the losing side-0 role is
        // also paused.
        Assert.Equal((RoleStateType.Fail, RoleStateType.Win), (home.RoleState, away.RoleState));
        Assert.True(home.IsPause);

        GameManager.getMe().SetGameStatType(GameStatType.RunGame);
        GameManager.getMe().GameIsWin = true;
        GameManager.getMe().SetGameStatType(GameStatType.EndGame);
        Assert.Equal((RoleStateType.Win, RoleStateType.Fail), (home.RoleState, away.RoleState));
    }

    [Fact]
    public void BallFollowsItsHolderAndChangesHolders()
    {
        var ball = Ball(0, 0);
        var first = Role(3, 0, 0);
        var second = Role(-3, 0, 1);
        Engine.Frame();
        // Non-kinematic, so the ball actually travels to its holder over the frames that follow.
        Body(ball).isKinematic = false;
        ball.SetFollowPoint(first);
        first.BallSprite3D = ball;
        Engine.Run(2f);
        // After two seconds the ball rests 0.8 ahead of the holder along +z, at (3, 0, 0.8).
        Assert.True(Vector3.Distance(new Vector3(3, 0, 0.8f), ball.transform.position) < 0.1f, "ball at " + ball.transform.position);

        ball.ShootRoleGroup = 0;
        // Handing the ball to a new holder frees the old one, restarts its tackle cooldown at
        // TackIntervalDelay, and resets ShootRoleGroup to -1.
        ball.SetFollowPoint(second);
        Assert.Same(second, ball.roleBase);
        Assert.Null(first.BallSprite3D);
        Assert.Equal(first.TackIntervalDelay, first.TackInterval);
        Assert.Equal(-1f, ball.ShootRoleGroup);
    }

    [Fact]
    public void ShotTakesDirectionAndPowerOnlyFromTheHolder()
    {
        var ball = Ball(0, 0.8f);
        var holder = Role(0, 0, 1);
        var other = Role(2, 0, 0);
        Engine.Frame();
        ball.SetFollowPoint(holder);
        // The shooter does not hold the ball, so nothing changes and no last shooter is recorded.
        ball.RoleShoot(other, Ahead, 1);
        Assert.Same(holder, ball.roleBase);
        Assert.Null(ball.LastRoleBase);

        ball.RoleShoot(holder, new Vector3(0.6f, 0, 0.8f), 1.5f);
        // Direction (0.6,0,0.8) times 10 times power 1.5 gives (9,0,12); the ball loses its
        // holder, remembers it as LastRoleBase and takes its group 1.
        Near(new Vector3(9, 0, 12), Body(ball).velocity);
        Assert.Null(ball.roleBase);
        Assert.Same(holder, ball.LastRoleBase);
        Assert.Equal(1f, ball.ShootRoleGroup);
        // The ball stays uncatchable through 11 frames after the shot and becomes catchable again
        // on the 12th.
        for (int i = 0; i < 11; i++) Engine.Frame();
        Assert.False(ball.IsCanContact);
        Engine.Frame();
        Assert.True(ball.IsCanContact);
    }

    [Fact]
    public void BallSpeedIsCappedAtThirty()
    {
        var ball = Ball(0, 0);
        Engine.Frame();
        // Speed 50 is scaled down to 30 with the direction kept: (-40,0,30) becomes (-24,0,18).
        Kick(ball, new Vector3(-40, 0, 30));
        Engine.Frame();
        Near(new Vector3(-24, 0, 18), Body(ball).velocity);
        Body(ball).velocity = new Vector3(0, 0, -32);
        Engine.Frame();
        Near(new Vector3(0, 0, -30), Body(ball).velocity);
        // Speed 5 is under the cap and passes through unchanged.
        Body(ball).velocity = new Vector3(3, 0, 4);
        Engine.Frame();
        Near(new Vector3(3, 0, 4), Body(ball).velocity);
    }

    [Fact]
    public void BallBouncesStraightOffAWallAtHalfSpeed()
    {
        var ball = Ball(0, 0);
        // The wall's near face is at x 1.05; the ball, radius 0.3, reaches it after moving about
        // 0.75.
        Box("wall", 1.25f, 0, 0.4f, 10);
        Engine.Frame();
        Kick(ball, new Vector3(10, 0, 5));
        // Frames advance until the x velocity stops being positive, at most 30 of them.
        for (int i = 0; i < 30 && Body(ball).velocity.x > 0; i++) Engine.Frame();
        // From (10,0,5) the bounce gives (-5,0,0): x is reversed and halved, and z is dropped.
        Near(new Vector3(-5, 0, 0), Body(ball).velocity);
    }

    [Fact]
    public void BallInThePenaltyBoxIsMarkedAndOutOfTheGroundIsReset()
    {
        var ball = Ball(0, 0);
        // Trigger AA spans z 1 to 2, and BallGround spans -4 to 4 on both axes.
        Box("AA", 0, 1.5f, 4, 1, true);
        Box("BallGround", 0, 0, 8, 8, true);
        Engine.Frame();
        Kick(ball, new Vector3(0, 0, 15));
        // BallRestrictedArea reaches 0 while the ball is inside AA and -1 after it leaves; leaving
        // BallGround puts the ball back at the origin, at rest.
        for (int i = 0; i < 30 && ball.BallRestrictedArea != 0; i++) Engine.Frame();
        Assert.Equal(0f, ball.BallRestrictedArea);
        for (int i = 0; i < 30 && ball.BallRestrictedArea == 0; i++) Engine.Frame();
        Assert.Equal(-1f, ball.BallRestrictedArea);
        for (int i = 0; i < 30 && ball.transform.position.z > 0; i++) Engine.Frame();
        Near(Vector3.zero, ball.transform.position);
        Near(Vector3.zero, Body(ball).velocity);
    }

    [Fact]
    public void ShotIntoGoalBWinsAndCreditsTheScorer()
    {
        var player = Role(0, 0, 0, AiRoleType.Player);
        // The goal the scorer runs toward in the win run, placed away from goal box B.
        player.GoalSprite3D = Make("AGoal", 0, -10);
        roles.PlayerSprite3D = player.gameObject;
        var ball = Ball(0, 1);
        // A solid box named B at z 4 in the ball's path plays goal B.
        Box("B", 0, 4, 6, 1);
        Engine.Frame();
        GameManager.getMe().GameIsWin = false;
        GameManager.getMe().SetGameStatType(GameStatType.RunGame);
        ball.SetFollowPoint(player);
        // A shot forward at power 1.5 travels at 15, reaching B well within the 30 frames allowed.
        ball.RoleShoot(player, Ahead, 1.5f);

        string log = Log(() =>
        {
            for (int i = 0; i < 30 && GameManager.getMe().GetGameStatType() != GameStatType.EndGame; i++) Engine.Frame();
        });
        Assert.Equal(GameStatType.EndGame, GameManager.getMe().GetGameStatType());
        Assert.True(GameManager.getMe().GameIsWin);
        Assert.Equal(RoleStateType.WinRun, player.RoleState);
        Assert.Same(player.gameObject, CameraManager.getMe().FollowTarget);
        // The second daily task, index 1, goes to 1 for this goal.
        Assert.Equal(1, Data.GetTaskInfo[1].TaskNumber);
        Assert.Contains("[sound] stop GameInBG", log);
        Assert.Contains("[sound] play Win", log);
        // After the goal the ball is frozen kinematic and the goal effect is placed at it.
        Assert.True(Body(ball).isKinematic);
        Assert.True(roles.jinqiu.activeSelf);
        Near(ball.transform.position, roles.jinqiu.transform.position);
    }

    [Fact]
    public void ShotIntoGoalALosesAndLaterContactsAreIgnored()
    {
        var scorer = Role(0, 0, 1);
        scorer.GoalSprite3D = Make("BGoal", 0, 10);
        var ball = Ball(0, -1);
        Box("A", 0, -4, 6, 1);
        Box("B", 0, 2, 6, 1);
        Engine.Frame();
        GameManager.getMe().GameIsWin = true;
        GameManager.getMe().SetGameStatType(GameStatType.RunGame);
        ball.SetFollowPoint(scorer);
        // A group-1 role shoots backward into box A at z -4, which turns the result into a loss.
        ball.RoleShoot(scorer, new Vector3(0, 0, -1), 1.5f);

        string log = Log(() =>
        {
            for (int i = 0; i < 30 && GameManager.getMe().GetGameStatType() != GameStatType.EndGame; i++) Engine.Frame();
        });
        Assert.False(GameManager.getMe().GameIsWin);
        Assert.Equal(RoleStateType.WinRun, scorer.RoleState);
        Assert.Same(scorer.gameObject, CameraManager.getMe().FollowTarget);
        Assert.Contains("[sound] play Fail", log);

        // Kicked on into box B after the match has ended: the result and the goal count stay
        // unchanged.
        Kick(ball, new Vector3(0, 0, 15));
        for (int i = 0; i < 20; i++) Engine.Frame();
        Assert.True(ball.transform.position.z > 1, "ball at " + ball.transform.position);
        Assert.False(GameManager.getMe().GameIsWin);
        Assert.Equal(0, Data.GetTaskInfo[1].TaskNumber);
    }
}

