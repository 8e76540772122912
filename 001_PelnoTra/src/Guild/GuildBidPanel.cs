/*
 * Lists the bidding guild slots and sends a bid request when a slot's button is clicked. Awake
 * reads format strings and layout from the prefab's own labels and from its first slot "0", which
 * serves as the template for every other slot. GuildBattleManager opens the panel and calls
 * NotifyBidList and NotifyResource each time bidding data arrives. The list is rebuilt in place by
 * reusing slots named by index and destroying the extras. Clicks pass through OperateCD before a
 * U2GS_Bidding is sent.
 */
using System;
using System.Collections.Generic;
using Common;
using Network;
using Network.Messages;
using PelnoTra;
using Database;

namespace Guild
{
	public class GuildBidPanel : UIScene
	{
		UILabel m_name;
		UILabel m_material;
		UILabel m_prince;
		UnityEngine.Transform m_list = null;
		UnityEngine.Transform m_node = null;
		/// <summary>
		/// Column offset (half the spacing) and the y of the first row, both taken from the
		/// template slot.
		/// </summary>
		float m_nodeFirstX = 0;
		float m_nodeFirstY = 0;

		UnityEngine.GameObject m_curSelected = null;
        #region temp fields
        // 字符换缓存
        string m_nameStr = string.Empty;
		/// <summary>
		/// Format templates captured from the prefab labels in Awake. The labels are overwritten
		/// after formatting, so the originals must be kept here for later calls.
		/// </summary>
		string m_materialStr = string.Empty;
		string m_princeStr = string.Empty;
		/// <summary>
		/// Text shown for a slot whose guild ID is 0, copied from the template's Name label.
		/// </summary>
		string m_noNameTip = string.Empty;
        #endregion
        ////////////////////////////////////////////////////////////////////////
        public GuildBidPanel()
		{

		}

		////////////////////////////////////////////////////////////////////////
		// 打开 
		public static GuildBidPanel Open()
		{
			var scene = UIManager.Instance.FindUISceneByType<GuildBidPanel>();
			if (scene == null)
			{
				scene = UIManager.Instance.OpenScene<GuildBidPanel>("UI/Panel/GuildBattle/GuildBidPanel", true, true, true);		
			}
			else
			{
				scene.gameObject.SetActive(true);
			}

			return scene;
		}

		////////////////////////////////////////////////////////////////////////
		// 刷新列表
		public void NotifyBidList(List<BiddingGuild> ary)
		{
			// Clears the selection without sending anything, because a null target skips both the
			// cooldown and the request.
			OnSelected(null);
			ulong guildID = LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.GuildID);

			int idx = 0;
			var boxCollider = m_node.GetComponent<UnityEngine.BoxCollider>();
			// The template is hidden here. m_list.Find("0") returns the template itself, so it
			// shows again if data fills slot 0.
			m_node.gameObject.SetActive(false);
			for (int i = 0; ary != null && i < ary.Count; ++i)
			{
				BiddingGuild data = ary[i];

				UnityEngine.Transform slot = m_list.Find(idx.ToString());
				if (slot == null)
				{
					UnityEngine.GameObject go = UnityEngine.Object.Instantiate(m_node.gameObject) as UnityEngine.GameObject;
					slot = go.transform;
					slot.name = idx.ToString();
					slot.parent = m_list;
					slot.localScale = UnityEngine.Vector3.one;
				}

				// Two columns: odd idx goes right, even goes left, and each pair drops one
				// collider height. For example, with m_nodeFirstX 150, first y 100 and height 60,
				// idx 3 sits at (150, 40).
				slot.localPosition = new UnityEngine.Vector3((idx % 2 != 0) ? m_nodeFirstX : -m_nodeFirstX, m_nodeFirstY - boxCollider.size.y * (idx / 2), 0);
				slot.gameObject.SetActive(true);

				UILabel name = slot.Find("Name").GetComponent<UILabel>();
				UILabel prince = slot.Find("Value").GetComponent<UILabel>();
				// Guild ID 0 marks an empty slot, which shows the template's no-name text.
				name.text = (data.m_guildID > 0) ? data.m_guildName : m_noNameTip;
				name.color = (guildID != data.m_guildID) ? UnityEngine.Color.white : UnityEngine.Color.green;
				prince.text = data.m_biddingMoney.ToString();

				UnityEngine.Transform button = slot.Find("Button");
				// Label1 shows when the player has a guild and the slot belongs to another guild.
				// Label2 shows when the slot is the player's own or the player has no guild (ID
				// 0). Exactly one of the two is active.
				button.Find("Label1").gameObject.SetActive(guildID != data.m_guildID && guildID != 0);
				button.Find("Label2").gameObject.SetActive(guildID == data.m_guildID || guildID == 0);

				UICustomDataHolder.Get(button.gameObject).data = data;
				// Assignment rather than += keeps a single handler on a reused slot.
				UIEventListener.Get(button.gameObject).onClick = OnSelected;

				++idx;
			}

