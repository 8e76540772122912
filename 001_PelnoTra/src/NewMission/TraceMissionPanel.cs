/*
 * Runs the HUD panel for the traced mission: its name label, a progress bar, a completion sprite
 * and a small looping animation. SetContent and SetProgressPercent load the panel's state.
 * OnClickTrace turns a click into player behaviour. In a copy or plane map it submits the task or
 * starts auto-attack; elsewhere it clears combat state and hands the mission to MissionManager.
 * Update drives the completion animation through flags that the tween callbacks flip. A
 * flowing-light effect is shown only for low-level characters.
 */
using System;
using System.Collections.Generic;
using Common;
using CommonHelper = Common.CommonHelper;
using PelroTo;
using UnityEngine;

namespace NewMission
{
	public class TraceMissionPanel : UIScene
	{
		#region Data
		private UILabel m_labMissName;
		private UILabel m_labMissObj;
		protected GameObject m_autoTraceBtn;
		private GameObject m_missLogoBtn;
		private Transform m_bindPoint;
		/// <summary>
		/// These are static, so every panel instance shares them; Awake sets them from localized
		/// text and SetContent overwrites missionName.
		/// </summary>
		private static string missionName;
		private static string missionContent;
		public int m_missId;
		public float m_proPercent = 0;
		/// <summary>
		/// Inclusive level threshold: level 20 shows the flowing light, level 21 hides it.
		/// </summary>
		private const int ShowFlowingLightLevel = 20;
		private GameObject m_effect;
		private PelroTo.VFX.BindVFXContainer m_vfxPlayer;
		public static string missCompleteEffectPath = "eternal/g_4";
		public bool m_isfirstIntoGame = true;
		private UISprite m_progressBar;
		private UISprite m_missTypeLogo;
		/// <summary>
		/// Full bar width read in Awake; SetProgressPercent scales it, e.g. 200 × 0.35 gives a
		/// width of 70.
		/// </summary>
		private float m_proBarOrgLength;
		private int testCounter = 0;
		private GameObject m_margin;
		private GameObject m_flowingLight;//  完成任务时的光效
		private UISprite m_taskComplete;//完成任务的按钮
		private List<uint> lstCodes = new List<uint>();
		private const string taskTypeStr = "tasktype_";
		private const string missionPreStr = "mission_";
		private float m_initTime;

		private const String texturePath = "Default/Texture/ef_huanjin01";

        private float m_waitTime = 0.5f;//任务栏动画播放停顿时间

        private UISprite m_taskComplete_1;//完成任务动画追踪的图片

		private bool m_CanPlayAnimation;//判断是否能够播放动画的标志

		private bool m_isMoveOver;//判断位置改变是否完成的标志

		private bool m_isMoveToTarget;//判断Target移动过来动画时候完成

		private Vector3 m_TargetPos = new Vector3(-125,-16,0);//该图标移动的目标位置

		private Vector3 m_SpritePos;//该图标的原始位置

		/// <summary>
		/// Length in seconds of the TestChangeSky tint fade.
		/// </summary>
		private int maxChangeTime = 3;
		#endregion

