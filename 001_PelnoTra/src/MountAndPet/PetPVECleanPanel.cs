/*
 * Shows the results of a PvE sweep one row at a time, driven by a repeating timer. Open stores the
 * server reply, and AnimationCount, called every 1.2 seconds from Awake, adds the next sweep row
 * and its item drops. Rows and item nodes are named by index and reused when the panel is opened
 * again. Clicking a dropped item shows its tooltip.
 */
using Common;
using System.Collections.Generic;
using UnityEngine;
using Locale;
using Network.Messages;
using Goods;

namespace MountAndPet
{
    public class PetPVECleanPanel : UIScene
    {
        private Transform m_list;
        private Transform m_node;
        private float m_firstNodeY;
        private Object m_itemNode;
        private GameObject m_curSelected = null;

        public GS2U_PetPveSweepAck m_data;
        public int m_curAnimationIndex;
        private UIScrollView m_scrollView;

        /// <summary>
        /// On reuse, clears the old rows and restarts the row counter before the new data is
        /// stored, so the timer replays from the first row.
        /// </summary>
        public static PetPVECleanPanel Open(GS2U_PetPveSweepAck ack)
        {
            PetPVECleanPanel comp = Singleton<Common.UIManager>.Instance.FindUISceneByType<PetPVECleanPanel>();
            if (comp == null)
            {
                comp = Singleton<Common.UIManager>.Instance.OpenScene<PetPVECleanPanel>(
                    "UI/Panel/MountAndPet/PetPVECleanPanel", true, true, true);
            }
            else
            {
                comp.gameObject.SetActive(true);
                comp.CleanContent();
                comp.m_curAnimationIndex = 0;
            }
            comp.m_data = ack;
            return comp;
        }

        /// <summary>
        /// Keeps a hidden row template named Temp and its start Y. The timer begins immediately,
        /// and AnimationCount checks m_data so that ticks before Open assigns it do nothing.
        /// </summary>
        private void Awake()
        {
            m_itemNode = ResourcesManager.sharedInstance.SyncLoadUIAsset<Object>("UI/Panel/Diamond/GoodsNode");
            m_list = transform.Find("Anchor/Items/DropItem");
            m_scrollView = m_list.GetComponent<UIScrollView>();
            m_node = m_list.Find("Temp");
            m_firstNodeY = m_node.localPosition.y;
            m_node.gameObject.SetActive(false);
            UIEventListener.Get(transform.Find("Anchor/Close").gameObject).onClick += OnClose;
            InvokeRepeating("AnimationCount", 0.0f, 1.2f);
        }

        protected override void OnPreDestroy()
        {
            CleanContent();
            CancelInvoke("AnimationCount");
        }

        private void OnClose(GameObject go)
        {
            Singleton<Common.UIManager>.Instance.CloseScene(this);
        }

        /// <summary>
        /// Destroys children from the last one down to index 1, so the first child stays, then
        /// scrolls back to the top.
        /// </summary>
        public void CleanContent()
        {
            for (int i = m_list.childCount - 1; i > 0; i--)
            {
                Destroy(m_list.GetChild(i).gameObject);
            }
            m_scrollView.ResetPosition();
        }
        /// <summary>
        /// Shows one sweep row per tick until every row is shown, reading m_sweepList from the end.
        /// Example: with 3 entries, ticks 0, 1 and 2 show entries 2, 1 and 0.
        /// </summary>
        private void AnimationCount()
        {
            if (m_data != null && m_data.m_sweepList != null && m_curAnimationIndex < m_data.m_sweepList.Count)
            {
                PveSweep item = m_data.m_sweepList[m_data.m_sweepList.Count - m_curAnimationIndex - 1];
                BoxCollider bc = m_node.GetComponent<BoxCollider>();
                Transform node = m_list.Find(m_curAnimationIndex.ToString());
                if (node == null)
                {
                    GameObject go = Instantiate(m_node.gameObject) as GameObject;
                    node = go.transform;
                    node.name = m_curAnimationIndex.ToString();
                    node.parent = m_list;
                    node.localScale = Vector3.one;
                }
                // Stacks rows downward by the template collider's height. Example: start Y 0 and
                // height 141 put row 2 at -282.
                node.localPosition = new Vector3(m_node.localPosition.x, m_firstNodeY - m_curAnimationIndex * bc.size.y, 0.0f);
                node.gameObject.SetActive(true);
                node.Find("SweepTimes").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.CleanNum), item.m_num.ToString());
                node.Find("Exp").GetComponent<UILabel>().text = item.m_exp.ToString();
                node.Find("Gold").GetComponent<UILabel>().text = item.m_coin.ToString();
                DisplayItems(item.m_itemList, node.Find("Items"));
                // From the fourth row on, the view scrolls up by one row per tick to keep the new
                // row in sight.
                if (m_curAnimationIndex >= 3)
                {
                    m_scrollView.MoveRelative(new Vector3(0.0f, 141, 0.0f));
                }
                m_curAnimationIndex++;
            }
        }

        /// <summary>
        /// Places one goods node per known item at 90-unit spacing. Items missing from the item
        /// table are skipped without using a slot, so there are no gaps.
        /// </summary>
        private void DisplayItems(List<PveItem> ary, Transform list)
        {
            if (ary == null)
            {
                return;
            }

            int count = 0;
            for (int i = 0; i < ary.Count; ++i)
            {
                Database.Item value = Database.Item.Get((int)ary[i].m_id);
                if (value == null)
                {
                    continue;
                }
                Transform node = list.Find(count.ToString());
                if (node == null)
                {
                    GameObject go = Instantiate(m_itemNode) as GameObject;
                    node = go.transform;
                    node.name = count.ToString();
                    node.parent = list;
                    node.localScale = Vector3.one;
                }
                node.localPosition = new Vector3(count * 90.0f, 0.0f, 0.0f);
               
                ItemInfo info = new ItemInfo();
                info.isBind = false;
                info.m_id = (uint)value.id;
                info.m_count = (uint)ary[i].m_num;
                // The ItemInfo stored here is what OnSelectedGift reads back when the node is
                // clicked.
                UICustomDataHolder.Get(node.gameObject).data = info;
                UIEventListener.Get(node.gameObject).onClick = OnSelectedGift;
                node.GetComponent<GoodsNodeInfo>().UpdateData(null, null);
                count++;
            }
        }
        /// <summary>
        /// Shows a tooltip for the clicked node's stored item. Nothing happens if the stored data
        /// is not a GoodsInfoBase.
        /// </summary>
        private void OnSelectedGift(GameObject go)
        {
            GoodsInfoBase data = UICustomDataHolder.Get(go).data as GoodsInfoBase;
            if (data != null)
            {
                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)data.m_id, go, true , null, null, true);
            }
        }
    }
}
