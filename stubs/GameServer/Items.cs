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

        public partial class PlayerState
        {
            /// <summary>Normal items and equipment by container type; money by WealthType (1 gold, 2 bound gold, 3 diamond, ...).</summary>
            public Dictionary<byte, List<NormalItemInfo>> items = new Dictionary<byte, List<NormalItemInfo>>();
            public Dictionary<byte, List<EquipItemInfo>> equips = new Dictionary<byte, List<EquipItemInfo>>();
            public Dictionary<byte, uint> money = new Dictionary<byte, uint>();
            public ulong nextUID = 1;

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
            RegisterItemWire();

            Handle<U2GS_UseItem>(UseItem);
            Handle<MoveGoods>(Move);
        }

        /// <summary>A new player: potions, ore and a potion above level 1 in the bag, three pieces of equipment, some money.</summary>
        void StartingGoods(PlayerState s)
        {
            AddGoods(s, Bag, 5001, 5);
            AddGoods(s, Bag, 5002, 20);
            AddGoods(s, Bag, 5004, 2);
            AddGoods(s, EquipBag, 30001, 1);
            AddGoods(s, EquipBag, 30002, 1);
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
                slot.m_max = type == Dress ? (byte)8 : (byte)100;
                slot.m_used = type == Dress ? (byte)8 : (byte)40;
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
            log(string.Format("items: role {0} bag {1}, equipment bag {2}, worn {3}, money {4}", c.player.m_roleID,
                s.Items(Bag).Count, s.Equips(EquipBag).Count, s.Equips(Dress).Count, s.money.Count));
        }

        /// <summary>Adds count of an item to a container of the kept state (a stack of the same id grows); returns the stack or piece.</summary>
        SerializeAble AddGoods(PlayerState s, byte container, uint id, int count)
        {
            if (id >= FirstEquipID)
            {
                EquipItemInfo e = new EquipItemInfo();
                e.m_itemID = id;
                e.m_itemUID = s.nextUID++;
                e.m_quality = 1;
                e.m_equipProps = new List<EquipPropInfo>();
                s.Equips(container == Bag ? EquipBag : container).Add(e);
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

        /// <summary>Gives count of an item to the player's bag (equipment to its bag, one piece) and tells the client.</summary>
        public void GiveGoods(Connection c, uint id, int count)
        {
            SerializeAble added = AddGoods(State(c), Bag, id, count);
            EquipItemInfo e = added as EquipItemInfo;
            if (e != null)
            {
                GS2U_AddEquipItemToBag msg = new GS2U_AddEquipItemToBag();
                msg.m_type = EquipBag;
                msg.m_items = new List<EquipItemInfo> { e };
                c.Send(msg);
            }
            else
            {
                GS2U_AddNormalItemToBag msg = new GS2U_AddNormalItemToBag();
                msg.m_type = Bag;
                msg.m_addNum = (uint)count;
                msg.m_items = new List<NormalItemInfo> { (NormalItemInfo)added };
                c.Send(msg);
            }
            log(string.Format("items: role {0} gets {1} x{2}", c.player.m_roleID, id, count));
        }

        /// <summary>Takes count of an item from the player's bag if it holds that many, and tells the client; false if not.</summary>
        public bool TakeGoods(Connection c, uint id, int count)
        {
            PlayerState s = State(c);
            NormalItemInfo item = s.Items(Bag).Find(x => x.m_itemID == id);
            if (item == null || item.m_itemSum < count)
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

        void RegisterItemWire()
        {
            Wire.Reader(MessageType.MSG_U2GS_UseItem, r =>
            {
                U2GS_UseItem m = new U2GS_UseItem();
                m.m_itemUID = MessageSerializer.Read_UInt64(r);
                m.m_useNum = MessageSerializer.Read_UInt16(r);
                return m;
            });
            Wire.Reader(MessageType.MSG_MoveGoods, r =>
            {
                MoveGoods m = new MoveGoods();
                m.Deserialize(r);
                return m;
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
