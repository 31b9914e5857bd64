using UnityEngine;

public enum TaskType
{
    累计赢n场比赛,
    连赢n场比赛,
    完成n个进球,
    完成n铲球,
    收集n枚金币,
}
public enum UserAttr
{
    AttrStrength,
    AttrDex,
    AttrSpeed,
    AttrShoot,
    AttrOffline,
    TaskTime,
    AttrUpgradeGuide
}
/// <summary>
/// Values are numbered implicitly from zero, so inserting or reordering members renumbers later
/// states.
/// </summary>
public enum RoleStateType
{
	//idle
	Idle,
	//肉
	SmallRun,
	//base_run
	Run,
	//铲球
	Tackle,
	//铲球朝上
	TackleUp,
	//被铲飞
	Fall,
	//肉欢呼
	SmallRunWave,
	//base_欢呼
	RunWave,
	//使劲出，射门
	Shoot,
	//胜利
	Win,
	//肉大叫run
	WinRun,
	//倒
	Fail,
}
