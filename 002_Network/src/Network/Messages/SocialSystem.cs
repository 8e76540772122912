/*
 * Defines the wire records and messages for resource redemption, friendship-coin gifting and
 * claiming, the lucky draw, and mail. U2GS requests override only Serialize, and GS2U replies
 * override only Deserialize with a static Create factory. RefindResList implements both over the
 * same one-list layout. The SerializeAble records write and read themselves so they can appear in
 * lists or as nested values. Each method passes its fields through MessageSerializer in a fixed
 * order that forms the wire layout and returns how far the stream position moved. String fields
 * start as string.Empty, so a freshly constructed instance holds empty rather than null text.
 */
using System;
using System.Collections.Generic;
using System.IO;
namespace Network.Messages
{
    /// <summary>
    /// 可赎回道具信息
    /// </summary>
    public class RefindResInfo : SerializeAble
    {
        /// <summary>
        /// 道具ID
        /// </summary>
        public uint m_id;
        /// <summary>
        /// 道具剩余数量
        /// </summary>
        public int m_number;

        public RefindResInfo()
        {

        }

        /// <summary>
        /// Writes the unsigned ID, then the count through Write_Int32. Because m_number is signed,
        /// it can hold negative values that m_id cannot.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_id);
            MessageSerializer.Write_Int32(writer, m_number);
            return (int)(writer.BaseStream.Position - oldPos);
        }

