/*
 * Moves a point along a curve expressed in a local frame that sits at the start position and faces
 * the target, and converts each sample to world space through two Unity objects. The constructor
 * creates the frame object, aims it through ResetTargetVector and adds a child to it. Each update
 * sets the child's local position and reads back its world position. Clear, or the finalizer,
 * destroys both objects.
 */
using UnityEngine;
using EasyMath;

//每帧都更新一次曲线 targetPos只有起始位置有效
public class LocalAxisCurve : ConstCurve
{
	//设定轴
	protected GameObject m_localAxis;
	//添加到此坐标系所在的点上
	protected GameObject m_localPos;


	/// <summary>
	/// Length of m_targetVector: the forward distance along the frame's z axis that the curve
	/// covers by normalizedTime 1.
	/// </summary>
	private float m_zDistance;

    /// 此函数将局部坐标系中的点转换到世界坐标系中 在前后，左右，上左后 不太精通集合的坐标系概念的 强烈建议多多看事例
    /// localAxis为一个要移动的物体抽象出来的局部坐标，其中z-为物体的前，X-为物体的左，y-为物体的后
    /// localpos为一个局部坐标系中的点，这两个共同作用得到此点在世界坐标中的位置
    /// 比如localpos（3，0，0）在上左后坐标系中的点代表在自身的左边3米 localpos（0，3，0）上方3米
	public LocalAxisCurve (float totalCurveTime, Vector3 startPos, Vector3 targetPos, float rotation = 0.0f)
        : base(totalCurveTime, startPos, targetPos, rotation)
	{
		if(m_localAxis == null)
		{
       
			m_localAxis = new GameObject();
			m_localAxis.transform.position = startPos;
			
			//初始化局部坐标系的指向
			ResetTargetVector(targetPos);
			
			if(m_localAxis != null)
			{

				//添加子节点
				m_localPos = NGUITools.AddChild(m_localAxis);
			}
		}
	}
	
	public override void ResetTargetVector (Vector3 targetPos, Vector3? startPos = null)
	{
		base.ResetTargetVector(targetPos);
		
		//局部坐标系重定向
		if(m_localAxis != null)
		{
			//旋转轴使之朝向目标点
			m_localAxis.transform.localRotation = Quaternion.LookRotation(m_targetVector);
		}
		//设置偏移量
        m_zDistance = Vector3.Distance(Vector3.zero, m_targetVector);
	}
	
	//是时间改变量
	public override Vector3? UpdateCurvePosByDeltaTime ( float deltaTime )
	{
		Vector3? targetPos = null;
		
		// Once elapsed time plus deltaTime reaches the total, elapsed time stops advancing and
		// null is returned, which marks the end of the curve.
		if((deltaTime + m_elapsedTime) < m_totalCurveTime)
		{

			m_elapsedTime += deltaTime;
				
			m_normalizedTime = m_elapsedTime / m_totalCurveTime;

			targetPos = UpdateCurvePosByNormalizedTime(m_normalizedTime);

		}
		
		return targetPos;
	}

	//是normalized time
	public override Vector3? UpdateCurvePosByNormalizedTime (float normalizedTime)
	{
		Vector3? targetPos = null;

		if(normalizedTime >= 0.0f && normalizedTime <= 1.0f )
		{
			//更新曲线点的局部坐标
			Vector3 vector = base.EvaluateCurve(normalizedTime);
			
			// The sample goes through the child object so that the frame's position and rotation
			// are applied to it; null comes back when the child is missing or t is outside 0 to 1.
			if(m_localPos != null)
			{

				//以下部分是将曲线点转换到世界坐标系下
				Vector3 tempVector =  Vector3.Lerp(Vector3.zero, new Vector3(0, 0, normalizedTime * m_zDistance), normalizedTime);
				// The Lerp gives (0, 0, t·t·d): with t = 0.5 and d = 10 the forward offset is 2.5,
				// so progress along z eases in and reaches d at t = 1.
				vector += tempVector;
				
				//设置目标点为父物体局部坐标系上的一个坐标

                m_localPos.transform.localPosition = vector;
				
				//这里即是目标位置
				targetPos = m_localPos.transform.position;
			}
		}

		return targetPos;
	}

	//清空生成的物体
	public override void Clear()
	{
		if(m_localAxis != null)
		{
			GameObject.Destroy(m_localAxis);
		}
		
		if(m_localPos != null)
		{
			GameObject.Destroy(m_localPos);
		}
	}
	
	#region DESTROY
	
	//在成功创建实例对象，并且计算垃圾收集时调用。
	//语言特性，垃圾回收
	~LocalAxisCurve()
	{
		//销毁生成的物体
		if(m_localAxis != null)
		{
			GameObject.Destroy(m_localAxis);
		}
		
		if(m_localPos != null)
		{
			GameObject.Destroy(m_localPos);
		}
	}
	#endregion
 
}
