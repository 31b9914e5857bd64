/*
 * Shows the skin shop for three slots (cloth, hat, ball), listing each skin as owned, buyable with
 * gold, or unlocked by watching videos. A tab button sets skinType, which ShowContent uses to
 * filter the config skins and fill the Content children, and which GetSkinIcon uses to pick the
 * icon set. Equipping, buying and video unlocks write to the player account and redraw through
 * ShowContent. Tapping an icon previews it: stat bonuses are recomputed into DataManager and the
 * model is redressed, while ShowContent or the back button put the equipped set back on the model.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class UISkinPanel : MonoBehaviour
{
    protected static UISkinPanel _instance;

    public Text MoneyText;
    public Image Attr;
    public Button BackButton;
    public Button ClothButton;
    public Button HatButton;
    public Button BallButton;
    public GameObject Content;

    List<Button> ButtonList;
    List<SkinData> CurSkinData;

    /// <summary>
    /// Current tab: 1 cloth, 2 hat, 3 ball, matching SkinData.skintype; GetSkinIcon reads it to
    /// choose the icon dictionary.
    /// </summary>
    int skinType = 1;
    /// <summary>
    /// Stat totals of the equipped set, captured by PreviewFun before it writes the previewed
    /// totals into DataManager; UpdateAttr compares against them.
    /// </summary>
    float PreviewStrength;
    float PreviewDex;
    float PreviewSpeed;
    float PreviewShoot;

    public static UISkinPanel getMe()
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
        InitSkinPanel();

        // Every InitGame event hides this panel, and the handler is removed again in OnDestroy.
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

    void InitSkinPanel()
    {
        ButtonList = new List<Button>();
        ButtonList.Add(ClothButton);
        ButtonList.Add(HatButton);
        ButtonList.Add(BallButton);

        ClothButton.onClick.AddListener(ClothButtonFun);
        HatButton.onClick.AddListener(HatButtonFun);
        BallButton.onClick.AddListener(BallButtonFun);

        BackButton.onClick.AddListener(BackButtonFun);
    }

    void BackButtonFun()
    {
        // Redressing with the saved IDs undoes any preview left on the model before the panel
        // hides; the camera then moves, and its callback shows the main panel.
        var UserBaseInfo = PlayAccount.getMe().GetUserBaseInfo;
        UpdateRoleSkin(UserBaseInfo.UserClothID, UserBaseInfo.UserHatID, UserBaseInfo.UserBallID);
        DataManager.getMe().SetAttarNumber();
        SetActive(false);

        GameManager.Instance.SetCameraMovePoint("MainCameraPoint", () =>
        {
            UIMainPanel.getMe().ShowMainPanel();
        });
    }

    void ClothButtonFun()
    {
        skinType = 1;
        SetButtonShow(ClothButton);
    }

    void HatButtonFun()
    {
        skinType = 2;
        SetButtonShow(HatButton);
    }

    void BallButtonFun()
    {
        skinType = 3;
        SetButtonShow(BallButton);
    }

    void SetButtonShow(Button button)
    {
        SoundManager.getMe().Playbutton();
        for (int i = 0; i < ButtonList.Count; i++)
        {
            Button bt = ButtonList[i];
            // Each tab has a child named select, and only the clicked tab's one stays active.
            bt.transform.Find("select").gameObject.SetActive(bt == button);
        }

        //显示皮肤Content画面
        ShowContent();
    }

    /// <summary>
    /// Entry point: opens on the cloth tab and refreshes the gold text.
    /// </summary>
    public void SetSkinPanel()
    {
        SetActive(true);
        skinType = 1;
        SetButtonShow(ClothButton);
        ShowSkinMoeny();
    }

    /// <summary>
    /// 显示皮肤界面货币
    /// </summary>
    void ShowSkinMoeny()
    {
        var userdata = PlayAccount.getMe().GetUserBaseInfo;

        MoneyText.text = userdata.UserGold + "";
    }

    void ShowContent()
    {
        // Fills children in order; with 5 children and 3 skins, children 0 to 2 show skins and
        // children 3 and 4 are hidden.
        CurSkinData = GetSkinData(skinType);

        for (int i = 0; i < Content.transform.childCount; i++)
        {
            var thisTransform = Content.transform.GetChild(i);
            if (i < CurSkinData.Count)
            {
                SetSkinImage(thisTransform, CurSkinData[i]);
            }
            else
            {
                thisTransform.gameObject.SetActive(false);
            }
        }
        DataManager.getMe().SetAttarNumber();
        // Called without the preview flag, so the arrow texts under each stat are hidden.
        UpdateAttr();
        //加载图片
        var UserBaseInfo = PlayAccount.getMe().GetUserBaseInfo;
        // The model is redressed with the saved IDs, so a preview does not survive a tab switch or
        // a purchase.
        UpdateRoleSkin(UserBaseInfo.UserClothID, UserBaseInfo.UserHatID, UserBaseInfo.UserBallID);
    }

    /// <summary>
    /// 显示具体皮肤细节
    /// </summary>
    /// <param name="tran"></param>
    /// <param name="skinData"></param>
    void SetSkinImage(Transform tran, SkinData skinData)
    {
        tran.gameObject.SetActive(true);
        var UserBaseInfo = PlayAccount.getMe().GetUserBaseInfo;
        // Each child must contain use, skinIcon (with a Button), HaveButton, VideoButton and
        // BuyButton; all are hidden first, and one is shown according to require_type.
        var has = tran.transform.Find("use");
        var skinIcon = tran.transform.Find("skinIcon").GetComponent<Image>();
        var skinIconBTn = skinIcon.GetComponent<Button>();
        var haveButton = tran.transform.Find("HaveButton").GetComponent<Button>();
        var videoButton = tran.transform.Find("VideoButton").GetComponent<Button>();
        var buyButton = tran.transform.Find("BuyButton").GetComponent<Button>();
        skinIcon.sprite = GetSkinIcon(skinData.skinid);
        haveButton.gameObject.SetActive(false);
        videoButton.gameObject.SetActive(false);
        buyButton.gameObject.SetActive(false);
        has.gameObject.SetActive(false);

        // Listeners are cleared before adding because the same children are reused on every
        // redraw; otherwise one click would also run handlers from earlier redraws.
        skinIconBTn.onClick.RemoveAllListeners();
        skinIconBTn.onClick.AddListener(() =>
        {
            PreviewFun(skinData);
        });
        //设置状态
        if (skinData.require_type == 1)
        {
            haveButton.onClick.RemoveAllListeners();
            haveButton.gameObject.SetActive(true);
            haveButton.transform.GetChild(0).gameObject.SetActive(false);
            haveButton.transform.GetChild(1).gameObject.SetActive(false);
            // Type 1 is owned: child 1 of HaveButton marks the skin as equipped when its ID is in
            // any of the three slots; otherwise child 0 is shown and clicking equips it.
            if (skinData.skinid == UserBaseInfo.UserClothID || skinData.skinid == UserBaseInfo.UserHatID || skinData.skinid == UserBaseInfo.UserBallID)
            {
                has.gameObject.SetActive(true);
                haveButton.transform.GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                haveButton.transform.GetChild(0).gameObject.SetActive(true);
                haveButton.onClick.AddListener(() =>
                {
                    HaveButtonFun(skinData);
                });
            }
        }
        else if (skinData.require_type == 2)
        {
            buyButton.onClick.RemoveAllListeners();
            buyButton.gameObject.SetActive(true);
            buyButton.transform.Find("Text").GetComponent<Text>().text = skinData.require_num + "";
            buyButton.onClick.AddListener(() =>
            {
                BuyButtonFun(skinData);
            });
        }
        else if (skinData.require_type == 3)
        {
            videoButton.onClick.RemoveAllListeners();
            videoButton.gameObject.SetActive(true);
            var adInfo = PlayAccount.getMe().GetUserRoleAdInfo(skinData.skinid);

            // Shows progress as watched count over required count, e.g. 1/3.
            videoButton.transform.Find("Text").GetComponent<Text>().text = adInfo + "/" + skinData.require_num;
            videoButton.onClick.AddListener(() => 
            {
                VideoButtonFun(skinData);
            });
        }
    }

    void HaveButtonFun(SkinData skinData)
    {
        SoundManager.getMe().Playbutton();
        var userData = PlayAccount.getMe().GetUserBaseInfo;
        // The slot is chosen by the skin's own skintype; any other value leaves all slots
        // unchanged but still saves and redraws.
        if (skinData.skintype == 1)
        {
            userData.UserClothID = skinData.skinid;
        }
        else if (skinData.skintype == 2)
        {
            userData.UserHatID = skinData.skinid;
        }
        else if (skinData.skintype == 3)
        {
            userData.UserBallID = skinData.skinid;
        }
        PlayAccount.getMe().SaveUserBaseInfo();

        RefreshFun();
    }

    void BuyButtonFun(SkinData skinData)
    {
        var userData = PlayAccount.getMe().GetUserBaseInfo;

        // Gold equal to the price is enough: 100 gold buys a skin costing 100 and leaves 0.
        if (skinData.require_num > userData.UserGold)
        {
            SoundManager.getMe().Playbutton();
            UIWordTip.getMe().SetShowText("金钱不足");
            return;
        }

        // Gold is deducted and ownership set before HaveButtonFun, which equips the skin, saves
        // the account and redraws; the gold text updates last.
        userData.UserGold -= skinData.require_num;
        PlayAccount.getMe().SetUserHasRole(skinData.skinid);
        HaveButtonFun(skinData);
        ShowSkinMoeny();
    }

    void VideoButtonFun(SkinData skinData)
    {
        SoundManager.getMe().Playbutton();
        // Off Android the callback runs at once with true. Each finished video adds 1, so with
        // require_num 3 the third finished video unlocks and equips the skin, while earlier ones
        // only redraw the counter. A false result changes nothing.
        UnityToAndroid.GetMe().showRewardVideoAd((bo) =>
        {
            if (bo)//播放到最后
            {
                PlayAccount.getMe().AddUserRoleAdInfo(skinData.skinid, 1);
                var adInfo = PlayAccount.getMe().GetUserRoleAdInfo(skinData.skinid);
                if (skinData.require_num <= adInfo)//获得皮肤
                {
                    PlayAccount.getMe().SetUserHasRole(skinData.skinid);
                    HaveButtonFun(skinData);
                }
                else
                {
                    RefreshFun();
                }
            }
        });
    }

    void PreviewFun(SkinData skinData)
    {
        DataManager.getMe().SetAttarNumber();
        // Equipped totals are saved before SetAttarNumber below overwrites DataManager with the
        // previewed set, and UpdateAttr shows the difference.
        PreviewStrength = DataManager.getMe().DefaultStrength;
        PreviewDex = DataManager.getMe().DefaultDex;
        PreviewSpeed = DataManager.getMe().DefaultSpeed;
        PreviewShoot = DataManager.getMe().DefaultShoot;
        var userData = PlayAccount.getMe().GetUserBaseInfo;
        var clothId = userData.UserClothID;
        var hatId = userData.UserHatID;
        var ballId = userData.UserBallID;

        // Only the slot of the previewed skin is swapped; the other two keep the equipped IDs.
        if (skinData.skintype == 1)
        {
            clothId = skinData.skinid;
        }
        else if (skinData.skintype == 2)
        {
            hatId = skinData.skinid;
        }
        else if (skinData.skintype == 3)
        {
            ballId = skinData.skinid;
        }
        //给预览的属性重新加载属性
        SetAttarNumber(clothId, hatId, ballId);

        UpdateAttr(true);

        UpdateRoleSkin(clothId, hatId, ballId);
    }

    void RefreshFun()
    {
        ShowContent();
    }

    Sprite GetSkinIcon(int id)
    {
        // Skin IDs map to an icon ID first. The icon set follows the open tab, and a tab outside 1
        // to 3 logs an error and returns null.
        id = ConfigManager.getMe().GetSkinIconID(id);
        if (skinType == 1)
        {
            return ResourcesManager.getMe().GetClothIconDic(id);
        }
        else if (skinType == 2)
        {
            return ResourcesManager.getMe().GetHatIconDic(id);
        }
        else if (skinType == 3)
        {
            return ResourcesManager.getMe().GetBallIconDic(id);
        }
        Debug.LogError("没有icon");
        return null;
    }

    List<SkinData> GetSkinData(int type)
    {
        // Keeps the skins whose skintype matches, in the dictionary's enumeration order.
        var allSkinDatas = ConfigManager.getMe().GetSkinData;
        var skinInfo = new List<SkinData>();
        //从玩家数据中获取
        foreach (var item in allSkinDatas.Values)
        {
            if (item.skintype == type)
            {
                // Owned skins get require_type 1 written into the config entry itself, so they
                // show as owned here and in every later list.
                if (PlayAccount.getMe().UserIsHaveSkin(item.skinid))
                {
                    item.require_type = 1;
                }
                skinInfo.Add(item);
            }
        }

        return skinInfo;
    }

    void UpdateAttr(bool bo = false)
    {
        //更新文字，
        var strengthImage = Attr.transform.Find("strength").GetComponent<Text>();
        var dexImage = Attr.transform.Find("dex").GetComponent<Text>();
        var speedImage = Attr.transform.Find("speed").GetComponent<Text>();
        var shootImage = Attr.transform.Find("shoot").GetComponent<Text>();
        // The base lines show the DataManager totals, which during a preview belong to the
        // previewed set.
        strengthImage.text = "力量加成:" + DataManager.getMe().DefaultStrength + "%";
        dexImage.text = "敏捷加成:" + DataManager.getMe().DefaultDex + "%";
        speedImage.text = "速度加成:" + DataManager.getMe().DefaultSpeed + "%";
        shootImage.text = "射门加成:" + DataManager.getMe().DefaultShoot + "%";

        var strengthTextGO = strengthImage.transform.Find("text").GetComponent<Text>();
        var dexTextGO = dexImage.transform.Find("text").GetComponent<Text>();
        var speedTextGO = speedImage.transform.Find("text").GetComponent<Text>();
        var shootTextGO = shootImage.transform.Find("text").GetComponent<Text>();
        strengthTextGO.gameObject.SetActive(bo);
        dexTextGO.gameObject.SetActive(bo);
        speedTextGO.gameObject.SetActive(bo);
        shootTextGO.gameObject.SetActive(bo);

        // In preview mode each difference is the equipped total minus the previewed total. E.g.
        // equipped strength 5 and previewed strength 8 give -3, shown as a green ↑ 3%; going from
        // 8 to 5 gives a red ↓ 3%; equal values hide the line.
        if (bo)//预览
        {
            Color upColor;
            Color downColor;
            ColorUtility.TryParseHtmlString("#00ff24", out upColor);
            ColorUtility.TryParseHtmlString("#ff0036", out downColor);
            var strengthResult = PreviewStrength - DataManager.Instance.DefaultStrength;
            strengthTextGO.gameObject.SetActive(strengthResult != 0);
            if (strengthResult < 0)//增加，
            {
                strengthTextGO.text = "↑ " + Mathf.Abs(strengthResult) + "%";
                strengthTextGO.color = upColor;
            }
            else
            {
                strengthTextGO.text = "↓ " + Mathf.Abs(strengthResult) + "%";
                strengthTextGO.color = downColor;
            }

            var dexResult = PreviewDex - DataManager.Instance.DefaultDex;
            dexTextGO.gameObject.SetActive(dexResult != 0);
            if (dexResult < 0)//增加，
            {
                dexTextGO.text = "↑ " + Mathf.Abs(dexResult) + "%";
                dexTextGO.color = upColor;
            }
            else
            {
                dexTextGO.text = "↓ " + Mathf.Abs(dexResult) + "%";
                dexTextGO.color = downColor;
            }

            var speedResult = PreviewSpeed - DataManager.Instance.DefaultSpeed;
            speedTextGO.gameObject.SetActive(speedResult != 0);
            if (speedResult < 0)//增加，
            {
                speedTextGO.text = "↑ " + Mathf.Abs(speedResult) + "%";
                speedTextGO.color = upColor;
            }
            else
            {
                speedTextGO.text = "↓ " + Mathf.Abs(speedResult) + "%";
                speedTextGO.color = downColor;
            }

            var shootResult = PreviewShoot - DataManager.Instance.DefaultShoot;
            shootTextGO.gameObject.SetActive(shootResult != 0);
            if (shootResult < 0)//增加，
            {
                shootTextGO.text = "↑ " + Mathf.Abs(shootResult) + "%";
                shootTextGO.color = upColor;
            }
            else
            {
                shootTextGO.text = "↓ " + Mathf.Abs(shootResult) + "%";
                shootTextGO.color = downColor;
            }
        }
    }

    void SetAttarNumber(int clothId, int hatId, int ballId)
    {
        // Each stat is the sum of the three pieces' extra values, e.g. strength 2 + 0 + 3 = 5;
        // GetThemeSkinID must return an entry for every ID passed.
        var cloth = ConfigManager.getMe().GetThemeSkinID(clothId);
        var hat = ConfigManager.getMe().GetThemeSkinID(hatId);
        var ball = ConfigManager.getMe().GetThemeSkinID(ballId);
        DataManager.getMe().DefaultStrength = cloth.extra_strength + hat.extra_strength + ball.extra_strength;
        DataManager.getMe().DefaultDex = cloth.extra_dex + hat.extra_dex + ball.extra_dex;
        DataManager.getMe().DefaultSpeed = cloth.extra_speed + hat.extra_speed + ball.extra_speed;
        DataManager.getMe().DefaultShoot = cloth.extra_shoot + hat.extra_shoot + ball.extra_shoot;
    }

    void UpdateRoleSkin(int clothId, int hatId, int ballId)
    {
        var player = RoleManager.getMe().PlayerSprite3D;
        // The cloth ID picks the body material directly, while the hat and the ball go through
        // their icon IDs.
        player.transform.Find("character").GetComponent<SkinnedMeshRenderer>().material = ResourcesManager.getMe().GetRoleMaterialDic(clothId);
        var hatCount = ConfigManager.getMe().GetSkinIconID(hatId);
        var cap = player.GetComponentInChildren<CapManager>().transform;
        for (int i = 0; i < cap.transform.childCount; i++)
        {
            var capGO = cap.transform.GetChild(i).gameObject;
            // Hat icon ID n shows cap child n-1 and hides the rest; icon ID 3 shows child 2, while
            // 0 or a value past the child count hides every cap.
            if (i == hatCount - 1)
            {
                capGO.SetActive(true);
            }
            else
            {
                capGO.SetActive(false);
            }
        }
        var ball = RoleManager.getMe().BallSprite3D;
        ballId = ConfigManager.getMe().GetSkinIconID(ballId);
        ball.GetComponent<MeshRenderer>().material = ResourcesManager.getMe().GetBallMaterialDic(ballId);
    }
}
