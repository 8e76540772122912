// Stand-in for the game's servers: shops and money. The mall (ShopPanel), the secret shop, an NPC
// store, the trade market (Bussiness), the lottery and the recharge requests, each answered from
// what the client sent and the player's kept money and bag.
using System;
using System.Collections.Generic;
using Network;
using Network.Messages;

namespace GameServerStandIn
{
    public partial class Servers
    {
        public partial class PlayerState
        {
            /// <summary>The secret shop's stock for this player, made at its first request.</summary>
            public List<MysteriousShopItem> secretShop;
        }

        /// <summary>One item put up on the trade market.</summary>
        class TradeOrder
        {
            public QueryTradeList info;
            public ulong seller;
            public uint itemID;
        }

        readonly List<TradeOrder> m_trades = new List<TradeOrder>();
        ulong m_nextOrderID = 1;

        /// <summary>The mall's goods (U2GS_MallInfo): item, menu tab, price in diamonds, in bound diamonds.</summary>
        public readonly int[,] mall =
        {
            { 5001, 1, 10, 8 },
            { 5003, 1, 150, 0 },
            { 5002, 2, 2, 0 },
        };

        /// <summary>The NPC store's goods: item, price in gold.</summary>
        static readonly int[,] s_npcStore =
        {
            { 5001, 20 },
            { 5002, 5 },
            { 5004, 10000 },
        };

