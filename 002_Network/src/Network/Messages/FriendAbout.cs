/*
 * Defines the friend-list message bodies. TempInfo and BlackOrNearbyinfo share a leading ID, name,
 * career, level and vip sequence, and TempInfo adds one more byte. FriendInfo puts a second ulong
 * right after the ID and adds three more fields at the end. Four read-only list messages each take
 * one record type, and the black and nearby lists both use BlackOrNearbyinfo. The record layouts
 * are not interchangeable: each list must be read with the same record type the peer wrote, or
 * every entry after the first will misalign.
 */
using System.Collections.Generic;
using System.IO;


namespace Network.Messages
{
    /// <summary>
    /// m_friendCode sits between the ID and the name, so this layout does not begin with the
    /// TempInfo layout even though most field names match.
    /// </summary>
    public class FriendInfo : SerializeAble
    {
        public ulong m_friendID;

        public ulong m_friendCode;

        public string m_friendName = string.Empty;

        public byte m_friendCareer;

        public ushort m_friendLevel;

        public byte m_friendVip;

        public uint m_friendValue;

        /// <summary>
        /// m_friendOnline is a byte, while m_friendLuckyCoin is a Boolean. Each must stay paired
        /// with the writer and reader calls of its own type.
        /// </summary>
        public byte m_friendOnline;

        public bool m_friendLuckyCoin;

        public FriendInfo()
        {
        }

        /// <summary>
        /// Writes the nine fields in declaration order and returns the byte count, which varies
        /// with the length of m_friendName.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_friendID);
            MessageSerializer.Write_UInt64(writer, m_friendCode);
            MessageSerializer.Write_String(writer, m_friendName);
            MessageSerializer.Write_Byte(writer, m_friendCareer);
            MessageSerializer.Write_UInt16(writer, m_friendLevel);
            MessageSerializer.Write_Byte(writer, m_friendVip);
            MessageSerializer.Write_UInt32(writer, m_friendValue);
            MessageSerializer.Write_Byte(writer, m_friendOnline);
            MessageSerializer.Write_Boolean(writer, m_friendLuckyCoin);
            return (int)(writer.BaseStream.Position - startPosition);
        }

