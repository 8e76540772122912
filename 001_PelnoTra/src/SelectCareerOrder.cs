using Common;

/// <summary>
/// 召唤军团成员时，选择成员的方式
/// </summary>
internal enum SelectCareerOrder
{
	/// <summary>
	/// 随机selecte
	/// </summary>
	Undefine = 0,
	/// <summary>
	/// 首先 selecte 前一个role
	/// </summary>
	Next,
	/// <summary>
	/// 首先 selecte 下一个role
	/// </summary>
	Last,
}