        partial void RegisterShops()
        {
            RegisterShopWire();
            RegisterLotteryAndRecharge();

            // The mall: the list, then a buy that takes the price in the chosen money.
            Handle<U2GS_MallInfo>((c, m) =>
            {
                GS2U_MallInfoList list = new GS2U_MallInfoList();
                list.m_seed = 1;
                list.m_mallinfolist = new List<MallInfo>();
                for (int i = 0; i < mall.GetLength(0); ++i)
                {
                    list.m_mallinfolist.Add(MallGoods(i));
                }
                log(string.Format("shops: mall list to role {0}, {1} goods", c.player.m_roleID, list.m_mallinfolist.Count));
                c.Send(list);
            });
            Handle<U2GS_ItemBuyRequest>((c, m) =>
            {
                int i = (int)m.m_db_id - 1;
                GS2U_MallBuyResult result = new GS2U_MallBuyResult();
                result.m_db_id = m.m_db_id;
                if (i >= 0 && i < mall.GetLength(0) && mall[i, 0] == m.m_itemid && m.m_itemnum > 0)
                {
                    int price = m.m_moneytype == (sbyte)WealthType.BindDiamond ? mall[i, 3] : mall[i, 2];
                    if (price > 0 && Pay(c, (WealthType)m.m_moneytype, (uint)(price * m.m_itemnum)))
                    {
                        GiveGoods(c, m.m_itemid, (ushort)m.m_itemnum);
                        result.m_buyCount = (uint)m.m_itemnum;
                    }
                }
                // A buy count of 0 tells the client nothing was bought.
                log(string.Format("shops: role {0} buys {1} x item {2} in the mall ({3}) -> {4}", c.player.m_roleID, m.m_itemnum, m.m_itemid,
                    (WealthType)m.m_moneytype, result.m_buyCount != 0 ? "bought" : "refused"));
                c.Send(result);
            });

            // The secret shop: the player's stock; a buy takes the whole stack and sells it out.
            Handle<U2GS_RequestMysteriousShop>((c, m) =>
            {
                log(string.Format("shops: secret shop to role {0}", c.player.m_roleID));
                c.Send(SecretShop(c));
            });
            Handle<U2GS_BuyMysteriousShopItem>((c, m) =>
            {
                MysteriousShopItem item = SecretShop(c).m_items.Find(x => x.m_only_id == m.m_only_id && x.m_itemid == m.m_itemid);
                bool bought = item != null && item.m_number > 0 && m.m_buynumber == item.m_number
                    && Pay(c, (WealthType)item.m_money_type, item.m_money * (uint)item.m_number);
                if (bought)
                {
                    GiveGoods(c, item.m_itemid, (ushort)item.m_number);
                    item.m_number = 0;
                }
                log(string.Format("shops: role {0} buys item {1} in the secret shop -> {2}", c.player.m_roleID, m.m_itemid, bought ? "bought" : "refused"));
                c.Send(SecretShop(c));
            });

            // An NPC store: its goods, then a buy in gold.
            Handle<U2GS_LookInfoItemListAtNpcStore>((c, m) =>
            {
                GS2U_LookInfoItemListAtNpcStore list = new GS2U_LookInfoItemListAtNpcStore();
                list.m_storeType = 1;
                list.m_item_list = new List<LookInfoItem>();
                for (int i = 0; i < s_npcStore.GetLength(0); ++i)
                {
                    LookInfoItem item = new LookInfoItem();
                    item.m_itemid = (ushort)s_npcStore[i, 0];
                    item.m_sortid = (uint)i + 1;
                    item.m_type = (byte)WealthType.Gold;
                    item.m_value = (uint)s_npcStore[i, 1];
                    item.m_quotaNumber = -1;
                    list.m_item_list.Add(item);
                }
                log(string.Format("shops: NPC {0}'s store to role {1}, {2} goods", m.m_npccode, c.player.m_roleID, list.m_item_list.Count));
                c.Send(list);
            });
            Handle<U2GS_BuyItemAtNpcStoreRequest>((c, m) =>
            {
                int i = 0;
                while (i < s_npcStore.GetLength(0) && s_npcStore[i, 0] != m.m_itemid)
                {
                    ++i;
                }
                bool bought = i < s_npcStore.GetLength(0) && m.m_number > 0 && Pay(c, WealthType.Gold, (uint)(s_npcStore[i, 1] * m.m_number));
                if (bought)
                {
                    GiveGoods(c, m.m_itemid, m.m_number);
                }
                log(string.Format("shops: role {0} buys {1} x item {2} at NPC {3} -> {4}", c.player.m_roleID, m.m_number, m.m_itemid, m.m_npccode,
                    bought ? "bought" : "refused, not enough gold"));
                if (!bought)
                {
                    SendError(c, GameLogic.ErrorCode.SystemNotEnoughMoney);
                }
            });

            // The trade market: the seller's own orders, putting one up, the newest orders, buying one.
            Handle<U2GS_QuerySelfTrade>((c, m) =>
            {
                log(string.Format("shops: role {0}'s own trade orders", c.player.m_roleID));
                c.Send(TradeList(m.m_opCode, o => o.seller == c.player.m_roleID));
            });
            Handle<U2GS_PutTrade>((c, m) =>
            {
                NormalItemInfo item = State(c).Items(Bag).Find(x => x.m_itemUID == m.m_itemUID);
                // The listing fee the panel shows, in gold: the price (a diamond price at gold_exchange)
                // times the chosen duration's rate (globalsetup's sellcost12/24/48), rounded up.
                float price = m.m_silver > 0 ? m.m_silver : m.m_gold * Setting("gold_exchange", 1f);
                uint fee = (uint)Math.Ceiling(price * Setting("sellcost" + m.m_sellTime, 0f));
                item = item != null && m.m_sellNumber > 0 && BagStack(State(c), item.m_itemID, m.m_sellNumber) != null && Pay(c, WealthType.Gold, fee)
                    && TakeGoods(c, item.m_itemID, m.m_sellNumber) ? item : null;
                GS2U_OpTradeResult result = new GS2U_OpTradeResult();
                result.m_tradeClass = m.m_tradeClass;
                result.m_opCode = m.m_opCode;
                if (item != null)
                {
                    TradeOrder order = new TradeOrder();
                    order.seller = c.player.m_roleID;
                    order.itemID = item.m_itemID;
                    order.info = new QueryTradeList();
                    lock (m_lock)
                    {
                        order.info.m_orderID = m_nextOrderID++;
                        m_trades.Add(order);
                    }
                    order.info.m_itemUID = m.m_itemUID;
                    order.info.m_itemID = m.m_itemID;
                    order.info.m_roleName = c.player.m_name;
                    order.info.m_sellType = m.m_tradeClass;
                    order.info.m_putTime = Now();
                    order.info.m_downTime = order.info.m_putTime + (ulong)m.m_sellTime * 3600;
                    order.info.m_silver = m.m_silver;
                    order.info.m_gold = m.m_gold;
                    order.info.m_destRoleName = m.m_destRoleName;
                    order.info.m_pileCount = m.m_sellNumber;
                    result.m_orderID = order.info.m_orderID;
                    result.m_result = 1;
                }
                log(string.Format("shops: role {0} puts {1} x item {2} up for {3}, fee {4} gold -> {5}", c.player.m_roleID, m.m_sellNumber, m.m_itemID,
                    m.m_silver > 0 ? m.m_silver + " gold" : m.m_gold + " diamonds", fee, item != null ? "order " + result.m_orderID : "refused"));
                c.Send(result);
                c.Send(TradeList((byte)Bussiness.TradeOpType.TradeOp_queryList, o => o.seller == c.player.m_roleID));
            });
            Handle<U2GS_QueryNewestTrade>((c, m) =>
            {
                GS2U_QueryTradeInfo info = TradePage(c, m.m_opCode, m.m_tradeClass, m.m_oneNumber, o => true);
                log(string.Format("shops: newest trade orders (class {0}) to role {1}: {2}", m.m_tradeClass, c.player.m_roleID, info.m_allNumber));
            });
            // A search: the class's orders whose item the item table names as one of the names asked (each
            // after its ESC mark, a name or the strings table's key of it), or all of them when none is.
            Handle<U2GS_QueryTrade>((c, m) =>
            {
                List<string> names = m.m_itemList.ConvertAll(n => TableValue("strings", n.Substring(1), "text") as string ?? n.Substring(1));
                GS2U_QueryTradeInfo info = TradePage(c, m.m_opCode, m.m_tradeClass, m.m_oneNumber,
                    o => names.Count == 0 || names.Contains(TableValue("item", (int)o.itemID, "name") as string));
                log(string.Format("shops: role {0} searches trade orders (class {1}) for \"{2}\": {3}", c.player.m_roleID, m.m_tradeClass,
                    string.Join(", ", names), info.m_allNumber));
            });
            Handle<U2GS_TradeBuy>((c, m) =>
            {
                TradeOrder order;
                lock (m_lock)
                {
                    order = m_trades.Find(o => o.info.m_orderID == m.m_orderID);
                }
                WealthType money = order != null && order.info.m_silver > 0 ? WealthType.Gold : WealthType.Diamond;
                uint price = order == null ? 0 : money == WealthType.Gold ? order.info.m_silver : order.info.m_gold;
                bool bought = order != null && order.seller != c.player.m_roleID && Pay(c, money, price);
                if (bought)
                {
                    lock (m_lock)
                    {
                        bought = m_trades.Remove(order);
                    }
                }
                log(string.Format("shops: role {0} buys trade order {1} -> {2}", c.player.m_roleID, m.m_orderID,
                    bought ? string.Format("bought for {0} {1}", price, money) : "refused"));
                if (!bought)
                {
                    return;
                }
                GiveGoods(c, order.itemID, (int)order.info.m_pileCount);
                GS2U_OpTradeResult result = new GS2U_OpTradeResult();
                result.m_tradeClass = m.m_tradeClass;
                result.m_orderID = m.m_orderID;
                result.m_result = 1;
                result.m_opCode = m.m_opCode;
                c.Send(result);
                // The seller gets the price (kept for it while it is away), and its list of orders without this one.
                Connection seller = Online(order.seller);
                if (seller != null)
                {
                    ChangeMoney(seller, (byte)money, (int)price);
                    seller.Send(TradeList((byte)Bussiness.TradeOpType.TradeOp_queryList, o => o.seller == order.seller));
                }
                else
                {
                    lock (m_lock)
                    {
                        m_states[order.seller].money[(byte)money] = m_states[order.seller].Money((byte)money) + price;
                    }
                    log(string.Format("shops: role {0} gets {1} {2} while away", order.seller, price, money));
                }
            });
        }