		#region Life Functions
		void Awake()
		{
			m_vfxPlayer = new PelroTo.VFX.BindVFXContainer();
			missionName = Locale.TextManager.GetText_S(Locale.TextDef.ID_111098);
			missionContent = Locale.TextManager.GetText_S(Locale.TextDef.ID_222577);
			Transform offset 					= this.gameObject.transform.FindChild("Anchor/Offset").transform;
			m_bindPoint							= offset.FindChild("CompletEffectBindPoint");
			m_autoTraceBtn 						= offset.FindChild("TraceButton").gameObject;
			m_taskComplete                      = offset.FindChild("TraceButton/taskComplete").GetComponent<UISprite>();
			m_taskComplete.gameObject.SetActive(false);
			// The g_17 light child is optional, so every later use of m_flowingLight is
			// null-guarded.
			Transform flowingLight                  = m_autoTraceBtn.transform.FindChild("Bg/g_17");
			if (flowingLight != null)
			{
				m_flowingLight = m_autoTraceBtn.transform.FindChild("Bg/g_17").gameObject;
			}
			m_vfxPlayer.Bind(m_bindPoint);
			m_missLogoBtn						= offset.FindChild("TraceButton/MissTypeLogo").gameObject;

            m_taskComplete_1                    = offset.FindChild("TraceButton/taskComplete_1").GetComponent<UISprite>();

			// The sprite's starting position is recorded before any tween runs, so the return
			// tween and SetProgressPercent can reset it.
			m_SpritePos							= m_taskComplete_1.transform.localPosition;

			m_missTypeLogo 						= m_missLogoBtn.GetComponent<UISprite>();
			m_labMissName 						= offset.FindChild("TraceButton/MissionName").GetComponent<UILabel>();
			m_labMissObj 						= offset.FindChild("MissionObject").GetComponent<UILabel>();
			m_labMissName.text 					= missionName;
			m_labMissObj.text 					= missionContent;
			m_progressBar						= m_autoTraceBtn.transform.FindChild("ProgressBar").GetComponent<UISprite>();
			// This has to run before any SetProgressPercent call, or the bar would be scaled from
			// 0.
			m_proBarOrgLength					= m_progressBar.width;
			AddEventListener();
			if (null != m_flowingLight)
			{
				m_flowingLight.SetActive(false);
			}

		}

		/// <summary>
		/// Loops the sprite back and forth. m_isMoveToTarget is set before the forward tween
		/// starts, so that tween starts only once. Its finish sets m_isMoveOver, which triggers the
		/// return tween, and the return's finish clears m_isMoveToTarget so the cycle starts again.
		/// The loop runs until m_CanPlayAnimation is cleared.
		/// </summary>
		private void Update()
		{
			if (m_CanPlayAnimation)
			{
				if(!m_isMoveToTarget)
				{
				    m_isMoveToTarget= true;
				    MoveToTarget(m_TargetPos);
				}
				if(m_isMoveOver)
				{
				    m_isMoveOver = false;
				    MoveToBack(m_SpritePos);
				}

			}
		}

		private void MoveToTarget(Vector3 pos)
		{
            TweenPosition t = TweenPosition.Begin(m_taskComplete_1.gameObject,0.5f, pos);
            // NGUI's Begin can reuse the tween already on this object, so old callbacks are
            // cleared to stop them piling up and firing together.
            t.onFinished.Clear();
            t.onFinished.Add(new EventDelegate(OnMoveToTargetFinish)); 
		}

		private void MoveToBack(Vector3 pos)
		{
            TweenPosition t = TweenPosition.Begin(m_taskComplete_1.gameObject, 0.5f, pos);
            t.onFinished.Clear();
            t.onFinished.Add(new EventDelegate(OnMoveToBackFinish)); 
		}

		private void OnMoveToTargetFinish()
		{
			m_isMoveOver = true;	
		}

		private void OnMoveToBackFinish()
		{
			m_isMoveToTarget = false;
		}


		private void SetFlowingLightVisible(int level)
		{
			if (level <= ShowFlowingLightLevel)
			{
				if (null != m_flowingLight)
				{
					m_flowingLight.SetActive(true);
				}
			}
			else
			{
				if (null != m_flowingLight)
				{
					m_flowingLight.SetActive(false);
				}
			}
		}
		
