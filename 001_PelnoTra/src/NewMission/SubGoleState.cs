using UnityEngine;

namespace NewMission
{
	public enum MissionStateType//任务状态
	{
		NotAccepted = 0,//任务未接
		Doing,//任务进行中
		Done,//任务已完成
		/// <summary>
		/// None is pinned at 3, after the three real states.
		/// </summary>
		None = 3,//无任务
	}

	public enum MissionType//任务类型
	{
		mainMiss = 0,
		cycleMiss = 1,
		NewYearMiss = 2,
	}

	public enum SubGoleState//子目标状态
	{
		/// <summary>
		/// Members from MoveToMap to Done count up in the order a sub-goal is worked through.
		/// </summary>
		None = 0,
		MoveToMap,//还未到达目标地图
		MoveToPosition,//已到达目标地图未到指定位置
		TargetNpc,//目标为NPC
		TargetCollection,//目标为采集物
		TargetUseableObj,//目标为可以需要交互的道具
		TargetMonster,//目标为怪物
		Done,//完成
	}
}
