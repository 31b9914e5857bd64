// Rules of the managers that the game's jobs rest on: stage and progress, league table, daily tasks,
// trial skins, the save (PlayAccount), config lookups, events and the pool.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Loads once per process: a temp PlayerPrefs file, the example's blank art and prefabs, the config tables, a camera and GameInPanel.
static class World
{
    /// <summary>
    /// A static constructor runs once per process, before the first World.Load call, so every test
    /// shares one loaded world.
    /// </summary>
    static World()
    {
        // The process id in the file name gives each test process its own PlayerPrefs file.
        string prefs = Path.Combine(Path.GetTempPath(), "rule-tests-" + Environment.ProcessId + ".json");
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefs);
        AppDomain.CurrentDomain.ProcessExit += (s, e) => File.Delete(prefs);
        Engine.Build(() =>
        {
            Prefabs.Register();
            Engine.AddResource("Prefabs", new GameObject("Coin"));
            var camera = new GameObject("Camera");
            camera.transform.position = new Vector3(0, 10, -10);
            camera.AddComponent<Camera>();
            camera.AddComponent<CameraManager>();
            var panel = new GameObject("GameInPanel", typeof(RectTransform)).AddComponent<GameInPanel>();
            panel.DeFeng = new GameObject("DeFeng", typeof(RectTransform)).AddComponent<UnityEngine.UI.Image>();
            panel.Ball = new GameObject("Ball", typeof(RectTransform)).AddComponent<UnityEngine.UI.Image>();
        });
        // Frames advance until GameManager reports its resources loaded, capped at 1000 frames so
        // a failed load cannot loop forever.
        for (int i = 0; i < 1000 && !GameManager.getMe().ResLoadIsOk; i++) Engine.Frame();
        Engine.Run(1f);
    }

    /// <summary>
    /// Empty on purpose: calling it only triggers the static constructor.
    /// </summary>
    public static void Load() { }
}

/// <summary>
/// Base of every test: it resets the save and makes a fresh PlayAccount and DataManager before each
/// test, and destroys everything in made after it.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Every object a test creates belongs here so that Dispose destroys it.
    /// </summary>
    protected readonly List<GameObject> made = new List<GameObject>();
    protected PlayAccount Account;
    protected DataManager Data;

    protected GameTest()
    {
        World.Load();
        // Clearing PlayerPrefs before making the account and data manager means both start from a
        // blank save.
        PlayerPrefs.DeleteAll();
        Account = Make().AddComponent<PlayAccount>();
        Data = Make().AddComponent<DataManager>();
    }

    protected GameObject Make(string name = "test", float x = 0, float z = 0)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, 0, z);
        made.Add(go);
        return go;
    }

    /// <summary>
    /// A new account reads the save again, so the tests use it to check what was written; it also
    /// replaces Account.
    /// </summary>
    protected PlayAccount NewAccount() => Account = Make().AddComponent<PlayAccount>();

    // Runs an action and returns what it logged (Debug.Log and the sound lines go to standard error).
    protected static string Log(Action act)
    {
        // Standard error is swapped for a buffer and restored in finally, so a throwing action
        // still leaves the console as it was.
        var old = Console.Error;
        var log = new StringWriter();
        Console.SetError(log);
        try { act(); }
        finally { Console.SetError(old); }
        return log.ToString();
    }

    public void Dispose()
    {
        // Scripts first, as RoleManager.RemoveRoleSprite does, so that RoleBase.OnDestroy still finds its children.
        foreach (var go in made) UnityEngine.Object.Destroy(go.GetComponent<RoleBase>());
        foreach (var go in made) UnityEngine.Object.Destroy(go);
        // One frame lets the destroys take effect before the next test begins.
        Engine.Frame();
    }
}

/// <summary>
/// Checks the managers against a blank save and the loaded config tables, and uses NewAccount to
/// confirm what reaches PlayerPrefs.
/// </summary>
public class RuleTests : GameTest
{
    UserBaseInfo User => Account.GetUserBaseInfo;
    ConfigManager Config => ConfigManager.getMe();