        /// <summary>
        /// Reads the ID and the signed count in the same order Serialize writes them.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt32(reader);
            m_number = MessageSerializer.Read_Int32(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// 赎回道具列表
    /// </summary>
    public class RefindResList : BaseMessage
    {
        /// <summary>
        /// This message has neither a U2GS nor a GS2U prefix. The class overrides Serialize and
        /// Deserialize as well as offering Create, all over a single list.
        /// </summary>
        public const MessageType ID = MessageType.MSG_RefindResList;

        /// <summary>
        /// 物品信息
        /// </summary>
        public List<RefindResInfo> m_resList;

        public RefindResList()
        {
        }

        /// <summary>
        /// Constructs the list message and fills it from the reader through Deserialize.
        /// </summary>
        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            RefindResList msg = new RefindResList();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_RefindResList;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            // The body is only the list. How null or empty m_resList is written is decided by
            // WriteList_RefindResInfo.
            MessageSerializer.WriteList_RefindResInfo(writer, m_resList);
            return (int)(writer.BaseStream.Position - oldPos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            // m_resList is replaced by the list read from the stream, so any earlier contents are
            // dropped.
            m_resList = MessageSerializer.ReadList_RefindResInfo(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// 赎回单个请求
    /// </summary>
    public class U2GS_RefindResOne : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RefindResOne;

        /// <summary>
        /// 物品ID
        /// </summary>
        public uint m_id;
        /// <summary>
        /// 物品类型 0：物品 1：材料
        /// </summary>
        public byte m_type;

        public U2GS_RefindResOne()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RefindResOne;
        }

        /// <summary>
        /// Writes the 32-bit ID followed by the one-byte type. The two must be set together,
        /// because the same ID value is paired with whichever type byte follows it.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_id);
            MessageSerializer.Write_Byte(writer, m_type);
            return (int)(writer.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// 全部赎回请求
    /// </summary>
    public class U2GS_RefindResAll : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RefindResAll;

        /// <summary>
        /// 物品类型 0：物品 1：材料
        /// </summary>
        public byte m_type;

        public U2GS_RefindResAll()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RefindResAll;
        }

        /// <summary>
        /// Only the type byte is written, with no ID field as in U2GS_RefindResOne, so the returned
        /// length covers a single value.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_type);
            return (int)(writer.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// 获得友情币信息
    /// </summary>
    public class GainLuckyCoinInfo : SerializeAble
    {
        /// <summary>
        /// 可领友情币的时间
        /// </summary>
        public uint m_time;

        /// <summary>
        /// 赠送方
        /// </summary>
        public UInt64 m_friendID;

        public GainLuckyCoinInfo()
        {
        }

        /// <summary>
        /// Writes m_time through Write_UInt32 and m_friendID through Write_UInt64.
        /// GS2U_GainLuckyCoin's own m_time is a UInt64, so the two time fields have different
        /// widths on the wire.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_time);
            MessageSerializer.Write_UInt64(writer, m_friendID);
            return (int)(writer.BaseStream.Position - oldPos);
        }

        /// <summary>
        /// Reads the 32-bit time before the 64-bit friend ID, the same order Serialize uses.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_time = MessageSerializer.Read_UInt32(reader);
            m_friendID = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// 赠送友情币
    /// </summary>
    public class U2GS_GiveLuckyCoin : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_GiveLuckyCoin;

        /// <summary>
        /// 好友roleID
        /// </summary>
        public UInt64 m_friendID;

        public U2GS_GiveLuckyCoin()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_GiveLuckyCoin;
        }

        /// <summary>
        /// The only payload is the 64-bit friend role ID.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_friendID);
            return (int)(writer.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// 赠送友情币返回结果
    /// </summary>
    public class GS2U_GiveLuckyCoinResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_GiveLuckyCoinResult;

        /// <summary>
        /// 好友roleID
        /// </summary>
        public UInt64 m_friendID;
        /// <summary>
        /// 0、成功 1、好友id错误 2、服务器的到达次数已满 3、本次游戏会话已经赠送过该好友 4、好友今日已到达最大领取值 5、赠送方今日已到最大赠送值 6、赠送方正在领取任务
        /// </summary>
        public byte m_result;

        public GS2U_GiveLuckyCoinResult()
        {
        }

        /// <summary>
        /// Constructs the result message and fills it from the reader.
        /// </summary>
        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_GiveLuckyCoinResult msg = new GS2U_GiveLuckyCoinResult();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_GiveLuckyCoinResult;
        }

        /// <summary>
        /// Reads the friend ID first and the result byte after it. Reading the byte first would
        /// misalign both values.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_friendID = MessageSerializer.Read_UInt64(reader);
            m_result = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// 领取友情币结果
    /// </summary>
    public class GS2U_GainLuckyCoin : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_GainLuckyCoin;

        /// <summary>
        /// 友情币信息
        /// </summary>
        public GainLuckyCoinInfo m_gainLuckyCoinInfo;

        /// <summary>
        /// 可领取数量
        /// </summary>
        public int m_count;

        /// <summary>
        /// 0点时间
        /// </summary>
        public UInt64 m_time;

        public GS2U_GainLuckyCoin()
        {
        }

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_GainLuckyCoin msg = new GS2U_GainLuckyCoin();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_GainLuckyCoin;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            // Reads a single nested GainLuckyCoinInfo, not a list, through Read_GainLuckyCoinInfo.
            // The signed count and the 64-bit time follow, and those two are read only after the
            // nested record has been consumed.
            m_gainLuckyCoinInfo = MessageSerializer.Read_GainLuckyCoinInfo(reader);
            m_count = MessageSerializer.Read_Int32(reader);
            m_time = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// 领取完上线返回信息
    /// </summary>
    public class GS2U_InitGainLuckyCoinInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_InitGainLuckyCoinInfo;

        /// <summary>
        /// 友情币信息
        /// </summary>
        public List<GainLuckyCoinInfo> m_gainLuckyCoinInfoList;
        /// <summary>
        /// 可领数量
        /// </summary>
        public int m_count;

        /// <summary>
        /// 0点时间
        /// </summary>
        public UInt64 m_time;

        public GS2U_InitGainLuckyCoinInfo()
        {
        }

        /// <summary>
        /// Constructs the message and fills the list, count and time from the reader.
        /// </summary>
        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_InitGainLuckyCoinInfo msg = new GS2U_InitGainLuckyCoinInfo();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_InitGainLuckyCoinInfo;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            // Shares the trailing count and 64-bit time with GS2U_GainLuckyCoin. The leading value
            // here is a list of GainLuckyCoinInfo records instead of one record.
            m_gainLuckyCoinInfoList = MessageSerializer.ReadList_GainLuckyCoinInfo(reader);
            m_count = MessageSerializer.Read_Int32(reader);
            m_time = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// 幸运转盘抽取
    /// </summary>
    public class U2GS_LuckyDraw : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_LuckyDraw;

        public U2GS_LuckyDraw()
        {

        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_LuckyDraw;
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
    /// 幸运转盘返回 
    /// </summary>
    public class GS2U_LuckyDrawResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_LuckyDrawResult;
        /// <summary>
        /// 抽到的道具ID
        /// </summary>
        public int m_itemID;
        /// <summary>
        /// 可以抽取的次数
        /// </summary>
        public int m_count;
        /// <summary>
        /// 0点时间
        /// </summary>
        public UInt64 m_time;

        public GS2U_LuckyDrawResult()
        {

        }

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_LuckyDrawResult msg = new GS2U_LuckyDrawResult();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_LuckyDrawResult;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            // The drawn item ID is read as a signed Int32, unlike the unsigned 16-bit item IDs
            // used by the item messages. It is followed by the signed draw count and the 64-bit
            // time.
            m_itemID = MessageSerializer.Read_Int32(reader);
            m_count = MessageSerializer.Read_Int32(reader);
            m_time = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// 幸运抽取结束
    /// </summary>
    public class U2GS_LuckyDrawEnd : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_LuckyDrawEnd;

        public U2GS_LuckyDrawEnd()
        {

        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_LuckyDrawEnd;
        }

        /// <summary>
        /// An empty body, like U2GS_LuckyDraw. Only the message type distinguishes the two.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - oldPos);
        }
    }


    /// <summary>
    /// A request with no fields; unlike U2GS_GiveLuckyCoin, it names no friend ID.
    /// </summary>
    public class U2GS_OneKeyGiveLucky : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_OneKeyGiveLucky;

        public U2GS_OneKeyGiveLucky()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_OneKeyGiveLucky;
        }

        /// <summary>
        /// Nothing is written, so the returned length is always 0.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// 邮件信息
    /// </summary>
    public class MailInfo : SerializeAble
    {
        /// <summary>
        /// 邮件ID
        /// </summary>
        public ulong m_mailID;

        /// <summary>
        /// 邮件标题
        /// </summary>
        public string m_mailTitle = string.Empty;

        /// <summary>
        /// 阅读时间0标示邮件未阅读过，也就是问好显示红色
        /// </summary>
        public ulong m_mailReadTime;

        /// <summary>
        /// 邮件发送时间
        /// </summary>
        public ulong m_mailSendTime;

        /// <summary>
        /// 是否带有附件
        /// </summary>
        public bool m_ishaveAttach;

        /// <summary>
        /// 发件人
        /// </summary>
        public string m_senderName = string.Empty;

        public MailInfo()
        {
        }

        /// <summary>
        /// Writes six fields in declaration order: a 64-bit ID, the title string, two 64-bit times,
        /// the attachment Boolean and the sender string. String length encoding is left to
        /// Write_String, so Deserialize must call Read_String at exactly the same positions.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_mailID);
            MessageSerializer.Write_String(writer, m_mailTitle);
            MessageSerializer.Write_UInt64(writer, m_mailReadTime);
            MessageSerializer.Write_UInt64(writer, m_mailSendTime);
            MessageSerializer.Write_Boolean(writer, m_ishaveAttach);
            MessageSerializer.Write_String(writer, m_senderName);
            return (int)(writer.BaseStream.Position - oldPos);
        }

        /// <summary>
        /// Reads in the same sequence as Serialize. Both strings are replaced by what Read_String
        /// returns, so the initial string.Empty values survive only if the method is never called.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_mailID = MessageSerializer.Read_UInt64(reader);
            m_mailTitle = MessageSerializer.Read_String(reader);
            m_mailReadTime = MessageSerializer.Read_UInt64(reader);
            m_mailSendTime = MessageSerializer.Read_UInt64(reader);
            m_ishaveAttach = MessageSerializer.Read_Boolean(reader);
            m_senderName = MessageSerializer.Read_String(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// 服务器发送邮件信息列表[上线收到]
    /// </summary>
    public class GS2U_MailInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_MailInfo;

        /// <summary>
        /// 邮件ID列表
        /// </summary>
        public List<MailInfo> m_mailInfoList;

        public GS2U_MailInfo()
        {

        }

        /// <summary>
        /// Constructs the mail list message and fills it from the reader.
        /// </summary>
        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_MailInfo msg = new GS2U_MailInfo();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_MailInfo;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            // The body is one list of MailInfo records. The reference is replaced on each call.
            m_mailInfoList = MessageSerializer.ReadList_MailInfo(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// 向收件人发送邮件（玩家之间（暂时））
    /// </summary>
    public class U2GS_SendMail : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_SendMail;

        /// <summary>
        /// 收件人
        /// </summary>
        public string m_toRoleName = string.Empty;

        /// <summary>
        /// 邮件标题
        /// </summary>
        public string m_mailTitle = string.Empty;

        /// <summary>
        /// 邮件内容
        /// </summary>
        public string m_mailContent = string.Empty;

        public U2GS_SendMail()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_SendMail;
        }

        /// <summary>
        /// Writes recipient, title and content as three consecutive strings. A field the caller
        /// never set is written as an empty string because of its string.Empty initializer.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_String(writer, m_toRoleName);
            MessageSerializer.Write_String(writer, m_mailTitle);
            MessageSerializer.Write_String(writer, m_mailContent);
            return (int)(writer.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// 发送邮件，逻辑层返回值
    /// </summary>
    public class GS2U_SendMailAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_SendMailAck;

        /// <summary>
        /// 是否发送成功
        /// </summary>
        public bool m_isOK;
        /// <summary>
        /// 目标玩家角色名称
        /// </summary> 
        public string m_toRoleName= string.Empty;

        public GS2U_SendMailAck()
        {
        }

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_SendMailAck msg = new GS2U_SendMailAck();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_SendMailAck;
        }

        /// <summary>
        /// The wire order is recipient name, then success flag, the reverse of the field
        /// declarations. The reads follow the wire, so reordering them to match the declarations
        /// would misread the message.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_toRoleName = MessageSerializer.Read_String(reader);
            m_isOK = MessageSerializer.Read_Boolean(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }

    }

    /// <summary>
    /// 单个邮件读请求
    /// </summary>
    public class U2GS_ReadMail : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ReadMail;

        /// <summary>
        /// 请求阅读的邮件ID
        /// </summary>
        public ulong m_mailID;

        public U2GS_ReadMail()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ReadMail;
        }

