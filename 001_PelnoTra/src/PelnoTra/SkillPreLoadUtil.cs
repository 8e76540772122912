/*
 * Keeps the local player's skill effects and sounds loaded as the player's skill set changes.
 * AddGameMsg subscribes handlers to the skill signals, and DelGameMsg removes the same handlers,
 * so the two must be called in pairs. Each handler checks the character code against
 * LPersistentData.playerCode. It then looks up skill prototypes through SkillManager and fills a
 * shared static list with their VFX paths or sound names. Loading preloads the prefabs in
 * VFXManager and prepares the sounds. Unloading sets the pool cull-despawn flag on those prefabs
 * and clears the sounds' immortal flag.
 */
using System.Collections.Generic;
using PelroTo;
using UnityEngine;
namespace PelnoTra
{
    public class SkillPreLoadUtil
    {
        public void AddGameMsg()
        {
            // Each call adds the handlers again, so calling it twice without DelGameMsg makes
            // every signal fire its handler twice. ChangeSkill is bound to three signals.
            Game.Sig.skill.slot_SkillInfoList += InitGenergleSkill;
            Game.Sig.skill.slot_InitInitiativeSkillSlotInfo += InitActiveSkill;
            Game.Sig.skill.slot_InitPassiveSkillSlotInfo += InitPassiveSkill;
            Game.Sig.skill.slot_ChangeTransformSkillSlotInfo += ChangeSkill;
            Game.Sig.skill.slot_ChangeSPakillSlotInfo += ChangeSkill;
            Game.Sig.skill.slot_ChangeSInkillSlotInfo += ChangeSkill;
            Game.Sig.skill.slot_PreLoadSkill += PreLoadSkill;
            Game.Sig.MountAndPet.slot_OnUpdateSkill += OnUpdatePetSkill;
        }

        public void DelGameMsg()
        {
            Game.Sig.skill.slot_SkillInfoList -= InitGenergleSkill;
            Game.Sig.skill.slot_InitInitiativeSkillSlotInfo -= InitActiveSkill;
            Game.Sig.skill.slot_InitPassiveSkillSlotInfo -= InitPassiveSkill;
            Game.Sig.skill.slot_ChangeTransformSkillSlotInfo -= ChangeSkill;
            Game.Sig.skill.slot_ChangeSPakillSlotInfo -= ChangeSkill;
            Game.Sig.skill.slot_ChangeSInkillSlotInfo -= ChangeSkill;
            Game.Sig.skill.slot_PreLoadSkill -= PreLoadSkill;
            Game.Sig.MountAndPet.slot_OnUpdateSkill -= OnUpdatePetSkill;
        }


        /// <summary>
        /// 初始化通用技能
        /// </summary>
        /// <param name="owner"></param>
        void InitGenergleSkill(Character owner)
        {
            // Only the local player's general skills are handled; signals about other characters
            // are ignored.
            if (null != owner
                && owner.code == LPersistentData.playerCode)
            {
                // The ring UI asset is requested asynchronously with no callback, so nothing waits
                // for it to finish loading.
                PreLoadSkillRing();
                SkillComponent skillStatus = LPersistentData.skillStatus;
                if (skillStatus != null)
                {
                    if (skillStatus.generalSkill1 != null)
                    {
                        PreLoadSkill(skillStatus.generalSkill1.m_id);
                    }
                    if (skillStatus.generalSkill2 != null)
                    {
                        PreLoadSkill(skillStatus.generalSkill2.m_id);
                    }
                }
            }
        }


        //闭合时长轴的UI只有设置系统才会用到 会影响主线战斗的UI
        //而且战斗太多情况下动态加载预期会很卡 改成进游戏预加载
        const string hangUpSlotPrefabPath = "UI/Skin/SkillRing";
        private void PreLoadSkillRing()
        {
            ResourcesManager.sharedInstance.AsyncLoadUIAsset(hangUpSlotPrefabPath, null);
        }

        /// <summary>
        /// 预加载技能
        /// </summary>
        /// <param name="skillId"></param>
        void PreLoadSkill(uint skillId)
        {
            // The same prototype feeds both the VFX and the sound preloading.
            SkillProtoClient skillP = Singleton<SkillManager>.Instance.GetSkillProto(skillId);
            PreLoadVFX(skillP);
            PreLoadSound(skillP);
        }

        void UnPreLoadSkill(uint skillId)
        {
            // This mirrors PreLoadSkill and releases the same set of VFX paths and sound names.
            SkillProtoClient skillP = Singleton<SkillManager>.Instance.GetSkillProto(skillId);
            UnPreLoadVFX(skillP);
            UnPreLoadSound(skillP);
        }
        /// <summary>
        /// 初始化主动技能
        /// </summary>
        void InitActiveSkill(ulong code)
        {
            InitSkill(code, true);
        }

        /// <summary>
        /// 初始化被动技能
        /// </summary>
        void InitPassiveSkill(ulong code)
        {
            InitSkill(code, false);
        }


        /// <summary>
        /// 初始化技能
        /// </summary>
        void InitSkill(ulong code, bool isActive)
        {
            // Other characters' slot signals are ignored, and nothing happens while skillStatus is
            // null.
            if (code == LPersistentData.playerCode)
            {
                SkillComponent skillStatus = LPersistentData.skillStatus;
                if (skillStatus != null)
                {
                    if (isActive)
                    {
                        InitSkillTable(skillStatus.initiative);

                    }
                    else
                    {
                        InitSkillTable(skillStatus.passive);

                    }
                }
            }
        }

