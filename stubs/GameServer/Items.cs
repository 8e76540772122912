// Stand-in for the game's servers: items and equipment. A new player's bag, equipment and money,
// their messages at world entry (slots, bag, equipment; money goes in GS2U_PlayerBaseInfo), and
// the requests of the item panels: use, move (wear, take off, storage), improve, resolve, make.
// Other areas give and take goods and money through GiveGoods, TakeGoods and ChangeMoney.
using System;
using System.Collections.Generic;
using Network;
using Network.Messages;

namespace GameServerStandIn
{
    public partial class Servers
    {
        /// <summary>Container types as the client numbers them (Goods.ContainerType).</summary>
        public const byte Bag = 1, Storage = 2, EquipBag = 3, EquipStorage = 4, Dress = 6;
        /// <summary>Item ids from this one up are equipment (equipment.lua), below it normal items (item.lua).</summary>
        public const uint FirstEquipID = 30000;
        /// <summary>Improvement costs (as equipIntensify.lua and equipstar.lua say): a refine level takes 10 iron ore; up-star from level L takes L x5 star stones and L x100 bound gold; a god weapon level takes a god shard (shenqi.lua).</summary>
        public const uint IronOre = 5002, StarStone = 5005, GodShard = 5006, RecastScroll = 5007;
        const int RefineOre = 10, StarStones = 5, StarGold = 100;
        /// <summary>An affix replacement (equipment.lua's enchantitem1, eq_charge.lua with the default settings): a recast scroll and 20 bound gold; the new affix is the other of EquipAffixes.lua's two.</summary>
        const int RecastGold = 20;
        const ushort VigourAffix = 101, MightAffix = 102;

        public partial class PlayerState
        {
            /// <summary>Normal items and equipment by container type; money by WealthType (1 gold, 2 bound gold, 3 diamond, ...).</summary>
            public Dictionary<byte, List<NormalItemInfo>> items = new Dictionary<byte, List<NormalItemInfo>>();
            public Dictionary<byte, List<EquipItemInfo>> equips = new Dictionary<byte, List<EquipItemInfo>>();
            public Dictionary<byte, uint> money = new Dictionary<byte, uint>();
            public ulong nextUID = 1;
            /// <summary>Star level and progress of each equipment slot (up-star); refine levels are the player's m_refine_levels.</summary>
            public EquipUpStarInfo[] stars = new EquipUpStarInfo[8];
            /// <summary>God weapons' levels by weapon id (0: not yet activated).</summary>
            public Dictionary<byte, GodWeaponInfo> weapons = new Dictionary<byte, GodWeaponInfo>();
            /// <summary>Resource exchange offers (sourceshop.lua's rows: group 0 in the exchange list, group 3 the fixed equipment exchange), m_limit what is left; and the ids exchanged for ever.</summary>
            public List<ExchangeResource> exchanges = new List<ExchangeResource>();
            public List<ushort> exchanged = new List<ushort>();
            /// <summary>The affix a recast offered and not yet confirmed, by equipment uid.</summary>
            public Dictionary<ulong, GS2U_EquipRecastProp> recasts = new Dictionary<ulong, GS2U_EquipRecastProp>();

            public List<NormalItemInfo> Items(byte container)
            {
                List<NormalItemInfo> list;
                if (!items.TryGetValue(container, out list))
                {
                    list = items[container] = new List<NormalItemInfo>();
                }
                return list;
            }

            public List<EquipItemInfo> Equips(byte container)
            {
                List<EquipItemInfo> list;
                if (!equips.TryGetValue(container, out list))
                {
                    list = equips[container] = new List<EquipItemInfo>();
                }
                return list;
            }

            public uint Money(byte type)
            {
                uint value;
                money.TryGetValue(type, out value);
                return value;
            }

            /// <summary>The money as GS2U_PlayerBaseInfo and GS2U_MoneyChanges carry it.</summary>
            public List<MoneyInit> MoneyList()
            {
                List<MoneyInit> list = new List<MoneyInit>();
                foreach (KeyValuePair<byte, uint> m in money)
                {
                    MoneyInit init = new MoneyInit();
                    init.m_moneyType = m.Key;
                    init.m_value = m.Value;
                    list.Add(init);
                }
                return list;
            }
        }