		/// <summary>
		/// Reacts only to Level changes on the local character, and treats value as the new
		/// absolute level.
		/// </summary>
		private void OnLevelChange(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
		{
			if ((null != character) && character.IsLocal() && (RolebaseAttribute.Level == type))
			{
				int level = value;
				SetFlowingLightVisible(level);
			}
		}

		/// <summary>
		/// Sets the light from the current level at entry; does nothing when there is no active
		/// scene or local player yet.
		/// </summary>
		private void SetFlowingLightFirstEnter()
		{
			PelnoTra.Scene activeScene = WorldState.activeScene;
			if (null != activeScene)
			{
				PelnoTra.LocalPlayer localPlayer = activeScene.GetLocalPlayer();
				if (null != localPlayer)
				{
					int level = localPlayer.props.GetBaseProp<int>(RolebaseAttribute.Level);
					SetFlowingLightVisible(level);
				}
			}
		}

		#endregion

		#region Event Handlers
		protected virtual void AddEventListener()
		{
			UIEventListener.Get(m_autoTraceBtn).onClick += OnClickTrace;
		}

		private void AddCompleteEffect()
		{
			Common.Root.coro.StartCoroutine(DelayAddEffect());
		}

		/// <summary>
		/// Waits for the end of the frame, then looks the panel up through UIManager and
		/// re-resolves the bind point from it before playing the effect and sound.
		/// </summary>
		private System.Collections.IEnumerator DelayAddEffect()
		{
			yield return new WaitForEndOfFrame();
			TraceMissionPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<TraceMissionPanel>();
			if (panel != null)
			{
				Transform offset 		   = panel.gameObject.transform.FindChild("Anchor/Offset").transform;
				m_bindPoint				   = offset.FindChild("CompletEffectBindPoint");
				Singleton<VFXManager>.Instance.PlayAt(missCompleteEffectPath, m_bindPoint.position, LayerMask.NameToLayer("AresUI"), null, 1, true, true);
				EventSound.play(EventSound.TEvent.MissionFinish, false);
			}
		}

		/// <summary>
		/// With no m_effect the effect is played once through the delayed coroutine; otherwise the
		/// existing object is re-shown.
		/// </summary>
		public void PlaySingleMissCompletedEffect()
		{
			if (null == m_effect)
			{
				AddCompleteEffect();
			}
			else
			{
				m_effect.SetActive(true);
			}
		}

		/// <summary>
		/// Any non-zero map type counts as a copy or plane map.
		/// </summary>
		public bool IsCopyOrPlaneMap()
		{
			Database.Mapsetting curMapInfo =  Database.Mapsetting.Get(WorldState.activeScene.mapId);
			return curMapInfo.type != 0;
		}

		/// <summary>
		/// True only when this panel's mission is accepted and targets an instance or a planes
		/// instance.
		/// </summary>
		public bool IsCurrentMissCopyOrPlaneMap()
		{
			var mission = MissionManager.Instance.GetAcceptedMissionById( m_missId);
			if (mission != null)
			{
				return (mission.GetMissTargetType() == EnumOfMissTargetType.PlanesInstance || mission.GetMissTargetType() == EnumOfMissTargetType.Instance);
			}
			return false;

		}

		/// <summary>
		/// Post-increment, so the first call returns 0 and the next returns 1.
		/// </summary>
		private int GetCounter()
		{
			return testCounter++;
		}
		
		public void OnClickLogo(GameObject go)
		{
			Singleton<AchievementManager>.Instance.OpenAchievePanel();
		}

		/// <summary>
		/// Fades _TintColor from dark blue to white over maxChangeTime seconds; e.g. at 1.5 s of 3,
		/// t = 0.5 gives (0.55, 0.55, 0.735, 1).
		/// </summary>
		private System.Collections.IEnumerator TestChangeSky(Material mt)
		{
			float currTime = 0;
			while (currTime <= maxChangeTime)
			{
				currTime += Time.deltaTime;
				var col = Vector4.Lerp(new Vector4(0.1f, 0.1f, 0.47f, 1.0f),new Vector4(1,1,1,1) , currTime / maxChangeTime);
				mt.SetVector("_TintColor",col);
				yield return new WaitForEndOfFrame();
			}
		}

		/// <summary>
		/// Returns early when there is no scene, controller or blackboard, or when this mission is
		/// already being auto-run.
		/// </summary>
		public void OnClickTrace(GameObject go)
		{
			PelnoTra.Scene scene = WorldState.activeScene;

			if (null == scene) return;

			PelroTo.ActionCmdController controller = scene.GetLocalPlayerController();

			if (null == controller) return;

			var p = controller as PelnoTra.PlayerController;

			PelnoTra.PlayerBT.Blackboard board = p.blackboard;
			 
			if(board== null || board.IsDuringAutoMiss(m_missId))
				return;

			// Inside a copy or plane map a click does nothing once progress is full or if this
			// mission isn't instance-targeted.
			if (IsCopyOrPlaneMap()) 
			{
				if (1.0f == m_proPercent 
				    || !IsCurrentMissCopyOrPlaneMap())
					return;
			}

            // The talk-to-NPC completion flag is reset before any new tracking action starts.
            MissionManager.Instance.m_talkToNpcMissionComplete = false;

			Mission quest =  MissionManager.Instance.GetAcceptedMissionById(m_missId);
		
			if(null != quest)
			{
                m_isfirstIntoGame = false;
				// Only main missions go on; other accepted missions end the click here.
				MainMission  mainMission = quest as MainMission;
				if (mainMission == null) return;
				// Full progress submits the task with a zero argument. Instance-targeted missions
				// stop there, while others fall through to the movement logic below.
				if(m_proPercent >= 1.0f)
			    {
			        Singleton<VFXManager>.Instance.PlayAt("ui/g_29_1", m_taskComplete.transform.position, LayerMask.NameToLayer("AresUI"), null, 1, false, true);
			        MissionManager.Instance.MissNet.RequestSubmitTask(mainMission.GetMissionId(), 0ul);
			        if (IsCurrentMissCopyOrPlaneMap())
			            return;
			    }
			    else
			    {
			        mainMission.SubmitMissionIfCan();
			    }
			}

			// In instance maps auto-attack starts through the main panel's control pad; elsewhere
			// auto-attack, the current action, the skill and combat are all cleared before
			// MissionManager takes over the trace.
			if (IsCopyOrPlaneMap())
			{
                MainPanel mainPanel = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
			    ControlPadPanel controlPad = mainPanel == null ? null : mainPanel.m_controlSkill;
                if (controlPad != null)
                    controlPad.BeginAutoAttack();
                
			}
			else
			{
				if (board.autoAttack)
					board.Erase_AutoAttack();
				
				board.controller.StopAction();
				
				board.Write_BreakSkillFlag(true);
				
				board.EraseCombat();

				MissionManager.Instance.ActOnClickTraceButton(m_missId);
			}
		}

		/// <summary>
		/// The id is stored first so that OnClickTrace acts on it; no click is simulated while
		/// one-key auto mission is active.
		/// </summary>
		public void BeginAutoMission(int taskId,GameObject go =null)
		{
			m_missId = taskId;
			var p = WorldState.activeScene.GetLocalPlayerController() as PelnoTra.PlayerController;
			if (!p.blackboard.IsOneKeyAutoMiss)
			{
				OnClickTrace(go);
			}
			
			
        }

		public string GetTraceMissName()
		{
			return m_labMissName.text;
		}

		public void SetContent(int taskId)
		{
			Database.TaskNew accepted = Database.TaskNew.Get(taskId);
			if (null != accepted)
			{
				SetContent(accepted);
			}
		}

		public void SetContent(Database.TaskNew task, float percent = 0)
		{
			m_missId = task.id;
			m_labMissName.text = task.task_name;
			// The shared static name is overwritten with this GameObject's name, not the task
			// name.
			missionName = this.name;
			SetProgressPercent(percent);
		}
	
		public void CloseTracePanel(GameObject go = null)
		{
			Singleton<UIManager>.Instance.CloseScene(this, true);
		}

		public void MoveTo()
		{
			OnClickTrace(null);
		}

		/// <summary>
		/// Sets the bar width from percent. At 1 or above, main missions re-arm the looping
		/// animation, and every mission shows the complete sprite and effect and hides the type
		/// logo. Below 1 the animation stops and the logo returns.
		/// </summary>
		public void SetProgressPercent(float percent)
		{
			m_progressBar.width = (int)(m_proBarOrgLength * percent);
			m_proPercent = percent;
			if (m_proPercent >= 1.0f)
			{
			    Mission quest = MissionManager.Instance.GetAcceptedMissionById(m_missId);
			    MainMission mainMission = quest as MainMission;
			    if (mainMission != null)
			    {
			        // The position and both flags are reset so Update starts a fresh forward tween
			        // on the next frame.
			        m_taskComplete_1.transform.localPosition = m_SpritePos;
			        m_CanPlayAnimation = true;
			        m_isMoveOver = false;
			        m_isMoveToTarget = false;
			        m_taskComplete_1.gameObject.SetActive(true);
			    }

			    Singleton<VFXManager>.Instance.PlayAt("ui/g_29_1", m_taskComplete.transform.position, LayerMask.NameToLayer("AresUI"), null, 1, false, true);
                m_taskComplete.gameObject.SetActive(true);
				m_missTypeLogo.gameObject.SetActive(false);
			}
			else
			{
				m_CanPlayAnimation = false;
                m_taskComplete_1.gameObject.SetActive(false);
				m_taskComplete.gameObject.SetActive(false);
				m_missTypeLogo.gameObject.SetActive(true);
			}
		}

		public string GetTraceName()
		{
			return m_labMissName.text;
		}

		/// <summary>
		/// Builds the margin object lazily on the first call and only reactivates it on later
		/// calls. Its texture loads asynchronously and is sized to the screen.
		/// </summary>
		public void ShowPlanesMargin()
		{
			if (null == m_margin)
			{
				m_margin = new GameObject();
				m_margin.name = "Margin";
				UIPanel panel = this.transform.GetComponent<UIPanel>();
				m_margin.layer = panel.gameObject.layer;
				Transform offset = base.transform.FindChild("Anchor/Offset");
				m_margin.transform.parent = offset;
				m_margin.transform.localPosition = Vector3.zero;
				var ut = m_margin.AddComponent<UITexture>();

				// Unity's overloaded null check on tPanel and ut catches objects destroyed before
				// the load completes.
				var tPanel = this;
				TextureLoader.AsyncLoadTexture(TraceMissionPanel.texturePath, delegate(UnityEngine.Object texture) {
					Texture2D downloadTexture = texture as Texture2D;
					if (downloadTexture != null && ut != null && tPanel != null)
					{

						ut.mainTexture = downloadTexture;
						var v3 = CommonHelper.UIHelps.AutoScaleSuitScreen();
						ut.width = (int)v3.x;
						ut.height = (int)v3.y;
						ut.pivot = UIWidget.Pivot.TopRight;
						// Negating the offset's position puts the top-right pivot at the anchor's
						// origin rather than at the offset.
						m_margin.transform.localPosition =
							new Vector3(-offset.localPosition.x,-offset.localPosition.y,0);
						m_margin.transform.localScale = Vector3.one;
						// Depth -1 draws the margin behind the panel's other widgets.
						ut.depth = -1;
						m_dynaUsedTextures.Add(downloadTexture);
					}
					else
					{
						// A texture that can't be used is unloaded at once instead of being kept.
						TextureLoader.UnloadTexture(ref downloadTexture);
					}
				});
			}
			else
			{
				m_margin.SetActive(true);   
			}
		}

		/// <summary>
		/// The margin is only hidden, so ShowPlanesMargin can reuse it without loading the texture
		/// again.
		/// </summary>
		public void ClosePlanesMargin()
		{
			if (null != m_margin)
			{
				m_margin.SetActive(false);
			}
		}

		#endregion
	}
}
