/*
 * Holds game state worked out from PlayAccount's saved data and ConfigManager's tables. That
 * covers the current mission, trial skins, the league ladder, the three tasks and the total player
 * attributes. Nearly everything reads ConfigManager lists, so it can only be used after the config
 * chain has finished. Changes to level, progress and tasks are saved right away through
 * PlayAccount. The object persists across scenes via DontDestroyOnLoad.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DataManager : MonoBehaviour
{
	protected static DataManager _instance;
	public static DataManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<DataManager>();

				if(_instance == null)
				{
					GameObject obj = new GameObject();
					_instance = obj.AddComponent<DataManager>();
					obj.name = _instance.GetType().ToString();
				}
			}
			return _instance;
		}
	}
	public static DataManager getMe()
	{
		return Instance;
	}
	
	protected virtual void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(this);
	}
	
	public float ShiYongAttr;
	public float BallMoveSpeed;
	public float PlayerSpeed;
	public float SlowMoveSpeed;//最慢的速度
	public float RoleAcceleration;//每次增加的速度
	public float TackleSpeedMF;
	
	/// <summary>
	/// Starts at -1 so the first read of GetCurrectStageDataInfo always looks up the mission.
	/// </summary>
	private float CurrectStage = -1;

	#region 关卡
	
	private MissionData CurrectStageDataInfo;
	/// <summary>
	/// The mission index is UserLevel times 4 plus UserLevelProgress, wrapped by the mission count.
	/// For example, level 2 with progress 3 gives 11, and with 8 missions that is index 3.
	/// </summary>
	public MissionData GetCurrectStageDataInfo
	{
		get
		{
			int AllLv = PlayAccount.getMe().GetUserBaseInfo.UserLevel;
			AllLv *= 4;
			AllLv += PlayAccount.getMe().GetUserBaseInfo.UserLevelProgress;
			if(AllLv != CurrectStage || CurrectStageDataInfo == null)
			{
				List<MissionData> datalist = ConfigManager.getMe().GetMissionData ;
				int maxNum = datalist.Count;
				AllLv = AllLv % maxNum ;
				CurrectStage = AllLv;
				CurrectStageDataInfo = datalist[AllLv];
			}
			return CurrectStageDataInfo;
		}
	}
	
	/// <summary>
	/// Same index as the current mission, pushed ahead by level steps. With level 2, progress 3,
	/// level 1 and 8 missions, index 12 wraps to 4.
	/// </summary>
	public int GetCurrectStageDataGold( int level )
	{
		int AllLv = PlayAccount.getMe().GetUserBaseInfo.UserLevel;
		AllLv *= 4;
		AllLv += PlayAccount.getMe().GetUserBaseInfo.UserLevelProgress;
		AllLv += level;
		List<MissionData> datalist = ConfigManager.getMe().GetMissionData ;	
		AllLv = AllLv % datalist.Count ;
		int gold = datalist[AllLv].gold ;
		return gold;
	}
	
	public int Stage
	{
		get
		{
			return PlayAccount.getMe().GetUserBaseInfo.UserLevel;
		}
	}
	
	public int StageProgress
	{
		get
		{
			return PlayAccount.getMe().GetUserBaseInfo.UserLevelProgress;
		}
	}
	
	/// <summary>
	/// The progress change of -5 is clamped to 0. Level L with progress 4 maps to 4L+4, the same
	/// mission as level L+1 with progress 0.
	/// </summary>
	public void StageUpgrade()
	{
		PlayAccount.getMe().GetUserBaseInfo.UserLevel += 1 ;
		PlayAccount.getMe().SaveUserBaseInfo();
		StageProgressUpgrade( -5 );
	}

	/// <summary>
	/// Progress is clamped to the range 0 to 4 before saving.
	/// </summary>
	public void StageProgressUpgrade( int upgrade )
	{
		int num = PlayAccount.getMe().GetUserBaseInfo.UserLevelProgress;
		num += upgrade ;
		if(num >= 4)
			num = 4 ;
		if( num <= 0)
			num = 0 ;
		PlayAccount.getMe().GetUserBaseInfo.UserLevelProgress = num;
		PlayAccount.getMe().SaveUserBaseInfo();
	}
	#endregion 关卡
	
	#region 试用数据
	private UserBaseInfo shiyongData;
	
	/// <summary>
	/// With bo true, takes the account's skin data and sets one slot: 1 for cloth, 2 for hat, 3 for
	/// ball. Any other themes value changes nothing. With bo false, the trial is cleared, so
	/// GetShiYongSkin falls back to the account's skin data.
	/// </summary>
	public void SetShiYongThemes( bool bo = false , int themes = 0 , int id = 0 )
	{
		if(bo)
		{
			shiyongData = PlayAccount.getMe().GetUserSkinData ;
			if(themes == 1)
			{
				shiyongData.UserClothID = id ;
				
			}else if(themes == 2)
			{
				shiyongData.UserHatID = id ;
				
			}else if(themes == 3)
			{
				shiyongData.UserBallID = id ;
				
			}
		}else
		{
			shiyongData = null ;
		}
	}
	
	public UserBaseInfo GetShiYongSkin
	{
		get
		{
			if(shiyongData == null)
			{
				shiyongData = PlayAccount.getMe().GetUserSkinData;
			}
			return shiyongData ;
		}
	}
	#endregion 试用数据
	
	#region TEAM
	private Dictionary<int, string> TeamDic;
	
	private List<LeagueData> TeamListArray;
	public List<LeagueData> TeamList
	{
		get
		{
			SetTeamList();
			return TeamListArray ;
		}
	}
	
	private int TeamNameID;
	public string TeamName
	{
		get
		{
			List<LeagueData> list = GetTeamInfoList ;
			// Random.Range with int bounds excludes the upper bound. So any entry's name can come
			// back, and it changes on each read.
			TeamNameID = UnityEngine.Random.Range( 0 , list.Count );
			TeamNameID = TeamNameID%list.Count;
			return list[TeamNameID].name ;
		}
	}
	
	private int LastTeamRank = -1;
	
	/// <summary>
	/// Treats the league list as groups of ten and finds the first group whose tenth entry scores
	/// above UserScore. The window is that group plus the next one, 20 entries. For example, score
	/// 150 against tenth scores of 100 and 200 picks group 1, which is entries 10 to 29. When no
	/// group qualifies, or only the last one does, the list is extended and the search runs again.
	/// The result is cached until UpdateTeamList clears it.
	/// </summary>
	public void SetTeamList()
	{
		if(TeamListArray != null )
			return;
		var curscore = PlayAccount.getMe().GetUserBaseInfo.UserScore;
		var groupCount = GetTeamInfoList.Count/10;
		var group = -1;
		LeagueData groupLast;
		for( var i = 0; i < groupCount; i++ )
		{
			groupLast = GetTeamInfoList[i* 10 + 9];
			if(curscore < groupLast.score )
			{
				group = i;
				break;
			}
		}
		if(group == -1 || group == groupCount-1)
		{
			IncreaseTeamInfo();
			SetTeamList();
			return;
		}
		
		if(TeamListArray == null)
		{
			TeamListArray = new List<LeagueData>();
			var start = group * 10;
			LeagueData team;
			for( var i = start; i < start+ 20; i++ )
			{
				team = GetTeamInfoList[i];
				TeamListArray.Add(team);
			}
		}
	}
	
	private List<LeagueData> TeamInfoList;
	private List<LeagueData> GetTeamInfoList
	{
		get
		{
			if( TeamInfoList == null)
			{
				// This is the same list object ConfigManager holds, so entries added by
				// IncreaseTeamInfo also appear in GetLeagueData. The original count is recorded
				// once, here.
				TeamInfoList = ConfigManager.getMe().GetLeagueData;
				TeamInfoListLength = TeamInfoList.Count;
			}
			return TeamInfoList ;
		}
	}
	
	private int TeamInfoListLength ;
	/// <summary>
	/// Appends one copy of the original entries, with scores raised by the current last score plus
	/// 6 and rewards by the current last reward. For example, with a last score of 300 an entry
	/// scoring 10 is copied as 316. Each call adds one more band above the previous one.
	/// </summary>
	private void IncreaseTeamInfo()
	{
		var listLength = TeamInfoList.Count;
		var lastdata = TeamInfoList[listLength-1];
		
		for( var i = 0; i < TeamInfoListLength; i++ )
		{
			var data = TeamInfoList[i];
			LeagueData newdata = new LeagueData();
			newdata.name = data.name;
			newdata.score = data.score + lastdata.score + 6;
			newdata.reward = data.reward + lastdata.reward;
			TeamInfoList.Add( newdata );
		}
	}
	
	public void UpdateTeamList()
	{
		TeamListArray = null;
		SetTeamList();
	}
	#endregion TEAM
	
	#region Task
	//json task
	private TaskInfoDataConfig TaskInfo;
	public List<TaskInfoData> GetTaskInfo
	{
		get
		{
			if(TaskInfo == null)
			{
				InitTask();
			}
			return TaskInfo.Datas ;
		}
	}
	
	/// <summary>
	/// Throws away the current tasks, builds three new ones for the current stage and saves them.
	/// </summary>
	public List<TaskInfoData> UpdateTaskInfo
	{
		get
		{
			InitTaskInfo();
			PlayAccount.getMe().SaveTaskInfoDataConfig( TaskInfo );
			return TaskInfo.Datas ;
		}
	}

	/// <summary>
	/// Only the task whose TaskId matches is changed. Its count is clamped between 0 and TaskArm,
	/// and TaskReceive is overwritten only when a non-zero value is given. Nothing is saved when no
	/// task matches.
	/// </summary>
	public void UpdateTaskData( int _TaskId , int _TaskNumber = 0 , int _TaskReceive = 0 )
	{
		if( TaskInfo == null )
		{
			InitTask();
		}
		bool found = false;
		for( var i = 0 ; i < TaskInfo.Datas.Count ; i++ )
		{
			TaskInfoData tinfo = TaskInfo.Datas[i];
			if(tinfo.TaskId == _TaskId)
			{
				var num = tinfo.TaskNumber;
				var arm = tinfo.TaskArm ;
				
				num += _TaskNumber;
				if(num <= 0)
					num = 0 ;
				if(num >= arm)
					num = arm;
				tinfo.TaskNumber = num ;
				if( _TaskReceive != 0 )
					tinfo.TaskReceive = _TaskReceive ;
				found = true;
				break ;
			}
		}
		
		if(found)
			PlayAccount.getMe().SaveTaskInfoDataConfig( TaskInfo );
	}
	
	private void InitTask()
	{
		TaskInfo = GetTaskJsonInfo();
	}
	
	/// <summary>
	/// Builds three tasks from task config entries 0, 2 and 4, which become their TaskIds. Rewards
	/// come to 520, 572 and 624.
	/// </summary>
	private void InitTaskInfo()
	{
		var tskInfo = ConfigManager.getMe().GetTaskData;
		int tpid = 0;
		TaskInfoData ti;
		int stage = DataManager.getMe().Stage ;
		int num = 3;
		
		TaskInfo = new TaskInfoDataConfig();
		TaskInfo.Datas = new List<TaskInfoData>();
		
		for(var i = 0 ; i < num ; i++ )
		{
			tpid = i*2 ;
			TaskData tdata = tskInfo[ tpid ];
			// Adding 0.99 before truncating rounds most fractions up. For example, stage 3 with
			// task_num_1 2.0 and task_num_2 1.5 gives 7.5, then 8.49, then 8.
			var tv = (int)( stage * tdata.task_num_1 + tdata.task_num_2 + 0.99f );
			
			
			// The description needs at least two percent signs. The text between them is replaced
			// by the target. For example, Win %n% games becomes Win 8 games.
			var titleText = tdata.description.Split('%');
			var title = titleText[0]+tv+titleText[2];
			
			var reward = (int)(520 * (10 + i) * 1.0f / 10.0f) ;
			ti = new TaskInfoData();
			ti.TaskId = tpid ;
			ti.TaskTitle = title ;
			ti.TaskArm = tv ;
			ti.TaskNumber = 0 ;
			ti.TaskReward = reward ;
			ti.TaskReceive = 0 ;
			TaskInfo.Datas.Add( ti );
		}
	}
	
	/// <summary>
	/// Prefers the saved task list. The first time there is none, fresh tasks are built and saved
	/// at once.
	/// </summary>
	private TaskInfoDataConfig GetTaskJsonInfo()
	{
		var info = PlayAccount.getMe().GetTaskJsonInfo;
		if( info == null)
		{
			InitTaskInfo();
			PlayAccount.getMe().SaveTaskInfoDataConfig( TaskInfo );
			info = TaskInfo;
		}
		return info ;
	}
	
	/// <summary>
	/// Maps the task type to a number from 0 to 4 and adds to the task with that TaskId.
	/// InitTaskInfo only creates ids 0, 2 and 4.
	/// </summary>
	public void SetTaskData( TaskType _type , int _TaskNumber = 1 )
	{
		var type = 0;
		switch(_type)
		{
		case TaskType.累计赢n场比赛:// 累计赢n场比赛
			type = 0;
			break;
		case TaskType.连赢n场比赛:// 连赢n场比赛
			type = 1;
			break;
		case TaskType.完成n个进球:// 完成n个进球
			type = 2;
			break;
		case TaskType.完成n铲球:// 完成n铲球
			type = 3;
			break;
		case TaskType.收集n枚金币:// 收集n枚金币
			type = 4;
			break;
		}
		
		UpdateTaskData( type , _TaskNumber , 0 );
	}
	#endregion Task
	
	#region 玩家属性
	public int DefaultStrength ; //力量值
	public int DefaultDex ;//灵巧值
	public int DefaultSpeed ;//速度值
	public int DefaultShoot ;//射门值
	
	public int ShiYongStrength ; //力量值
	public int ShiYongDex ;//灵巧值
	public int ShiYongSpeed ;//速度值
	public int ShiYongShoot ;//射门值
	
	public int Strength
	{
		get
		{
			return DefaultStrength + ShiYongStrength ;
		}
	}

	public int Dex
	{
		get
		{
			return DefaultDex + ShiYongDex ;
		}
	}

	public int Speed
	{
		get
		{
			return DefaultSpeed + ShiYongSpeed ;
		}
	}

	public int Shoot
	{
		get
		{
			return DefaultShoot + ShiYongShoot ;
		}
	}

	/// <summary>
	/// Sums the stat bonuses of the equipped cloth, hat and ball themes into the Default values.
	/// Each equipped id must exist in the theme table, since GetThemeSkinID returns null for an
	/// unknown id. The ShiYong values are added separately in Strength, Dex, Speed and Shoot.
	/// </summary>
	public void SetAttarNumber()
	{
		var skin = PlayAccount.getMe().GetUserBaseInfo ;
		var ucid = skin.UserClothID;
		var info = ConfigManager.getMe().GetThemeSkinID(ucid);
		var uhid = skin.UserHatID;
		var hatinfo = ConfigManager.getMe().GetThemeSkinID(uhid);
		var ubid = skin.UserBallID;
		var ballinfo =  ConfigManager.getMe().GetThemeSkinID(ubid);
		
		DefaultStrength = info.extra_strength + hatinfo.extra_strength + ballinfo.extra_strength ; 
		DefaultDex = info.extra_dex + hatinfo.extra_dex + ballinfo.extra_dex ; 
		DefaultSpeed = info.extra_speed + hatinfo.extra_speed + ballinfo.extra_speed ; 
		DefaultShoot = info.extra_shoot + hatinfo.extra_shoot + ballinfo.extra_shoot ; 
	}
	#endregion 玩家属性
}
