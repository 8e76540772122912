/*
 * Plays a pickup-style effect that springs out of a character, lands nearby and then homes in on
 * the local player. Play loads the prefab asynchronously and calls Init with the character's body
 * position. Init picks a random horizontal offset, shortens it at navigation obstacles, and builds
 * three curves: rise, fly-and-fall to the terrain, and approach. Tick runs the curves in order
 * through UpdatePos, with a pause before the approach. Once the last curve ends, Finish reports
 * code and specialID to the end callback and destroys the HUD label.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PelroTo;
using EasyMath;
using HUD;
using PelnoTra;

public class VFXiTweenSplicer :VFXffect
{
	// --------------------------------------------------------
	private static readonly string msr_itemDropEffectPath = "baozhu/baozhu0";
	/// <summary>
	/// Segment durations are fractions of this total: rise 0.15 × 1.8 = 0.27 s, flight 0.5 × 1.8 =
	/// 0.9 s, and the fallback approach 0.35 × 1.8 = 0.63 s.
	/// </summary>
	private static float ms_totalCurveTime = 1.8f;
	private static float ms_firstCurveTime = 0.15f;
	private static float ms_secondCurveTime = 0.5f;
	private static float ms_thirdCurveTime = 0.35f;
	private static float ms_radius = 5f;					// 运动半径
	private static float ms_radius_up = 0.3f;				// 上升断, 运动半径的0.3 
	private static float ms_radius_down = 0.7f;				// 下降断, 运动半径的0.7
	/// <summary>
	/// The approach duration is distance / 8, clamped to [0.8, 2] seconds; a 4-unit gap gives 0.5,
	/// which is raised to 0.8.
	/// </summary>
	private static float ms_effectApproachingSpeed = 8f;
	private static float ms_effectApproachingSpeedMin = 0.8f;
	private static float ms_effectApproachingSpeedMax = 2f;
	private static Vector3 ms_HUDLabelOffset = Vector3.up * 50f;
	private const float msr_waitingTimeBeforeThirdCurve = 0.7f;
	private Xft.XffectComponent effectComponent;
	private EasyMath.ComplexCurve tickingCurve;

	// --------------------------------------------------------
	private List<EasyMath.ComplexCurve> allCurves = new List<ComplexCurve>();
	private float m_curScale = 1f;
	private Vector3 m_upCurvePoint = Vector3.zero;
	private Vector3 m_downCurvePoint = Vector3.zero;
	private SimpleHUDLabel m_simpleHUDLabel;

	/// <summary>
	/// Indexes allCurves; a value of 3 means every segment has ended.
	/// </summary>
	private int m_curCurveIndex = 0;
	private bool m_started = false;
	private float m_waitingTimeBeforeThirdCurveLeft = msr_waitingTimeBeforeThirdCurve;

	// --------------------------------------------------------
	public int specialID = 0;
	private Vector3 m_dir;
	public Vector3 myPos
	{
		get{ return m_transform.position; }
		// Moving the effect also moves its HUD label, keeping the label at a fixed offset above
		// the effect.
		set{ 
			m_transform.position = value;
			if( m_simpleHUDLabel != null )
			{
				HUDCameraInfo ci = HUDTextMonoBehaviour.cameraInfo;
				m_simpleHUDLabel.UpdatePos( ref ci, value, ms_HUDLabelOffset );
			}
		}
	}


	// --------------------------------------------------------
	public ulong code;
	public Action<ulong, int> endFunc;


	// --------------------------------------------------------
	protected override bool OnCreate ()
	{
		bool result = base.OnCreate();
		// Gives a random horizontal direction with length 0.3 to 1; multiplied by the radius of 5,
		// the travel distance is 1.5 to 5 units.
		Vector2 dir = UnityEngine.Random.insideUnitCircle.normalized * UnityEngine.Random.Range(0.3f, 1f);
		m_dir = new Vector3( dir.x, 0, dir.y );
		m_curCurveIndex = 0;
		// Drops curves left over from an earlier Init so that the indices 0 to 2 refer to the new
		// ones.
		if( allCurves != null )
		{
			allCurves.Clear();
		}
		tickingCurve=null;
		effectComponent = GetComponent<Xft.XffectComponent>();
		return result;
	}


	public void Init( Vector3 startPos, ulong tagCode, Action<ulong, int> endCallBack = null, string showText = null )
	{
		myPos = startPos;
		code = tagCode;
		endFunc = endCallBack;
		Vector3 elapseOffset = m_dir * ms_radius;
		Vector2 temp = new Vector2(startPos.x, startPos.z);
		Vector2 endPoint = new Vector2( startPos.x + elapseOffset.x, startPos.z + elapseOffset.z );
		Vector2 collisionPoint = endPoint;

		PelnoTra.Character tagChara = HUDHelper.GetEntityFromWorldState<PelnoTra.Character>(code);
		if( tagChara != null )
		{
			var tagScene = tagChara.scene;
			if( tagScene != null )
			{
				var nvgt = tagScene.navigator;
				if( nvgt != null )
				{
					// 碰撞检测
					if( nvgt.Raycast2d(temp, endPoint, out collisionPoint) )
					{
						// A hit shortens the offset to end at the collision point, so the landing
						// spot stays on the near side of the obstacle.
						elapseOffset = new Vector3( collisionPoint.x - temp.x, 0f, collisionPoint.y - temp.y );
					}
				}
			}
		}

		// The rise covers 30% of the offset and goes 1.5 up; the landing point adds the other 70%
		// and snaps to terrain height. For an offset of (4,0,0) this gives +1.2 and then +4.0
		// along x.
		m_upCurvePoint = myPos + new Vector3( elapseOffset.x * ms_radius_up, 1.5f, elapseOffset.z * ms_radius_up );
		m_downCurvePoint = BaseScene.GetTerrainPosition( m_upCurvePoint.x + elapseOffset.x * ms_radius_down, m_upCurvePoint.z + elapseOffset.z * ms_radius_down );

		m_waitingTimeBeforeThirdCurveLeft = msr_waitingTimeBeforeThirdCurve;
		allCurves.Add(CreateFirstCurve());	// 上升
		allCurves.Add(CreateSecondCurve());	// 飞行和下落
		allCurves.Add(CreateThirdCurve());	// 追主角
		tickingCurve = allCurves[m_curCurveIndex];

		// A label kept from an earlier use is relabelled instead of created again.
		if( m_simpleHUDLabel == null )
		{
			m_simpleHUDLabel = SimpleHUDLabel.CreateHUDEntity( showText );
		}
		else
		{
			m_simpleHUDLabel.SetHUDLabel( showText );
		}
		// Tick does nothing until this is set, so curves must exist before ticking starts.
		m_started = true;
	}


	protected override void OnRelease ()
	{
		if( allCurves != null )
		{
			allCurves.Clear();
		}
		tickingCurve=null;
		m_started = false;
		endFunc = null;
	}


	/// <summary>
	/// The callback runs before the label is destroyed and before the base Finish.
	/// </summary>
	public override bool Finish (bool notify)
	{
		if( endFunc != null ) 
		{
			endFunc(code, specialID);
		}
		if( m_simpleHUDLabel != null )
		{
			m_simpleHUDLabel.Destroy();
		}
		return base.Finish(notify);
	}


	public override void Tick ( float deltaTime)
	{
		if( m_started )
		{
			// Defaults to true, so an index of 3 or more ends the effect straight away.
			bool destroyFlag = true;
			if( m_curCurveIndex < 3 )
			{
				if( m_curCurveIndex == 0 )
				{
					// 上升段
					destroyFlag = UpdatePos( deltaTime );
				}

				// These checks run one after another, so a segment that ends on this tick hands
				// over to the next one in the same tick, and its result replaces destroyFlag.
				if( m_curCurveIndex == 1 )
				{
					destroyFlag = UpdatePos( deltaTime );
				}

				if( m_curCurveIndex == 2 )
				{
					bool effectTickingFlag = true;
					if( m_waitingTimeBeforeThirdCurveLeft > 0f )
					{
						effectTickingFlag = false;
						m_waitingTimeBeforeThirdCurveLeft -= deltaTime;
						// Re-assigning the position makes the setter re-place the HUD label while
						// the effect waits.
						myPos = transform.position;
						destroyFlag = false;
					}
					if( effectTickingFlag )
					{
						LocalPlayer lp = HUDHelper.GetLP();
						if( lp != null )
						{
							Vector3 lpPos = Vector3.zero;
							if( HUDHelper.GetModelBodyPos(lp, ref lpPos) )
							{
								// Retargeting every tick makes the curve follow a moving player.
								tickingCurve.ResetTargetVector( lpPos );
							}
						}
						destroyFlag=UpdatePos( deltaTime );
					}
				}
			}

			if( destroyFlag )
			{
				m_started = false;
				Finish(true);
				return;
			}
		}
	}


	// --------------------------------------------------------
	private ComplexCurve CreateFirstCurve()
	{
		ComplexCurve resultCurve = new ComplexCurve( ms_firstCurveTime * ms_totalCurveTime,myPos, m_upCurvePoint,  ComplexCurve.iTweenType.easeOutCubic, ComplexCurve.iTweenType.easeInOutQuintic );
		return resultCurve;
	}
	private ComplexCurve CreateSecondCurve()
	{
		ComplexCurve resultCurve = new ComplexCurve( ms_secondCurveTime * ms_totalCurveTime, m_upCurvePoint, m_downCurvePoint, ComplexCurve.iTweenType.easeOutCubic, ComplexCurve.iTweenType.easeInOutCubic );
		return resultCurve;
	}
	private ComplexCurve CreateThirdCurve()
	{
		ComplexCurve resultCurve = null;
		LocalPlayer lp = HUDHelper.GetLP();
		if( lp != null )
		{
			Vector3 lpPos = Vector3.zero;
			if( HUDHelper.GetModelBodyPos(lp, ref lpPos) )
			{
				// The curve starts from the landing point, not the current position; both should
				// match once the flight curve completes.
				float t = Mathf.Clamp((m_downCurvePoint - lpPos).magnitude / ms_effectApproachingSpeed, ms_effectApproachingSpeedMin, ms_effectApproachingSpeedMax);
				resultCurve = new ComplexCurve( t, m_downCurvePoint, lpPos, ComplexCurve.iTweenType.easeInCubic, ComplexCurve.iTweenType.easeOutCubic );
			}
			else
			{
				// Without a player position, the effect stays still at the landing point for 0.63
				// s.
				resultCurve = new ComplexCurve( ms_thirdCurveTime * ms_totalCurveTime, m_downCurvePoint, m_downCurvePoint, ComplexCurve.iTweenType.easeInCubic, ComplexCurve.iTweenType.easeOutCubic );
			}
		}
		else
		{
			resultCurve = new ComplexCurve( ms_thirdCurveTime * ms_totalCurveTime, m_downCurvePoint, m_downCurvePoint, ComplexCurve.iTweenType.easeInCubic, ComplexCurve.iTweenType.easeOutCubic );
		}
		if( resultCurve != null )
		{
			resultCurve.ResetScale(0.3f, 1f);
		}
		return resultCurve;
	}


	/// <summary>
	/// Returns true when the current curve has ended (a null position) or no curve exists, and in
	/// that case moves tickingCurve to the next curve or to null.
	/// </summary>
	private bool UpdatePos( float deltaTime )
	{
		bool result = true;
		if( tickingCurve != null )
		{
			Vector3? pos = tickingCurve.UpdateCurvePosByDeltaTime(deltaTime);
			if( pos.HasValue )
			{
				myPos = pos.Value;
				result = false;
			}
			else
			{
				++m_curCurveIndex;
				result = true;
			}
		}
		if( result )
		{
			if( m_curCurveIndex < allCurves.Count )
			{
				tickingCurve = allCurves[m_curCurveIndex];
			}
			else
			{
				tickingCurve = null;
			}
		}
		return result;
	}
	private bool UpdateScale( ref float scale )
	{
		if( tickingCurve != null )
		{
			scale = tickingCurve.UpdateScale();
			return true;
		}
		return false;
	}


	//templete func = VFXiTweenSplicer.Play ( null/PelnoTra.Character, (int)enum type)
	public static void Play( Character tagChara, int typeEnum, int specialID = 0, Action<ulong, int> endCallBack = null, string labelText = null)
	{
		bool initFailed = true;
		if( tagChara != null )
		{
			Vector3 tagPos = Vector3.zero;
			if( HUDHelper.GetModelBodyPos(tagChara, ref tagPos) )
			{
				// The load is asynchronous, so a failed load is reported by this delegate itself.
				initFailed = false;
				// The path is the base path followed by the type number; for example, type 3 gives
				// "baozhu/baozhu03".
				Singleton<VFXManager>.Instance.AsyncRequireLoad<VFXiTweenSplicer>( string.Concat(msr_itemDropEffectPath, typeEnum.ToString()), delegate (VFXiTweenSplicer sfx){
					// An id of 0 is treated as a failed load, and the callback is still invoked so
					// the caller gets its completion report.
					if( sfx != null && sfx.id != 0U )
					{
						sfx.specialID = specialID;
						initFailed = false;
						sfx.Init( tagPos, tagChara.code, endCallBack, labelText );
						sfx.Play(true, true, true);
					}
					else if( endCallBack != null )
					{
						endCallBack(tagChara.code, specialID);
					}
				}, true, AssetLoadOption.InstantiatePrefab ); 
			}
		}
		// Reached when the character is null or has no body position; the callback is only
		// possible with a character, since its code is passed.
		if( initFailed )
		{					
			if( endCallBack != null && tagChara != null )
			{
				endCallBack(tagChara.code, specialID);
			}
		}
	}

}
