/*
 * Implements the shared client-side behaviour of a game character on top of Entity. A static table
 * decides which action-state transitions the entity FSM may take, selection stores a target by
 * entity code, and owned pets and carriers are kept in lists. Skill, buff and per-frame network
 * message caches are ticked by Update. Death needs two server messages, a lethal hit or buff
 * result and a death notice; they are paired through scene caches keyed by code and life index,
 * and whichever arrives second calls OnDeadResponse. Moves and scripted commands become 2D
 * XZ-plane paths from SearchPath, queued as ActionCmds and turned into CtrCmds by
 * ActionCmd_Translate.
 */
using System;
using System.Collections.Generic;

using JsonFx.Json;
using UnityEngine;
using PelroTo;
using Locale;
using Common;
using Network.Messages;

namespace PelnoTra
{
    public class Character : Entity
    {
        /// <summary>
        /// Record of how this character died, filled by OnHandleForceDead and OnHandleDeadMessage
        /// and stored through deadDetail; m_lifeIndex ties it to the life it belongs to.
        /// </summary>
        public class DeadInfo
        {
            /// <summary>
            /// Empty until a death message copies the killer's name in.
            /// </summary>
            public string m_killerName = string.Empty;
            public ulong m_deadActorCode;
            public ulong m_killerCode;
            public uint m_killerSkillID;
            public int m_lifeIndex;
            public bool m_isSleep;
        }

        /// <summary>
        /// Square boolean matrix indexed [from, to] by EntityState value, built once and shared by
        /// every character through s_TransTable. QueryTransAble reads it, and a true entry lets the
        /// entity FSM move from the row state to the column state. Its size of 26 bounds every
        /// state value that may be used as an index.
        /// </summary>
        private class TransitionTable
        {
            public bool[,] m_stateTransTable = new bool[26, 26];

            public TransitionTable()
            {
                // Opens every transition out of _Begin, the default state given to the FSM in
                // SetupFSM, so a freshly set up character can enter any state first; it also marks
                // Dead as reachable from every row.
                for (int j = 0; j < 26; j++)
                {
                    m_stateTransTable[(int)EntityState._Begin, j] = true;
                    m_stateTransTable[j, (int)EntityState.Dead] = true;
                }

                // Clears every row after _Begin, including the Dead column the loop above just
                // set. For those rows only the explicit entries below count, while rows up to
                // _Begin keep what the first loop wrote.
                for (int i = (int)EntityState._Begin + 1; i < 26; i++)
                {
                    for (int j = 0; j < 26; j++)
                    {
                        m_stateTransTable[i, j] = false;
                    }
                }

                // Idle may go to Move, BeAttacked, Dead, Sleep, itself and a wide set of numbered
                // states. The numbers are EntityState values without a named member in this file,
                // so check the enum before editing any row or column.
                m_stateTransTable[(int)EntityState.Idle, (int)EntityState.Move] = true;
                m_stateTransTable[(int)EntityState.Idle, 18] = true;
                m_stateTransTable[(int)EntityState.Idle, (int)EntityState.Idle] = true;
                m_stateTransTable[(int)EntityState.Idle, 7] = true;
                m_stateTransTable[(int)EntityState.Idle, 8] = true;
                m_stateTransTable[(int)EntityState.Idle, (int)EntityState.BeAttacked] = true;
                m_stateTransTable[(int)EntityState.Idle, 16] = true;
                m_stateTransTable[(int)EntityState.Idle, 12] = true;
                m_stateTransTable[(int)EntityState.Idle, 13] = true;
                m_stateTransTable[(int)EntityState.Idle, 14] = true;
                m_stateTransTable[(int)EntityState.Idle, 15] = true;
                m_stateTransTable[(int)EntityState.Idle, 6] = true;
                m_stateTransTable[(int)EntityState.Idle, 19] = true;
                m_stateTransTable[(int)EntityState.Idle, (int)EntityState.Dead] = true;
                m_stateTransTable[(int)EntityState.Idle, 17] = true;
                m_stateTransTable[(int)EntityState.Idle, (int)EntityState.Sleep] = true;
                m_stateTransTable[(int)EntityState.Idle, 21] = true;
                m_stateTransTable[(int)EntityState.Idle, 22] = true;
                m_stateTransTable[(int)EntityState.Idle, 23] = true;
                m_stateTransTable[(int)EntityState.Idle, 24] = true;
                m_stateTransTable[(int)EntityState.Idle, 25] = true;

                // Row 3 is set like Idle's row except that 17, 22, 23 and 24 are not added here,
                // and 3 does not lead back to itself.
                m_stateTransTable[3, (int)EntityState.Move] = true;
                m_stateTransTable[3, 18] = true;
                m_stateTransTable[3, (int)EntityState.Idle] = true;
                m_stateTransTable[3, 7] = true;
                m_stateTransTable[3, 8] = true;
                m_stateTransTable[3, (int)EntityState.BeAttacked] = true;
                m_stateTransTable[3, 16] = true;
                m_stateTransTable[3, 12] = true;
                m_stateTransTable[3, 13] = true;
                m_stateTransTable[3, 14] = true;
                m_stateTransTable[3, 15] = true;
                m_stateTransTable[3, 19] = true;
                m_stateTransTable[3, 6] = true;
                m_stateTransTable[3, (int)EntityState.Dead] = true;
                m_stateTransTable[3, (int)EntityState.Sleep] = true;
                m_stateTransTable[3, 21] = true;
                m_stateTransTable[3, 25] = true;

                // Row 17 reaches 3 and 11, which Idle's row does not add, and leaves out 6, 7, 8,
                // 16, 17, 22, 23 and 24.
                m_stateTransTable[17, (int)EntityState.Dead] = true;
                m_stateTransTable[17, 18] = true;
                m_stateTransTable[17, (int)EntityState.Idle] = true;
                m_stateTransTable[17, (int)EntityState.Move] = true;
                m_stateTransTable[17, 3] = true;
                m_stateTransTable[17, (int)EntityState.BeAttacked] = true;
                m_stateTransTable[17, 11] = true;
                m_stateTransTable[17, 12] = true;
                m_stateTransTable[17, 14] = true;
                m_stateTransTable[17, 15] = true;
                m_stateTransTable[17, 19] = true;
                m_stateTransTable[17, 13] = true;
                m_stateTransTable[17, (int)EntityState.Sleep] = true;
                m_stateTransTable[17, 21] = true;
                m_stateTransTable[17, 25] = true;

                // Move can chain into itself and into 3. BeAttacked, 12, 16, 17 and 22 to 25 are
                // not set from it.
                m_stateTransTable[(int)EntityState.Move, (int)EntityState.Idle] = true;
                m_stateTransTable[(int)EntityState.Move, (int)EntityState.Move] = true;
                m_stateTransTable[(int)EntityState.Move, 18] = true;
                m_stateTransTable[(int)EntityState.Move, 7] = true;
                m_stateTransTable[(int)EntityState.Move, 8] = true;
                m_stateTransTable[(int)EntityState.Move, 13] = true;
                m_stateTransTable[(int)EntityState.Move, 14] = true;
                m_stateTransTable[(int)EntityState.Move, 15] = true;
                m_stateTransTable[(int)EntityState.Move, 19] = true;
                m_stateTransTable[(int)EntityState.Move, 3] = true;
                m_stateTransTable[(int)EntityState.Move, 6] = true;
                m_stateTransTable[(int)EntityState.Move, (int)EntityState.Dead] = true;
                m_stateTransTable[(int)EntityState.Move, (int)EntityState.Sleep] = true;
                m_stateTransTable[(int)EntityState.Move, 21] = true;

                // Row 23 only reaches Idle, 13, 24 and itself. No Dead or Sleep entry is added
                // here, so after the clearing loop the table refuses those from 23.
                m_stateTransTable[23, (int)EntityState.Idle] = true;
                m_stateTransTable[23, 13] = true;
                m_stateTransTable[23, 24] = true;
                m_stateTransTable[23, 23] = true;

                // From 7 only 8, Idle, Dead, Sleep and 21 are allowed.
                m_stateTransTable[7, 8] = true;
                m_stateTransTable[7, (int)EntityState.Idle] = true;
                m_stateTransTable[7, (int)EntityState.Dead] = true;
                m_stateTransTable[7, (int)EntityState.Sleep] = true;
                m_stateTransTable[7, 21] = true;

                // State 8 may repeat itself and is the only row here that leads to 9.
                m_stateTransTable[8, (int)EntityState.Idle] = true;
                m_stateTransTable[8, 9] = true;
                m_stateTransTable[8, 8] = true;
                m_stateTransTable[8, (int)EntityState.Dead] = true;
                m_stateTransTable[8, (int)EntityState.Sleep] = true;
                m_stateTransTable[8, 21] = true;

                // BeAttacked has no entry for Idle or for itself. OnBeAttackedResponse asks for
                // BeAttacked on every hit, so a further hit while already in BeAttacked finds no
                // entry in this row. From here the character leaves through Move, Dead, Sleep or a
                // numbered state; 10 is reachable only from this row.
                m_stateTransTable[(int)EntityState.BeAttacked, (int)EntityState.Move] = true;
                m_stateTransTable[(int)EntityState.BeAttacked, 18] = true;
                m_stateTransTable[(int)EntityState.BeAttacked, (int)EntityState.Dead] = true;
                m_stateTransTable[(int)EntityState.BeAttacked, 6] = true;
                m_stateTransTable[(int)EntityState.BeAttacked, 10] = true;
                m_stateTransTable[(int)EntityState.BeAttacked, 16] = true;
                m_stateTransTable[(int)EntityState.BeAttacked, 12] = true;
                m_stateTransTable[(int)EntityState.BeAttacked, 13] = true;
                m_stateTransTable[(int)EntityState.BeAttacked, 14] = true;
                m_stateTransTable[(int)EntityState.BeAttacked, 15] = true;
                m_stateTransTable[(int)EntityState.BeAttacked, 19] = true;
                m_stateTransTable[(int)EntityState.BeAttacked, (int)EntityState.Sleep] = true;

                // Row 25 only cycles among Idle, 23 and 24.
                m_stateTransTable[25, (int)EntityState.Idle] = true;
                m_stateTransTable[25, 23] = true;
                m_stateTransTable[25, 24] = true;

                // State 11 may return to Idle or go to 8, 6, 21, Dead or Sleep.
                m_stateTransTable[11, (int)EntityState.Idle] = true;
                m_stateTransTable[11, 8] = true;
                m_stateTransTable[11, 6] = true;
                m_stateTransTable[11, (int)EntityState.Dead] = true;
                m_stateTransTable[11, (int)EntityState.Sleep] = true;
                m_stateTransTable[11, (int)EntityState.Sleep] = true;
                m_stateTransTable[11, 21] = true;

                // Row 22 may repeat itself or go to 24 or Idle. Like 23 and 25, it gets no Dead or
                // Sleep entry.
                m_stateTransTable[22, (int)EntityState.Idle] = true;
                m_stateTransTable[22, 24] = true;
                m_stateTransTable[22, 22] = true;

                // Row 18 matches Move's row without Move, 18 and 21.
                m_stateTransTable[18, (int)EntityState.Idle] = true;
                m_stateTransTable[18, 7] = true;
                m_stateTransTable[18, 8] = true;
                m_stateTransTable[18, 13] = true;
                m_stateTransTable[18, 14] = true;
                m_stateTransTable[18, 15] = true;
                m_stateTransTable[18, 19] = true;
                m_stateTransTable[18, 3] = true;
                m_stateTransTable[18, 6] = true;
                m_stateTransTable[18, (int)EntityState.Dead] = true;
                m_stateTransTable[18, (int)EntityState.Sleep] = true;

                // State 12 has the same exits as 11 apart from the order of assignment.
                m_stateTransTable[12, (int)EntityState.Idle] = true;
                m_stateTransTable[12, 8] = true;
                m_stateTransTable[12, 6] = true;
                m_stateTransTable[12, (int)EntityState.Dead] = true;
                m_stateTransTable[12, 21] = true;
                m_stateTransTable[12, (int)EntityState.Sleep] = true;

                // State 14 is one of the few rows besides Idle, 3 and 17 that may enter
                // BeAttacked.
                m_stateTransTable[14, (int)EntityState.Idle] = true;
                m_stateTransTable[14, 13] = true;
                m_stateTransTable[14, 6] = true;
                m_stateTransTable[14, (int)EntityState.Dead] = true;
                m_stateTransTable[14, (int)EntityState.BeAttacked] = true;
                m_stateTransTable[14, 21] = true;
                m_stateTransTable[14, (int)EntityState.Sleep] = true;

                // State 15 may return to Idle or go to 13, 6, 21, Dead or Sleep.
                m_stateTransTable[15, (int)EntityState.Idle] = true;
                m_stateTransTable[15, 13] = true;
                m_stateTransTable[15, 6] = true;
                m_stateTransTable[15, (int)EntityState.Dead] = true;
                m_stateTransTable[15, 21] = true;
                m_stateTransTable[15, (int)EntityState.Sleep] = true;

                // State 19 is like 15 without 21.
                m_stateTransTable[19, (int)EntityState.Idle] = true;
                m_stateTransTable[19, 13] = true;
                m_stateTransTable[19, 6] = true;
                m_stateTransTable[19, (int)EntityState.Dead] = true;
                m_stateTransTable[19, (int)EntityState.Sleep] = true;

                // States 6 and 9 can only end in Dead or Sleep, and 10 may additionally pass to 6.
                m_stateTransTable[6, (int)EntityState.Dead] = true;
                m_stateTransTable[6, (int)EntityState.Sleep] = true;

                m_stateTransTable[10, 6] = true;
                m_stateTransTable[10, (int)EntityState.Dead] = true;
                m_stateTransTable[10, (int)EntityState.Sleep] = true;

                // State 13 may only return to Idle or end in Dead or Sleep.
                m_stateTransTable[13, (int)EntityState.Idle] = true;
                m_stateTransTable[13, (int)EntityState.Dead] = true;
                m_stateTransTable[13, (int)EntityState.Sleep] = true;

                m_stateTransTable[9, (int)EntityState.Dead] = true;
                m_stateTransTable[9, (int)EntityState.Sleep] = true;

                // State 16 leads to 11, 12 or Idle, besides Dead and Sleep.
                m_stateTransTable[16, 11] = true;
                m_stateTransTable[16, 12] = true;
                m_stateTransTable[16, (int)EntityState.Idle] = true;
                m_stateTransTable[16, (int)EntityState.Dead] = true;
                m_stateTransTable[16, (int)EntityState.Sleep] = true;

                // Sleep's only exit in this table is Dead.
                m_stateTransTable[(int)EntityState.Sleep, (int)EntityState.Dead] = true;

                // State 21 can only end in Sleep or Dead.
                m_stateTransTable[21, (int)EntityState.Sleep] = true;
                m_stateTransTable[21, (int)EntityState.Dead] = true;
            }
        }

