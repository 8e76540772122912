/*
 * Runs a resource-exchange shop window. Awake caches the child widgets, wires the click, press and
 * drag handlers, and builds the tabs through UpdateAll, which does nothing while m_type is None.
 * ReadItem makes one tab and one cloned page per exchange group that matches the type.
 * ShowPropInfo selects an entry: it sets m_curItem, fills the description and up to two payment
 * slots, computes the cap with SetMaxNum and resets the count to 1. The add, minus, drag and max
 * controls change m_curNum, Update repeats add or minus while a button is held, and ShowPayment
 * redraws the totals. Buy checks the remaining count and the materials, then opens a confirm
 * dialog whose button sends the request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Locale;
using Common;
using Database;
using UICommon;

public class ResExchangePanel : UIScene 
{
	/// <summary>
	/// One cost row of a shop entry, as read by GetPayList.
	/// </summary>
	public class PayItem
	{
		/// <summary>
		/// Zero or negative means a wealth type stored negated (see GetIdFromItemTable); positive
		/// is an item id.
		/// </summary>
		public int id;
		/// <summary>
		/// Cost for one unit; totals are this times m_curNum.
		/// </summary>
		public int num;
	}

	Transform Offset					= null;
	GameObject itemBoxClone				= null;
	GameObject toggleButtonClone		= null;
	GameObject toggleButtonAnchor		= null;

	GameObject m_closeButton			= null;
	GameObject m_infoButton				= null;
	GameObject m_changeItem				= null;
	GameObject m_addButton				= null;
	GameObject m_minusButton			= null;
	GameObject m_maxButton				= null;
	GameObject m_buyButton				= null;
	GameObject m_buyNum					= null;
	GameObject m_panel					= null;

	GameObject m_payment1				= null;
	GameObject m_payment2				= null;
	GameObject m_paymentCost1			= null;
	GameObject m_paymentCost2			= null;

	GameObject m_itemPicGo				= null;
	UISprite m_itemPic					= null;
	UISprite m_itemPicBg				= null;
	UISprite m_paymentPic1				= null;
	UISprite m_paymentPic2				= null;
	UISprite m_paymentCostPic1			= null;
	UISprite m_paymentCostPic2			= null;
	GameObject m_paymentCostBg1			= null;
	GameObject m_paymentCostBg2			= null;
	UILabel m_paymentCount1				= null;
	UILabel m_paymentCount2				= null;
	UILabel m_paymentCostCount1			= null;
	UILabel m_paymentCostCount2			= null;
	UILabel m_itemDescribe				= null;
	UILabel m_itemType					= null;
	UILabel m_itemLevel					= null;
	UILabel m_itemName					= null;
	UILabel m_remainCount				= null;

	/// <summary>
	/// Horizontal spacing between tabs, so the third tab (toggleNum 2) sits at x = 370.
	/// </summary>
	float btmWdith						= 185;
	/// <summary>
	/// Entry chosen by ShowPropInfo; most handlers do nothing while it is null.
	/// </summary>
	Database.sourceshop m_curItem		= null;
	ResExchangeItem m_container			= null;
	/// <summary>
	/// Purchase count, kept between 1 and the cap once an entry is chosen; it stays 0 until then.
	/// </summary>
	int m_curNum						= 0;
	int m_maxNum						= 0;
	/// <summary>
	/// Hold flags set by the add and minus press handlers and polled each frame by Update.
	/// </summary>
	bool addIsPress						= false;
	bool minusIsPress					= false;
	/// <summary>
	/// Time of the last press or release, which sets the auto-repeat speed.
	/// </summary>
	float curTime						= 0;
	/// <summary>
	/// Time of the last auto-repeat step, which spaces the steps out.
	/// </summary>
	float chanegTime					= 0;
	/// <summary>
	/// Set by ShowPropInfo from a one-unit check; Buy reads it to redirect instead of confirming.
	/// </summary>
	bool materialIsEnough				= true;
	int noEnoughItemId					= 0;
	ResExchangeType m_type;
	/// <summary>
	/// Group index to its page, filled by ReadItem and used by UpdateOne.
	/// </summary>
	Dictionary<int, ResExchangeItem> equipExchangeItem = new Dictionary<int, ResExchangeItem>();

	public void Awake()
	{
		Offset						= gameObject.transform.FindChild("Anchor/Offset");
		toggleButtonAnchor			= Offset.FindChild("Background/ButtonAnchor").gameObject;
		toggleButtonClone			= Offset.FindChild("_ToggleButtonClone").gameObject;
		itemBoxClone				= Offset.FindChild("_ItemBoxClone").gameObject;
		m_closeButton				= Offset.FindChild("CloseButton").gameObject;
		m_infoButton				= Offset.FindChild("InfoButton").gameObject;
		m_addButton					= Offset.FindChild("BuyInfo/AddButton").gameObject;
		m_minusButton				= Offset.FindChild("BuyInfo/MinusButton").gameObject;
		m_buyButton					= Offset.FindChild("BuyInfo/BuyButton").gameObject;
		m_maxButton					= Offset.FindChild("BuyInfo/MaxButton").gameObject;
		m_buyNum					= Offset.FindChild("BuyInfo/BuyNum").gameObject;
		m_panel						= Offset.FindChild("Package/Panel").gameObject;
		m_changeItem				= Offset.FindChild("Package/Sprite").gameObject;

		m_payment1					= Offset.FindChild("Money/Coin").gameObject;
		m_payment2					= Offset.FindChild("Money/Diamond").gameObject;
		m_paymentCost1				= Offset.FindChild("BuyInfo/Coin").gameObject;
		m_paymentCost2				= Offset.FindChild("BuyInfo/Diamond").gameObject;
		m_paymentCostPic1			= Offset.FindChild("BuyInfo/Coin/Sign").GetComponent<UISprite>();
		m_paymentCostPic2			= Offset.FindChild("BuyInfo/Diamond/Sign").GetComponent<UISprite>();
		m_paymentCostBg1			= Offset.FindChild("BuyInfo/Coin/BG").gameObject;
		m_paymentCostBg2			= Offset.FindChild("BuyInfo/Diamond/BG").gameObject;
		// Component on the template page; it is not a live tab, but it still gets this panel
		// reference below.
		m_container					= m_changeItem.GetComponent<ResExchangeItem>();

		m_itemPicGo					= Offset.FindChild("ShowMessage/Picture").gameObject;
		m_itemPic					= m_itemPicGo.transform.GetComponent<UISprite>();
		m_itemPicBg					= Offset.FindChild("ShowMessage/Picture/Quality").GetComponent<UISprite>();
		m_paymentPic1				= Offset.FindChild("Money/Coin/Sign").GetComponent<UISprite>();
		m_paymentPic2				= Offset.FindChild("Money/Diamond/Sign").GetComponent<UISprite>();
		m_paymentCount1				= Offset.FindChild("Money/Coin").GetComponent<UILabel>();
		m_paymentCount2				= Offset.FindChild("Money/Diamond").GetComponent<UILabel>();
		m_paymentCostCount1			= Offset.FindChild("BuyInfo/Coin").GetComponent<UILabel>();
		m_paymentCostCount2			= Offset.FindChild("BuyInfo/Diamond").GetComponent<UILabel>();
		m_itemDescribe				= Offset.FindChild("ShowMessage/Describe").GetComponent<UILabel>();
		m_itemType					= Offset.FindChild("ShowMessage/Type").GetComponent<UILabel>();
		m_itemLevel					= Offset.FindChild("ShowMessage/Level").GetComponent<UILabel>();
		m_itemName					= Offset.FindChild("ShowMessage/Name").GetComponent<UILabel>();
		m_remainCount				= Offset.FindChild("BuyInfo/Remain/RemainNum").GetComponent<UILabel>();

		UIEventListener.Get(m_itemPicGo).onClick					+= OnClick_Item;
		UIEventListener.Get(m_paymentCostBg1).onClick				+= OnClick_Payment;
		UIEventListener.Get(m_paymentCostBg2).onClick				+= OnClick_Payment;
		UIEventListener.Get(m_closeButton).onClick					+= OnClick_Close;
		UIEventListener.Get(m_addButton).onPress					+= OnClick_Add;
		UIEventListener.Get(m_minusButton).onPress					+= OnClick_Minus;
		UIEventListener.Get(m_maxButton).onClick					+= OnClick_Max;					
		UIEventListener.Get(m_buyButton).onClick					+= OnClick_Buy;
		UIEventListener.Get(m_buyNum).onDrag						+= OnDrag_BuyNum;
		UIEventListener.Get(m_payment1).onPress						+= OnPressPayment;
		UIEventListener.Get(m_payment2).onPress						+= OnPressPayment;

		m_container.SetNPCShopPanel = this;
		UpdateAll();
	}
	
	public GameObject GetDragPanel()
	{
		return m_panel;
	}

	public void SetPanelType(ResExchangeType type)
	{
		m_type = type;
	}
	public ResExchangeType GetPanelType()
	{
		return m_type;
	}
	/// <summary>
	/// Use this before rebuilding, because ReadItem adds groups with Dictionary.Add, which throws
	/// on a group that is already present.
	/// </summary>
	public void ClearAll()
	{
		// Goes backward so that indexes of children not yet visited stay valid. Unparenting first
		// hides the child at once, because Destroy only takes effect at the end of the frame.
		for (int i = toggleButtonAnchor.transform.childCount - 1; i >= 0; --i)
		{
			Transform child = toggleButtonAnchor.transform.GetChild(i);
			child.transform.parent = null;
			GameObject.Destroy(child.gameObject);
		}

		for (int i = m_panel.transform.childCount - 1; i >= 0; --i)
		{
			Transform child = m_panel.transform.GetChild(i);
			child.transform.parent = null;
			GameObject.Destroy(child.gameObject);
		}

		equipExchangeItem.Clear();
	}


	public void UpdateAll()
	{
		if (m_type != ResExchangeType.None)
		{
			ReadItem();
		}
	}

	/// <summary>
	/// Passes a server update to the page for that group; groups with no page are ignored.
	/// </summary>
	public void UpdateOne(int group, Network.Messages.ExchangeResource info)
	{
		ResExchangeItem item = null;
		if (equipExchangeItem.TryGetValue(group, out item))
		{
			item.UpdateOne(info);
		}
	}

	void ReadItem()
	{
		int maxGroupNum = Singleton<EquipResolveManager>.Instance.GetMaxGroup;

		Dictionary<int, List<Network.Messages.ExchangeResource>> menuList = Singleton<EquipResolveManager>.Instance.GetExchangeResource;
		int toggleNum = 0;
		// Group indexes run from 0 to GetMaxGroup - 1. toggleNum counts only the tabs actually
		// made, so skipped groups leave no gaps in the row.
		for (int dex = 0; dex < maxGroupNum; dex++)
		{
			List<Network.Messages.ExchangeResource> res = null;
			menuList.TryGetValue(dex, out res);

			// Missing or empty groups are skipped, and the type check looks only at the first
			// entry of each group.
			if (res != null && res.Count > 0 && Singleton<EquipResolveManager>.Instance.IsGroupBelongType(res[0].m_id, m_type))
			{
				string groupName = Singleton<EquipResolveManager>.Instance.GetGroupName(dex);
				
				GameObject equipToggle = NGUITools.AddChild(toggleButtonAnchor, toggleButtonClone);
				// The page is cloned from the template and placed at the template's position, so
				// every page overlaps and only the active one is visible.
				GameObject equipPanel  = NGUITools.AddChild(m_panel, m_changeItem);
				equipPanel.transform.localPosition = m_changeItem.transform.localPosition;
				ResExchangeItem itemContainter = equipPanel.GetComponent<ResExchangeItem>();
				itemContainter.SetNPCShopPanel = this;

				equipToggle.transform.localPosition = new Vector3(btmWdith * toggleNum, 0, 0);
				equipToggle.transform.FindChild("Name").GetComponent<UILabel>().text = groupName;
				// Links the page's visibility to this tab's toggle state.
				equipToggle.GetComponent<UIToggledObjects>().activate.Add(equipPanel);
				itemContainter.SetInfo(res, dex);
				equipExchangeItem.Add(dex, itemContainter);
				UIEventListener.Get(equipToggle).onClick += OnChangeItem;
				
				// Only the first tab made starts active, and only its page shows an entry right
				// away.
				equipToggle.transform.GetComponent<UIToggle>().startsActive = (toggleNum == 0);
				if (toggleNum == 0)
				{
					itemContainter.ShowCurrentItem();
				}
				++toggleNum;
			}
			
		}
		// Scrolls back to the start after the pages are created.
		m_panel.GetComponent<UIScrollView>().ResetPosition();
	}

	/// <summary>
	/// Reads column 0 (id) and column 1 (per-unit count) from each payItem row. Returns null only
	/// for a null entry.
	/// </summary>
	private List<PayItem> GetPayList(Database.sourceshop info)
	{
		List<PayItem> payItemList = null;
		if (info != null)
		{
			payItemList = new List<PayItem>();
			for (int i = 0; i < info.payItem.GetArrayCount(); ++i)
			{
				PayItem item = new PayItem();
				item.id		 = info.payItem.GetTable(i).Get<int>(0);
				item.num	 = info.payItem.GetTable(i).Get<int>(1);
				payItemList.Add(item);
			}
		}

		return payItemList;
	}

	void OnPressPayment(GameObject go, bool isPressed)
	{
		if (m_curItem == null)
		{
			return;
		}

		Common.DataTable item = m_curItem.payItem;

		// The first wallet slot maps to cost row 0, and any other sender maps to row 1.
		int tableIndex = (go == m_payment1) ? 0 : 1;		
		int payId = item.GetTable(tableIndex).Get<int>(0);
		int id = GetIdFromItemTable(payId);

		if (m_curItem != null)
		{
			if (isPressed)
			{
				// The tip opens on press only and is anchored to the slot's BG child.
				Singleton<BaseTips>.Instance.TipsPanelShow(id, go.transform.FindChild("BG").gameObject);
			}
		}
	}

	int GetIdFromItemTable(int id)
	{	
		// Decodes the row id: -3 becomes WealthType 3 and then that wealth's item id, 0 becomes
		// WealthType 0, and 42 stays 42.
		return (id <= 0) ? ItemSet.GetWealthyItemId((WealthType)(-id)) : id;
	}

	void OnChangeItem(GameObject go)
	{
		m_panel.GetComponent<UIScrollView>().ResetPosition();
	}

	void OnClick_Close(GameObject go)
	{
		Singleton<UIManager>.Instance.CloseScene(this);
	}
	void OnClick_Add(GameObject go, bool isPressed)
	{
		if (m_curItem != null)
		{
			// The press records the time and the flag. The release branch steps the count by one,
			// and while the button is held Update's ChangeBuyNum keeps stepping it.
			curTime = Time.time;
			addIsPress = isPressed;
			if (!isPressed && Time.time - curTime <= 0.5f)
			{
				++m_curNum;
				CheckResEnough();
				ShowPayment();
			}
		}
	}

	void CheckResEnough()
	{
		// Clamps only upward, to the cap or at least 1. For example, with 10 left and materials
		// for 3, a count of 4 drops to 3. The prompt appears because materials, not the remaining
		// count, set the limit.
		int MaxNum = m_maxNum <= 1 ? 1 : m_maxNum;
		if (m_curNum > MaxNum)
		{
			m_curNum = MaxNum;
			if (m_maxNum < Singleton<EquipResolveManager>.Instance.GetRemainCount(m_curItem))
			{
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(TextDef.Common_MainAttributes_Attribute), null, null, 0, MsgPriority.Low);
			}
		}
	}

	void OnClick_Minus(GameObject go, bool isPressed)
	{
		if (m_curItem != null)
		{
			curTime = Time.time;
			minusIsPress = isPressed;
			if (!isPressed && Time.time - curTime <= 0.5f)
			{
				--m_curNum;
				// Never goes below 1.
				m_curNum = m_curNum >= 1 ? m_curNum : 1;
				ShowPayment();
			}
		}
	}

	void OnClick_Max(GameObject go)
	{
		// SetMaxNum keeps m_maxNum at 1 or more, so this never sets 0 once an entry is chosen.
		m_curNum = m_maxNum;
		ShowPayment();
	}

	void OnClick_Buy(GameObject go)
	{
		if (m_curNum == 0 || m_curItem == null)
		{
			return;
		}

		List<PayItem> payItemList = GetPayList(m_curItem);

		// Checks the server's remaining count first, so an exhausted entry shows a prompt even
		// when materials are short.
		if (Singleton<EquipResolveManager>.Instance.GetRemainCount(m_curItem) <= 0 )
		{
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(TextDef.SevenDays_NoCount), null, null, 0, MsgPriority.Low);
			return;
		}
		if (!materialIsEnough)
		{
			// Tries to jump to a source for the missing item and comes back to this panel. If no
			// jump happens, a message names the item, or is empty when the item can't be found.
			if (!ItemJumpPanel.ItemJump(noEnoughItemId, new UIPanelName[] { UIPanelName.ResExchangePanel }))
			{
				Database.Item itemClone = Database.Item.Get(noEnoughItemId);
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, itemClone!=null ? System.String.Format(TextManager.GetText_S(TextDef.ResMatNo_NotEnough), itemClone.name) : string.Empty, null, null, 0, MsgPriority.Low);
			}

			return;
		}		

		var buttonInfo		   = new ButtonInformation();
		buttonInfo.buttonName  = Locale.TextManager.GetText_S(Locale.TextDef.Alert_Sure);
		int firstCostTotal = 0;
		int secondCostTotal = 0;
		
		// Reads back the totals that ShowPayment wrote into the cost labels. A second total of 0
		// leaves out the second cost line below.
		for ( int i = 0 ; i < payItemList.Count; ++i)
		{
			int costTotal = 0;			
			if ( i == 0 )
			{
				costTotal = System.Convert.ToInt32(m_paymentCostCount1.text);				
				firstCostTotal = costTotal;
			}
			else if ( i == 1 )
			{
				costTotal = System.Convert.ToInt32(m_paymentCostCount2.text);
				secondCostTotal = costTotal;
			}
		}		
				
		ButtonInformation cancelButtonInfo = new ButtonInformation();
		buttonInfo.buttonFunc  = SureButton;		
		cancelButtonInfo.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
		
		string msgContent  = String.Format(Locale.TextManager.GetText_S(TextDef.ResExchanged_SureMsg),m_curNum,m_itemName.text);
		string quanText = Locale.TextManager.GetText_S(TextDef.SuitEquipDes_10003);
		// [99ff00]…[-] is NGUI colour markup. The first cost row is always listed, so this expects
		// at least one row.
		msgContent = StringUtils.CombineString(msgContent, String.Format("[99ff00]{0} * {1}[-]" + quanText + " ",  GetNameByID(payItemList[0].id),  (payItemList[0].num * m_curNum).ToString()));
		if (secondCostTotal != 0)
			msgContent = StringUtils.CombineString(msgContent, String.Format("[99ff00]{0} * {1}[-]" + quanText, GetNameByID(payItemList[1].id), (payItemList[1].num * m_curNum).ToString()));

		Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, msgContent, buttonInfo, cancelButtonInfo, 0, MsgPriority.Low);
	}

	string GetNameByID(int id)
	{		
		// Decodes wealth ids first, so negative row ids resolve to their wealth item's name.
		int realId = GetIdFromItemTable(id);
		string name = Database.Item.Get(realId).name;
		return name;
	}

	void SureButton()
	{
		Network.Messages.U2GS_ResourceExchange msg = new Network.Messages.U2GS_ResourceExchange();
		// Sends the count and the entry id. The dialog's cancel button has no function set, so
		// nothing is sent on cancel.
		msg.m_itemCount = (ushort)m_curNum;
		msg.m_id		= (uint)m_curItem.id;
		Network.Networker.Instance.SendMessage(msg);
	}

	void OnDrag_BuyNum(GameObject go, Vector2 delta)
	{
		if (m_curItem != null)
		{
			// A horizontal drag adds its pixel delta: 12 px right adds 12 and 5 px left removes 5,
			// then the count is clamped to the range 1 to cap.
			m_curNum += (int)delta.x;
			m_curNum = m_curNum >= 1 ? m_curNum : 1;
			CheckResEnough();
			ShowPayment();
		}
	}

	/// <summary>
	/// Each total is per-unit cost times count, so 20 per unit at count 3 shows 60.
	/// </summary>
	void ShowPayment()
	{
		if (m_curItem != null)
		{
			List<PayItem> payItemList	= GetPayList(m_curItem);

			m_buyNum.GetComponent<UILabel>().text		= Convert.ToString(m_curNum);
			for ( int i = 0 ; i < payItemList.Count; ++i)
			{
				if ( i == 0 )
				{
					m_paymentCostCount1.text		= (payItemList[i].num * m_curNum).ToString();
				}
				if ( i == 1 )
				{
					m_paymentCostCount2.text		= (payItemList[i].num * m_curNum).ToString();
				}
			}
		}
	}

	void Update()
	{
		ChangeBuyNum(addIsPress,true);
		ChangeBuyNum(minusIsPress,false);		
	}

	/// <summary>
	/// While a button is held, nothing happens for the first 0.5 s. From 0.5 s to 1.5 s the count
	/// steps about every 0.1 s, and after 1.5 s it steps almost every frame (gap over 0.01 s). So
	/// holding for 1 s gives about 5 steps.
	/// </summary>
	void ChangeBuyNum(bool isPress, bool isAdd)
	{
		if (isPress && Time.time - curTime > 0.5f && Time.time - curTime <= 1.5f && (Time.time - chanegTime) > 0.10f)
		{
			if (isAdd)
			{
				++m_curNum;
				CheckResEnough();
			}
			else
			{
				--m_curNum;
				m_curNum = m_curNum >= 1 ? m_curNum : 1;
			}
			ShowPayment();
			chanegTime = Time.time;
		}
		if (isPress && Time.time - curTime > 1.5f && (Time.time - chanegTime) > 0.01f)
		{
			if (isAdd)
			{
				++m_curNum;
				CheckResEnough();
			}
			else
			{
				--m_curNum;
				m_curNum = m_curNum >= 1 ? m_curNum : 1;
			}
			ShowPayment();
			chanegTime = Time.time;
		}
	}

	/// <summary>
	/// Positive ids query with first argument 2 and their own value. Zero or negative ids query
	/// with 1 and the negated value, which matches the wealth encoding.
	/// </summary>
	int GetItemCountById(int id)
	{
		if (id > 0)
		{
			return Goods.BackpackInfoManager.GetItemNum(2, id, true);
		}
		else
		{
			return Goods.BackpackInfoManager.GetItemNum(1, -id, true);
		}
	}

	/// <summary>
	/// The cap is the smallest of the remaining count and owned / need for each cost row, with
	/// zero-cost rows skipped, then floored at 1. For example, 10 left, 25 owned at 8 each (gives
	/// 3) and 100 owned at 20 each (gives 5) make a cap of 3, and 5 owned at 8 each makes a cap of
	/// 1.
	/// </summary>
	void SetMaxNum()
	{
		if (m_curItem != null)
		{
			int remainNum = Singleton<EquipResolveManager>.Instance.GetRemainCount(m_curItem);

			List<PayItem> payItemList		= GetPayList(m_curItem);
			for (int i = 0; i < payItemList.Count; ++i)
			{
				int needId  = payItemList[i].id;
				int needNum = payItemList[i].num;
				if (needNum == 0)
				{
					continue;
				}
				int itemNum = GetItemCountById(needId);
				int tNum	= itemNum / needNum;
				remainNum	= remainNum <= tNum ? remainNum : tNum;
			}

			m_maxNum	= remainNum <= 1 ? 1 : remainNum;
		}
	}

	/// <summary>
	/// ShowPropInfo stores either an Item or an Equipment on the picture. The equipment tip takes
	/// the shop entry's quality rather than the equipment's own.
	/// </summary>
	void OnClick_Item(GameObject go)
	{
		Database.Item item = UICustomDataHolder.Get(go).data as Database.Item;
		if (item != null)
		{
			Singleton<BaseTips>.Instance.TipsPanelShow(item.id, go, true);
		}
		else
		{
			Database.Equipment equip = UICustomDataHolder.Get(go).data as Database.Equipment;
			if (equip != null && m_curItem != null)
			{
				Singleton<BaseTips>.Instance.TipsPanelShow(equip.id, m_curItem.Quality, true, go);
			}
		}
	}	

	void OnClick_Payment(GameObject go)
	{
		Database.Item item = UICustomDataHolder.Get(go).data as Database.Item;
		if (item != null)
		{
			Singleton<BaseTips>.Instance.TipsPanelShow(item.id, go, true);
		}
	}
	/// <summary>
	/// Must run before the count controls or Buy do anything, since it sets m_curItem. The shortage
	/// check covers one unit only, and the first short row wins noEnoughItemId.
	/// </summary>
	public void ShowPropInfo(Database.sourceshop item)
	{
		if (item == null)
		{
			return;
		}
		materialIsEnough = true;
		noEnoughItemId	 = 0;
		m_curItem		 = item;

		List<PayItem> payItemList		= GetPayList(item);

		int itemCount					= 0;
		int itemCount0					= 0;
		// Hides the second slot when there is one row. Below, each slot is shown only when its
		// cost is above 0.
		if (payItemList.Count < 2)
		{
			m_payment2.SetActive(false);
			m_paymentCost2.SetActive(false);			
		}
		for (int i = 0; i < payItemList.Count; ++i)
		{
			if (i == 0)
			{
				itemCount = GetItemCountById(payItemList[i].id);
				if (payItemList[i].num > itemCount)
				{
					materialIsEnough	 = false;
					noEnoughItemId		 = GetIdFromItemTable(payItemList[i].id);
					m_paymentCount1.color = Color.red;
				}
				else
				{
					m_paymentCount1.color = Color.white;
				}

				Database.Item itemInfo = Database.Item.Get(GetIdFromItemTable(payItemList[i].id));
				if (itemInfo != null)
				{
					UIResourPath.SetAllIcon(ResourceType.Item, m_paymentPic1, itemInfo.iconPath.ToString());
					UIResourPath.SetAllIcon(ResourceType.Item, m_paymentCostPic1, itemInfo.iconPath.ToString());
					UICustomDataHolder.Get(m_paymentCostBg1).data = itemInfo;
				}
				m_payment1.SetActive(payItemList[i].num > 0);
				m_paymentCost1.SetActive(payItemList[i].num > 0);
			}
			else if (i == 1)
			{
				itemCount0 = GetItemCountById(payItemList[i].id);
				if (payItemList[i].num > itemCount0)
				{
					materialIsEnough	 = false;
					noEnoughItemId		 = (noEnoughItemId != 0) ? noEnoughItemId : GetIdFromItemTable(payItemList[i].id);
					m_paymentCount2.color = Color.red;
				}
				else
				{
					m_paymentCount2.color = Color.white;
				}

				Database.Item itemInfo = Database.Item.Get(GetIdFromItemTable(payItemList[i].id));
				if (itemInfo != null)
				{
					UIResourPath.SetAllIcon(ResourceType.Item, m_paymentPic2, itemInfo.iconPath.ToString());
					UIResourPath.SetAllIcon(ResourceType.Item, m_paymentCostPic2, itemInfo.iconPath.ToString());
					UICustomDataHolder.Get(m_paymentCostBg2).data = itemInfo;
				}
				m_payment2.SetActive(payItemList[i].num > 0);
				m_paymentCost2.SetActive(payItemList[i].num > 0);
			}
		}

		string name			= string.Empty;
		string type			= string.Empty;
		string level		= string.Empty;
		int quality			= 0;
		string desc			= string.Empty;
		// Looks for an item first and then for equipment with the same id. If neither exists, the
		// labels stay empty and quality is 0.
		Database.Item itemClone = Database.Item.Get(item.itemid);
		if (itemClone != null)
		{
			name		= itemClone.name;
			type		= Goods.GoodsValue.GetItemType(itemClone.itemType);
			level		= itemClone.level.ToString();
			quality		= itemClone.quality;
			desc		= itemClone.desc;
			UIResourPath.SetAllIcon(ResourceType.Item, m_itemPic, itemClone.iconPath.ToString());
			UICustomDataHolder.Get(m_itemPicGo).data = itemClone;
		}
		else
		{
			Database.Equipment equip = Database.Equipment.Get(item.itemid);
			if (equip != null)
			{
				name		= equip.Name;
				type		= Singleton<EquipRefiningManager>.Instance.GetNamebyType(equip.Type);
				level		= equip.EquipLevel.ToString();
				quality		= item.Quality;
				desc		= equip.Description;
				UIResourPath.SetAllIcon(ResourceType.Equip, m_itemPic, equip.Icon.ToString());
				UICustomDataHolder.Get(m_itemPicGo).data = equip;
			}
		}

		m_itemName.text			= name;
		m_itemType.text			= type;
		m_itemLevel.text		= level;
		// These labels show owned amounts, not costs. The second shows 0 when there is no second
		// row.
		m_paymentCount1.text	= itemCount.ToString();
		m_paymentCount2.text	= itemCount0.ToString();

		UIResourPath.GetQualityBgGrid(m_itemPicBg, quality);
		WordwrapUtil.WrappedUILabel(m_itemDescribe, desc);

		m_remainCount.text		= Singleton<EquipResolveManager>.Instance.GetRemainCount(item).ToString();
		// The cap is computed before the count is reset to 1 and the totals are drawn.
		SetMaxNum();
		m_curNum				= 1;
		ShowPayment();
	}
}
