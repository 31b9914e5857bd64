/*
 * Persistent singleton that builds and clears a match. CreateSprite3D walks the map's children,
 * spawns the ball and one pooled role for each point named A1–A3 (team 0) or B1–B3 (team 1), and
 * configures each from stage data and the player's equipped skins. It keeps the player, teammate,
 * opponent and chase-ball lists, and picks the opponent's random cloth and hat. It also shows the
 * caidai and jinqiu effects. BallController calls RemoveBall on a goal; that plays the result
 * sound and opens the result panel three seconds later. RemoveRoleSprite strips the controllers
 * and returns every object to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoleManager : MonoBehaviour
{
    protected static RoleManager _instance;
    public GameObject PlayerSprite3D;
    public List<GameObject> TeammateSprite3D;
    public List<GameObject> OpponentSprite3DList;
    public GameObject BallSprite3D;
    public GameObject BallTuoWei;
    public GameObject jinqiu;
    public GameObject CaiDaiSprite;
    public GameObject AGoal;
    public GameObject BGoal;
    public float HalfDistance;
    /// <summary>
    /// On first use, finds an existing RoleManager; if none exists, creates a GameObject named
    /// after the type and adds one.
    /// </summary>
    protected static RoleManager Instance
    {
        get
        {
            //如果为空的话
            if (_instance == null)
            {
                _instance = FindObjectOfType<RoleManager>();
                if (_instance == null)
                {
                    GameObject obj = new GameObject();
                    _instance = obj.AddComponent<RoleManager>();
                    obj.name = _instance.GetType().ToString();
                }
            }
            return _instance;
        }
    }
    public static RoleManager getMe()
    {
        return Instance;
    }
    protected virtual void Awake()
    {
        // Replaces any cached instance with this one and keeps it across scene loads. AddEvent
        // then subscribes CloseCaiDaiFX to RunGame, so the effects hide at each kickoff.
        _instance = this;
        DontDestroyOnLoad(this);
        AddEvent();
    }

    /// <summary>
    /// CreateSprite3D puts only the player here; other roles join and leave through the two methods
    /// below.
    /// </summary>
    public List<GameObject> ChaseBallSprite3DList;
    public void AddChaseBallSprite3DList(GameObject role)
    {
        if (ChaseBallSprite3DList == null) ChaseBallSprite3DList = new List<GameObject>();
        // The list is created lazily and never gets the same role twice.
        if (ChaseBallSprite3DList.IndexOf(role) == -1)
        {
            ChaseBallSprite3DList.Add(role);
        }
    }
    public void RemoveChaseBallSprite3DList(GameObject role)
    {
        if (ChaseBallSprite3DList == null) ChaseBallSprite3DList = new List<GameObject>();
        // Removing a role that is not listed does nothing.
        if (ChaseBallSprite3DList.IndexOf(role) != -1)
        {
            ChaseBallSprite3DList.Remove(role);
        }
    }
    /// <summary>
    /// Also read directly by CreateSprite3D to dress the opponents.
    /// </summary>
    private int CurNPC_Cloth;
    //取得当前赛段的npc金衣服
    public int GetCurNPC_Cloth
    {
        get
        {
            // Each read outside a replay rerolls the cloth and the hat; during a replay the stored
            // value is returned. The loop needs at least one type-1 skin that differs from the
            // player's cloth, or it never ends. An empty list makes the indexing throw.
            if (GameManager.getMe().GameIsReplay == false)//播放录像的时候就是那场比赛原有的值
            {
                if (CurClothSkinData == null) CurClothSkinData = GetSkinDatas(1);//衣服
                int count_ = CurClothSkinData.Count;
                UserBaseInfo equip_themes = DataManager.Instance.GetShiYongSkin;
                int PlayerHat = PlayAccount.getMe().GetUserBaseInfo.UserHatID;
                CurNPC_Cloth = 0;
                do
                {
                    int _CurNPC_Cloth = UnityEngine.Random.Range(0, count_);
                    CurNPC_Cloth = CurClothSkinData[_CurNPC_Cloth].skinid;
                } while (equip_themes.UserClothID == CurNPC_Cloth);//与玩家当前装扮相同时重新随机
                // Random.Range with int bounds excludes the upper bound, so the hat is 1 to 8.
                CurNPC_hat = UnityEngine.Random.Range(1, 9);
            }
            return CurNPC_Cloth;
        }
    }

    private int CurNPC_hat;
    //取得当前赛段的npc名字
    private string CurNPC_Name = "";
    public string GetCurNPC_Name
    {
        get
        {
            // Outside a replay the name is copied from DataManager.TeamName each time it is read.
            if (GameManager.getMe().GameIsReplay == false)//播放录像的时候就是那场比赛原有的值
            {
                string DataTeamName = DataManager.getMe().TeamName;
                CurNPC_Name = DataTeamName;
            }
            return CurNPC_Name;
        }
    }

    //获取衣服库数据
    private List<SkinData> CurClothSkinData;
    /// <summary>
    /// Builds a new list of config skins whose skintype matches, in dictionary enumeration order;
    /// it is empty when none match.
    /// </summary>
    public List<SkinData> GetSkinDatas(int _type = 1)
    {
        Dictionary<int, SkinData> AllSkinDatas = ConfigManager.getMe().GetSkinData;
        List<SkinData> returnList = new List<SkinData>();
        foreach (var item in AllSkinDatas.Values)
        {
            if (item.skintype == _type)
            {
                returnList.Add(item);
            }
        }
        return returnList;
    }
    //创建
    public void CreateSprite3D(GameObject map)
    {
        if (ChaseBallSprite3DList == null) ChaseBallSprite3DList = new List<GameObject>();
        else ChaseBallSprite3DList.Clear();
        MissionData MatchData = DataManager.getMe().GetCurrectStageDataInfo;
        string[] npcList = MatchData.npc_list.Split(';');
        int npc_cloth = MatchData.npc_cloth;
        int npc_hat = MatchData.npc_hat;
        int npc_rank = MatchData.npc_rank;
        string[] TeammateList = MatchData.teammate_list.Split(';');
        // Opponent cloth and hat come from the fields GetCurNPC_Cloth last set, so read that
        // property before this call to get this match's values.
        npc_cloth = CurNPC_Cloth;
        if (npc_hat == 0)
        {
            npc_hat = UnityEngine.Random.Range(1, 9);//因为这里要有无的选项
        }
        npc_hat = CurNPC_hat;
        ChaseBallSprite3DList = new List<GameObject>();
        TeammateSprite3D = new List<GameObject>();
        OpponentSprite3DList = new List<GameObject>();
        AGoal = map.transform.Find("AGoal").gameObject;
        BGoal = map.transform.Find("BGoal").gameObject;
        // Example: goals at z = -20 and z = 20 give HalfDistance 20.
        HalfDistance = Mathf.Abs(AGoal.transform.position.z - BGoal.transform.position.z) / 2;
        int TeammateII = 0;
        // 0 or 1. Among the A3 points, in child order, the one whose count equals this becomes the
        // player; the other A3 points get attack teammates.
        int PlayerIndex = UnityEngine.Random.Range(0, 2);//随机玩家所在位置

        int TeammateIndex = 0;//队友索引
        int OpponentIndex = 0;//对手索引


        UserBaseInfo equip_themes = DataManager.Instance.GetShiYongSkin;
        int UserClothID = equip_themes.UserClothID;
        int UserHatID = equip_themes.UserHatID;
        // The ball is spawned before any role.
        CreateBallSprite3D(map, equip_themes);
        // Children are visited in hierarchy order, which decides which list entry each spawn point
        // takes.
        for (int i = 0; i < map.transform.childCount; i++)
        {
            GameObject role = map.transform.GetChild(i).gameObject;
            if (role.name == "A3")
            {
                if (TeammateII == PlayerIndex)
                {
                    CreatePlayerSprite3D(role, equip_themes);
                }
                else
                {
                    RoleConfig config = new RoleConfig();
                    config.Rank = npc_rank;
                    // Teammates wear the player's equipped cloth and hat, converted to icon IDs.
                    config.skinID = ConfigManager.getMe().GetSkinIconID(UserClothID);
                    config.HatId = ConfigManager.getMe().GetSkinIconID(UserHatID);
                    // TeammateIndex also advances on the player's point, so one teammate_list
                    // entry goes unused. With A3, A3, A2, A1 and PlayerIndex 1, entries 0, 2 and 3
                    // are read. int.Parse throws on a non-numeric entry, and a short list throws
                    // on indexing.
                    config.npcId = int.Parse(TeammateList[TeammateIndex]);
                    CreateAttackTeammateSprite3D(role, config);
                }

                TeammateII++;
                TeammateIndex++;
            }
            else if (role.name == "A2")
            {
                RoleConfig config = new RoleConfig();
                config.Rank = npc_rank;
                config.skinID = ConfigManager.getMe().GetSkinIconID(UserClothID);
                config.HatId = ConfigManager.getMe().GetSkinIconID(UserHatID);
                config.npcId = int.Parse(TeammateList[TeammateIndex]);
                CreateDefendTeammateSprite3D(role, config);
                TeammateIndex++;
            }
            else if (role.name == "A1")
            {
                RoleConfig config = new RoleConfig();
                config.Rank = npc_rank;
                config.skinID = ConfigManager.getMe().GetSkinIconID(UserClothID);
                config.HatId = ConfigManager.getMe().GetSkinIconID(UserHatID);
                config.npcId = int.Parse(TeammateList[TeammateIndex]);
                CreateGoalkeeperTeammateSprite3D(role, config);
                TeammateIndex++;
            }
            else if (role.name == "B3")
            {
                RoleConfig config = new RoleConfig();
                config.Rank = npc_rank;
                // Opponents take npc_cloth and npc_hat as they are, without GetSkinIconID.
                config.skinID = npc_cloth;
                config.HatId = npc_hat;
                config.npcId = int.Parse(npcList[OpponentIndex]);
                CreateAttackOpponentSprite3D(role, config);
                OpponentIndex++;
            }
            else if (role.name == "B2")
            {
                RoleConfig config = new RoleConfig();
                config.Rank = npc_rank;
                config.skinID = npc_cloth;
                config.HatId = npc_hat;
                config.npcId = int.Parse(npcList[OpponentIndex]);
                CreateDefendOpponentSprite3D(role, config);
                OpponentIndex++;
            }
            else if (role.name == "B1")
            {
                RoleConfig config = new RoleConfig();
                config.Rank = npc_rank;
                config.skinID = npc_cloth;
                config.HatId = npc_hat;
                config.npcId = int.Parse(npcList[OpponentIndex]);
                CreateGoalkeeperOpponentSprite3D(role, config);
                OpponentIndex++;
            }
        }
        // Added after the loop, once PlayerSprite3D has been spawned.
        ChaseBallSprite3DList.Add(PlayerSprite3D);
    }

    /// <summary>
    /// With bo false (try-on), no controller or camera is set up and only the hat is applied.
    /// </summary>
    public void CreatePlayerSprite3D(GameObject point, UserBaseInfo equip_themes, bool bo = true)
    {
        int CurClothColorId = equip_themes.UserClothID;
        CurClothColorId = ConfigManager.getMe().GetSkinIconID(CurClothColorId);
        PlayerSprite3D = PoolManager.GetPrefrabs("role");
        Vector3 vec = point.transform.position;
        PlayerSprite3D.transform.position = vec;
        PlayerSprite3D.transform.rotation = point.transform.rotation;
        PlayerSprite3D.gameObject.SetActive(true);
        GameObject CurCharacterTransform = PlayerSprite3D.transform.Find("character").gameObject;
        // The cloth material is looked up by the icon ID from GetSkinIconID.
        CurCharacterTransform.GetComponent<SkinnedMeshRenderer>().material = ResourcesManager.getMe().GetRoleMaterialDic(CurClothColorId);
        if (bo)
        {
            PlayerSprite3D.AddComponent<PlayerCoatroller>();
            InitMapInfoFun(point);
        }
        else//试穿的
        {
            //帽子
            int CurHatId = equip_themes.UserHatID;
            CurHatId = ConfigManager.getMe().GetSkinIconID(CurHatId);

            CapManager hat_transform = PlayerSprite3D.GetComponentInChildren<CapManager>();
            Transform CurCap = hat_transform.transform;
            for (int i = 0; i < CurCap.transform.childCount; i++)
            {
                GameObject cap = CurCap.transform.GetChild(i).gameObject;
                // Shows child i only when i equals CurHatId - 1, so hat ID 3 shows child 2. ID 0,
                // or an ID above the child count, hides every cap.
                if (i == (CurHatId - 1))
                {
                    cap.SetActive(true);
                }
                else
                {
                    cap.SetActive(false);
                }
            }

        }
    }

    /// <summary>
    /// Places the camera at the spawn point's child named Camera and sets it to follow the player.
    /// </summary>
    public void InitMapInfoFun(GameObject point)
    {
        GameObject CameraPoint = point.transform.Find("Camera").gameObject;
        if (CameraPoint)
        {
            CameraManager.getMe().SetCameraTransform(CameraPoint);
            GameObject player = Instance.PlayerSprite3D.gameObject;
            CameraManager.getMe().SetFollow(player);
        }
    }
    public void CreateBallSprite3D(GameObject map, UserBaseInfo equip_themes, bool bo = true)
    {
        int BallId = equip_themes.UserBallID;
        GameObject role = map.transform.Find("Ball").gameObject;
        BallSprite3D = PoolManager.GetPrefrabs("Ball");
        Vector3 vec = role.transform.position;
        BallSprite3D.transform.position = vec;
        BallSprite3D.transform.rotation = role.transform.rotation;
        BallSprite3D.SetActive(true);
        BallId = ConfigManager.getMe().GetSkinIconID(BallId);
        BallSprite3D.GetComponent<MeshRenderer>().material = ResourcesManager.getMe().GetBallMaterialDic(BallId);
        // The added BallController keeps the ball kinematic until RunGame. Without it (bo false)
        // the ball is frozen for display only.
        if (bo)
        {
            BallSprite3D.AddComponent<BallController>();
        }
        else
        {
            BallSprite3D.GetComponent<Rigidbody>().isKinematic = true;
        }
    }

    public void CreateAttackTeammateSprite3D(GameObject point, RoleConfig config)
    {
        GameObject role = PoolManager.GetPrefrabs("role");
        Vector3 vec = point.transform.position;
        role.transform.position = vec;
        role.transform.rotation = point.transform.rotation;
        role.SetActive(true);
        // The first SetRole argument is 0 for teammates and 1 for opponents, matching the
        // RoleGroup values the goal code in BallController checks.
        role.AddComponent<RoleAttackController>().SetRole(0, config);
        TeammateSprite3D.Add(role);
    }

    public void CreateDefendTeammateSprite3D(GameObject point, RoleConfig config)
    {
        GameObject role = PoolManager.GetPrefrabs("role");
        Vector3 vec = point.transform.position;
        role.transform.position = vec;
        role.transform.rotation = point.transform.rotation;
        role.SetActive(true);
        role.AddComponent<RoleDefendController>().SetRole(0, config);
        TeammateSprite3D.Add(role);
    }

    public void CreateGoalkeeperTeammateSprite3D(GameObject point, RoleConfig config)
    {
        GameObject role = PoolManager.GetPrefrabs("role");
        Vector3 vec = point.transform.position;
        role.transform.position = vec;
        role.transform.rotation = point.transform.rotation;
        role.SetActive(true);
        role.AddComponent<RoleGoalkeeperController>().SetRole(0, config);
        TeammateSprite3D.Add(role);
    }

    public void CreateAttackOpponentSprite3D(GameObject point, RoleConfig config)
    {
        GameObject role = PoolManager.GetPrefrabs("role");
        Vector3 vec = point.transform.position;
        role.transform.position = vec;
        role.transform.rotation = point.transform.rotation;
        role.SetActive(true);
        role.AddComponent<RoleAttackController>().SetRole(1, config);
        OpponentSprite3DList.Add(role);
    }

    public void CreateDefendOpponentSprite3D(GameObject point, RoleConfig config)
    {
        GameObject role = PoolManager.GetPrefrabs("role");
        Vector3 vec = point.transform.position;
        role.transform.position = vec;
        role.transform.rotation = point.transform.rotation;
        role.SetActive(true);
        role.AddComponent<RoleDefendController>().SetRole(1, config);
        OpponentSprite3DList.Add(role);
    }

    public void CreateGoalkeeperOpponentSprite3D(GameObject point, RoleConfig config)
    {
        GameObject role = PoolManager.GetPrefrabs("role");
        Vector3 vec = point.transform.position;
        role.transform.position = vec;
        role.transform.rotation = point.transform.rotation;
        role.SetActive(true);
        role.AddComponent<RoleGoalkeeperController>().SetRole(1, config);
        OpponentSprite3DList.Add(role);
    }
    /// <summary>
    /// Each spawn adds a new controller with AddComponent, so the RoleBase is destroyed before the
    /// object goes back to the pool; a reused object then does not pile up controllers. Destroy
    /// takes effect at the end of the frame. The lists are reset, but PlayerSprite3D and
    /// BallSprite3D keep their references.
    /// </summary>
    public void RemoveRoleSprite()
    {
        if (PlayerSprite3D != null)
        {
            RoleBase roleBaseController = PlayerSprite3D.GetComponent<RoleBase>();
            if (roleBaseController)
            {
                Destroy(roleBaseController);
            }
            PoolManager.RemovePrefabs(PlayerSprite3D);
        }
        if (TeammateSprite3D != null)
        {
            for (int i = 0; i < TeammateSprite3D.Count; i++)
            {
                GameObject role = TeammateSprite3D[i].gameObject;
                if (role != null)
                {
                    RoleBase roleBaseController = role.GetComponent<RoleBase>();
                    if (roleBaseController)
                    {
                        Destroy(roleBaseController);
                    }
                    PoolManager.RemovePrefabs(role);
                }
            }
            TeammateSprite3D = new List<GameObject>();
        }
        if (OpponentSprite3DList != null)
        {
            for (int i = 0; i < OpponentSprite3DList.Count; i++)
            {
                GameObject role = OpponentSprite3DList[i].gameObject;
                if (role != null)
                {
                    RoleBase roleBaseController = role.GetComponent<RoleBase>();
                    if (roleBaseController)
                    {
                        Destroy(roleBaseController);
                    }
                    PoolManager.RemovePrefabs(role);
                }
            }
            OpponentSprite3DList = new List<GameObject>();
        }
        if (BallSprite3D != null)
        {
            BallController BallController = BallSprite3D.GetComponent<BallController>();
            if (BallController)
            {
                Destroy(BallController);
            }
            PoolManager.RemovePrefabs(BallSprite3D);
        }
    }
    public void ShowCaiDaiFX(GameObject _role)
    {
        // The effect is taken from the pool once, then reused and moved to the role each call.
        if (CaiDaiSprite == null)
        {
            CaiDaiSprite = PoolManager.GetPrefrabs("caidai");
            CaiDaiSprite.SetActive(true);
            CaiDaiSprite.transform.position = _role.transform.position;
        }
        else
        {
            CaiDaiSprite.SetActive(true);
            CaiDaiSprite.transform.position = _role.transform.position;
        }
    }
    public void AddEvent()
    {
        EventManager.GameOn(GameStatType.RunGame, CloseCaiDaiFX);
    }
    /// <summary>
    /// Runs on RunGame and hides both the caidai and jinqiu effects.
    /// </summary>
    public void CloseCaiDaiFX(object obj = null)
    {
        if (CaiDaiSprite != null)
        {
            CaiDaiSprite.SetActive(false);
        }
        if (jinqiu != null)
        {
            jinqiu.SetActive(false);
        }

    }

    public void RemoveBall()
    {
        // Shows the jinqiu effect at the ball, fetching it from the pool only the first time.
        if (jinqiu == null)
        {
            jinqiu = PoolManager.GetPrefrabs("jinqiu");
            jinqiu.SetActive(true);
            jinqiu.transform.position = BallSprite3D.transform.position;
        }
        else
        {
            jinqiu.SetActive(true);
            jinqiu.transform.position = BallSprite3D.transform.position;
        }
        SoundManager.getMe().StopGameInBG();
        // BallController sets GameIsWin before calling this, which decides the win or fail sound.
        if (GameManager.getMe().GameIsWin)
        {
            SoundManager.getMe().PlayWin();
        }
        else
        {
            SoundManager.getMe().PlayFail();
        }
        // Runs on this persistent object. After three seconds it closes the in-game panel, stops
        // the camera follow and shows the result panel.
        StartCoroutine(DelayTimeIE(3f, () =>
        {
            GameInPanel.getMe().ClosePanel();
            CameraManager.getMe().StopFollow();
            UIResultPanel.getMe().SetResultPanel();
        }));
    }

    /// <summary>
    /// WaitForSeconds uses scaled time; a null action is skipped.
    /// </summary>
    private IEnumerator DelayTimeIE(float time, Action action)
    {
        yield return new WaitForSeconds(time);
        if (action != null)
        {
            action();
        }
    }
}
