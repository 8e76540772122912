using Common;
using Global;
using UnityEngine;
using Engine;
using Engine.Utility;
using GameData;
using DataCenter;
using Engine.Events;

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
