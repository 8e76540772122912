using UnityEngine;

namespace NewMission
{
	public enum EnumOfMissTargetType
	{
		/// <summary>
		/// Target types start at 11, so 0 to 10 are never valid target types.
		/// </summary>
		KillMonster = 11,//杀怪目标
		TalkToNpc = 12,//对话目标
		Collect = 13,//收集目标
		KillAndCollect = 14,//杀怪并且收集目标
		UseableObj = 15,//使用可交互道具目标
		Instance = 16,//副本类目标
		PlanesInstance = 17,//位面副本
		DailyMiss = 18,//每日任务目标
		LevelLimit = 19,//等级限制类目标
		Escort = 20,
		InstancePass = 21,
		InstanceKill = 22,
	}
}
