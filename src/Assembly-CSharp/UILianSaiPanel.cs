/*
 * Builds a league table from DataManager's team list plus the player's score and gold, then fills
 * the prebuilt row objects under Content. SetLianSaiPanel shows the panel and calls SetLitInfo,
 * which merges the player into the team rows by score and inserts one divider row.
 * RenderRankBoxList then draws each row, choosing between the divider layout and the normal info
 * layout. The back button hides the panel and reopens the main panel, and the InitGame event hides
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UILianSaiPanel : MonoBehaviour
{
    protected static UILianSaiPanel _instance;
    public static UILianSaiPanel getMe()
    {
        return _instance;
    }
    public Button BackButton;
    public Transform Content;

    #region===============================================数据================================
    /// <summary>
    /// Rebuilt on every SetLitInfo call: 20 team rows, one divider row and one player row, 22
    /// entries in all.
    /// </summary>
    List<LeagueData> RankDate;
    /// <summary>
    /// RenderRankBoxList matches rows against this name, so any row carrying it is drawn as the
    /// player's row.
    /// </summary>
    string playerName;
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
        InitUILianSaiPanel();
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
    #endregion

    #region ===============================================功能===============================
    void InitUILianSaiPanel()
    {
        BackButton.onClick.AddListener(BackButtonFun);
    }
    void BackButtonFun()
    {
        SoundManager.getMe().Playbutton();
        SetActive(false);
        UIMainPanel.getMe().ShowMainPanel();
    }
    public void SetLianSaiPanel()
    {
        SetActive(true);
        SetLitInfo();
    }
    void SetLitInfo()
    {
        playerName = "玩家";
        UserBaseInfo info = PlayAccount.getMe().GetUserBaseInfo;
        int gold = info.UserGold;
        int score = info.UserScore;
        RankDate = new List<LeagueData>();

        List<LeagueData> TeamList = DataManager.getMe().TeamList;
        bool IsAdd = false;
        // Walks TeamList from index 19 down to 0, so the list needs at least 20 entries. The
        // player row is inserted, once only, before the first visited team whose score is at or
        // below the player's. Example: if visited scores run 500, 400, 300 and the player has 350,
        // the player lands between 400 and 300; a player score of exactly 400 goes before that
        // team.
        for (int i = 19; i >= 0; i--)
        {
            LeagueData data = TeamList[i];
            if (score >= data.score && !IsAdd)
            {
                IsAdd = true;
                LeagueData Player = new LeagueData();
                Player.name = playerName;
                Player.score = score;
                Player.reward = gold;
                RankDate.Add(Player);
            }
            LeagueData npcData = new LeagueData();
            npcData.name = data.name;
            npcData.score = data.score;
            npcData.reward = data.reward;
            RankDate.Add(npcData);
            // After the ten teams at indices 19 to 10, a divider row is appended. It sits at list
            // position 11 if the player was already inserted, otherwise at position 10.
            // RenderRankBoxList recognizes it by its name.
            if (i == 10)
            {
                LeagueData npcDataH = new LeagueData();
                npcDataH.name = "升级区";
                npcDataH.score = 0;
                npcDataH.reward = 0;
                RankDate.Add(npcDataH);
            }
        }
        // If no team scored at or below the player, the player row goes last.
        if (!IsAdd)
        {
            LeagueData Player = new LeagueData();
            Player.name = playerName;
            Player.score = score;
            Player.reward = gold;
            RankDate.Add(Player);
        }
        // Rows beyond RankDate's count are hidden; entries beyond the number of children are not
        // shown.
        for (int i = 0; i < Content.transform.childCount; i++)
        {
            Transform _box = Content.transform.GetChild(i);
            if(i< RankDate.Count)
            {
                _box.gameObject.SetActive(true);
                RenderRankBoxList(_box, RankDate[i], i);
            }
            else {
                _box.gameObject.SetActive(false);
            }
        }
    }
    void RenderRankBoxList(Transform _box, LeagueData data, int index)
    {
        Transform InfoBox = _box.transform.Find("Info");
        Transform OtherBox = _box.transform.Find("Other");
        string name = data.name;
        int score = data.score;
        int reward = data.reward;
        // The divider row shows only the Other child.
        if (name == "升级区")
        {
            InfoBox.gameObject.SetActive(false);
            OtherBox.gameObject.SetActive(true);
        }
        else
        {
            InfoBox.gameObject.SetActive(true);
            OtherBox.gameObject.SetActive(false);
            Transform Selected = InfoBox.transform.Find("Selected");
            Text index_ = InfoBox.transform.Find("number").GetComponent<Text>();
            Text name_ = InfoBox.transform.Find("name").GetComponent<Text>();
            Text score_ = InfoBox.transform.Find("score").GetComponent<Text>();
            Text reward_ = InfoBox.transform.Find("reward").GetComponent<Text>();
            reward_.gameObject.SetActive(true);
            reward_.text = reward + "";
            // The player's row gets the Selected highlight and hides its reward text.
            if (name == playerName)
            {
                Selected.gameObject.SetActive(true);
                reward_.gameObject.SetActive(false);
            }
            else
            {
                Selected.gameObject.SetActive(false);
            }
            // Positions up to 10 show index+1, and later positions show their raw index, so
            // numbering skips the divider's slot. With the divider at position 10, position 11 is
            // numbered 11; with it at 11, position 10 shows 11 and position 12 shows 12.
            if (index <= 10)
            {
                index_.text = (index + 1) + "";
            }
            else if (index > 10)
            {
                index_.text = (index) + "";
            }
            name_.text = name;
            score_.text = score + "";
            reward_.text = reward + "";
        }
    }
    #endregion
}
