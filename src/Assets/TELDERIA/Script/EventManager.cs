/*
 * Keeps a static registry that maps each GameEventType to a list of handlers. Adding the same
 * handler twice registers it twice, and it then runs twice per event. GameEventOff removes only
 * the first matching entry. GameEventRun copies the list to an array before calling, so handlers
 * can subscribe or unsubscribe while an event is running. Touching an unknown type just creates an
 * empty list for it.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class EventManager : MonoBehaviour
{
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
		EventDele[] deles = UserInfoEventDeleDic[type].ToArray();
		for (int i = 0; i < deles.Length; i++)
		{
			deles[i](obj);
		}
	}
}
