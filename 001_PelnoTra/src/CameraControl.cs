/*
 * Positions and orients this rig, whose child Camera does the rendering, behind a target transform
 * in every LateUpdate, using on/off motion flags to pick the mode. Simple follow works out pitch
 * from the follow distance and places the rig behind the target at that distance along the current
 * yaw. Area follow projects the target into normalised device coordinates (NDC). It eases the rig
 * toward a fixed-pitch pose when user input is flagged or when the target leaves a circular or
 * rectangular screen area. Settings come from one path in the global config, and per-map yaw and
 * pitch can override them. Area follow starts easing only after a coroutine has run one frame of
 * simple follow.
 */
using UnityEngine;
using System.Collections;
using Common;
using Database;

/// <summary>
/// Camera control.
/// </summary>
#region define

public enum FOCUS_AREA
{
	CIRCLE,
	RECTANGLE
}

/// <summary>
/// Order matters: SIMPLE_FOLLOW, AREA_FOLLOW and MOVETO map to m_motionList indices 0, 1 and 2 by
/// subtracting one. END's value (4) acts as the count, so any new motion must go before END.
/// </summary>
public enum CAMERA_MOTION
{
	DEFAULT,
	SIMPLE_FOLLOW,
	AREA_FOLLOW,
	MOVETO,
	END
}
#endregion

public class CameraControl : MonoBehaviour
{
	public const float KDefualtTargetOffsetY = 1.0f;
	public Transform m_targetTransform;
	
	public float m_currentDistance;
	
	/// <summary>
	/// Yaw in degrees, used by every pose computation; InitialFromConfig replaces it with its
	/// argument or with the config value.
	/// </summary>
	public float m_yaw;

	Camera m_camera;

	#region camera property: Handle Motion

	public FOCUS_AREA m_moveArea;

	public bool m_showArea = false;
	public bool m_skipFirstSmooth;
	private float m_deltaSegAngle;

	// 暂时用来只区域初始化
	private bool m_areaFollowPrepared = false;

	private bool m_hasUserInput = false;

	// For Simple Follow behavior.
	public float m_followDistance = 20.0f;
	public float m_followMinDistance = 5.0f;
	public float m_followMidDistance = 10.0f;
	public float m_followMaxDistance = 25.0f;
	/// <summary>
	/// Rotated by the pose rotation and multiplied by the distance, this is subtracted from the aim
	/// point. With positive pitch that places the camera behind and above the target.
	/// </summary>
	private Vector3 m_followDir = Vector3.forward;
	/// <summary>
	/// Pitch rises from m_minPitch at m_followMinDistance to m_maxPitch at m_followMidDistance and
	/// beyond. Area follow always uses m_maxPitch.
	/// </summary>
	public float m_minPitch = 18;
	public float m_maxPitch = 35;
	public float m_followRotationSpeed = 10.0f;
	public float m_followDistanceSpeed = 10.0f;
	public float m_areaFollowSpeed = 10.0f;
	public float m_areaRecoverSpeed = 10.0f;
	public float m_targetOffsetY = 1.0f;

	private Vector3 m_worldPos = Vector3.zero;
	/// <summary>
	/// Centre the circular area is measured from; it starts at zero and is never assigned in this
	/// class, so the circle sits at the screen centre in NDC.
	/// </summary>
	private Vector2 m_ndsCenter = Vector2.zero;
	private Vector3 m_ndsPos = Vector3.zero;
	/// <summary>
	/// The target's NDC x and y clamped to [-1, 1], so an off-screen target counts as being on the
	/// nearest screen edge.
	/// </summary>
	private Vector2 m_clampedNDSPos = Vector2.zero;

	private Vector3 m_targetCameraPos = Vector3.zero;
	private Quaternion m_targetCameraRotation = Quaternion.identity;

	// for FOCUS_AREA.CIRCLE.
	public float m_moveAreaInnerRadius = 150.0f;

	// for FOCUS_AREA.RECTANGLE.
	public float m_moveAreaWidth = 200.0f;
	public float m_moveAreaHeight = 200.0f;

	public Vector3 m_minBound = Vector3.zero;
	public Vector3 m_maxBound = Vector3.zero;

