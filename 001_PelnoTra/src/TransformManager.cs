/*
 * Keeps the player's per-card wake data from server messages and turns it into the active
 * transform skill and model. InitSkillInfo sums the CardWeight of every owned card, picks the
 * TransformNewSkill entry with the highest CardPoint the total reaches, takes the career-specific
 * skill and model from it, and pushes the skill into transform slot 1 through the local player's
 * skill component. OpenSkillSlot reapplies the stored skill when the transform slot opens.
 * Initialize registers the message handlers and the slot signal; Uninitialize removes them and
 * clears all data. The static helpers resolve career-specific entries and format transform
 * property values.
 */
using UnityEngine;
using System.Collections.Generic;
using PelroTo;

using Network;
using Network.Messages;

public class TransformManager : Singleton<TransformManager>
{
	/// <summary>
	/// Keeps both message handlers registered until Uninitialize disposes it.
	/// </summary>
	NetMessageReg m_msgReg;
	// current transform skill
	int m_transformModelId;
	/// <summary>
	/// Backing field for transFormSkillId; 0 means not resolved yet.
	/// </summary>
	int m_transformSkillId;
	// current transform skill id
	int m_curTransSkillId;
	// slot 1 added skills
	List<int> m_transformGetSkills = new List<int>();
	
	/// <summary>
	/// Per-card level and progress from the server; GetWakeInfoById can also append level 0
	/// entries.
	/// </summary>
	public List<WakeInfo> wakeInfos = new List<WakeInfo>();
	/// <summary>
	/// Sum of CardWeight over all cards, rebuilt by InitSkillInfo.
	/// </summary>
	public float cardWeight = 0;
	public Database.TransformNewSkill transformSkill;
	/// <summary>
	/// Earliest time the level-up effect may play again.
	/// </summary>
	private float vfxTime;

	public override void Initialize()
	{
		Game.Sig.skill.slot_OpenSkillSlot += OpenSkillSlot;
		// Messages
		m_msgReg = new NetMessageReg
		(
			NetMessageReg.Bind<GS2U_WakeInfoList>(OnNetMessage),
			NetMessageReg.Bind<GS2U_WakeInfo>(OnNetMessage)
		);
	}
	
	public override void Uninitialize()
	{
		Game.Sig.skill.slot_OpenSkillSlot -= OpenSkillSlot;
		if(m_msgReg != null)
		{
			m_msgReg.Dispose();
			m_msgReg = null;
		}
		
		// Data is cleared here too, so a later Initialize starts empty.
		UninitializeData();
	}
	
	public void UninitializeData()
	{
		wakeInfos.Clear();
		m_transformGetSkills.Clear();
		m_curTransSkillId = 0;
		
		transformSkill = null;
		cardWeight = 0;
		
		m_transformModelId = 0;
		m_transformSkillId = 0;
	}	
	
	#region messages
	void OnNetMessage(GS2U_WakeInfoList msg)
	{
		// With a null message or list, wakeInfos stays empty and the skill state is not
		// recomputed.
		wakeInfos.Clear();
		if (msg != null && msg.m_wakeInfoList != null)
		{
			wakeInfos = msg.m_wakeInfoList;
			InitSkillInfo();
		}
	}
	
