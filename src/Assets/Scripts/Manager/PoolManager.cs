/*
 * Static object pool keyed by GameObject name. GetPrefrabs reuses a pooled object or instantiates
 * the named prefab from ResourcesManager. RemovePrefabs deactivates an object and files it under
 * its current name for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 对象池管理类
/// </summary>
public class PoolManager
{
    static Dictionary<string, List<GameObject>> PrefabsDic = new Dictionary<string, List<GameObject>>();
    /// <summary>
    /// 获得预制体对象
    /// </summary>
    public static GameObject GetPrefrabs(string name)
    {
        if (PrefabsDic == null)
        {
            PrefabsDic = new Dictionary<string, List<GameObject>>();
        }
        GameObject gameObj = null;
        if (PrefabsDic.ContainsKey(name))
        {
            if (PrefabsDic[name] == null)
            {
                PrefabsDic[name] = new List<GameObject>();
            }
            if (PrefabsDic[name].Count > 0)
            {
                // Takes the oldest pooled object first; RemoveAt(0) shifts the rest of the list
                // down.
                gameObj = PrefabsDic[name][0];
                PrefabsDic[name].RemoveAt(0);
            }
        }
        if (gameObj == null)
        {
            gameObj = GameObject.Instantiate(ResourcesManager.getMe().GetPrefabs(name));
        }
        // Setting the name to the key lets RemovePrefabs return the object to this same list;
        // renaming it elsewhere sends it to a different list.
        gameObj.name = name;
        gameObj.SetActive(true);
        return gameObj;
    }


    /// <summary>
    /// 回收预制体对象到缓存池里
    /// </summary>
    /// <param name="obj">Info.</param>
    public static void RemovePrefabs(GameObject obj)
    {
        if (PrefabsDic == null)
        {
            PrefabsDic = new Dictionary<string, List<GameObject>>();
        }
        string name = obj.name;
        if (!PrefabsDic.ContainsKey(name))
        {
            PrefabsDic.Add(name, new List<GameObject>());
        }
        obj.SetActive(false);
        PrefabsDic[name].Add(obj);
    }
}
