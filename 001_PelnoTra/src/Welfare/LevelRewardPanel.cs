/*
 * Lists level rewards as one row per LevelReward record, each with up to five item icons and a
 * claim button. Rows are cloned from a hidden template named Copy and named by level. Their
 * claimed or unclaimed state comes from WelfareManager.LevelRewardList, which is requested from
 * the server while it is still null. The level reward signal refreshes named rows; clicking a
 * claim button sends the row's level, and clicking an item shows its tips and moves the selection
 * highlight.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Network;
using Network.Messages;
using Goods;

namespace Welfare
{
    public class LevelRewardPanel : UIScene
    {
        UnityEngine.Object m_itemNode;  // GoodsNode节点
        GameObject m_curSelectedGift;   // 当前已选的礼物
        Transform m_list;
        Transform m_node;

        void Awake()
        {
            m_list = transform.Find("Rewards/List");
            m_node = m_list.Find("Copy");
            // The template stays hidden; only its clones are shown.
            m_node.gameObject.SetActive(false);
            m_itemNode = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/Diamond/GoodsNode", null);

            Game.Sig.player.slot_LevelReward += UpdateLevelList;

            var list = Singleton<WelfareManager>.Instance.LevelRewardList;

            // Rows are still built right away, and they show as unclaimed while UpdateOne sees a
            // null list.
            if (null == list)
            {
                var msg = new PlayerLevelReward();
                Networker.Instance.SendMessage(msg);
            }

            var keys = Database.LevelReward.GetKeys(true);
            DisplayList(keys);
        }

        protected override void OnPreDestroy()
        {
            // Destroys children from the last one down to index 1, keeping the child at index 0,
            // then drops the signal handler.
            for (int i = m_list.childCount - 1; i > 0; i--)
            {
                GameObject.Destroy(m_list.GetChild(i).gameObject);
            }
            Game.Sig.player.slot_LevelReward -= UpdateLevelList;
        }

        /// <summary>
        /// Resets the manager's daily info for level rewards, then refreshes only the rows whose
        /// level names appear in ary. Levels without a row are skipped. Each row's state is read
        /// again from the manager's list, not from ary.
        /// </summary>
        void UpdateLevelList(List<byte> ary)
        {
            Singleton<WelfareManager>.Instance.ChangeDailyInfo(WelfareType.LevelReward, 0);
            for (int i = 0; null != ary && i < ary.Count; i++)
            {
                Transform node = m_list.Find(ary[i].ToString());

                if (null != node)
                {
                    UpdateOne(node);
                }
            }
        }

        /// <summary>
        /// Rows are stacked down from the top of the clip region, one collider height apart. With a
        /// clip height of 400 and a row height of 80, top = (400-80)/2 - 0.1 = 159.9, and the third
        /// shown row sits at 159.9 - 160 = -0.1. Keys with no LevelReward record are skipped
        /// without advancing count, so no gap appears.
        /// </summary>
        void DisplayList(List<int> ary)
        {            
            int count = 0;

            var size = m_node.GetComponent<BoxCollider>().size;
            var height = size.y;
            var top = (m_list.GetComponent<UIPanel>().baseClipRegion.w - height) / 2f - 0.1f;

            for (int i = 0; null != ary && i < ary.Count; i++)
            {
                // Each key is cast to byte, and that byte value names the row and is what gets
                // sent when claiming.
                byte level = (byte)ary[i];
                var info = Database.LevelReward.Get(level);
                if (null == info)
                    continue;

                // An existing row with this name is reused instead of cloned.
                Transform node = m_list.Find(level.ToString());

                if (null == node)
                {
                    GameObject go = GameObject.Instantiate(m_node.gameObject) as GameObject;
                    node = go.transform;
                    node.name = level.ToString();

                    node.parent = m_list;
                    node.localScale = Vector3.one;
                }

                node.localPosition = new Vector3(m_node.localPosition.x, top - (height * count), 0f);

                node.gameObject.SetActive(true);

                node.Find("LeftInfo/Text").GetComponent<UILabel>().text = string.Format("Lv.{0}", level);

                // The NotGet button calls OnButton, which gets the level from the row name.
                UIEventListener.Get(node.Find("LeftInfo/NotGet").gameObject).onClick += OnButton;

                UpdateOne(node);
                DisplayGift(node, info);

                count += 1;
            }
        }

        // 根据玩家领取情况，更新Node
        void UpdateOne(Transform node)
        {
            // Shows Geted when the row's level is in the manager's claimed list and NotGet
            // otherwise; a null list leaves every row unclaimed.
            List<byte> array = Singleton<WelfareManager>.Instance.LevelRewardList;
            byte level = byte.Parse(node.name);

            var not = node.Find("LeftInfo/NotGet");
            var ok = node.Find("LeftInfo/Geted");

            bool on = false;
            for (int i = 0; null != array && i < array.Count; i++)
            {
                if (level == array[i])
                {
                    on = true;
                    break;
                }
            }

            ok.gameObject.SetActive(on);
            not.gameObject.SetActive(!on);
        }

        void OnButton(GameObject go)
        {
            U2GS_ReceivePlayerLevelReward msg = new U2GS_ReceivePlayerLevelReward();
            // The button sits under LeftInfo in the row, so two parents up is the row, whose name
            // is the level.
            msg.m_level = byte.Parse(go.transform.parent.parent.name);

            Networker.Instance.SendMessage(msg);
        }

        // 显示Level节点下的礼品
        void DisplayGift(Transform p, Database.LevelReward r)
        {
            // Builds the five id/count pairs from the record, casting each value to short.
            Transform list = p.Find("List");

            List<PveItem> items = new List<PveItem>();
            var item1 = new PveItem();
            item1.m_id = (short)r.item1;
            item1.m_num = (short)r.num1;
            items.Add(item1);


            var item2 = new PveItem();
            item2.m_id = (short)r.item2;
            item2.m_num = (short)r.num2;
            items.Add( item2);


            var item3 = new PveItem();
            item3.m_id = (short)r.item3;
            item3.m_num = (short)r.num3;
            items.Add(item3);


            var item4 = new PveItem();
            item4.m_id = (short)r.item4;
            item4.m_num = (short)r.num4;
            items.Add( item4);


            var item5 = new PveItem();
            item5.m_id = (short)r.item5;
            item5.m_num = (short)r.num5;
            items.Add(item5);

            int count = 0;
            for (int i = 0; i < items.Count; i++)
            {
                var it = items[i];
                Database.Item itemInfo = Database.Item.Get(it.m_id);
                // Ids with no Item record are skipped without advancing count, so the icons stay
                // packed from x = 0 in 90-unit steps.
                if (null == itemInfo)
                    continue;

                Transform item = list.Find(count.ToString());

                if (null == item)
                {
                    // New icon nodes come from the GoodsNode prefab loaded in Awake and are named
                    // by slot index, so later calls reuse them.
                    var go = GameObject.Instantiate(m_itemNode) as GameObject;
                    item = go.transform;
                    item.name = count.ToString();

                    item.parent = list;
                    item.localScale = Vector3.one;
                }

                item.localPosition = new Vector3(count * 90f, 0, 0);


                var ii = new Goods.ItemInfo();
                ii.isBind = false;
                ii.m_id = (uint)it.m_id;
                ii.m_count = (uint)it.m_num;

                #region 创建物品节点
                // The item info is attached to the node, and OnSelectedGift reads it back from
                // there.
                UICustomDataHolder.Get(item.gameObject).data = ii;

                item.GetComponent<GoodsNodeInfo>().UpdateData(null, null);

                UIEventListener.Get(item.gameObject).onClick = OnSelectedGift;
                #endregion

                ++count;
                
            }

            // Removes icon nodes beyond the shown count, for example ones left from an earlier
            // fill that had more items.
            for (int i = list.childCount - 1, n = Mathf.Max(count, 0); i >= n; i--)
            {
                GameObject.Destroy(list.GetChild(i).gameObject);
            }

        }

        /// <summary>
        /// Shows tips for the item on the clicked node, then moves the Selected marker from the
        /// previously chosen node to this one. The as cast gives null for data of another type,
        /// which skips only the tips.
        /// </summary>
        void OnSelectedGift(GameObject go)
        {
            GoodsInfoBase ii = UICustomDataHolder.Get(go).data as GoodsInfoBase;
            if (null != ii)
            {
                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)ii.m_id, go, true);
            }

            
            if (null != m_curSelectedGift)
            {
                m_curSelectedGift.transform.Find("Selected").gameObject.SetActive(false);
            }
            m_curSelectedGift = go;
            if (null != m_curSelectedGift)
            {
                m_curSelectedGift.transform.Find("Selected").gameObject.SetActive(true);
            }
        }
    }
}
