/*
 * Shows the task list with its progress, pays rewards for finished tasks and repeats a banner ad
 * while open. SetTaskPanel fills one child of Task per task from DataManager and starts the banner
 * timer. Update then requests a banner every BannerDelay seconds until the close button stops it.
 * A finished reward video replaces the list with DataManager's updated tasks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UITaskPanel : MonoBehaviour
{
    protected static UITaskPanel _instance;

    public Text moneyText;
    public Transform Task;
    public Button TaskAdButton;
    public Button TaskButton;

    int UpgradeMoney = 0;
    int DegreeOfCompletion = 0;//完成Task的实际任务数量
    float BannerTiming;
    /// <summary>
    /// Seconds between banner requests while the panel is open.
    /// </summary>
    float BannerDelay = 15;
    bool IsShowBanner;

    public static UITaskPanel getMe()
    {
        return _instance;
    }

    protected virtual void Awake()
    {
        _instance = this;
        AddEvent();
    }

    void AddEvent()
    {
        InitTaskPanel();

        EventManager.GameOn(GameStatType.InitGame, InitGameFun);
    }
    private void OnDestroy()
    {
        EventManager.GameOff(GameStatType.InitGame, InitGameFun);
    }

    void InitGameFun(object obj = null)
    {
        SetActive(false);
    }

    void SetActive(bool bo)
    {
        gameObject.SetActive(bo);
    }

    void InitTaskPanel()
    {
        TaskAdButton.onClick.AddListener(TaskAdButtonFun);
        TaskButton.onClick.AddListener(TaskButtonFun);
    }


    void TaskAdButtonFun()
    {
        SoundManager.getMe().Playbutton();
        UnityToAndroid.GetMe().showRewardVideoAd((bo) =>
        {
            if (bo)//播放到最后
            {
                List<TaskInfoData> taskInfo = DataManager.Instance.UpdateTaskInfo;

                InitTaskInfo(taskInfo);

                UIWordTip.getMe().SetShowText("任务刷新完成！");
            }
        });
    }

    void TaskButtonFun()
    {
        if (DegreeOfCompletion >= 3)//完成任务
        {
            List<TaskInfoData> taskConfig = DataManager.Instance.UpdateTaskInfo;
        }

        // Stops further banner requests and resets the timer for the next open.
        SetBannerClose();

        SoundManager.getMe().Playbutton();
        SetActive(false);
        UIMainPanel.getMe().ShowMainPanel();
    }

    public void SetTaskPanel()
    {
        SetActive(true);

        UpdateMoneyText();

        //默认设置
        List<TaskInfoData> taskInfo = DataManager.getMe().GetTaskInfo;
        InitTaskInfo(taskInfo);

        //显示广告
        SetBannerShow();
    }

    void UpdateMoneyText()
    {
        var userData = PlayAccount.getMe().GetUserBaseInfo;
        moneyText.text = userData.UserGold + "";
    }

    void InitTaskInfo(List<TaskInfoData> taskConfig)
    {
        UpgradeMoney = 0;
        // Counters are reset on each fill; the task list must hold at least one entry per child of
        // Task, or the index goes out of range.
        DegreeOfCompletion = 0;
        for (int i = 0; i < Task.transform.childCount; i++)
        {
            var task = Task.transform.GetChild(i);
            SetTaskInfo(task, taskConfig[i]);
        }

        UpgradeMoney /= 6;
    }

    void SetTaskInfo(Transform taskImage, TaskInfoData info)
    {
        int id = info.TaskId;
        string taskTitle = info.TaskTitle;
        int taskArm = info.TaskArm;
        int taskNumber = info.TaskNumber;
        int taskReward = info.TaskReward;
        int taskReceive = info.TaskReceive;

        var taskInputInfo = taskImage.transform.Find("TaskArmText").GetComponent<Text>();
        var taskBar = taskImage.transform.Find("TaskBar").GetComponent<Image>();
        var taskBarInfo = taskImage.transform.Find("TaskBarText").GetComponent<Text>();
        var taskMoney = taskImage.transform.Find("Money/MoneyText").GetComponent<Text>();
        var taskOk = taskImage.transform.Find("ok").GetComponent<Image>();

        // A task counts as done only when its progress equals its target exactly.
        if (taskNumber == taskArm)//完成任务
        {
            DegreeOfCompletion += 1;
            taskMoney.transform.parent.gameObject.SetActive(false);
            taskOk.gameObject.SetActive(true);
            // An unclaimed reward is paid while the list is drawn: UpdateTaskData is called with 1
            // for the task, then the gold is added and saved.
            if (taskReceive == 0)
            {
                DataManager.Instance.UpdateTaskData(id, 0, 1);
                GetReard(taskReward);
            }
        }
        else
        {
            taskMoney.transform.parent.gameObject.SetActive(true);
            taskOk.gameObject.SetActive(false);
            taskMoney.text = taskReward + "";
        }

        taskInputInfo.text = taskTitle;
        taskBarInfo.text = taskNumber + "/" + taskArm;
        // Fill is progress over target as a float, e.g. 2/5 gives 0.4.
        taskBar.fillAmount = (taskNumber * 1f / taskArm * 1f);

        UpgradeMoney += taskReward;
    }

    void GetReard(int reward)
    {
        // Gold is changed on the account data, the text is refreshed, and then the account is
        // saved.
        PlayAccount.getMe().GetUserBaseInfo.UserGold += reward;
        UpdateMoneyText();

        PlayAccount.getMe().SaveUserBaseInfo();
    }

    private void Update()
    {
        ShowBannerFun();
    }

    void ShowBannerFun()
    {
        if (IsShowBanner == false) return;

        // BannerTiming starts at 0 on open, so the first banner is requested on the first frame
        // and then again every 15 seconds.
        if(BannerTiming > 0)
        {
            BannerTiming -= Time.deltaTime;
        }
        else
        {
            BannerTiming = BannerDelay;
            UnityToAndroid.GetMe().ShowBannerAd();
        }
    }

    void SetBannerShow()
    {
        BannerTiming = 0;
        IsShowBanner = true;
    }

    void SetBannerClose()
    {
        BannerTiming = 0;
        IsShowBanner = false;
    }
}
