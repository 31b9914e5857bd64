/*
 * Wraps native iOS reward-video calls, keeping a static flag for whether an ad is ready and the
 * callback that rewards the player. The script side calls load and show, and the native side
 * reports back through the public instance methods, which set the flag and start a new load after
 * a failure or a close. Off iOS a show request succeeds at once; on iOS with no ready ad it shows
 * a tip and starts loading.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// 激励广告回调  =》展示广告奖励用户
/// </summary>
public class UnityToIOS : MonoBehaviour
{
    [DllImport("__Internal")]
    private static extern void IOS_installAdCenter();

    [DllImport("__Internal")]
    private static extern void IOS_LoadIncentiveAd();

    [DllImport("__Internal")]
    private static extern void IOS_ShowIncentiveAd();

    static bool IsLoadRewardOk = false;
    static Action<bool> RewardAdFun;

    #region 脚本调用接口
    /// <summary>
    /// SDK初始化接口
    /// </summary>
    public static void InstallAdCenter()
    {
        Debug.Log("SDK初始化接口");
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Debug.Log("SDK初始化接口  调");
            IOS_installAdCenter();
        }
    }

    /// <summary>
    /// 加载激励广告
    /// </summary>
    public static void LoadRewardedAd()
    {
        Debug.Log("加载激励广告");
        // A load is only requested while no ad is ready, so repeated calls don't stack native
        // loads.
        if (Application.platform == RuntimePlatform.IPhonePlayer && IsLoadRewardOk == false)
        {
            Debug.Log("加载激励广告  调");
            IOS_LoadIncentiveAd();
        }
    }

    /// <summary>
    /// 播放激励视频
    /// </summary>
    public static void ShowRewardedAd(Action<bool> fun)
    {
        Debug.Log("显示激励广告");
        if (Application.platform == RuntimePlatform.IPhonePlayer && IsLoadRewardOk)
        {
            Debug.Log("显示激励广告  调");
            IOS_ShowIncentiveAd();

            RewardAdFun = fun;
        }
        else if(Application.platform != RuntimePlatform.IPhonePlayer)
        {
            if(fun != null)
            {
                fun(true);
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer && IsLoadRewardOk == false)
        {
            UIWordTip.getMe().SetShowText("视频暂未准备就绪");
            LoadRewardedAd();
        }
    }

    #endregion

    #region 游戏回调接口


    /// <summary>
    /// 激励视频渲染成功回调
    /// </summary>
    /// <param name="msg"></param>
    public void nativeExpressRewardedVideoAdViewRenderSuccess(string msg)
    {
        // Marks an ad as ready, and ShowRewardedAd plays only after this has run.
        IsLoadRewardOk = true;
        Debug.Log("激励视频渲染成功3333333333");
    }

    /// <summary>
    /// 激励视频渲染失败回调
    /// </summary>
    /// <param name="msg"></param>
    public void nativeExpressRewardedVideoAdViewRenderFailed(string msg)
    {
        IsLoadRewardOk = false;

        Debug.Log("激励视频渲染失败2222222222");

        LoadRewardedAd();
    }

    /// <summary>
    /// 激励视频展示广告成功并且返回用户广告奖励或者代币回调
    /// </summary>
    /// <param name="msg"></param>
    public void nativeExpressRewardedVideoAdViewDidClose(string msg)
    {
        Debug.Log(msg);

        Debug.Log("激励视频渲染成功11111111111");

        // The callback always receives true here; the flag is then reset and a fresh ad is loaded
        // for the next request.
        if(RewardAdFun != null)
        {
            RewardAdFun(true);
        }

        IsLoadRewardOk = false;
        LoadRewardedAd();
    }

    #endregion
}
