/*
 * Shows the end-of-battle screen: per-guild scores, reward items and a coin amount.
 * GuildBattleManager calls Open and then NotifyWarResult with the server's end message, which is
 * split across three display routines. Awake must have run first: it caches three team rows
 * (hidden until filled), the reward container and an item template loaded from resources. Reward
 * nodes are created under the container by index name and reused on a later call. Clicking a node
 * shows item tips and moves a single selection highlight, and OnPreDestroy destroys every reward
 * node.
 */
using System;
using System.Collections.Generic;
using Common;
using UICommon;

namespace Guild
{
	public class GuildBattleResult : UIScene
	{
		UnityEngine.Object m_itemNode = null;
		List<UnityEngine.Transform> m_resultList = new List<UnityEngine.Transform>();
		UnityEngine.Transform m_giftlist = null;
		UnityEngine.GameObject m_curSelectedGift = null;

		////////////////////////////////////////////////////////////////////////
		public GuildBattleResult()
		{

		}

		////////////////////////////////////////////////////////////////////////
		// 打开 
		public static GuildBattleResult Open()
		{
			// An existing instance found by type is reactivated rather than opened a second time.
			var scene = UIManager.Instance.FindUISceneByType<GuildBattleResult>();
			if (scene == null)
			{
				scene = UIManager.Instance.OpenScene<GuildBattleResult>("UI/Panel/GuildBattle/GuildBattleResult", true, true, true);		
			}
			else
			{
				scene.gameObject.SetActive(true);
			}

			return scene;
		}

		////////////////////////////////////////////////////////////////////////
		public void NotifyWarResult(Network.Messages.GS2U_GuildWarEnd info)
		{
			DisplayResult(info.m_infos);
			DisplayItems(info.m_items);
			DisplayMoney(info.m_coins);
		}

		////////////////////////////////////////////////////////////////////////
		void Awake()
		{
			UIEventListener.Get(transform.Find("Anchor/ButtonClose").gameObject).onClick += OnClose;

			// Rows are indexed 0..2 in the order of the server's info entries and stay hidden
			// until DisplayResult fills them, so a result with fewer than three guilds leaves the
			// rest hidden.
			m_resultList.Add(transform.Find("Anchor/Team0"));
			m_resultList.Add(transform.Find("Anchor/Team1"));
			m_resultList.Add(transform.Find("Anchor/Team2"));
			for (int i = 0; i < m_resultList.Count; ++i)
			{
				m_resultList[i].gameObject.SetActive(false);
			}

			m_giftlist = transform.Find("Anchor/Reward/Items");
			// Template that DisplayItems clones for each reward item.
			m_itemNode = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/Diamond/GoodsNode", null);
		}

		////////////////////////////////////////////////////////////////////////
		// 退出
		protected override void OnPreDestroy()
		{
			// Removes every reward node under the container, including those made by earlier
			// notifications.
			for (int i = m_giftlist.childCount - 1; i >= 0; --i)
			{
				UnityEngine.Object.Destroy(m_giftlist.GetChild(i).gameObject);
			}
		}

		////////////////////////////////////////////////////////////////////////
		void OnClose(UnityEngine.GameObject go)
		{
			UIManager.Instance.CloseScene(this);
		}

		////////////////////////////////////////////////////////////////////////
		void DisplayResult(List<Network.Messages.GuildWarInfo> warInfo)
		{
			// Stops at whichever runs out first, entries or the three rows. A null list shows
			// nothing, and entries past the third are dropped.
			for (int i = 0; warInfo != null && i < warInfo.Count && i < m_resultList.Count; ++i)
			{
				DisplayResultOne(m_resultList[i], warInfo[i]);
			}
		}

