using UnityEngine;
using PelroTo;

/// <summary>
/// 寻路数据结构输出成图像
/// </summary>
[RequireComponent(typeof(PathGridComponent))]
public class PathBlockDebuger : MonoBehaviour 
{
	#region menber define
	// 开始拖动触发时间
	private const float DragTriggerTime_Threshold = 0.5f;

	// 拖动距离
	private const float DragDistance_Threshold = 0.01f;
	
	// 拖动方向阀值
	private const float  DragDirection_Threshold = 0.001f;

	// 射线检测长度
	private const float RaycastDistance = 200f;

	// 发送拖动消息时间
	private const float SentMsgTime_Threshold = 0.5f;

	// 鼠标拾取的捕获长度
	private const float PickRaycastDistance = 60f;

	// 鼠标拾取射线的半径
	private const float PickRayRadius = 0.4f;
	#endregion
	#region private field
	// Map Pathfind Helper
	private Navigator m_owner;
	#endregion

	#region inspect field
	public bool m_showBlockInfo = true;

	public float m_maxRadius = 16;
	#endregion

	#region functions define
	/// <summary>
	/// Drawing is handed to the given Navigator. Until this is called, nothing is drawn.
	/// </summary>
	public void SetOwner(Navigator owner)
	{
		m_owner = owner;
	}

	/// <summary>
	/// Raises the draw gizmos event.
	/// </summary>
	private void OnDrawGizmos()
	{
		// Nothing is drawn when no owner has been set.
		if (m_owner != null)
		{
			m_owner.OnDrawGizmos();
		}
	}
	#endregion
}