    [Fact]
    public void StageIndexWrapsAroundTheMissionTable()
    {
        // A blank save is at stage id 1.
        Assert.Equal(1, Data.GetCurrectStageDataInfo.id);
        User.UserLevel = 1;
        User.UserLevelProgress = 3;
        // Level 1 with progress 3 gives row id 8, whose gold values are 240 for argument 0 and 100
        // for argument 1.
        Assert.Equal(8, Data.GetCurrectStageDataInfo.id);
        Assert.Equal(240, Data.GetCurrectStageDataGold(0));
        Assert.Equal(100, Data.GetCurrectStageDataGold(1));
        User.UserLevel = 2;
        User.UserLevelProgress = 1;
        // Level 2 with progress 1 gives id 2, so the lookup wraps back to the start of the mission
        // table.
        Assert.Equal(2, Data.GetCurrectStageDataInfo.id);
    }

    [Fact]
    public void StageProgressStaysWithinZeroToFourAndStageUpgradeResetsIt()
    {
        // Progress moves by the given amount and is held within 0 to 4: 3 + 5 gives 4, 4 - 1 gives
        // 3, and 3 - 10 gives 0.
        Data.StageProgressUpgrade(3);
        Assert.Equal(3, Data.StageProgress);
        Data.StageProgressUpgrade(5);
        Assert.Equal(4, Data.StageProgress);
        Data.StageProgressUpgrade(-1);
        // A freshly loaded account reads 3, so each change is written to the save.
        Assert.Equal(3, NewAccount().GetUserBaseInfo.UserLevelProgress);
        Data.StageProgressUpgrade(-10);
        Assert.Equal(0, Data.StageProgress);

        Data.StageProgressUpgrade(4);
        // With progress at 4, StageUpgrade raises the stage to 1 and sets progress back to 0.
        Data.StageUpgrade();
        NewAccount();
        Assert.Equal(1, Data.Stage);
        Assert.Equal(0, Data.StageProgress);
    }

    [Fact]
    public void TeamListTakesTheNextGroupAndExtendsPastTheLastTeam()
    {
        // The league list belongs to the shared config, so rows added by this test are trimmed in
        // finally.
        var league = Config.GetLeagueData;
        try
        {
            // A blank save sees teams 1 to 20; a score of 35 moves the window on to 11 to 30.
            Assert.Equal(new[] { 1, 20 }, new[] { Data.TeamList[0].id, Data.TeamList[19].id });
            User.UserScore = 35;
            Data.UpdateTeamList();
            Assert.Equal(new[] { 11, 30 }, new[] { Data.TeamList[0].id, Data.TeamList[19].id });

            // In the last group the table grows by a copy of itself, scores raised past the last team's.
            User.UserScore = 65;
            // At score 65 the window starts at team 21 and is still 20 rows long, using rows
            // appended past the 30 configured teams.
            Data.UpdateTeamList();
            Assert.Equal(20, Data.TeamList.Count);
            Assert.Equal(21, Data.TeamList[0].id);
            Assert.Equal("红星队", Data.TeamList[10].name);
            Assert.Equal(3 + 90 + 6, Data.TeamList[10].score);
            Assert.Equal(50 + 340, Data.TeamList[10].reward);

            // Past every team it grows again.
            User.UserScore = 200;
            Data.UpdateTeamList();
            // A second extension takes the list from 60 to 90 rows, 30 at a time.
            Assert.Equal(90, league.Count);
            Assert.Equal(3 + 186 + 6, Data.TeamList[0].score);
            Assert.Equal(20, Data.TeamList.Count);
        }
        finally
        {
            // Trims back to the 30 configured rows so other tests see the original table.
            league.RemoveRange(30, league.Count - 30);
        }
    }

