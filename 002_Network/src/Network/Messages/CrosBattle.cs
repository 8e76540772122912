/*
 * Defines the wire messages of the cross-server battle: request messages with empty bodies, server
 * replies carrying a phase, a countdown or exploit lists, and CrosBattleExploit as the row type
 * that both list replies share. Each Serialize writes its fields in a fixed order, and the
 * matching Deserialize reads them back in that same order, so the two methods must change
 * together. Both return the number of bytes moved, measured as the change in the stream's
 * Position. Only the GS2U classes have a static Create that builds and fills an instance from a
 * reader.
 */
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
    /// <summary>
    /// Asks to enter the cross-server battle.
    /// </summary>
    public class U2GS_RequestHDBattle : BaseMessage
    {
        /// <summary>
        /// Must equal the value GetId returns; the two are separate literals, so changing one means
        /// changing the other.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_RequestHDBattle;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestHDBattle;
        }

        /// <summary>
        /// Writes nothing, because the request is carried by its ID alone; the stream does not move
        /// and 0 is returned.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - pos);
        }

        /// <summary>
        /// Consumes no bytes, so whatever follows in the stream is left in place, and 0 is
        /// returned.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// The phase of the cross-server battle; what the two params hold depends on the phase
    /// (progress out of 100, seconds left, ...).
    /// </summary>
    public class GS2U_HDBattlePhase : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_HDBattlePhase;

        /// <summary>
        /// Selects the meaning of m_param1 and m_param2; this class does not check that pairing, so
        /// a reader of the params has to interpret them according to m_phase.
        /// </summary>
        public byte m_phase;
        public int m_param1;
        public int m_param2;

        /// <summary>
        /// Builds a new message and fills it from the reader at its current position, then returns
        /// it as BaseMessage; the byte count from Deserialize is discarded.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_HDBattlePhase msg = new GS2U_HDBattlePhase();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_HDBattlePhase;
        }

        /// <summary>
        /// Writes the phase, param1 and param2 in that order; the result is Position after minus
        /// Position before, so a stream at 40 on entry and 49 afterwards yields 9.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_phase);
            MessageSerializer.Write_Int32(writer, m_param1);
            MessageSerializer.Write_Int32(writer, m_param2);
            return (int)(writer.BaseStream.Position - pos);
        }

        /// <summary>
        /// Reads the three fields in the order Serialize wrote them; since both params are Int32,
        /// reading them in the wrong order would swap their values without any error.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_phase = MessageSerializer.Read_Byte(reader);
            m_param1 = MessageSerializer.Read_Int32(reader);
            m_param2 = MessageSerializer.Read_Int32(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Asks how long the cross-server battle has left.
    /// </summary>
    public class U2GS_RequestHDBattleCD : BaseMessage
    {
        /// <summary>
        /// Uses the same empty-body pattern as U2GS_RequestHDBattle; only the ID tells this request
        /// apart from the others.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_RequestHDBattleCD;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestHDBattleCD;
        }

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
    /// Seconds the cross-server battle has left.
    /// </summary>
    public class GS2U_HDBattleCD : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_HDBattleCD;

        /// <summary>
        /// Unsigned 32-bit, so no negative remaining time can be sent.
        /// </summary>
        public uint m_time;

        /// <summary>
        /// Follows the same factory pattern as the other GS2U replies: a new instance is filled by
        /// Deserialize and returned.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_HDBattleCD msg = new GS2U_HDBattleCD();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_HDBattleCD;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_time);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_time = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// A line of the cross-server exploit ranking.
    /// </summary>
    public class CrosBattleExploit : SerializeAble
    {
        /// <summary>
        /// This row type has no message ID; it travels only inside lists handled by
        /// WriteList_CrosBattleExploit and ReadList_CrosBattleExploit. Both GS2U_HDBattleExploits
        /// and GS2U_CrosBattleExploits carry it, so changing these fields changes the layout of
        /// both messages.
        /// </summary>
        public ushort m_rankID;
        public ulong m_roleID;
        /// <summary>
        /// Both strings start empty rather than null, so a freshly built row has non-null names
        /// before any Deserialize runs.
        /// </summary>
        public string m_name = string.Empty;
        public string m_servername = string.Empty;
        public byte m_career;
        public ulong m_force;
        public uint m_exploit;

        /// <summary>
        /// The order of these writes is the wire layout: rank, role, name, server name, career,
        /// force, exploit.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_rankID);
            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_String(writer, m_name);
            MessageSerializer.Write_String(writer, m_servername);
            MessageSerializer.Write_Byte(writer, m_career);
            MessageSerializer.Write_UInt64(writer, m_force);
            MessageSerializer.Write_UInt32(writer, m_exploit);
            return (int)(writer.BaseStream.Position - pos);
        }

        /// <summary>
        /// Mirrors Serialize field for field; the two strings have variable length, so a mismatch
        /// in order shifts every later field read from this reader.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_rankID = MessageSerializer.Read_UInt16(reader);
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);
            m_servername = MessageSerializer.Read_String(reader);
            m_career = MessageSerializer.Read_Byte(reader);
            m_force = MessageSerializer.Read_UInt64(reader);
            m_exploit = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Asks for the exploits of the battle going on.
    /// </summary>
    public class U2GS_RequestHDBattleExploits : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestHDBattleExploits;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestHDBattleExploits;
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
    /// The exploits of the battle going on; m_type is the exploit panel's RankState.
    /// </summary>
    public class GS2U_HDBattleExploits : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_HDBattleExploits;

        /// <summary>
        /// Written before the list, so a reader receives the panel state before the rows.
        /// </summary>
        public byte m_type;
        /// <summary>
        /// Null until it is assigned or read; Deserialize reassigns it from
        /// ReadList_CrosBattleExploit rather than filling an existing list.
        /// </summary>
        public List<CrosBattleExploit> m_exploits;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_HDBattleExploits msg = new GS2U_HDBattleExploits();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_HDBattleExploits;
        }

        /// <summary>
        /// Writes the type byte and then the list; the returned count covers both, so it is 1 plus
        /// whatever the list write added if Write_Byte takes one byte.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_type);
            MessageSerializer.WriteList_CrosBattleExploit(writer, m_exploits);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            // The type byte comes first here as well, matching the write order.
            m_type = MessageSerializer.Read_Byte(reader);
            m_exploits = MessageSerializer.ReadList_CrosBattleExploit(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Asks for the cross-server exploit ranking.
    /// </summary>
    public class U2GS_RequestCrosRanks : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestCrosRanks;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestCrosRanks;
        }

        /// <summary>
        /// Empty body again; only the ID identifies the request.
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
    /// The cross-server exploit ranking.
    /// </summary>
    public class GS2U_CrosBattleExploits : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_CrosBattleExploits;

        /// <summary>
        /// Holds the whole ranking in one list. Unlike GS2U_HDBattleExploits, no type byte precedes
        /// the list, so the two replies have different layouts even though their rows match.
        /// </summary>
        public List<CrosBattleExploit> m_ranks;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_CrosBattleExploits msg = new GS2U_CrosBattleExploits();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_CrosBattleExploits;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            // The body consists only of the list, so the returned count is exactly what
            // WriteList_CrosBattleExploit wrote.
            MessageSerializer.WriteList_CrosBattleExploit(writer, m_ranks);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            // Reassigns m_ranks from the reader on every call; the previous value is replaced, not
            // merged.
            m_ranks = MessageSerializer.ReadList_CrosBattleExploit(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }
}
