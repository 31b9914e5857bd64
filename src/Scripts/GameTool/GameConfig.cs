/*
 * Shared enums for AI player roles, game state and game events, plus a delegate type taking an
 * optional object argument.
 */
using UnityEngine;
/// <summary>
/// Ai球员角色
/// </summary>
public enum AiRoleType
{
    Player,//玩家
    Attack,//攻击
    Defend,//防御
    Goalkeeper,//守门员
}


public delegate void EventDele(object obj = null);
public enum GameStatType
{
    NONE,
    InitGame,
    StartGame,
    RunGame,
    PauseGame,
    ContinueGame,
    EndGame,
    ResultGame
}

public enum GameEventType
{
    UpdateMainMoeny = 0,
    CallBackMain = 1,
}
