/*
 * Defines the dark land wire messages. On the client side these are requests, most with empty
 * bodies and two carrying a single byte. On the server side they are replies with the player's own
 * state, the camp choice, camp rankings, entrance lines, fight results and the queued floor.
 * DarknessPlayerRank is the shared row type: GS2U_SelfDarkness sends it alone, while
 * GS2U_SelectCamp and GS2U_DarknessRank send it in two lists, so its layout governs all three.
 * Every Serialize and Deserialize pair moves the same fields in the same order and returns the
 * byte count as the change in the stream's Position, and only the GS2U classes have a static
 * Create that builds an instance from a reader.
 */
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
    /// <summary>
    /// A player of the dark land: camp (1 or 2), rank and points, and the floor it is on
    /// (0 none, 255 unknown).
    /// </summary>
    public class DarknessPlayerRank : SerializeAble
    {
        /// <summary>
        /// This row type has no message ID; in these messages it is written through
        /// Write_DarknessPlayerRank or WriteList_DarknessPlayerRank and read back through the
        /// matching Read calls.
        /// </summary>
        public ulong m_roleID;
        /// <summary>
        /// Starts empty rather than null, so a new row has a name string before Deserialize sets
        /// one.
        /// </summary>
        public string m_roleName = string.Empty;
        public ushort m_roleLevel;
        public byte m_camp;
        /// <summary>
        /// m_rank and m_integral are both unsigned 32-bit, so neither a negative rank nor negative
        /// points can be sent.
        /// </summary>
        public uint m_rank;
        public uint m_integral;
        /// <summary>
        /// Stored as a single byte, whereas GS2U_DarknessQuenenState carries its floor as an Int32,
        /// so floor values above 255 from that message would not fit here.
        /// </summary>
        public byte m_mapPos;

        /// <summary>
        /// Writes the role ID, name, level, camp, rank, points and floor in that order. The result
        /// is the Position difference, so a stream at 10 before and 40 after gives 30.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_String(writer, m_roleName);
            MessageSerializer.Write_UInt16(writer, m_roleLevel);
            MessageSerializer.Write_Byte(writer, m_camp);
            MessageSerializer.Write_UInt32(writer, m_rank);
            MessageSerializer.Write_UInt32(writer, m_integral);
            MessageSerializer.Write_Byte(writer, m_mapPos);
            return (int)(writer.BaseStream.Position - pos);
        }

        /// <summary>
        /// Reads the fields back in the Serialize order; because the name has variable length,
        /// reading out of order misaligns every field after it.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_roleName = MessageSerializer.Read_String(reader);
            m_roleLevel = MessageSerializer.Read_UInt16(reader);
            m_camp = MessageSerializer.Read_Byte(reader);
            m_rank = MessageSerializer.Read_UInt32(reader);
            m_integral = MessageSerializer.Read_UInt32(reader);
            m_mapPos = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Asks for the player's own dark land state.
    /// </summary>
    public class U2GS_SelfDarkness : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_SelfDarkness;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_SelfDarkness;
        }

        /// <summary>
        /// Empty body; the request writes nothing and returns 0.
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
    /// The player's own dark land state, whether a camp must still be picked, the boss and the
    /// seconds until it comes back.
    /// </summary>
    public class GS2U_SelfDarkness : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_SelfDarkness;

        /// <summary>
        /// Embedded directly rather than in a list and written first, so the remaining fields of
        /// the reply come after the row's full layout.
        /// </summary>
        public DarknessPlayerRank m_self;
        public bool m_isNeedSelectCamp;
        public uint m_bossID;
        /// <summary>
        /// Unsigned, so the countdown to the boss cannot be negative on the wire.
        /// </summary>
        public uint m_syFreshTime;

        /// <summary>
        /// Factory for this reply: a new instance is filled from the reader and returned as
        /// BaseMessage, and the byte count is discarded.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_SelfDarkness msg = new GS2U_SelfDarkness();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_SelfDarkness;
        }

        /// <summary>
        /// The order is player row, camp flag, boss ID, refresh time; Deserialize must read the
        /// same sequence.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_DarknessPlayerRank(writer, m_self);
            MessageSerializer.Write_Boolean(writer, m_isNeedSelectCamp);
            MessageSerializer.Write_UInt32(writer, m_bossID);
            MessageSerializer.Write_UInt32(writer, m_syFreshTime);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            // m_self is replaced by whatever Read_DarknessPlayerRank returns; the existing object
            // is not filled in place.
            m_self = MessageSerializer.Read_DarknessPlayerRank(reader);
            m_isNeedSelectCamp = MessageSerializer.Read_Boolean(reader);
            m_bossID = MessageSerializer.Read_UInt32(reader);
            m_syFreshTime = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Asks for the camp choice.
    /// </summary>
    public class U2GS_OpenSelectCamp : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_OpenSelectCamp;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_OpenSelectCamp;
        }

        /// <summary>
        /// Empty body; only the ID identifies this request.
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
    /// The two camps to pick from: their sizes and their best players.
    /// </summary>
    public class GS2U_SelectCamp : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_SelectCamp;

        /// <summary>
        /// Sent separately from the lists, so it can differ from m_camp1.Count; nothing in this
        /// class ties the two together.
        /// </summary>
        public uint m_cam1Num;
        public uint m_cam2Num;
        /// <summary>
        /// Both lists are null until they are assigned or read; Deserialize reassigns both.
        /// </summary>
        public List<DarknessPlayerRank> m_camp1;
        public List<DarknessPlayerRank> m_camp2;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_SelectCamp msg = new GS2U_SelectCamp();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_SelectCamp;
        }

        /// <summary>
        /// Writes the two counts first, then camp 1's list, then camp 2's. Only this order tells
        /// the reader which list is which, since both lists share one element type.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_cam1Num);
            MessageSerializer.Write_UInt32(writer, m_cam2Num);
            MessageSerializer.WriteList_DarknessPlayerRank(writer, m_camp1);
            MessageSerializer.WriteList_DarknessPlayerRank(writer, m_camp2);
            return (int)(writer.BaseStream.Position - pos);
        }

        /// <summary>
        /// Reads in write order; swapping the two list reads would silently exchange the camps,
        /// because their layouts are identical.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_cam1Num = MessageSerializer.Read_UInt32(reader);
            m_cam2Num = MessageSerializer.Read_UInt32(reader);
            m_camp1 = MessageSerializer.ReadList_DarknessPlayerRank(reader);
            m_camp2 = MessageSerializer.ReadList_DarknessPlayerRank(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Picks camp 1 or 2.
    /// </summary>
    public class U2GS_SelectCamp : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_SelectCamp;

        /// <summary>
        /// No range check is made here; the byte is sent as set, and it is 0 if never assigned.
        /// </summary>
        public byte m_camp;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_SelectCamp;
        }

        /// <summary>
        /// Writes only m_camp, so the result is however many bytes Write_Byte put on the stream.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_camp);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_camp = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// The camp the player belongs to (0 none).
    /// </summary>
    public class GS2U_DarknessCamp : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_DarknessCamp;

        /// <summary>
        /// Has the same byte width as U2GS_SelectCamp.m_camp and DarknessPlayerRank.m_camp.
        /// </summary>
        public byte m_camp;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_DarknessCamp msg = new GS2U_DarknessCamp();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_DarknessCamp;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_camp);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_camp = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Asks for the dark land ranking.
    /// </summary>
    public class U2GS_DarknessRank : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_DarknessRank;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_DarknessRank;
        }

        /// <summary>
        /// Empty body, so 0 bytes are written.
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
    /// The dark land ranking of each camp.
    /// </summary>
    public class GS2U_DarknessRank : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_DarknessRank;

        /// <summary>
        /// One list per camp, with camp 1 first on the wire; both are null until assigned or read.
        /// </summary>
        public List<DarknessPlayerRank> m_camp1;
        public List<DarknessPlayerRank> m_camp2;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_DarknessRank msg = new GS2U_DarknessRank();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_DarknessRank;
        }

        /// <summary>
        /// Writes camp 1's list and then camp 2's, with no other field between them.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.WriteList_DarknessPlayerRank(writer, m_camp1);
            MessageSerializer.WriteList_DarknessPlayerRank(writer, m_camp2);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            // Reads in write order, so m_camp1 always receives the first list in the stream.
            m_camp1 = MessageSerializer.ReadList_DarknessPlayerRank(reader);
            m_camp2 = MessageSerializer.ReadList_DarknessPlayerRank(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// The lines the player may enter the dark land by.
    /// </summary>
    public class GS2U_EnterDarkness : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_EnterDarkness;

        /// <summary>
        /// Each entry is a single byte, the same width as U2GS_RequestEnterDarkness.m_entrance.
        /// </summary>
        public List<byte> m_entrances;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_EnterDarkness msg = new GS2U_EnterDarkness();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_EnterDarkness;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            // The body consists only of the byte list, so the returned count is what
            // WriteList_Byte wrote.
            MessageSerializer.WriteList_Byte(writer, m_entrances);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_entrances = MessageSerializer.ReadList_Byte(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Enters the dark land by line m_entrance.
    /// </summary>
    public class U2GS_RequestEnterDarkness : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestEnterDarkness;

        /// <summary>
        /// Nothing here checks this value against the lines offered in GS2U_EnterDarkness; the byte
        /// is sent as set, and it is 0 if never assigned.
        /// </summary>
        public byte m_entrance;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestEnterDarkness;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            // A one-field body; the result counts only this byte write.
            MessageSerializer.Write_Byte(writer, m_entrance);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_entrance = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// A fight in the dark land: won or lost against m_targetName, and the crystals it
    /// brought.
    /// </summary>
    public class GS2U_DarknessKillOrBeKill : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_DarknessKillOrBeKill;

        public bool m_isSuccess;
        public string m_targetName = string.Empty;
        /// <summary>
        /// Signed, so a loss of crystals can be sent as a negative number such as -5.
        /// </summary>
        public int m_changePebble;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_DarknessKillOrBeKill msg = new GS2U_DarknessKillOrBeKill();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_DarknessKillOrBeKill;
        }

        /// <summary>
        /// The order is result flag, target name, then crystal change. The string sits in the
        /// middle, so a misread name shifts m_changePebble.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_Boolean(writer, m_isSuccess);
            MessageSerializer.Write_String(writer, m_targetName);
            MessageSerializer.Write_Int32(writer, m_changePebble);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            // Reads the flag, the name and the change in the order Serialize wrote them.
            m_isSuccess = MessageSerializer.Read_Boolean(reader);
            m_targetName = MessageSerializer.Read_String(reader);
            m_changePebble = MessageSerializer.Read_Int32(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// The floor the player queues for (0 when no longer queuing).
    /// </summary>
    public class GS2U_DarknessQuenenState : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_DarknessQuenenState;

        /// <summary>
        /// A signed 32-bit value, unlike the byte-wide m_mapPos in DarknessPlayerRank.
        /// </summary>
        public int m_floor;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_DarknessQuenenState msg = new GS2U_DarknessQuenenState();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_DarknessQuenenState;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            // Writes only m_floor, so the returned count covers just this one Int32.
            MessageSerializer.Write_Int32(writer, m_floor);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            // Overwrites m_floor with the next Int32 from the reader.
            m_floor = MessageSerializer.Read_Int32(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }
}
