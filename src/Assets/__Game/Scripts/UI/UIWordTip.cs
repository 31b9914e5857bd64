/*
 * Shows queued tip messages one at a time in text_word. Each message stays for ShowDelay seconds,
 * then the text hides for ShowIntervalDelay before the next one appears.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UIWordTip : MonoBehaviour
{
    protected static UIWordTip _instance;

    public Text text_word;

    [SerializeField]
    public List<string> showInfo = new List<string>();
    public float ShowDelay = 0.5f;
    float ShowTime = 0;
    float ShowIntervalDelay = 0.1f;
    float ShowIntervalTime = 0;
    bool IsShow;

    public static UIWordTip getMe()
    {
        return _instance;
    }

    protected virtual void Awake()
    {
        _instance = this;
        text_word.gameObject.SetActive(false);
    }

    public void SetShowText(string info)
    {
        // Messages queue in order, and duplicates are kept and shown again.
        showInfo.Add(info);
    }

    private void Update()
    {
        if (showInfo.Count > 0)
        {
            if (IsShow)
            {
                if (ShowTime >= 0)
                {
                    ShowTime -= Time.deltaTime;
                    if (ShowTime <= 0)
                    {
                        // A message leaves the queue only after it has been shown, so while IsShow
                        // is set, showInfo[0] is the one on screen.
                        showInfo.RemoveAt(0);
                        ShowIntervalTime = ShowIntervalDelay;
                        text_word.gameObject.SetActive(false);
                        text_word.text = "";
                        IsShow = false;
                    }
                }
            }
            else
            {
                // ShowIntervalTime starts at 0, so the first message appears on the first Update
                // that finds one queued; later ones wait 0.1 seconds.
                if (ShowIntervalTime >= 0)
                {
                    ShowIntervalTime -= Time.deltaTime;
                    if (ShowIntervalTime <= 0)
                    {
                        text_word.text = showInfo[0];
                        text_word.gameObject.SetActive(true);
                        ShowTime = ShowDelay;
                        IsShow = true;
                    }
                }
            }
        }
    }
}
