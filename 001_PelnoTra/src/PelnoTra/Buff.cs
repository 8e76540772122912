/*
 * Holds one client-side buff built from a server BuffInfo and its config rows, and drives its
 * visuals. The constructor copies the ids and derives the show time, duration and effect settings.
 * BuffCache then calls OnBegin, UpdateBuff and OnEnd, and subclasses override these to add state
 * changes. OnBegin and OnEnd pair up the slot VFX, the LogicScale prop and the add and delete buff
 * signals. The owner is reached through OwnerCache, so the cache must be assigned before any of
 * these calls.
 */
using Common;
using UnityEngine;
using PelroTo;
using Slot = PelroTo.SlotTool.Slot;

namespace PelnoTra
{
    public class Buff
    {
        public ulong m_uid;
        public int m_id;
        public uint m_skillID;
        public uint m_serial;
        public uint m_layerCount;
        /// <summary>
        /// Set by OnBegin; BuffCache.TriggerBuff only starts buffs where this is still false.
        /// </summary>
        public bool m_isBegined;
        public uint m_level;
        public BuffShowTime m_showTime;
        public float[] m_param = new float[4];
        public float m_during;
        public float m_startTime;
        /// <summary>
        /// Elapsed milliseconds, set only when the server reports a remaining time.
        /// </summary>
        public uint m_runTime;
        public bool m_isRemoveDeadth;
        public BuffEffectType m_type;
        public int m_icon;
        public bool m_durationDisplay;
        public float m_scale;
        public string m_sfx;
        public Slot m_slot;

        public uint m_vfxId;
        /// <summary>
        /// Nonzero while an async VFX load is pending; the load callback compares against it to
        /// drop stale completions.
        /// </summary>
        private uint m_vfxAsyncGUID;

        public BuffCache OwnerCache;
        public Character Owner
        {
            get
            {
                return OwnerCache.Owner;
            }
        }
        /// <summary>
        /// If no Buff config row exists, every config-derived field keeps its default and m_during
        /// stays 0.
        /// </summary>
        protected Buff(BuffInfo aBuff)
        {
            m_id = aBuff.m_id;
            m_uid = aBuff.m_uid;
            m_skillID = aBuff.m_skillID;
            m_serial = aBuff.m_serial;
            m_level = aBuff.m_level;
            m_layerCount = 1;
            m_vfxAsyncGUID = 0;

            Database.Buff data = Database.Buff.Get(m_id);
            if (null != data)
            {
                //播放时机
                m_showTime = BuffShowTime.OnCreate;
                // A skill whose missile SFX array has more than one entry holds the buff back
                // until the skill hits, and BuffCache.TriggerBuff starts it then.
                Database.Skill skillConfigData = Database.Skill.Get((int)aBuff.m_skillID);
                if (null != skillConfigData && skillConfigData.SkillMissileSfx.Length > 1)
                {
                    m_showTime = BuffShowTime.OnSkillHit;
                }

                //获取buff持续时间
                Database.Buff buffData = Database.Buff.Get(aBuff.m_id);
                // Needs at least two entries, and only entries 0 and 1 are read. Durations
                // are in milliseconds, and the value grows per level above 1.
                if (null != buffData && null != buffData.BuffDuration && buffData.BuffDuration.GetArrayCount() > 1)
                {
                    double initDuring = buffData.BuffDuration.GetNumber(0);
                    double growDuring = buffData.BuffDuration.GetNumber(1);
                    // Example: entries [5000, 1000] at level 3 give 5000 + 1000 * 2 = 7000 ms.
                    initDuring += growDuring * (aBuff.m_level - 1);

                    if (aBuff.m_remainTime > 0)
                    {
                        // With 7000 ms in total and 3000 ms remaining, m_runTime becomes 4000 ms
                        // already elapsed.
                        m_runTime = (uint)initDuring - aBuff.m_remainTime;
                    }

                    // Converted to seconds, so 7000 ms becomes 7.0.
                    m_during = (float)(initDuring / 1000.0);
                }
                m_startTime = Time.time;

                //去除方式
                m_isRemoveDeadth = data.BuffDeathdel == 1 ? true : false;

                //效果类型
                m_type = (BuffEffectType)data.BuffEffect;
                m_param[0] = data.BuffParam1;
                m_param[1] = data.BuffParam2;
                m_param[2] = data.BuffParam3;
                m_param[3] = data.BuffParam4;

                m_durationDisplay = data.DurationDisplay == 1 ? true : false;

                m_icon = data.BuffICON;

                m_scale = data.SfxScal;

                //特效
                m_vfxId = 0;
                m_sfx = data.BuffSfx;
                m_slot = (Slot)data.BuffSfxSlots;
            }
        }

        public virtual void OnBegin()
        {
            m_isBegined = true;
            HandlePlayEffect(true);
            HandleScale(true);

            // The signal carries m_during in seconds together with the icon and the display flag.
            Game.Sig.skill.emit_AddBuff(Owner, m_uid, m_icon, m_during, m_durationDisplay);
        }

        /// <summary>
        /// isNormalOver is not used in this base implementation.
        /// </summary>
        public virtual void OnEnd(bool isNormalOver)
        {
            HandlePlayEffect(false);
            HandleScale(false);

            Game.Sig.skill.emit_DeleteBuff(Owner, m_uid);
        }

