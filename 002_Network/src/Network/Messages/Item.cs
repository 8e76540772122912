/*
 * Defines the wire records and messages for the item mall, item use and cooldowns, and the
 * mysterious shop. The client-to-server U2GS classes here only override Serialize. The
 * server-to-client GS2U classes only override Deserialize and expose a static Create factory. The
 * SerializeAble records do both, so they can sit inside lists read and written by
 * MessageSerializer. Each method walks its fields through MessageSerializer helpers in one fixed
 * order, which is the wire layout. It returns how far the stream position moved, so each writer
 * must stay in step with the reader on the other side.
 */
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
    /// <summary>
    /// 商城购买道具
    /// </summary>
    public class LookInfoItemAtMall : SerializeAble
    {
        ///道具ID
        public ushort m_itemid;
        /// <summary>
        /// 所属分类(1~6)
        /// </summary>
        public byte m_sortid;
        /// <summary>
        /// 如果是货币价格，则该字段表示货币的类型ID;如果是道具价格，则该字段表示道具类型（1至4指的是膜法材料的类型，5行囊扩展道具,>5是物品）
        /// </summary>
        public byte m_type;
        /// <summary>
        /// 价格
        /// </summary>
        public uint m_value;
        /// <summary>
        /// 当前商城中该物品库存数量
        /// </summary>
        public ushort m_stockCount;
        /// <summary>
        /// 当前次数可用赠品个数
        /// </summary>
        public ushort m_stockGiftCount;
        /// <summary>
        /// 该物品的赠品信息
        /// </summary>
        public List<GiftItemInfo> m_gifts;
        /// <summary>
        /// 开始上架时间（秒数）
        /// </summary>
        public uint m_saleStartTime;
        /// <summary>
        /// 下架时间
        /// </summary>
        public uint m_saleEndTime;
        /// <summary>
        /// 是否限定（0 – 为非限定商品 1 – 为精装版限定 2 – 玩家等级限定 3 – VIP用户限定 4 – 交易币数额限定 5 – 钻石数额限定）
        /// </summary>
        public byte m_quotaNum;

        /// <summary>
        /// Leaves every field at its default, so m_gifts is null. The fields are filled either by
        /// Deserialize or by the caller before Serialize.
        /// </summary>
        public LookInfoItemAtMall()
        {
        }

        /// <summary>
        /// Writes all ten fields in declaration order, with the gift list between the stock counts
        /// and the sale times. Deserialize reads them back in the same sequence, so a new field
        /// must be added at the same position in both methods or every later value shifts.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            // The start position is captured first so the method reports only its own bytes, even
            // when the stream already holds earlier data. For example, a position of 40 before and
            // 62 after returns 22.
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_itemid);
            MessageSerializer.Write_Byte(writer, m_sortid);
            MessageSerializer.Write_Byte(writer, m_type);
            MessageSerializer.Write_UInt32(writer, m_value);
            MessageSerializer.Write_UInt16(writer, m_stockCount);
            MessageSerializer.Write_UInt16(writer, m_stockGiftCount);
            // How m_gifts is encoded, including a null or empty list, is decided by
            // WriteList_GiftItemInfo. m_saleStartTime is written right after whatever that helper
            // emits.
            MessageSerializer.WriteList_GiftItemInfo(writer, m_gifts);
            MessageSerializer.Write_UInt32(writer, m_saleStartTime);
            MessageSerializer.Write_UInt32(writer, m_saleEndTime);
            MessageSerializer.Write_Byte(writer, m_quotaNum);
            // The result is a difference of two positions cast to int, so it is independent of the
            // byte widths MessageSerializer chooses for each type.
            return (int)(writer.BaseStream.Position - oldPos);
        }

        /// <summary>
        /// Reads fields in exactly the order Serialize writes them. Swapping any two reads would
        /// assign bytes to the wrong fields, because values are taken purely by position.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_itemid = MessageSerializer.Read_UInt16(reader);
            m_sortid = MessageSerializer.Read_Byte(reader);
            m_type = MessageSerializer.Read_Byte(reader);
            m_value = MessageSerializer.Read_UInt32(reader);
            m_stockCount = MessageSerializer.Read_UInt16(reader);
            m_stockGiftCount = MessageSerializer.Read_UInt16(reader);
            // m_gifts is replaced by the list the serializer builds, so any list held before the
            // call is dropped rather than appended to.
            m_gifts = MessageSerializer.ReadList_GiftItemInfo(reader);
            m_saleStartTime = MessageSerializer.Read_UInt32(reader);
            m_saleEndTime = MessageSerializer.Read_UInt32(reader);
            m_quotaNum = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    //U2GS
    /// <summary>
    /// 请求商城中商品信息列表
    /// </summary>
    public class U2GS_LookInfoItemListAtMall : BaseMessage
    {
        /// <summary>
        /// The compile-time ID equals what GetId returns, so the message type can be known without
        /// an instance. Changing one without the other makes them disagree.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_LookInfoItemListAtMall;

        public U2GS_LookInfoItemListAtMall()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_LookInfoItemListAtMall;
        }

        /// <summary>
        /// Nothing is written between the two position reads, so this always returns 0. The request
        /// is distinguished only by its message type.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - oldPos);
        }
    }

    //GS2U
    /// <summary>
    /// 商城中商品信息列表
    /// </summary>
    public class GS2U_LookInfoItemListAtMall : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_LookInfoItemListAtMall;
        /// <summary>
        /// Null until Deserialize assigns the list read from the stream.
        /// </summary>
        public List<LookInfoItemAtMall> m_item_list;

        public GS2U_LookInfoItemListAtMall()
        {
        }

        /// <summary>
        /// Builds the message from a reader at the start of its body. It constructs an empty
        /// instance, fills it through Deserialize and returns it typed as BaseMessage. The byte
        /// count from Deserialize is discarded.
        /// </summary>
        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_LookInfoItemListAtMall msg = new GS2U_LookInfoItemListAtMall();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_LookInfoItemListAtMall;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            // The entire body is one list of mall entries. Nothing is read after it.
            this.m_item_list = MessageSerializer.ReadList_LookInfoItemAtMall(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    //U2GS
    /// <summary>
    /// 购买商品请求
    /// </summary>
    public class U2GS_BuyItemAtMallRequest : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_BuyItemAtMallRequest;
        /// <summary>
        /// 道具ID
        /// </summary>
        public ushort m_itemid;
        /// <summary>
        /// 购买数量
        /// </summary>
        public ushort m_number;

        public U2GS_BuyItemAtMallRequest() 
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_BuyItemAtMallRequest;
        }

        /// <summary>
        /// Writes the item ID and then the purchase count, both through Write_UInt16. Because
        /// m_number is a ushort, a count above 65535 cannot be represented.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_itemid);
            MessageSerializer.Write_UInt16(writer, m_number);
            return (int)(writer.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// 道具和CD
    /// </summary>
    public class UseItemCD : SerializeAble
    {
        /// <summary>
        /// 道具组ID
        /// </summary>
        public ushort m_itemGroupID;
        /// <summary>
        /// 道具剩余CD时间
        /// </summary>
        public uint m_remainCDTime;

        public UseItemCD()
        {
        }

        /// <summary>
        /// Writes the group ID before the remaining cooldown. Deserialize reads the pair in the
        /// same order, which is the element layout of GS2U_UseItem's list.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_itemGroupID);
            MessageSerializer.Write_UInt32(writer, m_remainCDTime);
            return (int)(writer.BaseStream.Position - oldPos);
        }

        /// <summary>
        /// Mirrors Serialize: group ID first, then the remaining CD time.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_itemGroupID = MessageSerializer.Read_UInt16(reader);
            m_remainCDTime = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// 单个道具使用消息包
    /// </summary>
    public class GS2U_SingleUseItem : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_SingleUseItem;

        /// <summary>
        /// 道具ID
        /// </summary>
        public ushort m_itemID;

        public GS2U_SingleUseItem()
        {
        }

        /// <summary>
        /// Same factory pattern as the other GS2U messages: construct, Deserialize from the current
        /// reader position, return.
        /// </summary>
        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_SingleUseItem msg = new GS2U_SingleUseItem();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_SingleUseItem;
        }

        /// <summary>
        /// The whole body is a single item ID read through Read_UInt16.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_itemID = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    //GS2U
    /// <summary>
    /// 发放道具 
    /// </summary>
    public class GS2U_UseItem : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_UseItem;
        /// <summary>
        /// 玩家使用道具信息
        /// </summary>
        public List<UseItemCD> m_vctUseItem;

       public GS2U_UseItem()
        {
        }

        /// <summary>
        /// Creates the message and fills m_vctUseItem from the reader.
        /// </summary>
        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_UseItem msg = new GS2U_UseItem();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_UseItem;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            // m_vctUseItem is replaced on every call with the list of group-and-cooldown records
            // read from the stream.
            this.m_vctUseItem = MessageSerializer.ReadList_UseItemCD(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// 使用道具结果
    /// </summary>
    public class GS2U_UseItemResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_UseItemResult;
        /// <summary>
        /// 道具ID
        /// </summary>
        public ushort m_itemID;
        /// <summary>
        /// 道具数量
        /// </summary>
        public ushort m_itemNum;
        /// <summary>
        /// 使用结果
        /// </summary>
        public int m_result;

        public GS2U_UseItemResult()
        {
        }

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_UseItemResult msg = new GS2U_UseItemResult();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_UseItemResult;
        }

        /// <summary>
        /// Reads item ID, then item count, then the result. m_result is read as a signed Int32,
        /// unlike the two unsigned 16-bit values before it.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_itemID = MessageSerializer.Read_UInt16(reader);
            m_itemNum = MessageSerializer.Read_UInt16(reader);
            m_result = MessageSerializer.Read_Int32(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// 使用道具信息提示
    /// </summary>
    public class UseItemGainGoodsTips : SerializeAble
    {
        /// <summary>
        /// 道具ID
        /// </summary>
        public ushort m_itemID;
        /// <summary>
        /// 道具数量
        /// </summary>
        public ushort m_itemNum;
        /// <summary>
        /// 道具品质
        /// </summary>
        public byte m_quality;
        /// <summary>
        /// 是否绑定
        /// </summary>
        public byte m_isBind;

        public UseItemGainGoodsTips()
        {
        }

        /// <summary>
        /// Writes two 16-bit values followed by two bytes. m_isBind travels through Write_Byte, not
        /// Write_Boolean as in MailItem, so both sides must treat it as a byte.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_itemID);
            MessageSerializer.Write_UInt16(writer, m_itemNum);
            MessageSerializer.Write_Byte(writer, m_quality);
            MessageSerializer.Write_Byte(writer, m_isBind);
            return (int)(writer.BaseStream.Position - oldPos);
        }

        /// <summary>
        /// Reads the same four fields in the order Serialize writes them.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_itemID = MessageSerializer.Read_UInt16(reader);
            m_itemNum = MessageSerializer.Read_UInt16(reader);
            m_quality = MessageSerializer.Read_Byte(reader);
            m_isBind = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    //GS2U
    /// <summary>
    /// 使用道具信息提示
    /// </summary>
    public class GS2U_UseItemGainGoodsTips : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_UseItemGainGoodsTips;
        /// <summary>
        /// 玩家使用道具信息
        /// </summary>
        public List<UseItemGainGoodsTips> m_listTips;

        public GS2U_UseItemGainGoodsTips()
        {
        }

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_UseItemGainGoodsTips msg = new GS2U_UseItemGainGoodsTips();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_UseItemGainGoodsTips;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            // The body is a single list of UseItemGainGoodsTips records. The list reference is
            // replaced, not merged.
            this.m_listTips = MessageSerializer.ReadList_UseItemGainGoodsTips(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }


    /// <summary>
    /// 使用加速道具在殚同处理結果
    /// </summary>
    public class GS2U_UseItemExpInDanResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_UseItemExpInDanResult;
        /// <summary>
        /// 增加经验的类型
        /// </summary>
        public uint m_expInDanType;
        /// <summary>
        /// 剩余时间
        /// </summary>
        public uint m_remainTime;

        public GS2U_UseItemExpInDanResult()
        {
        }

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_UseItemExpInDanResult msg = new GS2U_UseItemExpInDanResult();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_UseItemExpInDanResult;
        }

        /// <summary>
        /// Reads two unsigned 32-bit values: the experience type first, then the remaining time.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_expInDanType = MessageSerializer.Read_UInt32(reader);
            m_remainTime = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// 神秘商店请求
    /// </summary>
    public class U2GS_RequestMysteriousShop : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestMysteriousShop;

        public U2GS_RequestMysteriousShop()
        {

        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestMysteriousShop;
        }

        /// <summary>
        /// An empty payload, like U2GS_LookInfoItemListAtMall, so the returned length is always 0.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// 道具信息
    /// </summary>
    public class MysteriousShopItem : SerializeAble
    {
        /// <summary>
        /// 唯一标识
        /// </summary>
        public uint m_only_id;
        /// <summary>
        /// 道具ID
        /// </summary>
        public ushort m_itemid;
        /// <summary>
        /// 货币类型
        /// </summary>
        public byte m_money_type;
        /// <summary>
        /// 金额
        /// </summary>
        public uint m_money;
        /// <summary>
        /// 道具数量（-1代表 此物品已购买）
        /// </summary>
        public int m_number;

        public MysteriousShopItem()
        {
        }

        /// <summary>
        /// Writes the unique ID, item ID, currency type, amount and count in declaration order.
        /// m_number goes out through Write_Int32, so it can carry the -1 value noted on the field,
        /// while the money fields are unsigned.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_only_id);
            MessageSerializer.Write_UInt16(writer, m_itemid);
            MessageSerializer.Write_Byte(writer, m_money_type);
            MessageSerializer.Write_UInt32(writer, m_money);
            MessageSerializer.Write_Int32(writer, m_number);
            return (int)(writer.BaseStream.Position - oldPos);
        }

        /// <summary>
        /// Mirrors Serialize field for field, ending with the signed count.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_only_id = MessageSerializer.Read_UInt32(reader);
            m_itemid = MessageSerializer.Read_UInt16(reader);
            m_money_type = MessageSerializer.Read_Byte(reader);
            m_money = MessageSerializer.Read_UInt32(reader);
            m_number = MessageSerializer.Read_Int32(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// 神秘商店信息
    /// </summary>
    public class GS2U_MysteriousShop : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_MysteriousShop;
        /// <summary>
        /// 等级阶段
        /// </summary>
        public uint m_lvlPhase;
        /// <summary>
        /// 剩余时间,等于0 刷新 时间当前时间  
        /// </summary>
        public uint m_residueTime;
        /// <summary>
        /// 物品信息 
        /// </summary>
        public List<MysteriousShopItem> m_items;
        /// <summary>
        /// 刷新的数量
        /// </summary>
        public int m_freshMSShopDaimond;

        public GS2U_MysteriousShop()
        {
        }

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_MysteriousShop msg = new GS2U_MysteriousShop();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_MysteriousShop;
        }

        /// <summary>
        /// Reads level phase, remaining time, the item list and then the refresh count. The list
        /// sits between fixed fields, so m_freshMSShopDaimond is read only after the list helper
        /// has consumed every item.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_lvlPhase = MessageSerializer.Read_UInt32(reader);
            m_residueTime = MessageSerializer.Read_UInt32(reader);
            m_items = MessageSerializer.ReadList_MysteriousShopItem(reader);
            m_freshMSShopDaimond = MessageSerializer.Read_Int32(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// 刷新神秘商店
    /// </summary>
    public class U2GS_FreshMSShop : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_FreshMSShop;

        public U2GS_FreshMSShop()
        {

        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_FreshMSShop;
        }

        /// <summary>
        /// No fields are written, so the returned length is always 0.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// 购买神秘商店物品
    /// </summary>
    public class U2GS_BuyMysteriousShopItem : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_BuyMysteriousShopItem;
        /// <summary>
        /// 当前阶段
        /// </summary>
        public uint m_lvlPhase;

        public uint m_buynumber; //购买数量

        public uint m_only_id;
        /// <summary>
        /// 道具ID
        /// </summary>
        public ushort m_itemid;

        public U2GS_BuyMysteriousShopItem()
        {

        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_BuyMysteriousShopItem;
        }

        /// <summary>
        /// Writes phase, purchase count, unique ID and item ID in declaration order. The first
        /// three go through Write_UInt32 and the item ID through Write_UInt16, matching the types
        /// of MysteriousShopItem.m_only_id and m_itemid.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_lvlPhase);
            MessageSerializer.Write_UInt32(writer, m_buynumber);
            MessageSerializer.Write_UInt32(writer, m_only_id);
            MessageSerializer.Write_UInt16(writer, m_itemid);
            return (int)(writer.BaseStream.Position - oldPos);
        }
    }


    /// <summary>
    /// 便捷购买道具
    /// </summary>
    public class U2GS_ConvenientBuyItem : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ConvenientBuyItem;
        /// <summary>
        /// 道具ID
        /// </summary>
        public uint m_itemid;

        public uint m_buynumber; //购买的数量

        public U2GS_ConvenientBuyItem()
        {

        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ConvenientBuyItem;
        }

        /// <summary>
        /// Unlike U2GS_BuyItemAtMallRequest, which writes its item ID with Write_UInt16, this
        /// request writes both the item ID and the count with Write_UInt32. The two purchase paths
        /// therefore lay out their item IDs differently.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_itemid);
            MessageSerializer.Write_UInt32(writer, m_buynumber);
            return (int)(writer.BaseStream.Position - oldPos);
        }
    }
}
