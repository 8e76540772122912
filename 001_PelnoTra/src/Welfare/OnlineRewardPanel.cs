/*
 * Shows the online-time reward list: one row per OnlineReward key, cloned from a hidden template
 * row, each with gift icons and a claim button. A row's claimed flag is bit (id − 1) of the 64-bit
 * PriProp_OnLineReward property. Rows are named by id, so both the claim click and the bit-change
 * handler find a row through its name. Attribute-change signals subscribed in Awake refresh rows
 * and the time label, and OnPreDestroy destroys list children after the first and unsubscribes.
 */
namespace Welfare
{
    using Common;
    using Common.CommonHelper;
    using Game;
    using PelnoTra;
    using Locale;
    using Network;
    using Network.Messages;
    using System;
    using System.Collections.Generic;
    using UICommon;
    using UnityEngine;
    
    public class OnlineRewardPanel : UIScene
    {
        /// <summary>
        /// GoodsNode asset loaded once in Awake and instantiated for each gift slot in DisplayGift.
        /// </summary>
        private UnityEngine.Object m_itemNode;
        
        /// <summary>
        /// The gift node whose Selected child is currently shown; OnSelectedGift hides it when
        /// another gift is picked.
        /// </summary>
        private GameObject m_curSelectedGift;
        
        private Transform m_list;
        
        private Transform m_node;
        
        private UILabel m_curTime;
        
        private void Awake()
	    {
            m_list = base.transform.Find("Rewards/List");
            // The Copy child is the clone source for reward rows; it is hidden so only the clones
            // show.
            m_node = m_list.Find("Copy");
            m_node.gameObject.SetActive(false);

            m_curTime = base.transform.Find("TitlePrompt").GetComponent<UILabel>();
            
            // Loaded synchronously, because DisplayList below needs it before Awake returns.
            m_itemNode = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/Diamond/GoodsNode", null);
            Sig.property.slot_AttributeChange_int += new SigDef.AttributeChange_int(this.AttributeChangeInt);
            Sig.property.slot_AttributeChange_UInt64 += new SigDef.AttributeChange_UInt64(this.AttributeChangeUInt64);
            int curTime = 0;
            if (LPersistentData.props != null)
            {
                curTime = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_OnLineTime);
            }
            // Shows the stored online time, or 0 when props is not loaded yet.
            m_curTime.text = string.Format(TextManager.GetText_S(TextDef.OnlineRewardPanel_Time), curTime);

            List<int> keys = Database.OnlineReward.GetKeys(true);
            this.DisplayList(keys);
	    }
        
        protected override void OnPreDestroy()
        {
            // Walks backward and stops before index 0, so the child at index 0 is kept, and the
            // loops in AttributeChangeInt also start from 1.
            for (int i = m_list.childCount - 1; i > 0; --i)
            {
                UnityEngine.Object.Destroy(m_list.GetChild(i).gameObject);
            }
            Sig.property.slot_AttributeChange_int -= new SigDef.AttributeChange_int(this.AttributeChangeInt);
            Sig.property.slot_AttributeChange_UInt64 -= new SigDef.AttributeChange_UInt64(this.AttributeChangeUInt64);
        }
        
        private void AttributeChangeInt(Character owner, RolebaseAttribute type, int value, bool relativeValue)
        {
            if ((owner == null) || !owner.IsLocalPlayer())
            {
                return;
            }
            switch (type)
            {
                case RolebaseAttribute.PriProp_OnLineTime:
                    // An online-time change can make any reward claimable, so every row from index
                    // 1 on is refreshed.
                    for (int i = 1; i < m_list.childCount; ++i)
                    {
                        Transform current = this.m_list.GetChild(i);
                        if (current != null)
                        {
                            UpdateOne(current);
                        }
                    }
                    m_curTime.text = string.Format(TextManager.GetText_S(TextDef.OnlineRewardPanel_Time), value);
                    // Passes the OnlineReward type and 0 to WelfareManager.ChangeDailyInfo, after
                    // both time changes and claim-bit changes.
                    Singleton<WelfareManager>.Instance.ChangeDailyInfo(WelfareType.OnlineReward, 0);
                    break;
            }
        }
        
