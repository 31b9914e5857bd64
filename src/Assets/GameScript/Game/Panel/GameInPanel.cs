/*
 * Runs the in-match HUD: a 3-second pre-match countdown, a match timer, and an off-screen ball
 * indicator. The match timer starts from the current stage's mission_time and ends the game as a
 * loss when it reaches zero. Both timers are chains of one-second coroutines, where each callback
 * schedules the next. The panel hides on the InitGame event; on EndGame it stops the match timer
 * and shows the win image if GameManager reports a win. StartGameInPanel starts the sequence, and
 * ShowBall takes the ball's world position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameInPanel : MonoBehaviour
{
    protected static GameInPanel _instance;
    #region UI /////////////////////////////////////////////////////////////////
    public Image DeFeng;
    public Image Ball;
    public Text StartCountdown;
    public Text CountdownText;
    public Image Countdown;
    #endregion
    float CountdownTime =3;
    int StartCountdownTime = 3;
    Coroutine startCountdownCoroutine;
    public static GameInPanel getMe()
    {
        return _instance;
    }
    protected virtual void Awake()
    {
        // The last instance to wake becomes the one getMe returns.
        _instance = this;
        AddEvent();
    }

    #region 事件监听/////////////////////////////////////////////////////////////
    private void AddEvent()
    {
        EventManager.GameOn(GameStatType.InitGame, InitGameFun);
        EventManager.GameOn(GameStatType.EndGame, EndGameFun);
    }
    private void OnDestroy()
    {
        // Unsubscribing the same handlers stops a destroyed panel from receiving further events.
        EventManager.GameOff(GameStatType.InitGame, InitGameFun);
        EventManager.GameOff(GameStatType.EndGame, EndGameFun);
    }

    //初始化游戏状态
    private void InitGameFun(object obj = null)
    {
        SetActive(false);
    }

    //游戏结束
    private void EndGameFun(object obj = null)
    {
        // Only the match timer's coroutine handle is kept, so only that timer is stopped here.
        if (startCountdownCoroutine != null)
        {
            StopCoroutine(startCountdownCoroutine);
            startCountdownCoroutine = null;
        }
        if (GameManager.getMe().GameIsWin)
        {
            DeFeng.gameObject.SetActive(true);
        }
    }
    #endregion
    //打开关闭界面
    private void SetActive(bool bo)
    {
        this.gameObject.SetActive(bo);
    }

    private void Start()
    {

    }

    //设置开始游戏UI
    public void StartGameInPanel()
    {
        SetActive(true);
        CountdownTime = 3;
        DeFeng.gameObject.SetActive(false);
        Ball.gameObject.SetActive(false);
        StartCountdown.gameObject.SetActive(false);
        Countdown.gameObject.SetActive(true);
        
        MissionData data = DataManager.getMe().GetCurrectStageDataInfo;
        // Match length in seconds comes from the stage data.
        StartCountdownTime = data.mission_time;
        SetCountdown();
        // Shows 3 now, then 2 and 1 at one-second steps; at the third second the count hits 0 and
        // the game switches to RunGame.
        IECountdown();
    }

    private void IECountdown()
    {
        StartCoroutine(DelayIE(1f, IECountdownBackCall));
    }

    private void IECountdownBackCall()
    {
        CountdownTime--;
        SetCountdown();
        // Because SetCountdown runs before this test, the last tick still plays the sound and
        // writes 0 before the countdown image is hidden.
        if (CountdownTime > 0)
        {
            IECountdown();
        }
        else
        {
            StartCountdown.gameObject.SetActive(true);
            Countdown.gameObject.SetActive(false);
            SetStartCountdown();
            IEStartCountdown();
            SoundManager.getMe().PlayStartGame();
            GameManager.getMe().SetGameStatType(GameStatType.RunGame);
            SoundManager.getMe().PlayGameInBG();
        }
    }

    private void SetCountdown()
    {
        SoundManager.getMe().PlayerCountdown_1();
        CountdownText.text = CountdownTime + "";
    }

    private void IEStartCountdown()
    {
        // The handle is stored so EndGameFun can stop the match timer.
        startCountdownCoroutine = StartCoroutine(DelayIE(1f, IEStartCountdownBackCall));
    }

    private void IEStartCountdownBackCall()
    {
        StartCountdownTime--;
        SetStartCountdown();
        // With mission_time 60 the timer shows 60, then 59 and on down to 0, where the game ends
        // as a loss and the ball is removed. A value of 0 or less ends the game after one second.
        if (StartCountdownTime > 0)
        {
            IEStartCountdown();
        }
        else
        {
            GameManager.getMe().GameIsWin = false;
            GameManager.getMe().SetGameStatType(GameStatType.EndGame);
            RoleManager.getMe().RemoveBall();
        }
    }



    private void SetStartCountdown()
    {
        StartCountdown.text = StartCountdownTime+"";
    }


    private IEnumerator DelayIE(float time,System.Action action)
    {
        // WaitForSeconds follows scaled time, so both timers stall while Time.timeScale is 0.
        yield return new WaitForSeconds(time);
        action?.Invoke();
    }

    public void ClosePanel()
    {
        this.gameObject.SetActive(false);
    }

    public void ShowBall(Vector3 ballPos)
    {
        Vector3 targetScreenPos = CameraManager.getMe().m_camera.WorldToScreenPoint(ballPos);
        var resolution_w = Screen.width;
        var resolution_h = Screen.height;

        // Strictly inside the screen rectangle means the ball is visible and the indicator hides;
        // points on the edges count as off screen.
        if (resolution_w > targetScreenPos.x && targetScreenPos.x >0 && resolution_h > targetScreenPos.y && targetScreenPos.y > 0)
        {
            Ball.gameObject.SetActive(false);
        }
        else
        {
            Ball.gameObject.SetActive(true);
            Vector3 pos = targetScreenPos;
            // Each off-screen axis is pinned 110 pixels from the nearest edge: on a 1920x1080
            // screen, a ball at (-50, 500) puts the indicator at (110, 500).
            if (targetScreenPos.x < 0) { pos.x = 110; }
            if (targetScreenPos.y < 0) { pos.y = 110; }
            if(targetScreenPos.x > resolution_w) { pos.x = resolution_w -110; }
            if (pos.y> resolution_h) { pos.y = resolution_h - 110; }
            Ball.rectTransform.position = pos;
        }
    }
}
