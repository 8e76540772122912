using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Network.Messages;
using Locale;
using Network;
using Game;
using PelnoTra;
using Database;

namespace Bussiness
{
	public class BussySellPanel : MonoBehaviour
	{
		/// <summary>
		/// Orders listings so the most recent m_putTime comes first: y minus x is positive when x
		/// is older, so x sorts after y. For example, put times 100 and 200 give the 200 entry
		/// first.
		/// </summary>
		private class TradeListComparer : IComparer<Network.Messages.QueryTradeList>
		{
			public int Compare(Network.Messages.QueryTradeList x, Network.Messages.QueryTradeList y) 
			{
				return (int)(y.m_putTime - x.m_putTime);		
			}
		}
		
		/// <summary>
		/// One sell duration choice. m_time is the length in hours, m_cost is the fee rate applied
		/// to the price, and m_str is the popup text. That text also serves as the key for finding
		/// the entry from the time label.
		/// </summary>
		private class SellTimeInfo
		{
			public byte m_time;
			public float m_cost;
			public string m_str;
			public SellTimeInfo(byte time, float cost)
			{
				m_time = time;
				m_cost = cost;
			}
		}
		
		/// <summary>
		/// Multiplier applied to a diamond price before the fee rate. It stays 1 when the setup
		/// entry is absent.
		/// </summary>
		private int m_diamondExchange = 1;
		/// <summary>
		/// Holds only the durations whose setup entry exists, in 12, 24, 48 order. The popup items
		/// are built in the same order, so a popup index addresses this list directly. Reset reads
		/// element 0, so at least one entry must be configured.
		/// </summary>
		private List<SellTimeInfo> m_sellTimeInfodict = new List<SellTimeInfo>();
		
		
		private Transform m_selectedEffect;
		private GameObject m_selectedItem;
		private UIToggle m_tradeGold;
		private UIToggle m_tradeDiamond;
		private UILabel  m_priceLabel;
		private UILabel	 m_timeLabel;
		private UILabel  m_costLabel;
		private PopupListEx m_popupList;
		private Transform m_addTips;
		private UILabel m_money;
		private UILabel m_rmb;
		
		
		/// <summary>
		/// The node named "0" under the list is both the row template and the first displayed row.
		/// It is hidden until a query result fills it.
		/// </summary>
		private Transform m_list;
		private Transform m_node;
		/// <summary>
		/// Y position of the first row. Later rows are stacked below it by multiples of the
		/// template's collider height.
		/// </summary>
		private float m_firstNodeY;
		
		/// <summary>
		/// Row of the listing currently highlighted. CancelSellHandle reads it to find which order
		/// to cancel.
		/// </summary>
		private GameObject m_curSelected;
		/// <summary>
		/// Last self-listing response. It is kept so that a cancel result can remove the order
		/// locally and redraw without a new query.
		/// </summary>
		private GS2U_QueryTrade m_data;
		