			// Destroys slots beyond those filled but never index 0, the template; with an empty
			// list the template just stays hidden.
			for (int i = m_list.childCount - 1, imax = Math.Max(idx, 1); i >= imax; --i)
			{
				UnityEngine.Object.Destroy(m_list.GetChild(i).gameObject);
			}
		}

		public void NotifyResource(uint guildResource)
		{
			m_material.text = string.Format(m_materialStr, guildResource);
		}

		////////////////////////////////////////////////////////////////////////
		void Awake()
		{
			UIEventListener.Get(transform.Find("Anchor/ButtonClose").gameObject).onClick += OnClose;

			m_list = transform.Find("Anchor/List");

			m_node = m_list.Find("0");
			// Abs makes the column offset symmetric whichever side the template sits on.
			m_nodeFirstX = Math.Abs(m_node.localPosition.x);
			m_nodeFirstY = m_node.localPosition.y;
			m_noNameTip = m_node.Find("Name").GetComponent<UILabel>().text;

			m_name = transform.Find("Anchor/Info/Name").GetComponent<UILabel>();
			m_material = transform.Find("Anchor/Info/Material").GetComponent<UILabel>();
			m_prince = transform.Find("Anchor/Info/Prince").GetComponent<UILabel>();

			m_nameStr = m_name.text;
			m_materialStr = m_material.text;
			m_princeStr = m_prince.text;

			m_name.text = string.Format(m_nameStr, LPersistentData.props.GetBaseProp<string>(RolebaseAttribute.GuildName));

			GlobalSetup config = GlobalSetup.Get("bidding");
			if (config != null)
			{
				// Set only when the bidding setup exists; otherwise the raw format text stays in
				// the label.
				m_prince.text = string.Format(m_princeStr, config.setpara.Get<int>(0));
			}
		}

		////////////////////////////////////////////////////////////////////////
		// 退出
		protected override void OnPreDestroy()
		{
			// Stops at i > 0 so the template at child index 0 survives.
			for (int i = m_list.childCount - 1; i > 0; --i)
			{
				UnityEngine.Object.Destroy(m_list.GetChild(i).gameObject);
			}
		}

		////////////////////////////////////////////////////////////////////////
		void OnClose(UnityEngine.GameObject go)
		{
			UIManager.Instance.CloseScene(this);
		}

		////////////////////////////////////////////////////////////////////////
		void OnSelected(UnityEngine.GameObject go)
		{
			if (go != null)
			{
				// Only a real click is rate-limited (0.6 s is passed here), and a refused click
				// changes nothing.
				if (!OperateCD.OpCdHandle(0, true, 0.6f))
				{
					return;
				}
			}

			m_curSelected = go;
			if (m_curSelected != null)
			{
				// The slot's data was attached in NotifyBidList; the bid names that slot's guild
				// ID.
				BiddingGuild data = UICustomDataHolder.Get(m_curSelected).data as BiddingGuild;
				if (data != null)
				{
					U2GS_Bidding req = new U2GS_Bidding();
					req.m_guildID = data.m_guildID;
					Networker.Instance.SendMessage(req);
				}
			}
		}
	}
}
