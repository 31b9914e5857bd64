using System.Collections.Generic;
using UnityEngine;

public class EventManager : MonoBehaviour
{
	private static Dictionary<GameStatType, List<EventDele>> EventDeleDic = new Dictionary<GameStatType, List<EventDele>>();
	public static void GameOn( GameStatType type , EventDele dele )
	{
        if (EventDeleDic == null)
            EventDeleDic = new Dictionary<GameStatType, List<EventDele>>();
        if (!EventDeleDic.ContainsKey(type))
        {
            EventDeleDic.Add(type, new List<EventDele>());
        }
        EventDeleDic[type].Add(dele);
	}
	
	public static void GameOff( GameStatType type , EventDele dele )
	{
		if(EventDeleDic == null)
		{
			EventDeleDic = new Dictionary<GameStatType, List<EventDele>>();
			return;
		}
		if(!EventDeleDic.ContainsKey(type))
		{
			EventDeleDic.Add( type , new List<EventDele>() );
			return;
		}
		for (int i = 0; i < EventDeleDic[type].Count; i++)
		{
			if(EventDeleDic[type][i] == dele)
			{
				EventDeleDic[type].RemoveAt(i);
				break;
			}
		}
	}
	
	public static void GameRun( GameStatType type , object obj = null )
	{
		if(EventDeleDic == null)
		{
			EventDeleDic = new Dictionary<GameStatType, List<EventDele>>();
			return;
		}
		if(!EventDeleDic.ContainsKey(type))
		{
			EventDeleDic.Add( type , new List<EventDele>() );
			return;
		}
		for (int i = 0; i < EventDeleDic[type].Count; i++)
		{
			EventDeleDic[type][i](obj);
		}
	}
	
	private static Dictionary<GameEventType, List<EventDele>> UserInfoEventDeleDic = new Dictionary<GameEventType, List<EventDele>>();
	public static void GameEventOn( GameEventType type , EventDele dele )
	{
		if(UserInfoEventDeleDic == null)
			UserInfoEventDeleDic = new Dictionary<GameEventType, List<EventDele>>();
		if(!UserInfoEventDeleDic.ContainsKey(type))
		{
			UserInfoEventDeleDic.Add( type , new List<EventDele>() );
		}
		UserInfoEventDeleDic[type].Add( dele );
	}
	
	public static void GameEventOff( GameEventType type , EventDele dele )
	{
		if(UserInfoEventDeleDic == null)
		{
			UserInfoEventDeleDic = new Dictionary<GameEventType, List<EventDele>>();
			return;
		}
		if(!UserInfoEventDeleDic.ContainsKey(type))
		{
			UserInfoEventDeleDic.Add( type , new List<EventDele>() );
			return;
		}
		for (int i = 0; i < UserInfoEventDeleDic[type].Count; i++)
		{
			if(UserInfoEventDeleDic[type][i] == dele)
			{
				UserInfoEventDeleDic[type].RemoveAt(i);
				return;
			}
		}
	}
	
	public static void GameEventRun( GameEventType type , object obj = null )
	{
		if(UserInfoEventDeleDic == null)
		{
			UserInfoEventDeleDic = new Dictionary<GameEventType, List<EventDele>>();
			return;
		}
		if(!UserInfoEventDeleDic.ContainsKey(type))
		{
			UserInfoEventDeleDic.Add( type , new List<EventDele>() );
			return;
		}
		for (int i = 0; i < UserInfoEventDeleDic[type].Count; i++)
		{
			UserInfoEventDeleDic[type][i](obj);
		}
	}
}