        /// <summary>
        /// Sends the 64-bit mail ID alone. It has the same type as MailInfo.m_mailID, so an ID
        /// received in GS2U_MailInfo can be sent back unchanged.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_mailID);
            return (int)(writer.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// 邮件道具信息
    /// </summary>
    public class MailItem : SerializeAble
    {
        /// <summary>
        /// 单件道具唯一ID
        /// </summary>
        public ulong m_itemUID;

        /// <summary>
        /// 道具ID
        /// </summary>
        public uint m_itemID;

        /// <summary>
        /// 道具数量
        /// </summary>
        public uint m_itemNumber;

        /// <summary>
        /// 易魔等级
        /// </summary>
        public byte m_quality;

        /// <summary>
        /// 是否绑定道具
        /// </summary>
        public bool m_isBind;

        public MailItem()
        {
        }

        /// <summary>
        /// Writes the 64-bit unique ID, the 32-bit item ID and count, a quality byte and a Boolean
        /// bind flag. Here the bind flag goes through Write_Boolean, whereas UseItemGainGoodsTips
        /// sends its bind flag as a byte.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_itemUID);
            MessageSerializer.Write_UInt32(writer, m_itemID);
            MessageSerializer.Write_UInt32(writer, m_itemNumber);
            MessageSerializer.Write_Byte(writer, m_quality);
            MessageSerializer.Write_Boolean(writer, m_isBind);
            return (int)(writer.BaseStream.Position - oldPos);
        }

        /// <summary>
        /// Reads the five fields in the same order Serialize writes them.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_itemUID = MessageSerializer.Read_UInt64(reader);
            m_itemID = MessageSerializer.Read_UInt32(reader);
            m_itemNumber = MessageSerializer.Read_UInt32(reader);
            m_quality = MessageSerializer.Read_Byte(reader);
            m_isBind = MessageSerializer.Read_Boolean(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// 邮件货币信息
    /// </summary>
    public class MailCoin : SerializeAble
    {
        /// <summary>
        /// 货币类型
        /// </summary>
        public byte m_coinType;

        /// <summary>
        /// 货币数量
        /// </summary>
        public uint m_coinNum;

        public MailCoin()
        {
        }

        /// <summary>
        /// Writes the currency type byte before the 32-bit amount.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_coinType);
            MessageSerializer.Write_UInt32(writer, m_coinNum);
            return (int)(writer.BaseStream.Position - oldPos);
        }

        /// <summary>
        /// Reads type then amount, matching Serialize.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_coinType = MessageSerializer.Read_Byte(reader);
            m_coinNum = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }
}
