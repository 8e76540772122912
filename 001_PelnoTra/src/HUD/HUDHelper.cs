/*
 * Supplies static helpers for a HUD layer. It hands out rotating preset animation curves for
 * floating combat messages and projects world points onto the UI camera through cached matrices.
 * It also turns attack-result bit flags into joined string fragments, looks up entities and map
 * settings in the active scene, and picks colors and head-title layout. HUDCameraInfo holds the
 * main camera's view-projection and the UI camera's inverse view-projection: Init must run before
 * WorldPosToHudPos, and Update refreshes only the view parts. Curve pools are built lazily on
 * first request, and static index fields cycle through them, so every caller shares one rotation.
 */
namespace HUD {
	using System;
	using System.Collections.Generic;
	using System.Text;
	using UnityEngine;
	using EasyMath;
	using Database;
	using PelnoTra;
	using PelroTo;
	using Common;
	using Common.CommonHelper;


	public class HUDHelper {
		/// <summary>
		/// Built once by InitHUDMsgCurves with m_curveCount entries at angles i * ms_curveAngle for
		/// i = 1..6, giving 0.4485, 0.897, 1.3455, 1.794, 2.2425 and 2.691.
		/// </summary>
		private static List<EasyMath.PreSettingAnimeCurve> ms_useableUpCurve = null;
		/// <summary>
		/// Read only when a curve pool is first built, so changing curveTime afterwards leaves
		/// curves already created untouched.
		/// </summary>
		private static float ms_curveTime = 1f;
		private static readonly float ms_curveAngle = 0.4485f;
		private static readonly float ms_curveConstAngle = 1.5707963f;
		private static int m_curveCount = 6;
		/// <summary>
		/// -1 means no up curve has been handed out yet, so the first getUpCurve call returns index
		/// 0.
		/// </summary>
		private static int m_curveIndex = -1;

		private static List<EasyMath.PreSettingAnimeCurve> ms_useableTopLeftCurve = null;
		private static List<EasyMath.PreSettingAnimeCurve> ms_useableTopRightCurve = null;
		private static List<EasyMath.PreSettingAnimeCurve> ms_useableBottomLeftCurve = null;
		private static List<EasyMath.PreSettingAnimeCurve> ms_useableBottomRightCurve = null;
		private static EasyMath.PreSettingAnimeCurve ms_defaultUpCurve = null;

		/// <summary>
		/// With the gap step, indexes 0..3 give about 0.262, 0.636, 1.010 and 1.384 rad (below
		/// ms_pi_half, the right-hand pools). Indexes 4..7 give about 1.758, 2.132, 2.506 and 2.880
		/// rad (above it, the left-hand pools).
		/// </summary>
		private static readonly float ms_curveStartAngle = Mathf.PI / 12f;
		private static readonly float ms_curveGapAngle = 0.37399912f;
		private static readonly float ms_pi_half = 1.57f;

		/// <summary>
		/// Caps the rotation index of every directional pool at four, matching the four curves each
		/// pool is built with.
		/// </summary>
		private static readonly int ms_curveSegmentCount = 4;

		private static int m_curveTopLeftIndex = -1;
		private static int m_curveTopRightIndex = -1;
		private static int m_curveBottomLeftIndex = -1;
		private static int m_curveBottomRightIndex = -1;

		public enum HUDColorType {
			COLOR_WHITE,
			COLOR_RED,
			COLOR_YELLOW,
			COLOR_GREEN,
			COLOR_ORANGE,
			COLOR_HELPSAY,
		}

		public static Color HUD_Color_Green = new Color((64f / 0xff), (240f / 0xff), (32f / 0xff), 1);
		public static Color HUD_Color_Red = new Color((243f / 0xff), (37f / 0xff), (64f / 0xff), 1);
		public static Color HUD_Color_Yellow = new Color((250f / 0xff), (201f / 0xff), (49f / 0xff), 1);
		public static Color HUD_Color_Orange = new Color((229f / 0xff), (115f / 0xff), (31f / 0xff), 1);

