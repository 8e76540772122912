// Stand-in for the game's servers: the arena (the one-on-one ladder of the daily panel's arena
// page). The ladder is a list of rank holders: five guards, then each player in the order they
// first opened it; a challenge is won by the higher fighting capacity and swaps the two ranks, its
// result shown on the arena map 184.
// The cross-server arena: a player who readies leads a team of one; its start meets the team of
// another player who readied (none: no match) and takes both to the arena map 6018, where the
// higher force wins; leaving goes back (the fight area's U2GS_LeaveCopyMap). Pet PVE: the petWar
// table's first stage is open, and each cleared stage opens its next; the player has stamina to
// spend on them. A stage's battle is the player's pets (100 HP, attack 30) against its monsters
// (sharing its monster power as HP, attack 10): each round every living fighter hits the first
// living foe, until one side has fallen; a win's money, exp and gifts are credited when the result
// is sent.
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
            /// <summary>The ladder challenge's result, sent once the player has loaded the arena map 184.</summary>
            public GS2U_Ladder1v1BattleEnd ladderEnd;
            /// <summary>The cross-server arena's result, sent once the player has loaded its map.</summary>
            public GS2U_ArenaBattleList crossArena;
            public uint crossArenaValue;
            /// <summary>The player has readied for the cross-server arena and waits for a rival.</summary>
            public bool crossArenaReady;
            /// <summary>Pet PVE: the stars of each cleared stage, and the stamina.</summary>
            public Dictionary<ushort, byte> petStars = new Dictionary<ushort, byte>();
            public int petPower = 20;
            /// <summary>The pet battle under way: its stage, its rounds not yet sent, and its result.</summary>
            public ushort petStage;
            public List<TrunBattleResult> petRounds;
            public GS2U_PVEBattleResult petResult;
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

            Wire.Reader(MessageType.MSG_U2GS_ReadyArena, r => new U2GS_ReadyArena());
            Wire.Reader(MessageType.MSG_U2GS_StartArena, r => new U2GS_StartArena());
            Wire.Reader(MessageType.MSG_DeleteArenaTeamMember, r => new DeleteArenaTeamMember { m_id = MessageSerializer.Read_UInt64(r), m_isMyself = MessageSerializer.Read_Boolean(r) });
            Handle<U2GS_ReadyArena>((c, m) =>
            {
                State(c).crossArenaReady = true;
                log(string.Format("arena: role {0} readies for the cross-server arena, leading a team of 1", c.player.m_roleID));
                c.Send(new GS2U_UpdateArenaTeamMember { m_teamMemberInfos = new List<ArenaTeamMemberInfo> { new ArenaTeamMemberInfo { m_id = c.player.m_roleID,
                    m_name = c.player.m_name, m_isLeader = true, m_level = (byte)c.player.m_level, m_career = (byte)c.player.m_career,
                    m_force = 100u * c.player.m_level, m_arenaVal = State(c).crossArenaValue, m_isPrepare = true } } });
            });
            Handle<DeleteArenaTeamMember>((c, m) =>
            {
                // The player leaves the prepare panel's team: no longer ready.
                State(c).crossArenaReady = false;
                log(string.Format("arena: role {0} leaves the cross-server arena's team", c.player.m_roleID));
            });
            Handle<U2GS_StartArena>(StartCrossArena);

            Wire.Writer<GS2U_UpdateCatalogList>((w, m) => Wire.WriteList(w, m.m_catalogList));
            Wire.Writer<GS2U_UpdatePower>((w, m) => MessageSerializer.Write_Int32(w, m.m_power));
            m_enterWorld.Add(SendPetStages);
            Wire.Reader(MessageType.MSG_U2GS_RequestBattle, r => new U2GS_RequestBattle { m_id = MessageSerializer.Read_Int32(r) });
            Wire.Reader(MessageType.MSG_U2GS_RequestBattleAck, r => new U2GS_RequestBattleAck { m_num = MessageSerializer.Read_Byte(r) });
            Wire.Reader(MessageType.MSG_U2GS_RequestBattleEnd, r => new U2GS_RequestBattleEnd { m_type = MessageSerializer.Read_Byte(r) });
            Wire.Writer<GS2U_TrunBattleInitList>((w, m) => Wire.WriteList(w, m.m_il));
            Wire.Writer<GS2U_TrunBattleResultList>((w, m) => Wire.WriteList(w, m.m_rl));
            Wire.Writer<GS2U_PVEBattleResult>((w, m) =>
            {
                MessageSerializer.Write_SByte(w, m.m_res);
                MessageSerializer.Write_Int32(w, m.m_coin);
                MessageSerializer.Write_Int32(w, m.m_exp);
                MessageSerializer.Write_SByte(w, m.m_score);
                MessageSerializer.WriteList_PveItem(w, m.m_itemList);
            });
            Handle<U2GS_RequestBattle>(PetBattle);
            Handle<U2GS_RequestBattleAck>((c, m) =>
            {
                // A count of 0 asks for all that is left.
                PlayerState state = State(c);
                if (state.petRounds == null)
                {
                    return;
                }
                int count = m.m_num == 0 ? state.petRounds.Count : System.Math.Min((int)m.m_num, state.petRounds.Count);
                c.Send(new GS2U_TrunBattleResultList { m_rl = state.petRounds.GetRange(0, count) });
                state.petRounds.RemoveRange(0, count);
                log(string.Format("arena: {0} pet battle result(s) to role {1}, {2} left", count, c.player.m_roleID, state.petRounds.Count));
                if (state.petRounds.Count == 0)
                {
                    c.Send(new GS2U_ResponseBattleAck());
                }
            });
            Handle<U2GS_RequestBattleEnd>((c, m) =>
            {
                PlayerState state = State(c);
                if (state.petResult == null)
                {
                    return;
                }
                if (state.petResult.m_res == 0 && (!state.petStars.ContainsKey(state.petStage) || state.petStars[state.petStage] < state.petResult.m_score))
                {
                    state.petStars[state.petStage] = (byte)state.petResult.m_score;
                }
                log(string.Format("arena: pet battle of stage {0} ends for role {1}: {2}, {3} star(s)", state.petStage, c.player.m_roleID,
                    state.petResult.m_res == 0 ? "won" : "lost", state.petResult.m_score));
                // A win's reward, as the result shows it, is credited: the coin as gold, the exp, the gifts into the bag.
                if (state.petResult.m_res == 0)
                {
                    Give(c, state.petResult.m_exp, 0, state.petResult.m_coin);
                    foreach (PveItem gift in state.petResult.m_itemList)
                    {
                        GiveGoods(c, (uint)gift.m_id, gift.m_num);
                    }
                }
                c.Send(state.petResult);
                state.petResult = null;
                state.petRounds = null;
                SendPetStages(c);
            });
            // The fight lasts a second on the loaded arena map (184 for the ladder, 6018 cross-server).
            m_enterWorld.Add(c => System.Threading.Tasks.Task.Delay(1000).ContinueWith(_ =>
            {
                PlayerState state = State(c);
                if (state.ladderEnd != null && c.player.m_mapID == 184)
                {
                    log(string.Format("arena: ladder result to role {0}", c.player.m_roleID));
                    c.Send(new GS2U_PrepareSec { m_second = 3 });
                    c.Send(state.ladderEnd);
                    state.ladderEnd = null;
                }
                if (state.crossArena != null && c.player.m_mapID == 6018)
                {
                    log(string.Format("arena: cross-server result to role {0}: camp {1} won", c.player.m_roleID, state.crossArena.m_res));
                    c.Send(state.crossArena);
                    state.crossArena = null;
                }
            }));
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
        /// the challenger), a win swaps the ranks; the result waits for the arena map.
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
            State(c).ladderEnd = end;
            ChangeMap(c, 184, c.player.m_mapID);
        }

        /// <summary>
        /// The team (camp 1) meets the team of another player in the world who readied (camp 2):
        /// the higher force wins (ties to the starter) and gains 10 arena points; both go to the
        /// arena map, where the result waits for them. With no other team ready: no match.
        /// </summary>
        void StartCrossArena(Connection c, U2GS_StartArena m)
        {
            Connection other = InWorld().Find(o => o != c && State(o).crossArenaReady);
            if (other == null)
            {
                log(string.Format("arena: role {0} starts the cross-server arena: no other team ready, no match", c.player.m_roleID));
                c.Send(new CrosArenaMatch { m_isMatch = false });
                return;
            }
            State(c).crossArenaReady = State(other).crossArenaReady = false;
            ArenaBattle self = CrossArenaFighter(c, 1);
            ArenaBattle rival = CrossArenaFighter(other, 2);
            ArenaBattle winner = self.m_force >= rival.m_force ? self : rival;
            winner.m_killnum = 1;
            winner.m_hurt = (uint)(self.m_force + rival.m_force - winner.m_force);
            winner.m_arenaVal = State(winner == self ? c : other).crossArenaValue += 10;
            GS2U_ArenaBattleList result = new GS2U_ArenaBattleList { m_res = winner.m_camp, m_bList = new List<ArenaBattle> { self, rival } };
            log(string.Format("arena: role {0} starts the cross-server arena against role {1}, force {2} vs {3}", c.player.m_roleID, other.player.m_roleID, self.m_force, rival.m_force));
            foreach (Connection fighter in new Connection[] { c, other })
            {
                State(fighter).crossArena = result;
                fighter.Send(new CrosArenaMatch { m_isMatch = true });
                ChangeMap(fighter, 6018, fighter.player.m_mapID);
            }
        }

        /// <summary>The connection's player as a fighter of the cross-server arena on that camp.</summary>
        ArenaBattle CrossArenaFighter(Connection c, byte camp)
        {
            return new ArenaBattle { m_id = c.player.m_roleID, m_camp = camp, m_name = c.player.m_name, m_servername = "Server 1", m_force = 100u * c.player.m_level,
                m_arenaVal = State(c).crossArenaValue };
        }
    
        /// <summary>The open pet PVE stages (the first, and the next of each cleared one) and the stamina.</summary>
        void SendPetStages(Connection c)
        {
            PlayerState state = State(c);
            GS2U_UpdateCatalogList list = new GS2U_UpdateCatalogList { m_catalogList = new List<CatalogNode> { new CatalogNode { m_id = 1 } } };
            foreach (KeyValuePair<ushort, byte> stage in state.petStars)
            {
                list.m_catalogList.Find(n => n.m_id == stage.Key).m_starLevel = stage.Value;
                object next = TableValue("petWar", (int)stage.Key, "nextid");
                if (next != null && (double)next != 0)
                {
                    list.m_catalogList.Add(new CatalogNode { m_id = (ushort)(double)next });
                }
            }
            log(string.Format("arena: role {0} has {1} pet stage(s) open, stamina {2}", c.player.m_roleID, list.m_catalogList.Count, state.petPower));
            c.Send(list);
            c.Send(new GS2U_UpdatePower { m_power = state.petPower });
        }
    
        /// <summary>
        /// An open stage with the stamina for it: its cost is spent, the whole fight is worked out
        /// and its fighters sent; a win gives the stage's money, exp and gifts, three stars less one
        /// for each fallen pet (a result of 0 is a win).
        /// </summary>
        void PetBattle(Connection c, U2GS_RequestBattle m)
        {
            PlayerState state = State(c);
            object cost = TableValue("petWar", m.m_id, "cost");
            bool open = m.m_id == 1;
            foreach (ushort cleared in state.petStars.Keys)
            {
                open |= TableValue("petWar", (int)cleared, "nextid") as double? == m.m_id;
            }
            if (cost == null || !open || state.petPower < (double)cost || state.pets.Count == 0)
            {
                log(string.Format("arena: role {0} asks for pet battle {1} -> refused", c.player.m_roleID, m.m_id));
                return;
            }
            state.petPower -= (int)(double)cost;
            List<TurnBattleInit> fighters = new List<TurnBattleInit>();
            foreach (ushort pet in state.pets.Keys)
            {
                fighters.Add(new TurnBattleInit { m_id = pet, m_type = 1, m_camp = 0, m_pos = (byte)fighters.Count, m_hp = 100 });
            }
            int pets = fighters.Count;
            List<ulong> monsters = new List<ulong>();
            for (object monster; (monster = TableValue("petWar", m.m_id, "monster", monsters.Count + 1)) != null; )
            {
                monsters.Add((ulong)(double)monster);
            }
            foreach (ulong monster in monsters)
            {
                fighters.Add(new TurnBattleInit { m_id = monster, m_type = 2, m_camp = 1, m_pos = (byte)(fighters.Count - pets),
                    m_hp = (uint)((double)TableValue("petWar", m.m_id, "monsterpower") / monsters.Count) });
            }
            List<TurnBattleInit> sides = fighters.ConvertAll(f => new TurnBattleInit { m_id = f.m_id, m_type = f.m_type, m_camp = f.m_camp, m_pos = f.m_pos, m_hp = f.m_hp });
            state.petRounds = new List<TrunBattleResult>();
            for (byte turn = 1; sides.Exists(f => f.m_camp == 0 && f.m_hp > 0) && sides.Exists(f => f.m_camp == 1 && f.m_hp > 0); ++turn)
            {
                foreach (TurnBattleInit f in sides)
                {
                    TurnBattleInit foe = sides.Find(t => t.m_camp != f.m_camp && t.m_hp > 0);
                    if (f.m_hp > 0 && foe != null)
                    {
                        foe.m_hp -= System.Math.Min(foe.m_hp, f.m_camp == 0 ? 30u : 10u);
                        state.petRounds.Add(new TrunBattleResult { m_camp = f.m_camp, m_pos = f.m_pos, m_id = 1101, m_turn = turn,
                            m_bl = new List<BeAttack> { new BeAttack { m_camp = foe.m_camp, m_pos = foe.m_pos, m_hp = (int)foe.m_hp } } });
                    }
                }
            }
            int fallen = sides.FindAll(f => f.m_camp == 0 && f.m_hp == 0).Count;
            bool win = fallen < pets;
            state.petStage = (ushort)m.m_id;
            state.petResult = new GS2U_PVEBattleResult { m_res = (sbyte)(win ? 0 : 1), m_itemList = new List<PveItem>() };
            if (win)
            {
                state.petResult.m_coin = (int)(double)TableValue("petWar", m.m_id, "money");
                state.petResult.m_exp = (int)(double)TableValue("petWar", m.m_id, "exp");
                state.petResult.m_score = (sbyte)System.Math.Max(1, 3 - fallen);
                for (object gift; (gift = TableValue("petWar", m.m_id, "gift_1", state.petResult.m_itemList.Count + 1)) != null; )
                {
                    state.petResult.m_itemList.Add(new PveItem { m_id = (short)(double)gift, m_num = 1 });
                }
            }
            log(string.Format("arena: role {0} fights pet stage {1}: {2} pet(s) vs {3} monster(s), {4} result(s), {5}; stamina {6}", c.player.m_roleID, m.m_id,
                pets, monsters.Count, state.petRounds.Count, win ? "won" : "lost", state.petPower));
            c.Send(new GS2U_TrunBattleInitList { m_il = fighters });
            c.Send(new GS2U_UpdatePower { m_power = state.petPower });
        }
    }
}