    [Fact]
    public void DailyTasksScaleWithStageAndUpdatesStayWithinTheirTarget()
    {
        User.UserLevel = 2;
        var tasks = Data.GetTaskInfo;
        // At level 2 the three daily tasks are ids 0, 2 and 4, with targets and rewards taken from
        // that stage.
        Assert.Equal(new[] { 0, 2, 4 }, tasks.ConvertAll(t => t.TaskId));
        Assert.Equal(new[] { "累计赢5场比赛", "完成5个进球", "收集900枚金币" }, tasks.ConvertAll(t => t.TaskTitle));
        Assert.Equal(new[] { 5, 5, 900 }, tasks.ConvertAll(t => t.TaskArm));
        Assert.Equal(new[] { 520, 572, 624 }, tasks.ConvertAll(t => t.TaskReward));

        // The amount is added to the task with that TaskId: 3 + 10 is held at target 5, and 2 -
        // 100 is held at 0.
        Data.UpdateTaskData(2, 3);
        Assert.Equal(3, tasks[1].TaskNumber);
        Data.UpdateTaskData(2, 10);
        Assert.Equal(5, tasks[1].TaskNumber);
        Data.UpdateTaskData(0, 2);
        Data.UpdateTaskData(0, -100);
        Assert.Equal(0, tasks[0].TaskNumber);
        // The third argument sets TaskReceive to 1; a later call without it leaves the flag at 1.
        Data.UpdateTaskData(4, 0, 1);
        Data.UpdateTaskData(4, 0);
        Assert.Equal(1, tasks[2].TaskReceive);
        // No daily task has id 3, so this call changes nothing, as the saved values below show.
        Data.UpdateTaskData(3, 1);

        // The save holds them for the next session.
        var saved = Make().AddComponent<DataManager>().GetTaskInfo;
        Assert.Equal(new[] { 0, 5, 0 }, saved.ConvertAll(t => t.TaskNumber));
        Assert.Equal(new[] { 0, 0, 1 }, saved.ConvertAll(t => t.TaskReceive));

        // A refresh makes new ones for the current stage.
        User.UserLevel = 0;
        // After a refresh at level 0 the targets become 3, 3 and 500, and the saved counts start
        // again at 0.
        Assert.Equal(new[] { 3, 3, 500 }, Data.UpdateTaskInfo.ConvertAll(t => t.TaskArm));
        Assert.Equal(new[] { 0, 0, 0 }, Account.GetTaskJsonInfo.Datas.ConvertAll(t => t.TaskNumber));
    }

    [Fact]
    public void SetTaskDataMapsTaskTypesToTheThreeDailyTasks()
    {
        var tasks = Data.GetTaskInfo;
        // Called without an amount, the first task goes up by 1; the win-streak and tackle types
        // touch none of the three tasks.
        Data.SetTaskData(TaskType.累计赢n场比赛);
        Data.SetTaskData(TaskType.完成n个进球, 2);
        Data.SetTaskData(TaskType.收集n枚金币, 120);
        Data.SetTaskData(TaskType.连赢n场比赛, 1);
        Data.SetTaskData(TaskType.完成n铲球, 1);
        Assert.Equal(new[] { 1, 2, 120 }, tasks.ConvertAll(t => t.TaskNumber));
    }

    [Fact]
    public void TrialSkinOverridesOneSlotWithoutTouchingTheSave()
    {
        // Slot 1 is cloth, 2 hat and 3 ball; each call starts from the saved skins, so setting a
        // hat trial puts the cloth back to 0.
        Data.SetShiYongThemes(true, 1, 2);
        Assert.Equal((2, 21, 41), (Data.GetShiYongSkin.UserClothID, Data.GetShiYongSkin.UserHatID, Data.GetShiYongSkin.UserBallID));
        Data.SetShiYongThemes(true, 2, 23);
        Assert.Equal((0, 23, 41), (Data.GetShiYongSkin.UserClothID, Data.GetShiYongSkin.UserHatID, Data.GetShiYongSkin.UserBallID));
        Data.SetShiYongThemes(true, 3, 44);
        Assert.Equal(44, Data.GetShiYongSkin.UserBallID);
        // The save keeps its own skins throughout the trials.
        Assert.Equal((0, 21, 41), (User.UserClothID, User.UserHatID, User.UserBallID));

        User.UserHatID = 22;
        // Turning the trial off makes the trial skin match the save, including the hat changed
        // just before.
        Data.SetShiYongThemes(false);
        Assert.Equal((0, 22, 41), (Data.GetShiYongSkin.UserClothID, Data.GetShiYongSkin.UserHatID, Data.GetShiYongSkin.UserBallID));
    }

