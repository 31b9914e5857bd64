/*
 * Shows the attribute upgrade screen. For each of five player attributes it draws a level bar and
 * an upgrade button, with cost and mode taken from per-attribute config lists and the stored
 * level. An upgrade is paid with gold, or on every fifth level through a rewarded video; both
 * paths raise the stored attribute, save, and redraw every row. Each redraw rebuilds the rows and
 * clears button listeners first, so SetAttrPanel and each upgrade can call InitAttr again. The
 * back button returns to the main panel, and the InitGame event hides this panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIAttrPanel : MonoBehaviour
{
    protected static UIAttrPanel _instance;
    #region UI /////////////////////////////////////////////////////////////////
    public Text MoneyText;
    public Button BackButton;

    public Image AttrSpeed;
    public Image AttrSheji;
    public Image AttrMinjie;
    public Image AttrLiliang;
    public Image AttrShouru;

    #endregion

    public static UIAttrPanel getMe()
    {
        return _instance;
    }
    protected virtual void Awake()
    {
        // AddEvent binds the back button here, once per instance, so reopening the panel does not
        // add it again.
        _instance = this;
        AddEvent();
    }

    #region 事件监听/////////////////////////////////////////////////////////////
    private void AddEvent()
    {
        InitAttrPanel();
        EventManager.GameOn(GameStatType.InitGame, InitGameFun);
    }
    private void OnDestroy()
    {
        EventManager.GameOff(GameStatType.InitGame, InitGameFun);
    }
    //初始化游戏状态
    private void InitGameFun(object obj = null)
    {
        SetActive(false);
    }
    //打开关闭界面
    private void SetActive(bool bo)
    {
        this.gameObject.SetActive(bo);
    }

    #endregion
    #region 按键响应////////////////////////////////////////////////////////////
    //初始化按键
    private void InitAttrPanel()
    {
        BackButton.onClick.AddListener(BackButtonFun);
    }

    private void BackButtonFun()
    {
        SoundManager.getMe().Playbutton();
        SetActive(false);
        // Hides this panel before showing the main panel.
        UIMainPanel.getMe().ShowMainPanel();
    }


    #endregion

    public void SetAttrPanel()
    {
        SetActive(true);
        InitAttr();
        UpdateMoneyText();
    }

    private void UpdateMoneyText()
    {
        UserBaseInfo baseInfo = PlayAccount.getMe().GetUserBaseInfo;
        MoneyText.text = baseInfo.UserGold + "";
    }

    private void InitAttr()
    {
        SetAttr(AttrSpeed, UserAttr.AttrSpeed);
        SetAttr(AttrLiliang, UserAttr.AttrStrength);
        SetAttr(AttrMinjie, UserAttr.AttrDex);
        SetAttr(AttrSheji, UserAttr.AttrShoot);
        SetAttr(AttrShouru, UserAttr.AttrOffline);
    }

    private void SetAttr(Image attrImage, UserAttr userAttr)
    {
        // Stored attribute values start at 0, so level is one-based: a stored 2 shows as level 3.
        int level = PlayAccount.getMe().GetUserAttr(userAttr) + 1;
        // Row parts are found by child name: Button holding money/moneyText and ad, plus Bar and
        // BarText. If a child is renamed, Find returns null and the GetComponent call throws.
        Button upgradeButton = attrImage.transform.Find("Button").GetComponent<Button>();
        Image moneyAttrParent = upgradeButton.transform.Find("money").GetComponent<Image>();
        Text moneyText = moneyAttrParent.transform.Find("moneyText").GetComponent<Text>();
        Image adAttrParent = upgradeButton.transform.Find("ad").GetComponent<Image>();
        Image Bar = attrImage.transform.Find("Bar").GetComponent<Image>();
        Text barText = attrImage.transform.Find("BarText").GetComponent<Text>();
        int moneyAttrAdd = 0;
        int goldNumber = 0;
        switch (userAttr)
        {
            case UserAttr.AttrStrength:
                {
                    List<StrengthData> list = ConfigManager.getMe().GetStrengthData;  
                    // The list length is the level cap, and the entry at level - 1 (the stored
                    // value) holds the next upgrade's gold cost. The stored value must stay below
                    // the list count, or the index throws.
                    moneyAttrAdd = list.Count;
                    goldNumber = list[level-1].gold;
                }
                break;
            case UserAttr.AttrDex:
                {
                    List<DexData> list = ConfigManager.getMe().GetDexData;  
                    moneyAttrAdd = list.Count;
                    goldNumber = list[level - 1].gold;
                }
                break;
            case UserAttr.AttrSpeed:
                {
                    List<SpeedData> list = ConfigManager.getMe().GetSpeedData;  
                    moneyAttrAdd = list.Count;
                    goldNumber = list[level - 1].gold;
                }
                break;
            case UserAttr.AttrShoot:
                {
                    List<ShootData> list = ConfigManager.getMe().GetShootData;
                    moneyAttrAdd = list.Count;
                    goldNumber = list[level - 1].gold;
                }
                break;
            case UserAttr.AttrOffline:
                {
                    List<OffineData> list = ConfigManager.getMe().GetOffineData;  
                    moneyAttrAdd = list.Count;
                    goldNumber = list[level - 1].gold;
                }
                break;
        }
        Debug.Log(level+"/"+moneyAttrAdd);
        barText.text = level + "/" + moneyAttrAdd;
        // Level 3 of a 10-entry list shows 3/10 and fills the bar to 0.3.
        Bar.fillAmount = ((level*1f)/(moneyAttrAdd*1f));

        // At or past the cap the button is hidden and the method returns, so the speed row's
        // Streamer is not updated either.
        if (level >= moneyAttrAdd)
        {
            upgradeButton.gameObject.SetActive(false);
            return;
        }

        int moeny = goldNumber;
        // A zero gold cost shows the ad icon in place of a price.
        if(moeny == 0)
        {
            adAttrParent.gameObject.SetActive(true);
            moneyAttrParent.gameObject.SetActive(false);
        }
        else
        {
            int mygold= PlayAccount.getMe().GetUserBaseInfo.UserGold;
            adAttrParent.gameObject.SetActive(false);
            moneyAttrParent.gameObject.SetActive(true);
            moneyText.text = moeny+"";
            if (mygold >= moeny)
            {
                upgradeButton.interactable = true;
                // Listeners are cleared before adding, because each redraw would otherwise stack
                // another handler on the same button.
                upgradeButton.onClick.RemoveAllListeners();
                // On every fifth level (5, 10, 15) the upgrade needs a rewarded video even when
                // gold is enough, and no gold is charged for it.
                if(level%5==0 & level != 0)
                {
                    adAttrParent.gameObject.SetActive(true);
                    moneyAttrParent.gameObject.SetActive(false);
                    upgradeButton.onClick.AddListener(() => {
                        Debug.Log("有金币播放视频");
                        // The upgrade only happens if the ad callback reports true.
                        UnityToAndroid.GetMe().showRewardVideoAd((bool _bo) => {
                            if (_bo)
                            {
                                AdUpgradeAttrs(userAttr, moeny);
                            }
                        });
                    });
                }
                else
                {
                    upgradeButton.onClick.AddListener(() => {
                        MoenyUpgradeAttrs(userAttr, moeny);
                    });
                }          
            }
            else
            {
                // Short on gold, a fifth level can still be reached by video; any other level
                // leaves the button disabled.
                if (level % 5 == 0 & level != 0)
                {
                    upgradeButton.interactable = true;
                    upgradeButton.onClick.RemoveAllListeners();
                    adAttrParent.gameObject.SetActive(true);
                    moneyAttrParent.gameObject.SetActive(false);
                    upgradeButton.onClick.AddListener(() => {
                        Debug.Log("无金币播放视频");
                        UnityToAndroid.GetMe().showRewardVideoAd((bool _bo) => {
                            if (_bo)
                            {
                                
                                AdUpgradeAttrs(userAttr, moeny);
                            }
                        });
                    });
                }
                else
                {
                    upgradeButton.interactable = false;
                }
            }
        }

        if (userAttr == UserAttr.AttrSpeed)
        {
            // The speed row's Streamer shows only while the upgrade guide is active.
            attrImage.transform.Find("Streamer").gameObject.SetActive(GameManager.Instance.AttrUpgradeIsGuide);
        }
    }

    //提升属性(金币购买)
    private void MoenyUpgradeAttrs(UserAttr userAttr,int gold)
    {
        SoundManager.getMe().Playbutton();
        // The first gold upgrade during the guide ends the guide and records that by incrementing
        // AttrUpgradeGuide.
        if(GameManager.Instance.AttrUpgradeIsGuide)
        {
            GameManager.Instance.AttrUpgradeIsGuide = false;
            PlayAccount.getMe().UserAttrAdd(UserAttr.AttrUpgradeGuide);
        }
        PlayAccount.getMe().UserAttrAdd(userAttr);
        // The cost subtracted is the one captured when the row was drawn; InitAttr then redraws
        // every row with new costs and listeners.
        PlayAccount.getMe().GetUserBaseInfo.UserGold -= gold;
        PlayAccount.getMe().SaveUserBaseInfo();
        UpdateMoneyText();
        InitAttr();
        SoundManager.getMe().PlayAttrUpgrade();
    }
    //提升属性（视频购买）
    private void AdUpgradeAttrs(UserAttr userAttr, int gold)
    {
        SoundManager.getMe().Playbutton();
        // A video upgrade raises the level without clearing the guide or spending gold.
        PlayAccount.getMe().UserAttrAdd(userAttr);
        PlayAccount.getMe().SaveUserBaseInfo();
        UpdateMoneyText();
        InitAttr();
        SoundManager.getMe().PlayAttrUpgrade();
    }
}