		void DisplayResultOne(UnityEngine.Transform trans, Network.Messages.GuildWarInfo data)
		{
			trans.gameObject.SetActive(true);

			// 公会名字
			UILabel name = trans.Find("Name").GetComponent<UILabel>();
			name.text = data.m_guildName;
			string guildName = PelnoTra.LPersistentData.props.GetBaseProp<string>(RolebaseAttribute.GuildName);
			// The player's own guild is marked green by comparing guild names, not IDs.
			name.color = (guildName == data.m_guildName) ? UnityEngine.Color.green : UnityEngine.Color.white;

			// 总积分
			trans.Find("Point").GetComponent<UILabel>().text = data.m_all_integral.ToString();

			if (data.m_integrals != null)
			{
				UnityEngine.Transform rankTrans = trans.Find("Number");
				for (int i = 0, imax = data.m_integrals.Count; i < imax; ++i)
				{
					Network.Messages.GuildWarInfoIntegral integral = data.m_integrals[i];
					// Each integral type maps to a child label named by its number, and types with
					// no such child are skipped. For example, m_type 3 with m_number 5 and
					// m_integral 20 writes "5 X 20" into Number/3.
					UnityEngine.Transform labelTrans = rankTrans.Find(integral.m_type.ToString());
					if (labelTrans != null)
					{
						labelTrans.GetComponent<UILabel>().text = string.Format("{0} X {1}", integral.m_number, integral.m_integral);
					}
				}
			}
		}

		void DisplayItems(List<Network.Messages.GuildWarReward_item> items)
		{
			// 奖励物品
			int idx = 0;
			// idx counts only items that have a config entry, so skipped IDs leave no gap: items
			// [A, unknown, B] fill nodes "0" and "1".
			for (int i = 0; items != null && i < items.Count; ++i)
			{
				Network.Messages.GuildWarReward_item item = items[i];

				// 获取物品配置信息
				Database.Item itemConfig = Database.Item.Get((int)item.m_itemID);
				if (itemConfig == null)
				{
					continue;
				}

				// 同步物品数量
				UnityEngine.Transform trans_GoodNode = m_giftlist.Find(idx.ToString());
				UnityEngine.GameObject go_GoodNode;
				if (trans_GoodNode == null)
				{
					go_GoodNode = UnityEngine.Object.Instantiate(m_itemNode) as UnityEngine.GameObject;
					trans_GoodNode = go_GoodNode.transform;
					trans_GoodNode.name = idx.ToString();
					trans_GoodNode.parent = m_giftlist;
					trans_GoodNode.localScale = UnityEngine.Vector3.one;
				}

				// Nodes sit 90 units apart along x, so the third shown item is at x = 180.
				trans_GoodNode.localPosition = new UnityEngine.Vector3(idx * 90, 0, 0);

				Goods.ItemInfo data = new Goods.ItemInfo();
				data.isBind = false;
				data.m_id = item.m_itemID;
				data.m_count = item.m_itemNumber;

				// The item info is stored on the node so that OnSelectedGift can read it back on
				// click.
				UICustomDataHolder.Get(trans_GoodNode.gameObject).data = data;
				trans_GoodNode.GetComponent<GoodsNodeInfo>().UpdateData(null);

				// Assignment rather than += keeps a single handler on a reused node.
				UIEventListener.Get(trans_GoodNode.gameObject).onClick = OnSelectedGift;

				++idx;
			}
		}

		void OnSelectedGift(UnityEngine.GameObject go)
		{
			// The as cast gives null for other data types; tips are then skipped but the highlight
			// still moves.
			Goods.GoodsInfoBase baseData = UICustomDataHolder.Get(go).data as Goods.GoodsInfoBase;
			if (baseData != null)
			{
				BaseTips.Instance.TipsPanelShow((int)baseData.m_id, go, true);
			}

			// The previous node's Selected child is cleared before the new one is marked, so one
			// highlight shows at a time.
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

		void DisplayMoney(List<Network.Messages.GuildWarReward_coin> coins)
		{
			// The label is cleared first, so a null or empty list shows nothing.
			UILabel label = transform.Find("Anchor/Reward/Gold").GetComponent<UILabel>();
			label.text = string.Empty;
			for (int i = 0; coins != null && i < coins.Count; ++i)
			{
				Network.Messages.GuildWarReward_coin item = coins[i];
				// Both coin types write the same label, so the last type 1 or type 2 entry in the
				// list wins; other types are ignored.
				switch (item.m_cointype)
				{
					case 1:
						label.text = item.m_number.ToString();
						break;
					case 2:
						label.text = item.m_number.ToString();
						break;
				}
			}
		}
	}
}
