/*
 * Loads the game's JSON tables from StreamingAssets one after another, in a fixed chain. Each
 * coroutine download hands its text to a callback, which parses that table and starts the next
 * load: mission, theme (which also builds the skin dictionary), npc, strength, dex, offine, shoot,
 * speed, league, task. When the task table is parsed, GameManager.getMe().ResLoadIsOk is set true.
 * That flag is the signal that every getter here holds parsed data. The component survives scene
 * loads via DontDestroyOnLoad, so the tables stay available for the whole session.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ConfigManager : MonoBehaviour
{
	protected static ConfigManager _instance;
	public static ConfigManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<ConfigManager>();

				if(_instance == null)
				{
					GameObject obj = new GameObject();
					_instance = obj.AddComponent<ConfigManager>();
					obj.name = _instance.GetType().ToString();
				}
			}
			return _instance;
		}
	}
	public static ConfigManager getMe()
	{
		return Instance;
	}
	
	protected virtual void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(this);
	}
	
	/// <summary>
	/// Only entry point of the chain. Everything else loads from the callbacks it sets off.
	/// </summary>
	public void LoadConfig()
	{
		LoadMissionConfig ();
	}
	
	private string missionPath = "Json/mission.json";
	
	private MissionConfig MissionConfig ;
	public List<MissionData> GetMissionData
	{
		get
		{
			return MissionConfig.Datas;
		}
	}

	private void LoadMissionConfig( object obj = null )
	{
		MissionConfig = new MissionConfig();
		StartCoroutine( IELoadConfig( missionPath , IEMissionConfig ));
	}
	
	private void IEMissionConfig( string data )
	{
		MissionConfig = new MissionConfig();
		// Overwrites the empty instance created when the load started. JsonUtility cannot read a
		// bare JSON array, which is why IELoadConfig wraps the text in a Datas field first.
		MissionConfig = JsonUtility.FromJson<MissionConfig>(data);
		LoadThemeConfig();
	}
	
	//Theme
	private string themePath = "Json/theme.json";
	
	private ThemeConfig ThemeConfig ;
	public List<ThemeData> GetThemeData
	{
		get
		{
			return ThemeConfig.Datas;
		}
	}
	/// <summary>
	/// Linear search by the theme's id field. Returns the first match, or null when no theme has
	/// that id.
	/// </summary>
	public ThemeData GetThemeSkinID( int id )
	{
		ThemeData info = null ;
		List<ThemeData> list = GetThemeData;
		ThemeData theme ;
		for(int i = 0 ; i < list.Count ; i++)
		{
			theme = list[i];
			if( theme.id == id)
			{
				info = theme ;
				break;
			}
		}
		return info;
	}
	
	private void LoadThemeConfig()
	{
		ThemeConfig = new ThemeConfig();
		StartCoroutine(IELoadConfig( themePath , IEThemeConfig ));
	}
	
	private void IEThemeConfig( string data )
	{
		ThemeConfig = new ThemeConfig();
		ThemeConfig = JsonUtility.FromJson<ThemeConfig>(data);
		SetThemeSkinData();
	}
	
	private Dictionary<int , SkinData> SkinDataList = new Dictionary<int, SkinData>();
	
	/// <summary>
	/// Builds a skin entry per theme, keyed by theme id. Dictionary.Add throws on a repeated id,
	/// which stops the chain before npc and the later tables load.
	/// </summary>
	private void SetThemeSkinData()
	{
		SkinDataList = new Dictionary<int, SkinData>();
		List<ThemeData> list = GetThemeData;
		ThemeData theme;
		SkinData skin ;
		for(int i = 0 ; i < list.Count ; i++)
		{
			theme = list[i];
			
			skin = new SkinData();
			skin.skinid = theme.id ;
			skin.skinname = theme.name ;
			skin.skintype = theme.type ;
			skin.achievement_type = theme.achievement_type ;
			skin.quality = theme.quality ;
			skin.require_type = theme.require_type ;
			skin.require_num = theme.require_num ;
			// The icon name must contain an underscore. The part after the first one is kept, for
			// example a_12 gives 12, and GetSkinIconID later parses it as an int.
			string[] smallsText = theme.icon.Split('_');
			skin.skinicon = smallsText[1] ;
			
			skin.prefab = theme.prefab ;
			skin.extra_strength = theme.extra_strength ;
			skin.extra_dex = theme.extra_dex ;
			skin.extra_speed = theme.extra_speed ;
			skin.extra_shoot = theme.extra_shoot ;
			
			SkinDataList.Add( theme.id , skin );
		}
		LoadNpcConfig();
	}
	
	public Dictionary<int , SkinData> GetSkinData
	{
		get
		{
			return SkinDataList;
		}
	}
	
	/// <summary>
	/// Throws KeyNotFoundException for an id not in the theme table, and FormatException if the
	/// kept icon part is not numeric.
	/// </summary>
	public int GetSkinIconID( int id )
	{
		return int.Parse(SkinDataList[id].skinicon);
	}
	
	//NPC
	private string npcPath = "Json/npc.json";
	
	private NpcConfig NpcConfig ;
	public List<NpcData> GetNpcData
	{
		get
		{
			return NpcConfig.Datas;
		}
	}

	private void LoadNpcConfig()
	{
		NpcConfig = new NpcConfig();
		StartCoroutine(IELoadConfig(npcPath , IENpcConfig));
	}
	
	private void IENpcConfig( string data )
	{
		NpcConfig = new NpcConfig();
		NpcConfig = JsonUtility.FromJson<NpcConfig>(data);
		LoadStrengthConfig();
	}
	
	/// <summary>
	/// Linear search on NpcData.id. Returns null when nothing matches.
	/// </summary>
	public NpcData GetNpcInfoConfig(int id)
	{
		NpcData nd = null;
		List<NpcData> nlst = GetNpcData;
		for(int i = 0 ; i < nlst.Count ; i++)
		{
			if(id == nlst[i].id)
			{
				nd = nlst[i] ;
				break;
			}
		}
		return nd ;
	}
	
	//Strength
	private string strengthPath = "Json/strength.json";
	
	private StrengthConfig StrengthConfig ;
	public List<StrengthData> GetStrengthData
	{
		get
		{
			return StrengthConfig.Datas;
		}
	}
	
	
	private void LoadStrengthConfig()
	{
		StrengthConfig = new StrengthConfig();
		StartCoroutine(IELoadConfig( strengthPath , IEStrengthConfig ));
	}
	
	private void IEStrengthConfig( string data )
	{
		StrengthConfig = new StrengthConfig();
		StrengthConfig = JsonUtility.FromJson<StrengthConfig>(data);
		LoadDexConfig();
	}
	
	/// <summary>
	/// Indexes by list position, not by any id field, so id must be between 0 and Count minus 1.
	/// The same holds for the dex, offine, shoot and speed lookups.
	/// </summary>
	public StrengthData GetStrengthDataID( int id )
	{
		return GetStrengthData[id] ;
	}
	
	//Dex
	private string dexPath = "Json/dex.json";
	
	private DexConfig DexConfig ;
	public List<DexData> GetDexData
	{
		get
		{
			return DexConfig.Datas;
		}
	}
	
	private void LoadDexConfig()
	{
		DexConfig = new DexConfig();
		StartCoroutine(IELoadConfig( dexPath , IEDexConfig ));
	}
	
	private void IEDexConfig( string data )
	{
		DexConfig = new DexConfig();
		DexConfig = JsonUtility.FromJson<DexConfig>(data);
		LoadOffineConfig();
	}
	
	public DexData GetDexDataID( int id )
	{
		return GetDexData[id] ;
	}
	
	//Offine
	private string offinePath = "Json/offine.json";
	
	private OffineConfig OffineConfig ;
	public List<OffineData> GetOffineData
	{
		get
		{
			return OffineConfig.Datas;
		}
	}
	
	private void LoadOffineConfig()
	{
		OffineConfig = new OffineConfig();
		StartCoroutine(IELoadConfig( offinePath , IEOffineConfig ));
	}
	
	private void IEOffineConfig( string data )
	{
		OffineConfig = new OffineConfig();
		OffineConfig = JsonUtility.FromJson<OffineConfig>(data);
		LoadShootConfig();
	}

	public OffineData GetOffineDataID( int id )
	{
		return GetOffineData[id] ;
	}

	//Shoot
	private string shootPath = "Json/shoot.json";
	
	private ShootConfig ShootConfig ;
	public List<ShootData> GetShootData
	{
		get
		{
			return ShootConfig.Datas;
		}
	}
	
	private void LoadShootConfig()
	{
		ShootConfig = new ShootConfig();
		StartCoroutine(IELoadConfig( shootPath , IEShootConfig ));
	}
	
	private void IEShootConfig( string data )
	{
		ShootConfig = new ShootConfig();
		ShootConfig = JsonUtility.FromJson<ShootConfig>(data);
		LoadSpeedhConfig();
	}

	public ShootData GetShootDataID( int id )
	{
		return GetShootData[id] ;
	}

	//Speed
	private string speedPath = "Json/speed.json";
	
	private SpeedhConfig SpeedhConfig ;
	public List<SpeedData> GetSpeedData
	{
		get
		{
			return SpeedhConfig.Datas;
		}
	}
	
	private void LoadSpeedhConfig()
	{
		SpeedhConfig = new SpeedhConfig();
		StartCoroutine(IELoadConfig( speedPath , IESpeedhConfig ));
	}
	
	private void IESpeedhConfig( string data )
	{
		SpeedhConfig = new SpeedhConfig();
		SpeedhConfig = JsonUtility.FromJson<SpeedhConfig>(data);
		LoadLeagueConfig();
	}
	
	public SpeedData GetSpeedDataID( int id )
	{
		return GetSpeedData[id] ;
	}
	
	//League
	private string leaguePath = "Json/league.json";
	
	private LeagueConfig LeagueConfig ;
	public List<LeagueData> GetLeagueData
	{
		get
		{
			return LeagueConfig.Datas;
		}
	}
	
	private void LoadLeagueConfig()
	{
		LeagueConfig = new LeagueConfig();
		StartCoroutine(IELoadConfig( leaguePath , IELeagueConfig ));
	}
	
	private void IELeagueConfig( string data )
	{
		LeagueConfig = new LeagueConfig();
		LeagueConfig = JsonUtility.FromJson<LeagueConfig>(data);
		LoadTaskConfig();
	}
	
	//Task
	private string taskPath = "Json/task.json";
	
	private TaskConfig TaskConfig ;
	public List<TaskData> GetTaskData
	{
		get
		{
			return TaskConfig.Datas;
		}
	}
	
	private void LoadTaskConfig()
	{
		TaskConfig = new TaskConfig();
		StartCoroutine(IELoadConfig( taskPath , IETaskConfig ));
	}
	
	private void IETaskConfig( string data )
	{
		TaskConfig = new TaskConfig();
		TaskConfig = JsonUtility.FromJson<TaskConfig>(data);
		
		// Last link of the chain, so this flag turns true only after all ten tables have been
		// parsed in order.
		GameManager.getMe().ResLoadIsOk = true;
	}
	
	/// <summary>
	/// Waits a frame, downloads streamingAssetsPath plus the relative path with WWW, then waits
	/// another 0.1 seconds and a frame before calling back. Non-empty text is wrapped as {"Datas":
	/// text}. Empty text is passed on as an empty string, unwrapped.
	/// </summary>
	private IEnumerator IELoadConfig( string path , System.Action<string> action )
	{
		Debug.Log( "加载 "+path );
		yield return null;
		string url = Application.streamingAssetsPath + "/";
		url += path;
		WWW www = new WWW(url);
		yield return www;
		while( !www.isDone )
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.1f);
		string text = www.text ;
		Debug.Log( text );
		string newData = "";
		if(text != "")
		{
			newData = "{ \"Datas\":"+text+"}";
		}
		yield return new WaitForEndOfFrame();
		if( action != null )
		{
			action(newData);
		}
	}
	
	/// <summary>
	/// Uses the same download and wrapping steps, but parses into the config argument and calls an
	/// action that takes no text.
	/// </summary>
	private IEnumerator IELoadConfig<T>( T config , string path , System.Action action )
	{
		yield return null;
		string url = Application.streamingAssetsPath + "/";
		url += path;
		WWW www = new WWW(url);
		yield return www;
		while( !www.isDone )
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.1f);
		string text = www.text ;
		
		Debug.Log( text );
		
		if(text != "")
		{
			string newData = "{ \"Datas\":"+text+"}";
			config = JsonUtility.FromJson<T>(newData);
		}
		yield return new WaitForEndOfFrame();
		if( action != null )
		{
			action();
		}
	}
}