	/// <summary>
	/// One flag per motion between DEFAULT and END, indexed by value minus one. It is filled by
	/// Intialize, and until then SetMotion and GetMotion ignore every request.
	/// </summary>
	private System.Collections.Generic.List<bool> m_motionList = new System.Collections.Generic.List<bool>();

	private Vector2 m_screenCenter = Vector2.zero;
	private Vector2 m_rectStart = Vector2.zero;
	private Vector2 m_rectEnd = Vector2.zero;
	private int m_cycleSegment = 32;
	private Vector3 m_lineStart = Vector3.zero;
	private Vector3 m_lineEnd = Vector3.zero;
	#endregion
	
	#region initialize/uninitialize
	void Intialize()
	{
		m_camera = GetComponentInChildren<Camera>();

		// Register m_motionList
		// Exluding DEFAULT and END. see CAMERA_MOTION.
		var motionCount = (int)CAMERA_MOTION.END;
		// Counts down from END - 1 to 1 and adds one false entry per step: with END = 4 that gives
		// three entries.
		for(var i = motionCount - 1; i > 0; --i)
		{
			m_motionList.Add(false);
		}
		// Simple follow is the starting mode, and LateUpdate keeps preferring it while its flag
		// stays on.
		SetMotion_On(CAMERA_MOTION.SIMPLE_FOLLOW);
	}

	/// <summary>
	/// A zero pitch or yaw means the config value is used instead, so a real zero angle cannot be
	/// passed in through this method.
	/// </summary>
	public bool InitialFromConfig(float pitch = 0, float yaw = 0)
	{
		ConfigFile globalConfig = ConfigManager.global;
		bool success = false;
		if(globalConfig == null)
		{
			ULogFile.sharedInstance.LogError("Global config has not been loaded yet.");
		}
		else
		{
			m_camera = GetComponentInChildren<Camera>();

			try
			{
				// The keys below are read relative to this path; the finally block pops it even
				// when a read throws, so the config path stack stays balanced.
				globalConfig.PushPath("Root.Camera.DefaultCamera");

				m_followDistance = globalConfig.GetFloat("followDistance");
				m_followMinDistance = globalConfig.GetFloat("followMinDistance");
				m_followMaxDistance = globalConfig.GetFloat("followMaxDistance");
				m_followRotationSpeed = globalConfig.GetFloat("followRotationSpeed");
				m_followDistanceSpeed = globalConfig.GetFloat("followDistanceSpeed");
				m_areaFollowSpeed = globalConfig.GetFloat("areaFollowSpeed");
				m_areaRecoverSpeed = globalConfig.GetFloat("areaRecoverSpeed");
				m_moveAreaInnerRadius = globalConfig.GetFloat("moveAreaInnerRadius");
				m_moveAreaWidth = globalConfig.GetFloat("moveAreaWidth");
				m_moveAreaHeight = globalConfig.GetFloat("moveAreaHeight");
				m_targetOffsetY = globalConfig.GetFloat("targetOffsetY");

				// The config key is curPitch, but it sets the maximum pitch, which caps simple
				// follow and fixes area follow's pitch.
				if(pitch == 0)
				{
					m_maxPitch = globalConfig.GetFloat("curPitch");
				}
				else
				{
					m_maxPitch = pitch;
				}

				if(yaw == 0)
				{
					m_yaw = globalConfig.GetFloat("yaw");
				}
				else
				{
					m_yaw = yaw;
				}

				if(m_camera != null)
				{
					m_camera.fieldOfView = globalConfig.GetFloat("fov");
				}

				Vector3 angle = Vector3.zero;
				// The rig's rotation is overwritten only when the key exists; otherwise the
				// current rotation stays.
				if(globalConfig.TryGet_Vector3("rotation", out angle))
				{
					gameObject.transform.rotation = Quaternion.Euler(angle);
				}
			}
			catch (System.Exception ex)
			{
				// Fields read before the failing key keep their new values, and the rest stay
				// unchanged.
				Debug.LogException(ex);
			}
			finally
			{
				globalConfig.PopPath();
			}
		}

		return success;
	}
	
	void Uninitialize()
	{

	}

