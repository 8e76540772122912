/*
 * Keeps the client-side record of how many times each fixed exchange item can still be exchanged
 * and, for each group and subgroup pair, how many of its items have run out. The used-times list
 * from the server rebuilds both lists, and each exchange result then overwrites one item's count.
 * Every such update is followed by a group check through EquipHaveExChangeTimes. Both lists are
 * cleared on entering the game and on returning to login, and the static isClickFor flag lets a
 * panel request wait until the list arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using Daily;

public class EquipExChangeRemainTimes
{
	public int equipId;
	/// <summary>
	/// Exchanges left for the role; the item counts as exhausted at 0 or below.
	/// </summary>
	public int roleRemainTimes;
}

public class EquipGroupExChangeNum
{
	public int groupId;
	public int subGroupId;
	/// <summary>
	/// Number of exhausted items counted for this group and subgroup pair; a new entry starts at 1.
	/// </summary>
	public int exChangeNum;
}

public class FixedEquipExchangeLogic
{
	/// <summary>
	/// Set when the panel should open once the used-times list arrives;
	/// OnRecv_ExchangeUsedTimesList clears it when it opens the panel.
	/// </summary>
	public static bool isClickFor = false;
	public static bool isOpenedFixedPanel = false;

	List<EquipExChangeRemainTimes> m_remainTimesList = new List<EquipExChangeRemainTimes>();
	List<EquipGroupExChangeNum> m_groupExChangeNumList = new List<EquipGroupExChangeNum>();

	/// <summary>
	/// Entering and leaving the game; exchange results reach OnRecv_ExchangeResult through
	/// EquipResolveManager.
	/// </summary>
	public void CreateMsg()
	{
	}

	public void DestroyMsg()
	{
	}

	public void EnterToLoginInitData()
	{
		m_remainTimesList.Clear();
		m_groupExChangeNumList.Clear();
		isOpenedFixedPanel = false;
	}
	public void BackToLoginClearData()
	{
		m_remainTimesList.Clear();
		m_groupExChangeNumList.Clear();
		isOpenedFixedPanel = false;
	}

	/// <summary>
	/// 道具还有兑换次数？
	/// return true:可以兑换  false:不可以兑换
	/// </summary>
	public bool EquipHaveExChangeTimes(int id)
	{
		// An item absent from m_remainTimesList counts as available here; when it is present, the
		// last matching entry decides.
		bool isCan = false;
		if(m_remainTimesList != null)
		{
			isCan = true;
			for(int i=0; i<m_remainTimesList.Count; i++)
			{
				EquipExChangeRemainTimes exItem = m_remainTimesList[i];
				if(exItem.equipId == id)
				{
					if(exItem.roleRemainTimes > 0)
					{
						isCan = true;
					}
					else
					{
						isCan = false;
					}
				}
			}
		}
		else
		{
			isCan = true;
		}

		if(isCan)
		{
			// Even with exchanges left, the item also needs its daily counter below the shop row's
			// maxchange_day, and a missing shop row gives false. Example: maxchange_day 5 with 5
			// exchanges today gives false.
			int cur = Singleton<DailyManager>.Instance.GetDailyCounter(TDailyCounter.ResourceExchange, id);

			Database.sourceshop ss = Database.sourceshop.Get(id);
			isCan = ss != null && ss.maxchange_day > cur;
		}
		
		return isCan;
	}
	/// <summary>
	/// 接收兑换剩余次数列表
	/// </summary>
	public void OnRecv_ExchangeUsedTimesList(List<ushort> list)
	{
		if(list != null)
		{
			m_remainTimesList.Clear();
			m_groupExChangeNumList.Clear();

			for(int i=0; i<list.Count; i++)
			{
				// Each entry is one past exchange of that item id, so an id can appear several
				// times.
				int id = list[i];//道具id
				Database.sourceshop ss = Database.sourceshop.Get(id);
				if(ss != null)
				{
					 EquipExChangeRemainTimes timesItem = GetRemainTimes(id);
					if(timesItem == null)
					{
						// The first occurrence of an id leaves maxchange - 1, and later ones
						// subtract one each: with maxchange 3 and two entries the item ends at 1.
						AddExChangeRemainTimesItem(id, ss.maxchange -1);
					}
					else
					{
						timesItem.roleRemainTimes--;
					}

					// Called once per entry, so an exhausted item named again raises its group's
					// count again.
					SetGroupExchangeNum(ss);
				}
			}
		}

		// Marked as received even when the list is null.
		isOpenedFixedPanel = true;
		if(isClickFor == true)
		{
			isClickFor = false;
			Singleton<SinglePanelMgr>.Instance.GetFixedEquipExchangePanel();
		}
	}
	void SetGroupExchangeNum(Database.sourceshop shop)
	{
		if(shop != null)
		{
			// Only items with nothing left, by remaining count or by daily limit, add to their
			// group's count.
			if( ! EquipHaveExChangeTimes(shop.id))
			{
				//看看这个列表中是否有这个
				EquipGroupExChangeNum item = GetGroupExChangeNumItem(shop.groupid, shop.Sub_Groupid);
				if(item != null)
				{
					item.exChangeNum++;
				}
				else
				{
					AddGroupExchangeItem(shop.groupid, shop.Sub_Groupid);
				}
			}
		}
	}
	void AddGroupExchangeItem(int groupId, int subGroupId)
	{
		EquipGroupExChangeNum item = new EquipGroupExChangeNum();
		item.groupId = groupId;
		item.subGroupId = subGroupId;
		item.exChangeNum = 1;
		m_groupExChangeNumList.Add(item);
	}
	void AddExChangeRemainTimesItem(int equipId, int remainTimes)
	{
		EquipExChangeRemainTimes newItem = new EquipExChangeRemainTimes();
		newItem.equipId = equipId;
		newItem.roleRemainTimes = remainTimes;
		m_remainTimesList.Add(newItem);		
	}
	/// <summary>
	/// 有该物品分组可以兑换？
	/// 物品分组id和子分组id一样，就是该分组。 一样的组里面可能会有相同类型的物品
	/// </summary>
	public EquipGroupExChangeNum GetGroupExChangeNumItem(int groupId, int subGroupId)
	{
		EquipGroupExChangeNum exItem = null;
		if(m_groupExChangeNumList != null)
		{
			for(int i=0; i<m_groupExChangeNumList.Count; i++)
			{
				EquipGroupExChangeNum item = m_groupExChangeNumList[i];
				if(item.groupId == groupId && item.subGroupId == subGroupId)
				{
					exItem = item;
					break;
				}
			}
		}
		return exItem;
	}
	public int GetGroupExChangeNum(int groupId, int subGroupId)
	{
		// Pairs with no entry report 0.
		int exChangeNum = 0;
		EquipGroupExChangeNum item =  GetGroupExChangeNumItem(groupId, subGroupId);
		if(item != null)
		{
			exChangeNum = item.exChangeNum;
		}
		return exChangeNum;
	}
	/// <summary>
	/// 有该道具兑换次数列表？
	/// </summary>
	public EquipExChangeRemainTimes GetRemainTimes(int id)
	{
		EquipExChangeRemainTimes exItem = null;
		if(m_remainTimesList != null)
		{
			for(int i=0; i<m_remainTimesList.Count; i++)
			{
				EquipExChangeRemainTimes item = m_remainTimesList[i];
				if(item.equipId == id)
				{
					exItem =  item;
					break;
				}
			}
		}
		return exItem;
	}

	/// <summary>
	/// 兑换结果返回
	/// </summary>
	public void OnRecv_ExchangeResult(Network.Messages.GS2U_ExchangeResult reslut)
	{
		int id = (int)reslut.m_id;
		EquipExChangeRemainTimes exItem = GetRemainTimes(id);
		if(exItem != null)
		{
			// The server's count replaces the local one rather than being subtracted from it.
			exItem.roleRemainTimes = reslut.m_itemCount;
		}
		else
		{
			AddExChangeRemainTimesItem(id, reslut.m_itemCount);
		}
		
		Database.sourceshop shop = Database.sourceshop.Get((int)reslut.m_id);
		SetGroupExchangeNum(shop);

        // Only refreshes a panel that already exists; none is opened here.
        FixedEquipExchangePanel panel = Singleton<SinglePanelMgr>.Instance.TryGetFixedEquipExchangePanel();
        if (panel != null)
            panel.UpdateExchanged(id);
	}
}
