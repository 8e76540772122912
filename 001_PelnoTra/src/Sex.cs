using Common;
using UnityEngine;

/// <summary>
/// 性别
/// </summary>
public enum Sex
{
	/// <summary>
	/// Girl is 0, so an unset value reads as girl.
	/// </summary>
	Girl = 0,
	Boy = 1,
}
