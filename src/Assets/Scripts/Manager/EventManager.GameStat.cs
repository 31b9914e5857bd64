/*
 * Static registry mapping each game stage to a multicast handler. GameOn subscribes, GameOff
 * unsubscribes and GameRun invokes a stage's combined handler; stages whose int value is 100 or
 * more are ignored by all three.
 */
using System.Collections.Generic;
using UnityEngine;

//简单事件系统处理 
public partial class EventManager
{

    /// <summary>
    /// Keyed by the int value of GameStatType.
    /// </summary>
    public static Dictionary<int, EventDele> GameDic = new Dictionary<int, EventDele>();

    /// <summary>
    /// 注册事件
    /// </summary>
    /// <param name="point">Point.</param>
    public static void GameOn(GameStatType gameStatType, EventDele eventDele)
    {
        if ((int)gameStatType >= 100)
        {
            return;
        }
        if (GameDic == null)
        {
            GameDic = new Dictionary<int, EventDele>();
        }
        if (!GameDic.ContainsKey((int)gameStatType))
        {
            GameDic.Add((int)gameStatType, null);
        }
        // Adding to the null placeholder yields the handler itself; registering the same handler
        // twice makes it run twice.
        GameDic[(int)gameStatType] += eventDele;
    }

    /// <summary>
    /// 取消事件
    /// </summary>
    /// <param name="eventPoint">Event point.</param>
    public static void GameOff(GameStatType gameStatType, EventDele eventDele)
    {
        if ((int)gameStatType >= 100)
        {
            return;
        }
        if (GameDic == null)
        {
            return;
        }
        if (!GameDic.ContainsKey((int)gameStatType))
        {
            return;
        }
        // Removing the last handler leaves a null entry, which GameRun reports as an error rather
        // than skipping silently.
        GameDic[(int)gameStatType] -= eventDele;
    }

    /// <summary>
    /// 运行事件
    /// </summary>
    /// <param name="eventPoint">Event point.</param>
    public static void GameRun(GameStatType gameStatType, object objInfo=null)
    {
        if ((int)gameStatType >= 100)
        {
            return;
        }
        if (GameDic == null)
        {
            return;
        }

        if (!GameDic.ContainsKey((int)gameStatType))
        {
            return;
        }

        if (GameDic[(int)gameStatType] != null)
        {
            // Handlers run synchronously in subscription order.
            GameDic[(int)gameStatType](objInfo);
        }else
        {
            Debug.LogError("=====逻辑 "+ gameStatType);
        }

    }

}
