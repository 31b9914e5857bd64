/*
 * Bridges the game to the Android activity for banner, reward-video, full-screen and interaction
 * ads, and for leaving the game. Awake stores the single instance and keeps it across scene loads,
 * and Start fetches the current activity, so on Android no ad call may run before Start. Every
 * call is skipped off Android, and a reward request there reports success at once.
 */
using System;
using UnityEngine;

/// <summary>
/// 激励广告回调  =》展示广告奖励用户
/// </summary>
public class UnityToAndroid : MonoBehaviour
{
    AndroidJavaObject m_androidObj;
    static UnityToAndroid _instance;

    Action<bool> RewardCallBack;

    public static UnityToAndroid GetMe()
    {
        return _instance;
    }

    private void Awake()
    {

        _instance = this;
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        m_androidObj = jc.GetStatic<AndroidJavaObject>("currentActivity");
    }

    public void ShowBannerAd()
    {
        Debug.Log("UnityShowBannerAd");
        if (Application.platform != RuntimePlatform.Android) return;
        m_androidObj.Call("UnityShowBannerAd");
    }

    /// <summary>
    /// 播放激励视频
    /// </summary>
    public void showRewardVideoAd(Action<bool> action)
    {
        Debug.Log("UnityShowRewardVideoAd");
        if (Application.platform != RuntimePlatform.Android)
        {
            if(action != null)
            {
                action(true);
            }
            return;
        }
        // Only one callback is kept, so a second request made before the result arrives replaces
        // the first.
        RewardCallBack = action;

        m_androidObj.Call("UnityShowRewardVideoAd");
    }

    /// <summary>
    /// 播放完成回调
    /// </summary>
    /// <param name="_bo"></param>
    public void RewardVideoAdPlayIsOk(string _bo)
    {
        // Only the exact string "true" counts as a finished video, and anything else passes false.
        // The callback is cleared after use, so a result is delivered at most once.
        if(RewardCallBack != null)
        {
            bool bo = false;
            if (_bo == "true")
            {
                bo = true;
            }

            RewardCallBack(bo);

            RewardCallBack = null;
        }
    }

    /// <summary>
    /// 插屏广告
    /// </summary>
    public void showFullScreenAd()
    {
        Debug.Log("UnityFullScreenAd");
        if (Application.platform != RuntimePlatform.Android) return;
        m_androidObj.Call("UnityFullScreenAd");
    }

    /// <summary>
    /// 播放信息流广告
    /// </summary>
    public void showInteractionAd()
    {
        Debug.Log("UnityShowRewardVideoAd");
        if (Application.platform != RuntimePlatform.Android) return;
        m_androidObj.Call("UnityShowInteractionAd");
    }

    /// <summary>
    /// 点击跳转 关闭游戏
    /// </summary>
    public void unityOutGame()
    {
        Debug.Log("UnityOutGame");
        if (Application.platform != RuntimePlatform.Android) return;
        m_androidObj.Call("UnityOutGame");
    }
}
