/*
 * Keeps one record per weapon id, filled and changed only by the three server messages whose
 * handlers are registered in Initialize and released in Uninitialize. The init message writes a
 * record for each listed weapon. The two level-up results change the stored level, refresh the
 * open WeaponImprovePanel through its static UpdateWeaponInfo, and play an effect and sound.
 * AddSkill pushes the skill of weapon id 1 into the persistent skill status and opens its skill
 * slot. GetWeaponInfoById creates missing records on demand, so callers always get a non-null
 * record.
 */
using Database;
using PelnoTra;
using Network;
using Network.Messages;
using System.Collections.Generic;
using UnityEngine;
using PelroTo;

public class WeaponImproveManager : Singleton<WeaponImproveManager>
{
    /// <summary>
    /// Per-weapon state; weaponLv 0 means not activated.
    /// </summary>
    public class WeaponInfo
    {
        public int id;
        public int skillLv;
        public int weaponLv;
        private uint m_skillId;

        public uint skillId
        {
            get
            {
                // The skill id is resolved from the level current at the first read that finds a
                // table row, and is then kept; while no row is found it stays 0 and the lookup
                // runs again on each read.
                if (m_skillId == 0)
                {
                    var info = ShenQi.GetByIdAndLevel(id, weaponLv);
                    if (info != null)
                        m_skillId = (uint)info.SkillId;
                }
                return m_skillId;
            }
        }
    }

    /// <summary>
    /// Keyed by weapon id; entries come from the init message or are created blank by
    /// GetWeaponInfoById.
    /// </summary>
    public Dictionary<int, WeaponInfo> m_weaponInfo = new Dictionary<int, WeaponInfo>();
    /// <summary>
    /// The only weapon whose skill AddSkill registers and that GetActiveSkill returns.
    /// </summary>
    const int weaponId = 1;

    public static int weaponCount = 6;
    /// <summary>
    /// Earliest Time.time at which the weapon level-up effect may play again.
    /// </summary>
    float vfxTime = 0;

    private NetMessageReg m_msgReg;
    public override void Initialize()
    {
        m_msgReg = new NetMessageReg(
            NetMessageReg.Bind<GS2U_InitGodWeapon>(OnNetMessage),
            NetMessageReg.Bind<GS2U_LevelUpGodWeaponResult>(OnNetMessage),
            NetMessageReg.Bind<GS2U_LevelUpGodWeaponSkillResult>(OnNetMessage));
    }

    public override void Uninitialize()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
        UninitializeData();
    }

    public void UninitializeData()
    {
        m_weaponInfo.Clear();
    }

    #region OnNetMessage
    /// <summary>
    /// Each listed weapon's record is replaced by a new object; weapons not listed keep their
    /// existing records.
    /// </summary>
    void OnNetMessage(GS2U_InitGodWeapon msg)
    {
        if (msg != null && msg.m_infos != null)
        {
            var infos = msg.m_infos;
            for (int i = 0; i < infos.Count; ++i)
            {
                var wInfo = new WeaponInfo();
                wInfo.id = infos[i].m_weaponID;
                wInfo.skillLv = infos[i].m_skillLevel;
                wInfo.weaponLv = infos[i].m_weaponLevel;
                m_weaponInfo[wInfo.id] = wInfo;

                AddSkill(wInfo);
            }
        }
    }

    /// <summary>
    /// A level of 1 or below takes the else branch, whose effect is not throttled.
    /// </summary>
    void OnNetMessage(GS2U_LevelUpGodWeaponResult msg)
    {
        if (msg != null)
        {
            var info = GetWeaponInfoById(msg.m_weaponID);
            info.weaponLv = msg.m_weaponLevel;
            WeaponImprovePanel.UpdateWeaponInfo(info);
            if (msg.m_weaponLevel > 1)
            {
                // Example: a result at t=10 plays the effect and sets vfxTime to 11.5; a second
                // result at t=11 skips the effect but still plays the sound.
                if (vfxTime < Time.time)
                {
                    vfxTime = Time.time + 1.5f;
                    VFXManager.Instance.PlayAt("ui/g_23", new Vector3(0, 0, 0), LayerUtils.UITop, null, 1f, false, true);
                }
                EventSound.play(EventSound.TEvent.PhaseFinish);
            }
            else
            {
                VFXManager.Instance.PlayAt("ui/g_24", new Vector3(0, 0, 0), LayerUtils.UITop, null, 1f, false, true);
                EventSound.play(EventSound.TEvent.PhaseFinish);
            }
        }
    }

    void OnNetMessage(GS2U_LevelUpGodWeaponSkillResult msg)
    {
        if (msg != null)
        {
            // Skill is re-registered with isNew true so the skill status marks it as newly set.
            var info = GetWeaponInfoById(msg.m_weaponID);
            info.skillLv = msg.m_skillLevel;
            AddSkill(info, true);
            WeaponImprovePanel.UpdateWeaponInfo(info);
            if (msg.m_skillLevel > 1)
            {                
                VFXManager.Instance.PlayAt("ui/g_23", new Vector3(0, 0, 0), LayerUtils.UITop, null, 1f, false, true);
                EventSound.play(EventSound.TEvent.PhaseFinish);
            }
        }
    }

    /// <summary>
    /// Reading info.skillId here may trigger its table lookup; the slot is opened even when the
    /// persistent skill status is null.
    /// </summary>
    void AddSkill(WeaponInfo info, bool isNew = false)
    {
        if (info.skillId != 0 && info.id == weaponId && info.skillLv > 0)
        {
            var skillStatus = LPersistentData.skillStatus;
            if (skillStatus != null)
            {
                skillStatus.SetSkillInfo(info.skillId, isNew);
                Game.Sig.skill.emit_PreLoadSkill(info.skillId);
            }
            Game.Sig.skill.emit_OpenSkillSlot(SkillTypeMark.GodWeapon, 0, HUD.HUDHelper.GetLP());
        }
    }
    #endregion

    public WeaponInfo GetActiveSkill()
    {
        return GetWeaponInfoById(weaponId);
    }    

    /// <summary>
    /// Missing ids get a blank record with both levels 0, which the panel treats as not activated.
    /// </summary>
    public WeaponInfo GetWeaponInfoById(int id)
    {       
        WeaponInfo info = null;
        if (!m_weaponInfo.TryGetValue(id, out info))
        {
            info = new WeaponInfo();
            info.id = id;
            m_weaponInfo[id] = info;
        }
        return info;
    }

    /// <summary>
    /// Returns null when data is null or the career is not one of the five handled cases.
    /// </summary>
    public static TProperty[] GetAttributeByCareer(ShenQi data, Career career)
    {
        TProperty[] attribute = null;
        if (data != null)
        {
            switch (career)
            {
                case Career.Knight:
                    attribute = data.PaladinAttribute;
                    break;
                case Career.Magician:
                    attribute = data.WizardAttribute;
                    break;
                case Career.Bravo:
                    attribute = data.AssassinAttribute;
                    break;
                case Career.SoulReaper:
                    attribute = data.SoulReaperAttribute;
                    break;
                case Career.Mechanic:
                    attribute = data.MechanicAttribute;
                    break;
            }
        }
        return attribute;
    }
}
