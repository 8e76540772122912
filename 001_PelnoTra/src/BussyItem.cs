/*
 * Draws one trade entry from the QueryTradeList stored on its game object: a quantity label, a
 * quality frame and an icon taken from the equipment or item table. Clicking the back area shows
 * tips for the entry. UpdateData must be called after the data holder is filled, and an entry with
 * no data hides itself.
 */
using Network.Messages;
using UnityEngine;

public class BussyItem : MonoBehaviour
{
	private void Awake()
	{
		GameObject back = base.transform.Find("Back").gameObject;
		UIEventListener.Get(back).onClick = OnTips;
	}

	public void UpdateData()
	{
		QueryTradeList queryTradeList = Common.UICustomDataHolder.Get(base.gameObject).data as QueryTradeList;
		if (queryTradeList == null)
		{
			base.gameObject.SetActive(false);
			return;
		}
		UISprite icon = base.transform.Find("Icon").GetComponent<UISprite>();
		UISprite qualityFrame = base.transform.Find("Quality").GetComponent<UISprite>();
		UILabel countLabel = base.transform.Find("Num").GetComponent<UILabel>();
		// A pile of one or zero shows no number, while a pile of 5 shows "5".
		countLabel.text = ((queryTradeList.m_pileCount <= 1) ? string.Empty : queryTradeList.m_pileCount.ToString());
		UIResourPath.SetAllSprite(ResourceType.Public, qualityFrame, "Gridbak_" + queryTradeList.m_quality);
		// IDs above 30000 are looked up in the equipment table and all others in the item table. A
		// missing row falls back to the default picture for that kind.
		if (queryTradeList.m_itemID > 30000)
		{
			Database.Equipment equipment = Database.Equipment.Get((int)queryTradeList.m_itemID);
			if (equipment != null)
			{
				UIResourPath.SetAllIcon(ResourceType.Equip, icon, equipment.Icon.ToString());
			}
			else
			{
				UIResourPath.SetAllIcon(ResourceType.Equip, icon, ItemSet.defaultEquipPic.ToString());
			}
		}
		else
		{
			Database.Item item = Database.Item.Get((int)queryTradeList.m_itemID);
			if (item != null)
			{
				UIResourPath.SetAllIcon(ResourceType.Item, icon, item.iconPath.ToString());
			}
			else
			{
				UIResourPath.SetAllIcon(ResourceType.Item, icon, ItemSet.defaultItemPic.ToString());
			}
		}
	}

	private void OnTips(GameObject go)
	{
		// With no trade data attached, a click shows nothing.
		QueryTradeList queryTradeList = Common.UICustomDataHolder.Get(base.gameObject).data as QueryTradeList;
		if (queryTradeList != null)
		{
			Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(queryTradeList.m_itemUID, 100000000uL, base.transform.Find("Back").gameObject, null, null, true);
		}
	}
}