        partial void RegisterItems()
        {
            m_newPlayer.Add(StartingGoods);
            m_enterWorld.Add(SendGoods);
            m_enterWorld.Add(SendAttributes);
            RegisterItemWire();

            Handle<U2GS_UseItem>(UseItem);
            Handle<MoveGoods>(Move);
            Handle<U2GS_EquipRefine>(Refine);
            Handle<U2GS_EquipUpStar>(UpStar);
            Handle<U2GS_LevelUpGodWeapon>(LevelUpWeapon);
            Handle<U2GS_RequestExchangeResource>((c, m) =>
            {
                GS2U_ResourceExchangeList list = new GS2U_ResourceExchangeList();
                list.m_resources = State(c).exchanges.FindAll(x => x.m_groupID == 0);
                c.Send(list);
                log(string.Format("items: role {0} exchange list, {1} offer(s)", c.player.m_roleID, list.m_resources.Count));
            });
            Handle<U2GS_RequestExchangeResourceForeverLimitID>((c, m) =>
            {
                GS2U_RequestExchangeResourceForeverLimitIDAck ack = new GS2U_RequestExchangeResourceForeverLimitIDAck();
                ack.m_iDList = State(c).exchanged;
                c.Send(ack);
                log(string.Format("items: role {0} fixed exchanges done: {1}", c.player.m_roleID, ack.m_iDList.Count));
            });
            Handle<U2GS_ResourceExchange>(Exchange);
            Handle<U2GS_EqupmentCombin>(Make);
            Handle<U2GS_EquipRecast>(Recast);
            Handle<U2GS_EquipResolve>(Resolve);
        }

        /// <summary>A new player: potions, ore, star stones, two god shards, a recast scroll and a potion above level 1 in the bag, three pieces of equipment, some money.</summary>
        void StartingGoods(PlayerState s)
        {
            AddGoods(s, Bag, 5001, 5);
            AddGoods(s, Bag, IronOre, 40);
            AddGoods(s, Bag, 5004, 2);
            AddGoods(s, Bag, StarStone, StarStones);
            AddGoods(s, Bag, GodShard, 2);
            s.exchanges.Add(Offer(1, 0, StarStone, IronOre, 5, 5));
            s.exchanges.Add(Offer(2, 3, 30003, StarStone, 1, 1));
            AddGoods(s, EquipBag, 30001, 1);
            EquipItemInfo vest = (EquipItemInfo)AddGoods(s, EquipBag, 30002, 1);
            // Its replaceable affix (PropType.SpecAttr): max HP.
            vest.m_equipProps.Add(new EquipPropInfo { m_propType = 2, m_propKey = 1, m_propAffix = VigourAffix, m_propValue = 12 });
            AddGoods(s, Bag, RecastScroll, 1);
            AddGoods(s, EquipBag, 30005, 1);
            s.money[1] = 5000;
            s.money[2] = 1000;
            s.money[3] = 100;
        }

        /// <summary>Slots of every container, then each container's goods.</summary>
        void SendGoods(Connection c)
        {
            PlayerState s = State(c);
            GS2U_InitSlot slots = new GS2U_InitSlot();
            slots.m_slots = new List<BagSlot>();
            for (byte type = 1; type < 10; ++type)
            {
                BagSlot slot = new BagSlot();
                slot.m_max = type == Dress ? (byte)8 : (byte)30;
                slot.m_used = type == Dress ? (byte)8 : (byte)20;
                slots.m_slots.Add(slot);
            }
            c.Send(slots);
            foreach (byte type in new byte[] { Bag, Storage })
            {
                GS2U_InitItem items = new GS2U_InitItem();
                items.m_type = type;
                items.m_items = s.Items(type);
                c.Send(items);
            }
            foreach (byte type in new byte[] { EquipBag, EquipStorage, Dress })
            {
                GS2U_InitEquip equips = new GS2U_InitEquip();
                equips.m_type = type;
                equips.m_items = s.Equips(type);
                c.Send(equips);
            }
            GS2U_EquipRefineLevel refines = new GS2U_EquipRefineLevel();
            refines.m_equipRefines = c.player.m_refine_levels.ConvertAll(x => new EquipRefineLevel { m_type = x.m_type, m_level = x.m_level });
            c.Send(refines);
            GS2U_EquipUpStarInfoList stars = new GS2U_EquipUpStarInfoList();
            stars.m_equipUpStars = new List<EquipUpStarInfo>();
            for (byte pos = 0; pos < s.stars.Length; ++pos)
            {
                stars.m_equipUpStars.Add(Star(s, pos));
            }
            c.Send(stars);
            GS2U_InitGodWeapon weapons = new GS2U_InitGodWeapon();
            weapons.m_infos = new List<GodWeaponInfo>(s.weapons.Values);
            c.Send(weapons);
            log(string.Format("items: role {0} bag {1}, equipment bag {2}, worn {3}, money {4}", c.player.m_roleID,
                s.Items(Bag).Count, s.Equips(EquipBag).Count, s.Equips(Dress).Count, s.money.Count));
        }

