using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads Resources folders into lookup tables by coroutine. Until each coroutine finishes, its
/// lookups miss.
/// </summary>
public class ResourcesManager : MonoBehaviour
{

 #region 一 :单例模式
    /// <summary>
    /// 定义一个唯一实例给外界访问
    /// </summary>
    protected static ResourcesManager _instance;
    /// <summary>
    /// 给外界访问的接口
    /// </summary>
    /// <value>The instance.</value>
    public static ResourcesManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ResourcesManager>();
                if (_instance == null)
                {
                    GameObject go = new GameObject();
                    _instance = go.AddComponent<ResourcesManager>();
                    go.name = _instance.GetType().ToString();
                }
            }
            return _instance;
        }
    }
    public static ResourcesManager getMe()
    {
        return Instance;
    }
    #endregion

    #region  二 附加类的继承实现，值的更改
    /// <summary>
    /// 定义唯一实例的生命周期
    /// </summary>
    protected virtual void Awake()
    {
        // As in GameManager, the last Awake takes over _instance, and the object survives scene
        // loads.
        _instance = this;
        DontDestroyOnLoad(this);
    }

    #endregion
    #region  加载预制体

    private Dictionary<string, GameObject> PrefabsDic = new Dictionary<string, GameObject>();

    private string BulidPath = "Prefabs";
    public GameObject GetPrefabs(string name)
    {
        // A missing name only logs and returns null. This also happens during the half second
        // before PrefabsLoad fills the table.
        if (PrefabsDic.ContainsKey(name))
        {
            return PrefabsDic[name];
        }
        Debug.LogError("没有预制体对象："+name);
        return null;
    }

    public AudioClip GetAudioClip(string name)
    {
        // Unlike GetPrefabs, an unknown name or a call before AudioClipLoadIE finishes throws
        // KeyNotFoundException.
        return AudioClipDic[name];
    }


    private Dictionary<string, AudioClip> AudioClipDic = new Dictionary<string, AudioClip>();

    private string AudioPath = "sound";

    public void InitRes()
    {
    }
    #endregion
    /// <summary>
    /// 加载所有的预制体 放入字典
    /// </summary>
    public  void LoadPrefabs()
    {
        // Every loader yields before doing any work, so none of the tables is filled when this
        // method returns.
        StartCoroutine(PrefabsLoad());
        StartCoroutine(AudioClipLoadIE());
        InitSprite();
    }
    IEnumerator PrefabsLoad()
    {
        yield return null;
        PrefabsDic = new Dictionary<string, GameObject>();
        // Resources.LoadAll is synchronous and returns an array, empty when the folder holds
        // nothing.
        GameObject[] prefabs = Resources.LoadAll<GameObject>(BulidPath);
        yield return prefabs;
        //这里不知道这个prefab是否加载完 所以 我们要进行判断 等加载完之后再往下执行
        while (prefabs == null)
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < prefabs.Length; i++)
        {
            string key = prefabs[i].name;
            // Dictionary.Add throws on a repeated name. The exception ends this coroutine, so
            // prefabs after the duplicate are never stored.
            PrefabsDic.Add(key, prefabs[i]);
        }
        yield return new WaitForEndOfFrame();
    }

    IEnumerator AudioClipLoadIE()
    {
        yield return null;
        AudioClipDic = new Dictionary<string, AudioClip>();
        AudioClip[] audio = Resources.LoadAll<AudioClip>(AudioPath);
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < audio.Length; i++)
        {
            AudioClip clip = audio[i];
            // Same rule for audio: two clips with one name stop the load at the second.
            AudioClipDic.Add(clip.name, clip);
        }
        yield return new WaitForEndOfFrame();
    }

    #region 皮肤的保存和加载

    private Dictionary<int, Material> BallMaterialDic = new Dictionary<int, Material>();
    /// <summary>
    /// 皮肤路径
    /// </summary>
    private string BallMaterialPath = "Material/BallSprite";

    private Dictionary<int, Material> RoleMaterialDic = new Dictionary<int, Material>();
    /// <summary>
    /// 皮肤路径
    /// </summary>
    private string RoleMaterialPath = "Material/RoleSprite";

    private Dictionary<int, Sprite> BallIconDic = new Dictionary<int, Sprite>();
    /// <summary>
    ///  皮肤路径
    /// </summary>
    private string BallIconPath = "Image/Icon/ball";

    private Dictionary<int, Sprite> HatIconDic = new Dictionary<int, Sprite>();
    /// <summary>
    ///  皮肤路径
    /// </summary>
    private string HatIconPath = "Image/Icon/hat";

    private Dictionary<int, Sprite> ClothIconDic = new Dictionary<int, Sprite>();
    /// <summary>
    ///  皮肤路径
    /// </summary>
    private string ClothIconPath = "Image/Icon/cloth";
    /// <summary>
    /// 初始化皮肤
    /// </summary>
    private void InitSprite()
    {
        // Each load finishes about 0.1 s later and nothing waits for them, so earlier icon or
        // material lookups return null.
        StartCoroutine(MaterialIE(BallMaterialPath, BallMaterialFun));
        StartCoroutine(MaterialIE(RoleMaterialPath, RoleMaterialFun));
        StartCoroutine(SpriteIE(BallIconPath, BallIconFun));
        StartCoroutine(SpriteIE(HatIconPath, HatIconFun));
        StartCoroutine(SpriteIE(ClothIconPath, ClothIconFun));
    }

    /// <summary>
    /// 初始化保存路径下所有皮肤
    /// </summary>
    private void BallMaterialFun(Material[] list)
    {
        // Rebuilt from scratch on each call, so only assets from this load remain.
        BallMaterialDic = new Dictionary<int, Material>();
        for (int i = 0; i < list.Length; i++)
        {
            Material obj = list[i];
            // Asset names must be plain integers. A material named "41" is stored under id 41,
            // while a name such as "41a" throws FormatException and ends the load there.
            BallMaterialDic.Add(int.Parse(obj.name), obj);
        }
    }
    private void RoleMaterialFun(Material[] list)
    {
        RoleMaterialDic = new Dictionary<int, Material>();
        for (int i = 0; i < list.Length; i++)
        {
            Material obj = list[i];
            RoleMaterialDic.Add(int.Parse(obj.name), obj);
        }
    }
    /// <summary>
    /// 初始化保存路径下的图标
    /// </summary>
    private void BallIconFun(Sprite[] list)
    {
        BallIconDic = new Dictionary<int, Sprite>();
        for (int i = 0; i < list.Length; i++)
        {
            Sprite obj = list[i];
            BallIconDic.Add(int.Parse(obj.name), obj);
        }
    }
    private void HatIconFun(Sprite[] list)
    {
        HatIconDic = new Dictionary<int, Sprite>();
        for (int i = 0; i < list.Length; i++)
        {
            Sprite obj = list[i];
            HatIconDic.Add(int.Parse(obj.name), obj);
        }
    }
    private void ClothIconFun(Sprite[] list)
    {
        ClothIconDic = new Dictionary<int, Sprite>();
        for (int i = 0; i < list.Length; i++)
        {
            Sprite obj = list[i];
            ClothIconDic.Add(int.Parse(obj.name), obj);
        }
    }

    /// <summary>
    /// 返回球的材质
    /// </summary>
    /// <param name="id">皮肤id.</param>
    public Material GetBallMaterialDic(int id)
    {
        // An unknown id, or a call before the load completes, logs and returns null; callers must
        // handle null.
        if (!BallMaterialDic.ContainsKey(id))
        {
            Debug.Log("没有该皮肤 "+id);
            return null;
        }
        return BallMaterialDic[id];
    }

    public Material GetRoleMaterialDic(int id)
    {
        if (!RoleMaterialDic.ContainsKey(id))
        {
            Debug.Log("没有该皮肤 " + id);
            return null;
        }
        return RoleMaterialDic[id];
    }
    /// <summary>
    /// 球图标
    /// </summary>
    /// <returns>The ball icon dic.</returns>
    /// <param name="id">Identifier.</param>
    public Sprite GetBallIconDic(int id)
    {
        if (!BallIconDic.ContainsKey(id))
        {
            Debug.Log("没有该皮肤 " + id);
            return null;
        }
        return BallIconDic[id];
    }
    /// <summary>
    /// 头饰图标
    /// </summary>
    /// <returns>The hat icon dic.</returns>
    /// <param name="id">Identifier.</param>
    public Sprite GetHatIconDic(int id)
    {
        if (!HatIconDic.ContainsKey(id))
        {
            Debug.Log("没有该皮肤 " + id);
            return null;
        }
        return HatIconDic[id];
    }
    /// <summary>
    /// 服装图标
    /// </summary>
    /// <returns>The cloth icon dic.</returns>
    /// <param name="id">Identifier.</param>
    public Sprite GetClothIconDic(int id)
    {
        if (!ClothIconDic.ContainsKey(id))
        {
            Debug.Log("没有该皮肤 " + id);
            return null;
        }
        return ClothIconDic[id];
    }



    /// <summary>
    /// 加载路径下的数据 如果 存储 图标 传入图标返回方法 如果是皮肤 返回皮肤 存储方法
    /// </summary>
    /// <returns>The IE.</returns>
    /// <param name="path">Path.</param>
    private IEnumerator SpriteIE(string path, System.Action<Sprite[]> action)
    {
        yield return null;
        // With LoadAll<Sprite>, a texture cut into several sprites gives one entry per sprite,
        // each keyed by its own name.
        Sprite[] sprite = Resources.LoadAll<Sprite>(path);
        yield return new WaitForSeconds(0.1f);
        if (action != null)
        {
            // The callback gets the array even when it is empty, which leaves the target table
            // empty rather than null.
            action(sprite);
        }
        yield return new WaitForEndOfFrame();
    }
    private IEnumerator MaterialIE(string path, System.Action<Material[]> action)
    {
        yield return null;
        Material[] sprite = Resources.LoadAll<Material>(path);
        yield return new WaitForSeconds(0.1f);
        if (action != null)
        {
            action(sprite);
        }
        yield return new WaitForEndOfFrame();
    }
    #endregion
}