        /// <summary>
        /// Reads the fields in exactly the order Serialize writes them. An extra or missing call
        /// here shifts every later field and every later list entry.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_friendID = MessageSerializer.Read_UInt64(reader);
            m_friendCode = MessageSerializer.Read_UInt64(reader);
            m_friendName = MessageSerializer.Read_String(reader);
            m_friendCareer = MessageSerializer.Read_Byte(reader);
            m_friendLevel = MessageSerializer.Read_UInt16(reader);
            m_friendVip = MessageSerializer.Read_Byte(reader);
            m_friendValue = MessageSerializer.Read_UInt32(reader);
            m_friendOnline = MessageSerializer.Read_Byte(reader);
            m_friendLuckyCoin = MessageSerializer.Read_Boolean(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Matches the BlackOrNearbyinfo layout plus a trailing m_friendOnline byte.
    /// </summary>
    public class TempInfo : SerializeAble
    {
        public ulong m_friendID;

        public string m_friendName = string.Empty;

        public byte m_friendCareer;

        public ushort m_friendLevel;

        public byte m_friendVip;

        public byte m_friendOnline;

        public TempInfo()
        {
        }

        /// <summary>
        /// The final Write_Byte for m_friendOnline is the only difference from
        /// BlackOrNearbyinfo.Serialize, so removing it would make the two layouts identical.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_friendID);
            MessageSerializer.Write_String(writer, m_friendName);
            MessageSerializer.Write_Byte(writer, m_friendCareer);
            MessageSerializer.Write_UInt16(writer, m_friendLevel);
            MessageSerializer.Write_Byte(writer, m_friendVip);
            MessageSerializer.Write_Byte(writer, m_friendOnline);
            return (int)(writer.BaseStream.Position - startPosition);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_friendID = MessageSerializer.Read_UInt64(reader);
            m_friendName = MessageSerializer.Read_String(reader);
            m_friendCareer = MessageSerializer.Read_Byte(reader);
            m_friendLevel = MessageSerializer.Read_UInt16(reader);
            m_friendVip = MessageSerializer.Read_Byte(reader);
            m_friendOnline = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Shared by the black list and the nearby list. Any change to its fields or order affects both
    /// messages and both peer readers.
    /// </summary>
    public class BlackOrNearbyinfo : SerializeAble
    {
        public ulong m_friendID;

        public string m_friendName = string.Empty;

        public byte m_friendCareer;

        public ushort m_friendLevel;

        public byte m_friendVip;

        public BlackOrNearbyinfo()
        {
        }

        /// <summary>
        /// Writes five fields: a ulong ID, the name, a career byte, a ushort level and a vip byte.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_friendID);
            MessageSerializer.Write_String(writer, m_friendName);
            MessageSerializer.Write_Byte(writer, m_friendCareer);
            MessageSerializer.Write_UInt16(writer, m_friendLevel);
            MessageSerializer.Write_Byte(writer, m_friendVip);
            return (int)(writer.BaseStream.Position - startPosition);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_friendID = MessageSerializer.Read_UInt64(reader);
            m_friendName = MessageSerializer.Read_String(reader);
            m_friendCareer = MessageSerializer.Read_Byte(reader);
            m_friendLevel = MessageSerializer.Read_UInt16(reader);
            m_friendVip = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Its body is the whole friend list, read in one ReadList_FriendInfo call.
    /// </summary>
    public class GS2U_LoadFriendInfoList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_LoadFriendInfoList;

        /// <summary>
        /// Null until Deserialize runs.
        /// </summary>
        public List<FriendInfo> m_friendInfoList;

        public GS2U_LoadFriendInfoList()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_LoadFriendInfoList msg = new GS2U_LoadFriendInfoList();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_LoadFriendInfoList;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_friendInfoList = MessageSerializer.ReadList_FriendInfo(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Same shape as GS2U_LoadFriendInfoList, but it reads TempInfo entries.
    /// </summary>
    public class GS2U_LoadTempFriendInfoList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_LoadTempFriendInfoList;

        public List<TempInfo> m_tempInfoList;

        public GS2U_LoadTempFriendInfoList()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_LoadTempFriendInfoList msg = new GS2U_LoadTempFriendInfoList();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_LoadTempFriendInfoList;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_tempInfoList = MessageSerializer.ReadList_TempInfo(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Reads a list of BlackOrNearbyinfo entries into m_blackInfoList.
    /// </summary>
    public class GS2U_LoadBlackFriendInfoList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_LoadBlackFriendInfoList;

        public List<BlackOrNearbyinfo> m_blackInfoList;

        public GS2U_LoadBlackFriendInfoList()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_LoadBlackFriendInfoList msg = new GS2U_LoadBlackFriendInfoList();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_LoadBlackFriendInfoList;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_blackInfoList = MessageSerializer.ReadList_BlackOrNearbyinfo(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Uses the same record type and body layout as GS2U_LoadBlackFriendInfoList. Only the message
    /// type tells them apart.
    /// </summary>
    public class GS2U_LoadNearByFriendInfoList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_LoadNearByFriendInfoList;

        public List<BlackOrNearbyinfo> m_nearbyInfoList;

        public GS2U_LoadNearByFriendInfoList()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_LoadNearByFriendInfoList msg = new GS2U_LoadNearByFriendInfoList();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_LoadNearByFriendInfoList;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_nearbyInfoList = MessageSerializer.ReadList_BlackOrNearbyinfo(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// The only write-only message here. Its body is one byte.
    /// </summary>
    public class U2GS_QurryNearbyFriendListRequest : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_QurryNearbyFriendListRequest;

        public byte m_m_in;

        public U2GS_QurryNearbyFriendListRequest()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_QurryNearbyFriendListRequest;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            // m_m_in is written with Write_Byte, so the body is exactly one byte field.
            MessageSerializer.Write_Byte(writer, m_m_in);
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }
}