        /// <summary>The player's battle attributes by AllBattleProp index (0 unused): max HP as GS2U_PlayerBaseInfo's, mana, attack and magic growing with the level.</summary>
        void SendAttributes(Connection c)
        {
            GS2U_AllBattleProp props = new GS2U_AllBattleProp();
            props.m_code = c.player.m_roleID;
            props.m_battlePropInfo = new List<float> { 0f, 100f, 50f, 10f + 2 * c.player.m_level, 8f + 2 * c.player.m_level };
            c.Send(props);
            log(string.Format("items: role {0} attributes: max HP {1}, mana {2}, attack {3}, magic {4}", c.player.m_roleID,
                props.m_battlePropInfo[1], props.m_battlePropInfo[2], props.m_battlePropInfo[3], props.m_battlePropInfo[4]));
        }

        /// <summary>Adds count of an item to a container of the kept state (a stack of the same id grows); returns the stack or piece.</summary>
        SerializeAble AddGoods(PlayerState s, byte container, uint id, int count)
        {
            if (id >= FirstEquipID)
            {
                EquipItemInfo e = new EquipItemInfo();
                e.m_itemID = id;
                e.m_itemUID = s.nextUID++;
                e.m_quality = (byte)Number("equipment", (int)id, "QualityType");
                e.m_equipProps = new List<EquipPropInfo>();
                s.Equips(container).Add(e);
                return e;
            }
            NormalItemInfo item = s.Items(container).Find(x => x.m_itemID == id);
            if (item == null)
            {
                item = new NormalItemInfo();
                item.m_itemID = id;
                item.m_itemUID = s.nextUID++;
                s.Items(container).Add(item);
            }
            item.m_itemSum = (ushort)(item.m_itemSum + count);
            return item;
        }

        /// <summary>Gives count of an item to the player's bag (equipment to its bag, count pieces) and tells the client.</summary>
        public void GiveGoods(Connection c, uint id, int count)
        {
            PlayerState s = State(c);
            if (id >= FirstEquipID)
            {
                GS2U_AddEquipItemToBag msg = new GS2U_AddEquipItemToBag();
                msg.m_type = EquipBag;
                msg.m_items = new List<EquipItemInfo>();
                for (int i = 0; i < count; ++i)
                {
                    msg.m_items.Add((EquipItemInfo)AddGoods(s, EquipBag, id, 1));
                }
                c.Send(msg);
            }
            else
            {
                GS2U_AddNormalItemToBag msg = new GS2U_AddNormalItemToBag();
                msg.m_type = Bag;
                msg.m_addNum = (uint)count;
                msg.m_items = new List<NormalItemInfo> { (NormalItemInfo)AddGoods(s, Bag, id, count) };
                c.Send(msg);
            }
            log(string.Format("items: role {0} gets {1} x{2}", c.player.m_roleID, id, count));
        }

        /// <summary>The bag's stack of an item if it holds at least count of it; null if not.</summary>
        static NormalItemInfo BagStack(PlayerState s, uint id, long count)
        {
            NormalItemInfo item = s.Items(Bag).Find(x => x.m_itemID == id);
            return item != null && item.m_itemSum >= count ? item : null;
        }

        /// <summary>Takes count of an item from the player's bag if it holds that many, and tells the client; false if not.</summary>
        public bool TakeGoods(Connection c, uint id, int count)
        {
            NormalItemInfo item = BagStack(State(c), id, count);
            if (item == null)
            {
                return false;
            }
            SetCount(c, Bag, item, item.m_itemSum - count);
            return true;
        }

        /// <summary>Sets a stack's count: the client gets the update, or the delete at 0.</summary>
        void SetCount(Connection c, byte container, NormalItemInfo item, int count)
        {
            item.m_itemSum = (ushort)count;
            if (count > 0)
            {
                GS2U_UpdateNormalItem update = new GS2U_UpdateNormalItem();
                update.m_type = container;
                update.m_items = new List<NormalItemInfo> { item };
                c.Send(update);
                return;
            }
            State(c).Items(container).Remove(item);
            SendDelete(c, container, item.m_itemUID);
        }

        void SendDelete(Connection c, byte container, ulong uid)
        {
            GS2U_DeleteGoods delete = new GS2U_DeleteGoods();
            delete.m_type = container;
            delete.m_goodsUIDs = new List<ulong> { uid };
            c.Send(delete);
        }

        /// <summary>Adds delta to a money type if the result is not below 0, and tells the client; false if it would be.</summary>
        public bool ChangeMoney(Connection c, byte type, int delta)
        {
            PlayerState s = State(c);
            long value = (long)s.Money(type) + delta;
            if (value < 0)
            {
                return false;
            }
            s.money[type] = (uint)value;
            MoneyChanges change = new MoneyChanges();
            change.m_code = c.player.m_roleID;
            change.m_moneys = s.MoneyList();
            GS2U_MoneyChanges msg = new GS2U_MoneyChanges();
            msg.m_changes = new List<MoneyChanges> { change };
            c.Send(msg);
            log(string.Format("items: role {0} money type {1} {2:+0;-0} -> {3}", c.player.m_roleID, type, delta, value));
            return true;
        }