        /// <summary>
        /// The lottery's draws (U2GS_RequestLottery), as globalsetup's divine_cost row prices them:
        /// money type, one draw, ten draws; the gold draw first, then the diamond draw.
        /// </summary>
        static readonly uint[,] s_lotteryCost =
        {
            { (uint)WealthType.Gold, 100, 900 },
            { (uint)WealthType.Diamond, 20, 180 },
        };

        /// <summary>The prizes of both lotteries, drawn in turn: item, count.</summary>
        static readonly uint[,] s_prizes =
        {
            { 5001, 2 },
            { 5003, 1 },
            { 5002, 5 },
        };

        /// <summary>The treasure tower's draw prices in diamonds: one, ten, fifty draws.</summary>
        static readonly uint[] s_towerCost = { 10, 90, 400 };

        /// <summary>The recharge events' tiers (U2GS_RequestOPActivityConfList): diamonds recharged to reach each.</summary>
        static readonly uint[] s_rechargeTiers = { 60, 300 };

        /// <summary>The recharges whose first purchase gives their diamonds again (RechargeDoubleConf, id 1 up): the platform's packs' diamonds.</summary>
        static readonly uint[] s_firstPurchaseGifts = { 60, 300, 680 };

        public partial class PlayerState
        {
            public int draws;
            /// <summary>Diamonds recharged and paid; the billing stand-in never pays, so it stays 0.</summary>
            public uint recharged;
            /// <summary>The first-purchase gifts taken, by id; nothing is paid, so none.</summary>
            public List<uint> giftsTaken = new List<uint>();
        }

