using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

/// <summary>
/// 玩家账户信息
/// </summary>
public class PlayAccount : MonoBehaviour
{

    #region 一 :单例模式
    /// <summary>
    /// 定义一个唯一实例给外界访问
    /// </summary>
    protected static PlayAccount _instance;
    /// <summary>
    /// 给外界访问的接口
    /// </summary>
    /// <value>The instance.</value>
    public static PlayAccount Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PlayAccount>();
                if (_instance == null)
                {
                    GameObject go = new GameObject();
                    _instance = go.AddComponent<PlayAccount>();
                    go.name = _instance.GetType().ToString();
                }
            }
            return _instance;
        }
    }
    public static PlayAccount getMe()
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
        DontDestroyOnLoad(this);
    }

    public void InitPlayAccount()
    {

    }
    private string m_UserBaseInfoKey = "ZQUserBaseInfo";

    /// <summary>
    /// 玩家基本信息
    /// </summary>
    /// <value>The M user base info.</value>
    private UserBaseInfo m_UserBaseInfo;
    public UserBaseInfo GetUserBaseInfo
    {
        get
        {
            if (m_UserBaseInfo == null)
            {
                string stringKey = PlayerPrefs.GetString(m_UserBaseInfoKey, "");
                if (string.IsNullOrEmpty(stringKey)|| stringKey == "{}" || stringKey == "")
                {
                    m_UserBaseInfo = new UserBaseInfo();
                    m_UserBaseInfo.UserName = "玩家";
                    m_UserBaseInfo.UserID = "0";
                    m_UserBaseInfo.UserLevel = 0;
                    m_UserBaseInfo.UserLevelProgress = 0;
                    m_UserBaseInfo.UserGold = 0;
                    m_UserBaseInfo.UserClothID = 0;
                    m_UserBaseInfo.UserHatID = 21;
                    m_UserBaseInfo.UserBallID = 41;
                    
                    SaveUserBaseInfo();
                }
                else
                {
                    m_UserBaseInfo = JsonUtility.FromJson<UserBaseInfo>(stringKey);
                }
            }
            return m_UserBaseInfo;
        }
    }
    /// <summary>
    /// 存储玩家信息
    /// </summary>
    public void SaveUserBaseInfo()
    {
        string json = JsonUtility.ToJson(m_UserBaseInfo);
        PlayerPrefs.SetString(m_UserBaseInfoKey, json);
    }

    /// <summary>
    /// 玩家皮肤信息
    /// </summary>
    private UserBaseInfo UserSkinInfo; 
    public UserBaseInfo GetUserSkinData
    {
        get
        {
            UserSkinInfo = new UserBaseInfo();
            UserSkinInfo.UserClothID = this.GetUserBaseInfo.UserClothID;
            UserSkinInfo.UserHatID = this.GetUserBaseInfo.UserHatID;
            UserSkinInfo.UserBallID = this.GetUserBaseInfo.UserBallID;
            return UserSkinInfo;
        }
    }
    private string m_UserHasRoleInfoStr = "";
    private string m_UserHasRoleInfoKey = "UserHasRoleInfo";
    /// <summary>
    /// 玩家拥有皮肤管理
    /// </summary>
    private List<int> m_UserHasRoleInfoDic;
    public List<int> M_UserHasRoleInfoDic
    {
        get
        {
            if (m_UserHasRoleInfoDic == null)
            {
                m_UserHasRoleInfoDic = new List<int>();
                m_UserHasRoleInfoStr = PlayerPrefs.GetString(m_UserHasRoleInfoKey, "");
                if (string.IsNullOrEmpty(m_UserHasRoleInfoStr) || m_UserHasRoleInfoStr == "{}" || m_UserHasRoleInfoStr == "")
                {
                    UserBaseInfo userBaseInfo = this.GetUserBaseInfo;
                    m_UserHasRoleInfoStr = userBaseInfo.UserClothID + "|" + userBaseInfo.UserHatID + "|" + userBaseInfo.UserBallID;
                    PlayerPrefs.SetString(m_UserHasRoleInfoKey, m_UserHasRoleInfoStr);
                }

                string[] array = m_UserHasRoleInfoStr.Split('|');
                if (array.Length > 0)
                {
                    for (int a = 0; a < array.Length; a++)
                    {
                        int skinId = int.Parse(array[a]);
                        m_UserHasRoleInfoDic.Add(skinId);
                    }
                }
            }

            return m_UserHasRoleInfoDic;
        }

    }
    /// <summary>
    /// 判断玩家是否拥有皮肤
    /// </summary>
    public bool UserIsHaveSkin(int id)
    {
        if (M_UserHasRoleInfoDic.IndexOf(id) == -1)
        {
           return false;
        }
        return true;
    }
    #region  玩家 广告 / 成就 获得皮肤等信息管理

    private string m_UserRoleAdInfoStr = "";
    private string m_UserRoleAdInfoKey = "UserRoleAdInfo";

    /// <summary>
    /// 玩家拥有皮肤管理
    /// </summary>
    private Dictionary<int, int> m_UserRoleAdInfoDic;

    public Dictionary<int, int> M_UserRoleAdInfoDic
    {
        get
        {
            if (m_UserRoleAdInfoDic == null)
            {
                m_UserRoleAdInfoDic = new Dictionary<int, int>();
                m_UserRoleAdInfoStr = PlayerPrefs.GetString(m_UserRoleAdInfoKey, "");
                if (string.IsNullOrEmpty(m_UserRoleAdInfoStr) || m_UserRoleAdInfoStr == "{}" || m_UserRoleAdInfoStr == "")
                {
                    m_UserRoleAdInfoStr = "";
                    PlayerPrefs.SetString(m_UserRoleAdInfoKey, m_UserRoleAdInfoStr);
                }

                string[] array = m_UserRoleAdInfoStr.Split('|');
                if (array.Length >= 2)
                {
                    int length = array.Length / 2;
                    for (int a = 0; a < length; a++)
                    {
                        int skinId = int.Parse(array[a * 2]);
                        int adCount = int.Parse(array[a * 2 + 1]);
                        m_UserRoleAdInfoDic.Add(skinId, adCount);
                    }
                }
            }
            return m_UserRoleAdInfoDic;
        }
    }

    /// <summary>
    /// 获得  宝箱外观 读取存储的次数
    /// </summary>
    /// <returns>The user role ad info.</returns>
    public int GetUserRoleAdInfo(int id)
    {
        if (!M_UserRoleAdInfoDic.ContainsKey(id))
        {
            AddUserRoleAdInfo(id, 0);
        }
        return M_UserRoleAdInfoDic[id];
    }

    /// <summary>
    /// 添加  玩家皮肤获得 应该减少次数
    /// </summary>
    public void AddUserRoleAdInfo(int key, int value)
    {
        if (m_UserRoleAdInfoDic == null)
        {
            m_UserRoleAdInfoDic = new Dictionary<int, int>();
        }
        if (!m_UserRoleAdInfoDic.ContainsKey(key))
        {
            m_UserRoleAdInfoDic.Add(key, 0);
        }
        m_UserRoleAdInfoDic[key] += value;
        SaveUserRoleAdInfo();
    }

    public string SetUserHasRole(int id)
    {
        if (M_UserHasRoleInfoDic.IndexOf(id) != -1)
        {
            return "已经拥有";
        }
        if (string.IsNullOrEmpty(m_UserHasRoleInfoStr) || m_UserHasRoleInfoStr == "")
        {
            m_UserHasRoleInfoStr = id + "";
        }
        else
        {
            m_UserHasRoleInfoStr = m_UserHasRoleInfoStr + "|" + id;
        }
        M_UserHasRoleInfoDic.Add(id);
        SaveUserHasRoleInfo();
        return "存储成功";
    }

    private void SaveUserHasRoleInfo()
    {
        PlayerPrefs.SetString(m_UserHasRoleInfoKey, m_UserHasRoleInfoStr);
    }
    /// <summary>
    /// 添加打开宝箱次数减少
    /// </summary>
    private void SaveUserRoleAdInfo()
    {
        string str = "";
        foreach (int key in m_UserRoleAdInfoDic.Keys)
        {
            int va = m_UserRoleAdInfoDic[key];
            str += key + "|" + va + "|";
        }
        m_UserRoleAdInfoStr = str;
        PlayerPrefs.SetString(m_UserRoleAdInfoKey, m_UserRoleAdInfoStr);
    }
    /// <summary>
    /// 存储信息
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="obj">Object.</param>
    public void SavePlayerPrefsInfo(string key, object obj)
    {
        string json = JsonUtility.ToJson(obj);
        PlayerPrefs.SetString(key, json);
    }

    #endregion



    #endregion

    #region  离线管理

    private string m_UserOffineTimeKey = "ZQUserOffineTime";

    /// <summary>
    /// 如果玩家第一次登陆 记录实时 else  返回离线时间
    /// </summary>
    /// <value>The get user first time login.</value>
    public int GetUserOffineTime
    {
        get
        {
            string stringKey = PlayerPrefs.GetString(m_UserOffineTimeKey, "0");
            if (string.IsNullOrEmpty(stringKey) || stringKey == "{}" || stringKey == "" || stringKey == "0")
            {
                int CurTime = (int)(GetTimeStamp() / 1800);
                PlayerPrefs.SetString(m_UserOffineTimeKey, CurTime.ToString());
                return 0;
            }
            int EndTimeStamp = int.Parse(stringKey);
            int CurTime1 = (int)(GetTimeStamp() / 1800);
            PlayerPrefs.SetString(m_UserOffineTimeKey, CurTime1.ToString());
            if (EndTimeStamp == 0)
            {
                return 0;
            }
            return CurTime1 - EndTimeStamp;
        }
    }

    /// <summary>
    /// 获取当前时间时间戳
    /// </summary>
    /// <returns>The time stamp.</returns>
    /// <param name="bflag">If set to <c>true</c> bflag.</param>
    public static long GetTimeStamp(bool bflag = true)
    {
        return Convert.ToInt64(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
    }

    #endregion


    #region  每日三任务管理
    private string m_UserTaskTimeKey = "ZQUserTaskTime";
    /// <summary>
    /// 如果玩家第一次登陆 记录实时 else  返回离线时间  0 和1 为true  首次
    /// </summary>
    /// <value>The get user first time login.</value>
    private int m_CurUserTaskTime = -1;


    public bool GetUserTaskTime
    {
        get
        {
            if (m_CurUserTaskTime < 0)
            {
                string curdata = GetCurYearMouthDay;
                string stringKey = PlayerPrefs.GetString(m_UserTaskTimeKey, "");
                if (string.IsNullOrEmpty(stringKey) || stringKey == "{}" || stringKey == "" || stringKey == "0")
                {
                    m_CurUserTaskTime = 1;
                }
                else
                {
                    if (curdata == stringKey)
                    {
                        m_CurUserTaskTime = 0;
                    }
                    else
                    {
                        m_CurUserTaskTime = 1;
                    }
                }

                PlayerPrefs.SetString(m_UserTaskTimeKey, curdata);
            }

            return m_CurUserTaskTime == 1;
        }
    }

    /// <summary>
    /// 获得当前年月日
    /// </summary>
    /// <value>The get current year mouth day.</value>
    private string GetCurYearMouthDay
    {
        get
        {
            int yaer = System.DateTime.Now.Year;
            int mouth = System.DateTime.Now.Month;
            int day = System.DateTime.Now.Day;
            return yaer + "" + mouth.ToString("00") + "" + day.ToString("00") + "";
        }
    }
    #endregion


    private string m_UserAttrKey = "ZQUserAttrInfo";//

    private Dictionary<UserAttr, int> m_UserAttrDic;

    /// <summary>
    /// 获得索取数值
    /// </summary>
    public int GetUserAttr(UserAttr userAttr)
    {
        if (m_UserAttrDic == null)
        {
            m_UserAttrDic = new Dictionary<UserAttr, int>();
        }
        if (!m_UserAttrDic.ContainsKey(userAttr))
        {
            InitAttr(userAttr);
        }

        return m_UserAttrDic[userAttr];

    }


    private void InitAttr(UserAttr userAttr)
    {
        int level = PlayerPrefs.GetInt(m_UserAttrKey + "_" + userAttr.ToString(), 0);
        m_UserAttrDic.Add(userAttr, level);
    }
    /// <summary>
    /// 存储等级数值
    /// </summary>
    public void SaveUserAttr(UserAttr userAttr)
    {
        PlayerPrefs.SetInt(m_UserAttrKey + "_" + userAttr.ToString(), m_UserAttrDic[userAttr]);
    }
    /// <summary>
    /// 增加等级数值
    /// </summary>
    public void UserAttrAdd(UserAttr userAttr)
    {
        m_UserAttrDic[userAttr]++;
        SaveUserAttr(userAttr);
    }

    /// <summary>
    /// 存储任务信息数据
    /// </summary>
    /// <param name="config">Config.</param>
    public void SaveTaskInfoDataConfig(TaskInfoDataConfig config)
    {
        string json = JsonUtility.ToJson(config);
        PlayerPrefs.SetString(TaskJsonPath, json);
    }
    private string TaskJsonPath = "ZQDayTask";
    /// <summary>
    /// 获得存储信息数据
    /// </summary>
    public TaskInfoDataConfig GetTaskJsonInfo
    {
        get
        {
            string json = PlayerPrefs.GetString(TaskJsonPath, "");
            if (json == "" || json == null)
            {
                return null;
            }
            return JsonUtility.FromJson<TaskInfoDataConfig>(json);
        }
    }




    /// <summary>
    /// 追趕球的速度
    /// </summary>
    public float SlowMoveSpeed = 0.1f;
    /// <summary>
    /// 玩家的加速度
    /// </summary>
    public float RoleAcceleration = 0.01f;
    //铲球速度倍数
    public float TackleSpeedMF = 2f;
    /// <summary>
    /// 玩家的基础速度
    /// </summary>
    public float PlayerSpeed = 0.13f;
    /// <summary>
    /// 球的正常速度
    /// </summary>
    public float BallMoveSpeed = 13;
    /// <summary>
    /// 球的减速倍数
    /// </summary>
    public float BallLinearDamping = 0.3f;

    /// <summary>
    /// 中速计算
    /// </summary>
    public float medium_speed = 1.2f;
    /// <summary>
    /// 高速计算
    /// </summary>
    public float high_speed = 1.5f;
    /// <summary>
    /// 失败倒计时状态条 每秒减少
    /// </summary>
    public float FailBarCountdown = 0.06f;


    public void Update()
    {
#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.Q))
        {
            PlayerPrefs.DeleteAll();
            Debug.Log("清理成功");
        }
#endif
    }
}