	void OnNetMessage(GS2U_WakeInfo msg)
	{
		if (msg != null)
		{
			bool curCardIsNew = true;
			// Computed before the update: true when no entry has this id at this level, so a new
			// card or a level change counts as new, a progress-only change does not.
			bool isNew = !IsContain(msg.m_cardID, (int)msg.m_level);
			for (int i = 0; i < wakeInfos.Count; ++i)
			{
				if (wakeInfos[i] != null && wakeInfos[i].m_cardID == msg.m_cardID)
				{
					wakeInfos[i].m_level = msg.m_level;
					wakeInfos[i].m_curNum = msg.m_curNum;
					curCardIsNew = false;
					break;
				}
			}
			
			if (curCardIsNew)
			{
				WakeInfo info = new WakeInfo();
				info.m_cardID = msg.m_cardID;
				info.m_level = msg.m_level;
				info.m_curNum = msg.m_curNum;
				wakeInfos.Add(info);
			}
			
			// An open TransformNewPanel is told about every update.
			TransformNewPanel panel = Game.GlobalUI.sharedInstance.TryGet<TransformNewPanel>(Game.GlobalUI.GroupId.Default, 0);
			if (panel != null)
			{
				panel.UpdateWakeInfo(msg, isNew);
			}
			
			// Only new cards or levels recompute the skill and play an effect: one for level above
			// 1, another otherwise.
			if (isNew)
			{
				InitSkillInfo();
				if (msg.m_level > 1)
				{
					// At most one such effect every 1.5 seconds; the sound plays regardless.
					if (vfxTime < Time.time)
					{
						vfxTime = Time.time + 1.5f;
						Singleton<VFXManager>.Instance.PlayAt("ui/g_23", new Vector3(0,0,0), LayerUtils.UITop);
					}
					EventSound.play(EventSound.TEvent.PhaseFinish);
				}
				else
				{
					Singleton<VFXManager>.Instance.PlayAt("ui/g_24", new Vector3(0,0,0), LayerUtils.UITop);
					EventSound.play(EventSound.TEvent.PhaseFinish);
				}
			}
		}
	}
	#endregion
	
	/// <summary>
	/// Reapplies the skill of the stored transformSkill when the transform slot opens, since
	/// UpdateSkillInfo only acts while slot 1 is open.
	/// </summary>
	void OpenSkillSlot(SkillTypeMark skillType, byte index, PelnoTra.Character cha)
	{
		// transform changed
		if (skillType == SkillTypeMark.TransformSkill)
		{
			Database.TransformNewSkill.SkillInfo resultSkill = GetSkillInfoIdByCarrer(transformSkill);
			if (resultSkill != null)
			{
				transFormSkillId = resultSkill.transformId;
				UpdateSkillInfo(resultSkill.transformGetId);
			}
		}
	}
	
	/// <summary>
	/// Returns the entry for the id, or appends and returns a new level 0 entry, so calling it
	/// grows wakeInfos for unknown ids.
	/// </summary>
	public WakeInfo GetWakeInfoById(int cardId)
	{
		for (int i = 0; i < wakeInfos.Count; ++i)
		{
			if (wakeInfos[i] != null && wakeInfos[i].m_cardID == cardId)
			{
				return wakeInfos[i];
			}
		}
		WakeInfo wakeInfo = new WakeInfo();
		wakeInfo.m_cardID = (byte)cardId;
		wakeInfo.m_level = 0;
		wakeInfo.m_curNum = 0;
		wakeInfos.Add(wakeInfo);
		return wakeInfo;
	}
	