	#endregion

	#region unity cycles

	void Awake()
	{
		m_camera = GetComponentInChildren<Camera>();
	}

	void Start()
	{

	}

	#endregion
	
	#region motion control
	
	/// <summary>
	/// Sets the motion.
	/// </summary>
	/// <param name='motionType'>
	/// Motion type.
	/// </param>
	/// <param name='motion'>
	/// Motion.
	/// </param>
	public void SetMotion(CAMERA_MOTION motionType, bool motion)
	{
		// Exclude DEFAUL and END.
		if(motionType == CAMERA_MOTION.DEFAULT || motionType == CAMERA_MOTION.END)
		{
			return;
		}
		
		// DEFAULT is 0, so SIMPLE_FOLLOW becomes index 0; the range check also covers a list that
		// has not been filled yet.
		var index = (int)motionType - 1;
		if(index < 0 || index >= m_motionList.Count)
		{
			return;
		}
		
		m_motionList[index] = motion;
	}
	
	// Turn On
	public void SetMotion_On(CAMERA_MOTION motionType)
	{
		SetMotion(motionType, true);
	}
	
	// Turn Off
	public void SetMotion_Off(CAMERA_MOTION motionType)
	{
		SetMotion(motionType, false);
	}
	
	public bool GetMotion(CAMERA_MOTION motionType)
	{
		if(motionType == CAMERA_MOTION.DEFAULT || motionType == CAMERA_MOTION.END)
		{
			return false;
		}
		
		var index = (int)motionType - 1;
		if(index < 0 || index >= m_motionList.Count)
		{
			return false;
		}
		
		var motion = m_motionList[index];
		return motion;
	}
	#endregion

	void OnEnable()
	{
		Intialize();
	}
	
	void OnDestroy()
	{
		Uninitialize();
	}

	/// <summary>
	/// Reads m_clampedNDSPos, so _UpdateTransformTarget must run earlier in the frame. Pixel sizes
	/// become NDC by dividing by half the screen size: a 150-pixel radius on a 1920-pixel-wide
	/// screen gives 150 / 960 ≈ 0.156.
	/// </summary>
	bool IsInsideInnerArea()
	{
		var inside = false;

		if(m_moveArea == FOCUS_AREA.CIRCLE)
		{
			float dis = Vector2.Distance(m_clampedNDSPos, m_ndsCenter);
			float innerAreaInNDSRadius = m_moveAreaInnerRadius / (Screen.width * 0.5f);
			if(dis <= innerAreaInNDSRadius)
			{
				inside = true;
			}
			else
			{
				inside = false;
			}
		}
		else if(m_moveArea == FOCUS_AREA.RECTANGLE)
		{
			// The target position is compared against limits derived from pixel sizes, each
			// converted to normalised device units by half the matching screen dimension.
			float halfWidthInNDS = m_clampedNDSPos.x;
			float halfHeightInNDS = m_clampedNDSPos.y;
			// The first item is half with of the rect.
			// The second item is half height of the rect.
			float innerAreaInNDSRect = (m_moveAreaWidth * 0.5f) / (Screen.width * 0.5f);
			float innerAreaInNDSHeight = (m_moveAreaHeight * 0.5f) / (Screen.height * 0.5f);

			// Example: a 200×200 area on a 1920×1080 screen gives limits of about 0.104 and 0.185,
			// so a target at NDC (0.1, 0.2) is outside because of y.
			if(Mathf.Abs(halfWidthInNDS) > innerAreaInNDSRect || Mathf.Abs(halfHeightInNDS) > innerAreaInNDSHeight)
			{
				inside = false;
			}
			else
			{
				inside = true;
			}

		}

		return inside;
	}