        /// <summary>Using an item: the stack goes down by the number used (at least one).</summary>
        void UseItem(Connection c, U2GS_UseItem m)
        {
            NormalItemInfo item = State(c).Items(Bag).Find(x => x.m_itemUID == m.m_itemUID);
            int num = Math.Max((int)m.m_useNum, 1);
            GS2U_UseItemResult result = new GS2U_UseItemResult();
            if (item == null || item.m_itemSum < num)
            {
                log(string.Format("items: role {0} uses {1} x{2}, not in the bag", c.player.m_roleID, m.m_itemUID, num));
                result.m_result = -1;
                c.Send(result);
                return;
            }
            SetCount(c, Bag, item, item.m_itemSum - num);
            result.m_itemID = (ushort)item.m_itemID;
            result.m_itemNum = (ushort)num;
            c.Send(result);
            log(string.Format("items: role {0} uses {1} x{2}, {3} left", c.player.m_roleID, item.m_itemID, num, item.m_itemSum));
        }

        /// <summary>
        /// Moving goods between containers (the client applies the echoed move): into storage and
        /// back, wearing (equipment bag to worn; the client swaps out the piece in the same slot) and
        /// taking off.
        /// </summary>
        void Move(Connection c, MoveGoods m)
        {
            PlayerState s = State(c);
            NormalItemInfo item = s.Items(m.m_source).Find(x => x.m_itemUID == m.m_itemUID);
            EquipItemInfo equip = s.Equips(m.m_source).Find(x => x.m_itemUID == m.m_itemUID);
            if ((item == null && equip == null) || m.m_target == m.m_source || m.m_target >= 10)
            {
                log(string.Format("items: role {0} moves {1} from {2} to {3}, refused", c.player.m_roleID, m.m_itemUID, m.m_source, m.m_target));
                return;
            }
            if (item != null)
            {
                s.Items(m.m_source).Remove(item);
                s.Items(m.m_target).Add(item);
            }
            else
            {
                s.Equips(m.m_source).Remove(equip);
                s.Equips(m.m_target).Add(equip);
                equip.m_isBind = equip.m_isBind || m.m_target == Dress;
                // What the player shows at the next world entry: the pieces worn.
                c.player.m_visible_equips.Clear();
                foreach (EquipItemInfo worn in s.Equips(Dress))
                {
                    visibleEquip v = new visibleEquip();
                    v.m_equipID = worn.m_itemID;
                    v.m_quality = worn.m_quality;
                    c.player.m_visible_equips.Add(v);
                }
            }
            c.Send(m);
            log(string.Format("items: role {0} moves {1} ({2}) from {3} to {4}", c.player.m_roleID, m.m_itemUID,
                item != null ? item.m_itemID : equip.m_itemID, m.m_source, m.m_target));
        }

        /// <summary>Refining a slot: one level up for its ore.</summary>
        void Refine(Connection c, U2GS_EquipRefine m)
        {
            refineLevel level = c.player.m_refine_levels.Find(x => x.m_type == m.m_type);
            if (!TakeGoods(c, IronOre, RefineOre))
            {
                log(string.Format("items: role {0} refines slot {1}, not enough ore", c.player.m_roleID, m.m_type));
                return;
            }
            if (level == null)
            {
                level = new refineLevel();
                level.m_type = m.m_type;
                c.player.m_refine_levels.Add(level);
            }
            ++level.m_level;
            GS2U_EquipRefineResult result = new GS2U_EquipRefineResult();
            result.m_code = c.player.m_roleID;
            result.m_type = level.m_type;
            result.m_level = level.m_level;
            c.Send(result);
            log(string.Format("items: role {0} refines slot {1} to level {2}", c.player.m_roleID, m.m_type, level.m_level));
        }

        static EquipUpStarInfo Star(PlayerState s, byte pos)
        {
            if (s.stars[pos] == null)
            {
                s.stars[pos] = new EquipUpStarInfo { m_pos = pos };
            }
            return s.stars[pos];
        }

        /// <summary>Up-star of a slot: one star level for its stones and bound gold (result 3), or result 1 when they are short.</summary>
        void UpStar(Connection c, U2GS_EquipUpStar m)
        {
            PlayerState s = State(c);
            EquipUpStarInfo star = Star(s, (byte)(m.m_pos % s.stars.Length));
            int stones = star.m_level * StarStones;
            int gold = star.m_level * StarGold;
            GS2U_EquipUpStarRes result = new GS2U_EquipUpStarRes();
            result.m_type = m.m_type;
            result.m_equipUpStarInfo = star;
            result.m_res = 1;
            if ((stones == 0 || BagStack(s, StarStone, stones) != null) && s.Money(2) >= gold)
            {
                if (stones > 0)
                {
                    TakeGoods(c, StarStone, stones);
                    ChangeMoney(c, 2, -gold);
                }
                ++star.m_level;
                result.m_res = 3;
                result.m_itemID = (ushort)StarStone;
                result.m_itemNum = (ushort)stones;
                result.m_coin = (uint)gold;
            }
            c.Send(result);
            log(string.Format("items: role {0} up-star slot {1}: {2}, star level {3}", c.player.m_roleID, star.m_pos,
                result.m_res == 3 ? "done" : "not enough stones or gold", star.m_level));
        }