        private void AttributeChangeUInt64(Character owner, RolebaseAttribute type, ulong value)
        {
            if ((owner == null) || !owner.IsLocalPlayer())
            {
                return;
            }
            switch (type)
            {
                case RolebaseAttribute.PriProp_OnLineReward:
                    ulong bitMask = (ulong)1;
                    // Checks bits 0–62; a set bit (i − 1) refreshes the row named i. Rows whose
                    // bit is clear are not refreshed here.
                    for (int i = 1; i < 0x40; i++)
                    {
                        // Example: a value of 5 has bits 0 and 2 set, so the rows named 1 and 3
                        // are refreshed.
                        if ((value & (bitMask << (i - 1))) > 0x0UL)
                        {
                            Transform aRoot = m_list.Find(i.ToString());
                            if (aRoot != null)
                            {
                                UpdateOne(aRoot);
                            }
                        }
                    }
                    Singleton<WelfareManager>.Instance.ChangeDailyInfo(WelfareType.OnlineReward, 0);
                    break;
            }
        }
        
        private void DisplayList(List<int> ary)
	    {
            int lenght = 0;
            // Row height comes from the template's BoxCollider, so the row spacing follows the
            // collider size.
            UnityEngine.Vector3 size = m_node.GetComponent<BoxCollider>().size;
            float itemHight = size.y;
            float _panelY = this.m_list.GetComponent<UIPanel>().baseClipRegion.w;
            // Rows start at the top of the clip region; with a clip height of 400 and a row height
            // of 80, the first row sits at 159.9, the next at 79.9.
            float _startY = ((_panelY - itemHight) / 2f) - 0.1f;

            for (int i = 0; (ary != null) && (i < ary.Count); i++)
	        {
                int id = ary[i];
	            Database.OnlineReward data = Database.OnlineReward.Get(id);
                if (data == null)
                {
                    continue;
                }
                // A row already named with this id is reused instead of cloned again.
                Transform p = this.m_list.Find(id.ToString());
                if (p == null)
                {
                    GameObject go = UnityEngine.Object.Instantiate(this.m_node.gameObject) as GameObject;
                    p = go.transform;
                    p.name = id.ToString();
                    p.parent = this.m_list;
                    p.localScale = UnityEngine.Vector3.one;
                }
                // lenght counts only rows that were placed, so ids without data leave no gaps.
                p.localPosition = new UnityEngine.Vector3(this.m_node.localPosition.x, _startY - (itemHight * lenght), 0);
		        p.gameObject.SetActive(true);
				p.Find("LeftInfo/Text").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.CoupleMainTestScene_IDO_OnlineReward), data.time);
				// The NotGet button sits two levels below the row, which is what OnButton relies
				// on to read the id.
				UIEventListener.Get(p.Find("LeftInfo/NotGet").gameObject).onClick += new UIEventListener.VoidDelegate(this.OnButton);
	            this.UpdateOne(p);
				this.DisplayGift(p, data);
				lenght++;
	        }
	    }
        
        private void UpdateOne(Transform node)
        {
            bool got = false;
            // The row name is the reward id, set in DisplayList; a name that is not a number would
            // make int.Parse throw.
            int id = int.Parse(node.name);

            Database.OnlineReward data = Database.OnlineReward.Get(id);
            if (data != null)
            {
                ulong state = LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_OnLineReward);
                ulong mask = (ulong)1;
                // Example: id 3 tests bit 2, mask 4. With no data row, got stays false and NotGet
                // is shown.
                got = (state & (mask << (id - 1))) != 0;
            }
            Transform noGetTrs = node.Find("LeftInfo/NotGet");
            Transform getedTrs = node.Find("LeftInfo/Geted");
            getedTrs.gameObject.SetActive(got);
            noGetTrs.gameObject.SetActive(!got);
        }
        
        private void OnButton(GameObject go)
        {
            GetPlayerOnlineReward msg = new GetPlayerOnlineReward();
            // go is the NotGet button; its grandparent is the row, whose name is the reward id
            // sent to the server.
            msg.m_timeID = uint.Parse(go.transform.parent.parent.name);
            Networker.Instance.SendMessage(msg);            
        }
        
        private void DisplayGift(Transform p, Database.OnlineReward r)
        {
            Transform list = p.Find("List");
            // The five item and amount columns are narrowed to short, then checked against the
            // item table below.
            var items = new List<PveItem>();
			var item = new PveItem();
			item.m_id = (short)r.item1;
			item.m_num = (short)r.num1;
			items.Add(item);
			
			item = new PveItem();
			item.m_id = (short)r.item2;
			item.m_num = (short)r.num2;
			items.Add(item);
			
			item = new PveItem();
			item.m_id = (short)r.item3;
			item.m_num = (short)r.num3;
			items.Add(item);
			
			item = new PveItem();
			item.m_id = (short)r.item4;
			item.m_num = (short)r.num4;
			items.Add(item);
			
			item = new PveItem();
			item.m_id = (short)r.item5;
			item.m_num = (short)r.num5;
			items.Add(item);

            var index = 0;
			for (int i = 0; i < items.Count; i++)
			{
				PveItem im = items[i];
				Database.Item dbItem = Database.Item.Get((int)im.m_id);
				// Entries with no Database.Item, such as an empty column, are skipped without
				// taking a slot.
				if (dbItem == null) continue;
				// Slots are named by position and reused on a repeat call; new ones are cloned
				// from the GoodsNode asset.
				Transform child = list.Find(index.ToString());
				if (child == null)
				{
					GameObject obj = UnityEngine.Object.Instantiate(this.m_itemNode) as GameObject;
					child = obj.transform;
					child.name = index.ToString();
					child.parent = list;
					child.localScale = UnityEngine.Vector3.one;
				}
				child.localPosition = new UnityEngine.Vector3(index * 90, 0, 0);
				Goods.ItemInfo goodsItem = new Goods.ItemInfo();
				goodsItem.isBind = false;
				goodsItem.m_id = (uint)im.m_id;
				goodsItem.m_count = (uint)im.m_num;
				// The item info is attached to the node's data holder, which OnSelectedGift reads
				// back.
				UICustomDataHolder.Get(child.gameObject).data = goodsItem;
				child.GetComponent<GoodsNodeInfo>().UpdateData(null, null);
				UIEventListener.Get(child.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnSelectedGift);
				index++;
			}
			// Removes leftover slots from a longer earlier list. For example, with 3 valid items
			// and 5 existing children, the children at indices 4 and 3 are destroyed.
			int start = System.Math.Max(index, 0);
			for (int i = list.childCount - 1; i >= start; i--)
			{
				UnityEngine.Object.Destroy(list.GetChild(i).gameObject);
			}
        }
        
        private void OnSelectedGift(GameObject go)
        {
            // The tip is shown only when the attached data is a GoodsInfoBase; the selection
            // highlight is moved either way.
            Goods.GoodsInfoBase agoods = UICustomDataHolder.Get(go).data as Goods.GoodsInfoBase;
            if (agoods != null)
            {
                Singleton<BaseTips>.Instance.TipsPanelShow((int)agoods.m_id, go, true, null, null, true);
            }
            if (m_curSelectedGift != null)
            {
                m_curSelectedGift.transform.Find("Selected").gameObject.SetActive(false);
            }
            m_curSelectedGift = go;
            if (m_curSelectedGift != null)
            {
                m_curSelectedGift.transform.Find("Selected").gameObject.SetActive(true);
            }
        }
    }
}
