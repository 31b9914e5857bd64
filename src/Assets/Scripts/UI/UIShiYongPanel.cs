/*
 * Offers a random skin trial before a match starts. SetShiYong shows the panel, picks a skin type
 * from 1 to 3 and a skin of that type, preferring ones the player does not own, and shows its
 * icon. A finished rewarded video stores the serialized stat bonuses and the trial skin in
 * DataManager before starting the match; the plain button zeroes the bonuses and starts it. While
 * the panel is open, a banner request repeats on a timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIShiYongPanel : MonoBehaviour
{
    protected static UIShiYongPanel _instance;
    public static UIShiYongPanel getMe() { return _instance; }

    [SerializeField] public Image Icon;
    [SerializeField] public Transform Attr;
    [SerializeField] public Button AdButton;
    [SerializeField] public Button Button;

    private int SkinType;
    private SkinData CurSkinData;

    [SerializeField] private float BannerDelay = 15;
    private float BannerTiming = 0;
    private bool IsShowBanner = false;


    /// <summary>
    /// Trial bonuses copied into DataManager after a finished video; UpdateAttr shows each one as a
    /// percentage.
    /// </summary>
    [SerializeField] private int ShiYongStrength = 5;
    [SerializeField] private int ShiYongDex = 5;
    [SerializeField] private int ShiYongSpeed = 5;
    [SerializeField] private int ShiYongShoot = 5;


    /// <summary>
    /// AddEvent also adds the button listeners here in Awake, once per instance.
    /// </summary>
    protected virtual void Awake()
    {
        _instance = this;
        AddEvent();

    }
    //添加事件
    private void AddEvent()
    {
        EventManager.GameOn(GameStatType.InitGame, InitGameFun);

        InitShiYong();
    }
    private void OnDestroy()
    {
        EventManager.GameOff(GameStatType.InitGame, InitGameFun);
    }
    //初始化
    private void InitGameFun(object obj = null)
    {
        SetActive(false);
    }
    //显示/隐藏
    private void SetActive(bool bo)
    {
        this.gameObject.SetActive(bo);
    }



    private void InitShiYong()
    {
        AdButton.onClick.AddListener(AdButtonFun);
        Button.onClick.AddListener(ButtonFun);
    }



    private void AdButtonFun()
    {
        SetBannerClose();
        SoundManager.getMe().Playbutton();
        UnityToAndroid.GetMe().showRewardVideoAd(AdButtonBackCallFun);
    }
    /// <summary>
    /// Only a finished video grants the trial. A failed one leaves the panel open with the banner
    /// stopped, since AdButtonFun already closed it.
    /// </summary>
    private void AdButtonBackCallFun(bool bo)
    {
        if (bo)
        {
            DataManager.getMe().ShiYongStrength = ShiYongStrength;
            DataManager.getMe().ShiYongDex = ShiYongDex;
            DataManager.getMe().ShiYongSpeed = ShiYongSpeed;
            DataManager.getMe().ShiYongShoot = ShiYongShoot;

            DataManager.getMe().SetShiYongThemes(true, SkinType,CurSkinData.skinid);

            SetActive(false);
            UIMainPanel.getMe().MainStartGame();
        }
    }

    /// <summary>
    /// Zeroing all four bonuses makes the match start with no trial bonus.
    /// </summary>
    private void ButtonFun()
    {
        SetBannerClose();
        SoundManager.getMe().Playbutton();

        DataManager.getMe().ShiYongStrength = 0;
        DataManager.getMe().ShiYongDex = 0;
        DataManager.getMe().ShiYongSpeed = 0;
        DataManager.getMe().ShiYongShoot = 0;

        SetActive(false);
        UIMainPanel.getMe().MainStartGame();
    }


    public void SetShiYong()
    {
        SetActive(true);

        RangeSkin();
        SetBannerShow();
    }

    private void RangeSkin()
    {
        // Random.Range with int arguments excludes the upper bound, so the type is 1, 2 or 3,
        // matching the three icon sources in GetSkinIcon.
        SkinType = UnityEngine.Random.Range(1, 4);
        List<SkinData> data = GetSkinDatas(SkinType);

        int id = UnityEngine.Random.Range(0, data.Count);
        CurSkinData = data[id];

        Sprite sprite = GetSkinIcon(CurSkinData.skinid);
        Icon.sprite = sprite;
    }

    /// <summary>
    /// Returns the skins of the given type that the player does not own; if every one is owned, it
    /// returns all skins of that type so a trial is still offered.
    /// </summary>
    private List<SkinData> GetSkinDatas(int _type = 1)
    {
        Dictionary<int, SkinData> SkinDatas = ConfigManager.getMe().GetSkinData;
        List<SkinData> datas = new List<SkinData>();
        List<SkinData> allDatas = new List<SkinData>();
        foreach (var item in SkinDatas.Values)
        {
            if(item.skintype == _type)
            {
                if (!PlayAccount.getMe().UserIsHaveSkin(item.skinid))
                {
                    datas.Add(item);
                }
                allDatas.Add(item);
            }
        }
        if (datas.Count > 0)
        {
            return datas;
        }
        return allDatas;
    }
    private Sprite GetSkinIcon(int id)
    {
        // The skin id is mapped to an icon id first, and SkinType picks the cloth, hat or ball
        // icon set; any other type logs an error and returns null.
        id = ConfigManager.getMe().GetSkinIconID(id);

        if (SkinType == 1)
        {
            return ResourcesManager.getMe().GetClothIconDic(id);
        }
        else if (SkinType == 2)
        {
            return ResourcesManager.getMe().GetHatIconDic(id);
        }
        else if (SkinType == 3)
        {
            return ResourcesManager.getMe().GetBallIconDic(id);
        }
        else
        {
            Debug.LogError("没有icon");
            return null;
        }
    }
    /// <summary>
    /// Fills the four stat labels and their "text" children; a bonus of 5 shows "↑ 5%".
    /// </summary>
    private void UpdateAttr()
    {
        Text AttrStrength = Attr.transform.Find("strength").GetComponent<Text>();
        Text AttrDex = Attr.transform.Find("dex").GetComponent<Text>();
        Text AttrSpeed = Attr.transform.Find("speed").GetComponent<Text>();
        Text AttrShoot = Attr.transform.Find("shoot").GetComponent<Text>();

        Text StrengthAdd = AttrStrength.transform.Find("text").GetComponent<Text>();
        Text DexAdd = AttrDex.transform.Find("text").GetComponent<Text>();
        Text SpeedAdd = AttrSpeed.transform.Find("text").GetComponent<Text>();
        Text ShootAdd = AttrShoot.transform.Find("text").GetComponent<Text>();

        AttrStrength.text = "力量累加:";
        AttrDex.text = "敏捷累加:";
        AttrSpeed.text = "速度累加:";
        AttrShoot.text = "射门累加:";

        StrengthAdd.text = "↑ " + ShiYongStrength+"%";
        DexAdd.text = "↑ " + ShiYongDex + "%";
        SpeedAdd.text = "↑ " + ShiYongSpeed + "%";
        ShootAdd.text = "↑ " + ShiYongShoot + "%";
    }


    private void Update()
    {
        ShowBannerFun();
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
    private void SetBannerClose()
    {
        BannerTiming = 0;
        IsShowBanner = false;
    }

}