	bool IsContain(int id, int level)
	{
		for (int i = 0; i < wakeInfos.Count; ++i)
		{
			if (wakeInfos[i] != null && wakeInfos[i].m_cardID == id && wakeInfos[i].m_level == level)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Rebuilds cardWeight from scratch, then sets skill id, slot skill, model and transformSkill
	/// from the best entry; if no entry qualifies, the previous values stay.
	/// </summary>
	void InitSkillInfo()
	{
		// calc card weight
		cardWeight = 0;
		for (int i = 0; i < wakeInfos.Count; ++i)
		{
			if (wakeInfos[i] == null)
				continue;
			
			// Cards whose id and level have no record add no weight.
			Database.TransformCard card = Database.TransformCard.GetByIdAndLevel(wakeInfos[i].m_cardID, wakeInfos[i].m_level);
			if (card != null)
			{
				cardWeight += card.CardWeight;
			}
		}
		
		Database.TransformNewSkill skillInfo = GetSkillByWeight (cardWeight);
		if (skillInfo != null)
		{
			Database.TransformNewSkill.SkillInfo resultSkill = GetSkillInfoIdByCarrer(skillInfo);
			if (resultSkill != null)
			{
				transFormSkillId = resultSkill.transformId;
				UpdateSkillInfo(resultSkill.transformGetId);
			}
			// An unmatched career gives 0, which the setter ignores, so the previous model stays.
			transformModelId = GetModelIdByCarrer(skillInfo);
			
			transformSkill = skillInfo;
		}
	}
	
	/// <summary>
	/// Puts the skill into transform slot 1; id 0 and a closed slot do nothing.
	/// </summary>
	void UpdateSkillInfo(int skillId)
	{
		if (skillId == 0)
		{
			return;
		}
		
		// Skips the work only when the skill was already added and is already the slotted one.
		if (!m_transformGetSkills.Contains(skillId) || skillId != m_curTransSkillId)
		{
			PelnoTra.Scene scene = WorldState.activeScene;
			PelnoTra.LocalPlayer localPlayer = scene != null ? scene.GetLocalPlayer() : null;
			PelnoTra.SkillComponent skillComponent = localPlayer != null ? localPlayer.GetSkillCompent() : null;
			if (skillComponent != null &&  skillComponent.IsTransformSlotOpen(1))
			{
				if (!m_transformGetSkills.Contains(skillId))
				{
					skillComponent.AddTransformSkill((uint)skillId);
					m_transformGetSkills.Add(skillId);
					Game.Sig.skill.emit_PreLoadSkill((uint)skillId);
				}
					
				// If another skill occupies slot 1 it is removed before the new one is sent, e.g.
				// slot holds 101 and 205 arrives: remove 101, add 205.
				uint temp = skillComponent.GetTransformSkillBySlot(1);
				m_curTransSkillId = (int)temp;

				if (temp != 0 && m_curTransSkillId != skillId)
				{
					PanelLogicManager.Instance.skillPanelLogic.SendReomveSkillFromSlot(temp, 1);
				}
				
				if (m_curTransSkillId != skillId)
				{
					PanelLogicManager.Instance.skillPanelLogic.SendAddSkillToSlot((uint)skillId, 1);
					m_curTransSkillId = skillId;
				}
			}
		}
	}
	
	/// <summary>
	/// get max value skill  info by weight
	/// </summary>
	/// <returns>The skill by weight.</returns>
	public static Database.TransformNewSkill GetSkillByWeight(float cardWeight)
	{
		// Picks the entry with the highest CardPoint not above the weight: with CardPoints 0, 50,
		// 120 and weight 80 it returns the 50 entry. Null if none qualifies.
		Database.TransformNewSkill resultSkill = null;
		// Starts at -1 so an entry with CardPoint 0 can be chosen; on equal CardPoint the first
		// key wins.
		int temp = -1;
		List<int> keys = Database.TransformNewSkill.GetKeys(true);
		for (int i = 0; i < keys.Count; ++i)
		{
			Database.TransformNewSkill skill = Database.TransformNewSkill.Get(keys[i]);
			if (skill != null)
			{
				if (cardWeight >= skill.CardPoint && skill.CardPoint > temp)
				{
					temp = skill.CardPoint;
					resultSkill = skill;
				}
			}
		}
		
		return resultSkill;
	}
	
	
	/// <summary>
	/// get skill info by caree
	/// </summary>
	/// <returns>The skill info identifier by caree.</returns>
	/// <param name="career">Career.</param>
	public static Database.TransformNewSkill.SkillInfo GetSkillInfoIdByCarrer(Database.TransformNewSkill skill, int career = 0)
	{
		Database.TransformNewSkill.SkillInfo result = null;
		if (skill != null)
		{
			// Career 0 or below means the local player's own career; an unmatched career returns
			// null.
			career = (career <= 0) ? ItemCheck.GetCareer : career;
			switch ((Career)career)
			{
			case Career.Knight:
			{
				result = skill.knightSkill;
			}
				break;
			case Career.Magician:
			{
				result = skill.magicianSkill;
			}
				break;
			case Career.Bravo:
			{
				result = skill.bravoSkill;
			}
				break;
			case Career.SoulReaper:
			{
				result = skill.soulReaperSkill;
			}
				break;
			case Career.Mechanic:
			{
				result = skill.mechanicSkill;
			}
				break;
			}
		}
		
		return result;
	}
	
	public static Database.TransformNewSkill.BaseInfo GetBaseInfoByCareer(Database.TransformNewSkill transformInfo, int career)
	{
		// Career is 1-based: career 1 reads baseInfo[0]; a career past the array end returns null.
		career -= 1;
		if (transformInfo != null && transformInfo.baseInfo != null)
		{
			return (transformInfo.baseInfo.Length <= career)? null : transformInfo.baseInfo[career];
		}
		
		return null;
	}
	
	public static int GetModelIdByCarrer(Database.TransformNewSkill skill)
	{
		int result = 0;
		if (skill != null)
		{
			switch ((Career)ItemCheck.GetCareer)
			{
			case Career.Knight:
			{
				result = skill.Paladin_zx;
			}
			break;
			case Career.Magician:
			{
				result = skill.Wizard_zx;
			}
			break;
			case Career.Bravo:
			{
				result = skill.Assassin_zx;
			}
			break;
			case Career.SoulReaper:
			{
				result = skill.SoulReaper_zx;
			}
			break;
			case Career.Mechanic:
			{
				result = skill.Mechanic_zx;
			}
			break;
			}
		}
		
		return result;
	}
	
	public static string GetPropertyValue(int key, float value, int disPlay, bool calcType, Database.TransformNewSkill.BaseInfo baseInfo)
	{
		// Two properties become seconds: ReduceTransFormCd 0.2 with baseCd 30 gives 24s,
		// LastTransFormTime 0.2 with baseLast 10 gives 12s. Other keys, or a null baseInfo, pass
		// through unchanged.
		float temp = value;
		string suffix = string.Empty;
		
		if (baseInfo != null)
		{
			switch ((AllBattleProp)key)
			{
			case AllBattleProp.ReduceTransFormCd: // reduce transform cd
				temp = (1-temp) * baseInfo.baseCd;
				suffix = "s";
				calcType = false;
				disPlay = 0;
				break;
			case AllBattleProp.LastTransFormTime: // transform last more time
				temp = (1+temp) * baseInfo.baseLast;
				suffix = "s";
				calcType = false;
				disPlay = 0;
				break;
			}
		}
		return UIData.GetAttributrInfo(disPlay, temp, calcType) + suffix;
	}
	
	public int transformModelId
	{
		get
		{
			return m_transformModelId;
		}
		set
		{
			// 0 is ignored, so a failed model lookup keeps the previous model.
			if (value != 0)
			{
				m_transformModelId = value;
			}
		}
	}
	
	public int transFormSkillId
	{
		get
		{
			// Resolves lazily; if nothing qualifies the id stays 0 and each read recomputes.
			if (m_transformSkillId == 0)
			{
				InitSkillInfo();
			}
			return m_transformSkillId;
		}
		set
		{
			// Only a nonzero, changed id raises TransformInfoChanged and gives the skill to the
			// local player's skill component with a preload.
			if (value != 0 && value != m_transformSkillId)
			{
				m_transformSkillId = value;
				Game.Sig.player.emit_TransformInfoChanged();
				PelnoTra.Scene scene = WorldState.activeScene;
				PelnoTra.LocalPlayer localPlayer = scene != null ? scene.GetLocalPlayer() : null;
				PelnoTra.SkillComponent skillComponent = localPlayer != null ? localPlayer.GetSkillCompent() : null;
				if (skillComponent != null)
				{
					skillComponent.AddTransformSkill((uint)value);
					Game.Sig.skill.emit_PreLoadSkill((uint)value);
				}
			}
		}
	}
}