	public void LateUpdate()
	{
		// Simple follow wins whenever its flag is on, so area follow runs only after simple follow
		// is switched off.
		if(GetMotion(CAMERA_MOTION.SIMPLE_FOLLOW))
		{
			_UpdateFollowDistance();
			_UpdateSimpleFollow();
		}
		else if(GetMotion(CAMERA_MOTION.AREA_FOLLOW))
		{
			if(m_areaFollowPrepared == false)
			{
				// The coroutine runs one simple-follow step straight away and sets the flag when
				// it resumes next frame, so easing begins in the next frame's LateUpdate.
				StartCoroutine("StartPrepareAreaFollow");
			}

			if(m_areaFollowPrepared == true)
			{
				_UpdateFollowDistance();

				// Update m_worldPos after check that the area is valid.
				_UpdateTransformTarget();

				// Rotation must be computed before position, because _UpdateTargetPos rotates the
				// offset by m_targetCameraRotation.
				_UpdateTargetRotation();
				_UpdateTargetPos();

				// With input flagged, the rig always eases toward the target pose. Otherwise it
				// holds still until the target leaves the inner area, which gives a dead zone
				// around the screen centre.
				if(m_hasUserInput == true)
				{
					_UpdateAreaFollow(m_areaFollowSpeed, m_followRotationSpeed);
				}
				else
				{
					var isInsideArea = IsInsideInnerArea();
					if(isInsideArea == false)
					{
						_UpdateAreaFollow(m_areaRecoverSpeed, m_followRotationSpeed);
					}
				}
			}
		}
		else if(GetMotion(CAMERA_MOTION.AREA_FOLLOW) == false)
		{
			// Resetting the flag makes a later switch to area follow run the preparation frame
			// again.
			m_areaFollowPrepared = false;
		}
	}