        /// <summary>
        /// 初始化技能列表
        /// </summary>
        void InitSkillTable(Common.DataTable tabel)
        {
            // Entries that fail to read as SkillSlotInfo are skipped rather than stopping the
            // loop.
            for (int i = 0; i < tabel.GetArrayCount(); ++i)
            {
                Network.Messages.SkillSlotInfo skillInfo;
                if (tabel.TryGet<Network.Messages.SkillSlotInfo>
                    (i, out skillInfo))
                {
                    PreLoadSkill(skillInfo.m_skillID);
                }
            }
        }


        /// <summary>
        /// 改变技能
        /// </summary>
        void ChangeSkill(ulong code, uint index, uint mark, uint oldIndex, uint oldID, uint skillID)
        {
            // With mark 0 the slot is replaced: oldID 12 and skillID 34 preload 34 and unload 12.
            // With mark 1, skillID is unloaded. Any other mark leaves both IDs at 0, so nothing is
            // done.
            if (code == LPersistentData.playerCode)
            {
                //新加的技能ID
                uint addSkillId = 0;
                //要去除的技能ID
                uint deleteSkillId = 0;
                //等于0新技能
                if (mark == 0)
                {
                    addSkillId = skillID;
                    deleteSkillId = oldID;
                }
                else if (mark == 1)
                {
                    //等于1移除
                    deleteSkillId = skillID;
                }
                LoadAddSkill(addSkillId);
                UnLoadOldSkill(deleteSkillId);
            }
        }

        /// <summary>
        /// 加载技能
        /// </summary>
        void LoadAddSkill(uint addSkillId)
        {
            // Zero means no skill, as with a removal or an empty old slot.
            if (addSkillId != 0)
            {
                PreLoadSkill(addSkillId);
            }
        }

        /// <summary>
        /// 卸载技能
        /// </summary>
        void UnLoadOldSkill(uint deleteSkillId)
        {
            if (deleteSkillId != 0)
            {
                UnPreLoadSkill(deleteSkillId);
            }
        }
        

        void PreLoadVFX(SkillProtoClient skillP)
        {
            // strList is static and shared by all instances, so it is cleared before every fill to
            // drop the previous skill's entries.
            strList.Clear();
            Singleton<SkillManager>.Instance.GetSkillVFXPath(skillP, strList, false);
            LoadVFX(strList);
        }

        void LoadVFX(List<string> strList)
        {
            if (null != strList)
            {
                for (int i = 0; i < strList.Count; i++)
                {
                    string fxName = strList[i];
                    if (false == string.IsNullOrEmpty(fxName))
                    {
                        // The same SetPoolCullDespawnFlag method that UnLoadVFX calls directly is
                        // passed here as an argument.
                        Singleton<VFXManager>.Instance.PreloadPrefab(fxName, true, true,
                        ModelPathMan.SetPoolCullDespawnFlag, false);
                    }
                }
            }
        }
        void PreLoadSound(SkillProtoClient skillP)
        {
            strList.Clear();
            // It fills the shared list with the skill's sound names, which LoadSound then walks.
            Singleton<SkillManager>.Instance.GetSkillSoundName(skillP, strList);
            LoadSound(strList);
        }

        void UnPreLoadSound(SkillProtoClient skillP)
        {
            strList.Clear();
            Singleton<SkillManager>.Instance.GetSkillSoundName(skillP, strList);
            UnLoadSound(strList);
        }

        void UnPreLoadVFX(SkillProtoClient skillP)
        {
            strList.Clear();
            Singleton<SkillManager>.Instance.GetSkillVFXPath(skillP, strList, false);
            UnLoadVFX(strList);
        }

        void UnLoadSound(List<string> strList)
        {
            if (null != strList)
            {
                for (int i = 0; i < strList.Count; i++)
                {
                    string name = strList[i];
                    if (false == string.IsNullOrEmpty(name))
                    {
                        // Unloading does not remove the sound; it only clears its immortal flag.
                        UniSoundSystem.sharedInstance.SetSoundFXImmortal(name, false);
                    }
                }
            }
        }
        void UnLoadVFX(List<string> strList)
        {
            if (null != strList)
            {
                for (int i = 0; i < strList.Count; i++)
                {
                    string fxName = strList[i];
                    if (false == string.IsNullOrEmpty(fxName))
                    {
                        // The path goes through VFXManager.FixPath before the flag is set on the
                        // VFX pool entry.
                        ModelPathMan.SetPoolCullDespawnFlag(Singleton<VFXManager>.Instance.pool,
                                        VFXManager.FixPath(fxName, true), true);
                    }
                }
            }
        }
        void LoadSound(List<string> strList)
        {
            if (null != strList)
            {
                for (int i = 0; i < strList.Count; i++)
                {
                    string name = strList[i];
                    if (false == string.IsNullOrEmpty(name))
                    {
                        // Null and empty names are skipped, as in the other loaders.
                        UniSoundSystem.sharedInstance.PrepareSoundFX(name, true);
                    }
                }
            }


        }
        void OnUpdatePetSkill(ushort petId, ushort skillId, bool isAdd)
        {
        }

        /// <summary>
        /// One list is reused by every instance and every skill to avoid allocating per lookup, so
        /// only one fill-and-walk may be in progress at a time.
        /// </summary>
        private static List<string> strList = new List<string>();

    }
}