        void RegisterLotteryAndRecharge()
        {
            // The lottery form: its pools, then a draw that takes its price and gives the prizes.
            Handle<U2GS_OpenLotteryForm>((c, m) =>
            {
                GS2U_LotteryMoney pools = new GS2U_LotteryMoney();
                pools.m_pondGold = (uint)State(c).draws;
                pools.m_pondDiamond = (uint)State(c).draws;
                log(string.Format("shops: lottery form to role {0}", c.player.m_roleID));
                c.Send(pools);
            });
            Handle<U2GS_RequestLotteryResetTime>((c, m) =>
            {
                // The free draws come back at the next midnight (UTC).
                GS2U_LotteryResetTime reset = new GS2U_LotteryResetTime();
                reset.m_goldFreeRstTime = (uint)(86400 - Now() % 86400);
                reset.m_diamondFreeRstTime = reset.m_goldFreeRstTime;
                c.Send(reset);
            });
            Handle<U2GS_RequestLottery>((c, m) =>
            {
                int kind = m.m_isGold ? 0 : 1;
                uint price = m.m_number == 10 ? s_lotteryCost[kind, 2] : s_lotteryCost[kind, 1];
                bool paid = (m.m_number == 1 || m.m_number == 10) && Pay(c, (WealthType)s_lotteryCost[kind, 0], price);
                log(string.Format("shops: role {0} draws the {1} lottery {2} time(s) -> {3}", c.player.m_roleID, m.m_isGold ? "gold" : "diamond",
                    m.m_number, paid ? "paid " + price : "refused"));
                if (!paid)
                {
                    return;
                }
                GS2U_LotteryResult result = new GS2U_LotteryResult();
                result.m_item = new List<LotteryItem>();
                for (int i = 0; i < m.m_number; ++i)
                {
                    int prize = NextPrize(c);
                    LotteryItem item = new LotteryItem();
                    item.m_pondID = (byte)(kind + 1);
                    item.m_onlyID = (ushort)(prize + 1);
                    item.m_itemId = s_prizes[prize, 0];
                    item.m_itemNumber = s_prizes[prize, 1];
                    result.m_item.Add(item);
                    GiveGoods(c, item.m_itemId, (ushort)item.m_itemNumber);
                }
                c.Send(result);
            });

            // The treasure tower's lottery: its floors and prices, then draws for diamonds.
            Handle<U2GS_LotteryForTowerInfo>((c, m) =>
            {
                GS2U_LotteryForTowerInfo info = new GS2U_LotteryForTowerInfo();
                info.m_current_cfg_id = (short)(State(c).draws % s_prizes.GetLength(0) + 1);
                info.m_endTime = (uint)(86400 - Now() % 86400);
                info.m_oneTimeCost = s_towerCost[0];
                info.m_tenTimeCost = s_towerCost[1];
                info.m_fiftyTimeCost = s_towerCost[2];
                info.m_itemList = new List<lotteryForToweItem>();
                for (int i = 0; i < s_prizes.GetLength(0); ++i)
                {
                    lotteryForToweItem item = new lotteryForToweItem();
                    item.m_pool_id = (uint)i + 1;
                    item.m_cfg_id = (uint)i + 1;
                    item.m_itemID = s_prizes[i, 0];
                    item.m_itemNumber = s_prizes[i, 1];
                    info.m_itemList.Add(item);
                }
                info.m_noticeList = new List<lotteryForTowerNotice>();
                log(string.Format("shops: treasure tower lottery to role {0}", c.player.m_roleID));
                c.Send(info);
            });
            Handle<U2GS_LotteryForTowerRandonAward>((c, m) =>
            {
                int n = Array.IndexOf(new uint[] { 1, 10, 50 }, m.m_randomNumber);
                bool paid = n >= 0 && Pay(c, WealthType.Diamond, s_towerCost[n]);
                log(string.Format("shops: role {0} draws the treasure tower {1} time(s) -> {2}", c.player.m_roleID, m.m_randomNumber,
                    paid ? "paid " + s_towerCost[n] : "refused"));
                if (!paid)
                {
                    return;
                }
                GS2U_LotteryForTowerRandonAward award = new GS2U_LotteryForTowerRandonAward();
                award.m_reward_cfg_id_list = new List<short>();
                award.m_noticeList = new List<lotteryForTowerNotice>();
                for (int i = 0; i < m.m_randomNumber; ++i)
                {
                    int prize = NextPrize(c);
                    award.m_reward_cfg_id_list.Add((short)(prize + 1));
                    GiveGoods(c, s_prizes[prize, 0], (ushort)s_prizes[prize, 1]);
                    lotteryForTowerNotice notice = new lotteryForTowerNotice();
                    notice.m_roleName = c.player.m_name;
                    notice.m_itemID = s_prizes[prize, 0];
                    notice.m_itemNumber = s_prizes[prize, 1];
                    award.m_noticeList.Add(notice);
                    award.m_current_cfg_id = (short)(prize + 1);
                }
                c.Send(award);
            });

            // On a loaded map: the server's 32-switch word that holds the recharge switch, recharge open,
            // and the rift switch, on (it shows the daily Village Patrol that walks to the elder's shop).
            m_enterWorld.Add(c =>
            {
                VariantInfo word = new VariantInfo();
                word.m_index = (ushort)((uint)GameSettingData.GameSettingType.GlobalBitVarReadOnly_Hide_ChargeButton / 32);
                word.m_value = 1u << (int)((uint)GameSettingData.GameSettingType.GlobalBitVarReadOnly_RiftBtn % 32);
                GS2U_VariantInfo switches = new GS2U_VariantInfo();
                switches.m_variantList = new List<VariantInfo> { word };
                log(string.Format("shops: role {0} switch word {1}: recharge open, rift on", c.player.m_roleID, word.m_index));
                c.Send(switches);
            });

            // Recharge events: each type's tiers against what the player has recharged and paid.
            Handle<U2GS_RequestOPActivityConfList>((c, m) =>
            {
                GS2U_RequestChargeOrUseListAck ack = new GS2U_RequestChargeOrUseListAck();
                ack.m_type = m.m_type;
                ack.m_activityName = "Recharge event " + m.m_type;
                ack.m_activityDesc = "Recharge diamonds to reach a tier.";
                ack.m_beginTime = (uint)(Now() - Now() % 86400);
                ack.m_endTime = ack.m_beginTime + 7 * 86400;
                ack.m_amountInTime = State(c).recharged;
                ack.m_ruleInfoList = new List<ChargeOrUseRuleInfo>();
                for (int i = 0; i < s_rechargeTiers.Length; ++i)
                {
                    ChargeOrUseRuleInfo rule = new ChargeOrUseRuleInfo();
                    rule.m_ruleID = (byte)(i + 1);
                    rule.m_diamon = s_rechargeTiers[i];
                    rule.m_itemJson = "[{\"item_id\":5001,\"item_num\":" + (i + 1) * 5 + ",\"item_bind\":false}]";
                    ack.m_ruleInfoList.Add(rule);
                }
                log(string.Format("shops: recharge event {0} to role {1}, {2} recharged", m.m_type, c.player.m_roleID, ack.m_amountInTime));
                c.Send(ack);
            });
            Handle<U2GS_GetChargeOrUseGift>((c, m) =>
            {
                GS2U_GetChargeOrUseGiftAck ack = new GS2U_GetChargeOrUseGiftAck();
                ack.m_type = m.m_type;
                ack.m_ruleID = m.m_ruleID;
                int i = m.m_ruleID - 1;
                ack.m_success = i >= 0 && i < s_rechargeTiers.Length && State(c).recharged >= s_rechargeTiers[i];
                if (ack.m_success)
                {
                    GiveGoods(c, 5001, (ushort)((i + 1) * 5));
                }
                log(string.Format("shops: role {0} takes recharge event {1} tier {2} -> {3}", c.player.m_roleID, m.m_type, m.m_ruleID,
                    ack.m_success ? "given" : "refused, tier not reached"));
                c.Send(ack);
            });
            Handle<U2GS_QueryAngelInvestment>((c, m) =>
            {
                GS2U_AngelInvestmentList list = new GS2U_AngelInvestmentList();
                list.m_lists = new List<AngelInvestmentData>();
                c.Send(list);
            });
            Handle<U2GS_RequestRecharge>((c, m) =>
            {
                // The billing stand-in answers every order unpaid: nothing is credited, no ack; the
                // client is told the order's check failed.
                log(string.Format("shops: role {0} recharge order \"{1}\" -> unpaid at billing, nothing credited", c.player.m_roleID, m.m_selrifenOrderID));
                GS2U_Error unpaid = new GS2U_Error();
                unpaid.m_errorCode = (uint)GameLogic.ErrorCode.RechargeCheckCode;
                unpaid.m_params = new List<string> { "unpaid", m.m_selrifenOrderID };
                c.Send(unpaid);
            });
            Handle<U2GS_RequestRechargeHasGiftIDList>((c, m) =>
            {
                // The recharges with a first-purchase gift, and the gifts the player has taken.
                GS2U_RequestRechargeHasGiftIDListAck ack = new GS2U_RequestRechargeHasGiftIDListAck();
                ack.m_takenIDList = State(c).giftsTaken;
                ack.m_confIDList = new List<RechargeDoubleConf>();
                for (int i = 0; i < s_firstPurchaseGifts.Length; ++i)
                {
                    ack.m_confIDList.Add(new RechargeDoubleConf { m_id = (uint)i + 1, m_payMoney = s_firstPurchaseGifts[i] });
                }
                log(string.Format("shops: first-purchase gifts to role {0}: {1}, {2} taken", c.player.m_roleID, ack.m_confIDList.Count, ack.m_takenIDList.Count));
                c.Send(ack);
            });
            Handle<U2GS_RechargeGettingEvent>((c, m) =>
            {
                // The pre-recharge return gives back what was paid before; nothing was.
                log(string.Format("shops: role {0} claims recharge return {1}/{2} -> nothing paid before, nothing given", c.player.m_roleID, m.m_type, m.m_grade));
            });

            Wire.Reader(MessageType.MSG_U2GS_OpenLotteryForm, r => new U2GS_OpenLotteryForm());
            Wire.Reader(MessageType.MSG_U2GS_RequestLotteryResetTime, r => new U2GS_RequestLotteryResetTime());
            Wire.Reader(MessageType.MSG_U2GS_RequestLottery, r => Wire.Read<U2GS_RequestLottery>(r));
            Wire.Reader(MessageType.MSG_U2GS_LotteryForTowerInfo, r => new U2GS_LotteryForTowerInfo());
            Wire.Reader(MessageType.MSG_U2GS_LotteryForTowerRandonAward, r =>
            {
                U2GS_LotteryForTowerRandonAward m = new U2GS_LotteryForTowerRandonAward();
                m.m_randomNumber = MessageSerializer.Read_UInt32(r);
                m.m_isShowPanel = MessageSerializer.Read_Boolean(r);
                return m;
            });
            Wire.Reader(MessageType.MSG_U2GS_RequestOPActivityConfList, r => Wire.Read<U2GS_RequestOPActivityConfList>(r));
            Wire.Reader(MessageType.MSG_U2GS_GetChargeOrUseGift, r => Wire.Read<U2GS_GetChargeOrUseGift>(r));
            Wire.Reader(MessageType.MSG_U2GS_QueryAngelInvestment, r => new U2GS_QueryAngelInvestment());
            Wire.Reader(MessageType.MSG_U2GS_RequestRecharge, r =>
            {
                U2GS_RequestRecharge m = new U2GS_RequestRecharge();
                m.m_selrifenAccessToken = MessageSerializer.Read_String(r);
                m.m_selrifenCilentID = MessageSerializer.Read_String(r);
                m.m_selrifenOrderID = MessageSerializer.Read_String(r);
                m.m_extArgs = MessageSerializer.Read_String(r);
                return m;
            });
            Wire.Reader(MessageType.MSG_U2GS_RequestRechargeHasGiftIDList, r => new U2GS_RequestRechargeHasGiftIDList());
            Wire.Writer<GS2U_RequestRechargeHasGiftIDListAck>((w, m) =>
            {
                MessageSerializer.WriteList_UInt32(w, m.m_takenIDList);
                Wire.WriteList(w, m.m_confIDList);
            });
            Wire.Reader(MessageType.MSG_U2GS_RechargeGettingEvent, r =>
            {
                U2GS_RechargeGettingEvent m = new U2GS_RechargeGettingEvent();
                m.m_type = MessageSerializer.Read_UInt32(r);
                m.m_grade = MessageSerializer.Read_UInt32(r);
                return m;
            });
            Wire.Writer<GS2U_VariantInfo>((w, m) => Wire.WriteList(w, m.m_variantList));
            Wire.Writer<GS2U_LotteryForTowerInfo>((w, m) =>
            {
                MessageSerializer.Write_Int16(w, m.m_current_cfg_id);
                MessageSerializer.Write_UInt32(w, m.m_endTime);
                MessageSerializer.Write_UInt32(w, m.m_oneTimeCost);
                MessageSerializer.Write_UInt32(w, m.m_tenTimeCost);
                MessageSerializer.Write_UInt32(w, m.m_fiftyTimeCost);
                Wire.WriteList(w, m.m_itemList);
                Wire.WriteList(w, m.m_noticeList);
            });
            Wire.Writer<GS2U_LotteryForTowerRandonAward>((w, m) =>
            {
                MessageSerializer.Write_Int16(w, m.m_current_cfg_id);
                Wire.WriteList(w, m.m_noticeList);
                MessageSerializer.Write_UInt16(w, (ushort)m.m_reward_cfg_id_list.Count);
                foreach (short id in m.m_reward_cfg_id_list)
                {
                    MessageSerializer.Write_Int16(w, id);
                }
            });
        }

