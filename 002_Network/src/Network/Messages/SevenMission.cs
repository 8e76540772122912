/*
 * The seven-day target exchange: the client asks with an empty request, the server answers with
 * the full target list plus the day reached and seconds left, then sends single-target changes,
 * and the client claims a reward by target id. A separate message carries the world level. Each
 * message class exposes its id as a public const ID, which Networker's reflection uses to pick a
 * reader and NetMessageReg.Bind uses to route handlers. GetId supplies the id Networker puts in
 * the outgoing frame header, so the two must stay equal.
 */
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
    /// <summary>
    /// A seven-day target: progress m_number of m_max, and whether its reward was taken.
    /// </summary>
    public class SevenDayMissionData : SerializeAble
    {
        public ushort m_missionid;
        public bool m_isFinish;
        /// <summary>
        /// m_number and m_max are independent counts; nothing here keeps m_number at or below
        /// m_max.
        /// </summary>
        public uint m_number;
        public uint m_max;

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_missionid);
            MessageSerializer.Write_Boolean(writer, m_isFinish);
            MessageSerializer.Write_UInt32(writer, m_number);
            MessageSerializer.Write_UInt32(writer, m_max);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_missionid = MessageSerializer.Read_UInt16(reader);
            m_isFinish = MessageSerializer.Read_Boolean(reader);
            m_number = MessageSerializer.Read_UInt32(reader);
            m_max = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Asks for the seven-day targets.
    /// </summary>
    public class U2GS_QuerySevenMissionData : BaseMessage
    {
        /// <summary>
        /// Found by reflection as a public static field named ID of type MessageType. Renaming it
        /// or changing its type drops the class from Networker's reader table and makes Bind's
        /// lookup throw.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_QuerySevenMissionData;

        /// <summary>
        /// Must return the same value as ID: Frame writes this value into the header, while
        /// Networker's receiving side maps messages by ID.
        /// </summary>
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_QuerySevenMissionData;
        }

        public override int Serialize(BinaryWriter writer)
        {
            // The request has no body, so both methods move the stream zero bytes and return 0;
            // Frame then packs an empty body behind the header.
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
    /// The seven-day targets, the day reached and the seconds left.
    /// </summary>
    public class GS2U_SevenMissionDataList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_SevenMissionDataList;

        public byte m_days;
        public uint m_timeoutSeconds;
        /// <summary>
        /// The list follows both scalars on the wire, so its entries start only after m_days and
        /// m_timeoutSeconds have been read.
        /// </summary>
        public List<SevenDayMissionData> m_lists;

        /// <summary>
        /// BuildCreators prefers this static Create to constructing an instance and calling
        /// Deserialize. It discards Deserialize's byte count and returns the filled message.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_SevenMissionDataList msg = new GS2U_SevenMissionDataList();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_SevenMissionDataList;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_days);
            MessageSerializer.Write_UInt32(writer, m_timeoutSeconds);
            MessageSerializer.WriteList_SevenDayMissionData(writer, m_lists);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_days = MessageSerializer.Read_Byte(reader);
            m_timeoutSeconds = MessageSerializer.Read_UInt32(reader);
            m_lists = MessageSerializer.ReadList_SevenDayMissionData(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// One seven-day target changed.
    /// </summary>
    public class GS2U_SevenMissionDataUpdate : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_SevenMissionDataUpdate;

        /// <summary>
        /// These are the same four fields in the same order as SevenDayMissionData, so one update
        /// has the layout of a single list entry.
        /// </summary>
        public ushort m_missionid;
        public bool m_isFinish;
        public uint m_number;
        public uint m_max;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_SevenMissionDataUpdate msg = new GS2U_SevenMissionDataUpdate();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_SevenMissionDataUpdate;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_missionid);
            MessageSerializer.Write_Boolean(writer, m_isFinish);
            MessageSerializer.Write_UInt32(writer, m_number);
            MessageSerializer.Write_UInt32(writer, m_max);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_missionid = MessageSerializer.Read_UInt16(reader);
            m_isFinish = MessageSerializer.Read_Boolean(reader);
            m_number = MessageSerializer.Read_UInt32(reader);
            m_max = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Takes the reward of a reached target.
    /// </summary>
    public class U2GS_SevenMissionCompletion : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_SevenMissionCompletion;

        public ushort m_missionid;

        /// <summary>
        /// This class has no Create. BuildCreators still gives it a reader that constructs an
        /// instance and calls Deserialize, because it has a parameterless constructor.
        /// </summary>
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_SevenMissionCompletion;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            // The only body is the target id, the same m_missionid that entries of
            // GS2U_SevenMissionDataList carry.
            MessageSerializer.Write_UInt16(writer, m_missionid);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_missionid = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// The world level.
    /// </summary>
    public class GS2U_WorldLevel : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_WorldLevel;

        public ushort m_worldLevel;

        /// <summary>
        /// Same Create pattern as the other server messages; the world level is the whole body.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_WorldLevel msg = new GS2U_WorldLevel();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_WorldLevel;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_worldLevel);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_worldLevel = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }
}