		private void Awake()
		{	
			UIEventListener.Get(transform.Find("panelL/item/add").gameObject).onClick = OnSelectItem;			
			GameObject sellBtn = transform.Find("panelL/sell").gameObject;
			UIEventListener.Get(sellBtn).onClick = OnSell;			
			GameObject sellSpecify = transform.Find("panelL/sellSpecify").gameObject;
			UIEventListener.Get(sellSpecify).onClick = OnSellSpecify;
			GameObject priceBtn = transform.Find("panelL/price/back").gameObject;
			UIEventListener.Get(priceBtn).onClick = OnPrice;
			
			m_selectedEffect = transform.Find("panelL/item/Selected");
			m_selectedItem = transform.Find("panelL/item/BussyItem").gameObject;
			
			m_tradeGold = transform.Find("panelL/tradeType/1").GetComponent<UIToggle>();
			m_tradeDiamond = transform.Find("panelL/tradeType/2").GetComponent<UIToggle>();
			m_priceLabel = transform.Find("panelL/price/Label").GetComponent<UILabel>();
			m_timeLabel = transform.Find("panelL/time/PopupList/Text").GetComponent<UILabel>();
			m_costLabel = transform.Find("panelL/cost/Label").GetComponent<UILabel>();
			m_popupList = transform.Find("panelL/time/PopupList").GetComponent<PopupListEx>();
			
			m_list = transform.Find("panelR/content");
			m_node = m_list.Find("0");
			m_firstNodeY = m_node.localPosition.y;
			m_node.gameObject.SetActive(false);
			m_tradeGold.onChange.Add(new EventDelegate(ChoiceTypeHandle));
			m_tradeDiamond.onChange.Add(new EventDelegate(ChoiceTypeHandle));
			
			m_money = transform.Find("Money/money").GetComponent<UILabel>();
			m_rmb = transform.Find("Money/rmb").GetComponent<UILabel>();
			
			List<string> strList = new List<string>();
			float cost = 0.01f;
			string sAdd = TextManager.GetText_S(TextDef.TIP_ADD);
	
			// Each duration is added only when its setup row exists. Its fee rate comes from the
			// first parameter of that row.
			GlobalSetup globalSetupInfo = GlobalSetup.Get("sellcost12");
			if(null != globalSetupInfo)
			{
				cost = globalSetupInfo.setpara.Get<float>(0);
				SellTimeInfo info = new SellTimeInfo(12, cost);
				string str = (info.m_time).ToString() + sAdd;
				info.m_str = str;
				strList.Add(str);
				m_sellTimeInfodict.Add(info);
			}
			
			globalSetupInfo = GlobalSetup.Get("sellcost24");
			if(null != globalSetupInfo)
			{
				cost = globalSetupInfo.setpara.Get<float>(0);
				SellTimeInfo info = new SellTimeInfo(24, cost);
				string str = (info.m_time).ToString() + sAdd;
				info.m_str = str;
				strList.Add(str);
				m_sellTimeInfodict.Add(info);
			}
			
			globalSetupInfo = GlobalSetup.Get("sellcost48");
			if(null != globalSetupInfo)
			{
				cost = globalSetupInfo.setpara.Get<float>(0);
				SellTimeInfo info = new SellTimeInfo(48, cost);
				string str = (info.m_time).ToString() + sAdd;
				info.m_str = str;
				strList.Add(str);
				m_sellTimeInfodict.Add(info);
			}
			
			globalSetupInfo = GlobalSetup.Get("gold_exchange");
			if(null != globalSetupInfo)
			{
				m_diamondExchange = globalSetupInfo.setpara.Get<int>(0);
			}
			
			m_popupList.items = strList;
			// Popup items and m_sellTimeInfodict are filled in the same pass, which keeps their
			// indexes aligned for SelectTimeHandle.
			m_popupList.onSelectedDelegate = SelectTimeHandle;
		}
		
		private void OnDestroy()
		{
			// Stops at index 1 so that child 0, kept as the template row, is not destroyed along
			// with the clones.
			int childCount = m_list.childCount;
		    for(int i = childCount-1; i > 0; --i)
		    {
		        GameObject.Destroy(m_list.GetChild(i).gameObject);
		    }
		}
		
		private void OnEnable()
		{
			Sig.trade.slot_QueryTradeList += QueryTrade;
			Sig.trade.slot_QueryTradeInfo += QueryTradeInfo;
			Sig.trade.slot_OpTradeResult += OpTradeResult;
			
			// Reset and the cleared highlight run before the query, so stale selections from a
			// previous opening are not shown. ChoiceTypeHandle then recomputes the fee from the
			// cleared price.
			Reset();
			OnSelected(null);
			ChoiceTypeHandle();
			m_money.text = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold).ToString();
			m_rmb.text = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond).ToString();
			Sig.property.slot_AttributeChange_int += OnWealthChange;			
			
			// With a 5 second cooldown the query may be skipped. In that case the list keeps
			// whatever rows were built before.
			if(!OperateCD.OpCdHandle(OperateType.QueryTradeList, false, 5f))
				return;
			
