/*
 * Persistent singleton that plays named sound clips. Each public method passes a clip name to
 * SetSound, which lazily creates one child AudioSource per name, caches it, and then plays or
 * stops it. The two background tracks loop at volume 0.1; other sounds play once at full volume.
 * shock vibrates the device, on Android only.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    Dictionary<string, AudioSource> AudioSourceDic = new Dictionary<string, AudioSource>();
    protected static SoundManager _instance;
    /// <summary>
    /// On first use, finds an existing SoundManager; if none exists, creates a GameObject named
    /// after the type and adds one.
    /// </summary>
    public static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SoundManager>();
                if (_instance == null)
                {
                    GameObject obj = new GameObject();
                    _instance = obj.AddComponent<SoundManager>();
                    obj.name = _instance.GetType().ToString();
                }
            }
            return _instance;
        }
    }
    public static SoundManager getMe()
    {
        return Instance;
    }
    protected virtual void Awake()
    {
        // Replaces any cached instance with this one and keeps it across scene loads.
        _instance = this;
        DontDestroyOnLoad(this);
    }

    public void PlayMainBG()
    {
        SetSound("MainBG", 0.1f, true);
    }
    public void PlayGameInBG()
    {
        SetSound("GameInBG", 0.1f, true);
    }
    public void StopMainBG()
    {
        // Stopping uses the same name, so it reaches the cached source; if the track never played,
        // SetSound creates the source just to stop it.
        SetSound("MainBG", 0.1f, true, true);
    }
    public void StopGameInBG()
    {
        SetSound("GameInBG", 0.1f, true, true);
    }
    public void StartBG()
    {
    }
    public void PlayShoot()
    {
        SetSound("Shoot");
    }
    public void PlayTackle()
    {
        // Random.Range(0,2) returns 0 or 1, so Tackle1 and Tackle2 each play about half the time.
        if (Random.Range(0, 2) == 0) SetSound("Tackle1");
        else SetSound("Tackle2");
    }
    public void PlayWin()
    {
        SetSound("Win");
    }
    public void PlayFail()
    {
        SetSound("Fail");
    }
    //开局
    public void PlayStartGame()
    {
        SetSound("StartGame");
    }
    //Button_SE
    public void Playbutton()
    {
        SetSound("button");
    }
    //上抢成功
    public void PlayTackleUp()
    {
        SetSound("TackleUp");
    }
    //下抢成功
    public void PlayTackleDown()
    {
        SetSound("TackleDown");
    }
    //抢球成功
    public void PlayGrabBall()
    {
        SetSound("GrabBall");
    }
    //主场获胜积分
    public void PlayWinAdvance()
    {
        SetSound("WinAdvance");
    }
    //属性升级
    public void PlayAttrUpgrade()
    {
        SetSound("AttrUpgrade");
    }
    //选项卡切换
    public void PlayTabSwitch()
    {
        SetSound("TabSwitch");
    }
    //换装备
    public void PlayChangeEquipment()
    {
        SetSound("ChangeEquipment");
    }
    //购买道具
    public void PlayPurchaseItems()
    {
        SetSound("PurchaseItems");
    }
    //获得金币
    public void PlayGetGoldCoins()
    {
        SetSound("GetGoldCoins");
    }
    //倒计时
    public void PlayerCountdown_1()
    {
        SetSound("Countdown_1");
    }

    /// <summary>
    /// Loop and volume are set only when a name's source is first created; later calls with other
    /// values reuse it unchanged.
    /// </summary>
    private void SetSound(string name, float volume = 1f, bool bo = false, bool IsStop = false)
    {
        if (AudioSourceDic == null) AudioSourceDic = new Dictionary<string, AudioSource>();
        if (!AudioSourceDic.ContainsKey(name))
        {
            GameObject obj = new GameObject();
            obj.name = name;
            obj.transform.SetParent(transform);
            AudioSource objSource = obj.AddComponent<AudioSource>();
            // The clip is loaded through ResourcesManager by the same name that keys the cache.
            AudioClip objClip = ResourcesManager.getMe().GetAudioClip(name);
            objSource.clip = objClip;
            objSource.loop = bo;
            objSource.playOnAwake = false;
            objSource.volume = volume;
            AudioSourceDic.Add(name, objSource);
        }
        AudioSource audioSource = AudioSourceDic[name];
        if (IsStop == false)
        {
            // Play restarts a clip that is already playing, so repeated calls never stack copies
            // of the same name.
            audioSource.Play();
        }
        else
        {
            audioSource.Stop();
        }
    }

    public void shock()
    {
        // Vibrates only on Android and returns at once on any other platform.
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        Handheld.Vibrate();
    }
}
