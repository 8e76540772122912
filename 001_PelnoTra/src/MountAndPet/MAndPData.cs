/*
 * Holds the per-pet data record used by the mount and pet panels, a node for each upgradeable
 * property, and a comparer for sorting pet skills. SetUpProps copies values received as AddProp
 * entries into the matching UpPropsList nodes by key. SkillComparer puts Normal-type skills first,
 * then orders by unlock flag, then by skill index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Network;
using Network.Messages;
using Database;
using UICommon;
using Locale;

namespace MountAndPet
{
    public class MAPNode
    {
        public ushort ID = 0;
        public byte reBorn = 0;
        public bool IsLight = false;
        public TState Status;
        public List<PetSkillBaseInfo> SkillList;
        public Dictionary<uint, double> skillCD;
        public ulong Time = 0;
        public bool IsSpecial = false;
        public byte Star = 1;
        public string Name = string.Empty;
        public string Descrip = string.Empty;
        public int Icon = 0;
        public int UIModelPath = 0;
        public float UIModelScale = 1f;
        public string GetDes = string.Empty;
        public byte Quality = 0;
        public float Speed = 0f;
        public float StrongRate = 0f;
        public float ConvertRate = 0f;
        public List<PropsDefine> AttributeList = new List<PropsDefine>();
        public List<UpPropsNode> UpPropsList = new List<UpPropsNode>();
        public int Index;
        public int BattleValue = 0;
        public List<ushort> LockPetSkill = new List<ushort>();
        public List<AddProp> UpTempList;

        /// <summary>
        /// Only updates nodes already in UpPropsList. A key with no matching node is ignored and no
        /// node is added. Only the first node with a matching key receives the value.
        /// </summary>
        public void SetUpProps(List<AddProp> ary)
        {
            if (ary == null)
            {
                return;
            }
            for (int i = 0; i < ary.Count; i++)
            {
                AddProp temp = ary[i];
                for (int j = 0; j < UpPropsList.Count; j++)
                {
                    UpPropsNode node = UpPropsList[j];
                    if (node.Key == temp.m_prop)
                    {
                        // The incoming value is cast to float before it is stored.
                        node.Value = (float)temp.m_value;
                        break;
                    }
                }
            }
        }
    }

    public class UpPropsNode
    {
        public byte Key;
        public float Value;
        public float MaxValue;
        public int MaxBattleValue;
    }

    internal class SkillComparer : IComparer<PetSkillBaseInfo>
    {
        public int Compare(PetSkillBaseInfo x, PetSkillBaseInfo y)
        {
            // A Normal skill sorts ahead of any other type. Two skills of the same type, or two
            // non-Normal skills, fall through to the unlock and index comparison.
            if (x.m_petSkillType != y.m_petSkillType && x.m_petSkillType == (int)SkillDefine.SkillType.Normal)
            {
                return -1;
            }
            else if (x.m_petSkillType != y.m_petSkillType && y.m_petSkillType == (int)SkillDefine.SkillType.Normal)
            {
                return 1;
            }
            // The larger m_petSkillIsUnlock value sorts first. When those are equal, the lower
            // m_petSkillIndex comes first; for example, index 2 against 5 gives 2 - 5 = -3, so 2
            // sorts before 5.
            return x.m_petSkillIsUnlock == y.m_petSkillIsUnlock ? x.m_petSkillIndex - y.m_petSkillIndex : y.m_petSkillIsUnlock - x.m_petSkillIsUnlock;
        }
    }
}