			Network.Messages.U2GS_QuerySelfTrade m = new Network.Messages.U2GS_QuerySelfTrade();
			m.m_tradeClass = (byte)TradeClass.TradeClass_Normal;
			m.m_opCode = (byte)TradeOpType.TradeOp_queryList;
			Network.Networker.Instance.SendMessage(m);
		}
		
		private void OnDisable()
		{
			Sig.trade.slot_QueryTradeList -= QueryTrade;
			Sig.trade.slot_QueryTradeInfo -= QueryTradeInfo;
			Sig.trade.slot_OpTradeResult -= OpTradeResult;
		    Sig.property.slot_AttributeChange_int -= OnWealthChange;
		}
		
		private void SelectTimeHandle(string str, int index)
		{
			// The index is from the popup list and maps to the same position in
			// m_sellTimeInfodict.
			m_timeLabel.text = m_sellTimeInfodict[index].m_str;
			UpdateCost();
		}
		
		public void SelectItemHandle(QueryTradeList info)
		{
			if(info == null)
				return;
			// The chosen item's data is stored on the item slot, where SellCondition, GetSellInfo
			// and OnSelectItem read it back. The placeholder effect is hidden once an item is
			// shown.
			UICustomDataHolder.Get(m_selectedItem).data = info;
			m_selectedItem.SetActive(true);
			BussyItem item = m_selectedItem.GetComponent<BussyItem>();
			if(item != null)
				item.UpdateData();
			m_selectedEffect.gameObject.SetActive(false);
		}	

		public void ChoiceTypeHandle()
		{
			// Switching between gold and diamond clears the price, since the same number means a
			// different amount in each currency.
			m_priceLabel.text = string.Empty;
			UpdateCost();
		}
		
		public void PriceInputHandle(string text)
		{	
			m_priceLabel.text = text;
			UpdateCost();
		}
		
		public void SetTimeHandle()
		{
			if(UIPopupList.current != null)
			{
				m_timeLabel.text = UIPopupList.current.value;
				UpdateCost();
			}
			
		}
		
		private void CommonSellHandle()
		{
			// The cooldown gate stops repeated submissions within 5 seconds. Reset afterwards
			// clears the item, so another sale needs a fresh selection.
			if(!OperateCD.OpCdHandle(OperateType.SellBussinessItem, true, 5f))
				return;
			Network.Messages.U2GS_PutTrade info = new Network.Messages.U2GS_PutTrade();
			GetSellInfo(ref info);
			Network.Networker.Instance.SendMessage(info);
			Reset();
		}
		
		public void SpecifySellHandle(string name)
		{
			if(!OperateCD.OpCdHandle(OperateType.SellBussinessItem, true, 5f))
				return;
			Network.Messages.U2GS_PutTrade info = new Network.Messages.U2GS_PutTrade();
			GetSellInfo(ref info);
			// Must follow GetSellInfo, which writes the currency type into m_tradeClass and uses
			// it to pick the price field. Overwriting it afterwards keeps the price fields but
			// marks the listing as directed at the named player.
			info.m_tradeClass = (byte)TradeClass.TradeClass_ToOne; 
			info.m_destRoleName = name;
			Network.Networker.Instance.SendMessage(info);
			Reset();
		}
		
		private void CancelSellHandle()
		{
			// m_curSelected was set by OnCancelSell to the row whose op button was pressed, before
			// this confirm callback can run.
			GameObject bussyItem = m_curSelected.transform.Find("BussyItem").gameObject;	
			QueryTradeList info = UICustomDataHolder.Get(bussyItem).data as QueryTradeList;
			if(info == null)
				return;
			Network.Messages.U2GS_DownTrade m = new Network.Messages.U2GS_DownTrade();
			m.m_orderID = info.m_orderID;
			m.m_tradeClass = info.m_sellType;
			m.m_opCode = (byte)TradeOpType.TradeOp_cancel;
			Network.Networker.Instance.SendMessage(m);
		}
		
		private void OnSelectItem(GameObject go)
		{
			ulong uid = 0;
			QueryTradeList info = UICustomDataHolder.Get(m_selectedItem).data as QueryTradeList;
			if(info != null)
				uid = info.m_itemUID;

			// Passes the UID of the currently chosen item, or 0 when none is chosen, to the item
			// selection panel.
			BussySelectItemPanel.Open(SelectItemHandle, uid);
		}
		
		private void OnPrice(GameObject go)
		{
			NumberInputPanel.Open((int)BounsInputType.Price, PriceInputHandle);
		}
		
		private void OnSell(GameObject go)
		{
			if(!SellCondition())
				return;
			
			ButtonInformation confirmBtn = new ButtonInformation();
			confirmBtn.buttonName = TextManager.Instance.GetTextConfirm();
			confirmBtn.buttonFunc = CommonSellHandle;
			ButtonInformation cancelBtn = new ButtonInformation();
			cancelBtn.buttonName = TextManager.Instance.GetTextCancel();
			cancelBtn.buttonFunc = null;
			SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.TradePanel_OpInfo_Sell), confirmBtn,
											cancelBtn, 0, MsgPriority.Low, true);				
			
		}
		
		private void OnSellSpecify(GameObject go)
		{
			if(!SellCondition())
				return;
			SpecifyPalyerPanel.Open(SpecifySellHandle);				
		}
		
		private void OnCancelSell(GameObject go)
		{
			ButtonInformation confirmBtn = new ButtonInformation();
			confirmBtn.buttonName = TextManager.Instance.GetTextConfirm();
			confirmBtn.buttonFunc = CancelSellHandle;
			ButtonInformation cancelBtn = new ButtonInformation();
			cancelBtn.buttonName = TextManager.Instance.GetTextCancel();
			cancelBtn.buttonFunc = null;
			SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.TradePanel_OpInfo_Cancle), confirmBtn,
											cancelBtn, 0, MsgPriority.Low, true);		
			
			// The op button is a child of the row, so its parent is the row node that gets
			// highlighted.
			OnSelected(go.transform.parent.gameObject);
		}
		
		/// <summary>
		/// Rebuilds the listing rows from a query response. Row i reuses the child named i, or
		/// clones the template when none exists. Leftover rows beyond the new count are destroyed
		/// afterwards.
		/// </summary>
		private void QueryTrade(GS2U_QueryTrade msg)
		{
			// Only list query responses are drawn here. OpTradeResult feeds the cached m_data back
			// in with that op code.
			if(msg.m_opCode != (byte)TradeOpType.TradeOp_queryList)
				return;
			
			m_data = msg;
			if(m_data != null && m_data.m_queryTradeList != null)
				m_data.m_queryTradeList.Sort(new TradeListComparer());
			int index = 0;
			// Hides the template first so an empty response leaves no visible rows. For i equal to
			// 0, Find returns the template itself and activates it again.
			m_node.gameObject.SetActive(false);
			BoxCollider collider = m_node.GetComponent<BoxCollider>();
			for(int i=0; m_data != null && m_data.m_queryTradeList != null && i< m_data.m_queryTradeList.Count; ++i)
			{
				Transform node = m_list.Find(i.ToString());
				
				if(node == null)
				{
					GameObject go = Instantiate(m_node.gameObject) as GameObject;
					node = go.transform;
					node.name = i.ToString();
					node.parent = m_list;
					node.localScale = Vector3.one;
				}
				
				// For example, with a first row at y 100 and a collider height of 60, row 2 sits
				// at y -20.
				node.transform.localPosition = new Vector3(m_node.localPosition.x, m_firstNodeY - (collider.size.y)*i, 0);
				node.gameObject.SetActive(true);
				Network.Messages.QueryTradeList info = m_data.m_queryTradeList[i];
				BussyItem bussyItem = node.transform.Find("BussyItem").GetComponent<BussyItem>();
				UICustomDataHolder.Get(bussyItem.gameObject).data = info;
				bussyItem.UpdateData();
				
				node.transform.Find("selected").gameObject.SetActive(false);
				UIEventListener.Get(node.gameObject).onClick = OnSelected;
				UIEventListener.Get(node.Find("op").gameObject).onClick = OnCancelSell;
				
			    UILabel typeLabel = node.transform.Find("type").GetComponent<UILabel>();
				// Sell types are matched on their decimal text. Type 1 is normal, type 2 is world,
				// and any other value shows the per city text.
				typeLabel.text = info.m_sellType.ToString();
				if(typeLabel.text=="1")
					typeLabel.text = TextManager.GetText_S(TextDef.Bussy_Normal);
				else if(typeLabel.text=="2")
					typeLabel.text = TextManager.GetText_S(TextDef.Bussy_World);
				else
					typeLabel.text = TextManager.GetText_S(TextDef.Bussy_PerCity);

				UILabel timeLabel = node.transform.Find("time").GetComponent<UILabel>();
				// Remaining hours are rounded up, so 5400 seconds left shows as 2.
				double leftTime = (info.m_downTime - m_data.m_nowTime)/3600.0;
				uint formatTime = (uint)Math.Ceiling(leftTime);
				timeLabel.text = TextManager.GetText_S(TextDef.BussySell_Time) + " " + formatTime.ToString() + " " + TextManager.GetText_S(TextDef.TIP_ADD);
				
                // A listing with no silver amount is shown as diamond priced, using its m_gold
                // value and a wider icon. Otherwise the silver amount is shown with the money
                // icon.
                string getiscon = (info.m_silver <= 0) ? "Diamond" : "Money";
				UISprite moneyIcon = node.transform.Find("iconMoney").GetComponent<UISprite>();
                UIResourPath.SetAllSprite(ResourceType.Public, moneyIcon, getiscon);
				moneyIcon.width = info.m_silver <= 0 ? 38 : 28;
				moneyIcon.height = 28;

				UILabel priceLabel = node.transform.Find("price").GetComponent<UILabel>();
				uint pirce = info.m_silver <= 0 ? info.m_gold : info.m_silver;
				priceLabel.text = pirce.ToString();
				
				index = i+1;
			}
			// Destroys children from the last one down to the count just drawn. It never goes
			// below 1, so the template at child 0 survives an empty list. For example, with 3
			// children and 1 order, children 2 and 1 are removed.
			int startIndex = m_list.childCount-1;
			int length = System.Math.Max(index, 1);
			for(int i=startIndex; i>=length; --i)
			{
				GameObject.Destroy(m_list.GetChild(i).gameObject);
			}
			
		}
	
		private void QueryTradeInfo(GS2U_QueryTradeInfo msg)
		{
		}
		
		private void OpTradeResult(GS2U_OpTradeResult msg)
		{
			// Only cancel results are handled. The matching order is removed from the cached
			// response and the rows are redrawn from it.
			if(msg.m_opCode == (byte)TradeOpType.TradeOp_cancel)
			{
				if(m_data != null && m_data.m_queryTradeList != null)
				{
					for(int i=0; i<m_data.m_queryTradeList.Count; ++i)
					{
						Network.Messages.QueryTradeList info = m_data.m_queryTradeList[i];
						if(info == null)
							continue;
						if(info.m_orderID == msg.m_orderID)
						{
							m_data.m_queryTradeList.Remove(info);
							QueryTrade(m_data);
							// Stops right after Remove because the list being iterated has just
							// changed.
							break;
						}
					}
				}
				
				
			}
		}
		
		private bool SellCondition()
		{
			QueryTradeList info = UICustomDataHolder.Get(m_selectedItem).data as QueryTradeList;
			if(info == null)
			{
				SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.TradePanel_Sell_NoItem), null, null, 0, MsgPriority.Low, true);	
				return false;
			}			
			// Only emptiness is checked here. GetSellInfo and UpdateCost parse the text as a
			// number, so the price input must supply digits.
			if(m_priceLabel.text.Length == 0)
			{
				SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.TradePanel_Sell_NoPrice), null, null, 0, MsgPriority.Low, true);	
				return false;
			}
			
			return true;
		}
		
		private void GetSellInfo(ref U2GS_PutTrade info)
		{	
			QueryTradeList item = UICustomDataHolder.Get(m_selectedItem).data as QueryTradeList;
			uint price = uint.Parse(m_priceLabel.text);
			// Falls back to 12 hours when the time label matches none of the configured entries.
			byte time = 12;
			for(int i=0; i<m_sellTimeInfodict.Count; ++i)
			{
				SellTimeInfo timeInfo = m_sellTimeInfodict[i];
				if(timeInfo != null && timeInfo.m_str == m_timeLabel.text)
				{
					time = timeInfo.m_time;
					break;
				}
			}
				
			// The gold toggle puts the price into m_silver and the diamond toggle into m_gold,
			// matching how QueryTrade reads prices back. The other field is zeroed.
			info.m_tradeClass = m_tradeGold.value ? (byte)TradeType.TradeType_Gold: (byte)TradeType.TradeType_Diam;;
			info.m_itemUID = item.m_itemUID;
			info.m_itemID = item.m_itemID;
			info.m_sellNumber = (ushort)item.m_pileCount;
			info.m_silver = 0;
			info.m_gold = 0; 
			if(info.m_tradeClass == (byte)TradeType.TradeType_Gold)
				info.m_silver = price;
			else
				info.m_gold = price;
			info.m_sellTime = time;
			info.m_opCode = (byte)TradeOpType.TradeOp_put;
		}

		/// <summary>
		/// The fee is the price, multiplied by m_diamondExchange for diamonds, times the selected
		/// duration's rate, rounded up. For example, a diamond price of 100 with exchange 10 and
		/// rate 0.05 gives 50. With no price or no matching duration the fee shows 0.
		/// </summary>
		private void UpdateCost()
		{
			string priceStr = "0";
			for(int i=0; i<m_sellTimeInfodict.Count; ++i)
			{
				SellTimeInfo timeInfo = m_sellTimeInfodict[i];
				if(timeInfo != null && m_priceLabel.text.Length > 0 && timeInfo.m_str == m_timeLabel.text)
				{
					float price = float.Parse(m_priceLabel.text);
					price = m_tradeGold.value ? price : price*m_diamondExchange;
					priceStr = Math.Ceiling(price*timeInfo.m_cost).ToString();
				}
			}
			m_costLabel.text = priceStr;
		}
		
		/// <summary>
		/// Moves the "selected" marker from the previous row to go. Passing null clears the
		/// highlight.
		/// </summary>
		private void OnSelected(GameObject go)
		{
			if(m_curSelected != null)
				m_curSelected.transform.Find("selected").gameObject.SetActive(false);
			m_curSelected = go;
			if(m_curSelected != null)
				m_curSelected.transform.Find("selected").gameObject.SetActive(true);
		}
		
		/// <summary>
		/// Returns the sell form to its empty state: the placeholder effect is shown, no item is
		/// stored, the price is blank, the fee is 0 and the first duration is chosen.
		/// </summary>
		private void Reset()
		{
			m_selectedItem.gameObject.SetActive(false);
			UICustomDataHolder.Get(m_selectedItem).data  = null;
			m_selectedEffect.gameObject.SetActive(true);
			m_priceLabel.text = string.Empty;
			m_costLabel.text = "0";
			m_timeLabel.text = m_sellTimeInfodict[0].m_str;
		}
		
		private void OnWealthChange(Character character, RolebaseAttribute type, int value, bool relativeValue)
		{
			// Wealth labels follow only the local character, and only the Gold and Diamond
			// attributes. The received value is written as is.
			if(character==null || !character.IsLocal())
				return;
			if(type==RolebaseAttribute.Gold)
			{
				m_money.text = value.ToString();
			}
			else if(type==RolebaseAttribute.Diamond)
			{
				m_rmb.text = value.ToString();
			}		
		}
	}
}