        /// <summary>Activating or raising a god weapon: one level for a god shard.</summary>
        void LevelUpWeapon(Connection c, U2GS_LevelUpGodWeapon m)
        {
            PlayerState s = State(c);
            if (!TakeGoods(c, GodShard, 1))
            {
                log(string.Format("items: role {0} raises god weapon {1}, no god shard", c.player.m_roleID, m.m_weaponID));
                return;
            }
            GodWeaponInfo weapon;
            if (!s.weapons.TryGetValue(m.m_weaponID, out weapon))
            {
                weapon = s.weapons[m.m_weaponID] = new GodWeaponInfo { m_weaponID = m.m_weaponID };
            }
            ++weapon.m_weaponLevel;
            GS2U_LevelUpGodWeaponResult result = new GS2U_LevelUpGodWeaponResult();
            result.m_weaponID = weapon.m_weaponID;
            result.m_weaponLevel = weapon.m_weaponLevel;
            c.Send(result);
            log(string.Format("items: role {0} god weapon {1} to level {2}", c.player.m_roleID, m.m_weaponID, weapon.m_weaponLevel));
        }

        /// <summary>Recipes of resource make, as ItemTinker.lua: a small potion from 5 iron ore.</summary>
        static readonly List<ExchangeResource> s_recipes = new List<ExchangeResource> { Offer(1, 0, 5001, IronOre, 5, 0) };

        static ExchangeResource Offer(uint id, byte group, uint item, uint pay, ushort count, ushort limit)
        {
            PayItemOfExchange p = new PayItemOfExchange { m_item = (int)pay, m_number = count };
            return new ExchangeResource { m_id = id, m_groupID = group, m_itemID = item, m_payItem = new List<PayItemOfExchange> { p }, m_playerLevel = 1, m_limit = limit };
        }

        /// <summary>Takes an offer's or recipe's pay times count (items; money where the id is 0 or below, as -WealthType) if the player has it all.</summary>
        bool Pay(Connection c, ExchangeResource offer, int count)
        {
            PlayerState s = State(c);
            foreach (PayItemOfExchange p in offer.m_payItem)
            {
                long need = (long)p.m_number * count;
                if (p.m_item > 0 ? BagStack(s, (uint)p.m_item, need) == null : s.Money((byte)-p.m_item) < need)
                {
                    return false;
                }
            }
            foreach (PayItemOfExchange p in offer.m_payItem)
            {
                if (p.m_item > 0)
                {
                    TakeGoods(c, (uint)p.m_item, p.m_number * count);
                }
                else
                {
                    ChangeMoney(c, (byte)-p.m_item, -p.m_number * count);
                }
            }
            return true;
        }

        /// <summary>Making a thing from resources (ItemTinker.lua's recipes): the recipe's pay taken, one made.</summary>
        void Make(Connection c, U2GS_EqupmentCombin m)
        {
            ExchangeResource recipe = s_recipes.Find(x => x.m_id == m.m_combinID);
            GS2U_EqupmentCombinAck ack = new GS2U_EqupmentCombinAck();
            ack.m_combinID = m.m_combinID;
            ack.m_success = recipe != null && Pay(c, recipe, 1);
            if (ack.m_success)
            {
                GiveGoods(c, recipe.m_itemID, 1);
            }
            c.Send(ack);
            log(string.Format("items: role {0} makes recipe {1}: {2}", c.player.m_roleID, m.m_combinID, ack.m_success ? "made" : "not enough"));
        }

        /// <summary>
        /// An exchange: the offer's pay (items; money where the id is 0 or below, as -WealthType)
        /// times the count is taken, the item given, the offer's limit goes down; the answer carries
        /// what is left.
        /// </summary>
        void Exchange(Connection c, U2GS_ResourceExchange m)
        {
            PlayerState s = State(c);
            ExchangeResource offer = s.exchanges.Find(x => x.m_id == m.m_id);
            GS2U_ExchangeResult result = new GS2U_ExchangeResult();
            result.m_id = m.m_id;
            if (offer == null || m.m_itemCount == 0 || m.m_itemCount > offer.m_limit || !Pay(c, offer, m.m_itemCount))
            {
                result.m_itemCount = offer != null ? offer.m_limit : (ushort)0;
                c.Send(result);
                log(string.Format("items: role {0} exchange {1} x{2}, refused", c.player.m_roleID, m.m_id, m.m_itemCount));
                return;
            }
            GiveGoods(c, offer.m_itemID, m.m_itemCount);
            offer.m_limit -= m.m_itemCount;
            for (int i = 0; i < m.m_itemCount; ++i)
            {
                s.exchanged.Add((ushort)offer.m_id);
            }
            result.m_itemCount = offer.m_limit;
            c.Send(result);
            log(string.Format("items: role {0} exchange {1} x{2} -> item {3}, {4} left", c.player.m_roleID, m.m_id, m.m_itemCount, offer.m_itemID, offer.m_limit));
        }