    [Fact]
    public void SetAttarNumberSumsTheEquippedSkinsExtras()
    {
        User.UserClothID = 2;
        User.UserHatID = 24;
        User.UserBallID = 44;
        Data.SetAttarNumber();
        // Each expected value is written as a sum of three terms.
        Assert.Equal(new[] { 2 + 4 + 3, 0 + 4 + 3, 5 + 4 + 3, 2 + 4 + 8 }, new[] { Data.DefaultStrength, Data.DefaultDex, Data.DefaultSpeed, Data.DefaultShoot });
    }

    [Fact]
    public void NewSaveGetsDefaultsAndRoundTripsThroughPlayerPrefs()
    {
        // A blank save gets these defaults and is written under ZQUserBaseInfo as soon as the
        // account is created.
        Assert.Equal(("玩家", "0", 0, 0, 0, 0), (User.UserName, User.UserID, User.UserLevel, User.UserLevelProgress, User.UserGold, User.UserScore));
        Assert.Equal((0, 21, 41), (User.UserClothID, User.UserHatID, User.UserBallID));
        Assert.Contains("玩家", PlayerPrefs.GetString("ZQUserBaseInfo", ""));

        User.UserGold = 1500;
        User.UserScore = 9;
        Account.SaveUserBaseInfo();
        var loaded = NewAccount().GetUserBaseInfo;
        Assert.Equal((1500, 9, 21), (loaded.UserGold, loaded.UserScore, loaded.UserHatID));

        // An empty JSON object still loads: gold falls back to 0 and the ball to its default 41.
        PlayerPrefs.SetString("ZQUserBaseInfo", "{}");
        Assert.Equal((0, 41), (NewAccount().GetUserBaseInfo.UserGold, Account.GetUserBaseInfo.UserBallID));
    }

    [Fact]
    public void OwnedSkinsAreKeptAsAPipeString()
    {
        // Skins owned from the start are 0, 21 and 41, stored as one pipe-joined string.
        Assert.Equal(new List<int> { 0, 21, 41 }, Account.M_UserHasRoleInfoDic);
        Assert.Equal("0|21|41", PlayerPrefs.GetString("UserHasRoleInfo", ""));
        Assert.False(Account.UserIsHaveSkin(22));
        Assert.Equal("存储成功", Account.SetUserHasRole(22));
        // Adding a skin already owned returns a different message and does not append it again.
        Assert.Equal("已经拥有", Account.SetUserHasRole(22));
        Assert.Equal("0|21|41|22", PlayerPrefs.GetString("UserHasRoleInfo", ""));
        Assert.True(NewAccount().UserIsHaveSkin(22));
        Account.SetUserHasRole(44);
        Assert.Equal("0|21|41|22|44", PlayerPrefs.GetString("UserHasRoleInfo", ""));
    }

    [Fact]
    public void AdCountsAccumulatePerSkin()
    {
        Assert.Equal(0, Account.GetUserRoleAdInfo(3));
        // Reading an unknown skin adds an entry with count 0; entries are stored as id|count|
        // pairs.
        Assert.Equal("3|0|", PlayerPrefs.GetString("UserRoleAdInfo", ""));
        Account.AddUserRoleAdInfo(3, 1);
        Account.AddUserRoleAdInfo(3, 1);
        Account.AddUserRoleAdInfo(44, 1);
        Assert.Equal("3|2|44|1|", PlayerPrefs.GetString("UserRoleAdInfo", ""));
        NewAccount();
        // The counts survive a reload, and a skin never counted reads 0.
        Assert.Equal((2, 1, 0), (Account.GetUserRoleAdInfo(3), Account.GetUserRoleAdInfo(44), Account.GetUserRoleAdInfo(24)));
    }

