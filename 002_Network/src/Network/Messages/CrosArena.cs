/*
 * Defines the wire messages for cross-server arena teams, battles and rankings, plus an empty
 * one-on-one ladder request. Each class writes and reads its fields with MessageSerializer over a
 * BinaryWriter or BinaryReader. Every Serialize and Deserialize notes the stream position first
 * and returns how far the stream moved, so callers learn the byte length of the encoded body. The
 * three SerializeAble classes here are not messages; they are list elements that the GS2U messages
 * write and read through the WriteList_ and ReadList_ helpers. Classes with a static Create build
 * an empty instance, fill it from a reader in one call and return it as a BaseMessage.
 */
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
    /// <summary>
    /// A member of the cross-server arena team being put together.
    /// </summary>
    public class ArenaTeamMemberInfo : SerializeAble
    {
        public ulong m_id;
        public ulong m_code;
        /// <summary>
        /// Starts as string.Empty, so an instance built in code and serialized without a name still
        /// hands Write_String a non-null string. Deserialize replaces it with whatever Read_String
        /// returns.
        /// </summary>
        public string m_name = string.Empty;
        public bool m_isLeader;
        public byte m_level;
        public byte m_career;
        public ulong m_force;
        public uint m_arenaVal;
        /// <summary>
        /// Ready flag carried inside the full member record. ArenaTeamMemberPrepare carries an id
        /// with the same kind of flag on its own.
        /// </summary>
        public bool m_isPrepare;

        /// <summary>
        /// Writes the nine fields in a fixed order and returns how many bytes the stream advanced.
        /// Deserialize reads them back in exactly this order with matching widths. Adding,
        /// removing, reordering or retyping a field here needs the same change there and on the
        /// other end of the connection, or every later field is read from the wrong bytes.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            // Taken before the first write, so the returned length covers only this record even
            // when the writer already holds earlier data. For example, a start at 100 and an end
            // at 140 gives 40.
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_id);
            MessageSerializer.Write_UInt64(writer, m_code);
            MessageSerializer.Write_String(writer, m_name);
            MessageSerializer.Write_Boolean(writer, m_isLeader);
            MessageSerializer.Write_Byte(writer, m_level);
            MessageSerializer.Write_Byte(writer, m_career);
            MessageSerializer.Write_UInt64(writer, m_force);
            MessageSerializer.Write_UInt32(writer, m_arenaVal);
            MessageSerializer.Write_Boolean(writer, m_isPrepare);
            // The difference is measured on the stream rather than added up from field sizes, so
            // it includes whatever length prefix Write_String puts before the name.
            return (int)(writer.BaseStream.Position - pos);
        }

        /// <summary>
        /// Reads the fields in Serialize's order and returns the bytes consumed, measured the same
        /// way. If a Read_ call fails partway, the fields assigned before it keep their new values.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt64(reader);
            m_code = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);
            m_isLeader = MessageSerializer.Read_Boolean(reader);
            m_level = MessageSerializer.Read_Byte(reader);
            m_career = MessageSerializer.Read_Byte(reader);
            m_force = MessageSerializer.Read_UInt64(reader);
            m_arenaVal = MessageSerializer.Read_UInt32(reader);
            m_isPrepare = MessageSerializer.Read_Boolean(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Members added to or changed in the arena team.
    /// </summary>
    public class GS2U_UpdateArenaTeamMember : BaseMessage
    {
        /// <summary>
        /// Holds the same value that GetId returns. The two are written separately, so changing
        /// this message's type means changing both.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_UpdateArenaTeamMember;

        /// <summary>
        /// Null on a new instance until Deserialize assigns the list that
        /// ReadList_ArenaTeamMemberInfo returns. A sender sets it before Serialize passes it to
        /// WriteList_ArenaTeamMemberInfo.
        /// </summary>
        public List<ArenaTeamMemberInfo> m_teamMemberInfos;

        /// <summary>
        /// Factory for a reader positioned at this message's body. It creates an empty instance,
        /// lets Deserialize consume the body, and returns it typed as BaseMessage. The byte count
        /// from Deserialize is dropped here.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_UpdateArenaTeamMember msg = new GS2U_UpdateArenaTeamMember();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_UpdateArenaTeamMember;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            // The whole body is the encoded list, so its length is whatever the list helper
            // writes, including how it encodes the count.
            MessageSerializer.WriteList_ArenaTeamMemberInfo(writer, m_teamMemberInfos);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_teamMemberInfos = MessageSerializer.ReadList_ArenaTeamMemberInfo(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Invites the role m_id into the arena team.
    /// </summary>
    public class U2GS_AddArenaTeamMember : BaseMessage
    {
        /// <summary>
        /// Unlike the GS2U classes, this one has no static Create. Reading one from a stream means
        /// constructing it and calling Deserialize directly.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_AddArenaTeamMember;

        /// <summary>
        /// The only field, so the body is a single UInt64.
        /// </summary>
        public ulong m_id;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_AddArenaTeamMember;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_id);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// The role m_roleID (m_name) invites the player into its arena team.
    /// </summary>
    public class GS2U_AddArenaTeamMemberRequest : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_AddArenaTeamMemberRequest;

        /// <summary>
        /// Inviter's id, written first. The answering U2GS_AddArenaTeamMemberAck also starts its
        /// body with a UInt64 role id.
        /// </summary>
        public ulong m_roleID;
        public string m_name = string.Empty;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_AddArenaTeamMemberRequest msg = new GS2U_AddArenaTeamMemberRequest();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_AddArenaTeamMemberRequest;
        }

        /// <summary>
        /// The id is written before the name, and Deserialize depends on that order.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_String(writer, m_name);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Answer to an invitation: m_result 1 accepts, 0 declines.
    /// </summary>
    public class U2GS_AddArenaTeamMemberAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_AddArenaTeamMemberAck;

        public ulong m_roleID;
        /// <summary>
        /// Written as one byte after the role id. Only 1 and 0 are named in the summary; nothing
        /// here rejects other values.
        /// </summary>
        public byte m_result;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_AddArenaTeamMemberAck;
        }

        /// <summary>
        /// The body is the UInt64 id followed by one byte.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_Byte(writer, m_result);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_result = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// The role m_id leaves the arena team; m_isMyself when it left on its own. Sent both ways.
    /// </summary>
    public class DeleteArenaTeamMember : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_DeleteArenaTeamMember;

        public ulong m_id;
        /// <summary>
        /// A Boolean written after m_id. False covers every case other than leaving on its own.
        /// </summary>
        public bool m_isMyself;

        /// <summary>
        /// Like the other classes whose summary says they are sent both ways, it offers Create for
        /// building an instance from received bytes.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            DeleteArenaTeamMember msg = new DeleteArenaTeamMember();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_DeleteArenaTeamMember;
        }

        /// <summary>
        /// Writes the id, then the flag. The layout is the same as ArenaTeamMemberPrepare, so only
        /// the message type tells the two bodies apart.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_id);
            MessageSerializer.Write_Boolean(writer, m_isMyself);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt64(reader);
            m_isMyself = MessageSerializer.Read_Boolean(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// The role m_id is (or is no longer) ready. Sent both ways.
    /// </summary>
    public class ArenaTeamMemberPrepare : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_ArenaTeamMemberPrepare;

        public ulong m_id;
        /// <summary>
        /// True means ready. The id-and-flag layout is identical to DeleteArenaTeamMember.
        /// </summary>
        public bool m_isPrepare;

        public static BaseMessage Create(BinaryReader s)
        {
            ArenaTeamMemberPrepare msg = new ArenaTeamMemberPrepare();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_ArenaTeamMemberPrepare;
        }

        /// <summary>
        /// A UInt64 followed by a Boolean; Deserialize reads them in this same order.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_id);
            MessageSerializer.Write_Boolean(writer, m_isPrepare);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt64(reader);
            m_isPrepare = MessageSerializer.Read_Boolean(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Whether the team is waiting for a match; the leader sends false to stop. Sent both ways.
    /// </summary>
    public class CrosArenaMatch : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_CrosArenaMatch;

        /// <summary>
        /// The only field in the body. False, sent by the leader, asks to stop waiting.
        /// </summary>
        public bool m_isMatch;

        public static BaseMessage Create(BinaryReader s)
        {
            CrosArenaMatch msg = new CrosArenaMatch();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_CrosArenaMatch;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            // The body is this one Boolean, so the returned length is just what Write_Boolean
            // produces.
            MessageSerializer.Write_Boolean(writer, m_isMatch);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_isMatch = MessageSerializer.Read_Boolean(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// The player opened the arena team and is ready.
    /// </summary>
    public class U2GS_ReadyArena : BaseMessage
    {
        /// <summary>
        /// The message type alone carries the meaning, because the body is empty.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_ReadyArena;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ReadyArena;
        }

        /// <summary>
        /// Writes nothing, so the start and end positions match and the returned length is 0.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - pos);
        }

        /// <summary>
        /// Consumes no bytes and returns 0, leaving the reader where it was.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// The leader starts matching once every member is ready.
    /// </summary>
    public class U2GS_StartArena : BaseMessage
    {
        /// <summary>
        /// Has an empty body like U2GS_ReadyArena; the two differ only by message type.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_StartArena;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_StartArena;
        }

        /// <summary>
        /// Writes nothing and returns 0.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - pos);
        }

        /// <summary>
        /// Reads nothing and returns 0.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// A fighter of an arena battle and its camp.
    /// </summary>
    public class ArenaRole : SerializeAble
    {
        public ulong m_id;
        public string m_name = string.Empty;
        /// <summary>
        /// Camp as one byte. ArenaBattle carries the same kind of byte, and GS2U_ArenaBattleList's
        /// m_res names a camp with one too.
        /// </summary>
        public byte m_camp;

        /// <summary>
        /// Writes the id, the name and the camp in that order; Deserialize mirrors it.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_id);
            MessageSerializer.Write_String(writer, m_name);
            MessageSerializer.Write_Byte(writer, m_camp);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);
            m_camp = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// The fighters of the arena battle and the seconds it has left.
    /// </summary>
    public class GS2U_ArenaRoleList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ArenaRoleList;

        /// <summary>
        /// Seconds left, as a UInt32. It is written before the fighter list, and Deserialize reads
        /// it first too.
        /// </summary>
        public uint m_time;
        /// <summary>
        /// Null until Deserialize assigns it or a sender sets it before Serialize.
        /// </summary>
        public List<ArenaRole> m_roleList;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ArenaRoleList msg = new GS2U_ArenaRoleList();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ArenaRoleList;
        }

        /// <summary>
        /// Writes the time, then the list. Swapping these two calls without doing the same in
        /// Deserialize would make the list helper read time bytes as list data.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_time);
            MessageSerializer.WriteList_ArenaRole(writer, m_roleList);
            return (int)(writer.BaseStream.Position - pos);
        }

        /// <summary>
        /// Reads the time first, then hands the rest of the body to ReadList_ArenaRole.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_time = MessageSerializer.Read_UInt32(reader);
            m_roleList = MessageSerializer.ReadList_ArenaRole(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// The fighter m_id died.
    /// </summary>
    public class GS2U_ArenaRoleDead : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ArenaRoleDead;

        /// <summary>
        /// The single UInt64 in the body.
        /// </summary>
        public ulong m_id;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ArenaRoleDead msg = new GS2U_ArenaRoleDead();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ArenaRoleDead;
        }

        /// <summary>
        /// The body is eight bytes for the id, as written by Write_UInt64.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_id);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// One fighter's line in the arena result.
    /// </summary>
    public class ArenaBattle : SerializeAble
    {
        public ulong m_id;
        public byte m_camp;
        /// <summary>
        /// m_name and m_servername are written back to back as two strings. Swapping their order on
        /// one side only does not raise an error; it just exchanges the values.
        /// </summary>
        public string m_name = string.Empty;
        public string m_servername = string.Empty;
        /// <summary>
        /// A UInt16, so a kill count holds 0 to 65535.
        /// </summary>
        public ushort m_killnum;
        public ulong m_force;
        /// <summary>
        /// A UInt32, so damage holds 0 to 4294967295.
        /// </summary>
        public uint m_hurt;
        public uint m_arenaVal;

        /// <summary>
        /// Writes the eight fields in declaration order: id, camp, two strings, kills, force,
        /// damage, arena value. Deserialize must keep the same order and widths.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_id);
            MessageSerializer.Write_Byte(writer, m_camp);
            MessageSerializer.Write_String(writer, m_name);
            MessageSerializer.Write_String(writer, m_servername);
            MessageSerializer.Write_UInt16(writer, m_killnum);
            MessageSerializer.Write_UInt64(writer, m_force);
            MessageSerializer.Write_UInt32(writer, m_hurt);
            MessageSerializer.Write_UInt32(writer, m_arenaVal);
            return (int)(writer.BaseStream.Position - pos);
        }

        /// <summary>
        /// Mirrors Serialize field by field and returns the bytes consumed, string prefixes
        /// included.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt64(reader);
            m_camp = MessageSerializer.Read_Byte(reader);
            m_name = MessageSerializer.Read_String(reader);
            m_servername = MessageSerializer.Read_String(reader);
            m_killnum = MessageSerializer.Read_UInt16(reader);
            m_force = MessageSerializer.Read_UInt64(reader);
            m_hurt = MessageSerializer.Read_UInt32(reader);
            m_arenaVal = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// The arena result: the winning camp (m_res) and every fighter's line.
    /// </summary>
    public class GS2U_ArenaBattleList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ArenaBattleList;

        /// <summary>
        /// One byte written before the list. The summary calls it the winning camp, the same width
        /// as each line's m_camp.
        /// </summary>
        public byte m_res;
        /// <summary>
        /// Null until Deserialize assigns the result of ReadList_ArenaBattle or a sender fills it.
        /// </summary>
        public List<ArenaBattle> m_bList;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ArenaBattleList msg = new GS2U_ArenaBattleList();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ArenaBattleList;
        }

        /// <summary>
        /// Writes the result byte, then the list of lines.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_res);
            MessageSerializer.WriteList_ArenaBattle(writer, m_bList);
            return (int)(writer.BaseStream.Position - pos);
        }

        /// <summary>
        /// Reads the result byte first, so the list helper starts right after it.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_res = MessageSerializer.Read_Byte(reader);
            m_bList = MessageSerializer.ReadList_ArenaBattle(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Asks for the arena rankings: m_type 0 the current ones, 1 the history.
    /// </summary>
    public class U2GS_RequestCrosArenaRanks : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestCrosArenaRanks;

        /// <summary>
        /// One byte. Its 0 or 1 matches the replies GS2U_CrosArenaBattleRanks and
        /// GS2U_CrosArenaBattleHighRanks; nothing in this class restricts other values.
        /// </summary>
        public byte m_type;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestCrosArenaRanks;
        }

        /// <summary>
        /// The body is this single byte.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_type);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// A line of the current arena ranking.
    /// </summary>
    public class CrosArenaBattleRank : SerializeAble
    {
        /// <summary>
        /// Rank position as a UInt16, written first, with range 0 to 65535.
        /// </summary>
        public ushort m_rankID;
        public ulong m_roleID;
        public string m_name = string.Empty;
        public string m_servername = string.Empty;
        public byte m_career;
        public ulong m_force;
        public uint m_arenaVal;

        /// <summary>
        /// Writes the rank, the role id, two strings, the career byte, force and arena value in
        /// that order. Any change must be matched in Deserialize and on the other end.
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
            MessageSerializer.Write_UInt32(writer, m_arenaVal);
            return (int)(writer.BaseStream.Position - pos);
        }

        /// <summary>
        /// Reads the fields in Serialize's order and returns the bytes consumed.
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
            m_arenaVal = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// The current arena ranking (reply to m_type 0).
    /// </summary>
    public class GS2U_CrosArenaBattleRanks : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_CrosArenaBattleRanks;

        /// <summary>
        /// Null until Deserialize assigns it from ReadList_CrosArenaBattleRank or a sender sets it.
        /// </summary>
        public List<CrosArenaBattleRank> m_ranks;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_CrosArenaBattleRanks msg = new GS2U_CrosArenaBattleRanks();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_CrosArenaBattleRanks;
        }

        /// <summary>
        /// The body is only the encoded list.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.WriteList_CrosArenaBattleRank(writer, m_ranks);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_ranks = MessageSerializer.ReadList_CrosArenaBattleRank(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// A line of the arena history: who was on top at server time m_time.
    /// </summary>
    public class CrosArenaBattleHighRank : SerializeAble
    {
        /// <summary>
        /// Time as a UInt32, written first.
        /// </summary>
        public uint m_time;
        public ulong m_roleID;
        public string m_name = string.Empty;
        public string m_servername = string.Empty;
        public byte m_career;
        public ulong m_force;
        public uint m_arenaVal;

        /// <summary>
        /// Same layout as CrosArenaBattleRank except that the first field is a UInt32 time, not a
        /// UInt16 rank. The first fields differ by two bytes, so reading one record type as the
        /// other shifts every later field.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_time);
            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_String(writer, m_name);
            MessageSerializer.Write_String(writer, m_servername);
            MessageSerializer.Write_Byte(writer, m_career);
            MessageSerializer.Write_UInt64(writer, m_force);
            MessageSerializer.Write_UInt32(writer, m_arenaVal);
            return (int)(writer.BaseStream.Position - pos);
        }

        /// <summary>
        /// Reads in Serialize's order and returns the bytes consumed.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_time = MessageSerializer.Read_UInt32(reader);
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);
            m_servername = MessageSerializer.Read_String(reader);
            m_career = MessageSerializer.Read_Byte(reader);
            m_force = MessageSerializer.Read_UInt64(reader);
            m_arenaVal = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// The arena history (reply to m_type 1).
    /// </summary>
    public class GS2U_CrosArenaBattleHighRanks : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_CrosArenaBattleHighRanks;

        /// <summary>
        /// Null until Deserialize assigns it from ReadList_CrosArenaBattleHighRank or a sender sets
        /// it.
        /// </summary>
        public List<CrosArenaBattleHighRank> m_ranks;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_CrosArenaBattleHighRanks msg = new GS2U_CrosArenaBattleHighRanks();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_CrosArenaBattleHighRanks;
        }

        /// <summary>
        /// Writes the list as the whole body.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.WriteList_CrosArenaBattleHighRank(writer, m_ranks);
            return (int)(writer.BaseStream.Position - pos);
        }

        /// <summary>
        /// Reads the whole body as one list through the matching ReadList_ helper.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_ranks = MessageSerializer.ReadList_CrosArenaBattleHighRank(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// The player opened the one-on-one ladder.
    /// </summary>
    public class U2GS_OpenLadder1v1 : BaseMessage
    {
        /// <summary>
        /// Like the other empty requests, this message is identified by its type alone.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_OpenLadder1v1;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_OpenLadder1v1;
        }

        /// <summary>
        /// Writes no bytes and returns 0.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - pos);
        }

        /// <summary>
        /// Consumes no bytes and returns 0, leaving the reader's position unchanged.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            return (int)(reader.BaseStream.Position - pos);
        }
    }
}