        int NextPrize(Connection c)
        {
            lock (m_lock)
            {
                return State(c).draws++ % s_prizes.GetLength(0);
            }
        }

        MallInfo MallGoods(int i)
        {
            MallInfo info = new MallInfo();
            info.m_db_id = (uint)i + 1;
            info.m_itemid = (uint)mall[i, 0];
            info.m_buyNumDefalut = 1;
            info.m_mainmenu = (sbyte)mall[i, 1];
            info.m_gold = mall[i, 2];
            info.m_bind_gold = mall[i, 3];
            info.m_sortNumber = i;
            info.m_rebate = 100;
            return info;
        }

        GS2U_MysteriousShop SecretShop(Connection c)
        {
            PlayerState state = State(c);
            if (state.secretShop == null)
            {
                // A made-up stock: two stacks of the mall's goods, one for diamonds, one for gold.
                state.secretShop = new List<MysteriousShopItem>();
                for (int i = 0; i < 2; ++i)
                {
                    MysteriousShopItem item = new MysteriousShopItem();
                    item.m_only_id = (uint)i + 1;
                    item.m_itemid = (ushort)mall[i, 0];
                    item.m_money_type = (byte)(i == 0 ? WealthType.Diamond : WealthType.Gold);
                    item.m_money = (uint)mall[i, 2];
                    item.m_number = 2;
                    state.secretShop.Add(item);
                }
            }
            GS2U_MysteriousShop shop = new GS2U_MysteriousShop();
            shop.m_lvlPhase = 1;
            shop.m_residueTime = 3600;
            shop.m_items = state.secretShop;
            shop.m_freshMSShopDaimond = 10;
            return shop;
        }

