/*
 * Main menu panel: shows level and gold, locks or highlights the attribute button around the
 * upgrade tutorial, offers an offline-earnings pickup, routes buttons to other panels and times a
 * full-screen ad. Awake stores the singleton, subscribes to InitGame and wires the buttons. Both
 * InitGameFun and ShowMainPanel show the panel, refresh it through InitMainPanel and restart the
 * ad countdown that Update runs. Most buttons hide this panel before opening another. Cross-panel
 * state is kept in GameManager flags such as AttrUpgradeIsGuide and IsFirstenterOffineRevenue.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIMainPanel : MonoBehaviour
{
    protected static UIMainPanel _instance;
    public static UIMainPanel getMe()
    {
        return _instance;
    }
    public Text levelText;
    public Text MoneyText;
    public Button StartButton;
    public Button AttrButton;
    public Button PiFuButton;
    public Button LianSaiButton;
    public Button TaskButton;
    public Button MoneyButton;
    public Button MainOutButton;
    /// <summary>
    /// Shown only while an offline reward is waiting to be collected; see SetOffine.
    /// </summary>
    public GameObject _p;

    #region===============================================数据================================
    bool IsShowMianAttrAni;
    private float FunSceneAdTiming;
    /// <summary>
    /// Seconds between full-screen ads while the menu stays open.
    /// </summary>
    private float FunSceneAdDelay=60;
    private bool IsShowFunSceneAd;
    #endregion

    #region ===============================================被调===============================
    protected virtual void Awake()
    {
        _instance = this;
        AddEvent();
    }
    public void Start()
    {
    }
    void AddEvent()
    {
        EventManager.GameOn(GameStatType.InitGame, InitGameFun);
        InitMainButton();
    }
    private void OnDestroy()
    {
        EventManager.GameOff(GameStatType.InitGame, InitGameFun);
    }
    void InitGameFun(object obj=null)
    {
        SetActive(true);
        InitMainPanel();
        IsShowFunSceneAd = true;
        FunSceneAdTiming = FunSceneAdDelay;
    }
    void SetActive(bool bo)
    {
        gameObject.SetActive(bo);
    }
    #endregion

    #region ===============================================功能===============================
    void InitMainPanel()
    {
        SoundManager.getMe().PlayMainBG();
        GameManager.getMe().GameIsReplay = false;
        UserBaseInfo info = PlayAccount.getMe().GetUserBaseInfo;

        // UserLevel counts from 0, so it is shown plus one.
        levelText.text = "第 " + (info.UserLevel + 1) + " 关";
        MoneyText.text = info.UserGold + "";

        // Locks the attribute button on level 0 before progress 2 while the upgrade-guide
        // attribute is still 0. At progress exactly 2 with the guide unseen, the guide flag is
        // raised instead.
        if (info.UserLevel == 0 && info.UserLevelProgress < 2 &&PlayAccount.getMe().GetUserAttr(UserAttr.AttrUpgradeGuide)==0)
        {
            AttrButton.interactable = false;
        }
        else
        {
            AttrButton.interactable = true;
            if (info.UserLevel == 0 && info.UserLevelProgress == 2 && PlayAccount.getMe().GetUserAttr(UserAttr.AttrUpgradeGuide) == 0)
            {
                GameManager.getMe().AttrUpgradeIsGuide = true;
            }
        }
        SetAttrUpgradeIsGuide();
        SetOffine();
    }
    void InitMainButton()
    {
        StartButton.onClick.AddListener(StartButtonFun);
        AttrButton.onClick.AddListener(AttrButtonFun);
        PiFuButton.onClick.AddListener(PiFuButtonFun);
        LianSaiButton.onClick.AddListener(LianSaiButtonFun);
        TaskButton.onClick.AddListener(TaskButtonFun);
        MoneyButton.onClick.AddListener(MoneyButtonFun);
        MainOutButton.onClick.AddListener(MainOutButtonFun);
    }

    public void ShowMainPanel()
    {
        SetActive(true);
        InitMainPanel();
        IsShowFunSceneAd = true;
        FunSceneAdTiming = FunSceneAdDelay;
    }

    /// <summary>
    /// 强属性升级指导
    /// </summary>
    void SetAttrUpgradeIsGuide()
    {
        // False under the same tutorial condition that locks the button in InitMainPanel.
        bool JugdeAttr = true;
        UserBaseInfo info = PlayAccount.getMe().GetUserBaseInfo;
        if (info.UserLevel == 0 && info.UserLevelProgress < 2 && PlayAccount.getMe().GetUserAttr(UserAttr.AttrUpgradeGuide) == 0)
        {
            JugdeAttr = false;

        }

        // The first four children of AttrButton and the Hand child follow the guide flag.
        for (int i = 0; i < 4; i++)
        {
            AttrButton.transform.GetChild(i).gameObject.SetActive(GameManager.getMe().AttrUpgradeIsGuide);
        }
        var handT = AttrButton.transform.Find("Hand");
        handT.gameObject.SetActive(GameManager.getMe().AttrUpgradeIsGuide);

        var streamerT = AttrButton.transform.Find("Streamer");
        // The streamer shows when any of the five attributes' next upgrade costs no more than the
        // current gold. JupdeAttr only ever sets the flag to true, so it is cleared first.
        if (JugdeAttr)
        {
            IsShowMianAttrAni = false;
            JupdeAttr(UserAttr.AttrSpeed, info.UserGold);
            JupdeAttr(UserAttr.AttrStrength, info.UserGold);
            JupdeAttr(UserAttr.AttrShoot, info.UserGold);
            JupdeAttr(UserAttr.AttrDex, info.UserGold);
            JupdeAttr(UserAttr.AttrOffline, info.UserGold);
            streamerT.gameObject.SetActive(IsShowMianAttrAni);
        }
        else
        {
            streamerT.gameObject.SetActive(JugdeAttr);
        }

        // The hand is also shown when the last game was not won and the button is usable,
        // overriding the guide flag's hide.
        if (!GameManager.getMe().GameIsWin && AttrButton.interactable)
        {
            handT.gameObject.SetActive(true);
        }
    }
    void MoneyButtonFun()
    {
        // Pending revenue stays positive only until it is collected. Setting it to -1 blocks a
        // second payout, and the refresh updates the gold text and hides _p.
        if (GameManager.getMe().IsFirstenterOffineRevenue > 0)
        {
            SoundManager.getMe().Playbutton();
            PlayAccount.getMe().GetUserBaseInfo.UserGold += GameManager.getMe().IsFirstenterOffineRevenue;
            PlayAccount.getMe().SaveUserBaseInfo();
            GameManager.getMe().IsFirstenterOffineRevenue = -1;
            InitMainPanel();
        }
    }
    void MainOutButtonFun()
    {
        UnityToAndroid.GetMe().unityOutGame();
    }
    /// <summary>
    /// 判断抖动
    /// </summary>
    void JupdeAttr(UserAttr userAttr, int money)
    {
        // The attribute's current level indexes its config table directly, and that entry's gold
        // is the cost. Example: level 2 with gold 300 and 350 money raises the flag.
        int attrLevel = PlayAccount.getMe().GetUserAttr(userAttr);
        int UpdateMoney = 0;
        switch (userAttr)
        {
            case UserAttr.AttrStrength:
               
                UpdateMoney = ConfigManager.getMe().GetStrengthData[attrLevel].gold;
                break;
            case UserAttr.AttrDex:
                UpdateMoney = ConfigManager.getMe().GetDexData[attrLevel].gold;
                break;
            case UserAttr.AttrSpeed:
                UpdateMoney = ConfigManager.getMe().GetSpeedData[attrLevel].gold;
                break;
            case UserAttr.AttrShoot:
                UpdateMoney = ConfigManager.getMe().GetShootData[attrLevel].gold;
                break;
            case UserAttr.AttrOffline:
                UpdateMoney = ConfigManager.getMe().GetOffineData[attrLevel].gold;
                break;
        }
        if (UpdateMoney <= money)
        {
            IsShowMianAttrAni = true;
        }
    }
    void StartButtonFun()
    {
        IsShowFunSceneAd = false;
        FunSceneAdTiming = FunSceneAdDelay;
        SoundManager.getMe().Playbutton();

        // Players past stage 0, progress 1 go through the trial panel first; others start matching
        // directly.
        if (DataManager.getMe().Stage > 0 || DataManager.getMe().StageProgress > 1)
        {
            UIShiYongPanel.getMe().SetShiYong();
        }
        else
        {
            MainStartGame();
        }
    }

    public void MainStartGame() {
        SoundManager.getMe().Playbutton();
        SetActive(false);
        UIMatchPanel.getMe().StartMatchPanel();
    }

    void AttrButtonFun()
    {
        SoundManager.getMe().Playbutton();
        ClosePanel();
        UIAttrPanel.getMe().SetAttrPanel();
    }
    void PiFuButtonFun()
    {
        SoundManager.getMe().Playbutton();
        ClosePanel();
        // The skin panel opens only when the camera move completes its callback.
        GameManager.getMe().SetCameraMovePoint("SkillCameraPoint", delegate ()
        {
            UISkinPanel.getMe().SetSkinPanel();
        });
        
    }
    void LianSaiButtonFun()
    {
        SoundManager.getMe().Playbutton();
        ClosePanel();
        UILianSaiPanel.getMe().SetLianSaiPanel();
    }
    void TaskButtonFun()
    {
        SoundManager.getMe().Playbutton();
        ClosePanel();
        UITaskPanel.getMe().SetTaskPanel();
    }
    /// <summary>
    /// 离线奖励
    /// </summary>
    void SetOffine()
    { 
        // IsFirstenterOffine limits this to once per session. Offline hours are capped at 12 and
        // multiplied by the offline level's minute_in. Example: 20 hours with minute_in 50 gives
        // 12 × 50 = 600. A zero result leaves the stored revenue unchanged.
        if (!GameManager.getMe().IsFirstenterOffine)
        {
            GameManager.getMe().IsFirstenterOffine = true;
            int hours = PlayAccount.getMe().GetUserOffineTime;
            Debug.Log(hours);
            if (hours > 12)
            {
                hours = 12;
            }
            int attrLevel = PlayAccount.getMe().GetUserAttr(UserAttr.AttrOffline);
            int jbBX = ConfigManager.getMe().GetOffineData[attrLevel].minute_in;
            int revenue = hours * jbBX;
            revenue = Mathf.FloorToInt(revenue);
            if (revenue != 0)
            {
                GameManager.getMe().IsFirstenterOffineRevenue = revenue;
            }
        }
        if (GameManager.getMe().IsFirstenterOffineRevenue > 0)
        {
            _p.gameObject.SetActive(true);
        }
        else
        {
            _p.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Counts down only while IsShowFunSceneAd is set. StartButtonFun clears it, and ShowMainPanel
    /// or InitGame sets it again. Each time the countdown reaches 0, an ad is shown and the delay
    /// restarts. Update, and so the countdown, runs only while the panel is active.
    /// </summary>
    void ShowFullSceneFun()
    {
        Debug.Log(FunSceneAdTiming);
        if (!IsShowFunSceneAd)
            return;
        if(FunSceneAdTiming > 0)
        {
            FunSceneAdTiming -= Time.deltaTime;
            return;
        }
        Debug.Log(FunSceneAdTiming);
        FunSceneAdTiming = FunSceneAdDelay;
        UnityToAndroid.GetMe().showFullScreenAd();
    }

    private void Update()
    {
        ShowFullSceneFun();
    }
    public void ClosePanel()
    {
        SetActive(false);
    }
    #endregion


}