        /// <summary>
        /// GetMinAttackIntervalTime treats an attack speed below this value as zero.
        /// </summary>
        public const float Unable_AttackInterval = -1f;
        public const float Default_AttackInterval = 1f;

        /// <summary>
        /// Used both as a squared-length threshold in the direction helpers and as a dot-product
        /// threshold in move translation. As a squared length, 0.001 corresponds to about 0.032
        /// units.
        /// </summary>
        public const float Epsilon_Move = 0.001f;

        /// <summary>
        /// Counts the lives of this character. Attack results and death caches are matched against
        /// it, so messages from an earlier life are ignored. Only IncreaseLifeIndex changes it.
        /// </summary>
        protected int m_lifeIndex = 0;
        /// <summary>
        /// Lazily cached cast of the base m_scene; see the scene property.
        /// </summary>
        protected Scene m_sceneEx = null;

        protected RoleSkin m_roleSkin = null;
        protected RolePropertyComponent m_propsEx = null;
        /// <summary>
        /// Unscaled radius; logicBodyRadius multiplies it by logicScale.
        /// </summary>
        protected float m_logicBodyRadius = 1f;

        /// <summary>
        /// The three caches are created with the object and set to null in Uninitialize, and Update
        /// checks each one for null before using it.
        /// </summary>
        protected SkillCache m_skillCache = new SkillCache();
        protected BuffCache m_buffCache = new BuffCache();
        protected NetMsgCache m_netMsgCache = new NetMsgCache();

        protected DeadInfo m_deadDetail = null;

        /// <summary>
        /// Entity code of the selected target, where 0 means none. The validating readers reset it
        /// to 0 once the entity can no longer be found in the scene.
        /// </summary>
        private ulong m_curSelectedTargetId = 0;

        /// <summary>
        /// Pets owned by this character, kept unique by reference or code through InsertOwnPet.
        /// </summary>
        protected List<Pet> m_petList = new List<Pet>();

        #region fsm

        /// <summary>
        /// One transition table for all characters, built once when the class is first used.
        /// </summary>
        private static TransitionTable s_TransTable = new TransitionTable();

        #endregion

        #region PFsm

        /// <summary>
        /// Priority-state compatibility matrix shared by all characters; see PStateTable.
        /// </summary>
        private static PStateTable s_stateTable = new PStateTable();

        #endregion

        public SkillCache skillCache
        {
            get
            {
                return m_skillCache;
            }
        }

        public BuffCache buffCache
        {
            get
            {
                return m_buffCache;
            }
        }

        public NetMsgCache netMsgCache
        {
            get
            {
                return m_netMsgCache;
            }
        }

        /// <summary>
        /// Casts m_scene to Scene once and caches the result. If m_scene is not a Scene the cast
        /// gives null, and the cast is tried again on the next call.
        /// </summary>
        public Scene scene
        {
            get
            {
                if (m_sceneEx == null)
                {
                    m_sceneEx = m_scene as Scene;
                }

                return m_sceneEx;
            }
        }

        /// <summary>
        /// Validates the stored selection against the scene. A code whose entity is gone is reset
        /// to 0 here, so reading this property can change the selection.
        /// </summary>
        public bool hasTarget
        {
            get
            {
                if (m_curSelectedTargetId != 0)
                {
                    Entity t = GetCurSelectedTarget();
                    if (t != null)
                    {
                        return true;
                    }
                }

                m_curSelectedTargetId = 0;
                return false;
            }
        }

        /// <summary>
        /// The cast happens only once m_props exists. After the first successful cast the cached
        /// value is returned even if m_props is later replaced.
        /// </summary>
        public RolePropertyComponent props
        {
            get
            {
                if (m_props != null && m_propsEx == null)
                {
                    m_propsEx = m_props as RolePropertyComponent;
                }

                return m_propsEx;
            }
        }

        /// <summary>
        /// Holds the record set by OnHandleForceDead and OnHandleDeadMessage for the current death.
        /// </summary>
        public DeadInfo deadDetail
        {
            get
            {
                return m_deadDetail;
            }

            set
            {
                if (m_deadDetail == null || value == null)
                {
                    m_deadDetail = value;
                }
                else
                {
                    m_deadDetail = value;
                }
            }
        }

        /// <summary>
        /// The getter casts the base m_skin lazily. The setter writes both fields so the base skin
        /// and this typed view stay in step.
        /// </summary>
        public RoleSkin roleSkin
        {
            get
            {
                if (m_roleSkin == null)
                {
                    m_roleSkin = m_skin as RoleSkin;
                }

                return m_roleSkin;
            }
            set
            {
                m_skin = value;
                m_roleSkin = value;
            }
        }

        public int lifeIndex
        {
            get
            {
                return m_lifeIndex;
            }
        }

        /// <summary>
        /// Stored as the LogicScale base property, which InitializeComponent sets to 1. Setting it
        /// rescales the transform through OnBodyScaleChanged.
        /// </summary>
        public float logicScale
        {
            get
            {
                return props.GetBaseProp<float>(RolebaseAttribute.LogicScale);
            }

            set
            {
                props.SetBaseProp(RolebaseAttribute.LogicScale, value);
                OnBodyScaleChanged();
            }
        }

        /// <summary>
        /// Example: an m_logicBodyRadius of 1 with a logicScale of 1.5 gives 1.5. RunASMCmd uses
        /// this value as the stop radius when moving to a character.
        /// </summary>
        public float logicBodyRadius
        {
            get
            {
                return m_logicBodyRadius * logicScale;
            }
        }

        /// <summary>
        /// Skips the pet when the same object, or another pet with the same code, is already
        /// listed, so through this method each code appears at most once.
        /// </summary>
        public void InsertOwnPet(Pet pet)
        {
            bool bCanInsert = true;
            for (int i = 0; i < m_petList.Count; i++)
            {
                if (m_petList[i] == pet || m_petList[i].code == pet.code)
                {
                    bCanInsert = false;
                    break;
                }
            }
            if (bCanInsert)
            {
                m_petList.Add(pet);
            }
        }

