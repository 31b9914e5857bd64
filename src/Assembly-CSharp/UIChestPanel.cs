/*
 * Runs a chest reward screen that rolls a random skin, reveals it once a rewarded video ad reports
 * success, and lets the player equip it. Awake stores the singleton, subscribes to the InitGame
 * event (which hides the panel) and wires the three buttons. SetChestPanel shows the panel, resets
 * it to the closed-chest state and rolls the skin into CurSkinData and SkinType. Those fields are
 * read later by GetSkinIcon and UseButtonBackCallFun, so SetChestPanel must run before the open or
 * use buttons are pressed. Both closing and equipping hide the panel and hand control to the
 * result panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIChestPanel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so getMe returns null until an instance has awoken, and a later Awake replaces
    /// it.
    /// </summary>
    protected static UIChestPanel _instance;
    public static UIChestPanel getMe()
    {
        return _instance;
    }
    public Image SkinIcon;
    public Image ChestIcon;
    public Image ChestImage;
    public GameObject Attr;
    public Button OpenButton;
    public Button UseButton;
    public Button CloseButton;

    #region===============================================数据================================
    /// <summary>
    /// Set in RangeSkin to a third of the skin's require_num using integer division; for example,
    /// 100 gives 33.
    /// </summary>
    private int UpgradeMoney;
    /// <summary>
    /// Holds 1, 2 or 3, which selects the cloth, hat or ball icon table and equip slot.
    /// </summary>
    private int SkinType;
    private SkinData CurSkinData;

    #endregion

    #region ===============================================被调===============================
    protected virtual void Awake()
    {
        _instance = this;
        AddEvent();
    }
    void AddEvent()
    {
        // The InitGame handler hides this panel, so every game reset closes it.
        EventManager.GameOn(GameStatType.InitGame, InitGameFun);
        InitChestPanel();
    }
    /// <summary>
    /// Removes the subscription made in AddEvent, so a destroyed panel's handler is no longer
    /// invoked.
    /// </summary>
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
    #endregion

    #region ===============================================功能===============================
    void InitChestPanel()
    {
        OpenButton.onClick.AddListener(OpenButtonFun);
        UseButton.onClick.AddListener(UseButtonFun);
        CloseButton.onClick.AddListener(CloseButtonFun);
    }
    void OpenButtonFun()
    {
        SoundManager.getMe().Playbutton();
        // The chest is revealed only in OpenButtonBackCallFun; a false result leaves the chest
        // closed and the open button showing.
        UnityToAndroid.GetMe().showRewardVideoAd(OpenButtonBackCallFun);
    }
    void OpenButtonBackCallFun(bool bo)
    {
        if (bo)
        {
            ChestIcon.gameObject.SetActive(true);
            ChestImage.gameObject.SetActive(false);
            OpenButton.gameObject.SetActive(false);
            UseButton.gameObject.SetActive(true);
        }
    }
    void UseButtonFun()
    {
        SoundManager.getMe().Playbutton();
        // Equipping needs no ad, so the callback is invoked directly with true.
        UseButtonBackCallFun(true);
    }
    void UseButtonBackCallFun(bool bo)
    {
        if (bo)
        {
            //使用皮肤
            UserBaseInfo info = PlayAccount.getMe().GetUserBaseInfo;
            // skintype picks the equip slot; a type outside 1–3 changes no slot, but the account
            // is still saved and the id still passed to SetUserHasRole.
            if (CurSkinData.skintype == 1)
            {
                info.UserClothID = CurSkinData.skinid;
            }
            else if (CurSkinData.skintype == 2)
            {
                info.UserHatID = CurSkinData.skinid;
            }
            else if (CurSkinData.skintype == 3)
            {
                info.UserBallID = CurSkinData.skinid;
            }
            PlayAccount.getMe().SaveUserBaseInfo();
            PlayAccount.getMe().SetUserHasRole(CurSkinData.skinid);
            SetActive(false);
            UIResultPanel.getMe().ShowResultPanel();
        }
    }
    void CloseButtonFun()
    {
        SoundManager.getMe().Playbutton();
        SetActive(false);
        UIResultPanel.getMe().ShowResultPanel();
    }

    public void SetChestPanel()
    {
        SetActive(true);
        InitChest();
    }
    /// <summary>
    /// 初始化宝箱界面
    /// </summary>
    void InitChest()
    {
        // Resets to the closed state: open and close buttons visible, use button hidden, chest
        // image shown over a hidden icon. OpenButtonBackCallFun reverses this on ad success.
        OpenButton.gameObject.SetActive(true);
        UseButton.gameObject.SetActive(false);
        CloseButton.gameObject.SetActive(true);
        ChestIcon.gameObject.SetActive(false);
        ChestImage.gameObject.SetActive(true);

        RangeSkin();
    }
    /// <summary>
    /// 随机获取皮肤
    /// </summary>
    void RangeSkin()
    {
        // The integer overload excludes the upper bound, so this yields 1, 2 or 3.
        SkinType = Random.Range(1, 4);
        List<SkinData> RangeSkinDatas = GetSkinDatas(SkinType);
        // Picks an index from 0 to Count-1; with 4 candidates, this is 0 to 3.
        int RangeIndex = Random.Range(0, RangeSkinDatas.Count);
        CurSkinData = RangeSkinDatas[RangeIndex];
        // GetSkinIcon reads the SkinType field, so SkinType must be assigned first.
        Sprite sprite = GetSkinIcon(CurSkinData.skinid);
        UpgradeMoney = CurSkinData.require_num;
        UpgradeMoney /= 3;
        ChestIcon.sprite = sprite;
        SkinIcon.sprite = sprite;
        UpdateAttr(CurSkinData);
    }
    /// <summary>
    /// Collects config skins of the given type and prefers those the player lacks. Once every skin
    /// of that type is owned, it falls back to all of them. Example: with 5 cloth skins, 3 of them
    /// owned, it returns 2; with all 5 owned, it returns 5.
    /// </summary>
    List<SkinData> GetSkinDatas(int _type = 1)
    {
        Dictionary<int, SkinData> skinDatas = ConfigManager.getMe().GetSkinData;
        List<SkinData> list = new List<SkinData> { };
        List<SkinData> allList = new List<SkinData> { };
        foreach (SkinData values in skinDatas.Values)
        {
            if (values.skintype == _type)
            {
                if (!PlayAccount.getMe().UserIsHaveSkin(values.skinid))
                {
                    list.Add(values);
                }
                allList.Add(values);
            }
        }
        if (list.Count > 0)
            return list;
        return allList;
    }
    /// <summary>
    /// 返回版型icon
    /// </summary>
    Sprite GetSkinIcon(int id)
    {
        // The skin id is mapped to an icon id before the per-type icon lookup.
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
        // Any other SkinType logs an error and yields a null sprite.
        Debug.LogError("没有icon");
        return null;
    }
    /// <summary>
    /// 更新皮肤属性
    /// </summary>
    void UpdateAttr(SkinData skinData)
    {
        // Expects children of Attr named strength, dex, speed and shoot, each with a Text. A bonus
        // of 5 is shown as the label followed by "5%".
        Text AttrStrength = Attr.transform.Find("strength").GetComponent<Text>();
        Text AttrDex = Attr.transform.Find("dex").GetComponent<Text>();
        Text AttrSpeed = Attr.transform.Find("speed").GetComponent<Text>();
        Text AttrShoot = Attr.transform.Find("shoot").GetComponent<Text>();
        AttrStrength.text = "力量加成:" + skinData.extra_strength + "%";
        AttrDex.text = "敏捷加成:" + skinData.extra_dex + "%";
        AttrSpeed.text = "速度加成:" + skinData.extra_speed + "%";
        AttrShoot.text = "射门加成:" + skinData.extra_shoot + "%";
    }
    #endregion


}
