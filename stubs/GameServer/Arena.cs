// Stand-in for the game's servers: the arena (the one-on-one ladder of the daily panel's arena
// page). The ladder is a list of rank holders: five guards, then each player in the order they
// first opened it; a challenge is won by the higher fighting capacity and swaps the two ranks.
using System.Collections.Generic;
using Network;
using Network.Messages;

namespace GameServerStandIn
{
    public partial class Servers
    {
        public partial class PlayerState
        {
            /// <summary>The player's ladder record, made when the ladder is first opened.</summary>
            public SelfBattleInfo arena;
        }

        /// <summary>Ladder holders by rank (index 0 is rank 1).</summary>
        readonly List<LadderTargetInfo> m_ladder = new List<LadderTargetInfo>();

        partial void RegisterArena()
        {
            for (int i = 1; i <= 5; ++i)
            {
                // Ids under 100000001 are the client's non-player opponents, drawn as monster 3001.
                m_ladder.Add(new LadderTargetInfo { m_roleID = 3001, m_name = "Arena Guard " + i, m_level = (ushort)(6 - i), m_ranksort = (uint)i, m_fightingCapacity = (uint)(50 * (6 - i)) });
            }
            Wire.Reader(MessageType.MSG_U2GS_OpenLadder1v1, r => new U2GS_OpenLadder1v1());
            Wire.Reader(MessageType.MSG_U2GS_FreshLadderTargetList, r => new U2GS_FreshLadderTargetList());
            Wire.Reader(MessageType.MSG_U2GS_ChallengeTargetByRank, r => new U2GS_ChallengeTargetByRank { m_ranksort = MessageSerializer.Read_UInt32(r) });
            Wire.Writer<GS2U_LadderTargetList>((w, m) =>
            {
                Wire.WriteList(w, m.m_targets);
                m.m_selfInfo.Serialize(w);
            });
            Wire.Writer<GS2U_PrepareSec>((w, m) => MessageSerializer.Write_Byte(w, m.m_second));
            Wire.Writer<GS2U_Ladder1v1BattleEnd>((w, m) =>
            {
                MessageSerializer.Write_Byte(w, m.m_result);
                MessageSerializer.Write_UInt32(w, m.m_exploit);
                MessageSerializer.Write_UInt32(w, m.m_rank);
            });
            Handle<U2GS_OpenLadder1v1>((c, m) => SendLadder(c));
            Handle<U2GS_FreshLadderTargetList>((c, m) => SendLadder(c));
            Handle<U2GS_ChallengeTargetByRank>(Challenge);
        }

        /// <summary>The player's record and the three holders ranked just above the player.</summary>
        void SendLadder(Connection c)
        {
            SelfBattleInfo self = LadderSelf(c);
            GS2U_LadderTargetList list = new GS2U_LadderTargetList();
            list.m_selfInfo = self;
            list.m_targets = m_ladder.GetRange(System.Math.Max(0, (int)self.m_ranksort - 4), System.Math.Min(3, (int)self.m_ranksort - 1));
            log(string.Format("arena: ladder to role {0}: rank {1}, {2} targets, {3}/{4} challenges", c.player.m_roleID, self.m_ranksort, list.m_targets.Count,
                self.m_cur_ChallengeTimes, self.m_max_ChallengeTimes));
            c.Send(list);
        }

        SelfBattleInfo LadderSelf(Connection c)
        {
            PlayerState state = State(c);
            if (state.arena == null)
            {
                m_ladder.Add(new LadderTargetInfo { m_roleID = c.player.m_roleID, m_name = c.player.m_name, m_level = c.player.m_level, m_career = c.player.m_career });
                state.arena = new SelfBattleInfo { m_max_ChallengeTimes = 5, m_surplusSec = 3600 };
            }
            for (int i = 0; i < m_ladder.Count; ++i)
            {
                m_ladder[i].m_ranksort = (uint)(i + 1);
                if (m_ladder[i].m_roleID == c.player.m_roleID)
                {
                    m_ladder[i].m_fightingCapacity = 100u * c.player.m_level;
                    state.arena.m_ranksort = m_ladder[i].m_ranksort;
                    state.arena.m_fightingCapacity = m_ladder[i].m_fightingCapacity;
                }
            }
            return state.arena;
        }

        /// <summary>
        /// A challenge of a higher rank while challenges are left: the higher capacity wins (ties to
        /// the challenger), a win swaps the ranks; the result, then the changed ladder.
        /// </summary>
        void Challenge(Connection c, U2GS_ChallengeTargetByRank m)
        {
            SelfBattleInfo self = LadderSelf(c);
            if (m.m_ranksort < 1 || m.m_ranksort >= self.m_ranksort || self.m_cur_ChallengeTimes >= self.m_max_ChallengeTimes)
            {
                log(string.Format("arena: role {0} (rank {1}) challenges rank {2} -> refused", c.player.m_roleID, self.m_ranksort, m.m_ranksort));
                return;
            }
            LadderTargetInfo target = m_ladder[(int)m.m_ranksort - 1];
            bool win = self.m_fightingCapacity >= target.m_fightingCapacity;
            GS2U_Ladder1v1BattleEnd end = new GS2U_Ladder1v1BattleEnd { m_result = (byte)(win ? 1 : 0), m_exploit = win ? 10u : 2u };
            self.m_cur_ChallengeTimes++;
            self.m_exploit += end.m_exploit;
            self.m_exploitValue += end.m_exploit;
            self.m_cur_win = (ushort)(win ? self.m_cur_win + 1 : 0);
            self.m_max_win = System.Math.Max(self.m_max_win, self.m_cur_win);
            self.m_win_times += win ? 1u : 0u;
            if (win)
            {
                m_ladder[(int)self.m_ranksort - 1] = target;
                m_ladder[(int)m.m_ranksort - 1] = new LadderTargetInfo { m_roleID = c.player.m_roleID, m_name = c.player.m_name, m_level = c.player.m_level, m_career = c.player.m_career };
            }
            end.m_rank = LadderSelf(c).m_ranksort;
            log(string.Format("arena: role {0} challenges rank {1} ({2}, capacity {3} vs {4}) -> {5}, now rank {6}", c.player.m_roleID, m.m_ranksort, target.m_name,
                self.m_fightingCapacity, target.m_fightingCapacity, win ? "won" : "lost", end.m_rank));
            c.Send(new GS2U_PrepareSec { m_second = 3 });
            c.Send(end);
            SendLadder(c);
        }
    }
}
