/*
 * Defines the fashion message bodies. FashionInfo pairs an ID with a time and is read in bulk by
 * GS2U_FashionList. Three request classes only write their fields, and GS2U_FashionResult only
 * reads its own. Each method returns the distance the stream moved, and the order of its
 * MessageSerializer calls is the byte layout the peer expects.
 */
using System.Collections.Generic;
using System.IO;


namespace Network.Messages
{
    /// <summary>
    /// Two uint fields, written and read in the same order. Serialize and Deserialize must change
    /// together, or list entries after the first will misalign.
    /// </summary>
    public class FashionInfo : SerializeAble
    {
        public uint m_fashionID;
        public uint m_time;

        public FashionInfo()
        {
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_fashionID);
            MessageSerializer.Write_UInt32(writer, m_time);
            return (int)(writer.BaseStream.Position - startPosition);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_fashionID = MessageSerializer.Read_UInt32(reader);
            m_time = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    public class GS2U_FashionList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_FashionList;

        /// <summary>
        /// Null until Deserialize fills it through ReadList_FashionInfo, since the constructor does
        /// not create a list.
        /// </summary>
        public List<FashionInfo> m_datas;

        public GS2U_FashionList()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_FashionList msg = new GS2U_FashionList();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_FashionList;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_datas = MessageSerializer.ReadList_FashionInfo(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Writes the ID, then the time, then a type byte. The first two match the types and order of
    /// FashionInfo's fields, followed by one extra byte.
    /// </summary>
    public class U2GS_BuyFashion : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_BuyFashion;

        public uint m_fashionID;

        public uint m_time;

        public byte m_type;

        public U2GS_BuyFashion()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_BuyFashion;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_fashionID);
            MessageSerializer.Write_UInt32(writer, m_time);
            MessageSerializer.Write_Byte(writer, m_type);
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Writes a uint ID followed by a Boolean flag.
    /// </summary>
    public class U2GS_OperateFashion : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_OperateFashion;

        public uint m_fashionID;

        public bool m_flag;

        public U2GS_OperateFashion()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_OperateFashion;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_fashionID);
            MessageSerializer.Write_Boolean(writer, m_flag);
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Read-only message in which a type byte sits between two uint values.
    /// </summary>
    public class GS2U_FashionResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_FashionResult;

        public uint m_fashionID;

        public byte m_type;

        public uint m_value;

        public GS2U_FashionResult()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_FashionResult msg = new GS2U_FashionResult();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_FashionResult;
        }

        /// <summary>
        /// m_type is read between the two uint values, so moving it would change where m_value
        /// starts.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_fashionID = MessageSerializer.Read_UInt32(reader);
            m_type = MessageSerializer.Read_Byte(reader);
            m_value = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Its body is a single signed byte.
    /// </summary>
    public class U2GS_IsDisplayFashion : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_IsDisplayFashion;

        /// <summary>
        /// An sbyte written with Write_SByte, unlike the Boolean flags in the other messages. The
        /// type allows negative values, and the peer must read it with the same width and
        /// signedness.
        /// </summary>
        public sbyte m_flag;

        public U2GS_IsDisplayFashion()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_IsDisplayFashion;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_SByte(writer, m_flag);
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }
}