	private IEnumerator StartPrepareAreaFollow()
	{
		// Delay 1 frame to prepare AREA_FOLLOW;
		for(int frameCount = 0; frameCount < 2; ++frameCount)
		{
			// First time to update SIMPLE_FOLLOW.
			if(frameCount == 0)
			{
				_UpdateSimpleFollow();
			}

			// Second time to prepre AREA_FOLLOW.
			if(frameCount == 1)
			{
				m_areaFollowPrepared = true;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Updates the transform target.
	/// </summary>
	private void _UpdateTransformTarget()
	{
		// Projection times view maps world points to clip space, and MultiplyPoint divides by w,
		// giving NDC where the visible screen spans -1 to 1. The camera pose used is the one from
		// before this frame's easing.
		Matrix4x4 vp = m_camera.projectionMatrix * m_camera.worldToCameraMatrix;

		m_worldPos.x = m_targetTransform.position.x;
		m_worldPos.y = m_targetTransform.position.y;
		m_worldPos.z = m_targetTransform.position.z;

		Vector3 ndsPos = vp.MultiplyPoint(m_worldPos);
		m_ndsPos.x = ndsPos.x;
		m_ndsPos.y = ndsPos.y;
		m_ndsPos.z = ndsPos.z;

		m_clampedNDSPos.x = Mathf.Clamp(m_ndsPos.x, -1.0f, 1.0f);
		m_clampedNDSPos.y = Mathf.Clamp(m_ndsPos.y, -1.0f, 1.0f);
	}

	/// <summary>
	/// Updates the follow distance.
	/// </summary>
	private void _UpdateFollowDistance()
	{
		// Keeps m_followDistance within [m_followMinDistance, m_followMaxDistance], testing the
		// lower bound first.
		if(m_followDistance < m_followMinDistance)
		{
			m_followDistance = m_followMinDistance;
		}
		else if(m_followMaxDistance < m_followDistance)
		{
			m_followDistance = m_followMaxDistance;
		}
	}

	private void _UpdateSimpleFollow()
	{
		if (m_targetTransform == null)
			return;
		
		Vector3 lastPos = transform.position;

		// Example: with min 5, mid 10 and distance 7.5, (2.5 / 5) = 0.5, squared 0.25, so pitch =
		// 18 + 0.25 × 17 = 22.25. Any distance at or past mid gives m_maxPitch, and squaring makes
		// the pitch rise slowly near the minimum.
		var newtPitch = (m_followDistance - m_followMinDistance) / (m_followMidDistance - m_followMinDistance);
		newtPitch = Mathf.Clamp01(newtPitch * newtPitch);
		var curPitch = Mathf.Lerp(m_minPitch, m_maxPitch, newtPitch);

		// The rig moves onto the aim point above the target first so the offset can be subtracted
		// from there; lastPos keeps the previous position for smoothing.
		transform.position = m_targetTransform.position + Vector3.up * m_targetOffsetY;
		Quaternion rot = Quaternion.Euler(curPitch, m_yaw, transform.eulerAngles.z);
		Vector3 pos = transform.position - rot * m_followDir * m_followDistance;
		
		// Velocity starts at zero on every call and is thrown away afterwards, so the damping
		// carries no momentum from frame to frame.
		Vector3 velocity = Vector3.zero;
		if (!m_skipFirstSmooth)
		{
			transform.position = Vector3.SmoothDamp(lastPos, pos, ref velocity, 0.05f, float.MaxValue, Time.smoothDeltaTime);
		}
		else
		{
			// One-shot flag: the next call snaps straight to the pose instead of damping from a
			// stale position, and damping resumes after that.
			m_skipFirstSmooth = false;
			transform.position = pos;
		}

		// The current position is passed in, so a clamped rig keeps its current height and only x
		// and z are limited.
		_RestrictPosition(transform.position);
		transform.rotation = rot;
	}

	/// <summary>
	/// Updates the area follow.
	/// </summary>
	private void _UpdateAreaFollow(float positionSpeed, float rotationSpeed)
	{
		// Lerping by deltaTime × speed closes the gap exponentially: speed 10 at 60 fps covers
		// about a sixth of the remaining gap each frame. The factor is clamped to 1, so at low
		// frame rates the rig snaps instead of overshooting.
		transform.rotation = Quaternion.Lerp(transform.rotation, m_targetCameraRotation, Time.deltaTime * rotationSpeed);
		transform.position = Vector3.Lerp(transform.position, m_targetCameraPos, Time.deltaTime * positionSpeed);
	}

	/// <summary>
	/// Updates the target rotation.
	/// </summary>
	private void _UpdateTargetRotation()
	{
		m_targetCameraRotation = Quaternion.Euler(m_maxPitch, m_yaw, transform.eulerAngles.z);
	}

	/// <summary>
	/// Updates the target position.
	/// </summary>
	private void _UpdateTargetPos()
	{
		// Unlike simple follow, m_targetOffsetY is not added here, so the area-follow pose aims at
		// the target's origin.
		m_targetCameraPos = m_targetTransform.position;
		m_targetCameraPos -= m_targetCameraRotation * m_followDir * m_followDistance;
	}

	private void _RestrictPosition(Vector3 lastPos)
	{
		// A zero vector on either bound turns the limits off, and so do bounds less than 1 unit
		// apart.
		if (m_minBound == Vector3.zero || m_maxBound == Vector3.zero)
			return;
		
		if ((m_minBound - m_maxBound).sqrMagnitude > 1.0f)
		{
			Vector3 minBound = m_minBound;
			Vector3 maxBound = m_maxBound;
			
			// Taking the per-axis min and max lets the two bounds be any pair of opposite corners.
			Vector3 _minBound = new Vector3(Mathf.Min(minBound.x, maxBound.x), Mathf.Min(minBound.y, maxBound.y), Mathf.Min(minBound.z, maxBound.z));
			Vector3 _maxBound = new Vector3(Mathf.Max(minBound.x, maxBound.x), Mathf.Max(minBound.y, maxBound.y), Mathf.Max(minBound.z, maxBound.z));
			
			Vector3 pos = transform.position;
			// Bits record which sides were clamped; only whether any bit is set is used.
			int mask = 0;
			if (pos.x < _minBound.x)
			{
				pos.x = _minBound.x;
				mask |= 1;
			}
			
			if (pos.z < _minBound.z)
			{
				pos.z = _minBound.z;
				mask |= 2;
			}
			
			if (pos.x > _maxBound.x)
			{
				pos.x = _maxBound.x;
				mask |= 4;
			}
			
			if (pos.z > _maxBound.z)
			{
				pos.z = _maxBound.z;
				mask |= 8;
			}
			
			if (mask != 0)
			{
				// Height comes from the argument, so only the horizontal position changes.
				pos.y = lastPos.y;
				transform.position = pos;
			}
		}
	}
	
	#region move the camera when switch to other player's view.
	/// <summary>
	/// Returns the position the camera would take behind pos at desFollowDis. It uses the same
	/// pitch curve and aim offset as simple follow, but without smoothing and without moving
	/// anything.
	/// </summary>
	Vector3 CalculateTargetPos(Vector3 pos, float desFollowDis)
	{
		Vector3 newPos = Vector3.zero;
		float desPitch = CalculateDesPitch(desFollowDis);
		Quaternion rot = Quaternion.Euler(desPitch, m_yaw, transform.eulerAngles.z);
		newPos = pos + Vector3.up * m_targetOffsetY - rot * m_followDir * desFollowDis;
		return newPos;

	}
	
	float CalculateDesPitch(float followDis)
	{
		float newtPitch = (followDis - m_followMinDistance) / (m_followMidDistance - m_followMinDistance);
		newtPitch = Mathf.Clamp01(newtPitch * newtPitch);
		return Mathf.Lerp(m_minPitch, m_maxPitch, newtPitch);
	}
	
	/// <summary>
	/// Over moveTime seconds, rotates from m_maxPitch to the pitch for followDis at the current
	/// yaw; only rotation changes. On the last step time / moveTime can exceed 1, which Mathf.Lerp
	/// clamps, so it ends exactly on the destination pitch.
	/// </summary>
	IEnumerator ChangeCameraRot(Vector3 desPos, float followDis, float moveTime)
	{
		float time = 0f;
		while (time < moveTime)
		{
			time += Time.deltaTime;

			float desPitch = CalculateDesPitch(followDis);
			float pitch = 0f;
			if(m_maxPitch < desPitch)
			{
				pitch = Mathf.Lerp(m_maxPitch, desPitch, time / moveTime);
			}
			else
			{
				pitch = Mathf.Lerp(m_maxPitch, desPitch, time / moveTime);
			}
			Quaternion rot = Quaternion.Euler(pitch, m_yaw, transform.eulerAngles.z);
			transform.rotation = rot;
			yield return new WaitForEndOfFrame();
		}
	}

	#endregion

	/// <summary>
	/// Camera the blink.
	/// </summary>
	public void CameraBlink()
	{
		// Fetches the child camera again rather than using m_camera, and does nothing when
		// Blink.Get returns null.
		Camera camera = GetComponentInChildren<Camera>();
		Blink blink = Blink.Get(camera, Blink.BlinkType.Once);
		if(blink != null)
		{
			blink.StartBlink(0.5f, 0f, Blink.BlinkTransType.Hide_To_Show);
		}
	}

	/// <summary>
	/// Sets the camera default setting.
	/// </summary>
	public void SetCameraDefaultSetting()
	{
		Mapsetting temp = null;
		int curMapID = -1;
		// If the map ID or its setting is missing, yaw and pitch stay 0, which InitialFromConfig
		// treats as taking both from the config.
		bool mapfinded = HUD.HUDHelper.GetCurrentMapID (out curMapID);
		if (mapfinded) {
			temp = Mapsetting.Get(curMapID);
		}
		float yaw = 0f;
		float pitch = 0f;
		if (temp != null) {
			yaw = temp.cam_yaw;
			pitch = temp.cam_pitch;
		}
		InitialFromConfig(pitch, yaw);
	}

	/// <summary>
	/// Gets the default distance of follow.
	/// </summary>
	/// <returns>The default follow dis.</returns>
	public float GetDefaultFollowDis()
	{
		// Reloads only followDistance from the same config path into m_followDistance, so calling
		// it also resets the current distance. Without a config, the current value is returned
		// unchanged.
		ConfigFile globalConfig = ConfigManager.global;
		if(globalConfig == null)
		{
			ULogFile.sharedInstance.LogError("Global config has not been loaded yet.");
		}
		else
		{
			m_camera = GetComponentInChildren<Camera>();
			try
			{
				globalConfig.PushPath("Root.Camera.DefaultCamera");
				
				m_followDistance = globalConfig.GetFloat("followDistance");
			}
			catch (System.Exception ex)
			{
				Debug.LogException(ex);
			}
			finally
			{
				globalConfig.PopPath();
			}
		}
		return m_followDistance;
	}
}
