/*
 * Drives the end-of-match screen. The public SetResultPanel counts the match and fills either the
 * win panel or the fail panel from the current stage data and the saved user info. Update then
 * advances several per-frame animations and timers that share flag fields: the win progress bar,
 * the blinking red fail segment, the fail countdown bar, and repeating full-screen and banner ad
 * timers. When the win bar finishes, SetLitInfo builds a league table, and if the player's rank
 * rises, a coroutine loop moves the player's row up one place every half second. Leaving the panel
 * sets the game state to InitGame, whose event handler hides this panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UIResultPanel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recent instance; getMe returns null until some instance has run
    /// Awake.
    /// </summary>
    protected static UIResultPanel _instance;
    public static UIResultPanel getMe() { return _instance; }


    /// <summary>
    /// Per-frame alpha step for the blinking red fail segment. SetFailBarShow flips its sign at the
    /// 0.5 and 1 bounds, so this serialized field itself changes at run time.
    /// </summary>
    [SerializeField] private float FailAlphaD = 0.02f;
    [SerializeField] public Text moneyText;

    /// <summary>
    /// Seconds between repeated full-screen ads while IsShowFunSceneAd is set, and also the wait
    /// before the first one, because every reset sets the timer to this value.
    /// </summary>
    [SerializeField] private float FunSceneAdDelay = 60;
    /// <summary>
    /// Seconds between banner requests while IsShowBanner is set; the first request comes sooner
    /// because SetBannerShow zeroes the timer.
    /// </summary>
    [SerializeField] private float BannerDelay = 15;

    [Header("Win")]
    [SerializeField] public GameObject WinPanel;
    [SerializeField] public Text WinRewardText;
    [SerializeField] public Text WinScoreText;
    [SerializeField] public Text WinLastText;
    [SerializeField] public Text WinNextText;
    [SerializeField] public Image WinBar;
    [SerializeField] public Image WinTishi;
    [SerializeField] public Button WinAdButton;
    [SerializeField] public Button WinButton;
    /// <summary>
    /// Score and gold earned by the current win. SetWinPanel sets them, and only WinButtonFun and
    /// the win ad callback pay them into the user info.
    /// </summary>
    private int GetScore;
    private int Reward;

    /// <summary>
    /// Fill amounts, as fractions of four progress steps, that the win bar animates from and to.
    /// </summary>
    private float winNowBar;
    private float winNextBar;
    private bool WinBarIsMove;

    [Header("Fail")]
    [SerializeField] public GameObject FailPanel;
    [SerializeField] public Text FailLastText;
    [SerializeField] public Text FailNextText;
    [SerializeField] public Image FailBar;
    [SerializeField] public Button FailAdButton;
    [SerializeField] public Button FailFangQiButton;
    [SerializeField] public Button FailButton;
    /// <summary>
    /// Half the stage gold, shown on the fail ad button.
    /// </summary>
    private int UpgradeMoney;

    /// <summary>
    /// Stage progress before the loss, and the progress one step lower clamped at 0; the second one
    /// is compared with child indexes of the fail bar.
    /// </summary>
    private float failNowBar;
    private float failNextBar;

    [SerializeField] public Image FailAdBar;
    /// <summary>
    /// The red child segment marking the step a loss removes; it is null when progress is already
    /// 0.
    /// </summary>
    private Image FailRedImage;
    private bool FailBarIsShow;
    /// <summary>
    /// Fill removed from the countdown bar per second; for example, 0.2 empties it in five seconds.
    /// </summary>
    private float FailAdBarDelay;
    private bool FailAdBarIsMove;

    [Header("Rank")]
    [SerializeField] public Transform Content;
    [SerializeField] public GameObject RankBox;
    [SerializeField] public Button CloseButton;

    /// <summary>
    /// League table rows in display order, including one divider row named "升级区" and one player
    /// row.
    /// </summary>
    private List<LeagueData> RankDate;
    private string playerName;
    /// <summary>
    /// Index of the player's row in RankDate. UpdateRenderRankBoxList decrements it step by step
    /// until it equals UpdateRearID, the target index for the player's new score.
    /// </summary>
    private int UpdateBeforeId = 0;
    private int UpdateRearID = 0;
    /// <summary>
    /// Reward of the last row the player passed; it is written onto the player's row when the climb
    /// ends while IsUpdateTeam is set.
    /// </summary>
    private int UpgradReward = 0;
    /// <summary>
    /// Set when the player's target row index is below 10; WinButtonFun then calls UpdateTeamList.
    /// </summary>
    private bool IsUpdateTeam = false;

    private float FunSceneAdTiming = 0;
    private bool IsShowFunSceneAd = false;

    private float BannerTiming = 0;
    private bool IsShowBanner = false;


    /// <summary>
    /// Registers the singleton and the InitGame handler; OnDestroy removes the handler again so the
    /// event never reaches a destroyed panel.
    /// </summary>
    protected virtual void Awake()
    {
        _instance = this;
        AddEvent();

    }
    public void Start()
    {
        InitResultPanel();
    }
    /// <summary>
    /// Each helper returns at once unless its own flag is set, so only the animations and timers
    /// the panel's state has switched on do any work.
    /// </summary>
    private void Update()
    {
        WinBarMove();        
        SetFailBarShow();
        SetFailADBarMove();
        ShowFullSceneFun();
        ShowBannerFun();
    }



    //添加事件
    private void AddEvent()
    {
        EventManager.GameOn(GameStatType.InitGame, InitGameFun);
    }
    private void OnDestroy()
    {
        EventManager.GameOff(GameStatType.InitGame, InitGameFun);
    }
    //初始化
    private void InitGameFun(object obj= null)
    {
        SetActive(false);
    }
    //显示/隐藏
    private void SetActive(bool bo)
    {
        this.gameObject.SetActive(bo);
    }

    /// <summary>
    /// Called from Start, so the listeners are added once per instance; calling it again would add
    /// duplicate handlers.
    /// </summary>
    private void InitResultPanel()
    {
        WinAdButton.onClick.AddListener(WinAdButtonFun);
        WinButton.onClick.AddListener(WinButtonFun);
        FailAdButton.onClick.AddListener(FailAdButtonFun);
        FailFangQiButton.onClick.AddListener(FailFangQiButtonFun);
        FailButton.onClick.AddListener(FailButtonFun);
        CloseButton.onClick.AddListener(CloseButtonFun);
    }



    //看广告按钮
    private void WinAdButtonFun()
    {
        SoundManager.getMe().Playbutton();
        // Stops the repeating full-screen ad and resets its timer before the rewarded video plays.
        IsShowFunSceneAd = false;
        FunSceneAdTiming = FunSceneAdDelay;

        UnityToAndroid.GetMe().showRewardVideoAd(WinAdButtonBackCallFun);
    }
    /// <summary>
    /// A finished video pays two extra rewards at once, and WinButtonFun later adds the base one.
    /// With Reward 100 the player gets 300 in total, which is what the text shows. Hiding the
    /// button prevents a second claim.
    /// </summary>
    private void WinAdButtonBackCallFun(bool bo)
    {
        if (bo)
        {
            PlayAccount.getMe().GetUserBaseInfo.UserGold += Reward * 2;//继续按钮再加一份基础奖励
            WinRewardText.text = "" + Reward * 3;
            PlayAccount.getMe().SaveUserBaseInfo();
            this.WinAdButton.gameObject.SetActive(false);
        }
    }

    //继续按钮
    private void WinButtonFun()
    {
        // Banks the win. Score and gold are added only here, after SetLitInfo has already ranked
        // the player with the pre-win score. Switching to InitGame then hides this panel through
        // its event handler.
        SetBannerClose();
        SoundManager.getMe().Playbutton();
        DataManager.getMe().SetTaskData(TaskType.收集n枚金币, Reward);
        UserBaseInfo data = PlayAccount.getMe().GetUserBaseInfo;
        data.UserScore += GetScore;
        data.UserGold += Reward;

        if (IsUpdateTeam) { DataManager.Instance.UpdateTeamList(); }

        PlayAccount.getMe().SaveUserBaseInfo();        

        GameManager.getMe().SetGameStatType(GameStatType.InitGame);

        // ShowFullSceneAd shows an ad only on even match counts.
        ShowFullSceneAd();
    }




    //失败看广告
    private void FailAdButtonFun()
    {
        SetBannerClose();
        SoundManager.getMe().Playbutton();
        IsShowFunSceneAd = false;
        FunSceneAdTiming = FunSceneAdDelay;
        UnityToAndroid.GetMe().showRewardVideoAd(FailAdButtonBackCallFun);
    }
    /// <summary>
    /// On success the game returns to InitGame without the StageProgressUpgrade(-1) call that
    /// FailFangQiButtonFun makes.
    /// </summary>
    private void FailAdButtonBackCallFun(bool bo)
    {
        if (bo)
        {
            GameManager.getMe().SetGameStatType(GameStatType.InitGame);
            ShowFullSceneAd();
        }
    }


    /// <summary>
    /// Accepts the loss, either from the give-up button or automatically when the countdown reaches
    /// 0. Clearing FailAdBarIsMove stops the countdown, so the timer triggers this only once. It
    /// swaps the give-up button for the plain fail button, disables the ad button and lowers stage
    /// progress by one.
    /// </summary>
    private void FailFangQiButtonFun()
    {
        if (FailRedImage != null)
        {
            FailRedImage.gameObject.SetActive(false);
        }

        FailAdBarIsMove = false;
        FailFangQiButton.gameObject.SetActive(false);
        FailButton.gameObject.SetActive(true);
        FailAdButton.interactable = false;

        DataManager.Instance.StageProgressUpgrade(-1);
    }
    //失败按钮
    private void FailButtonFun()
    {

        SetBannerClose();
        SoundManager.getMe().Playbutton();

        GameManager.getMe().SetGameStatType(GameStatType.InitGame);

        ShowFullSceneAd();
    }


    //收起排行榜
    private void CloseButtonFun()
    {
        SoundManager.getMe().Playbutton();
        RankBox.SetActive(false);
        IsShowFunSceneAd = true;

        SetBannerShow();
    }


    /// <summary>
    /// GameNumber is incremented in SetResultPanel, so this shows an ad after every second result,
    /// for example at counts 2, 4 and 6.
    /// </summary>
    private void ShowFullSceneAd()//ADS
    {
        if(GameManager.getMe().GameNumber % 2 == 0) {
            UnityToAndroid.GetMe().showFullScreenAd();
        }
    }

    //设置结算界面
    public void SetResultPanel()
    {
        SetActive(true);
        GameManager.getMe().GameIsReplay = false;
        RankBox.SetActive(false);
        GameManager.getMe().GameNumber++;
        FunSceneAdTiming = FunSceneAdDelay;

        if (GameManager.getMe().GameIsWin)
        {
            SetWinPanel();
        }
        else
        {
            SetFailPanel();
            SetBannerShow();
        }
    }
    /// <summary>
    /// Re-shows the panel without recomputing results and turns on both ad timers.
    /// </summary>
    public void ShowResultPanel()
    {
        FunSceneAdTiming = FunSceneAdDelay;
        IsShowFunSceneAd = true;
        SetActive(true);
        SetBannerShow();
    }


    /// <summary>
    /// Fills the win panel. Stage progress runs in four steps: with UserLevelProgress 2 the bar
    /// animates from 0.5 to 0.75, and with 3 it goes from 0.75 to 1, which opens the chest panel.
    /// Stage progress is raised here, before the animation, while score and gold wait for
    /// WinButtonFun.
    /// </summary>
    private void SetWinPanel()
    {
        WinPanel.SetActive(true);
        FailPanel.SetActive(false);        
        WinAdButton.gameObject.SetActive(true);

        DataManager.getMe().SetTaskData(TaskType.累计赢n场比赛, 1);
        DataManager.getMe().SetTaskData(TaskType.连赢n场比赛, 1);

        MissionData stage = DataManager.getMe().GetCurrectStageDataInfo;
        UserBaseInfo data = PlayAccount.getMe().GetUserBaseInfo;
        moneyText.text = "" + data.UserGold;


        GetScore = 3;
        IsUpdateTeam = false;
        Reward = stage.gold;
        WinRewardText.text = ""+Reward;
        int NewScore = data.UserScore + GetScore;
        WinScoreText.text = "" + NewScore;

        // The level labels show the user level plus one as the current level and plus two as the
        // next.
        int LastLv = data.UserLevel + 1;
        WinLastText.text = "" + LastLv;
        int NextLv = data.UserLevel + 2;
        WinNextText.text = "" + NextLv;
        int progress = data.UserLevelProgress;

        winNowBar = progress / (float)4;
        winNextBar = (progress + 1) / (float)4;
        if (winNextBar >= 1) { winNextBar = 1; }
        DataManager.getMe().StageProgressUpgrade(1);

        // Child 0 of WinTishi is left untouched; only the child at index progress+1 is shown, so
        // progress 1 shows child 2.
        for (int i = 1; i < WinTishi.transform.childCount; i++)
        {
            GameObject tishiItem = WinTishi.transform.GetChild(i).gameObject;
            if ((progress+1) == i)
            {
                tishiItem.SetActive(true);
            }
            else
            {
                tishiItem.SetActive(false);
            }

        }

        WinBar.fillAmount = winNowBar;

        WinBarIsMove = true;

    }



    /// <summary>
    /// Adds 0.005 fill per frame, so the speed depends on frame rate; a quarter step takes about 48
    /// frames. Once the fill comes within 0.01 of the target it snaps to it, and the end-of-win
    /// steps run once.
    /// </summary>
    private void WinBarMove()
    {
        if (!WinBarIsMove) { return; }

        float f = WinBar.fillAmount;
        f += 0.005f;

        if (f+0.01f > winNextBar)
        {
            f = winNextBar;
            WinBarIsMove = false;
            // The banner shows only when neither the chest panel nor the rank table is up; a full
            // bar then closes it again below.
            if (UIChestPanel.getMe().gameObject.activeInHierarchy == false && RankBox.gameObject.activeInHierarchy == false)
            {
                SetBannerShow();
            }
            //ADS
            if (winNextBar == 1)
            {
                SetBannerClose();
                IsShowFunSceneAd = false;

                Debug.Log("开启奖励");
                UIChestPanel.getMe().SetChestPanel();
                DataManager.getMe().StageUpgrade();
            }

            // Runs after the bar completes, so the rank climb follows the progress animation.
            SetLitInfo();
        }

        WinBar.fillAmount = f;
    }



    /// <summary>
    /// Fills the fail panel. It resets the TaskType.连赢n场比赛 task with -1000 and hides both exit
    /// buttons, leaving only the ad button and the countdown. It then draws the progress segments:
    /// progress 3 blinks red child 2 and shows yellow children 0 and 1, while progress 0 hides
    /// every segment and nothing blinks.
    /// </summary>
    private void SetFailPanel()
    {
        WinPanel.SetActive(false);
        FailPanel.SetActive(true);


        DataManager.getMe().SetTaskData(TaskType.连赢n场比赛, -1000);
        FailFangQiButton.gameObject.SetActive(false);
        FailButton.gameObject.SetActive(false);
        FailAdButton.interactable = true;
        FailAdBarIsMove = false;
        FailBarIsShow = false;
        // The countdown rate is read from the account each time the panel opens.
        FailAdBarDelay = PlayAccount.getMe().FailBarCountdown;


        MissionData stage = DataManager.getMe().GetCurrectStageDataInfo;
        UserBaseInfo data = PlayAccount.getMe().GetUserBaseInfo;
        moneyText.text = "" + data.UserGold;

        //当前关卡
        int LastLv = data.UserLevel + 1;
        FailLastText.text = "" + LastLv;
        //下一个关卡
        int NextLv = data.UserLevel + 2;
        FailNextText.text = "" + NextLv;

        int progress = data.UserLevelProgress;
        failNowBar = progress;
        failNextBar = progress - 1;
        if (failNextBar <= 0) { failNextBar = 0; }

        Transform failnowProgressBar = FailBar.transform.Find("red");
        Transform failnextProgressBar = FailBar.transform.Find("yellow");
        FailRedImage = null;
        if (failNowBar > 0)
        {
            for (int i = 0; i < failnowProgressBar.childCount; i++)
            {
                // failNextBar is a float compared with the int index; here it only ever holds
                // whole numbers.
                if (i == failNextBar)
                {
                    FailRedImage = failnowProgressBar.GetChild(i).GetComponent<Image>();
                    failnowProgressBar.GetChild(i).gameObject.SetActive(true);
                    FailBarIsShow = true;
                }
                else
                {
                    failnowProgressBar.GetChild(i).gameObject.SetActive(false);
                }
            }
            for (int i = 0; i < failnextProgressBar.childCount; i++)
            {
                if (i < failNextBar)
                {
                    failnextProgressBar.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    failnextProgressBar.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < failnowProgressBar.childCount; i++)
            {
                failnowProgressBar.GetChild(i).gameObject.SetActive(false);
            }
            for (int i = 0; i < failnextProgressBar.childCount; i++)
            {
                failnextProgressBar.GetChild(i).gameObject.SetActive(false);
            }
        }

        FailAdBar.fillAmount = 1;
        FailAdBarIsMove = true;
        // Integer division, so stage gold 15 gives 7.
        UpgradeMoney = stage.gold / 2;
        FailAdButton.transform.Find("Text").GetComponent<Text>().text = "" + UpgradeMoney;
    }
    /// <summary>
    /// Moves the red segment's alpha by FailAlphaD each frame and bounces it between 0.5 and 1; at
    /// 0.02 per frame one sweep takes 25 frames.
    /// </summary>
    private void SetFailBarShow()
    {
        if (!FailBarIsShow) { return; }

        if (FailRedImage != null)
        {
            Color color = FailRedImage.color;
            float alpha = color.a;
            alpha += FailAlphaD;
            if (alpha > 1) {
                alpha = 1;
                FailAlphaD = -FailAlphaD;
            }
            else if(alpha < 0.5f)
            {
                alpha = 0.5f;
                FailAlphaD = -FailAlphaD;
            }

            color.a = alpha;
            FailRedImage.color = color;
        }
    }
    /// <summary>
    /// Drains the countdown bar by FailAdBarDelay per second, clamped at 0. The give-up button
    /// appears when the fill is between 0.45 and 0.5 and stays shown until FailFangQiButtonFun
    /// hides it. At exactly 0 the loss is accepted automatically.
    /// </summary>
    private void SetFailADBarMove()
    {
        if(!FailAdBarIsMove) { return; }
        float f = FailAdBar.fillAmount;
        f -= FailAdBarDelay * Time.deltaTime;
        if (f < 0) { f = 0; }

        FailAdBar.fillAmount = f;

        if (f < 0.5 && f > 0.45)
        {
            FailFangQiButton.gameObject.SetActive(true);
        }
        else if (f == 0)
        {
            FailFangQiButtonFun();
        }
    }





    public void ClosePanel()
    {
        this.gameObject.SetActive(false);
    }


    /// <summary>
    /// Pressing A adds 1000 gold to the saved user info.
    /// </summary>
    private void FixedUpdate()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            PlayAccount.getMe().GetUserBaseInfo.UserGold += 1000;
            PlayAccount.getMe().SaveUserBaseInfo();
        }
    }
    /// <summary>
    /// Builds the league table and decides whether the player's rank rises. It reads TeamList at
    /// indexes 19 down to 0, so TeamList needs at least 20 rows. The player row uses the pre-win
    /// score and is placed before the first team row, in that order, whose score it equals or
    /// beats, or at the end if there is none. A divider row follows the team at index 10.
    /// </summary>
    private void SetLitInfo()
    {
        playerName = "玩家";

        UserBaseInfo userData = PlayAccount.getMe().GetUserBaseInfo;
        int Gold = userData.UserGold;
        int OldScore = userData.UserScore;
        Debug.Log(OldScore);
        RankDate = new List<LeagueData>();

        List<LeagueData> data = DataManager.getMe().TeamList;
        bool isPlayer = false;
        int index = 0;
        for (int i = 19; i >=0 ; i--)
        {            
            LeagueData d = data[i];
            if (OldScore >= d.score && !isPlayer)
            {
                isPlayer = true;

                LeagueData playerRow = new LeagueData();
                playerRow.name = playerName;
                playerRow.score = OldScore;
                playerRow.reward = Gold;
                RankDate.Add(playerRow);
                // index counts every row added before the player row, so it equals the player's
                // position in RankDate.
                UpdateBeforeId = index;
            }
            index += 1;
            LeagueData teamRow = new LeagueData();
            teamRow.name = d.name;
            teamRow.score = d.score;
            teamRow.reward = d.reward;

            RankDate.Add(teamRow);

            if (i == 10)//升级分割区
            {
                LeagueData promotionRow = new LeagueData();
                promotionRow.name = "升级区";
                promotionRow.score = 0;
                promotionRow.reward = 0;

                RankDate.Add(promotionRow);
                index += 1;
            }
        }

        if (!isPlayer)
        {
            UpdateBeforeId = RankDate.Count;
            UpdateRearID = UpdateBeforeId;
            LeagueData playerRow = new LeagueData();
            playerRow.name = playerName;
            playerRow.score = OldScore;
            playerRow.reward = Gold;
            RankDate.Add(playerRow);

        }

        // Scans up from the bottom, skipping the divider, while the new score is at least the
        // row's score. Example: the player is at 13 with a new score of 23, row 12 has 22, row 11
        // has 21, the divider at 10 is skipped and row 9 has 30, so UpdateRearID ends at 11.
        for (int i = RankDate.Count - 1; i >= 0; i--)
        {
            LeagueData d = RankDate[i];
            if (d.name != "升级区")
            {
                if (userData.UserScore + GetScore >= d.score)
                {
                    UpdateRearID = i;

                    continue;
                }

                break;
            }

        }



        if (UpdateRearID != UpdateBeforeId)
        {
            SoundManager.getMe().PlayWinAdvance();
            RankBox.SetActive(true);

            SetBannerClose();
            // A target of 9 sets IsUpdateTeam; a target of 11 does not.
            if (UpdateRearID < 10)
            {
                IsUpdateTeam = true;

            }
            // The player row takes the new score before the climb animation starts.
            RankDate[UpdateBeforeId].score = userData.UserScore + GetScore;

            ShowRankBoxList();
        }
        else
        {
            IsShowFunSceneAd = true;
        }

    }
    /// <summary>
    /// Fills one Content child per row and hides the rest, then advances the climb by one step;
    /// rows beyond Content.childCount are not displayed.
    /// </summary>
    private void ShowRankBoxList()
    {

        for (int i = 0; i < Content.childCount; i++)
        {
            Transform item = Content.GetChild(i);

            if (i < RankDate.Count)
            {
                item.gameObject.SetActive(true);
                RenderRankBoxList(item, RankDate[i], i);
            }
            else
            {
                item.gameObject.SetActive(false);
            }


        }

        UpdateRenderRankBoxList();
    }
    /// <summary>
    /// Moves the player row up one place per call and, through DelayIE, calls ShowRankBoxList again
    /// after 0.5 seconds, looping until UpdateBeforeId reaches UpdateRearID. The final pass plays
    /// the coin sound when IsUpdateTeam is set.
    /// </summary>
    private void UpdateRenderRankBoxList()
    {
        if (UpdateBeforeId == UpdateRearID)
        {
            if (IsUpdateTeam)
            {
                SoundManager.getMe().PlayGetGoldCoins();
            }
            return;
        }
        LeagueData playerRow = RankDate[UpdateBeforeId];
        LeagueData aboveRow = RankDate[UpdateBeforeId - 1];

        // The player jumps over the divider. With the player at 12, the divider at 11 and team T
        // at 10, the player moves to 10, T drops to 12 and the divider stays at 11.
        if(aboveRow.name == "升级区")
        {
            UpdateBeforeId = UpdateBeforeId - 1;
            aboveRow = RankDate[UpdateBeforeId - 1];
            RankDate[UpdateBeforeId + 1] = aboveRow;
            RankDate[UpdateBeforeId - 1] = playerRow;
        }
        else
        {
            RankDate[UpdateBeforeId] = aboveRow;
            RankDate[UpdateBeforeId - 1] = playerRow;
        }

        UpgradReward = aboveRow.reward;
        UpdateBeforeId = UpdateBeforeId - 1;
        if (UpdateBeforeId == UpdateRearID)
        {
            if (IsUpdateTeam)
            {
                RankDate[UpdateRearID].reward = UpgradReward;
            }
        }

        if(UpdateBeforeId >= UpdateRearID)
        {
            StartCoroutine(DelayIE(0.5f, () => { ShowRankBoxList(); }));
        }

    }

    /// <summary>
    /// The divider row shows the Other child; every other row shows Info. The player's row is found
    /// by name, highlighted, and shown without reward text. Rank numbers are index+1 up to index 10
    /// and the plain index after that: index 3 shows 4, and index 12 shows 12.
    /// </summary>
    private void RenderRankBoxList(Transform _box,LeagueData data,int index)
    {
        Transform _Info = _box.transform.Find("Info");
        Transform _Other = _box.transform.Find("Other");

        string Name = data.name;
        int Score = data.score;
        int Reward = data.reward;
        if (Name == "升级区")
        {
            _Info.gameObject.SetActive(false);
            _Other.gameObject.SetActive(true);
        }
        else
        {
            _Info.gameObject.SetActive(true);
            _Other.gameObject.SetActive(false);

            Transform _NameRect = _Info.transform.Find("Selected");
            Text _NumberText = _Info.transform.Find("number").GetComponent<Text>();
            Text _NameText = _Info.transform.Find("name").GetComponent<Text>();
            Text _ScoreText = _Info.transform.Find("score").GetComponent<Text>();
            Text _RewardText = _Info.transform.Find("reward").GetComponent<Text>();

            _RewardText.gameObject.SetActive(true);
            _RewardText.text = "" + Reward;
            if (Name == playerName)
            {
                _NameRect.gameObject.SetActive(true);
                _RewardText.gameObject.SetActive(false);
            }
            else
            {
                _NameRect.gameObject.SetActive(false);
            }

            if (index <= 10)
            { 
                _NumberText.text = "" + (index + 1);

            }
            else if (index > 10)
            {
                _NumberText.text = "" + (index);
            }
            _NameText.text = Name;
            _ScoreText.text = "" + Score;
            _RewardText.text = "" + Reward;

        }


    }
















    /// <summary>
    /// Waits the given number of seconds, then runs action if it is not null.
    /// </summary>
    IEnumerator DelayIE(float time, Action action)
    {
        yield return new WaitForSeconds(time);
        if (action != null) { action(); }
    }



    /// <summary>
    /// While enabled, counts FunSceneAdTiming down each frame. When it runs out, it shows a
    /// full-screen ad and restarts the count, repeating every FunSceneAdDelay seconds.
    /// </summary>
    private void ShowFullSceneFun()
    {
        if (!IsShowFunSceneAd) { return; }
        if (FunSceneAdTiming > 0) { FunSceneAdTiming -= Time.deltaTime; return; }

        FunSceneAdTiming = FunSceneAdDelay;
        UnityToAndroid.GetMe().showFullScreenAd();
        
    }



    /// <summary>
    /// Requests a banner on the frame after SetBannerShow, then every BannerDelay seconds until
    /// SetBannerClose.
    /// </summary>
    private void ShowBannerFun()
    {
        if (!IsShowBanner) { return; }
        if (BannerTiming > 0) { BannerTiming -= Time.deltaTime; return; }

        BannerTiming = BannerDelay;

        UnityToAndroid.GetMe().ShowBannerAd();
    }


    private void SetBannerShow()
    {
        BannerTiming = 0;
        IsShowBanner = true;
    }
    /// <summary>
    /// Only stops further banner requests; nothing here hides a banner that is already shown.
    /// </summary>
    private void SetBannerClose()
    {
        BannerTiming = 0;
        IsShowBanner = false;
    }

}