        public virtual void OnTick(float dt)
        {
        }

        public void UpdateBuff()
        {
            Game.Sig.skill.emit_UpdateBuff(Owner, m_uid, m_icon, m_during, m_durationDisplay);
            // A zero id means no effect is playing, so the effect is started again; a nonzero id
            // is left alone so no second copy is played.
            if (m_vfxId == 0)
            {
                HandlePlayEffect(true);
            }
        }

        public void HandelCycleData(BuffHurtData aInfo)
        {
            Owner.OnHandleBuffResult(aInfo);
        }

        protected void HandleScale(bool aIsAdd)
        {
            if(aIsAdd)
            {
                // A scale of exactly 1 means no change, so the prop is left untouched.
                if (m_scale != 1)
                {
                    Owner.props.SetBaseProp(RolebaseAttribute.LogicScale, m_scale);
                }
            }
            else
            {
                if (m_scale != 1)
                {
                    // Removal resets LogicScale to 1, not to any value that was set before this
                    // buff began.
                    Owner.props.SetBaseProp(RolebaseAttribute.LogicScale, 1);
                }
            }
        }

        public void HandlePlayEffect(bool aIsAdd)
        {
            if(aIsAdd)
            {
                // An empty SFX name or the literal "0" marks a buff without an effect.
                if(string.IsNullOrEmpty(m_sfx) || m_sfx=="0")
                {
                    m_vfxId = 0;
                    return;
                }
                //这里用try catch 是因为 有些特效如mount_guard没有.唯一判断方式是在PlayEntitySlotVFX并获得一个null的返回
                //有的只是为了获得m_vfxId.有的则需要在没找到VFX的时候处理逻辑(异步加载)
                try
                {
                    {
                        string vfxFullPath;
                        var playerEntity = Owner as Player;
                        //坐骑槽的特效只有坐骑上有意义
                        if (m_slot == Slot.Origin &&
                            (playerEntity != null && playerEntity.mounted == true))
                        {
                            return;
                        }
                        if (m_slot == Slot.LeftWeapon
                            || m_slot == Slot.RightWeapon
                            || m_slot == Slot.Slot_1
                            || m_slot == Slot.Slot_2)
                        {
                            // Weapon-side slots are skipped for a player whose awakenId is above
                            // 0, and for any owner that lacks that slot's transform.
                            if (playerEntity != null && playerEntity.awakenId > 0)
                            {
                                return;
                            }
                            var tfSlot = SlotTool.FindSlotTransform(Owner.transform, m_slot);
                            if (tfSlot == null)
                            {
                                return;
                            }
                        }

                        ModelLODLevel vfxLodLevel;
                        // The GUID is cleared before a new request so that a callback from an
                        // earlier pending load no longer matches and does nothing.
                        m_vfxAsyncGUID = 0;
                        // When the entity can use the VFX now, it plays at once and m_vfxId is
                        // written; otherwise a load is started unless the LOD level is Hide.
                        if (PelroTo.VFX.VFXHelper.IsEntityReadyToUseVFX(Owner, m_sfx, out vfxFullPath, out vfxLodLevel))
                        {
                            PelroTo.VFX.VFXHelper.PlayEntitySlotVFX(Owner, m_sfx, m_slot, out m_vfxId, true, null, 1, m_scale);
                        }
                        else if (vfxLodLevel != ModelLODLevel.Hide)
                        {
                            //异步加载
                            uint asyncGUID = 0;
                            asyncGUID = VFXManager.Instance.AsyncRequireLoad<VFXffect>(
                                vfxFullPath,
                                (vfx) =>
                                {
                                    //根据asyncGUID找不到，说明是旧的，取消
                                    if (vfx != null)
                                    {
                                        // The instance handed back is finished at once; the effect
                                        // on the slot is then played through PlayEntitySlotVFX.
                                        vfx.Finish(true);
                                    }

                                    if (m_vfxAsyncGUID == asyncGUID)
                                    {
                                        PelroTo.VFX.VFXHelper.PlayEntitySlotVFX(Owner, m_sfx, m_slot, out m_vfxId, true, null, 1, m_scale);
                                    }
                                }
                                , false, AssetLoadOption.LoadPrefabOnly);
                            m_vfxAsyncGUID = asyncGUID;
                        }
                    }
                }
                catch (System.Exception)
                {
                    // Any exception from the lookup or playback is logged with the SFX path, and
                    // the buff stays in place.
                    ULogFile.sharedInstance.LogError("Buff VFX resource path: " + m_sfx + " is error!");
                }
            }
            else
            {
                //取消可能异步加载中的特效
                if (m_vfxAsyncGUID != 0)
                {
                    PelroTo.AssetsLoader.CancelAsyncLoading(ref m_vfxAsyncGUID);
                    // Resetting the GUID also makes a late callback fail its GUID check, so that
                    // callback starts no effect.
                    m_vfxAsyncGUID = 0;
                }

                if (m_vfxId > 0 && null != Owner && null != Owner.vfxPlayer)
                {
                    // m_vfxId is cleared only when Stop reports success, so a failed stop keeps
                    // the id.
                    if (Owner.vfxPlayer.Stop(m_vfxId) == true)
                    {
                        m_vfxId = 0;
                    }
                }
            }
        }
    }
}
