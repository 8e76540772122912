/*
 * Keeps the client's guild battle state and passes server messages on to the panels that show
 * them. Initialize binds five server message types to the OnNetMessage overloads. Each handler
 * stores its payload in a public field and then opens or refreshes a panel, so the fields hold the
 * last data received. IsBidState is set from outside before a request; it decides whether a
 * bid-list reply or a group-list reply opens its panel. Uninitialize releases the registration and
 * clears the cached data, so Initialize must run again before messages are handled.
 */
using System;
using System.Collections.Generic;
using Common;
using Network;
using Network.Messages;
using UICommon;
using Daily;
using PelnoTra;
using Database;

namespace Guild
{
	public class GuildBattleManager : Singleton<GuildBattleManager>
	{
		public List<BiddingGuild> BidList = null;
		public uint GuildResorce;
		public List<GuildWar> GroupList = null;
		public List<GuildWarRank> RankList = null;
		public List<PebbleState> PebbleList = null;
		public ulong RemainTime;
		public List<GuildIDList> GuildList = null;
		public GS2U_GuildWarEnd WarResult;				// 结果界面
		public bool IsBidState;			// 是否竞价
		
		private NetMessageReg m_msgReg;

	    /// <summary>
	    /// Offsets are seconds counted from Sunday 00:00, matching the value IsBiding builds:
	    /// 1*86400 + 4*3600 = 100800 is Monday 04:00.
	    /// </summary>
	    private int   activityStart = 1 * 24 * 3600 + 4 * 3600;		// 活动开始时间
		/// <summary>
		/// 3*86400 + 12*3600 = 302400 is Wednesday 12:00. The check does not wrap past the end of
		/// the week, so start must stay below end.
		/// </summary>
		private int   activityEnd = 3 * 24 * 3600 + 12 * 3600;      // 活动结束时间
	    
	    // 构造函数
		public GuildBattleManager()
		{

		}
		////////////////////////////////////////////////////////////////////////
		// 初始化消息注册
		public override void Initialize()
		{
			// Overload resolution picks the OnNetMessage that matches each bound message type.
			m_msgReg = new NetMessageReg(new[] {
				
				NetMessageReg.Bind<GS2U_BiddingGuildMsg>(OnNetMessage),
				NetMessageReg.Bind<GS2U_GuildWar>(OnNetMessage),
				NetMessageReg.Bind<GS2U_GuildWarData>(OnNetMessage),
				NetMessageReg.Bind<GS2U_GuildIDList>(OnNetMessage),
				NetMessageReg.Bind<GS2U_GuildWarEnd>(OnNetMessage),
			});
		}

		////////////////////////////////////////////////////////////////////////
		public override void Uninitialize()
		{
			// The guard lets Uninitialize run twice, or before Initialize, without touching a null
			// registration.
			if (m_msgReg != null)
			{
				m_msgReg.Dispose();
				m_msgReg = null;
			}

			BidList = null;
			GuildResorce = 0;
			GroupList = null;
			RankList = null;
			PebbleList = null;
			RemainTime = 0;
			GuildList = null;
			WarResult = null;
			IsBidState = false;
		}

		////////////////////////////////////////////////////////////////////////
		public bool IsBiding()
		{
			DateTime date = GameTime.GetCurDateTime;
			// Flattens the current time into seconds since Sunday 00:00 (DayOfWeek counts Sunday
			// as 0). For example, Tuesday 10:30:00 gives 2*86400 + 10*3600 + 30*60 = 210600, which
			// lies inside 100800..302400, so bidding is open; both ends count as open.
			int curTimeByBattle = ((int)date.DayOfWeek) * 24 * 3600 + date.Hour * 3600 + date.Minute * 60 + date.Second;
			if (curTimeByBattle >= activityStart && curTimeByBattle <= activityEnd)
			{
				return true;
			}

			return false;
		}

		////////////////////////////////////////////////////////////////////////
		public void RequestGuildBattle(ulong code)
		{
			// Passes the list cached from the last GS2U_GuildIDList. If none has arrived, or it
			// holds at most one guild, Open returns null and nothing is shown.
			GuildSelectTarget.Open(GuildList, code);
		}

		////////////////////////////////////////////////////////////////////////
		// 消息
		void OnNetMessage(GS2U_BiddingGuildMsg msg)
		{
			BidList = msg.m_list;
			GuildResorce = msg.m_resorce;

			// The data is cached in every case, but the panel only opens when IsBidState was set
			// true by the last bid press.
			if (IsBidState)
			{
				GuildBidPanel panel = GuildBidPanel.Open();
				panel.NotifyBidList(BidList);
				panel.NotifyResource(GuildResorce);
			}
		}

		void OnNetMessage(GS2U_GuildWar msg)
		{
			GroupList = msg.m_list;

			// This is the opposite test to the bid handler, so for a given IsBidState only one of
			// the two reply kinds opens a panel.
			if (!IsBidState)
			{
				GuildGroupPanel panel = GuildGroupPanel.Open();
				panel.NotifyGroupList(GroupList);
			}
		}

		void OnNetMessage(GS2U_GuildWarData msg)
		{
			RankList = msg.m_ranks;
			PebbleList = msg.m_pebbles;
			RemainTime = msg.m_syTime;
			// Only this handler checks for a null panel. Cannon data is forwarded to the panel but
			// is not cached.
			GuildBattleInfoPanel panel = GuildBattleInfoPanel.Open();
			if (panel != null)
			{
				panel.NotifyRank(RankList);
				panel.NotifyPebble(PebbleList);
				panel.NotifyRemainTime(RemainTime);
				panel.NotifyCannon(msg.m_cannons);
			}
		}

		void OnNetMessage(GS2U_GuildWarEnd msg)
		{
			// The whole message is kept, not just its lists.
			WarResult = msg;
			var result = GuildBattleResult.Open();
			result.NotifyWarResult(WarResult);
		}

		void OnNetMessage(GS2U_GuildIDList msg)
		{
			// Only cached here; RequestGuildBattle reads it later.
			GuildList = msg.m_list;
		}
	}
}
