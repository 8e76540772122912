/*
 * Lets the player pick one unbound, unlocked item from the equipment, general and gem bags, plus a
 * quantity, and passes it to a caller-supplied delegate as a QueryTradeList. Open stores the
 * delegate and the UID to preselect before CreatePanel lays the items out in a five-column grid
 * padded to twenty slots, reusing slot nodes found by their index name. OnSelected resets the
 * quantity range for each pick. The add/minus buttons (repeated in Update), the drag on the number
 * and the max button then move the quantity between 1 and that maximum. OnPut builds the result
 * and closes the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Locale;
using Network.Messages;
using UICommon;
using UnityEngine;

public class BussySelectItemPanel : UIScene
{
	public delegate void PutGoodsDelegate(QueryTradeList data);

	/// <summary>
	/// UID of the item to preselect, compared with each item's m_uid in CreateList.
	/// </summary>
	private ulong m_curPutGoods;

	private float m_curTime;

	/// <summary>
	/// Chosen quantity, kept between 1 and m_maxNum by every control that changes it.
	/// </summary>
	private uint m_curNum;

	private uint m_maxNum;

	/// <summary>
	/// 0 when no button is held, 1 while add is held and 2 while minus is held; Update reads it.
	/// </summary>
	private byte m_status;

	private UILabel m_number;

	/// <summary>
	/// Next grid slot to fill, advanced by CreateList and by the padding loop in CreatePanel.
	/// </summary>
	private int m_index;

	private Transform m_grid;

	private UnityEngine.Object m_node;

	private GameObject m_curSelected;

	private Transform m_tipsBack;

	private UISprite m_back;

	private RollMessage rollMsg;

	public PutGoodsDelegate onConfirmDelegate;

	/// <summary>
	/// The delegate and preselection are set before the list is rebuilt because CreateList reads
	/// m_curPutGoods.
	/// </summary>
	public static BussySelectItemPanel Open(PutGoodsDelegate del, ulong selectData)
	{
		BussySelectItemPanel bussySelectItemPanel = Singleton<UIManager>.Instance.FindUISceneByType<BussySelectItemPanel>();
		if (bussySelectItemPanel == null)
		{
			bussySelectItemPanel = Singleton<UIManager>.Instance.OpenScene<BussySelectItemPanel>("UI/Panel/Bussiness/BussySelectItemPanel");
		}
		else
		{
			bussySelectItemPanel.gameObject.SetActive(true);
		}
		bussySelectItemPanel.onConfirmDelegate = del;
		bussySelectItemPanel.m_curPutGoods = selectData;
		bussySelectItemPanel.CreatePanel();
		return bussySelectItemPanel;
	}

	private void Awake()
	{
		GameObject closeButton = base.transform.Find("Anchor/Offset/buttonClose").gameObject;
		GameObject putButton = base.transform.Find("Anchor/Offset/buttonPut").gameObject;
		GameObject addButton = base.transform.Find("Anchor/Offset/numberInfo/AddButton").gameObject;
		GameObject minusButton = base.transform.Find("Anchor/Offset/numberInfo/MinusButton").gameObject;
		GameObject maxButton = base.transform.Find("Anchor/Offset/numberInfo/MaxButton").gameObject;
		GameObject numberBg = base.transform.Find("Anchor/Offset/numberInfo/Num/Bg").gameObject;
		UIEventListener.Get(closeButton).onClick = OnClose;
		UIEventListener.Get(putButton).onClick = OnPut;
		UIEventListener.Get(addButton).onPress = OnClickAddOrMinus;
		UIEventListener.Get(minusButton).onPress = OnClickAddOrMinus;
		UIEventListener.Get(maxButton).onClick = OnMax;
		UIEventListener.Get(numberBg).onDrag = OnDragNum;
		UIEventListener.Get(base.gameObject).onClick = OnScreenClose;
		m_node = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/Diamond/GoodsNode");
		m_grid = base.transform.Find("Anchor/Offset/content");
		m_number = base.transform.Find("Anchor/Offset/numberInfo/Num").GetComponent<UILabel>();
		m_back = base.transform.Find("Anchor/Offset/bg").GetComponent<UISprite>();
		m_tipsBack = base.transform.Find("Anchor/Offset/back/tipsBack");
		rollMsg = base.transform.FindChild("Anchor/Offset/ShowInfo").GetComponent<RollMessage>();
		rollMsg.SetShowInfo((string)null);
	}

	protected override void OnPreDestroy()
	{
		for (int i = m_grid.transform.childCount - 1; i >= 0; i--)
		{
			UnityEngine.Object.Destroy(m_grid.transform.GetChild(i).gameObject);
		}
		Singleton<BaseTips>.Instance.CloseAllTips(UICommon.ItemType.Count);
	}

	private void CreatePanel()
	{
		// Clears the previous selection first, so a rebuilt list starts with nothing chosen unless
		// CreateList finds the preselected UID.
		OnSelected(null);
		List<Goods.GoodsInfoBase> equipBagItems = Singleton<Goods.BackpackInfoManager>.Instance.GetBaseInfo(Goods.ContainerType.Item_Location_Equip_Bag);
		List<Goods.GoodsInfoBase> bagItems = Singleton<Goods.BackpackInfoManager>.Instance.GetBaseInfo(Goods.ContainerType.Item_Location_Bag);
		List<Goods.GoodsInfoBase> gemBagItems = Singleton<Goods.BackpackInfoManager>.Instance.GetBaseInfo(Goods.ContainerType.Item_Location_Gem_Bag);
		m_index = 0;
		CreateList(equipBagItems);
		CreateList(bagItems);
		CreateList(gemBagItems);
		// Pads with empty slots until twenty exist. The counter i only bounds the loop, while
		// m_index names and places each node, so with twenty or more items nothing is added.
		for (int i = m_index; i < 20; i++)
		{
			GameObject node = null;
			Transform slot = m_grid.Find(m_index.ToString());
			if (slot == null)
			{
				node = (UnityEngine.Object.Instantiate(m_node) as GameObject);
				node.name = m_index.ToString();
				node.transform.parent = m_grid;
				node.transform.localScale = Vector3.one;
				node.transform.localPosition = new Vector3(-190 + 95 * (m_index % 5), 143 - 95 * (m_index / 5), 0f);
				node.layer = m_grid.gameObject.layer;
			}
			else
			{
				node = slot.gameObject;
			}
			m_index++;
			GoodsNodeInfo goodsNodeInfo = node.GetComponent<GoodsNodeInfo>();
			// Empty slots carry null data, so picking one makes OnPut show its prompt.
			Common.UICustomDataHolder.Get(goodsNodeInfo.gameObject).data = null;
			goodsNodeInfo.UpdateData(null, null);
			UIEventListener.Get(node).onClick = OnSelected;
		}
	}

	private void CreateList(List<Goods.GoodsInfoBase> ary)
	{
		if (ary == null)
		{
			return;
		}
		for (int i = 0; i < ary.Count; i++)
		{
			Goods.GoodsInfoBase goodsInfoBase = ary[i];
			// Bound or locked items are skipped and take no slot.
			if (goodsInfoBase.isBind || goodsInfoBase.isLock)
			{
				continue;
			}
			GameObject node = null;
			Transform slot = m_grid.Find(m_index.ToString());
			if (slot == null)
			{
				node = (UnityEngine.Object.Instantiate(m_node) as GameObject);
				node.name = m_index.ToString();
				node.transform.parent = m_grid;
				node.transform.localScale = Vector3.one;
				// Five columns spaced 95 apart: index 7 is column 2, row 1, giving x = -190 + 190
				// = 0 and y = 143 - 95 = 48.
				node.transform.localPosition = new Vector3(-190 + 95 * (m_index % 5), 143 - 95 * (m_index / 5), 0f);
				node.layer = m_grid.gameObject.layer;
			}
			else
			{
				node = slot.gameObject;
			}
			m_index++;
			GoodsNodeInfo goodsNodeInfo = node.GetComponent<GoodsNodeInfo>();
			Common.UICustomDataHolder.Get(goodsNodeInfo.gameObject).data = goodsInfoBase;
			goodsNodeInfo.UpdateData(null, null);
			UIEventListener.Get(node).onClick = OnSelected;
			// Selecting the matching item also shows its tips and sets its quantity range.
			if (m_curPutGoods == goodsInfoBase.m_uid)
			{
				OnSelected(node);
			}
		}
	}

	private void OnClose(GameObject go)
	{
		Singleton<UIManager>.Instance.CloseScene(this);
		Singleton<BaseTips>.Instance.CloseAllTips(UICommon.ItemType.Count);
	}

	private void OnScreenClose(GameObject go)
	{
		// Offset of the touch from the background centre in screen space, then scaled to UI units
		// by the pixel size adjustment.
		Vector3 offset = UICamera.currentTouch.pos;
		offset -= UICamera.currentTouch.pressedCam.WorldToScreenPoint(m_back.transform.position);
		offset *= UIRoot.GetPixelSizeAdjustment(base.gameObject);
		float width = (float)m_back.width * 1f;
		float height = (float)m_back.height * 1f;
		// Closes only when the touch lands outside the background: with width 400, an x offset of
		// 250 gives 500 > 400, so the panel closes.
		if (Math.Abs(offset.x) * 2f > width || Math.Abs(offset.y) * 2f > height)
		{
			OnClose(null);
		}
	}

	private void OnPut(GameObject go)
	{
		if (m_curSelected == null)
		{
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.BusinessMsg_RemoveGoodsTip));
			return;
		}
		// The empty padding slots hold no goods data and take this branch.
		Goods.GoodsInfoBase goodsInfoBase = Common.UICustomDataHolder.Get(m_curSelected).data as Goods.GoodsInfoBase;
		if (goodsInfoBase == null)
		{
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.BusinessMsg_RemoveGoodsTip));
			return;
		}
		if (onConfirmDelegate != null)
		{
			QueryTradeList queryTradeList = new QueryTradeList();
			queryTradeList.m_itemUID = goodsInfoBase.m_uid;
			queryTradeList.m_itemID = goodsInfoBase.m_id;
			// Quality stays 0 unless the goods are equipment, which carry their own quality, or an
			// item found in the item table.
			queryTradeList.m_quality = 0;
			queryTradeList.m_pileCount = m_curNum;
			Goods.EquipInfo equipInfo = goodsInfoBase as Goods.EquipInfo;
			if (equipInfo != null)
			{
				queryTradeList.m_quality = equipInfo.m_quality;
			}
			Goods.ItemInfo itemInfo = goodsInfoBase as Goods.ItemInfo;
			if (itemInfo != null)
			{
				Database.Item item = Database.Item.Get((int)itemInfo.m_id);
				if (item != null)
				{
					queryTradeList.m_quality = (byte)item.quality;
				}
			}
			onConfirmDelegate(queryTradeList);
		}
		// The panel closes after a valid pick even when no delegate was given.
		Singleton<UIManager>.Instance.CloseScene(this);
	}

	private void OnSelected(GameObject go)
	{
		// Every selection, including clearing it with null, starts from a range of exactly 1.
		m_maxNum = 1u;
		m_curNum = m_maxNum;
		if (m_curSelected != null)
		{
			m_curSelected.transform.Find("Selected").gameObject.SetActive(false);
		}
		m_curSelected = go;
		if (m_curSelected != null)
		{
			m_curSelected.transform.Find("Selected").gameObject.SetActive(true);
			Goods.ItemInfo itemInfo = Common.UICustomDataHolder.Get(m_curSelected).data as Goods.ItemInfo;
			// Only items with more than one in the stack widen the range; a stack of 8 allows 1 to
			// 8, starting at 1.
			if (itemInfo != null && itemInfo.m_count > 1)
			{
				m_maxNum = itemInfo.m_count;
				m_curNum = 1u;
			}
			rollMsg.SetShowInfo(Common.UICustomDataHolder.Get(m_curSelected).data as Goods.GoodsInfoBase);
			Goods.GoodsInfoBase goodsInfoBase = Common.UICustomDataHolder.Get(m_curSelected).data as Goods.GoodsInfoBase;
			if (goodsInfoBase != null)
			{
				Singleton<BaseTips>.Instance.TipsPanelShow(goodsInfoBase.m_uid, m_tipsBack.gameObject, null, null, false);
			}
			else
			{
				Singleton<BaseTips>.Instance.CloseAllTips(UICommon.ItemType.Count);
			}
		}
		m_number.text = m_curNum.ToString();
	}

	private void OnMax(GameObject go)
	{
		m_curNum = m_maxNum;
		m_number.text = m_curNum.ToString();
	}

	private void OnClickAddOrMinus(GameObject go, bool isPressed)
	{
		if (isPressed)
		{
			// The button is recognised by its object name, and any other name counts as minus.
			m_status = ((!(go.name == "AddButton")) ? ((byte)2) : ((byte)1));
		}
		else
		{
			m_status = 0;
		}
	}

	private void OnDragNum(GameObject go, Vector2 delta)
	{
		// The horizontal drag is added directly: from 3 with delta.x 4.7, the cast gives 4 for a
		// total of 7, which a maximum of 5 clamps to 5.
		int count = (int)m_curNum;
		count += (int)delta.x;
		count = Math.Max(count, 1);
		count = Math.Min(count, (int)m_maxNum);
		m_curNum = (uint)count;
		m_number.text = m_curNum.ToString();
	}

	private void Update()
	{
		// While a button is held, the quantity steps at most once per 0.1 seconds of game time.
		if (m_status != 0 && (double)(Time.time - m_curTime) > 0.1)
		{
			m_curTime = Time.time;
			if (m_status == 1)
			{
				m_curNum++;
				m_curNum = Math.Min(m_maxNum, m_curNum);
			}
			else
			{
				// From 1, the decrement gives 0 and Max(0, 1) restores 1.
				m_curNum--;
				m_curNum = Math.Max(m_curNum, 1u);
			}
			m_number.text = m_curNum.ToString();
		}
	}
}
