/*
 * Shows a panel for one knighted level, listing the VIP privileges VipManager reports for it and
 * the reward items from its KnightedLevel config. Open reuses an existing instance or creates one,
 * then fills it through OnOpen. Both lists reuse grid children, add more from a template when
 * needed and hide leftovers, so reopening for another level leaves no stale rows. Close, the close
 * button and the background all end in UIManager.CloseScene.
 */
using UnityEngine;
using Database;
using System.Collections.Generic;

class KnightRewardPanel : UIScene
{
    int m_level;

    public KnightRewardPanel()
    {
    }

	/// <summary>
	/// The id passed in reaches OnOpen as the level to show.
	/// </summary>
	public static KnightRewardPanel Open(int id)
	{
		KnightRewardPanel pnl = Singleton<Common.UIManager>.Instance.FindUISceneByType<KnightRewardPanel>() ;
		if (pnl == null)
		{
			pnl = Singleton<Common.UIManager>.Instance.OpenScene<KnightRewardPanel>("UI/Panel/RechargeActivity/KnightRewardPanel");
		}
		else
		{
			pnl.gameObject.SetActive(true);
		}
		pnl.OnOpen(id);
		return pnl;
	}

	public static void Close()
	{
		KnightRewardPanel pnl = Singleton<Common.UIManager>.Instance.FindUISceneByType<KnightRewardPanel>();
		if (pnl != null)
		{
			pnl.OnClose(null);
		}
	}

	void Awake()
	{
		Transform trans = transform.FindChild("Anchor/Close");
		UIEventListener ls = NGUITools.AddMissingComponent<UIEventListener>(trans.gameObject);
		ls.onClick = OnClose;

		trans = transform.FindChild("Anchor/Bg");
		ls = NGUITools.AddMissingComponent<UIEventListener>(trans.gameObject);
		ls.onClick = OnClose;
	}

	/// <summary>
	/// An unknown level, where config is null, leaves everything from the previous open as it was.
	/// </summary>
	void OnOpen(int level)
	{
		m_level = level;
		KnightedLevel config = KnightedLevel.Get(m_level);
		if (config != null)
		{
			UILabel name = transform.FindChild("Anchor/Name").GetComponent<UILabel>();
			if (name)
			{
				name.text = config.txt;
			}

			// Each pair's key and value select a VipPower row; pairs without a row are skipped and
			// use no number.
			Dictionary<int, int>拥有的特权和等级记录 = Singleton<Common.VipManager>.Instance.GetPowerLevel(m_level);
			Transform table = transform.FindChild("Anchor/Power/List/Grid");
			Transform prefab = table.FindChild("Item");
			int idx = 0;
			foreach (var pair in 拥有的特权和等级记录)
			{
				VipPower power = VipPower.Get(pair.Key, pair.Value);
				if (power != null)
				{
					Transform ts = null;
					// Existing rows are reused and extras added from the template; rows beyond
					// the new count are hidden after the loop.
					if (idx < table.childCount)
					{
						ts = table.GetChild(idx);
					}
					else
					{
						GameObject go = NGUITools.AddChild(table.gameObject, prefab.gameObject);
						ts = go.transform;
					}
					ts.gameObject.SetActive(true);
					UILabel text = ts.FindChild("Desc").GetComponent<UILabel>();
					// Numbers count only shown rows: three pairs with the second missing are
					// numbered 1 and 2.
					text.text = (idx + 1).ToString() + "." + power.txt;
					idx++;
				}
			}
			for (int i = idx; i < table.childCount; i++)
			{
				table.GetChild(i).gameObject.SetActive(false);
			}

			// Repositioning and resetting the scroll make reused, added and hidden rows lay out
			// from the top.
			UIGrid grid = table.GetComponent<UIGrid>();
			if (grid)
			{
				grid.repositionNow = true;
			}
			UIScrollView scroll = table.parent.GetComponent<UIScrollView>();
			if (scroll)
			{
				scroll.ResetPosition();
			}

			table = transform.FindChild("Anchor/Reward/List/Grid");
			// A level with no reward array shows no rewards; grids from a previous open beyond
			// the new count are hidden.
			int ic = (config.reward == null) ? 0 : config.reward.Length;
			for (int n = 0; n < ic; n++)
			{
				Item item = Item.Get(config.reward[n].id);
				if (n < table.childCount)
				{
					Transform ts = table.GetChild(n);
					ts.gameObject.SetActive(true);
					GoodGrid ggd = ts.GetComponent<GoodGrid>();
					ggd.Set(item, config.reward[n].number);
				}
				else
				{
					// New grids join the table with a neutral local transform so UIGrid can place
					// them.
					GoodGrid grd = GoodGrid.Create(item, config.reward[n].number);
					grd.transform.parent = table;
					grd.transform.localPosition = Vector3.zero;
					grd.transform.localScale = Vector3.one;
					grd.transform.localRotation = Quaternion.identity;
				}
			}
			for (int n = ic; n < table.childCount; n++)
			{
				table.GetChild(n).gameObject.SetActive(false);
			}

			grid = table.GetComponent<UIGrid>();
			if (grid)
			{
				grid.repositionNow = true;
			}
			scroll = table.parent.GetComponent<UIScrollView>();
			if (scroll)
			{
				scroll.ResetPosition();
			}
		}
	}

	void OnClose(GameObject go)
	{
		Singleton<Common.UIManager>.Instance.CloseScene(this);
	}
}