		/// <summary>
		/// Off-screen sentinel values computed from Screen size when the type's static fields are
		/// initialized; they do not follow later resolution changes.
		/// </summary>
		public static Vector3 HUD_Impossible_Position = new Vector3(-Screen.width * 100f, -Screen.height * 100f, -10000f);
		public static Vector3 HUD_Impossible_WorldPosition = new Vector3(0f, 1000f, -1000f);
		/// <summary>
		/// A 2-by-2 rectangle whose min corner is the same off-screen point as
		/// HUD_Impossible_Position.
		/// </summary>
		public static Vector4 HUD_Impossible_Position_UIDimensions = new Vector4(-Screen.width * 100f, -Screen.height * 100f, -Screen.width * 100f + 2f, -Screen.height * 100f + 2f);

		public static float curveTime {
			get { return HUDHelper.ms_curveTime; }
			set { HUDHelper.ms_curveTime = value; }
		}

		public static EasyMath.PreSettingAnimeCurve getUpCurve {
			get {
				HUDHelper.InitHUDMsgCurves();
				// Advances the shared index -1→0→1…→5, then wraps back to 0 once index + 1 reaches
				// m_curveCount.
				HUDHelper.m_curveIndex = ((HUDHelper.m_curveIndex < 0 || (HUDHelper.m_curveIndex + 1) >= HUDHelper.m_curveCount) ? 0 : ((int)HUDHelper.m_curveIndex + 1));
				// Falls back to the first curve if the index ever exceeds the pool size.
				return HUDHelper.m_curveIndex < HUDHelper.ms_useableUpCurve.Count ? HUDHelper.ms_useableUpCurve[(int)HUDHelper.m_curveIndex] : HUDHelper.ms_useableUpCurve[0];
			}
		}

		/// <summary>
		/// Only TopLeft selects the left pool; every other direction, including the default branch,
		/// draws from the top-right pool and advances its index.
		/// </summary>
		public static EasyMath.PreSettingAnimeCurve GetDirectionalCurve(CombatMsgDir combatMsgDir = CombatMsgDir.TopRight) {
			HUDHelper.InitHUDMsgAnchorCurves();
			switch (combatMsgDir) {
				case CombatMsgDir.TopLeft:
					return HUDHelper.PopMsgAnchorCurve(HUDHelper.ms_useableTopLeftCurve, ref HUDHelper.m_curveTopLeftIndex);
				case CombatMsgDir.TopRight:
					return HUDHelper.PopMsgAnchorCurve(HUDHelper.ms_useableTopRightCurve, ref HUDHelper.m_curveTopRightIndex);
				default:
					return HUDHelper.PopMsgAnchorCurve(HUDHelper.ms_useableTopRightCurve, ref HUDHelper.m_curveTopRightIndex);
			}
		}

		public static void InitHUDMsgCurves() {
			if(null == HUDHelper.ms_useableUpCurve) {
				HUDHelper.ms_useableUpCurve = new List<EasyMath.PreSettingAnimeCurve>();
				for(int i = 1; i <= HUDHelper.m_curveCount; i++) {
					HUDHelper.ms_useableUpCurve.Add(new EasyMath.PreSettingAnimeCurve(HUDHelper.ms_curveTime,   i * ms_curveAngle, 1, 1)  );
				}
			}
		}

