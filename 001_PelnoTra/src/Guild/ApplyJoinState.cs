namespace Guild
{
	/// <summary>
	/// 公会职位
	/// </summary>
	public enum JobType
	{
		/// <summary>
		/// Numbering is sparse: captain is 9, and JobTypeCount is 10, one past the highest value
		/// rather than the number of jobs.
		/// </summary>
		JobTypeNormal = 1,
		JobTypeOffice = 2,
		JobTypeSubcaptain = 3,
		JobTypeCaptain = 9,
		JobTypeCount = 10,
		JobLeader = JobTypeCaptain,
	}

	/// <summary>
	/// 公会权限
	/// </summary>
	public enum PowerType
	{
		/// <summary>
		/// PowerTypeCount is 6, the number of powers, so it can size a permission array indexed by
		/// these values.
		/// </summary>
		PowerTypeAppoint = 0,
		PowerTypeModify = 1,
		PowerTypeRecruit = 2,
		PowerTypeExpel = 3,
		PowerTypeUpgrade = 4,
		PowerTypeWar = 5,
		PowerTypeCount = 6,
	}

	/// <summary>
	/// 任务状态
	/// </summary>
	public enum TaskState
	{
		/// <summary>
		/// States run upward from accepted to done, so a larger value means further progress.
		/// </summary>
		Get = 1,				// 已接
		Doing = 2,				// 目标一已完成
		Done = 3,				// 任务目标完成。
	}

	/// <summary>
	/// 任务类型
	/// </summary>
	public enum TaskType
	{
		SkillImage = 1,
		SkillMonster = 2,
		SkillPlayer = 3,
		CollectGoods = 4,
	}
}
