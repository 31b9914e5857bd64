/*
 * Sets the static instance in Awake, so getMe returns null before then. In Start it raises
 * EventManager.GameRun with InitGame and its own game object.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
	protected static GameController _instance;
	public static GameController getMe()
	{
		return _instance;
	}
	
	protected virtual void Awake()
	{
		_instance = this;
	}
	
	void Start()
	{
		EventManager.GameRun( GameStatType.InitGame , gameObject );
	}
	
	void Update()
	{
		
	}
}