        /// <summary>
        /// The class's orders that match, counted (the info the client pages by, returned), then the
        /// first page of them.
        /// </summary>
        GS2U_QueryTradeInfo TradePage(Connection c, byte opCode, byte tradeClass, byte oneNumber, Predicate<TradeOrder> match)
        {
            GS2U_QueryTrade list = TradeList(opCode, o => o.info.m_sellType == tradeClass && match(o));
            GS2U_QueryTradeInfo info = new GS2U_QueryTradeInfo();
            info.m_opCode = opCode;
            info.m_tradeClass = tradeClass;
            info.m_itemTypeList = new List<sbyte>();
            info.m_allNumber = list.m_queryTradeList.Count;
            if (list.m_queryTradeList.Count > oneNumber)
            {
                list.m_queryTradeList.RemoveRange(oneNumber, list.m_queryTradeList.Count - oneNumber);
            }
            c.Send(info);
            c.Send(list);
            return info;
        }

        GS2U_QueryTrade TradeList(byte opCode, Predicate<TradeOrder> which)
        {
            GS2U_QueryTrade list = new GS2U_QueryTrade();
            list.m_opCode = opCode;
            list.m_pageNumber = 1;
            list.m_nowTime = Now();
            list.m_queryTradeList = new List<QueryTradeList>();
            lock (m_lock)
            {
                foreach (TradeOrder o in m_trades)
                {
                    if (which(o))
                    {
                        list.m_queryTradeList.Add(o.info);
                    }
                }
            }
            return list;
        }

