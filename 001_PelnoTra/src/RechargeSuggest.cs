/*
 * Drives a recharge-reward page with the first-recharge and accumulated-recharge reward lists, a
 * countdown label, a recharge shortcut and a claim-all button. Awake wires the two buttons, works
 * out the claimable levels through RefreshButtonGetAll, and starts SetupUI as a coroutine. SetupUI
 * fills the labels, waits for the scene and the local player, then builds both reward grids for
 * the player's career. CanGetSomeReward stores the highest claimable levels in m_accLevel and
 * m_7dayLevel, and OnClickGetAll reads those fields, so its claim messages reflect the state at
 * the last refresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RechargeSuggest : MonoBehaviour
{
	/// <summary>
	/// Number of leading RechargeFirstAD keys shown in the Reward1 grid; keys from this index
	/// onward go to the Reward2 grid.
	/// </summary>
	const int KReward1MaxNum = 3;

	UILabel m_time;
	/// <summary>
	/// Seconds accumulated since the last countdown label refresh in Update.
	/// </summary>
	float m_timer;
	/// <summary>
	/// Highest claimable accumulation id and 7-day id, written by CanGetSomeReward and read by
	/// OnClickGetAll; 0 means nothing of that kind is claimable.
	/// </summary>
	int m_accLevel;
	int m_7dayLevel;

	void Awake()
	{
		Transform trans;

		// 立即充值回调
		trans = base.transform.FindChild("Recharge");
		if(trans)
		{
			UIEventListener.Get(trans.gameObject).onClick = OnClickRecharge;
		}
		// 全部领取回调
		trans = base.transform.FindChild("GetAll");
		if(trans)
		{
			UIEventListener.Get(trans.gameObject).onClick = OnClickGetAll;
			// Evaluated here so the button's enabled look and the claimable levels are ready
			// before any click.
			RefreshButtonGetAll();
		}
		// 计时器
		trans = base.transform.FindChild("Time");
		m_time = trans == null ? null : trans.GetComponent<UILabel>();

		// The coroutine runs on RechargeActivityPanel.panel rather than on this component, so it
		// is tied to that behaviour's lifetime, not to this one's.
		RechargeActivityPanel.panel.StartCoroutine(SetupUI());
	}

	void Update()
	{
		// 倒计时，06:05:04:13 ，天时分秒
		m_timer += Time.deltaTime;
		if(m_timer >= 1.0f)
		{
			// Reset to 0 rather than reduced by 1, so any overshoot is dropped and the label
			// refreshes roughly once per second.
			m_timer = 0;
			if(m_time)
			{
				m_time.text = RechargeActivityPanel.remainSec;
			}
		}
	}

	IEnumerator SetupUI()
	{
		Database.RechargeFirst firstConfig = Database.RechargeFirst.Get(3);
		string notice = Locale.TextManager.GetText_S((Locale.TextDef)6015);

		// 首冲达到
		Transform trans = base.transform.FindChild("Reward1/Text");
		UILabel lb = trans == null ? null : trans.GetComponent<UILabel>();
		if(lb)
		{
			string msg = Locale.TextManager.GetText_S((Locale.TextDef)6340);
			// The diamond count is wrapped in NGUI colour markup so it shows in yellow; a missing
			// config shows 0.
			msg = string.Format(msg, "[ffff00]" + (firstConfig != null ? firstConfig.diamond : 0) + "[-]");
			lb.text = msg;
		}

		// 累充总计达到
		trans = base.transform.FindChild("Reward2/Text");
		lb = trans == null ? null : trans.GetComponent<UILabel>();
		if(lb)
		{
			Database.RechargeAccumulation a = Database.RechargeAccumulation.Get(4);
			// The shown amount is the accumulation tier's diamonds minus the first-recharge tier's
			// diamonds, e.g. 1000 and 300 give 700; it is 0 if either config is missing.
			int amount = (a != null && firstConfig != null) ? (a.diamond - firstConfig.diamond) : 0;
			string msg = Locale.TextManager.GetText_S((Locale.TextDef)165185);
			msg = string.Format(msg, "[ffff00]" + amount + "[-]");
			lb.text = msg;
		}

		// 明天还可领取累充 
		trans = base.transform.FindChild("Reward2/Text1");
		lb = trans == null ? null : trans.GetComponent<UILabel>();
		if(lb)
		{
			lb.text = notice;
		}

		PelnoTra.Scene scene = WorldState.activeScene;
		// Polls every second until a scene exists, then every two seconds until it has a local
		// player, because the reward choice depends on the player's career.
		while(scene == null)
		{
			yield return new WaitForSeconds(1);
			scene = WorldState.activeScene;
		}

		PelnoTra.LocalPlayer lp = scene.GetLocalPlayer();
		while(lp == null)
		{
			yield return new WaitForSeconds(2);
			lp = scene.GetLocalPlayer();
		}

		int carrer = (int)lp.GetProp_Career();

		// 显示首充的物品列表
		{
			Transform gridTrans = base.transform.FindChild("Reward1/List/Grid");
			UIGrid grid = gridTrans == null ? null : gridTrans.GetComponent<UIGrid>();
			// Child 0 of the grid serves as the template that is cloned when the grid has fewer
			// children than rewards to show.
			Transform prefabTrans = gridTrans == null ? null : gridTrans.GetChild(0);
			GameObject prefab = prefabTrans == null ? null : prefabTrans.gameObject;
			if(grid)
			{
				List<int> ids = Database.RechargeFirstAD.GetKeys();
				// At most KReward1MaxNum slots are filled, and existing children are reused by
				// index.
				for(int i=0; i<KReward1MaxNum  && i<ids.Count; ++i)
				{
					GameObject go = null;
					if(i<gridTrans.childCount)
					{
						go = gridTrans.GetChild(i).gameObject;
					}
					else
					{
						go = NGUITools.AddChild(gridTrans.gameObject, prefab);
					}

					Database.RechargeFirstAD config = Database.RechargeFirstAD.Get(ids[i]);
					Database.RechargeFirstAD.Reward[] rewards = config.reward;
					Database.RechargeFirstAD.Reward reward = null;
					for(int j=0; j<rewards.Length; ++j)
					{
						// A reward with carrer 0 matches every career; the first match in array
						// order wins.
						if(rewards[j].carrer == carrer || rewards[j].carrer == 0)
						{
							reward = rewards[j];
							break;
						}
					}
					SetupReward1(go, reward);
					// Slots with no reward for this career are hidden rather than removed.
					go.SetActive(reward != null);

					UIGrid uigrid = gridTrans.GetComponent<UIGrid>();
					UIScrollView scroll = gridTrans.parent.GetComponent<UIScrollView>();
					if(uigrid)
						uigrid.repositionNow = true;
					if(scroll)
						scroll.ResetPosition();
					// Waiting a frame per slot lets the grid reposition and the scroll view reset
					// after each addition.
					yield return new WaitForEndOfFrame();
				}
			}
		}

		// 显示累计的物品列表
		int idx = 0;
		{
			Transform gridTrans = base.transform.FindChild("Reward2/List/Grid");
			if(gridTrans)
			{
				List<int> ids = Database.RechargeFirstAD.GetKeys();
				for(int i=KReward1MaxNum; i<ids.Count; ++i)
				{
					Database.RechargeFirstAD config = Database.RechargeFirstAD.Get(ids[i]);
					Database.RechargeFirstAD.Reward[] rewards = config.reward;
					Database.RechargeFirstAD.Reward reward = null;
					for(int j=0; rewards!=null && j<rewards.Length; ++j)
					{
						if(rewards[j].carrer == carrer || rewards[j].carrer == 0)
						{
							reward = rewards[j];
							break;
						}
					}
					if(reward == null)
						continue;

					if(reward.carrer != 0 && reward.carrer != carrer)
						continue;

					Database.Item item = null;
					Database.Equipment equip = null;
					// Reward ids below 30000 are looked up in the item table, all others in the
					// equipment table.
					bool isItem = (reward.id < 30000);
					if(isItem)
					{
						item = Database.Item.Get(reward.id);
					}
					else
					{
						equip = Database.Equipment.Get(reward.id);
					}

					GoodGrid ggd = null;
					// An existing child at idx is updated in place; otherwise a new GoodGrid is
					// created and parented with an identity local transform and the grid's layer.
					if(gridTrans.childCount > idx)
					{
						ggd = gridTrans.GetChild(idx).GetComponent<GoodGrid>();
						if(isItem)
						{
							ggd.Set(item, reward.param);
						}
						else
						{
							ggd.Set(equip, reward.param);
						}

						ggd.gameObject.name = reward.id.ToString();
					}
					else
					{
						if(isItem)
						{
							ggd = GoodGrid.Create(item, reward.param);
						}
						else
						{
							ggd = GoodGrid.Create(equip, reward.param);
						}
						ggd.gameObject.name = reward.id.ToString();
						Transform t = ggd.transform;
						t.parent = gridTrans.transform;
						t.localPosition = Vector3.zero;
						t.localRotation = Quaternion.identity;
						t.localScale = Vector3.one;
						ggd.gameObject.layer = gridTrans.gameObject.layer;
					}

					yield return new WaitForEndOfFrame();

					UIGrid uigrid = gridTrans.GetComponent<UIGrid>();
					UIScrollView scroll = gridTrans.parent.GetComponent<UIScrollView>();
					if(uigrid)
						uigrid.repositionNow = true;
					if(scroll)
						scroll.ResetPosition();

					++idx;
				}
			}
		}
	}

	/// <summary>
	/// Fills one Reward1 slot with a name label coloured by quality and an icon GoodGrid; it does
	/// nothing if either argument is null.
	/// </summary>
	void SetupReward1(GameObject go, Database.RechargeFirstAD.Reward reward)
	{
		if(go != null && reward != null)
		{
			Database.Item item = null;
			Database.Equipment equip = null;
			bool isItem = (reward.id < 30000);
			if(isItem)
			{
				item = Database.Item.Get(reward.id);
			}
			else
			{
				equip = Database.Equipment.Get(reward.id);
			}

			// 名字
			Transform desc = go.transform.FindChild("Desc");
			UILabel lb = desc == null ? null : desc.GetComponent<UILabel>();
			if(lb)
			{
				lb.text = !isItem ? (equip != null ? equip.Name : string.Empty) : (item != null ? item.name : string.Empty);
				// Equipment colour comes from reward.param, item colour from the item's quality,
				// and 0 is used when the item is not found.
				lb.color = Goods.GoodsValue.GetColor(!isItem ? reward.param : (item != null ? item.quality : 0));
			}

			// 图标
			desc = go.transform.FindChild("Icon");
			if(desc)
			{
				GoodGrid ggd = null;
				// The first child of Icon is reused as the GoodGrid when present, so repeated
				// setups do not stack icons.
				if(desc.childCount > 0)
				{
					ggd = desc.GetChild(0).GetComponent<GoodGrid>();
					if(isItem)
					{
						ggd.Set(item, reward.param);
					}
					else
					{
						ggd.Set(equip, reward.param);
					}

					ggd.gameObject.name = reward.id.ToString();
				}
				else
				{
					if(isItem)
					{
						ggd = GoodGrid.Create(item, reward.param);
					}
					else
					{
						ggd = GoodGrid.Create(equip, reward.param);
					}
					ggd.gameObject.name = reward.id.ToString();
					Transform t = ggd.transform;
					t.parent = desc.transform;
					t.localPosition = Vector3.zero;
					t.localRotation = Quaternion.identity;
					t.localScale = Vector3.one;
					ggd.gameObject.layer = desc.gameObject.layer;
				}
				// The item effect path is passed only when reward.effect is set; an empty path is
				// passed otherwise.
				ggd.SetEffect(reward.effect ? "UI/Skin/ItemEffect" : string.Empty);
			}
		}
	}

	public void RefreshButtonGetAll()
	{
		bool canGET = CanGetSomeReward();
		SetButtonGet( canGET );
	}

	/// <summary>
	/// Disabling the BoxCollider is what stops clicks; UIButtonColor is turned off and the sprite
	/// and label are greyed to match.
	/// </summary>
	void SetButtonGet(bool enable)
	{
		Transform trans = base.transform.FindChild("GetAll");
		if(trans)
		{
			UIButtonColor uiBtnColor = trans.GetComponent<UIButtonColor>();
			if(uiBtnColor)
			{
				uiBtnColor.enabled = enable;
			}
			BoxCollider boxCollider = trans.GetComponent<BoxCollider>();
			if(boxCollider)
			{
				boxCollider.enabled = enable;
			}
			UISprite sp = trans.GetComponent<UISprite>();
			if(sp)
			{
				sp.color = (enable == false ? Color.gray : Color.white);
			}
			UILabel lb = trans.FindChild("Text").GetComponent<UILabel>();
			if(lb)
			{
				lb.color = (enable == false ? Color.gray : Color.white);
			}
		}
	}

	/// <summary>
	/// Returns true if any accumulation or 7-day tier is claimable, and records the highest such
	/// tier id of each kind.
	/// </summary>
	bool CanGetSomeReward()
	{
		bool hasOne = false;

		uint H = 0, L = 0;
		// H is compared with each tier's diamond threshold; L packs two claimed levels,
		// accumulation in the low 16 bits and 7-day in the high 16 bits.
		Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)25008 , out H);
		Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)25009 , out L);

		m_7dayLevel = 0;
		m_accLevel = 0;

		int gotAccLv = (int)L & 0xffff;
		List<int> ids_acc = Database.RechargeAccumulation.GetKeys();

		for(int i=0; i<ids_acc.Count; ++i)
		{
			Database.RechargeAccumulation config = Database.RechargeAccumulation.Get(ids_acc[i]);
			// A tier is claimable when its id is above the claimed level and its threshold is
			// reached. Example: L = 0x00020003 gives a claimed accumulation level of 3 and a
			// claimed 7-day level of 2; with H = 500, an accumulation tier with id 4 at 300
			// diamonds qualifies and id 5 at 800 does not, so m_accLevel becomes 4.
			bool flag = config.id > gotAccLv && config.diamond <= (long)H;
			hasOne |= flag;
			if(flag && m_accLevel < config.id)
			{
				m_accLevel = config.id;
			}
		}

		int got7dayLv = ((int)L >> 16) & 0xffff;
		List<int> ids_1st = Database.RechargeFirst.GetKeys();
		for(int i=0; i<ids_1st.Count; ++i)
		{
			Database.RechargeFirst config = Database.RechargeFirst.Get(ids_1st[i]);
			bool flag = config.id > got7dayLv && config.diamond <= (long)H;
			hasOne |= flag;
			if(flag && m_7dayLevel < config.id)
			{
				m_7dayLevel = config.id;
			}
		}

		return hasOne;
	}

	void OnClickRecharge(GameObject go)
	{
		RechargePanel.Open();
	}

	/// <summary>
	/// Sends at most one claim per kind, for the highest level found by the last CanGetSomeReward,
	/// then VIP reward requests; the button stays disabled until RefreshButtonGetAll runs again.
	/// </summary>
	void OnClickGetAll(GameObject go)
	{
		//	按钮设置为不可点击 
		SetButtonGet( false );

		//	尝试领取7天累计的大礼包 
		if(m_7dayLevel > 0)
		{
			Network.Messages.U2GS_RechargeGettingEvent m7day = new Network.Messages.U2GS_RechargeGettingEvent();
			m7day.m_type = 1; // 1 for 7day
			m7day.m_grade = (uint)m_7dayLevel;
			Network.Networker.Instance.SendMessage(m7day);
		}

		//	尝试领取总累计的礼包 
		if(m_accLevel > 0)
		{
			Network.Messages.U2GS_RechargeGettingEvent mReward = new Network.Messages.U2GS_RechargeGettingEvent();
			mReward.m_type = 2; // 2 for acc
			mReward.m_grade = (uint)m_accLevel;
			Network.Networker.Instance.SendMessage(mReward);
		}


		//  VIP礼包
		uint L = 0;
		Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)25009 , out L);
		// The same low 16 bits that CanGetSomeReward reads as the claimed accumulation level are
		// the starting point here.
		int gotVipLV = (int)L & 0xFFFF;

		// Sends one request per level above that value up to m_accLevel, e.g. 2 and 4 send levels
		// 3 and 4; nothing is sent if m_accLevel is not greater.
		for (int i = gotVipLV+1; i <= m_accLevel; ++i)
		{
			Network.Messages.U2GS_GetVipReward msg = new Network.Messages.U2GS_GetVipReward();
			msg.m_vipLevel = (short)i;
			Network.Networker.Instance.SendMessage(msg);
		}
	}
}