		public static void InitHUDMsgAnchorCurves() {
			if(null == HUDHelper.ms_useableTopLeftCurve) {
				HUDHelper.ms_useableTopLeftCurve = new List<EasyMath.PreSettingAnimeCurve>();
				for(int i = 4; i < 8; i++) {
					float tagAngle = ms_curveStartAngle + ms_curveGapAngle * i;
					// The scale argument is 1 plus 1.2 times the magnitude of UnilateralCloseTo's
					// result divided by a quarter turn, so it is never below 1; the curves here
					// use a factor instead of the fixed 1 that up curves get.
					float tagFactor = 1 + Mathf.Abs(EasyMath.MathTools.UnilateralCloseTo(ms_pi_half, tagAngle)/ms_pi_half)*1.2f;
					HUDHelper.ms_useableTopLeftCurve.Add(
						new EasyMath.PreSettingAnimeCurve(
							HUDHelper.ms_curveTime,
			                tagAngle,
			                tagFactor*1,
							1
						)
					);
				}
			}
			if(null == HUDHelper.ms_useableTopRightCurve) {
				HUDHelper.ms_useableTopRightCurve = new List<EasyMath.PreSettingAnimeCurve>();
				for(int i = 0; i < 4; i++) {
					float tagAngle = ms_curveStartAngle + ms_curveGapAngle * i;
					float tagFactor = 1 + Mathf.Abs(EasyMath.MathTools.UnilateralCloseTo(ms_pi_half, tagAngle)/ms_pi_half) * 1.2f;
					HUDHelper.ms_useableTopRightCurve.Add(
						new EasyMath.PreSettingAnimeCurve(
							HUDHelper.ms_curveTime,
							tagAngle,
							tagFactor*1,
							1
						)
					);
				}
			}
			// Bottom pools split angles the same way as the top pools but build
			// PreSettingAnimeCurveUpgrade from just time and angle, with no scale factor.
			if(null == HUDHelper.ms_useableBottomLeftCurve) {
				HUDHelper.ms_useableBottomLeftCurve = new List<EasyMath.PreSettingAnimeCurve>();
				for(int i = 4; i < 8; i++) {
					HUDHelper.ms_useableBottomLeftCurve.Add(
						new EasyMath.PreSettingAnimeCurveUpgrade(
							HUDHelper.ms_curveTime,
							ms_curveStartAngle + ms_curveGapAngle * i
						)
					);
				}
			}
			if(null == HUDHelper.ms_useableBottomRightCurve) {
				HUDHelper.ms_useableBottomRightCurve = new List<EasyMath.PreSettingAnimeCurve>();
				for(int i = 0; i < 4; i++) {
					HUDHelper.ms_useableBottomRightCurve.Add(
						new EasyMath.PreSettingAnimeCurveUpgrade(
							HUDHelper.ms_curveTime,
							ms_curveStartAngle + ms_curveGapAngle * i
						)
					);
				}
			}
		}

		/// <summary>
		/// The ref index belongs to the caller's direction, so each pool rotates independently. A
		/// null or empty list returns null and leaves the index unchanged.
		/// </summary>
		public static EasyMath.PreSettingAnimeCurve PopMsgAnchorCurve(List<EasyMath.PreSettingAnimeCurve> tagCurveList, ref int curveIndex) {
			if(null == tagCurveList || tagCurveList.Count == 0) {
				return null;
			}
			// Wraps at ms_curveSegmentCount, not the list size. A longer list only ever serves its
			// first four curves, and a shorter one falls back to element 0 on the next line.
			curveIndex = (curveIndex < 0 || (curveIndex + 1) >= HUDHelper.ms_curveSegmentCount) ? 0 : ((int)curveIndex + 1);
			return curveIndex < tagCurveList.Count ? tagCurveList[(int)curveIndex] : tagCurveList[0];
		}

		/// <summary>
		/// Created once with an angle of π/2, passing ms_curveTime as both the first and third
		/// constructor arguments.
		/// </summary>
		public static EasyMath.PreSettingAnimeCurve getDefaultUpCurve {
			get {
				if(null == ms_defaultUpCurve) {
					ms_defaultUpCurve = new EasyMath.PreSettingAnimeCurve_UP(
						HUDHelper.ms_curveTime,
						Mathf.PI / 2.0f,
						HUDHelper.ms_curveTime
					);
				}
				return ms_defaultUpCurve;
			}
		}

		/// <summary>
		/// False when the entity or its skin is missing; otherwise it returns whatever
		/// GetHeadPosition reports.
		/// </summary>
		public static bool GetModelTopPos(Entity entity, ref Vector3 retModelTopPos) {
			if(null == entity || null == entity.skin) {
				return false;
			}
			return entity.skin.GetHeadPosition(ref retModelTopPos);
		}