        /// <summary>
        /// Replacing an affix (EquipRecastType): 1 offers the other affix for its scroll and gold;
        /// 2 puts the offered affix in place of the old one and sends the piece again.
        /// </summary>
        void Recast(Connection c, U2GS_EquipRecast m)
        {
            PlayerState s = State(c);
            byte container = EquipBag;
            EquipItemInfo equip = s.Equips(EquipBag).Find(x => x.m_itemUID == m.m_equipUID);
            if (equip == null)
            {
                container = Dress;
                equip = s.Equips(Dress).Find(x => x.m_itemUID == m.m_equipUID);
            }
            GS2U_EquipRecastProp offer;
            if (equip == null)
            {
                log(string.Format("items: role {0} recast of {1}, not theirs", c.player.m_roleID, m.m_equipUID));
            }
            else if (m.m_type == 1)
            {
                NormalItemInfo scroll = s.Items(Bag).Find(x => x.m_itemID == RecastScroll);
                if (scroll == null || s.Money(2) < RecastGold)
                {
                    log(string.Format("items: role {0} recast of {1}, no scroll or gold", c.player.m_roleID, equip.m_itemID));
                    return;
                }
                TakeGoods(c, RecastScroll, 1);
                ChangeMoney(c, 2, -RecastGold);
                offer = new GS2U_EquipRecastProp();
                offer.m_equipUID = equip.m_itemUID;
                offer.m_beforeAffiexID = m.m_affiexID;
                offer.m_affiexID = m.m_affiexID == VigourAffix ? MightAffix : VigourAffix;
                offer.m_propValue = offer.m_affiexID == VigourAffix ? 20 : 10;
                offer.m_recastCount = ++equip.m_recastNum;
                s.recasts[equip.m_itemUID] = offer;
                c.Send(offer);
                log(string.Format("items: role {0} recast of {1} offers affix {2} for {3}", c.player.m_roleID, equip.m_itemID, offer.m_affiexID, m.m_affiexID));
            }
            else if (s.recasts.TryGetValue(equip.m_itemUID, out offer))
            {
                s.recasts.Remove(equip.m_itemUID);
                EquipPropInfo prop = equip.m_equipProps.Find(x => x.m_propAffix == offer.m_beforeAffiexID);
                if (prop != null)
                {
                    prop.m_propAffix = offer.m_affiexID;
                    prop.m_propKey = (byte)(offer.m_affiexID == VigourAffix ? 1 : 3);
                    prop.m_propValue = offer.m_propValue;
                }
                GS2U_UpdateEquipItem update = new GS2U_UpdateEquipItem();
                update.m_type = container;
                update.m_items = new List<EquipItemInfo> { equip };
                c.Send(update);
                log(string.Format("items: role {0} recast of {1} takes affix {2}", c.player.m_roleID, equip.m_itemID, offer.m_affiexID));
            }
        }

        /// <summary>
        /// Breaking equipment down: the named pieces of the equipment bag cost gold as the panel
        /// prices them (PriceMath.CalculateResolvePrice, summed, then cut to a whole number), or
        /// are refused with BagEquipResolvefailed when the player has less; each leaves the bag
        /// and gives the essence of eq_charge.lua's row for its item level (source1 purple,
        /// source2 golden).
        /// </summary>
        void Resolve(Connection c, U2GS_EquipResolve m)
        {
            PlayerState s = State(c);
            List<EquipItemInfo> pieces = s.Equips(EquipBag).FindAll(x => m.m_equipUIDs.Contains(x.m_itemUID));
            float price = 0f;
            foreach (EquipItemInfo equip in pieces)
            {
                price += ResolvePrice(equip);
            }
            if (!ChangeMoney(c, (byte)WealthType.Gold, -(int)price))
            {
                SendError(c, GameLogic.ErrorCode.BagEquipResolvefailed);
                log(string.Format("items: role {0} resolves {1} piece(s) for {2} gold, refused: has {3}", c.player.m_roleID,
                    pieces.Count, (int)price, s.Money((byte)WealthType.Gold)));
                return;
            }
            GS2U_GetEssenceNum essence = new GS2U_GetEssenceNum();
            foreach (EquipItemInfo equip in pieces)
            {
                s.Equips(EquipBag).Remove(equip);
                SendDelete(c, EquipBag, equip.m_itemUID);
                int level = Number("equipment", (int)equip.m_itemID, "ItemLevel");
                essence.m_purpleEssence += (uint)Number("eq_charge", level, "source1");
                essence.m_goldenEssence += (uint)Number("eq_charge", level, "source2");
            }
            ChangeMoney(c, (byte)WealthType.PurpleEssence, (int)essence.m_purpleEssence);
            ChangeMoney(c, (byte)WealthType.GoldenEssence, (int)essence.m_goldenEssence);
            c.Send(essence);
            log(string.Format("items: role {0} resolves {1} piece(s) for {2} gold -> purple essence {3}, golden essence {4}", c.player.m_roleID,
                pieces.Count, (int)price, essence.m_purpleEssence, essence.m_goldenEssence));
        }