        /// <summary>
        /// Matches by code only and removes the first match, detaching it from this host with
        /// ClearHost before removal. A pet that is not in the list is ignored.
        /// </summary>
        public void RemoveOwnPet(Pet pet)
        {
            for (int i = 0; i < m_petList.Count; i++)
            {
                Pet p = m_petList[i];
                if (p.code == pet.code)
                {
                    p.ClearHost();
                    m_petList[i] = null;
                    m_petList.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Always removes index 0, so the loop ends when the list is empty. Each pet is detached
        /// from its host before it is removed.
        /// </summary>
        public void ClearPets()
        {
            int i = 0;
            while (i < m_petList.Count)
            {
                m_petList[i].ClearHost();
                m_petList[i] = null;
                m_petList.RemoveAt(i);
            }
        }

        /// <summary>
        /// Walks the list backwards so entries can be removed during the scan. Pets whose code is 0
        /// are detached, uninitialized and dropped. The first remaining pet from the end whose
        /// petType is 0 is returned, or null if there is none.
        /// </summary>
        public Pet FindSystemPet()
        {
            Pet sysPet = null;
            if (m_petList != null)
            {
                for (int i = m_petList.Count - 1; i >= 0; i--)
                {
                    Pet p = m_petList[i];
                    if (p.code == 0)
                    {
                        p.ClearHost();
                        p.Uninitialize();
                        m_petList.Remove(p);
                        continue;
                    }

                    if ((int)p.petType == 0)
                    {
                        sysPet = p;
                        break;
                    }
                }
            }

            return sysPet;
        }

        /// <summary>
        /// Marks each pet's skill cache for clearing rather than clearing it at once; null pets and
        /// null caches are skipped.
        /// </summary>
        public void ClearPetSkillCache()
        {
            if (null != m_petList)
            {
                for (int i = 0; i < petList.Count; ++i)
                {
                    Pet tempPet = m_petList[i];
                    if (null != tempPet && null != tempPet.skillCache)
                        tempPet.skillCache.MarkToClear();
                }
            }
        }

        /// <summary>
        /// Matches the pet id, not the entity code used by the other pet lookups.
        /// </summary>
        public bool CheckPetExsitByID(int petId)
        {
            if (null != m_petList)
            {
                for (int i = 0; i < m_petList.Count; i++)
                {
                    if (m_petList[i].id == petId)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Hands back the system pet through pet even when its id differs, in which case the result
        /// is false. The call can also prune pets with code 0, through FindSystemPet.
        /// </summary>
        public bool IsSystemPet(int petId, out Pet pet)
        {
            bool ret = false;

            pet = FindSystemPet();
            if (pet != null && pet.id == petId)
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Matches by entity code.
        /// </summary>
        public bool IsMyPet(ulong code)
        {
            if (m_petList != null)
            {
                for (int i = 0; i < m_petList.Count; i++)
                {
                    if (petList[i].code == code)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public List<Pet> petList
        {
            get
            {
                return m_petList;
            }
        }

        /// <summary>
        /// Carriers owned by this character, kept unique by reference or code through
        /// InsertOwnCarrier.
        /// </summary>
        protected List<Carrier> m_carrierList = new List<Carrier>();

        /// <summary>
        /// Same duplicate rule as InsertOwnPet: an object already present, or another carrier with
        /// the same code, is not added again.
        /// </summary>
        public void InsertOwnCarrier(Carrier car)
        {
            bool bCanInsert = true;
            for (int i = 0; i < m_carrierList.Count; i++)
            {
                Carrier p = m_carrierList[i];
                if (p == car || p.code == car.code)
                {
                    bCanInsert = false;
                    break;
                }
            }
            if (bCanInsert)
            {
                m_carrierList.Add(car);
            }
        }

        /// <summary>
        /// Removes the first entry equal by reference or code. Unlike RemoveOwnPet, it does not
        /// detach the carrier from a host.
        /// </summary>
        public void RemoveOwnCarrier(Carrier car)
        {
            for (int i = 0; i < m_carrierList.Count; i++)
            {
                Carrier p = m_carrierList[i];
                if (p == car || p.code == car.code)
                {
                    p = null;
                    m_carrierList.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Empties the list without touching the carriers themselves.
        /// </summary>
        public void ClearCarriers()
        {
            m_carrierList.Clear();
        }

        public List<Carrier> CarrierList
        {
            get
            {
                return m_carrierList;
            }
        }

        /// <summary>
        /// Hook for subclasses; empty here.
        /// </summary>
        protected virtual void OnSelectTarget(Entity target)
        {
        }

        /// <summary>
        /// SetCurSelectedTargetId calls this with the previously selected entity when the selection
        /// changes and that entity still exists.
        /// </summary>
        protected virtual void OnDeselectTarget(Entity target)
        {
        }

        /// <summary>
        /// Looks the target up again by code on each call. A despawned entity therefore gives null
        /// while the stored code is kept; only hasTarget and GetCurSelectedTargetId reset the code.
        /// </summary>
        public Entity GetCurSelectedTarget()
        {
            if (m_curSelectedTargetId == 0 || m_scene == null)
            {
                return null;
            }

            return m_scene.entities.Find(m_curSelectedTargetId);
        }

        /// <summary>
        /// Returns the stored code if its entity still exists. Otherwise it resets the selection to
        /// 0 and returns 0.
        /// </summary>
        public ulong GetCurSelectedTargetId()
        {
            if (m_curSelectedTargetId != 0)
            {
                Entity t = GetCurSelectedTarget();
                if (t != null)
                {
                    return m_curSelectedTargetId;
                }
            }

            m_curSelectedTargetId = 0;
            return m_curSelectedTargetId;
        }

        /// <summary>
        /// Returns true only when the selection actually changes, either to an existing entity or
        /// to 0 from a nonzero value. An unknown nonzero id is turned into 0 and reported as false,
        /// yet it still clears the previous selection. Example: with 5 selected, asking for a
        /// missing 9 deselects 5, stores 0 and returns false. Asking for the id already stored
        /// returns false and changes nothing.
        /// </summary>
        public bool SetCurSelectedTargetId(ulong id)
        {
            bool ret = true;
            // Id 0 means clear the selection, so no scene lookup is made for it.
            var t = id == 0 ? null : m_scene.FindEntity(id);
            if (id != 0 && t == null)
            {
                id = 0;
                ret = false;
            }

            if (id != m_curSelectedTargetId)
            {
                if (m_curSelectedTargetId != 0)
                {
                    var lt = m_scene.FindEntity(m_curSelectedTargetId);
                    if (lt != null)
                    {
                        OnDeselectTarget(lt);
                    }
                }

                m_curSelectedTargetId = id;
            }
            else
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Drops the selection without calling OnDeselectTarget.
        /// </summary>
        public void ClearCurrentSelection()
        {
            m_curSelectedTargetId = 0;
        }

        /// <summary>
        /// Returns a horizontal unit vector toward the target or one of its slot transforms.
        /// Example: an offset of (3, 5, 4) flattens to (3, 0, 4), with squared length 25, and
        /// normalizes to (0.6, 0, 0.8). Falls back to the current facing when there is no target, a
        /// transform or slot is missing, or the two points are within about 0.032 units.
        /// </summary>
        public Vector3 GetCurSelectedTargetDirectionXOZ(SlotTool.Slot slot = SlotTool.Slot.UnDefined)
        {
            var target = GetCurSelectedTarget();
            if (target != null && target.transform != null && transform != null)
            {
                Transform tgt = null;
                if (slot != SlotTool.Slot.UnDefined)
                {
                    tgt = SlotTool.GetSlotTransform(target.transform, slot);
                }
                else
                {
                    tgt = target.transform;
                }

                // Uses Unity object truthiness, which is false for a missing or destroyed
                // transform.
                if (tgt)
                {
                    Vector3 v = tgt.position - transform.position;
                    v.y = 0f;
                    if (v.sqrMagnitude > Epsilon_Move)
                    {
                        v.Normalize();
                        return v;
                    }
                }
            }

            return GetFacingDirection();
        }

        /// <summary>
        /// Like the XOZ variant, but keeps the vertical offset, so the result can tilt up or down.
        /// It tests only that a target exists before reading the transforms.
        /// </summary>
        public Vector3 GetCurSelectedTargetDirection(SlotTool.Slot slot = SlotTool.Slot.UnDefined)
        {
            var target = GetCurSelectedTarget();
            if (target != null)
            {
                Transform tgt = null;
                if (slot != SlotTool.Slot.UnDefined)
                {
                    tgt = SlotTool.GetSlotTransform(target.transform, slot);
                }
                else
                {
                    tgt = target.transform;
                }

                Vector3 v = tgt.position - transform.position;
                if (v.sqrMagnitude > Epsilon_Move)
                {
                    v.Normalize();
                    return v;
                }
            }

            return GetFacingDirection();
        }
        #region positonInformations

        /// <summary>
        /// Holds (-1, -1) until the first server position arrives.
        /// </summary>
        protected Vector2 m_latestServerStandPosition = -Vector2.one;

        public void UpdateLatestServerStandPosition(Vector2 pos)
        {
            m_latestServerStandPosition = pos;
        }

        /// <summary>
        /// Keeps only the horizontal plane of the 3D position, the same XOZ form that SearchPath
        /// works in.
        /// </summary>
        public void UpdateLatestServerStandPosition(Vector3 pos)
        {
            m_latestServerStandPosition = MathLib.ToVector2_XOZ(ref pos);
        }

        public Vector2 GetLatestServerStandPosition()
        {
            return m_latestServerStandPosition;
        }

        #endregion

        #region Attribute
        /// <summary>
        /// Only Movespeed is handled. Rotation speed scales with move speed relative to 5: a speed
        /// of 10 gives twice BaseRotationSpeed, and 2.5 gives half. A non-positive speed is
        /// replaced by 5 first, which yields exactly BaseRotationSpeed.
        /// </summary>
        protected virtual void OnBattlePropertyChanged(AllBattleProp type, float value)
        {
            switch (type)
            {
                case AllBattleProp.Movespeed:
                    {
                        if (value <= 0)
                        {
                            value = 5;
                        }
                        SetRotationSpeed(value == 0 ? 0 : value / 5 * BaseRotationSpeed);
                    }
                    break;
            }
        }

        protected virtual void OnPetStateChanged(PetState type, byte value)
        {

        }

        /// <summary>
        /// Public entry points for property-change notifications. They forward to the virtual
        /// handlers so that subclasses can override the reaction.
        /// </summary>
        public void Callback_PropertyChanged_Battle(AllBattleProp type, float value)
        {
            OnBattlePropertyChanged(type, value);
        }

        public void Callback_PropertyChanged_PetState(PetState type, byte value)
        {
            OnPetStateChanged(type, value);
        }

        #endregion

        /// <summary>
        /// A base character has no skill component; subclasses may return one.
        /// </summary>
        public virtual SkillComponent GetSkillCompent()
        {
            return null;
        }

        /// <summary>
        /// Builds the physics FSM with only the on-ground state, then the action FSM with its ten
        /// states, starting in _Begin. The transition table lets _Begin go to any state first. The
        /// action controller reference is cleared before any state is built.
        /// </summary>
        protected override bool SetupFSM()
        {
            m_controller = null;

            // physics states
            m_physicsState.AddState(new PhxState_OnGround(this));
            m_physicsState.SetDefaultStateId(PhysicsState.OnGround);
            m_physicsState.Init(null);

            // Resets facing after physics init and before the action FSM exists.
            ResetDirection(0);

            // actor states
            m_fsm = new EntityFSM(this);
            m_fsm.AddState(new Idle());
            m_fsm.AddState(new Wait());
            m_fsm.AddState(new Move());
            m_fsm.AddState(new BeAttacked());
            m_fsm.AddState(new Casting());
            m_fsm.AddState(new UseSkill());
            m_fsm.AddState(new Dead());
            m_fsm.AddState(new OutControl());
            m_fsm.AddState(new Collect());
            m_fsm.AddState(new AnimPlay());
            m_fsm.SetDefaultStateId(EntityState._Begin);
            m_fsm.Init(this);

            return true;
        }

        /// <summary>
        /// Gets or adds the RolePropertyComponent, makes this character its owner and sets logic
        /// scale to 1. It then points the skill and buff caches at this character before base
        /// initialization runs.
        /// </summary>
        protected override bool InitializeComponent()
        {
            m_props = UnityUtils.RequireComponent<RolePropertyComponent>(gameObject);
            m_props.SetOwner(this);
            props.SetBaseProp(RolebaseAttribute.LogicScale, 1.0f);

            m_skillCache.SetOwner(this);
            m_buffCache.Owner = this;
            return base.InitializeComponent();
        }

        /// <summary>
        /// Tears down in a fixed order: skill cache, buff cache, controller, network cache, scene
        /// reference, then pets and carriers, and base last. For the local player the cleared skill
        /// cache object is handed to LPersistentData instead of being discarded. A local
        /// character's buff cache is released without Clear, so its contents are kept.
        /// </summary>
        public override void Uninitialize()
        {
            if (m_skillCache != null)
            {
                m_skillCache.Clear();
                if (IsLocalPlayer())
                {
                    LPersistentData.skillCache = m_skillCache;
                }
                m_skillCache = null;
            }

            if (m_buffCache != null)
            {
                if (!IsLocal())
                {
                    m_buffCache.Clear();
                }
                m_buffCache = null;
            }

            if (m_controller != null)
            {
                m_controller.Clear();
                m_controller = null;
            }

            if (m_netMsgCache != null)
            {
                m_netMsgCache.ClearAll();
                m_netMsgCache = null;
            }

            m_scene = null;

            ClearPets();
            ClearCarriers();

            base.Uninitialize();
        }

        /// <summary>
        /// After the base update, ticks the skill cache and then the buff cache, and clears the
        /// per-frame network message cache at the end of every update.
        /// </summary>
        public override void Update(float elapsedTime)
        {
            base.Update(elapsedTime);

            if (m_skillCache != null)
            {
                m_skillCache.Tick(elapsedTime);
            }

            if (buffCache != null)
            {
                m_buffCache.Tick(elapsedTime);
            }

            if (m_netMsgCache != null)
            {
                m_netMsgCache.ClearPerFrameCache();
            }
        }

        /// <summary>
        /// A character counts as dead when its FSM is in Dead, or when the scene holds a death
        /// notice for this code and the current life. A death that is still waiting for its
        /// matching hit therefore already reports true. A notice for an earlier life index does not
        /// count.
        /// </summary>
        public virtual bool IsDead()
        {
            if (IsXState(EntityState.Dead))
            {
                return true;
            }

            var deadList = scene.deadCaches;
            if (deadList != null)
            {
                for (var d = deadList.First; d != null; d = d.Next)
                {
                    if (d.Value.m_msg.m_deadActorCode == this.code && d.Value.m_lifeIndex == m_lifeIndex)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Subclasses may widen this; here it is the same as IsDead.
        /// </summary>
        public virtual bool IsDeadOrSleep()
        {
            return IsDead();
        }

        /// <summary>
        /// False when there is no FSM; otherwise compares the current state id with the enum value.
        /// </summary>
        public virtual bool IsXState(EntityState state)
        {
            bool ret = false;
            if (fsm != null)
            {
                ret = fsm.GetCurrentState().GetId() == (uint)state;
            }

            return ret;
        }

        /// <summary>
        /// The final transform scale is the product of body scale and logic scale, so 1.2 and 1.5
        /// give 1.8 on each axis. The skin's shadow is resized to follow.
        /// </summary>
        protected override void OnBodyScaleChanged()
        {
            float scale = m_bodyScale * logicScale;
            transform.localScale = new Vector3(scale, scale, scale);

            if (m_skin != null)
            {
                m_skin.UpdateShadowSize();
            }
        }
        /// <summary>
        /// Removing a weapon restores the default attack interval before the skin changes; other
        /// equipment types only affect the skin. Returns the skin's result, or false when there is
        /// no skin.
        /// </summary>
        public bool UnEquip(EquipmentDefine.EquipmentType type)
        {
            if (props != null)
            {
                if (type == EquipmentDefine.EquipmentType.Weapon)
                {
                    props.SetDefaultAtkInterval();
                }

            }
            if (skin != null)
            {
                return roleSkin.UnEquip(type);
            }

            return false;
        }

        /// <summary>
        /// The attack interval is changed from the equipment id before the visual change. Returns
        /// false when there is no RoleSkin, even though the interval may already have changed.
        /// </summary>
        public bool Equip(int equipId)
        {
            if (props != null)
            {
                props.ChangeAtkIntervalByWeapon(equipId);
            }

            if (roleSkin != null)
            {
                return roleSkin.Equip(equipId);
            }

            return false;
        }

        /// <summary>
        /// Polymorph, DisPolymorph and the two Awaken methods forward to the role skin and return
        /// false when there is none.
        /// </summary>
        public bool Polymorph(int morphId)
        {
            var skin = roleSkin;
            if (skin != null)
            {
                return roleSkin.Polymorph(morphId);
            }

            return false;
        }
        public bool DisPolymorph()
        {
            var skin = roleSkin;
            if (skin != null)
            {
                return roleSkin.DisPolymorph();
            }

            return false;
        }
        public bool AwakenEnable(int awakenId)
        {
            var skin = roleSkin;
            if (skin != null)
            {
                return roleSkin.AwakenEnable(awakenId);
            }

            return false;
        }
        public bool AwakenDisable()
        {
            var skin = roleSkin;
            if (skin != null)
            {
                return roleSkin.AwakenDisable();
            }

            return false;
        }

        /// <summary>
        /// Bumps the life counter and returns the new value. From then on, attack results and death
        /// caches tagged with the old index no longer match this character.
        /// </summary>
        public int IncreaseLifeIndex()
        {
            ++m_lifeIndex;
            return m_lifeIndex;
        }

        /// <summary>
        /// Empty hook for subclasses.
        /// </summary>
        public virtual void UpdateSkillStatus(uint skillId)
        {
            return;
        }

        /// <summary>
        /// Emits the buff's HP percent and HP change and shows the value as a floating combat
        /// number with no attacker and an empty result list. It then runs the buff death check.
        /// </summary>
        public virtual void OnHandleBuffResult(BuffHurtData aInfo)
        {
            if (props != null)
            {
                props.EmitHpPerMesg(aInfo.m_disHpPer);
                props.EmitHpMesg(aInfo.m_hpPerformance);
            }

            // The float buff value is truncated for display, so 12.7 shows as 12.
            List<int> dhp = new List<int>();
            dhp.Add((int)aInfo.m_value);
            var result = new List<uint>();
            HUDPlayer.SetCombatMsg_AttackResult(null, this, result, dhp, 0, -1);

            if (this is Character)
            {
                OnBeAttackedDead(aInfo);
            }
        }

        /// <summary>
        /// Processes one hit of a multi-hit attack result in which this character is the attacker.
        /// Results for another attacker or another life are rejected, and m_resultPlay ensures each
        /// hit index is played at most once. The hit then syncs HP and shows combat text. If the
        /// target is alive in the expected life, aggressive skills play its hit reaction, and
        /// deaths are checked on the last hit only. Returns true only when the hit was played.
        /// </summary>
        public bool OnHandleAttackResult(GS2U_AttackResultEx result, int index = -1)
        {
            // A negative index means the first hit.
            index = index < 0 ? 0 : index;

            if (result == null)
            {
                return false;
            }

            var res = result.result;

            if (res == null ||
                res.m_userCode != this.code ||
                res.m_result == null ||
                this.lifeIndex != res.m_userLifeIndex)
            {
                return false;
            }

            // Marks the hit as played before any effect runs. An out-of-range or already played
            // index returns false, so a repeated call for the same hit does nothing.
            if (res.m_resultPlay.Count > index && index > -1 && res.m_resultPlay[index] == false)
            {
                res.m_resultPlay[index] = true;
            }
            else
            {
                return false;
            }

            SyncHpAttribute(result, index);

            DisplayTextureText(res, index);

            var target = scene.Find<Character>(res.m_targetCode);

            if (target != null && res.m_targetLifeIndex == target.lifeIndex)
            {
                SkillProtoClient skillProto = SkillManager.Instance.GetSkillProto(res.m_skillId);

                if (res.m_result.Count > index && skillProto != null && skillProto.m_aggressivity == true)
                {
                    target.OnBeAttackedResponse(res.m_result[index]);
                }

                // Deaths are checked only on the final index. With three damage entries only index
                // 2 triggers them, and a zero target HP percent sends the target through its death
                // handling.
                if (null != target && res.m_bhp_per == 0 && index == res.m_damageHp.Count - 1)
                {
                    target.OnBeAttackedDead(res);
                }

                // The attacker itself is also checked on the last hit when its own HP percent is
                // zero.
                if (res.m_ahp_per == 0 && index == res.m_damageHp.Count - 1)
                {
                    OnBeAttackedDead(res);
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the hit flags into a pooled control command and asks for BeAttacked under the
        /// transition table. The FSM is then updated with zero elapsed time so the reaction starts
        /// at once instead of on the next tick.
        /// </summary>
        public virtual void OnBeAttackedResponse(uint flags)
        {
            var cmd = SimplePool<CtrCmd>.sharedInstance.Allocate();
            using (var writer = cmd.CreateWriter())
            {
                writer.Write<uint>(flags);
            }

            fsm.TryTransTo((uint)EntityState.BeAttacked, cmd);

            fsm.Update(0);
        }

        /// <summary>
        /// Handles the lethal-hit half of the death pairing for this character, as attacker or as
        /// target of msg; the target must still exist in the scene. If the scene already holds the
        /// death notice for this code and life, death is carried out now. Otherwise the hit is
        /// cached with type 0 so that OnHandleDeadMessage can find it later.
        /// </summary>
        public void OnBeAttackedDead(GS2U_AttackResultHandled msg)
        {
            if (msg != null && scene != null)
            {
                bool isOwnerDead = false;
                var actor = scene.Find<Character>(msg.m_targetCode);

                if (actor != null)
                {
                    if (msg.m_ahp_per == 0 &&
                        this.code == msg.m_userCode)
                    {
                        isOwnerDead = true;
                    }
                    else if (actor != null &&
                        msg.m_bhp_per == 0 &&
                        this.code == msg.m_targetCode)
                    {
                        isOwnerDead = true;
                    }

                    if (isOwnerDead)
                    {
                        // The cache key uses this character's life index.
                        if (scene.IsCachedDeadMsg(this.code, this.lifeIndex))
                        {
                            OnDeadResponse();
                        }
                        else
                        {
                            var deadMsg = new Scene.CacheDeadlyMsg();
                            deadMsg.m_timestamp = Time.time;
                            deadMsg.m_msg = msg;
                            deadMsg.m_type = 0;
                            deadMsg.m_deadCode = this.code;
                            scene.InsertCachedDeadlyMsg(deadMsg, this.lifeIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same pairing for a buff tick. A zero HP percent either completes a death notice that is
        /// already cached, or caches this hit with type 1.
        /// </summary>
        public void OnBeAttackedDead(BuffHurtData msg)
        {
            if (msg != null && scene != null)
            {
                bool isOwnerDead = false;
                if (msg.m_hpPerent == 0 &&
                    scene != null)
                {
                    if (scene.IsCachedDeadMsg(this.code, this.lifeIndex))
                    {
                        OnDeadResponse();
                    }
                    else
                    {
                        var deadMsg = new Scene.CacheDeadlyMsg();
                        if (deadMsg != null)
                        {
                            deadMsg.m_timestamp = Time.time;
                            deadMsg.m_msg = msg;
                            deadMsg.m_type = 1;
                            deadMsg.m_deadCode = this.code;
                            scene.InsertCachedDeadlyMsg(deadMsg, this.lifeIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forces death without waiting for a lethal hit. It records DeadInfo, builds a death
        /// notice from the forced message, appends it to the scene's dead cache and calls
        /// OnDeadResponse directly. Ignored when IsDead already reports true.
        /// </summary>
        public void OnHandleForceDead(GS2U_ForceDeadNow msg)
        {
            if (!IsDead())
            {
                var deadMsg = new DeadInfo();
                deadMsg.m_deadActorCode = msg.m_deadActorCode;
                deadMsg.m_killerCode = msg.m_killerCode;
                deadMsg.m_killerName = msg.m_killerName;
                deadMsg.m_killerSkillID = msg.m_skillID;
                deadMsg.m_lifeIndex = this.lifeIndex;
                this.deadDetail = deadMsg;

                // Stored with the current life index so that the DeleteDeadCache call in
                // OnDeadResponse, which looks up by this code and life, can take it back out.
                var cacheMsg = new Scene.CacheDeadMsg();
                var gmsg = new GS2U_Dead();
                gmsg.m_deadActorCode = msg.m_deadActorCode;
                gmsg.m_killerCode = msg.m_killerCode;
                gmsg.m_killerName = msg.m_killerName;
                gmsg.m_skillID = msg.m_skillID;
                cacheMsg.m_msg = gmsg;
                cacheMsg.m_timestamp = Time.time;
                cacheMsg.m_lifeIndex = lifeIndex;
                scene.deadCaches.AddLast(cacheMsg);
                OnDeadResponse();
            }
        }

        /// <summary>
        /// Death-notice half of the pairing. It records DeadInfo, then either completes the death
        /// if the lethal hit is already cached, or caches this notice so the hit handlers can
        /// complete it. Does nothing if IsDead already holds, which includes a notice cached
        /// earlier for this life.
        /// </summary>
        public virtual void OnHandleDeadMessage(GS2U_Dead msg)
        {
            if (!IsDead())
            {
                var deadMsg = new DeadInfo();
                deadMsg.m_deadActorCode = msg.m_deadActorCode;
                deadMsg.m_killerCode = msg.m_killerCode;
                deadMsg.m_killerName = msg.m_killerName;
                deadMsg.m_killerSkillID = msg.m_skillID;
                deadMsg.m_lifeIndex = this.lifeIndex;
                this.deadDetail = deadMsg;

                // Keyed by the message's dead actor code together with this character's life
                // index.
                bool ret = scene.IsCachedDeadlyMsg(msg.m_deadActorCode, lifeIndex);
                if (ret)
                {
                    OnDeadResponse();
                }
                else
                {
                    var cacheMsg = new Scene.CacheDeadMsg();
                    cacheMsg.m_msg = msg;
                    cacheMsg.m_timestamp = Time.time;
                    cacheMsg.m_lifeIndex = this.lifeIndex;
                    scene.deadCaches.AddLast(cacheMsg);
                }

                // For the local player only, a custom analytics event is sent with the level, the
                // map name and a reason string of the form killer_<code>_<name>.
                var lp = scene.GetLocalPlayer();
                if (lp != null && lp.props != null && lp.code == msg.m_deadActorCode)
                {
                    var map = scene.name;
                    var lv = lp.props.GetBaseProp<int>(RolebaseAttribute.Level);

                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("level", lv.ToString());
                    param.Add("map", map);
                    param.Add("reason", "killer_" + msg.m_killerCode + "_" + msg.m_killerName);

                    var jsonStr = JsonWriter.Serialize(param);
                    Game.Sig.CustomEvent.emit_PlayerDead_TalkingData("dead", jsonStr);
                }
            }
        }

        /// <summary>
        /// Completes a death. It removes both cache halves for this code and life and returns early
        /// if the character is already Dead. It then stops control according to who owns the
        /// character, clears dead-effect buffs and skills, zeroes HP, and finally enters Sleep or
        /// Dead. Returns false without a scene, or when neither the checked nor the forced
        /// transition succeeds.
        /// </summary>
        public virtual bool OnDeadResponse()
        {
            if (scene == null)
            {
                return false;
            }

            scene.RemoveCachedDeadlyMsg(this.code, lifeIndex);

            // Holds the removed death notice, or null; its m_isSleep flag chooses Sleep over Dead
            // below.
            var deadmsg = scene.DeleteDeadCache(this.code, lifeIndex);

            if (IsXState(EntityState.Dead))
            {
                return true;
            }

            // The local player is frozen for 3 seconds. Any other local character is passed on as
            // a pet, and the cast gives null if it is not one.
            if (IsLocalPlayer())
            {
                scene.FreezeLocalPlayer(3.0f);
            }
            else if (IsLocal())
            {
                scene.FreezeLocalPet(this as Pet);
            }
            else
            {
                // A remote character stops and clears its queued actions and drops buffered
                // network messages. Unless the death is a sleep, it is put into Idle first.
                var actionController = actionCmdController as PlayerController;
                if (actionController != null)
                {
                    actionController.StopAction();
                    actionController.Clear();
                }

                netMsgCache.ClearAll();
                if (deadmsg != null)
                {
                    if (deadmsg.m_isSleep == false)
                    {
                        fsm.TransTo((uint)EntityState.Idle, null);
                    }
                }
            }

            buffCache.ClearDeadEffect();
            skillCache.Clear();

            if (props != null)
            {
                props.SetBaseProp(RolebaseAttribute.Hp, 0);
                props.EmitHpMesg(Int32.MaxValue);

                props.SetBaseProp(RolebaseAttribute.HpPerecnt, 0);
                props.EmitHpPerMesg(200);
            }

            // jump over the sleep transition;
            if (deadmsg != null && deadmsg.m_isSleep == true)
            {

                // TryTransTo obeys the transition table; if it refuses, TransTo is tried, and this
                // returns false only if both fail. The sleep path updates the FSM at once, while
                // the dead path finishes the transition instead.
                if (!fsm.TryTransTo(EntityState.Sleep, null))
                {
                    if (!fsm.TransTo((uint)EntityState.Sleep, null))
                    {
                        return false;
                    }
                }

                fsm.Update(0.0f);
                return true;
            }
            else
            {
                if (!fsm.TryTransTo(EntityState.Dead, null))
                {
                    if (!fsm.TransTo((uint)EntityState.Dead, null))
                    {
                        return false;
                    }
                }
                fsm.FinishTransition();
            }

            return true;
        }

        /// <summary>
        /// Looks the pair up in the static table directly, independent of the current state.
        /// </summary>
        public bool IsTransAble(EntityState src, EntityState dest)
        {
            bool ret = true;
            QueryTransAble((uint)src, (uint)dest, ref ret);
            return ret;
        }

        public bool IsTransAble(EntityState id)
        {
            return base.IsTransAble((uint)id);
        }

        public virtual bool IsLocalPlayer()
        {
            return false;
        }
        #region new actioncmd

        /// <summary>
        /// Writes a horizontal unit direction from start to target into rotation, after flattening
        /// both points to y = 0. Returns false with rotation left at zero when the points coincide
        /// horizontally, because Unity's Normalize turns a near-zero vector into zero.
        /// </summary>
        public bool GetFaceFromTargetPosition(Vector3 start, Vector3 target, out Vector3 rotation)
        {
            rotation = Vector3.zero;

            target.y = start.y = 0;
            Vector3 v = target - start;
            v.y = 0;
            v.Normalize();
            if (Mathf.Abs(v.sqrMagnitude) < float.Epsilon)
            {
                return false;
            }

            rotation = v;
            return true;
        }

        /// <summary>
        /// Same check from the current position, using the base threshold Epsilon_MoveToDisSq
        /// instead of float.Epsilon. Because the vector is already normalized, the check only
        /// separates zero from unit length.
        /// </summary>
        public bool GetFaceFromTargetPosition(Vector3 target, out Vector3 rotation)
        {
            rotation = Vector3.zero;

            Vector3 v = target - transform.position;
            v.y = 0;
            v.Normalize();
            if (Mathf.Abs(v.sqrMagnitude) < Epsilon_MoveToDisSq)
            {
                return false;
            }

            rotation = v;
            return true;
        }

        /// <summary>
        /// Shows floating combat numbers for one hit, only when the result belongs to this life and
        /// the target is present in the expected life. Display is limited to results involving the
        /// local side. For a Carrier, the host player is the source, and text shows if the carrier,
        /// its host or the target is local; otherwise it shows if this character or the target is
        /// local.
        /// </summary>
        private void DisplayTextureText(GS2U_AttackResultHandled result, int index)
        {
            if (result == null || result.m_targetCode == 0)
            {
                return;
            }

            if (lifeIndex != result.m_userLifeIndex)
            {
                return;
            }

            Character hoster = this;
            var target = scene.Find<Character>(result.m_targetCode);

            if (target == null)
            {
                return;
            }

            if (target.lifeIndex != result.m_targetLifeIndex)
            {
                return;
            }

            var owner = false;
            var carrier = (this as Carrier);
            if (carrier != null)
            {
                hoster = scene.Find<Player>(carrier.hostCode);
                if (carrier.IsLocal() || (hoster != null && hoster.IsLocal()))
                {
                    owner = true;
                }
                else if (target.IsLocal())
                {
                    owner = true;
                }
            }
            else
            {
                owner = target.IsLocal() || IsLocal();
            }

            if (owner)
            {
                if (result.m_arList == null)
                {
                    HUDPlayer.SetCombatMsg_AttackResult(hoster, target, result.m_result, result.m_damageHp, 0, index);
                    ShowSkillHurtToAdjust(hoster, result.m_skillId, result.m_result, result.m_damageHp, null, 0, index);
                }
                else
                {

                    // Extra result entries are split evenly over the hits. A type-2 value of 300
                    // over 3 damage entries gives 100 per hit in ld, and type 1 does the same for
                    // lbz. Integer division truncates, so 100 over 3 gives 33.
                    int ld = 0;
                    int lbz = 0;
                    int i;
                    for (i = 0; i < result.m_arList.Count; i++)
                    {
                        if (result.m_arList[i].m_type == 2)
                        {
                            ld = (int)(result.m_arList[i].m_value / (uint)result.m_damageHp.Count);
                        }
                        if (result.m_arList[i].m_type == 1)
                        {
                            lbz = (int)(result.m_arList[i].m_value / (uint)result.m_damageHp.Count);
                        }
                    }
                    HUDPlayer.SetCombatMsg_AttackResult(hoster, target, result.m_result, result.m_damageHp, ld, index);

                    List<int> damage_lx = new List<int>();
                    // When lbz is nonzero, a list repeating it once per hit is shown on the source
                    // character with no attacker. The same list is passed as the
                    // averageLifeDrainList argument for the chat line.
                    if (lbz != 0)
                    {
                        for (i = 0; i < result.m_damageHp.Count; i++)
                        {
                            damage_lx.Add(lbz);
                        }
                        HUDPlayer.SetCombatMsg_AttackResult(null, hoster, new List<uint>(), damage_lx, 0, index);
                        ShowSkillHurtToAdjust(hoster, result.m_skillId, result.m_result, result.m_damageHp, damage_lx, ld, index);
                    }
                    else
                    {
                        ShowSkillHurtToAdjust(hoster, result.m_skillId, result.m_result, result.m_damageHp, null, ld, index);
                    }


                }
            }
        }

        /// <summary>
        /// When the skill-hurt switch is on and the source is the local player, posts one system
        /// chat line per hit. The line holds the skill name and id, localized text for the hit's
        /// result code, the damage and any extra values. The cases match single result values from
        /// 1 to 128, and any other value adds no text. Exceptions are caught and discarded, so
        /// building the chat line never interrupts attack handling.
        /// </summary>
        void ShowSkillHurtToAdjust(Character hoster, UInt32 skillid, List<UInt32> resultList, List<int> damage, List<int> averageLifeDrainList, int averageDmgBack, int index)
        {
            if (UIVariableSwitch.SkillHurtShow)
            {
                try
                {
                    if (hoster != null && hoster.IsLocalPlayer())
                    {
                        SkillProtoClient skillproto = SkillManager.Instance.GetSkillProto(skillid);
                        if (skillproto != null)
                        {
                            System.Text.StringBuilder sb = new System.Text.StringBuilder("");
                            sb.Append(string.Format("{0}(skillid = {1}) ", skillproto.m_skillName, skillproto.m_skillID));
                            if (resultList != null && index < resultList.Count)
                            {
                                switch (resultList[index])
                                {
                                    case 1:
                                        sb.Append(TextManager.GetText_S(TextDef.F_1));
                                        break;
                                    case 2:
                                        sb.Append(TextManager.GetText_S(TextDef.B_1));
                                        break;
                                    case 4:
                                        sb.Append(TextManager.GetText_S(TextDef.C_1));
                                        break;
                                    case 8:
                                        sb.Append(TextManager.GetText_S(TextDef.D_1));
                                        break;
                                    case 16:
                                        sb.Append(TextManager.GetText_S(TextDef.skill_desc_hit));
                                        break;
                                    case 32:
                                        sb.Append(TextManager.GetText_S(TextDef.E_1));
                                        break;
                                    case 64:
                                        sb.Append(TextManager.GetText_S(TextDef.skill_desc_pkPrcotect));
                                        break;
                                    case 128:
                                        sb.Append(TextManager.GetText_S(TextDef.skill_desc_treatment));
                                        break;
                                    default:
                                        break;
                                }
                                if (damage != null && index < damage.Count)
                                {
                                    sb.Append(" " + damage[index]);
                                }
                                // Only a nonzero entry at this index is shown.
                                if (averageLifeDrainList != null && averageLifeDrainList.Count > index && averageLifeDrainList[index] != 0)
                                {
                                    sb.Append(TextManager.GetText_S(TextDef.skill_desc_backHurt));
                                    sb.Append(" " + averageLifeDrainList[index]);
                                }
                                if (averageDmgBack != 0)
                                {
                                    sb.Append(TextManager.GetText_S(TextDef.skill_desc_suckBlood));
                                    sb.Append(" " + averageDmgBack);
                                }
                                ChatPanel.SystemMsg(sb.ToString());
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Pushes the HP changes for one hit. The attacker's HP change is emitted and then zeroed
        /// in the message, so later hits of the same result emit 0 instead of repeating it. The
        /// target gets the real damage at this index unless the skill is a cure type, and its HP
        /// percent at this index when one is present.
        /// </summary>
        private void SyncHpAttribute(GS2U_AttackResultEx result, int index = 0)
        {
            var core = result.result;
            if (core.m_realDamageHp == null)
            {
                return;
            }

            var target = scene.Find<Character>(result.result.m_targetCode);

            // Stays 0 when the index has no real-damage entry.
            int hpChangeValue = 0;
            if (core.m_realDamageHp.Count > index && index >= 0)
            {
                hpChangeValue = core.m_realDamageHp[index];
            }

            if (props != null)
            {
                props.EmitHpMesg(result.result.m_attackHpChange);
                result.result.m_attackHpChange = 0;
                props.EmitHpPerMesg(result.attack_hpPercent);
            }

            if (target != null && target.props != null)
            {
                var skillProto = SkillManager.Instance.GetSkillProto(result.result.m_skillId);
                if (skillProto != null)
                {
                    if (skillProto.m_damageType != DamageType.Cure && skillProto.m_damageType != DamageType.CureByHpPer)
                    {
                        target.props.EmitHpMesg(hpChangeValue);
                    }
                }

                if (index >= 0 && index < result.hp_percent.Count)
                {
                    target.props.EmitHpPerMesg(result.hp_percent[index]);
                }
            }
        }

        /// <summary>
        /// Returns a point just above the model: with body height 2 and Y scale 1.5 the offset is 2
        /// × 1.5 + 0.1 = 3.1. Without a body the plain position is returned, and without a
        /// transform, zero.
        /// </summary>
        public virtual Vector3 GetModelTopPos()
        {
            if (this.transform != null)
            {
                Vector3 pos = this.transform.position;

                if (this.body != null)
                {
                    pos.y += ((this.body.height * this.transform.localScale.y) + 0.1f);
                }

                return pos;
            }

            return Vector3.zero;
        }

        /// <summary>
        /// Divides the base cooldown by 1 plus attack speed, so an interval of 1.2 with attack
        /// speed 0.5 gives 0.8. A global cooldown of 0 means use the weapon attack interval, a
        /// positive one is used as is, and a negative one gives 0. Attack speed below -1 counts as
        /// 0, and values between -1 and 0 lengthen the interval.
        /// </summary>
        public virtual float GetMinAttackIntervalTime(float skillGlobalCD)
        {
            var attackspeed = props.GetBattleProp(AllBattleProp.Attackspeed);
            if (attackspeed < Unable_AttackInterval)
            {
                attackspeed = 0;
            }
            float cd = 0;
            if (skillGlobalCD == 0)
            {
                cd = props.GetAtkInterval();
            }
            else if (skillGlobalCD > 0)
            {
                cd = skillGlobalCD;
            }

            return cd / (1f + attackspeed);
        }

        /// <summary>
        /// Convenience overloads: the adjusted target is written into a local copy and discarded.
        /// </summary>
        public bool Action_MoveTo(Vector3 target, float targetRadius, Action<UInt64, List<Vector2>> msgSendFunc)
        {
            var v = target;
            return Action_MoveTo(target, targetRadius, ref v, msgSendFunc);
        }

        public bool Action_MoveTo(Vector3 target, Action<UInt64, List<Vector2>> msgSendFunc)
        {
            var v = target;
            return Action_MoveTo(target, 0f, ref v, msgSendFunc);
        }

        /// <summary>
        /// Builds a 2D path on the XZ plane from the current position toward target. The path stops
        /// where it first meets a circle of targetRadius around the requested target. Lists come
        /// from Path2dPool. Returns false without a transform, scene or navigator, or when no route
        /// can be found.
        /// </summary>
        public bool SearchPath(Vector3 target, float targetRadius, ref Vector3 modTarget, out List<Vector2> outPath)
        {
            outPath = null;

            if (this.transform == null ||
                scene == null ||
                scene.navigator == null)
            {
                return false;
            }

            Vector3 start = this.transform.position;

            Vector3 end = target;
            Vector2 start2d = MathLib.ToVector2_XOZ(start);
            Vector2 end2d = MathLib.ToVector2_XOZ(end);
            List<Vector3> trace = null;

            // The circle is built from the original target before any adjustment below, so
            // clipping always refers to the requested point.
            Math2d.Circle circle = new Math2d.Circle { center = end2d, radius = targetRadius };
            modTarget = target;
            // A blocked target needs a reachable substitute. The steps below try, in order,
            // backing off from a wall hit, stepping out from the blocked end, and a sideways step.
            var needSolution = scene.navigator.IsBlocked(end);
            bool fixedTarget = false;
            bool fixedSrc = false;
            List<Vector2> tinyPath = null;
            if (needSolution == true)
            {
                var nav = scene.navigator;
                bool valid = false;
                Vector2 out2d;
                // Casts from start toward the target. When the cast hits and start is free, the
                // hit point is pulled back toward start by the smaller of its distance and half a
                // cell; a hit 5 units away with cellSize 0.5 backs off 0.25. If that point lies in
                // a different cell from start, it becomes the new end and a straight path is used.
                if (nav.Raycast2d(start2d, end2d, out out2d) == true &&
                    nav.IsBlocked(start2d) == false)
                {
                    var delta = out2d - start2d;
                    float sqrMag = delta.sqrMagnitude;
                    valid = true;
                    if (sqrMag > 1e-05f)
                    {
                        float mag = Mathf.Sqrt(sqrMag);
                        float mag_ = 1.0f / mag;
                        delta.x *= mag_;
                        delta.y *= mag_;
                        out2d -= delta * Mathf.Min(mag, nav.cellSize * 0.5f);

                        if (nav.GetCellIndex(start2d) != nav.GetCellIndex(out2d))
                        {
                            end2d = out2d;
                            end.x = out2d.x;
                            end.z = out2d.y;
                            valid = false;
                            fixedTarget = true;
                        }
                    }
                }

                // Reached when the first cast missed or the backed-off point lies in start's cell.
                // This casts from the blocked end back toward start, stopping at the first free
                // cell the predicate accepts, then pushes at most another half cell along that
                // direction.
                if (valid == true)
                {
                    if (nav.RaycastEx2d(end2d, start2d, out out2d, (x, z, isBlock) => { return isBlock == false; }) == true &&
                        nav.IsBlocked(start2d) == false)
                    {
                        var delta = out2d - end2d;
                        float sqrMag = delta.sqrMagnitude;
                        if (sqrMag > 1e-05f)
                        {
                            float mag = Mathf.Sqrt(sqrMag);
                            float mag_ = 1.0f / mag;
                            delta.x *= mag_;
                            delta.y *= mag_;
                            out2d += delta * Mathf.Min(mag, nav.cellSize * 0.5f);
                            // If that free point is in another cell, it becomes the end and the
                            // navigator plans the route; fixedSrc skips the straight-line
                            // shortcut.
                            if (nav.GetCellIndex(start2d) != nav.GetCellIndex(out2d))
                            {
                                end2d = out2d;
                                end.x = out2d.x;
                                end.z = out2d.y;
                                fixedTarget = false;
                                fixedSrc = true;
                            }
                            else
                            {
                                // Otherwise start and the free point share a cell, so a sidestep
                                // of three cells perpendicular to the start-to-end direction is
                                // tried on one side, then on the other if the first is hit; if
                                // both are hit, there is no path. Example: with cellSize 0.5 and
                                // direction (1, 0), the steps are (0, 1.5) and (0, -1.5).
                                Vector2 dir = end2d - start2d;
                                var sqrMag2 = dir.sqrMagnitude;
                                if (sqrMag2 <= 1e-05f)
                                {
                                    return false;
                                }

                                var mag2_ = 1f / Mathf.Sqrt(sqrMag2);
                                dir *= mag2_;

                                Vector2 norm = new Vector2(-dir.y, dir.x);

                                Vector2 stepDir = norm * nav.cellSize * 3;
                                Vector2 stepPos = start2d + stepDir;
                                if (nav.Raycast2d(start2d, stepPos, out out2d) == true)
                                {
                                    stepPos = start2d - stepDir;
                                    if (nav.Raycast2d(start2d, stepPos, out out2d) == true)
                                    {
                                        return false;
                                    }
                                }

                                // The sidestep is kept as a two-point prefix: the navigator plans
                                // from its end, and its start is later inserted at the front.
                                var tmpPath = Path2dPool.sharedInstance.Allocate(2);
                                tmpPath.Add(start2d);
                                tmpPath.Add(stepPos);
                                tinyPath = tmpPath;
                                fixedSrc = true;
                            }
                        }
                    }
                }
            }

            // A straight path is used when the end came from the wall back-off or the line is
            // clear. With a radius, the end is clipped to the first intersection with the circle
            // and modTarget is updated, keeping the requested height; no intersection means
            // failure.
            if (fixedSrc == false)
            {
                if (fixedTarget || scene.navigator.CanGoDirect(start2d, end2d))
                {
                    if (targetRadius > 0f)
                    {
                        Math2d.LineSegment ls;
                        ls.start = start2d;
                        ls.end = end2d;
                        var output = Math2d.Intersect_LineSegment_Circle(circle, ls);

                        if (output != null && output.Length > 0)
                        {
                            end2d = output[0];
                            end = MathLib.ToVector3_XOZ(ref end2d);
                            end.y = target.y;
                            modTarget = end;
                        }
                        else
                        {
                            return false;
                        }
                    }

                    outPath = Path2dPool.sharedInstance.Allocate(2);
                    outPath.Add(start2d);
                    outPath.Add(end2d);
                    return true;
                }
            }

            // Plans from the sidestep end if one was made, otherwise from start. Fewer than two
            // points is a failure, and the sidestep list is returned to the pool first.
            var path = scene.navigator.GetPath(tinyPath != null ? tinyPath[1] : start2d, end2d);
            if (path == null ||
                path.Count < 2)
            {
                if (tinyPath != null)
                {
                    Path2dPool.sharedInstance.Free(ref tinyPath);
                }
                return false;
            }

            if (tinyPath != null)
            {
                path.Insert(0, tinyPath[0]);
                Path2dPool.sharedInstance.Free(ref tinyPath);
            }

            // Copies the route into a pooled list and stops at the first segment that meets the
            // target circle, dropping the rest. On this branch modTarget keeps the original
            // target.
            Vector2 startPoint = path.Count > 0 ? path[0] : Vector2.zero;

            var result = Path2dPool.sharedInstance.Allocate(path.Count);
            bool found = false;

            result.Add(startPoint);
            for (int i = 1; i < path.Count; ++i)
            {
                Vector2 dst = path[i];
                if (targetRadius > 0f)
                {
                    Math2d.LineSegment ls;
                    ls.start = startPoint;
                    ls.end = dst;
                    var output = Math2d.Intersect_LineSegment_Circle(circle, ls);

                    if (output != null && output.Length > 0)
                    {
                        dst = output[0];
                        found = true;
                    }
                }

                result.Add(dst);
                if (found)
                {
                    break;
                }
                else
                {
                    startPoint = dst;
                }
            }


            outPath = result;
            return true;
        }

        /// <summary>
        /// Plans a path and queues it as a move action on the controller. Success depends on
        /// getting back a path of at least two points. For a locally controlled character, the path
        /// is also sent to msgSendFunc when the action starts.
        /// </summary>
        public bool Action_MoveTo(Vector3 target, float targetRadius, ref Vector3 modTarget, Action<UInt64, List<Vector2>> msgSendFunc)
        {

            List<Vector2> outPath;
            SearchPath(target, targetRadius, ref modTarget, out outPath);

            int count;

            if (outPath != null && outPath.Count >= 2)
            {
                count = outPath.Count;

                bool sendPathToSelf = IsLocal();
                List<Vector2> copyToSend = null;
                // A two-point path is copied before CreateMoveToAction receives the list by
                // reference, so the start callback sends its own copy and then returns it to
                // Path2dPool. Longer paths are read back from the action's user data when the
                // action starts.
                if (sendPathToSelf && count == 2)
                {
                    copyToSend = Path2dPool.sharedInstance.Allocate(2);
                    copyToSend.Add(outPath[0]);
                    copyToSend.Add(outPath[1]);
                }

                ActionCmd act = NetCmd.CreateMoveToAction(ref outPath);
                if (sendPathToSelf)
                {
                    if (count == 2)
                    {
                        act.onStart = delegate(ActionCmdInstance inst)
                        {
                            msgSendFunc(code, copyToSend);
                            Path2dPool.sharedInstance.Free(ref copyToSend);
                        };
                    }
                    else
                    {
                        act.onStart = delegate(ActionCmdInstance inst)
                        {
                            var list = act.GetUserData() as List<Vector2>;
                            msgSendFunc(code, list);
                        };
                    }
                }

                m_controller.QueueAction(act);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Replaces whatever the controller is doing: queued actions are cleared and a running one
        /// is stopped before the dash is queued. A locally controlled character queues it as an
        /// active action, others as a passive one. Returns whether Dash is enabled, and nothing
        /// changes if it is not.
        /// </summary>
        public bool Action_Dash(Vector2 tagPos2d)
        {
            bool ret = IsActionEnable(ActionCmdId.Dash);
            if (ret)
            {
                actionCmdController.Clear();
                if (actionCmdController.IsActionExecuting())
                {
                    actionCmdController.StopAction();
                }
                if (IsLocal())
                {
                    actionCmdController.QueueAction(NetCmd.CreateDashAction(tagPos2d));
                }
                else
                {
                    actionCmdController.QueuePassiveAction(NetCmd.CreateDashAction(tagPos2d));
                }
            }
            return ret;
        }

        /// <summary>
        /// Static form of the move-action construction in Action_MoveTo. It sends the path through
        /// NetCmd.SendMessage_MoveTo when withNet is set and appends the action to output.
        /// </summary>
        static void CreateMoveCmdWithNetMsg(UInt64 code, ref List<ActionCmd> output, ref List<Vector2> path, bool withNet)
        {
            int count = path.Count;

            List<Vector2> copyToSend = null;
            if (withNet && count == 2)
            {
                copyToSend = Path2dPool.sharedInstance.Allocate(2);
                copyToSend.Add(path[0]);
                copyToSend.Add(path[1]);
            }

            ActionCmd act = NetCmd.CreateMoveToAction(ref path);
            if (withNet)
            {
                if (count == 2)
                {
                    act.onStart = delegate(ActionCmdInstance inst)
                    {
                        NetCmd.SendMessage_MoveTo(code, copyToSend);
                        Path2dPool.sharedInstance.Free(ref copyToSend);
                    };
                }
                else
                {
                    act.onStart = delegate(ActionCmdInstance inst)
                    {
                        var list = act.GetUserData() as List<Vector2>;
                        NetCmd.SendMessage_MoveTo(code, list);
                    };
                }
            }

            output.Add(act);
        }

        /// <summary>
        /// Wraps a path and its reset flag into a simple move action with no network send.
        /// </summary>
        static void CreateSimpleMoveCmd(ref List<ActionCmd> output, ref List<Vector2> path, uint resetflag = 0)
        {
            int count = path.Count;
            ActionCmd act = NetCmd.CreateSimpleMoveAction(ref path, resetflag);
            output.Add(act);
        }

        /// <summary>
        /// Parses a command script, rewrites it into executable actions and replaces the current
        /// action with them. MoveNavTo becomes a searched path, Move follows an entity and stops at
        /// its body radius, and SimpleMove runs straight from the current position.
        /// AnimPlayWithEffect is rebuilt with 60-second limits, FaceTo and ChangeDirection are
        /// dropped, and every other command passes through unchanged. Always returns true.
        /// </summary>
        override public bool RunASMCmd(string source)
        {
            var tmpList = new List<ActionCmd>( 32 );
            var cmds = new List<ActionCmd>( 32 );

            ASMCmdParser.ParseFromString(cmds, source);

            for (int i = 0; i < cmds.Count; ++i)
            {
                ActionCmd cmd = cmds[i];
                switch ((ActionCmdId)cmd.m_id)
                {
                    case ActionCmdId.MoveNavTo:
                        {
                            Vector2 tag = Vector2.zero;
                            using(var reader = cmd.CreateReader())
                            {
                                tag = reader.Read<Vector2>();
                            }
                            Vector3 modTarget = Vector3.zero;
                            List<Vector2> path;
                            // A radius of 0 moves to the point itself; if the search fails, this
                            // command is dropped without notice.
                            if (SearchPath(MathLib.ToVector3_XOZ(ref tag), 0f, ref modTarget, out path))
                            {
                                CreateMoveCmdWithNetMsg(code, ref tmpList, ref path, IsLocal());
                            }
                        }
                        break;
                    case ActionCmdId.Move:
                        {
                            UInt64 target = 0;
                            using( var reader = cmd.CreateReader() )
                            {
                                target = reader.Read<UInt64>();
                            }
                            var tag = scene.FindEntity(target);
                            if (tag != null)
                            {
                                Vector3 modTarget = Vector3.zero;
                                List<Vector2> path;
                                float resolve = 0;
                                // Stopping at a character's body radius keeps the mover outside
                                // it; other kinds of entity use a radius of 0.
                                if (tag is Character)
                                {
                                    resolve = (tag as Character).logicBodyRadius;
                                }
                                if (SearchPath(tag.position, resolve, ref modTarget, out path))
                                {
                                    CreateMoveCmdWithNetMsg(code, ref tmpList, ref path, IsLocal());
                                }
                            }
                        }
                        break;
                    case ActionCmdId.SimpleMove:
                        {
                            Vector2 pos = Vector2.zero;
                            uint resetflag = 0;
                            using( var reader = cmd.CreateReader() )
                            {
                                pos = reader.Read<Vector2>();
                                resetflag = reader.Read<uint>();
                            }

                            var path = new List<Vector2>();
                            path.Add(position2d);
                            path.Add(pos);

                            CreateSimpleMoveCmd(ref tmpList, ref path, resetflag);

                            // The pet round-battle signals are raised for every SimpleMove and
                            // AnimPlayWithEffect, whether or not this character is a pet.
                            Game.Sig.PetRoundBattle.emit_PetMove(code);
                        }
                        break;
                    case ActionCmdId.AnimPlayWithEffect:
                        {
                            UInt64 targetCode = 0;
                            uint animID = 0;
                            uint skillID = 0;
                            string effectPath = string.Empty;
                            using( var reader = cmd.CreateReader() )
                            {
                                animID = reader.Read<uint>();
                                targetCode = reader.Read<UInt64>();
                                skillID = reader.Read<uint>();
                                effectPath = reader.Read<string>();
                            }

                            // The fields are written in the same order they were read, which is
                            // also the order ActionCmd_Translate reads them back.
                            var actionCmd = ActionCmd.New();
                            actionCmd.m_period = 60.0f;
                            actionCmd.m_overTime = 60.0f;
                            ActionCmdEx.SetId(actionCmd, ActionCmdId.AnimPlayWithEffect);
                            using( var writer = actionCmd.CreateWriter() )
                            {
                                writer.Write<uint>(animID);
                                writer.Write<UInt64>(targetCode);
                                writer.Write<uint>(skillID);
                                writer.Write<string>(effectPath);
                            }
                            actionCmd.SetUserData(null);
                            tmpList.Add(actionCmd);
                            Game.Sig.PetRoundBattle.emit_PetUseSkill(code, (int)skillID);
                        }
                        break;
                    case ActionCmdId.FaceTo:
                    case ActionCmdId.ChangeDirection:
                        break;
                    case ActionCmdId.Dash:
                        {
                            tmpList.Add(cmd);
                        }
                        break;
                    default:
                        {
                            tmpList.Add(cmd);
                        }
                        break;
                }
            }

            // Runs only when some command survived: the running action is stopped, a NoAction is
            // queued first, and then the new commands follow in order, all as passive actions.
            if (tmpList.Count > 0)
            {
                actionCmdController.StopAction();
                var faceToCmd = ActionCmd.New();
                ActionCmdEx.SetId(faceToCmd, ActionCmdId.NoAction);
                actionCmdController.QueuePassiveAction(faceToCmd);

                for (int i = 0; i < tmpList.Count; ++i)
                {
                    actionCmdController.QueuePassiveAction(tmpList[i]);
                }
            }

            return true;
        }

        /// <summary>
        /// Number of consecutive stalled translate calls tolerated before a move gives up: 30 for a
        /// locally controlled character, 60 for others.
        /// </summary>
        int GetMaxMovingBlockFrame()
        {
            return IsLocal() ? 30 : 60;
        }

        /// <summary>
        /// For a remote character, a stuck move snaps it onto the ground at the segment end and
        /// turns it to face along the segment; local characters stay where they are.
        /// </summary>
        void FixMovingBlockError(ref Vector2 start, ref Vector2 end)
        {
            if (!IsLocal())
            {
                RayCastToGroundXOZ(end);
                SetDirection2d(end - start, false);
            }
        }

    /// <summary>
    /// Converts the controller's current action into the control command the FSM executes on this
    /// call, reading the action's data and writing cmd in a fixed field order for each action id.
    /// Move actions also check for arrival and for being stuck, switching cmd to MoveStop and
    /// letting the controller continue. Unknown ids go to the base class. Returns false at once if
    /// the action or the controller is missing.
    /// </summary>
    public override bool ActionCmd_Translate(ActionCmd action, CtrCmd cmd)
    {
            bool ret = false;
            if (action == null || actionCmdController == null || actionCmdController.imp == null)
            {
                return ret;
            }

            ActionCmdId actionId = (ActionCmdId)action.m_id;
            switch (actionId)
            {
                case ActionCmdId.MoveNavTo:
                {
                    // MoveNavTo keeps its progress in registers. The current segment index is
                    // stored on the action. On the controller, register 1 holds the last seen
                    // position and register 2 the stalled-call count.
                    var current = actionCmdController.imp.GetCurrent();
                    var path = action.GetUserData() as List<Vector2>;
                    if (path != null && path.Count > 1)
                    {
                        var curIdx = 0;
                        var cur2d = new Vector2(this.transform.position.x, this.transform.position.z);
                        current.TryGetRegs(0, out curIdx);

                        using( var writer = cmd.CreateWriter() )
                        {

                            // check move to current target or next target
                            var lastPos = actionCmdController.imp.GetRegs(1, cur2d);
                            var lastUpdateFrame = actionCmdController.imp.GetRegs(2, 0);

                            var tag = path[curIdx];
                            var tag2 = path[curIdx + 1];

                            var b_dir = tag2 - cur2d;

                            while (true)
                            {
                                // Arrival test: the dot product of the segment direction with the
                                // vector from here to the segment end drops to Epsilon_Move or
                                // below once the mover reaches or passes the end. Example: on
                                // segment (0,0)→(10,0) at (10.2,0), (10,0)·(-0.2,0) = -2, so the
                                // next segment is taken, or MoveStop is issued on the last one.
                                var a_dir = tag2 - tag;
                                if (MathLib.VectorDot(ref a_dir, ref b_dir) <= Epsilon_Move)
                                {
                                    var tmpIdx = curIdx + 1;
                                    if (tmpIdx >= path.Count - 1)
                                    {
                                        ActionCmdEx.SetId(cmd, ActionCmdId.MoveStop);
                                        ret = true;
                                        current.Continue();
                                        break;
                                    }
                                    else
                                    {
                                        // Advancing resets the stalled count and the last
                                        // position. The command written below still carries the
                                        // segment read at entry, and the next call uses the new
                                        // index.
                                        actionCmdController.imp.SetRegs(0, tmpIdx);
                                        actionCmdController.imp.SetRegs(1, cur2d);
                                        actionCmdController.imp.SetRegs(2, 0);
                                    }
                                }

                                ActionCmdEx.SetId(cmd, ActionCmdId.MoveTo);
                                writer.Write(ref tag);
                                writer.Write(ref tag2);
                                break;
                            }

                            // count blocking time
                            if (ActionCmdEx.GetId(cmd) == ActionCmdId.MoveTo)
                            {
                                actionCmdController.imp.SetRegs(1, cur2d);
                                if (lastUpdateFrame < GetMaxMovingBlockFrame())
                                {
                                    var state = fsm.GetCurrentState();
                                    if (state != null && state.GetId() == (uint)EntityState.Move && cur2d == lastPos)
                                    {
                                        var move = state as Move;
                                        if (move.moveSpeed > 0)
                                        {
                                            actionCmdController.imp.SetRegs(2, lastUpdateFrame + 1);
                                        }
                                    }
                                }
                                else
                                {
                                    var curstate = fsm.GetCurrentState();
                                    FixMovingBlockError(ref tag, ref tag2);
                                    ret = true;
                                    ActionCmdEx.SetId(cmd, ActionCmdId.MoveStop);
                                    current.Continue();
                                }

                            }
                        }
                    }
                }
                    break;
                // Single-segment move. It reads the two points written by path actions and stops
                // when the projection test shows the second point reached. Otherwise it re-emits
                // the segment and counts stalls as MoveNavTo does, keeping the last position in
                // the action's register 0 and the count in the controller's register 1.
                case ActionCmdId.MoveTo:
                {
                    using( var reader = action.CreateReader() )
                    using( var writer = cmd.CreateWriter() )
                    {
                        var target = reader.Read<Vector2>();
                        var pos = reader.Read<Vector2>();

                        var current = actionCmdController.imp.GetCurrent();

                        Vector2 lastPos = Vector2.zero;
                        var cur2d = MathLib.ToVector2_XOZ(this.transform.position);
                        if (!current.TryGetRegs(0, out lastPos))
                        {
                        }

                        var lastUpdateFrame = actionCmdController.imp.GetRegs(1, 0);

                        var t = pos - target;
                        var v = pos - cur2d;
                        // Same test as MoveNavTo: with target (0,0), pos (10,0) and the mover at
                        // (10.5,0), t = (10,0) and v = (-0.5,0) give -5, so the move stops.
                        if (MathLib.VectorDot(ref t, ref v) <= Epsilon_Move)
                        {
                            ActionCmdEx.SetId(cmd, ActionCmdId.MoveStop);
                            current.Continue();
                            ret = true;
                        }
                        else
                        {
                            ActionCmdEx.SetId(cmd, ActionCmdId.MoveTo);
                            actionCmdController.imp.SetRegs(0, cur2d);
                            writer.Write(ref target);
                            writer.Write(ref pos);

                            if (lastUpdateFrame < GetMaxMovingBlockFrame())
                            {
                                var state = fsm.GetCurrentState();
                                if (state != null && state.GetId() == (uint)EntityState.Move && cur2d == lastPos)
                                {
                                    var move = state as Move;
                                    if (move.moveSpeed > 0)
                                    {
                                        actionCmdController.imp.SetRegs(1, lastUpdateFrame + 1);
                                    }
                                }
                            }
                            else
                            {
                                FixMovingBlockError(ref target, ref pos);
                                ret = true;
                                ActionCmdEx.SetId(cmd, ActionCmdId.MoveStop);
                                current.Continue();
                            }
                        }
                    }
                }
                break;
                // Straight move with a reset flag. It uses the same arrival test, against
                // Epsilon_MoveToDisSq, but counts no stalls; otherwise the three fields are passed
                // on unchanged.
                case ActionCmdId.SimpleMove:
                {
                    using( var reader = action.CreateReader() )
                    using( var writer = cmd.CreateWriter() )
                    {
                        var target = reader.Read<Vector2>();
                        var pos = reader.Read<Vector2>();
                        var resetflag = reader.Read<uint>();

                        var current = actionCmdController.imp.GetCurrent();

                        Vector2 lastPos = Vector2.zero;
                        var cur2d = MathLib.ToVector2_XOZ(this.transform.position);
                        float sqrDist = Vector2.Dot(pos - target, pos - cur2d);

                        if (sqrDist <= Epsilon_MoveToDisSq)
                        {
                            ActionCmdEx.SetId(cmd, ActionCmdId.MoveStop);
                            current.Continue();
                            ret = true;
                        }
                        else
                        {
                            ActionCmdEx.SetId(cmd, ActionCmdId.SimpleMove);
                            writer.Write(target);
                            writer.Write(pos);
                            writer.Write(resetflag);
                        }
                    }
                }
                break;
                // Reads the stop point and snaps onto it when it differs from the current position
                // and this is the last queued action. If a MoveTo or MoveNavTo follows, the
                // controller continues without snapping; otherwise the character snaps to the stop
                // point here.
                case ActionCmdId.MoveStop:
                {
                    var disPos = position2d;
                    using( var reader = action.CreateReader() )
                    {
                        disPos = reader.Read<Vector2>();
                    }
                    ActionCmdEx.SetId(cmd, ActionCmdId.MoveStop);

                    var dist = (disPos - position2d).sqrMagnitude;
                    if (dist != 0)
                    {
                        if (actionCmdController.imp.IsExecutingTheLastAction())
                        {
                            RayCastToGroundXOZ(disPos);
                        }
                    }

                    if (actionCmdController.imp.NextIs((id) => { return id == ActionCmdId.MoveTo || id == ActionCmdId.MoveNavTo; }))
                    {
                        var curAction = actionCmdController.imp.GetCurrent();
                        curAction.Continue();
                    }
                    else
                    {
                        RayCastToGroundXOZ(disPos);
                    }

                    ret = true;
                }
                break;
                // Skill commands are copied field by field: instance id, skill id, then a count
                // followed by that many target codes. Reader and writer must agree on this order,
                // so a change on one side needs the same change on the other.
                case ActionCmdId.UseSkill:
                {
                    using( var reader = action.CreateReader() )
                    {
                        var skillInstID = reader.Read<uint>();
                        var skillID = reader.Read<uint>();

                        ActionCmdEx.SetId(cmd, ActionCmdId.UseSkill);
                        using( var writer = cmd.CreateWriter() )
                        {
                            writer.Write<uint>(skillInstID);
                            writer.Write<uint>(skillID);
                            var targetCount = reader.Read<uint>();
                            writer.Write<uint>(targetCount);

                            for (int i = 0; i < targetCount; ++i)
                            {
                                var targetID = reader.Read<UInt64>();
                                writer.Write<UInt64>(targetID);
                            }
                        }
                    }
                }
                    break;

                // Like UseSkill, with a phase value between the skill id and the target count.
                case ActionCmdId.Prepare:
                {
                    using( var reader = action.CreateReader() )
                    {
                        var skillInstID = reader.Read<uint>();
                        var skillId = reader.Read<uint>();
                        var phase = reader.Read<uint>();
                        ActionCmdEx.SetId(cmd, ActionCmdId.Prepare);
                        using( var writer = cmd.CreateWriter() )
                        {
                            writer.Write<uint>(skillInstID);
                            writer.Write<uint>(skillId);
                            writer.Write<uint>(phase);
                            var targetCount = reader.Read<uint>();
                            writer.Write<uint>(targetCount);
                            for (int i = 0; i < targetCount; ++i)
                            {
                                var targetID = reader.Read<UInt64>();
                                writer.Write<UInt64>(targetID);
                            }
                        }
                    }
                }
                    break;

                case ActionCmdId.AnimPlayWithEffect:
                {
                    using( var reader = action.CreateReader() )
                    {
                        var animID = reader.Read<uint>();
                        UInt64 targetCode = reader.Read<UInt64>();
                        var skillID = reader.Read<uint>();
                        var effectPath = reader.Read<string>();


                        ActionCmdEx.SetId(cmd, ActionCmdId.AnimPlayWithEffect);
                        using( var writer = cmd.CreateWriter() )
                        {
                            writer.Write<uint>(animID);
                            writer.Write<UInt64>(targetCode);
                            writer.Write<uint>(skillID);
                            writer.Write<string>(effectPath);
                        }
                    }
                }
                    break;

                // Handled without writing cmd, and reported as true like the stop cases.
                case ActionCmdId.ChangeDirection:
                    ret = true;
                    break;

                case ActionCmdId.PlayAnim:
                {
                    using( var reader = action.CreateReader() )
                    {
                        var name = reader.Read<string>();
                        var enable = reader.Read<bool>();
                        var norTime = reader.Read<float>();

                        ActionCmdEx.SetId(cmd, ActionCmdId.PlayAnim);
                        using( var writer = cmd.CreateWriter() )
                        {
                            writer.Write<string>(name);
                            writer.Write<bool>(enable);
                            writer.Write<float>(norTime);
                        }
                    }
                }
                    break;


            default:
                {
                    ret = base.ActionCmd_Translate(action, cmd);
                }
                    break;

            }

            return ret;
        }

        #endregion

        /// <summary>
        /// Writes the table entry into value and also returns it. Both indices must be below 26,
        /// the size of the table.
        /// </summary>
        protected override bool QueryTransAble(uint src, uint dest, ref bool value)
        {
            value = s_TransTable.m_stateTransTable[src, dest];
            return value;
        }

        #region PFsm

        /// <summary>
        /// True for every pair not marked TF_ENABLE.
        /// </summary>
        public bool IsPMutex(uint src, uint dest)
        {
            return s_stateTable.m_matrix[src, dest] != (byte)EStateTransAbleFlag.TF_ENABLE; ;
        }

        /// <summary>
        /// True unless the pair is marked TF_NO_ENABLE; the table built below writes only TF_MUTEX
        /// and TF_ENABLE.
        /// </summary>
        public bool IsPTransAble(uint src, uint dest)
        {
            return s_stateTable.m_matrix[src, dest] != (byte)EStateTransAbleFlag.TF_NO_ENABLE;
        }

        /// <summary>
        /// Pair matrix for priority states, sized by RoleState.kMaxPriority. Each state is mutex
        /// with itself and every other pair is enabled, except Immunity and Invincible, which
        /// exclude each other both ways. Example: Dizzy with Dizzy is mutex, while Dizzy with
        /// Silence is enabled.
        /// </summary>
        private class PStateTable
        {
            public byte[,] m_matrix = new byte[(int)RoleState.kMaxPriority, (int)RoleState.kMaxPriority];

            public PStateTable()
            {
                for (int i = 0; i < (int)RoleState.kMaxPriority; i++)
                {
                    for (int j = 0; j < (int)RoleState.kMaxPriority; j++)
                    {
                        m_matrix[i, j] = i == j ? (byte)EStateTransAbleFlag.TF_MUTEX : (byte)EStateTransAbleFlag.TF_ENABLE;
                    }
                }

                m_matrix[(int)RoleState.Immunity, (int)RoleState.Invincible] = (byte)EStateTransAbleFlag.TF_MUTEX;
                m_matrix[(int)RoleState.Invincible, (int)RoleState.Immunity] = (byte)EStateTransAbleFlag.TF_MUTEX;
            }
        }

        public int StateCount()
        {
            return 18;
        }

        /// <summary>
        /// Factory for priority states: each listed RoleState gets a new PFSM state built with the
        /// same id. Any other id returns null, so callers must check the result.
        /// </summary>
        public virtual PFSM.StateBase CreateSateByID(uint id)
        {
            switch ((RoleState)id)
            {
                case RoleState.Invincible:
                    return new PFSM.StateInvincible(id);
                case RoleState.PKProtect:
                    return new PFSM.StatePKProtect(id);
                case RoleState.Dizzy:
                    return new PFSM.StateDizzy(id);
                case RoleState.Freeze:
                    return new PFSM.StateFreeze(id);
                case RoleState.Deform:
                    return new PFSM.StateDeform(id);
                case RoleState.Silence:
                    return new PFSM.StateSilence(id);
                case RoleState.Disarm:
                    return new PFSM.StateDisarm(id);
                case RoleState.Blur:
                    return new PFSM.StateBlur(id);
                case RoleState.TransformTo:
                    return new PFSM.StateTransformTo(id);
                case RoleState.TransformBack:
                    return new PFSM.StateTransformBack(id);
                case RoleState.Immunity:
                    return new PFSM.StateImmunity(id);
                case RoleState.MonsterWalk:
                    return new PFSM.StateMonsterWalk(id);
                case RoleState.MonsterRun:
                    return new PFSM.StateMonsterRun(id);
                case RoleState.Repel:
                    return new PFSM.StateRepel(id);
                case RoleState.Catch:
                    return new PFSM.StateCatch(id);
                case RoleState.RedName:
                    return new PFSM.StateRedName(id);
                case RoleState.NoMove:
                    return new PFSM.StateNoMove(id);
                default:
                    break;
            }

            return null;
        }
        #endregion
    }
}
