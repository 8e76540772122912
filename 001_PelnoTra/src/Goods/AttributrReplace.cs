/*
 * Builds the list of affixes that could replace one affix on an equipped item. GetAllReplaceAffix
 * looks up the item's equipment row and collects one level-matched affix for each affix id that
 * shares the replaced affix's AffixType. It then narrows that one list in place by career, by
 * equipment type, and by clashes with the item's other affixes. Each filter walks the list
 * backwards, so RemoveAt does not skip the entry after a removal. The result is null when the item
 * or its equipment row is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Database;
using UnityEngine;

namespace Goods
{
    public static class AttributrReplace
    {
        public static List<EquipAffixes> GetAllReplaceAffix(EquipInfo equip, int affixId)
        {
            if (equip != null)
            {
                Equipment equipData = Equipment.Get((int)equip.m_id);
                if (equipData != null)
                {
                    // A Class of 0 on the equipment row falls back to ItemCheck.GetCareer, and the
                    // career filter below uses that value.
                    int career = (equipData.Class != 0) ? equipData.Class : ItemCheck.GetCareer;
                    EquipAffixes equipaffix = EquipAffixes.GetByIdAndLevel(affixId, equipData.ItemLevel);
                    // If the affix id has no row at the item level, equipaffix is null and
                    // SelectByAffix returns an empty list, so the caller gets an empty list, not
                    // null.
                    List<EquipAffixes> replaceAFfix = SelectByAffix(equipaffix, equipData.ItemLevel);
                    RemoveByCareer(replaceAFfix, career);
                    RemoveByType(replaceAFfix, equipData.Type);
                    RemoveByContain(replaceAFfix, equip, affixId, equipData.ItemLevel);
                    return replaceAFfix;
                }
            }
            return null;
        }

        private static List<EquipAffixes> SelectByAffix(EquipAffixes equipaffix, int level)
        {
            List<EquipAffixes> allEquipAffix = new List<EquipAffixes>();
            if (equipaffix != null)
            {
                // Walks every affix id from GetKeys. For each id, only the first non-null row from
                // GetById decides whether the id matches. GetEquipAffixesByLevel then picks the
                // row for the item level from that id's array.
                List<int> affixIDs = EquipAffixes.GetKeys(false);
                for (int i = 0; i < affixIDs.Count; i++)
                {
                    EquipAffixes[] equipAffixes = EquipAffixes.GetById(affixIDs[i]);
                    if (equipAffixes != null)
                    {
                        for (int j = 0; j < equipAffixes.Length; j++)
                        {
                            if (equipAffixes[j] != null)
                            {
                                // A Weight of 0 excludes the id even when its type matches.
                                if (equipAffixes[j].AffixType == equipaffix.AffixType && equipAffixes[j].Weight != 0)
                                {
                                    EquipAffixes equipAffix = EquipAffixes.GetEquipAffixesByLevel(equipAffixes, level);
                                    if (equipAffix != null)
                                        allEquipAffix.Add(equipAffix);
                                }
                                // This break sits outside the type test. A first row that fails
                                // the type or weight check therefore rejects the whole id without
                                // looking at its later rows.
                                break;
                            }
                        }
                    }
                }
            }
            return allEquipAffix;
        }

        private static void RemoveByCareer(List<EquipAffixes> equipAffix, int career)
        {
            for (int i = equipAffix.Count - 1; i >= 0; i--)
            {
                if (!JudgeCareer(equipAffix[i], career))
                {
                    equipAffix.RemoveAt(i);
                }
            }
        }

        private static bool JudgeCareer(EquipAffixes equipaffix, int career)
        {
            if (equipaffix != null)
            {
                int[] equipClass = equipaffix.equipClass;
                if (equipClass != null)
                {
                    // A first entry of 0 accepts every career. A null or empty equipClass accepts
                    // none, so such affixes are dropped. For example, {0} keeps the affix for
                    // career 3, while {2,5} drops it.
                    if (equipClass.Length > 0 && equipClass[0] == 0)
                        return true;

                    for (int i = 0, len = equipClass.Length; i < len; i++)
                    {
                        if (equipClass[i] == career)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private static void RemoveByType(List<EquipAffixes> equipAffix, int equipType)
        {
            for (int i = equipAffix.Count - 1; i >= 0; i--)
            {
                if (!JudgeType(equipAffix[i], equipType))
                {
                    equipAffix.RemoveAt(i);
                }
            }
        }

        private static bool JudgeType(EquipAffixes equipaffix, int equipType)
        {
            if (equipaffix != null)
            {
                int[] equiptype = equipaffix.equipType;
                if (equiptype != null)
                {

                    // Unlike JudgeCareer there is no wildcard here. The equipment type must appear
                    // in equipType exactly, and a null array rejects the affix.
                    for (int i = 0, len = equiptype.Length; i < len; i++)
                    {
                        if (equiptype[i] == equipType)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        private static void RemoveByLevel(List<EquipAffixes> equipAffix, int level)
        {
            List<int> exists = new List<int>();
            for (int i = equipAffix.Count - 1; i >= 0; i--)
            {
                i = i >= equipAffix.Count - 1 ? equipAffix.Count - 1 : i;
                if (!exists.Contains(equipAffix[i].AffixID))
                {
                    if (equipAffix[i].ItemLevel <= level)
                    {
                        EquipAffixes allAffix = equipAffix[i];
                        exists.Add(allAffix.AffixID);
                        for (int j = equipAffix.Count - 1; j >= 0; j--)
                        {
                            if (equipAffix[j] != allAffix && equipAffix[j].AffixID == allAffix.AffixID)
                            {
                                if (equipAffix[j].ItemLevel > allAffix.ItemLevel && equipAffix[j].ItemLevel <= level)
                                {
                                    equipAffix.Remove(allAffix);
                                    allAffix = equipAffix[j];
                                }
                                else
                                    equipAffix.RemoveAt(j);
                            }
                        }
                    }
                    else
                        equipAffix.RemoveAt(i);
                }
            }
        }

        private static void RemoveByContain(List<EquipAffixes> equipAffix, EquipInfo equip, int affixId, int equipLevel)
        {
            List<Info> info = equip.info;
            // With no info list the candidates are returned unfiltered by clashes.
            if (info == null)
                return;
            for (int i = 0; i < info.Count; i++)
            {
                // Only the item's other affixes with m_propType 2 or 3 are checked. The affix
                // being replaced is skipped, so it is never counted as a clash.
                if (info[i].m_affixId != affixId && (info[i].m_propType == 2 || info[i].m_propType == 3))
                {
                    EquipAffixes mEquipAffix = EquipAffixes.GetByIdAndLevel((int)info[i].m_affixId, equipLevel);
                    for (int j = equipAffix.Count - 1; j >= 0; j--)
                    {
                        // A candidate is removed if it shares a non-zero Conflict group with the
                        // existing affix at the item level, or if its PropType equals that affix's
                        // m_propKey. A Conflict of 0 means no group. For example, an existing
                        // affix with Conflict 4 removes every candidate whose Conflict is 4.
                        if ((mEquipAffix != null && mEquipAffix.Conflict != 0 && mEquipAffix.Conflict == equipAffix[j].Conflict)
                            || equipAffix[j].PropType == info[i].m_propKey)
                            equipAffix.RemoveAt(j);
                    }
                }
            }
        }
    }
}
