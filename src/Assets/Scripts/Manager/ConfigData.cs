/*
 * Plain data shapes for configuration tables and saved player state, read and written with Unity's
 * JsonUtility. Each Config class wraps its rows in a list named Datas because JsonUtility cannot
 * read a top-level JSON array, so table JSON must be an object with a Datas field. Field names
 * must match the JSON keys exactly, including case. PlayAccount turns UserBaseInfo and
 * TaskInfoDataConfig into JSON strings stored in PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 装备表结构
/// </summary>
public class SkinData
{
    public int skinid;
    public string skinname;
    public int skintype;
    public int achievement_type;  //1成就获得，2直接获得，3看广告获得
    public int quality;
    public int require_type;
    public int require_num;
    public string skinicon;
    public string prefab;
    public int lev_big;
    public int prop;
    public int extra_strength;
    public int extra_dex;
    public int extra_speed;
    public int extra_shoot;

}
/// <summary>
/// Serializable lets JsonUtility fill the ThemeData items inside ThemeConfig.Datas.
/// </summary>
[System.Serializable]//关联json之前的准备工作
public class ThemeData
{
    public int id;
    public string name;
    public int type;
    public int achievement_type;  //1成就获得，2直接获得，3看广告获得
    public int quality;
    public int require_type;
    public int require_num;
    public string icon;
    public string prefab;
    public int extra_strength;
    public int extra_dex;
    public int extra_speed;
    public int extra_shoot;
}



/// <summary>
/// Wrapper whose Datas list holds one ThemeData per row of the table.
/// </summary>
[System.Serializable]
public class ThemeConfig
{
    /// <summary>
    /// 装备表集合
    /// </summary>
    public List<ThemeData> Datas;
}


[System.Serializable]//关联json之前的准备工作
public class MissionData
{
    public int id;
    public int type;
    public string npc_list;
    public int npc_cloth;
    public int npc_hat;
    public int gold;
    public int npc_rank;
    public string teammate_list;
    public int mission_time;

}

[System.Serializable]
public class MissionConfig
{
    /// <summary>
    /// 装备表集合
    /// </summary>
    public List<MissionData> Datas;
}

[System.Serializable]//关联json之前的准备工作
public class NpcData
{
    public int id;
    public int strength;
    public int dex;
    public int speed;
    public int shoot;
    public int body;

}

[System.Serializable]
public class NpcConfig
{
    /// <summary>
    /// 装备表集合
    /// </summary>
    public List<NpcData> Datas;
}




[System.Serializable]//关联json之前的准备工作
public class StrengthData
{
    /// <summary>
    /// Each row pairs a level with the strength and gold values listed for it; DexData, SpeedData
    /// and ShootData follow the same three-field shape.
    /// </summary>
    public int level;
    public int strength;
    public int gold;

}

[System.Serializable]
public class StrengthConfig
{
    /// <summary>
    /// 装备表集合
    /// </summary>
    public List<StrengthData> Datas;
}

[System.Serializable]//关联json之前的准备工作
public class DexData
{
    public int level;
    public int dex;
    public int gold;
}
[System.Serializable]
public class DexConfig
{
    /// <summary>
    /// 装备表集合
    /// </summary>
    public List<DexData> Datas;
}

[System.Serializable]//关联json之前的准备工作
public class SpeedData
{
    public int level;
    public int speed;
    public int gold;
}

/// <summary>
/// Wrapper for SpeedData rows; parsing code must refer to it by the name SpeedhConfig.
/// </summary>
[System.Serializable]
public class SpeedhConfig
{
    /// <summary>
    /// 装备表集合
    /// </summary>
    public List<SpeedData> Datas;
}

[System.Serializable]//关联json之前的准备工作
public class ShootData
{
    public int level;
    public int shoot;
    public int gold;

}

[System.Serializable]
public class ShootConfig
{
    /// <summary>
    /// 装备表集合
    /// </summary>
    public List<ShootData> Datas;
}

[System.Serializable]//关联json之前的准备工作
public class OffineData
{
    public int offline_in;
    public int minute_in;
    public int gold;

}

[System.Serializable]
public class OffineConfig
{
    /// <summary>
    /// 装备表集合
    /// </summary>
    public List<OffineData> Datas;
}

[System.Serializable]//关联json之前的准备工作
public class TaskData
{
    public int id;
    public string description;
    /// <summary>
    /// task_num_1 is a double, so a fractional value in the JSON is kept, while task_num_2 is an
    /// int.
    /// </summary>
    public double task_num_1;
    public int task_num_2;

}

[System.Serializable]
public class TaskConfig
{
    /// <summary>
    /// 装备表集合
    /// </summary>
    public List<TaskData> Datas;
}

[System.Serializable]//关联json之前的准备工作
public class LeagueData
{
    public int id;
    public string name;
    public string rank;
    public int score;
    public int reward;

}

[System.Serializable]
public class LeagueConfig
{
    /// <summary>
    /// 装备表集合
    /// </summary>
    public List<LeagueData> Datas;
}
/// <summary>
/// 玩家信息
/// </summary>
[System.Serializable]
public class UserBaseInfo
{
    /// <summary>
    /// When nothing is saved, PlayAccount builds a default with level, gold and cloth ID 0, hat ID
    /// 21 and ball ID 41, and stores the whole object as JSON in PlayerPrefs.
    /// </summary>
    public string UserName;
    public string UserID;
    public int UserScore;
    public int UserLevel;
    public int UserLevelProgress;
    public int UserGold;
    /// <summary>
    /// The three equipped IDs also seed the owned-skin string that PlayAccount saves in the form
    /// cloth|hat|ball, for example 0|21|41 for a new player.
    /// </summary>
    public int UserClothID;
    public int UserHatID;
    public int UserBallID;
}
/// <summary>
/// 每日 任务对象
/// </summary>
[System.Serializable]
public class TaskInfoData
{
    /// <summary>
    /// 任务ID
    /// </summary>
    public int TaskId;
    /// <summary>
    /// 任务标题
    /// </summary>
    public string TaskTitle;
    /// <summary>
    /// 任务参数
    /// </summary>
    public int TaskArm;
    /// <summary>
    /// 任务完成数
    /// </summary>
    public int TaskNumber;
    /// <summary>
    /// 任务奖励
    /// </summary>
    public int TaskReward;
    /// <summary>
    /// 任务是否可以领取
    /// </summary>
    public int TaskReceive;
}
/// <summary>
/// Saved as JSON under the PlayerPrefs key ZQDayTask; PlayAccount reads it back and returns null
/// when nothing is stored.
/// </summary>
[System.Serializable]
public class TaskInfoDataConfig
{
    /// <summary>
    /// 装备表集合
    /// </summary>
    public List<TaskInfoData> Datas;
}