    [Fact]
    public void OfflineTimeCountsHalfHoursSinceTheLastVisit()
    {
        // The timestamp divided by 1800 gives half-hour units.
        long now = PlayAccount.GetTimeStamp() / 1800;
        Assert.Equal(0, Account.GetUserOffineTime);
        Assert.Equal(now.ToString(), PlayerPrefs.GetString("ZQUserOffineTime", ""));
        PlayerPrefs.SetString("ZQUserOffineTime", (now - 5).ToString());
        // A visit stored 5 units ago reads 5; the read stores the current time, so a second read
        // gives 0.
        Assert.Equal(5, Account.GetUserOffineTime);
        Assert.Equal(0, Account.GetUserOffineTime);
    }

    [Fact]
    public void DailyTaskRefreshIsDueOnANewDayOnly()
    {
        var today = DateTime.Now;
        Assert.True(Account.GetUserTaskTime);
        // The first read returns true and stores today's date as yyyyMMdd.
        Assert.Equal(today.ToString("yyyyMMdd"), PlayerPrefs.GetString("ZQUserTaskTime", ""));
        Assert.True(Account.GetUserTaskTime);
        // The same account still answers true, but a new account that finds today's date already
        // saved answers false; an old date makes it true again.
        Assert.False(NewAccount().GetUserTaskTime);
        PlayerPrefs.SetString("ZQUserTaskTime", "19991231");
        Assert.True(NewAccount().GetUserTaskTime);
    }

    [Fact]
    public void SkinLookupsGiveNothingForAnIdWithoutArt()
    {
        var res = ResourcesManager.getMe();
        // Skin 0 has a material; id 999 has no art, so every lookup returns null.
        Assert.NotNull(res.GetRoleMaterialDic(0));
        Assert.Null(res.GetBallMaterialDic(999));
        Assert.Null(res.GetRoleMaterialDic(999));
        Assert.Null(res.GetBallIconDic(999));
        Assert.Null(res.GetHatIconDic(999));
        Assert.Null(res.GetClothIconDic(999));
    }

    [Fact]
    public void AttributeLevelsCountUpAndPersistPerAttribute()
    {
        Assert.Equal(0, Account.GetUserAttr(UserAttr.AttrSpeed));
        Account.UserAttrAdd(UserAttr.AttrSpeed);
        Account.UserAttrAdd(UserAttr.AttrSpeed);
        Assert.Equal(2, Account.GetUserAttr(UserAttr.AttrSpeed));
        Assert.Equal(0, Account.GetUserAttr(UserAttr.AttrDex));
        // Each attribute level is kept under its own key, ZQUserAttrInfo_ followed by the
        // attribute name.
        Assert.Equal(2, PlayerPrefs.GetInt("ZQUserAttrInfo_AttrSpeed", 0));
        Assert.Equal(2, NewAccount().GetUserAttr(UserAttr.AttrSpeed));
    }

    [Fact]
    public void SkinIconIdsComeFromTheIconNameAndUnknownIdsThrow()
    {
        // Skins 0, 3, 21, 24, 41 and 44 map to icon ids 0, 3, 1, 4, 0 and 3.
        Assert.Equal(new[] { 0, 3, 1, 4, 0, 3 }, Array.ConvertAll(new[] { 0, 3, 21, 24, 41, 44 }, Config.GetSkinIconID));
        Assert.Equal(12, Config.GetSkinData.Count);
        Assert.Equal(2, Config.GetSkinData[22].skintype);
        // An id with no config row throws KeyNotFoundException rather than returning a default.
        Assert.Throws<KeyNotFoundException>(() => Config.GetSkinIconID(99));
    }

