/*
 * Defines the wire messages of the lottery, plus two record types, LotteryItem and LotteryNote,
 * that travel inside lists. Each Serialize and Deserialize writes or reads its fields through
 * MessageSerializer in one fixed order, then returns how far the stream position moved. The two
 * methods of a type must therefore keep the same field order and types, or every later field is
 * read from the wrong place. Only the server-to-client (GS2U) types have a static Create, which
 * builds an instance and fills it from a reader. GS2U_LotteryResult and GS2U_DestinyStar share
 * LotteryItem as their element type, so a change to its layout changes both messages.
 */
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
    /// <summary>
    /// An item of the lottery pond (m_pondID, m_onlyID), and the role that drew it if any.
    /// </summary>
    public class LotteryItem : SerializeAble
    {
        /// <summary>
        /// These fields go on the wire in declaration order, and both methods below must keep that
        /// order. The byte and ushort widths limit m_pondID to 0..255 and m_onlyID to 0..65535.
        /// </summary>
        public byte m_pondID;
        public ushort m_onlyID;
        public uint m_itemId;
        public uint m_itemNumber;
        public byte m_isBind;
        public ulong m_roleID;
        /// <summary>
        /// Starts empty rather than null, so an item that never had a role set still hands a
        /// string, not null, to Write_String.
        /// </summary>
        public string m_roleName = string.Empty;

        public override int Serialize(BinaryWriter writer)
        {
            // Keeps the start so the return value is the number of bytes this item took. For
            // example, a start of 40 and an end of 71 returns 31. Reading Position needs a base
            // stream that supports it, such as a MemoryStream.
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_pondID);
            MessageSerializer.Write_UInt16(writer, m_onlyID);
            MessageSerializer.Write_UInt32(writer, m_itemId);
            MessageSerializer.Write_UInt32(writer, m_itemNumber);
            MessageSerializer.Write_Byte(writer, m_isBind);
            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_String(writer, m_roleName);
            return (int)(writer.BaseStream.Position - pos);
        }

        /// <summary>
        /// Reads in exactly the order Serialize writes. Swapping any two reads misplaces that field
        /// and every one after it, because nothing in the stream marks where a field begins.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_pondID = MessageSerializer.Read_Byte(reader);
            m_onlyID = MessageSerializer.Read_UInt16(reader);
            m_itemId = MessageSerializer.Read_UInt32(reader);
            m_itemNumber = MessageSerializer.Read_UInt32(reader);
            m_isBind = MessageSerializer.Read_Byte(reader);
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_roleName = MessageSerializer.Read_String(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// A win in the lottery log: server-wide (m_isServerNote 1) or the player's own (0).
    /// </summary>
    public class LotteryNote : SerializeAble
    {
        /// <summary>
        /// A byte, not a bool, written with Write_Byte, so values other than 0 and 1 pass through
        /// unchanged.
        /// </summary>
        public byte m_isServerNote;
        public ulong m_zbTime;
        public ulong m_roleID;
        /// <summary>
        /// Empty by default, for the same reason as LotteryItem.m_roleName.
        /// </summary>
        public string m_roleName = string.Empty;
        public uint m_itemID;
        public uint m_itemNumber;

        /// <summary>
        /// Writes the flag first, then the two ulongs, the name and the two uints. Deserialize must
        /// read them back in this order.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_isServerNote);
            MessageSerializer.Write_UInt64(writer, m_zbTime);
            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_String(writer, m_roleName);
            MessageSerializer.Write_UInt32(writer, m_itemID);
            MessageSerializer.Write_UInt32(writer, m_itemNumber);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_isServerNote = MessageSerializer.Read_Byte(reader);
            m_zbTime = MessageSerializer.Read_UInt64(reader);
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_roleName = MessageSerializer.Read_String(reader);
            m_itemID = MessageSerializer.Read_UInt32(reader);
            m_itemNumber = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// The player opened the lottery.
    /// </summary>
    public class U2GS_OpenLotteryForm : BaseMessage
    {
        /// <summary>
        /// Holds the same value GetId returns, so code can name this message type without creating
        /// an instance.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_OpenLotteryForm;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_OpenLotteryForm;
        }

        /// <summary>
        /// There are no fields, so nothing is written and the result is always 0. The message body
        /// is empty.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - pos);
        }

        /// <summary>
        /// Reads nothing and returns 0, leaving the reader where it was for whatever follows.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Draws m_number times, with gold or diamonds, free or paid.
    /// </summary>
    public class U2GS_RequestLottery : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestLottery;

        /// <summary>
        /// Written as two booleans and then a byte, so m_number can only ask for 0..255 draws in
        /// one message.
        /// </summary>
        public bool m_isFree;
        public bool m_isGold;
        public byte m_number;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestLottery;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_Boolean(writer, m_isFree);
            MessageSerializer.Write_Boolean(writer, m_isGold);
            MessageSerializer.Write_Byte(writer, m_number);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_isFree = MessageSerializer.Read_Boolean(reader);
            m_isGold = MessageSerializer.Read_Boolean(reader);
            m_number = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// What the draw gave.
    /// </summary>
    public class GS2U_LotteryResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_LotteryResult;

        /// <summary>
        /// Has no initializer, so it stays null until the sender assigns it. Deserialize replaces
        /// it with the list read from the stream rather than adding to an older one.
        /// </summary>
        public List<LotteryItem> m_item;

        /// <summary>
        /// Builds an empty message, fills it from s and returns it as a BaseMessage. The byte count
        /// from Deserialize is dropped.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_LotteryResult msg = new GS2U_LotteryResult();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_LotteryResult;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            // The whole list goes through one MessageSerializer helper, and ReadList_LotteryItem
            // must read back the same layout.
            MessageSerializer.WriteList_LotteryItem(writer, m_item);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_item = MessageSerializer.ReadList_LotteryItem(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// What the gold and the diamond ponds hold.
    /// </summary>
    public class GS2U_LotteryMoney : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_LotteryMoney;

        /// <summary>
        /// Two uint amounts, gold first and diamond second. Serialize and Deserialize both keep
        /// that order.
        /// </summary>
        public uint m_pondGold;
        public uint m_pondDiamond;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_LotteryMoney msg = new GS2U_LotteryMoney();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_LotteryMoney;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_pondGold);
            MessageSerializer.Write_UInt32(writer, m_pondDiamond);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_pondGold = MessageSerializer.Read_UInt32(reader);
            m_pondDiamond = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// The lottery log.
    /// </summary>
    public class GS2U_LotteryNote : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_LotteryNote;

        /// <summary>
        /// Null until assigned; Deserialize replaces it with a newly read list.
        /// </summary>
        public List<LotteryNote> m_notes;

        /// <summary>
        /// Same factory pattern as GS2U_LotteryResult.Create: new instance, Deserialize, return.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_LotteryNote msg = new GS2U_LotteryNote();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_LotteryNote;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            // Uses the LotteryNote list helper, so each element is laid out by LotteryNote's own
            // order of fields.
            MessageSerializer.WriteList_LotteryNote(writer, m_notes);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_notes = MessageSerializer.ReadList_LotteryNote(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// The items the destiny stars stand for.
    /// </summary>
    public class GS2U_DestinyStar : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_DestinyStar;

        /// <summary>
        /// Same element type as GS2U_LotteryResult.m_item, so the layout of each star is
        /// LotteryItem's layout.
        /// </summary>
        public List<LotteryItem> m_stars;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_DestinyStar msg = new GS2U_DestinyStar();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_DestinyStar;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.WriteList_LotteryItem(writer, m_stars);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_stars = MessageSerializer.ReadList_LotteryItem(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Asks when the free draws come back.
    /// </summary>
    public class U2GS_RequestLotteryResetTime : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestLotteryResetTime;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestLotteryResetTime;
        }

        /// <summary>
        /// No fields: writes nothing and returns 0.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Seconds until the free gold and diamond draws come back.
    /// </summary>
    public class GS2U_LotteryResetTime : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_LotteryResetTime;

        /// <summary>
        /// Both are uint, so a reset time can't be negative. Gold is written and read before
        /// diamond.
        /// </summary>
        public uint m_goldFreeRstTime;
        public uint m_diamondFreeRstTime;

        /// <summary>
        /// Same factory pattern as the other GS2U messages in this file.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_LotteryResetTime msg = new GS2U_LotteryResetTime();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_LotteryResetTime;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_goldFreeRstTime);
            MessageSerializer.Write_UInt32(writer, m_diamondFreeRstTime);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_goldFreeRstTime = MessageSerializer.Read_UInt32(reader);
            m_diamondFreeRstTime = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }
}
