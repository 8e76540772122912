/*
 * Defines the guild-copy and copy-map message bodies. Most classes either only write or only read
 * their fields. ActiveGuildCopy does both, handling one uint map ID in Serialize and in
 * Deserialize. Map IDs here are uint in some classes and ushort in others, and each width is fixed
 * by the MessageSerializer call used.
 */
using System.IO;


namespace Network.Messages
{
    public class GS2U_SendGuildCopyOpenTime : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_SendGuildCopyOpenTime;

        /// <summary>
        /// Read as a 64-bit unsigned value and stored as is, with no conversion here.
        /// </summary>
        public ulong m_time;

        public GS2U_SendGuildCopyOpenTime()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_SendGuildCopyOpenTime msg = new GS2U_SendGuildCopyOpenTime();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_SendGuildCopyOpenTime;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_time = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }    
    
    /// <summary>
    /// Has no prefix and overrides both Serialize and Deserialize, so the same class can be written
    /// and read. The two methods must handle the same field with the same width.
    /// </summary>
    public class ActiveGuildCopy : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_ActiveGuildCopy;

        public uint m_mapID;

        public ActiveGuildCopy()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            ActiveGuildCopy msg = new ActiveGuildCopy();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_ActiveGuildCopy;
        }

        /// <summary>
        /// Writes only the uint map ID, which is the exact inverse of Deserialize below.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_mapID);
            return (int)(writer.BaseStream.Position - startPosition);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_mapID = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Writes one uint map ID, the same layout that ActiveGuildCopy.Serialize produces.
    /// </summary>
    public class U2GS_EnterGuildCopy : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_EnterGuildCopy;

        public uint m_mapID;

        public U2GS_EnterGuildCopy()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_EnterGuildCopy;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_mapID);
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Read-only message holding a Boolean followed by a ulong.
    /// </summary>
    public class GS2U_IsGuildCopyOpen : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_IsGuildCopyOpen;

        public bool m_flag;

        public ulong m_time;

        public GS2U_IsGuildCopyOpen()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_IsGuildCopyOpen msg = new GS2U_IsGuildCopyOpen();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_IsGuildCopyOpen;
        }

        /// <summary>
        /// The flag is read before m_time, so the ulong starts right after however many bytes
        /// Read_Boolean consumes.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_flag = MessageSerializer.Read_Boolean(reader);
            m_time = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    public class U2GS_RequestAutoDeal : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestAutoDeal;

        /// <summary>
        /// A ushort, unlike the uint map ID in U2GS_EnterGuildCopy. The peer must read two
        /// different widths for these two messages.
        /// </summary>
        public ushort m_mapID;

        public U2GS_RequestAutoDeal()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestAutoDeal;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_mapID);
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Same single-ushort layout as U2GS_RequestAutoDeal. Only the message type distinguishes them.
    /// </summary>
    public class U2GS_GoonCopyMap : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_GoonCopyMap;

        public ushort m_mapID;

        public U2GS_GoonCopyMap()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_GoonCopyMap;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_mapID);
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }    
}
