/*
 * Shows a matchmaking screen and then hands over to the in-game panel. StartMatchPanel stops the
 * menu music, triggers the close animation, fills the task list and schedules timed steps through
 * DelayIE. At 0.5 s it shows the player info and starts opponent cycling; at 3 s it plays the open
 * animation, and 0.5 s later it closes and calls GameInPanel. Meanwhile Update refreshes the
 * opponent's name and icon every 0.2 s. On the sixth refresh it shows a tip, stops and asks
 * GameManager to set up the map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIMatchPanel : MonoBehaviour
{
    protected static UIMatchPanel _instance;
    public static UIMatchPanel getMe()
    {
        return _instance;
    }
    public Animator MatchPanelAnimator;
    public Image other;
    public Image player;
    public Image Task;
    public Text tishi;

    #region===============================================数据================================
    /// <summary>
    /// Filled with three tips in AddEvent; ShowTishi picks one at random.
    /// </summary>
    List<string> tishiList = new List<string> { };
    /// <summary>
    /// Refresh interval for the opponent; delay is the running countdown reset to this value.
    /// </summary>
    private float time = 0.2f;
    private float delay = 0.2f;
    private bool IsStart = false;
    private int Index = 0;
    #endregion

    #region ===============================================被调===============================
    protected virtual void Awake()
    {
        _instance = this;
        AddEvent();
    }
    void AddEvent()
    {
        EventManager.GameOn(GameStatType.InitGame, InitGameFun);
        tishiList = new List<string> { };
        tishiList.Add("小贴士：手指滑动屏幕移动");
        tishiList.Add("小贴士：带球移动松开手指射球");
        tishiList.Add("小贴士：无球移动松开手指滑铲");
    }
    private void OnDestroy()
    {
        EventManager.GameOff(GameStatType.InitGame, InitGameFun);
    }
    void InitGameFun(object obj = null)
    {
        SetActive(false);
    }
    private void Start()
    {

    }
    void SetActive(bool bo)
    {
        gameObject.SetActive(bo);
    }
    #endregion

    #region ===============================================功能===============================
    public void StartMatchPanel()
    {
        tishi.gameObject.SetActive(false);
        SoundManager.getMe().StopMainBG();
        // Reset on every call so a repeat match runs the cycle again.
        Index = 0;
        IsStart = false;
        SetActive(true);
        MatchPanelAnimator.SetTrigger("close");
        // These coroutines run on this object, and deactivating it stops any that are still
        // pending.
        StartCoroutine(DelayIE(0.5f, delegate ()
        {
            InitPlayerInfo();
            // Zero delay makes the first opponent refresh happen on the next Update.
            delay = 0;
            IsStart = true;
            ShowTishi();
        }));
        StartCoroutine(DelayIE(3f, delegate ()
        {
            MatchPanelAnimator.SetTrigger("open");
            tishi.gameObject.SetActive(false);
            StartCoroutine(DelayIE(0.5f, delegate ()
            {
                ClosePanel();
                GameInPanel.getMe().StartGameInPanel();
            }));
        }));
        ShowTask();
    }
    void ShowTishi()
    {
        tishi.gameObject.SetActive(true);
        int index = Random.Range(0, tishiList.Count);
        tishi.text = (tishiList[index]);
    }

    IEnumerator DelayIE(float time, System.Action action)
    {
        yield return new WaitForSeconds(time);
        if (action != null)
            action();
    }


    void InitPlayerInfo()
    {
        UserBaseInfo info = PlayAccount.getMe().GetUserBaseInfo;
        Text PlayerName = player.transform.Find("playerName").GetComponent<Text>();
        Image PlayerIcon = player.transform.Find("Image/playerIcon").GetComponent<Image>();

        PlayerName.text = info.UserName;
        int iconID = ConfigManager.getMe().GetSkinIconID(info.UserClothID);
        PlayerIcon.sprite = ResourcesManager.getMe().GetClothIconDic(iconID);
    }
    void InitOtherInfo()
    {
        if (!IsStart)
            return;
        if (delay > 0)
        {
            delay -= Time.deltaTime;
            return;
        }
        delay = time;
        Index += 1;
        Text otherName = other.transform.Find("otherName").GetComponent<Text>();
        Image otherIcon = other.transform.Find("Image/otherIcon").GetComponent<Image>();
        // The opponent's cloth value is used directly as the icon id, while the player's goes
        // through GetSkinIconID.
        int clothID = RoleManager.getMe().GetCurNPC_Cloth;
        string UserName = RoleManager.getMe().GetCurNPC_Name;
        otherName.text = UserName;
        otherIcon.sprite = ResourcesManager.getMe().GetClothIconDic(clothID);
        // Index reaches 6 on the sixth refresh, five intervals or about 1 s after cycling starts.
        if (Index > 5)
        {
            ShowTishi();
            IsStart = false;
            GameManager.getMe().InitMapInfoFun();
        }
    }

    private void Update()
    {
        InitOtherInfo();
    }
    public void ClosePanel()
    {
        DataManager.getMe().SetShiYongThemes(false, 0, 0);
        gameObject.SetActive(false);
    }
    void ShowTask()
    {
        var _TaskInfo = DataManager.getMe().GetTaskInfo;
        // Children Task1 to Task3 map to task entries 0 to 2, so at least three tasks are
        // expected.
        for (int i = 1; i <= 3; i++)
        {
            Transform TaskN = Task.transform.Find("Task" + i);
            SetTask(TaskN, _TaskInfo[i - 1]);
        }
    }
    void SetTask(Transform taskImage, TaskInfoData info)
    {
        int TaskId = info.TaskId;
        string TaskTitle = info.TaskTitle;
        int TaskArm = info.TaskArm;
        int TaskNumber = info.TaskNumber;


        Text ArmText = taskImage.transform.Find("ArmText/Text").GetComponent<Text>();
        Text NumberText = taskImage.transform.Find("NumberText/Text").GetComponent<Text>();
        ArmText.text = TaskTitle;
        // Progress is shown as current over target, for example 2/5.
        NumberText.text = TaskNumber + "/" + TaskArm;
    }
    #endregion
}