		public static bool GetModelBodyPos(Entity entity, ref Vector3 bodyPos) {
			if(null != entity) {
				Entity tagEntity = entity;
				if(null != tagEntity.transform) {
					bodyPos = tagEntity.transform.position;
					if(null != tagEntity.body) {
						// Lifts the root position to the body's middle. It uses the radius when
						// the diameter exceeds the height, otherwise half the height, then scales
						// by the local Y scale only. Example: radius 0.5, height 2, scale 1.5 → 1
						// is not above 2, so y rises by 1 × 1.5 = 1.5.
						bodyPos.y += ((tagEntity.body.radius * 2 > tagEntity.body.height) ? tagEntity.body.radius : (tagEntity.body.height * 0.5f)) * tagEntity.transform.localScale.y;
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Maps the world point with the main view-projection and accepts it only when x and y lie
		/// in [-1, 1] and z exceeds the main near clip plane. On rejection it returns false and
		/// leaves both outputs untouched.
		/// </summary>
		public static bool WorldPosToHudPos(ref HUDCameraInfo cameraInfo, ref Vector3 worldPos, ref Vector3 retHUDPos, ref Vector2 retProjPos) {
			Vector3 projectionPos = cameraInfo.MainCamera_WorldToProjectPoint(ref worldPos);
			if(projectionPos.x >= -1f && projectionPos.x <= 1f && projectionPos.y >= -1f && projectionPos.y <= 1 && projectionPos.z > cameraInfo.main_nearClipPlane) {
				retProjPos.x = projectionPos.x;
				retProjPos.y = projectionPos.y;
				retHUDPos = cameraInfo.UICamera_ProjectToWorldPoint(ref projectionPos);
				// Flattens onto the UI plane so the HUD element's depth does not depend on the
				// projected z.
				retHUDPos.z = 0f;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Values are distinct powers of two, so one uint attack result can carry several flags at
		/// once.
		/// </summary>
		public enum CombatMsgType {
			Default = 0x0,
			Invincible = 0x1,       // 无敌
			Parry = 0x2,            // 格挡
			Dodge = 0x4,            // 闪避
			Crit = 0x8,	            // 暴击
			Hit = 0x10,             // 普通击中
			Block = 0x20,           // 格挡
			PKNotAllow = 0x40,      // 禁止pk
			Resuscitate = 0x80,     // 复活
		}

		// An attack result with no flag set.
		public const uint c_attackedResultDefault = (uint)CombatMsgType.Default;
		/// <summary>
		/// Shared buffer that AttackResultEnumList clears and refills, so its contents are
		/// overwritten by the next call and must be read first.
		/// </summary>
		private static BetterList<CombatMsgType> retTypes = new BetterList<CombatMsgType>();
		/// <summary>
		/// Ascending bit order, which fixes the order of fragments in CombineCombatAlphabet's
		/// output.
		/// </summary>
		private static readonly CombatMsgType[] ms_combatMsgType = { 
			CombatMsgType.Invincible, 
			CombatMsgType.Parry,
			CombatMsgType.Dodge,
			CombatMsgType.Crit,
			CombatMsgType.Hit,
			CombatMsgType.Block,
			CombatMsgType.PKNotAllow,
			CombatMsgType.Resuscitate
		};
		/// <summary>
		/// Hit maps to an empty string, so a plain hit adds nothing to the combined text.
		/// </summary>
		private static readonly Dictionary<int, string> ms_combatAlphaType = new Dictionary<int, string> {
			{ (int)(CombatMsgType.Invincible),  "gh" }, 
			{ (int)(CombatMsgType.Parry),       "mn" }, 
			{ (int)(CombatMsgType.Dodge),       "gh" },
			{ (int)(CombatMsgType.Crit),        "ij" },
			{ (int)(CombatMsgType.Hit),         string.Empty },
			{ (int)(CombatMsgType.Block),       "kl" },
			{ (int)(CombatMsgType.PKNotAllow),  "gh" },
			{ (int)(CombatMsgType.Resuscitate), "ab" }
		};

		/// <summary>
		/// Example: results 0x18 (Crit | Hit) yields [Crit, Hit]; bits above 0x80, and a zero
		/// input, add nothing.
		/// </summary>
		private static BetterList<CombatMsgType> AttackResultEnumList(uint results) {
			retTypes.Clear();
			if(results != 0) {
				for(int i = 0, count = ms_combatMsgType.Length; i < count; ++i) {
					CombatMsgType tagType = ms_combatMsgType[i];
					if((results & (uint)tagType) != 0) {
						retTypes.Add(tagType);
					}
				}
			}
			return retTypes;
		}

		private static string SwitchCombatAlphaToPicName(CombatMsgType combatAlphaType) {
			string retName = string.Empty;
			// On a miss TryGetValue sets retName to null, so an unmapped type returns null, which
			// StringBuilder.Append treats as nothing.
			ms_combatAlphaType.TryGetValue((int)(combatAlphaType), out retName);
			return retName;
		}
		
		/// <summary>
		/// Example: 0x18 appends "ij" then the empty Hit fragment, giving "ij"; 0 gives an empty
		/// string.
		/// </summary>
		public static string CombineCombatAlphabet(uint results) {
			StringBuilder builder = StringUtils.newStringBuilder;
			BetterList<CombatMsgType> retList = AttackResultEnumList(results);
			if(retList.size > 0) {
				for(int i = 0; i < retList.size; ++i) {
					builder.Append(SwitchCombatAlphaToPicName(retList[i]));
				}
			}
			return builder.ToString();
		}
		
		/// <summary>
		/// Same name as the list builder but only tests one flag; passing Default (0) can never
		/// return true.
		/// </summary>
		public static bool AttackResultEnumList(uint results, CombatMsgType targetType) {
			return (results != 0) && ((results & (uint)targetType) != 0);
		}

		/// <summary>
		/// Monsters and NPCs are looked up in their tables by props.id cast to int. Every other
		/// character uses its Name base property, and any miss yields an empty string rather than
		/// null.
		/// </summary>
		public static string GetNameFromEntity(Character character) {
			if(null == character || null == character.props) {
				return string.Empty;
			}
			if(character is PelnoTra.Monster) {
				Database.Monster monster = Database.Monster.Get((int)(character.props.id));
				return (null != monster ? monster.ShowName : string.Empty);
			}else if(character is PelnoTra.Npc) {
				Database.Npc npc = Database.Npc.Get((int)(character.props.id));
				return (null != npc ? npc.name : string.Empty);
			}else {
				return character.props.GetBaseProp<string>(RolebaseAttribute.Name) ?? string.Empty;
			}
		}

		/// <summary>
		/// This and the three lookups after it return null when there is no active scene.
		/// </summary>
		public static Entity GetEntityFromCode(ulong code) {
			Scene scene = WorldState.activeScene;
			return (null != scene ? scene.FindEntity(code) : null);
		}

		public static T GetEntityFromWorldState<T>(ulong code) where T : Entity {
			Scene scene = WorldState.activeScene;
			return (null != scene ? scene.Find<T>(code) : null);
		}

		public static List<T> GetEntitiesFromWorldState<T>() where T : Entity {
			Scene scene = WorldState.activeScene;
			return (null != scene ? scene.FindAll<T>() : null);
		}

		public static LocalPlayer GetLP() {
			Scene scene = WorldState.activeScene;
			return (null != scene ? scene.GetLocalPlayer() : null);
		}

		/// <summary>
		/// Null when there is no scene, the controller is not a PlayerController, or it has no
		/// blackboard; otherwise it returns the displayed selection code.
		/// </summary>
		public static uint? GetTargetCode() {
			Scene scene = WorldState.activeScene;
			if(null != scene) {
				PlayerController controller = scene.GetLocalPlayerController() as PlayerController;
				if(null != controller) {
					PelnoTra.PlayerBT.Blackboard bb = controller.blackboard;
					if(null != bb) {
						return (uint)bb.displaySelectCode;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// mapID stays -1 whenever this returns false.
		/// </summary>
		public static bool GetCurrentMapID(out int mapID) {
			mapID = -1;
			Scene scene = WorldState.activeScene;
			if(null != scene) {
				mapID = scene.mapId;
				return true;
			}
			return false;
		}

		public static Mapsetting GetCurrentMapSetting() {
			Mapsetting ret = null;
			int mapID = -1;
			if(GetCurrentMapID(out mapID)) {
				ret = Mapsetting.Get(mapID);
				if(null != ret) {
					// A non-domain map with a nonzero Belongto is swapped for that parent setting,
					// one level only. If the parent lookup fails, the result becomes null.
					if(ret.GetMapType() != TMapType.TMAP_Domain && ret.Belongto != 0) {
						ret = Mapsetting.Get(ret.Belongto);
					}
				}
			}
			return ret;
		}

		/// <summary> 添加UI prefab </summary>
		public static GameObject AddPrefabAsChild(GameObject go, string prefabPath) {
			// Loads the prefab synchronously and lets NGUITools create and parent the instance.
			return NGUITools.AddChild(go, ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>(prefabPath));
		}

		public static GameObject AddChild(GameObject parent, GameObject prefab) {
			if(parent == null || prefab == null) return null;
			GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
			if(go != null && parent != null) {
				Transform t = go.transform;
				// Assigning Transform.parent keeps the world pose, so the local position, rotation
				// and scale are reset to put the child exactly at the parent's origin.
				t.parent = parent.transform;
				t.localPosition = Vector3.zero;
				t.localRotation = Quaternion.identity;
				t.localScale = Vector3.one;
			}
			return go;
		}

		public static CombatMsgDir RelativePositionInfo(Vector2 retPos) {
			// Expects a projected position such as WorldPosToHudPos returns; x = 0 and anything to
			// the right count as TopRight.
			return retPos.x < 0 ? CombatMsgDir.TopLeft : CombatMsgDir.TopRight;
		}

		public static Color CombatCanAttackColor(Character tagEntity) {
			return (!IsCanBeAttackMainTarget(tagEntity)) ? Color.white : Color.red;
		}
		
		public static Color CombatCanAttackColor(uint code) {
			return CombatCanAttackColor(GetEntityFromWorldState<Character>(code));
		}

		/// <summary>
		/// Only pets and players are passed to CombatUtil; any other character, or null, is
		/// reported as not attackable and so gets white in CombatCanAttackColor.
		/// </summary>
		public static bool IsCanBeAttackMainTarget(Character tagEntity) {
			if(null != tagEntity) {
				if((tagEntity is PelnoTra.Pet) || (tagEntity is Player)) {
					return CombatUtil.IsCanBeAttackMainTarget(GetLP(), tagEntity);
				}
			}
			return false;
		}

		public static bool IsCanBeAttackMainTarget(ulong tagCode) {
			return IsCanBeAttackMainTarget(GetEntityFromWorldState<Character>(tagCode));
		}

		/// <summary>
		/// COLOR_HELPSAY and any unlisted value fall through to white.
		/// </summary>
		public static Color HUDColor(HUDColorType colorType) {
			switch (colorType) {
				case HUDColorType.COLOR_WHITE:
					return Color.white;
				case HUDColorType.COLOR_RED:
					return HUDHelper.HUD_Color_Red;
				case HUDColorType.COLOR_YELLOW:
					return HUDHelper.HUD_Color_Yellow;
				case HUDColorType.COLOR_GREEN:
					return HUDHelper.HUD_Color_Green;
				case HUDColorType.COLOR_ORANGE:
					return HUDHelper.HUD_Color_Orange;
			}
			return Color.white;
		}

		public static string ColorStrForDarkLand(int resCount) {
			Color tagColor = Color.green;
			// The color is fixed to green; only the count text varies.
			return Common.CommonHelper.UIHelps.GetUILabelColorStr(resCount.ToString(), tagColor);
		}

		public static void SetHeadTitle(string titleName, UILabel titleLab, string bgName, UISprite bgSpr, int bgPos, bool toShow) {
			if(null == titleLab || null == bgSpr) {
				return;
			}

			// Active and enabled flags follow toShow first. The branch below then hides both
			// objects again when showing is off or bgName is empty, so an empty background name
			// hides the label too.
			titleLab.gameObject.SetActive(toShow);
			bgSpr.gameObject.SetActive(toShow);
			
			titleLab.enabled = toShow;
			bgSpr.enabled = toShow;
			
			if(toShow && !string.IsNullOrEmpty(bgName)) {
				SetHeadTitlePos(titleName, titleLab, bgName, bgSpr, bgPos, toShow);
			}else {
				titleLab.gameObject.SetActive(false);
				bgSpr.gameObject.SetActive(false);
			}
		}
		
		public static void SetHeadTitlePos(string titleName, UILabel titleLab, string bgName, UISprite bgSpr, int bgPos, bool toShow) {
			if(null == titleLab || null == bgSpr) {
				return;
			}
			titleLab.text = titleName;			
			// A null sprite result disables only the background; the label text is still set and
			// the sprite is placed at the origin.
			UISpriteData tagData = UIResourPath.SetAllSprite(ResourceType.Tittle, bgSpr, bgName);
			Vector3 newPos = Vector3.zero;
			if(null != tagData) {
				bgSpr.enabled = true;
				bgSpr.height = tagData.height;
				// Widths for cases 1–3 come from the sprite data; case 0 stretches to the label
				// width plus both borders. Example for case 1: sprite 40 and label 100 move the
				// sprite to x = -70; case 3 moves it to +70. Other values keep the current width
				// at x = 0.
				switch (bgPos) {
					case 0://方形, 按配置文字宽度定.
						bgSpr.width = tagData.borderLeft + tagData.borderRight + titleLab.width;
						break;
					case 1://圆形
						bgSpr.width = tagData.width;
						newPos.x -= ((bgSpr.width + titleLab.width) / 2f);
						break;
					case 2://箭头
						bgSpr.width = tagData.width;
						break;
					case 3://需要重反转 
						bgSpr.width = tagData.width;
						newPos.x += ((bgSpr.width + titleLab.width) / 2f);
						break;
				}
			}else {
				bgSpr.enabled = false;
			}			
			bgSpr.transform.localPosition = newPos;
		}
	}

	/// <summary>
	/// Caches camera matrices so each world-to-HUD projection costs two matrix-point multiplies
	/// instead of per-call camera queries.
	/// </summary>
	public class HUDCameraInfo {

		public HUDCameraInfo() {
		}

		public Camera mainCamera;
		public Camera uiCamera;

		public Matrix4x4 main_proj;
		public Matrix4x4 main_vp;

		public Matrix4x4 ui_proj_inv;
		public Matrix4x4 ui_vp_inv;

		public Matrix4x4 ui_proj;
		public Matrix4x4 ui_vp;

		public float main_nearClipPlane = 0f;

		/// <summary>
		/// Cameras come from the HUDTextMonoBehaviour singleton; if either is null, no matrices or
		/// near plane are updated and earlier values remain.
		/// </summary>
		public void Init() {
			HUDTextMonoBehaviour hudMono = Singleton<HUDTextMonoBehaviour>.Instance;
			uiCamera = hudMono.m_uiCamera;
			mainCamera = hudMono.m_mainCamera;
			if(null != uiCamera && null != mainCamera) {
				main_nearClipPlane = mainCamera.nearClipPlane;

				Matrix4x4 ma_view = mainCamera.worldToCameraMatrix;
				main_proj = mainCamera.projectionMatrix;
				// Projection times view, so the view transform is applied to a point first.
				MathLib.Mul(ref main_vp, ref main_proj, ref ma_view);

				Matrix4x4 ui_world = uiCamera.cameraToWorldMatrix;
				ui_proj_inv = uiCamera.projectionMatrix.inverse;
				// The inverse path from clip space back to UI world space: undo the UI projection,
				// then go from camera to world.
				MathLib.Mul(ref ui_vp_inv, ref ui_world, ref ui_proj_inv);

				Matrix4x4 ui_view = uiCamera.worldToCameraMatrix;
				ui_proj = uiCamera.projectionMatrix;
				MathLib.Mul(ref ui_vp, ref ui_proj, ref ui_view);
			}
		}

		/// <summary>
		/// Recomputes only the view-dependent products and reuses the projections captured in Init,
		/// so a change of field of view, aspect or near plane needs Init again.
		/// </summary>
		public void Update() {
			if(null != uiCamera && null != mainCamera) {
				Matrix4x4 ma_view = mainCamera.worldToCameraMatrix;
				MathLib.Mul(ref main_vp, ref main_proj, ref ma_view);

				Matrix4x4 ui_world = uiCamera.cameraToWorldMatrix;
				MathLib.Mul(ref ui_vp_inv, ref ui_world, ref ui_proj_inv);

				Matrix4x4 ui_view = uiCamera.worldToCameraMatrix;
				MathLib.Mul(ref ui_vp, ref ui_proj, ref ui_view);
			}
		}

		public Vector3 MainCamera_WorldToProjectPoint(ref Vector3 worldPos) {
			return MathLib.MultiplyPoint(ref main_vp, ref worldPos);
		}

		public Vector3 UICamera_ProjectToWorldPoint(ref Vector3 projPos) {
			return MathLib.MultiplyPoint(ref ui_vp_inv, ref projPos);
		}

		/// <summary>
		/// Convenience factory that builds and immediately initializes an instance from the current
		/// cameras.
		/// </summary>
		public static HUDCameraInfo CreateCameraInfo() {
			HUDCameraInfo ret = new HUDCameraInfo();
			if(null != ret) {
				ret.Init();
			}
			return ret;
		}

		public static void InitHUDCameraInfo(HUDCameraInfo cameraInfo) {
			if(null != cameraInfo) {
				cameraInfo.Init();
			}
		}

		public static void UpdateHUDCameraInfo(HUDCameraInfo cameraInfo) {
			if(null != cameraInfo) {
				cameraInfo.Update();
			}
		}
	}
}