        static ulong Now()
        {
            return (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        static void RegisterShopWire()
        {
            Wire.Reader(MessageType.MSG_U2GS_MallInfo, r =>
            {
                U2GS_MallInfo m = new U2GS_MallInfo();
                m.m_seed = MessageSerializer.Read_Int32(r);
                return m;
            });
            Wire.Reader(MessageType.MSG_U2GS_ItemBuyRequest, r =>
            {
                U2GS_ItemBuyRequest m = new U2GS_ItemBuyRequest();
                m.m_db_id = MessageSerializer.Read_UInt32(r);
                m.m_itemid = MessageSerializer.Read_UInt32(r);
                m.m_itemnum = MessageSerializer.Read_Int32(r);
                m.m_moneytype = MessageSerializer.Read_SByte(r);
                return m;
            });
            Wire.Reader(MessageType.MSG_U2GS_RequestMysteriousShop, r => new U2GS_RequestMysteriousShop());
            Wire.Reader(MessageType.MSG_U2GS_BuyMysteriousShopItem, r =>
            {
                U2GS_BuyMysteriousShopItem m = new U2GS_BuyMysteriousShopItem();
                m.m_lvlPhase = MessageSerializer.Read_UInt32(r);
                m.m_buynumber = MessageSerializer.Read_UInt32(r);
                m.m_only_id = MessageSerializer.Read_UInt32(r);
                m.m_itemid = MessageSerializer.Read_UInt16(r);
                return m;
            });
            Wire.Reader(MessageType.MSG_U2GS_LookInfoItemListAtNpcStore, r =>
            {
                U2GS_LookInfoItemListAtNpcStore m = new U2GS_LookInfoItemListAtNpcStore();
                m.m_npccode = MessageSerializer.Read_UInt64(r);
                return m;
            });
            Wire.Reader(MessageType.MSG_U2GS_BuyItemAtNpcStoreRequest, r =>
            {
                U2GS_BuyItemAtNpcStoreRequest m = new U2GS_BuyItemAtNpcStoreRequest();
                m.m_npccode = MessageSerializer.Read_UInt64(r);
                m.m_itemid = MessageSerializer.Read_UInt16(r);
                m.m_number = MessageSerializer.Read_UInt16(r);
                return m;
            });
            Wire.Reader(MessageType.MSG_U2GS_QuerySelfTrade, r =>
            {
                U2GS_QuerySelfTrade m = new U2GS_QuerySelfTrade();
                m.m_tradeClass = MessageSerializer.Read_Byte(r);
                m.m_opCode = MessageSerializer.Read_Byte(r);
                return m;
            });
            Wire.Reader(MessageType.MSG_U2GS_PutTrade, r =>
            {
                U2GS_PutTrade m = new U2GS_PutTrade();
                m.m_tradeClass = MessageSerializer.Read_Byte(r);
                m.m_itemUID = MessageSerializer.Read_UInt64(r);
                m.m_itemID = MessageSerializer.Read_UInt32(r);
                m.m_sellNumber = MessageSerializer.Read_UInt16(r);
                m.m_sellTime = MessageSerializer.Read_Byte(r);
                m.m_silver = MessageSerializer.Read_UInt32(r);
                m.m_gold = MessageSerializer.Read_UInt32(r);
                m.m_destRoleName = MessageSerializer.Read_String(r);
                m.m_opCode = MessageSerializer.Read_Byte(r);
                return m;
            });
            Wire.Reader(MessageType.MSG_U2GS_QueryNewestTrade, r =>
            {
                U2GS_QueryNewestTrade m = new U2GS_QueryNewestTrade();
                m.m_tradeClass = MessageSerializer.Read_Byte(r);
                m.m_getNumber = MessageSerializer.Read_Byte(r);
                m.m_oneNumber = MessageSerializer.Read_Byte(r);
                m.m_opCode = MessageSerializer.Read_Byte(r);
                return m;
            });
            Wire.Reader(MessageType.MSG_U2GS_QueryTrade, r =>
            {
                U2GS_QueryTrade m = new U2GS_QueryTrade();
                m.m_tradeClass = MessageSerializer.Read_Byte(r);
                m.m_itemClass = MessageSerializer.Read_Byte(r);
                m.m_itemTypeList = MessageSerializer.ReadList_SByte(r);
                m.m_itemSubType = MessageSerializer.Read_SByte(r);
                m.m_itemList = MessageSerializer.ReadList_String(r);
                m.m_itemLvlMin = MessageSerializer.Read_SByte(r);
                m.m_itemLvlMax = MessageSerializer.Read_SByte(r);
                m.m_itemProfession = MessageSerializer.Read_SByte(r);
                m.m_oneNumber = MessageSerializer.Read_Byte(r);
                m.m_opCode = MessageSerializer.Read_Byte(r);
                return m;
            });
            Wire.Reader(MessageType.MSG_U2GS_TradeBuy, r =>
            {
                U2GS_TradeBuy m = new U2GS_TradeBuy();
                m.m_tradeClass = MessageSerializer.Read_Byte(r);
                m.m_orderID = MessageSerializer.Read_UInt64(r);
                m.m_opCode = MessageSerializer.Read_Byte(r);
                return m;
            });

            Wire.Writer<GS2U_MallInfoList>((w, m) =>
            {
                MessageSerializer.Write_Int32(w, m.m_seed);
                Wire.WriteList(w, m.m_mallinfolist);
            });
            Wire.Writer<GS2U_MallBuyResult>((w, m) =>
            {
                MessageSerializer.Write_UInt32(w, m.m_db_id);
                MessageSerializer.Write_UInt32(w, m.m_buyCount);
            });
            Wire.Writer<GS2U_MysteriousShop>((w, m) =>
            {
                MessageSerializer.Write_UInt32(w, m.m_lvlPhase);
                MessageSerializer.Write_UInt32(w, m.m_residueTime);
                Wire.WriteList(w, m.m_items);
                MessageSerializer.Write_Int32(w, m.m_freshMSShopDaimond);
            });
            Wire.Writer<GS2U_LookInfoItemListAtNpcStore>((w, m) =>
            {
                MessageSerializer.Write_UInt16(w, m.m_storeType);
                Wire.WriteList(w, m.m_item_list);
            });
            Wire.Writer<GS2U_OpTradeResult>((w, m) =>
            {
                MessageSerializer.Write_Byte(w, m.m_tradeClass);
                MessageSerializer.Write_UInt64(w, m.m_orderID);
                MessageSerializer.Write_Byte(w, m.m_result);
                MessageSerializer.Write_Byte(w, m.m_opCode);
            });
            Wire.Writer<GS2U_QueryTrade>((w, m) =>
            {
                MessageSerializer.Write_Byte(w, m.m_opCode);
                MessageSerializer.Write_Byte(w, m.m_sortType);
                MessageSerializer.Write_Byte(w, m.m_sortIndex);
                MessageSerializer.Write_UInt32(w, m.m_pageNumber);
                MessageSerializer.Write_UInt64(w, m.m_nowTime);
                Wire.WriteList(w, m.m_queryTradeList);
            });
            Wire.Writer<GS2U_QueryTradeInfo>((w, m) =>
            {
                MessageSerializer.Write_Byte(w, m.m_opCode);
                MessageSerializer.Write_Byte(w, m.m_tradeClass);
                MessageSerializer.Write_Byte(w, m.m_itemClass);
                MessageSerializer.WriteList_SByte(w, m.m_itemTypeList);
                MessageSerializer.Write_SByte(w, m.m_itemSubType);
                MessageSerializer.Write_Int32(w, m.m_allNumber);
            });
        }

        /// <summary>
        /// Takes amount of the money from the player (bound diamonds first, then diamonds, as the
        /// mall's own check counts them); false, and nothing taken, when it has less.
        /// </summary>
        bool Pay(Connection c, WealthType type, uint amount)
        {
            PlayerState s = State(c);
            uint bound = type == WealthType.BindDiamond ? Math.Min(s.Money((byte)WealthType.BindDiamond), amount) : 0;
            WealthType rest = type == WealthType.BindDiamond ? WealthType.Diamond : type;
            if (s.Money((byte)rest) < amount - bound)
            {
                log(string.Format("shops: role {0} has {1} {2}, {3} asked", c.player.m_roleID, s.Money((byte)rest) + bound, type, amount));
                return false;
            }
            if (bound > 0)
            {
                ChangeMoney(c, (byte)WealthType.BindDiamond, -(int)bound);
            }
            return amount == bound || ChangeMoney(c, (byte)rest, -(int)(amount - bound));
        }
    }
}
