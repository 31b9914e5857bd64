/*
 * Keeps one GameManager alive across scenes that tracks the current game stage and builds the
 * player scene. Start loads the config and prefabs, then subscribes InitGameFun to the InitGame
 * stage. A later SetGameStatType(InitGame) therefore broadcasts through EventManager and rebuilds
 * the player, ball and camera from the PlayerStartPoint object under GameController. The public
 * flag fields are shared state that other code reads and writes on this single instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;

// 控制游戏状态的管理类
public class GameManager : MonoBehaviour
{

    #region 一 :单例模式
    /// <summary>
    /// 定义一个唯一实例给外界访问
    /// </summary>
    protected static GameManager _instance;
    /// <summary>
    /// 给外界访问的接口
    /// </summary>
    /// <value>The instance.</value>
    public static GameManager Instance
    {
        get
        {
            // An existing component in the scene is reused; a new object is created only when none
            // is found.
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameManager>();
                if (_instance == null)
                {
                    GameObject go = new GameObject();
                    // AddComponent runs Awake at once, so Awake has already assigned _instance to
                    // this component before this assignment.
                    _instance = go.AddComponent<GameManager>();
                    go.name = _instance.GetType().ToString();
                }
            }
            return _instance;
        }
    }
    public static GameManager getMe()
    {
        return Instance;
    }
    #endregion

    #region  二 附加类的继承实现，值的更改
    /// <summary>
    /// 定义唯一实例的生命周期
    /// </summary>
    protected virtual void Awake()
    {
        _instance = this;
        // Keeps the object across scene loads so the flags and the stage survive them; a later
        // Awake on another copy replaces _instance with that copy.
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// 资源是否加载完成
    /// </summary>
    [System.NonSerialized]
    public bool ResLoadIsOk = false;
    /// <summary>
    /// 游戏是否输了 
    /// </summary>
    [System.NonSerialized]
    public bool GameIsWin = true;
    /// <summary>
    /// 是否是回放游戏
    /// </summary>
    [System.NonSerialized]
    public bool GameIsReplay = false;
    /// <summary>
    /// 是否由复活
    /// </summary>
    [System.NonSerialized]
    public bool IsRevival = false;

    /// <summary>
    /// 是否第一次进入
    /// </summary>
    [System.NonSerialized]
    public bool IsFirstenter = true;

    /// <summary>
    /// 赢得的数量
    /// </summary>
    [System.NonSerialized]
    public int WinNumber = 0;
    /// <summary>
    /// 离线收益 弹出窗口
    /// </summary>
    [System.NonSerialized]
    public bool IsFirstenterOffine = false;

    [System.NonSerialized]
    public int IsFirstenterOffineRevenue = -1;
    /// <summary>
    /// 属性升级箭头
    /// </summary>
    [System.NonSerialized]
    public bool AttrUpgradeIsGuide = false;

    private GameStatType CurrectGameStatType = GameStatType.NONE;
    /// <summary>
    /// 获得当前阶段的状态
    /// </summary>
    public GameStatType GetGameStatType()
    {
        return CurrectGameStatType;
    }
    /// <summary>
    /// 设置阶段的状态
    /// </summary>
    public void SetGameStatType(GameStatType stat)
    {
        // The stage is stored before broadcasting, so handlers that call GetGameStatType already
        // see the new value.
        CurrectGameStatType = stat;
        EventManager.GameRun(stat);
    }


    #endregion


    #region  三 初始化的方法完成一些基本配置，值的更新，资源的加载等

    private void Start()
    {
        // A coroutine runs synchronously up to its first yield, so LoadConfig and then LoadRes
        // both finish inside Start before AddEvent runs.
        StartCoroutine(LoadFunIE(LoadConfig));
        StartCoroutine(LoadFunIE(LoadRes));
        AddEvent();
    }

    private void LoadConfig()
    {
        ConfigManager.getMe().LoadConfig();
    }
    private void LoadRes()
    {
        ResourcesManager.getMe().LoadPrefabs();
    }
    private IEnumerator LoadFunIE(Action action)
    {
        if (action != null)
        {
            action();
        }
        yield return null;
    }
    #endregion
    /// <summary>
    /// Public and not NonSerialized, so Unity serializes it and a value set in the Inspector
    /// replaces the 0.
    /// </summary>
    public int GameNumber = 0;

    /// <summary>
    /// Each call adds another subscription, so calling it twice makes InitGameFun run twice per
    /// InitGame broadcast.
    /// </summary>
    public void AddEvent()
    {
        EventManager.GameOn(GameStatType.InitGame, InitGameFun);
    }

    /// <summary>
    /// 初始化游戏
    /// </summary>
    /// <param name="obj">Object.</param>
    private void InitGameFun(object obj = null)
    {

        // Old role sprites are cleared first so that initialising again does not leave duplicates
        // behind.
        RoleManager.getMe().RemoveRoleSprite();
        UserBaseInfo userBaseInfo = PlayAccount.getMe().GetUserBaseInfo;
        // Transform.Find returns null when the child is missing, and reading gameObject on it then
        // throws.
        GameObject playerStartObj = GameController.getMe().gameObject.transform.Find("PlayerStartPoint").gameObject;
        RoleManager.getMe().CreatePlayerSprite3D(playerStartObj, userBaseInfo);
        RoleManager.getMe().CreateBallSprite3D(playerStartObj, userBaseInfo);
        //设置摄像机
        GameObject cameraObj = playerStartObj.transform.Find("MainCameraPoint").gameObject;
        if (cameraObj)
        {
            CameraManager.getMe().SetCameraTransform(cameraObj);
        }
    }

    /// <summary>
    /// 初始化地图信息 并生成玩家与球的对象
    /// </summary>
    public void InitMapInfoFun()
    {
        RoleManager.getMe().RemoveRoleSprite();
        GameObject map = GameController.getMe().gameObject;
        RoleManager.getMe().CreateSprite3D(map);
    }


    // 设置摄像机首次开始飞行目标
    public void SetCameraMovePoint(string movePoint, Action fun )
    {
        // Looks up movePoint as a direct child of PlayerStartPoint; fun is handed to CameraManager
        // unchanged.
        GameObject ob = GameController.getMe().gameObject.transform.Find("PlayerStartPoint").gameObject.transform.Find(movePoint).gameObject;
        CameraManager.getMe().SetCameraMovePoint(ob, fun);
        
    }

}
