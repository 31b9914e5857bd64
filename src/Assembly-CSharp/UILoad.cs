/*
 * Starts loading the "mian" scene asynchronously with activation held back, and each frame eases
 * the bar's fill toward the load progress. The scene activates only once the bar passes 0.99 and
 * GameManager reports ResLoadIsOk. An interaction ad is requested once, when the bar passes half.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UILoad : MonoBehaviour
{
    public Image bar;
    private float inrValue;
    private bool IsShowSpreadView;


    float loadPro = 0;

    AsyncOperation AsyncOp;

    void Start()
    {
        StartLoad();
    }

    void Update()
    {
        if (AsyncOp != null)
        {
            loadPro = AsyncOp.progress;
        }
        //这个progress的阶段是0~0.9，到了0.9的时候你的加载任务就已经完成了，
        //之所以会有0.9到1这个阶段是unity内部处理就夕需要时间处理请求返回的数据。
        if (loadPro >= 0.9f)
        {
            // While activation is held, progress stops at 0.9, so snapping to 1 lets the eased
            // value reach 0.99.
            loadPro = 1;
        }
        inrValue = Mathf.Lerp(inrValue, loadPro, 1 * Time.deltaTime);

        if (inrValue > 0.99f && GameManager.getMe().ResLoadIsOk)
        {
            inrValue = 1;
            //这一行代码可以允许场景跳转
            AsyncOp.allowSceneActivation = true;
        }
        bar.fillAmount = inrValue;
        if (inrValue > 0.5f && !IsShowSpreadView)
        {
            IsShowSpreadView = true;
            UnityToAndroid.GetMe().showInteractionAd();

        }
    }
    void StartLoad()
    {
        AsyncOp = SceneManager.LoadSceneAsync("mian");
        AsyncOp.allowSceneActivation = false;
    }
}