        /// <summary>
        /// A piece's resolve price as the panel computes it: eq_charge.lua's eq_charge for its item
        /// level x the part and quality charges x global_out x destroyoff (globalsetup.lua's rows,
        /// else the client's defaults: part 1.5, quality 1, 0.95, 0.4).
        /// </summary>
        static float ResolvePrice(EquipItemInfo equip)
        {
            string[] qualities = { "charge_white", "charge_green", "charge_blue", "charge_purple", "charge_orange", "charge_red" };
            int id = (int)equip.m_itemID;
            float part = Setting("part" + Number("equipment", id, "Type"), 1.5f);
            float quality = equip.m_quality < qualities.Length ? Setting(qualities[equip.m_quality], 1f) : 1f;
            return Number("eq_charge", Number("equipment", id, "ItemLevel"), "eq_charge") * part * quality * Setting("global_out", 0.95f) * Setting("destroyoff", 0.4f);
        }

        /// <summary>A globalsetup.lua setting's first value, or the default given where there is none (as the client's GoodsValue.GetValue).</summary>
        static float Setting(string name, float value)
        {
            object setting = TableValue("globalsetup", name, "setpara", 1);
            return setting is double ? (float)(double)setting : value;
        }

        void RegisterItemWire()
        {
            Wire.Reader(MessageType.MSG_U2GS_UseItem, r =>
            {
                U2GS_UseItem m = new U2GS_UseItem();
                m.m_itemUID = MessageSerializer.Read_UInt64(r);
                m.m_useNum = MessageSerializer.Read_UInt16(r);
                return m;
            });
            Wire.Reader(MessageType.MSG_MoveGoods, r => MoveGoods.Create(r));
            Wire.Reader(MessageType.MSG_U2GS_EquipRefine, r => new U2GS_EquipRefine { m_type = MessageSerializer.Read_Byte(r) });
            Wire.Reader(MessageType.MSG_U2GS_EquipUpStar, r => new U2GS_EquipUpStar { m_pos = MessageSerializer.Read_Byte(r), m_type = MessageSerializer.Read_Byte(r) });
            Wire.Writer<GS2U_EquipRefineLevel>((w, m) => Wire.WriteList(w, m.m_equipRefines));
            Wire.Writer<GS2U_EquipRefineResult>((w, m) =>
            {
                MessageSerializer.Write_UInt64(w, m.m_code);
                MessageSerializer.Write_Byte(w, m.m_type);
                MessageSerializer.Write_Byte(w, m.m_level);
            });
            Wire.Writer<GS2U_EquipUpStarInfoList>((w, m) => Wire.WriteList(w, m.m_equipUpStars));
            Wire.Writer<GS2U_EquipUpStarRes>((w, m) =>
            {
                m.m_equipUpStarInfo.Serialize(w);
                MessageSerializer.Write_Byte(w, m.m_type);
                MessageSerializer.Write_UInt16(w, m.m_index);
                MessageSerializer.Write_UInt16(w, m.m_itemID);
                MessageSerializer.Write_UInt16(w, m.m_itemNum);
                MessageSerializer.Write_UInt32(w, m.m_coin);
                MessageSerializer.Write_Byte(w, m.m_res);
            });
            Wire.Reader(MessageType.MSG_U2GS_LevelUpGodWeapon, r => new U2GS_LevelUpGodWeapon { m_weaponID = MessageSerializer.Read_Byte(r) });
            Wire.Writer<GS2U_InitGodWeapon>((w, m) => Wire.WriteList(w, m.m_infos));
            Wire.Writer<GS2U_LevelUpGodWeaponResult>((w, m) =>
            {
                MessageSerializer.Write_Byte(w, m.m_weaponID);
                MessageSerializer.Write_UInt16(w, m.m_weaponLevel);
            });
            Wire.Reader(MessageType.MSG_U2GS_RequestExchangeResource, r => new U2GS_RequestExchangeResource());
            Wire.Reader(MessageType.MSG_U2GS_RequestExchangeResourceForeverLimitID, r => new U2GS_RequestExchangeResourceForeverLimitID());
            Wire.Reader(MessageType.MSG_U2GS_ResourceExchange, r => new U2GS_ResourceExchange { m_id = MessageSerializer.Read_UInt32(r), m_itemCount = MessageSerializer.Read_UInt16(r) });
            Wire.Reader(MessageType.MSG_U2GS_EqupmentCombin, r => new U2GS_EqupmentCombin { m_combinID = MessageSerializer.Read_UInt32(r), m_equpmentUIDList = MessageSerializer.ReadList_UInt64(r) });
            Wire.Writer<GS2U_EqupmentCombinAck>((w, m) =>
            {
                MessageSerializer.Write_UInt32(w, m.m_combinID);
                MessageSerializer.Write_Boolean(w, m.m_success);
            });
            Wire.Writer<GS2U_ResourceExchangeList>((w, m) => Wire.WriteList(w, m.m_resources));
            Wire.Writer<GS2U_RequestExchangeResourceForeverLimitIDAck>((w, m) => MessageSerializer.WriteList_UInt16(w, m.m_iDList));
            Wire.Writer<GS2U_ExchangeResult>((w, m) =>
            {
                MessageSerializer.Write_UInt32(w, m.m_id);
                MessageSerializer.Write_UInt16(w, m.m_itemCount);
            });
            Wire.Writer<GS2U_AllBattleProp>((w, m) =>
            {
                MessageSerializer.Write_UInt64(w, m.m_code);
                MessageSerializer.WriteList_Single(w, m.m_battlePropInfo);
            });
            Wire.Reader(MessageType.MSG_U2GS_EquipRecast, r => new U2GS_EquipRecast
            {
                m_type = MessageSerializer.Read_Byte(r),
                m_affiexID = MessageSerializer.Read_UInt16(r),
                m_equipUID = MessageSerializer.Read_UInt64(r),
            });
            Wire.Writer<GS2U_EquipRecastProp>((w, m) =>
            {
                MessageSerializer.Write_UInt16(w, m.m_affiexID);
                MessageSerializer.Write_UInt16(w, m.m_beforeAffiexID);
                MessageSerializer.Write_UInt16(w, m.m_recastCount);
                MessageSerializer.Write_Single(w, m.m_propValue);
                MessageSerializer.Write_UInt64(w, m.m_equipUID);
            });
            Wire.Reader(MessageType.MSG_U2GS_EquipResolve, r => new U2GS_EquipResolve { m_equipUIDs = MessageSerializer.ReadList_UInt64(r) });
            Wire.Writer<GS2U_GetEssenceNum>((w, m) =>
            {
                MessageSerializer.Write_UInt32(w, m.m_purpleEssence);
                MessageSerializer.Write_UInt32(w, m.m_goldenEssence);
            });
            Wire.Writer<GS2U_InitSlot>((w, m) => Wire.WriteList(w, m.m_slots));
            Wire.Writer<GS2U_InitItem>((w, m) => { MessageSerializer.Write_Byte(w, m.m_type); Wire.WriteList(w, m.m_items); });
            Wire.Writer<GS2U_InitEquip>((w, m) => { MessageSerializer.Write_Byte(w, m.m_type); Wire.WriteList(w, m.m_items); });
            Wire.Writer<GS2U_AddNormalItemToBag>((w, m) =>
            {
                MessageSerializer.Write_Byte(w, m.m_type);
                MessageSerializer.Write_UInt64(w, m.m_code);
                MessageSerializer.Write_UInt32(w, m.m_addNum);
                Wire.WriteList(w, m.m_items);
            });
            Wire.Writer<GS2U_AddEquipItemToBag>((w, m) =>
            {
                MessageSerializer.Write_Byte(w, m.m_type);
                MessageSerializer.Write_UInt64(w, m.m_code);
                Wire.WriteList(w, m.m_items);
            });
            Wire.Writer<GS2U_UpdateNormalItem>((w, m) => { MessageSerializer.Write_Byte(w, m.m_type); Wire.WriteList(w, m.m_items); });
            Wire.Writer<GS2U_UpdateEquipItem>((w, m) =>
            {
                MessageSerializer.Write_Byte(w, m.m_type);
                MessageSerializer.Write_Byte(w, m.m_operate);
                Wire.WriteList(w, m.m_items);
            });
            Wire.Writer<GS2U_DeleteGoods>((w, m) => { MessageSerializer.Write_Byte(w, m.m_type); MessageSerializer.WriteList_UInt64(w, m.m_goodsUIDs); });
            Wire.Writer<GS2U_MoneyChanges>((w, m) => Wire.WriteList(w, m.m_changes));
            Wire.Writer<GS2U_UseItemResult>((w, m) =>
            {
                MessageSerializer.Write_UInt16(w, m.m_itemID);
                MessageSerializer.Write_UInt16(w, m.m_itemNum);
                MessageSerializer.Write_Int32(w, m.m_result);
            });
        }
    }
}
