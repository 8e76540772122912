/*
 * Builds the list of power-improvement hints. Each row belongs to one ImprovePower table entry
 * whose related menu is active, and shows a description and a current/target progress bar.
 * UpdatePageInfo walks the table keys one per frame and dispatches on the entry's Type to a Set*
 * method. That method gathers counts from the relevant manager and ends in SetPageInfo, which
 * either copies the hidden template row or refreshes the row already made for that id. SetHaveInfo
 * and SetIsAllFinish are shared helpers that turn a list of levels into a highest value, a count
 * at that value and the next target. UpdateAll restarts the walk from the first key so existing
 * rows are refreshed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ImproveFoece
{
    public class BeStrong : MonoBehaviour
    {
        /// <summary>
        /// Cases for dbInfo.Type, which is cast straight from the table integer. None is 0 and each
        /// later name takes the next integer, so the order must match the table. None, or any value
        /// outside the list, produces no row.
        /// </summary>
        private enum BeStrongType
        {
            None,
            EquipLv,
            EquipQuality,
            EquipImprove,
            TransformLv,
            Gem,
            PetQuality,
            PetImprove,
            PetTransform,
            SuperWeaponLv,
            SuperSkillLv,
            WingLv,
        }
        /// <summary>
        /// Position in the ImprovePower key list, shared by every UpdatePageInfo run. OnEnable does
        /// not reset it, so enabling again resumes where the last run stopped. After a full pass
        /// nothing more is added until UpdateAll sets it back to 0.
        /// </summary>
        private int loadNum;
        /// <summary>
        /// Number of rows created so far; it gives each new row its slot 120 units below the
        /// previous one. Refreshing an existing row leaves it unchanged.
        /// </summary>
        private int index;

        private GameObject parent;
        private GameObject clone;
		private UISprite iconSpr;
		private UILabel nameLab;
        private UILabel descLab;
        private UILabel progressLab;
        private UISprite proGressSpr;
		/// <summary>
		/// Rows already created, keyed by ImprovePower id, so a later pass updates them in place
		/// instead of adding duplicates.
		/// </summary>
		private Dictionary<int, Transform> addClone = new Dictionary<int, Transform>();

        private void Awake()
        {
            parent = transform.FindChild("List/Grid").gameObject;
            Transform clone_trans = transform.FindChild("Clone");
            // The template is parked at an off-screen position and deactivated; SetPageInfo fills
            // its labels, copies it and activates the copy.
            clone_trans.position = HUD.HUDHelper.HUD_Impossible_Position;
            clone = clone_trans.gameObject;
            clone.SetActive(false);
			iconSpr = clone_trans.FindChild("Icon").GetComponent<UISprite>();
            nameLab = clone_trans.FindChild("Name").GetComponent<UILabel>();
            descLab = clone_trans.FindChild("Prompt").GetComponent<UILabel>();
            progressLab = clone_trans.FindChild("Bar/Label").GetComponent<UILabel>();
			proGressSpr = clone_trans.FindChild("Bar/Sprite").GetComponent<UISprite>();
        }

        private void OnEnable()
        {
            StartCoroutine(UpdatePageInfo());
        }

        public void UpdateAll()
        {
            loadNum = 0;
            // Starts only when active in the hierarchy, because a coroutine cannot run on an
            // inactive object. Otherwise the reset loadNum makes the next OnEnable do the full
            // refresh.
            if (gameObject.activeInHierarchy) StartCoroutine(UpdatePageInfo());
        }

        IEnumerator UpdatePageInfo()
        {
            List<int> keys = Database.ImprovePower.GetKeys(true);
            while (loadNum < keys.Count)
            {
                var dbInfo = Database.ImprovePower.Get(keys[loadNum]);
                // Entries whose Relation_UI menu is not active are skipped without waiting a
                // frame, so only rows that are built cost a frame.
                if (dbInfo == null || !MainMenuPanel.IsMenuActive((TMenuType)dbInfo.Relation_UI))
                {
                    loadNum++;
                    continue;
                }
                switch ((BeStrongType)dbInfo.Type)
                {
                    case BeStrongType.EquipLv: SetEquipLv(dbInfo); break;
                    case BeStrongType.EquipQuality: SetEquipQuality(dbInfo); break;
                    case BeStrongType.EquipImprove: SetEquipImprove(dbInfo); break;
                    case BeStrongType.TransformLv: SetTransformLv(dbInfo); break;
                    case BeStrongType.Gem: SetGem(dbInfo); break;
                    case BeStrongType.PetQuality: SetPetQuality(dbInfo); break;
                    case BeStrongType.PetImprove: SetPetImprove(dbInfo); break;
                    case BeStrongType.PetTransform: SetPetTransform(dbInfo); break;
                    case BeStrongType.SuperWeaponLv: SetSuperWeaponLv(dbInfo); break;
                    case BeStrongType.SuperSkillLv: SetSuperWeaponSkillLv(dbInfo); break;
                    case BeStrongType.WingLv: SetWingLv(dbInfo); break;
                }
                // Spreads the row building over frames. loadNum advances only after the wait, so
                // if the object is disabled during it, the same entry is handled again on the next
                // enable and addClone turns that into an update.
                yield return new WaitForEndOfFrame();
                loadNum++;
            }
        }

        /// <summary>
        /// Shows desc and curPro/allPro for one entry; the bar fill is the ratio, e.g. 3 of 6 gives
        /// 0.5.
        /// </summary>
        private void SetPageInfo(Database.ImprovePower dbInfo, string desc, int curPro, int allPro)
        {
            Transform clone_trans;
            if (addClone.TryGetValue(dbInfo.id, out clone_trans))
            {
                // For an existing row only the description and progress change; the name, icon and
                // click handler keep the values set when it was created.
                clone_trans.FindChild("Prompt").GetComponent<UILabel>().text = desc;
                clone_trans.FindChild("Bar/Label").GetComponent<UILabel>().text = string.Concat(curPro, "/", allPro);
                clone_trans.FindChild("Bar/Sprite").GetComponent<UISprite>().fillAmount = (float)curPro / allPro;
                return;
            }
            // The template's labels and icon are written first because NGUITools.AddChild copies
            // the template as it is at that moment.
            nameLab.text = dbInfo.name;
            descLab.text = desc;
            progressLab.text = string.Concat(curPro, "/", allPro);
            proGressSpr.fillAmount = (float)curPro / allPro;
            UIResourPath.SetAllIcon(ResourceType.Item, iconSpr, dbInfo.icon.ToString());
            GameObject go = NGUITools.AddChild(parent, clone);
            if (go != null)
            {
                go.SetActive(true);
                clone_trans = go.transform;
                addClone[dbInfo.id] = clone_trans;
                clone_trans.localPosition = new Vector3(0, -120 * index, 0);
                // Opens the related menu through ImproveForcePanel.OpenOtherPanel, which also
                // hides the whole panel until that menu closes.
                UIEventListener.Get(clone_trans.FindChild("Btn").gameObject).onClick = delegate(GameObject _go)
                {
                    ImproveForcePanel.OpenOtherPanel((TMenuType)dbInfo.Relation_UI);
                };
                index++;
            }
        }

        /// <summary>
        /// Counts worn items whose Equipment table level reaches the level from GetMaxParameter for
        /// the player's level, out of the opened slot count. Items with no table row are not
        /// counted. For example, 4 qualifying items in 8 opened slots shows 4/8. No row is made
        /// when the worn container or its item map is missing.
        /// </summary>
        private void SetEquipLv(Database.ImprovePower dbInfo)
        {
            Goods.BackpackInfo backpackInfo = Singleton<Goods.BackpackInfoManager>.Instance.GetBackpackInfoByType(Goods.ContainerType.Item_Location_Dress);
            if (backpackInfo == null || backpackInfo.m_goodsOfUid == null) return;
            int allNum = backpackInfo.m_openedCount;
            int curNum = 0;
            int userLv = dbInfo.GetMaxParameter(ItemCheck.GetLevel);
            foreach (var info in backpackInfo.m_goodsOfUid.Values)
            {
                Database.Equipment dbInfo2 = Database.Equipment.Get((int)info.m_id);
                if (dbInfo2 == null || dbInfo2.EquipLevel < userLv) continue;
                curNum++;
            }
            SetPageInfo(dbInfo, string.Format(dbInfo.Description, userLv), curNum, allNum);
        }

        /// <summary>
        /// Finds the highest quality among worn equipment and how many items have it, then lets
        /// SetIsAllFinish move the target on. The description gets that quality's colour and name.
        /// </summary>
        private void SetEquipQuality(Database.ImprovePower dbInfo)
        {
            Goods.BackpackInfo backpackInfo = Singleton<Goods.BackpackInfoManager>.Instance.GetBackpackInfoByType(Goods.ContainerType.Item_Location_Dress);
            if (backpackInfo == null || backpackInfo.m_goodsOfUid == null) return;
            int allNum = backpackInfo.m_openedCount;
            int curQ = 0;
            int curNum = 0;
            foreach (var info in backpackInfo.m_goodsOfUid.Values)
            {
                Goods.EquipInfo equip = info as Goods.EquipInfo;
                if (equip == null) continue;
                SetHaveInfo(ref curNum, ref curQ, equip.m_quality);
            }
            SetIsAllFinish(ref curNum, ref curQ, allNum, dbInfo);
            SetPageInfo(dbInfo, string.Format(dbInfo.Description, Goods.GoodsValue.GetRGBColor(curQ), Goods.GoodsValue.GetQualityColorName(curQ)), curNum, allNum);
        }

        /// <summary>
        /// Works on refine levels with a fixed total of 8. The next target is looked up only while
        /// the highest refine level is below the player's level. Otherwise the row shows that
        /// highest level and how many pieces have it.
        /// </summary>
        private void SetEquipImprove(Database.ImprovePower dbInfo)
        {
            int needValue = 0;
            int curNum = 0;
            int allNum = 8;
            List<Network.Messages.EquipRefineLevel> equipInfos = Singleton<EquipRefiningManager>.Instance.equipRefines;
            if (equipInfos != null)
            {
                for (int i = 0; i < equipInfos.Count; i++)
                {
                    if (equipInfos[i] == null) continue;
                    SetHaveInfo(ref curNum, ref needValue, equipInfos[i].m_level);
                }
            }
            if (needValue < ItemCheck.GetLevel) SetIsAllFinish(ref curNum, ref needValue, allNum, dbInfo);
            SetPageInfo(dbInfo, string.Format(dbInfo.Description, needValue), curNum, allNum);
        }

        /// <summary>
        /// The total is the number of TransformCard rows for the player's career. The highest wake
        /// level and its count come from TransformManager. No row is made when wakeInfos is null.
        /// </summary>
        private void SetTransformLv(Database.ImprovePower dbInfo)
        {
            List<Network.Messages.WakeInfo> infos = Singleton<TransformManager>.Instance.wakeInfos;
            if (infos == null) return;
            int curValue = 0;
            int curNum = 0;
            int allNum = 0;
            List<int> keys = Database.TransformCard.GetKeys(false);
            for (int i = 0; i < keys.Count; i++)
            {
                Database.TransformCard transInfo = Database.TransformCard.GetByIdAndLevel(keys[i]);
                if (transInfo == null || transInfo.Class != ItemCheck.GetCareer) continue;
                allNum++;
            }
            for (int i = 0; i < infos.Count; i++)
            {
                if (infos[i] == null) continue; 
                SetHaveInfo(ref curNum, ref curValue, infos[i].m_level);
            }
            SetIsAllFinish(ref curNum, ref curValue, allNum, dbInfo);
            SetPageInfo(dbInfo, string.Format(dbInfo.Description, curValue), curNum, allNum);
        }

        /// <summary>
        /// Only slots whose OpenLevel the player has reached count toward the total. Of those, a
        /// slot with a zero UID or ID is empty and adds nothing. The value compared is the gem
        /// item's useParam3; e.g. 5 open slots holding gems with 3, 3 and 2 give value 3 and count
        /// 2 before SetIsAllFinish.
        /// </summary>
        private void SetGem(Database.ImprovePower dbInfo)
        {
            List<Diamond.DiamondInfo> infos = Singleton<Diamond.DiamondManager>.Instance.DiamondAry;
            if (infos == null) return;
            int curValue = 0;
            int curNum = 0;
            int allNum = 0;
            for (int i = 0; i < infos.Count; i++)
            {
                var info = infos[i];
                if (info == null || info.OpenLevel > ItemCheck.GetLevel) continue;
                allNum++;
                if (info.UID == 0 || info.ID == 0) continue;
                Database.Item item = Database.Item.Get((int)info.ID);
                if (item == null) continue;
                SetHaveInfo(ref curNum, ref curValue, item.useParam3);
            }
            SetIsAllFinish(ref curNum, ref curValue, allNum, dbInfo);
            SetPageInfo(dbInfo, string.Format(dbInfo.Description, allNum, curValue), curNum, allNum);
        }

        /// <summary>
        /// Treats the battle pet as a single item: 1/1 at its quality, or 0/1 at quality 0 when
        /// there is none, before SetIsAllFinish picks the target.
        /// </summary>
        private void SetPetQuality(Database.ImprovePower dbInfo)
        {
            int curValue = 0;
            int curNum = 0;
            int allNum = 1;
            var curPet = Singleton<MountAndPet.MAndPManager>.Instance.CurBattleInfo;
            if (curPet != null)
            {
                curValue = curPet.Quality;
                curNum = 1;
            }
            SetIsAllFinish(ref curNum, ref curValue, allNum, dbInfo);
            SetPageInfo(dbInfo, string.Format(dbInfo.Description, Goods.GoodsValue.GetRGBColor(curValue), Goods.GoodsValue.GetQualityColorName(curValue)), curNum, allNum);
        }

        /// <summary>
        /// Progress is the battle pet's star count against MaxStarLevel, or 0 when there is no
        /// battle pet.
        /// </summary>
        private void SetPetImprove(Database.ImprovePower dbInfo)
        {
            int curValue = 0;
            int curNum = 0;
            int allNum = Singleton<MountAndPet.MAndPManager>.Instance.MaxStarLevel;
            var curPet = Singleton<MountAndPet.MAndPManager>.Instance.CurBattleInfo;
            if (curPet != null)
            {
                curNum = curPet.Star;
                curValue = curNum;
                int nextParameter = dbInfo.GetMinParameter(curNum);
                if (nextParameter != 0) curValue = nextParameter;
            }
            // Splits the max star level by 11: the quotient picks the quality name and half the
            // remainder follows it. E.g. 30 gives GetQualityName(2) followed by 4 (30 % 11 = 8, 8
            // / 2 = 4).
            string maxStarText = string.Format("{0}{1}", Goods.GoodsValue.GetQualityName(allNum / 11), allNum % 11 / 2);
            SetPageInfo(dbInfo, string.Format(dbInfo.Description, maxStarText), curNum, allNum);
        }

        /// <summary>
        /// Progress is the battle pet's reborn level against MaxRebornLevel, or 0 when there is no
        /// battle pet.
        /// </summary>
        private void SetPetTransform(Database.ImprovePower dbInfo)
        {
            int curValue = 0;
            int curNum = 0;
            int allNum = Singleton<MountAndPet.MAndPManager>.Instance.MaxRebornLevel;
            var curPet = Singleton<MountAndPet.MAndPManager>.Instance.CurBattleInfo;
            if (curPet != null)
            {
                curNum = curPet.reBorn;
                curValue = curNum;
                int nextParameter = dbInfo.GetMinParameter(curNum);
                if (nextParameter != 0) curValue = nextParameter;
            }
            // The max is passed to the description split by 11; e.g. 25 gives 2 and 3.
            SetPageInfo(dbInfo, string.Format(dbInfo.Description, allNum / 11, allNum % 11), curNum, allNum);
        }

        /// <summary>
        /// Finds the highest weapon level among WeaponImproveManager's weapons and how many weapons
        /// reach it, out of weaponCount. The value starts at 1, so weapons at level 1 are counted
        /// even before a higher level appears.
        /// </summary>
        private void SetSuperWeaponLv(Database.ImprovePower dbInfo)
        {
            int curValue = 1;
            int curNum = 0;
            int allNum = WeaponImproveManager.weaponCount;
            Dictionary<int, WeaponImproveManager.WeaponInfo> weaponInfos = Singleton<WeaponImproveManager>.Instance.m_weaponInfo;
            if (weaponInfos != null)
            {
                foreach (var info in weaponInfos.Values)
                {
                    if (info == null) continue;
                    SetHaveInfo(ref curNum, ref curValue, info.weaponLv);
                }
            }
            SetIsAllFinish(ref curNum, ref curValue, allNum, dbInfo);
            SetPageInfo(dbInfo, string.Format(dbInfo.Description, curValue), curNum, allNum);
        }

        /// <summary>
        /// Same counting as SetSuperWeaponLv, applied to each weapon's skill level.
        /// </summary>
        private void SetSuperWeaponSkillLv(Database.ImprovePower dbInfo)
        {
            int curValue = 1;
            int curNum = 0;
            int allNum = WeaponImproveManager.weaponCount;
            Dictionary<int, WeaponImproveManager.WeaponInfo> weaponInfos = Singleton<WeaponImproveManager>.Instance.m_weaponInfo;
            if (weaponInfos != null)
            {
                foreach (var info in weaponInfos.Values)
                {
                    if (info == null) continue;
                    SetHaveInfo(ref curNum, ref curValue, info.skillLv);
                }
            }
            SetIsAllFinish(ref curNum, ref curValue, allNum, dbInfo);
            SetPageInfo(dbInfo, string.Format(dbInfo.Description, curValue), curNum, allNum);
        }

        /// <summary>
        /// Wing level and wing experience come from the player's base properties, defaulting to
        /// level 1 and 0 exp when props is null. A missing Wing row for the level leaves no row.
        /// </summary>
        private void SetWingLv(Database.ImprovePower dbInfo)
        {
            PelnoTra.RolePropertyComponent _prop = PelnoTra.LPersistentData.props;
            int curValue = _prop != null ? _prop.GetBaseProp<int>(RolebaseAttribute.WingLevel) : 1;
            int curNum = _prop != null ? _prop.GetBaseProp<int>(RolebaseAttribute.PriProp_WingExp) : 0;
            var showInfo = Database.Wing.Get(curValue);
            if (showInfo == null) return;
            // Groups levels into layers of 12 stages on a zero-based level. E.g. level 15 becomes
            // 14: layer 14 / 12 + 1 = 2, stage 14 % 12 + 1 = 3, with progress exp/showInfo.exp. A
            // negative exp in the row shows as the last stage of the previous layer at 1/1: level
            // 25 becomes 24, giving layer 23 / 12 + 1 = 2 and stage 12.
            curValue -= 1;
            int layer = (showInfo.exp >= 0 ? curValue : curValue - 1) / 12 + 1;
            int stage = showInfo.exp >= 0 ? curValue % 12 + 1 : 12;
            SetPageInfo(dbInfo, string.Format(dbInfo.Description, layer, stage),
                showInfo.exp >= 0 ? curNum : 1, showInfo.exp >= 0 ? showInfo.exp : 1);
        }

        /// <summary>
        /// cur:curInfo数量,value:curInfo属性,num:符合属性数量
        /// </summary>
        private void SetHaveInfo(ref int num, ref int curValue, int nextValue)
        {
            // Keeps the highest value seen and how many items have it. E.g. starting from 0 with
            // 3, 5, 5, 2: 3 sets value 3 and count 1, 5 sets value 5 and count 1, the second 5
            // makes count 2, and 2 changes nothing.
            if (nextValue > curValue)
            {
                curValue = nextValue;
                num = 1;
            }
            else if (nextValue == curValue)
            {
                num += 1;
            }
        }

        /// <summary>
        /// Turns the highest value and its count into the shown target. Below the entry's start
        /// parameter, the target becomes that start value with 0 reached. When every item is at the
        /// highest value (cur &gt;= all), the value from GetMinParameter becomes the target with 0
        /// reached, unless it is 0 or the same value, which leaves the row full. E.g. 6 of 6 at
        /// quality 3 with a next value of 4 shows 0/6 toward 4.
        /// </summary>
        private void SetIsAllFinish(ref int cur, ref int value, int all, Database.ImprovePower dbInfo)
        {
            int startLeve = dbInfo.GetStartParameter();
            if (value < startLeve)
            {
                cur = 0;
                value = startLeve;
            }
            else if (cur >= all)
            {
                int nextParameter = dbInfo.GetMinParameter(value);
                if (nextParameter != 0 && nextParameter != value)
                {
                    cur = 0;
                    value = nextParameter;
                }
            }
        }
    }
}