    [Fact]
    public void LookupsByIdFindTheRowOrGiveNull()
    {
        Assert.Equal("礼帽", Config.GetThemeSkinID(23).name);
        Assert.Equal(5, Config.GetThemeSkinID(23).extra_shoot);
        // Unknown ids in the theme-skin and NPC lookups return null instead of throwing.
        Assert.Null(Config.GetThemeSkinID(99));
        Assert.Equal(5, Config.GetNpcInfoConfig(3).speed);
        Assert.Null(Config.GetNpcInfoConfig(99));
    }

    [Fact]
    public void GameStatEventsReachOnlyCurrentSubscribers()
    {
        var type = (GameStatType)50;
        var got = new List<string>();
        EventDele a = o => got.Add("a" + o), b = o => got.Add("b" + o);
        // Removing a handler that was never added, or running a type that has none, does nothing.
        EventManager.GameOff(type, a);
        EventManager.GameRun(type, 0);
        EventManager.GameOn(type, a);
        EventManager.GameOn(type, b);
        EventManager.GameRun(type, 1);
        // After a is removed only b hears run 2, and after b is removed run 3 reaches nobody.
        EventManager.GameOff(type, a);
        EventManager.GameRun(type, 2);
        EventManager.GameOff(type, b);
        EventManager.GameRun(type, 3);
        EventManager.GameOn((GameStatType)100, a);
        EventManager.GameRun((GameStatType)100, 4);
        Assert.Equal(new[] { "a1", "b1", "b2" }, got);
        // Subscribing to type 100 delivers nothing and puts no key 100 in GameDic.
        Assert.False(EventManager.GameDic.ContainsKey(100));
    }

    [Fact]
    public void GameEventTrioKeepsAListPerType()
    {
        var type = (GameEventType)50;
        var got = new List<string>();
        EventDele a = o => got.Add("a" + o), b = o => got.Add("b" + o);
        // Running or removing on types that have no list is harmless.
        EventManager.GameEventRun((GameEventType)51, 0);
        EventManager.GameEventOff((GameEventType)52, a);
        EventManager.GameEventOn(type, a);
        EventManager.GameEventOn(type, b);
        // Adding a twice makes it run twice per event, in the order added; each removal takes away
        // one copy.
        EventManager.GameEventOn(type, a);
        EventManager.GameEventRun(type, 1);
        EventManager.GameEventOff(type, a);
        EventManager.GameEventRun(type, 2);
        EventManager.GameEventOff(type, a);
        EventManager.GameEventOff(type, b);
        EventManager.GameEventRun(type, 3);
        EventDele once = null;
        // A handler that removes itself while the event is running still lets b, added after it,
        // receive run 4; run 5 reaches only b.
        once = o => { got.Add("once" + o); EventManager.GameEventOff(type, once); };
        EventManager.GameEventOn(type, once);
        EventManager.GameEventOn(type, b);
        EventManager.GameEventRun(type, 4);
        EventManager.GameEventRun(type, 5);
        Assert.Equal(new[] { "a1", "b1", "a1", "b2", "a2", "once4", "b4", "b5" }, got);
    }

    [Fact]
    public void PoolHandsBackAReturnedObjectBeforeMakingANewOne()
    {
        // The pooled object is named Coin, the resource registered in World, and comes back
        // active.
        var first = PoolManager.GetPrefrabs("Coin");
        Assert.True(first.activeInHierarchy);
        Assert.Equal("Coin", first.name);
        PoolManager.RemovePrefabs(first);
        Assert.False(first.activeSelf);
        // A returned object is inactive until it is handed out again; with the pool empty the next
        // request makes a new object.
        Assert.Same(first, PoolManager.GetPrefrabs("Coin"));
        Assert.True(first.activeSelf);
        var second = PoolManager.GetPrefrabs("Coin");
        Assert.NotSame(first, second);
        // Pool objects are not in made, so the test destroys them itself.
        UnityEngine.Object.Destroy(first);
        UnityEngine.Object.Destroy(second);
    }
}
