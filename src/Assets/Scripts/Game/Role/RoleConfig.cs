using UnityEngine;

//对局中角色数据
public class RoleConfig
{
    public int Rank;//模拟赛段
    /// <summary>
    /// Teammates get icon ids through GetSkinIconID, while opponents get the NPC cloth id directly.
    /// </summary>
    public int skinID;
    public int HatId;//帽子，衣服，
    public int BallId;//球
    public int npcId;

}

//角色属性
public class NpcInfo
{
    public float speed;//速度
    public float strength;//力量
    public float dex;
    public float shoot;
    public float body;//体能
}
