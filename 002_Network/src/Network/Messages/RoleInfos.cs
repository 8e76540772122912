/*
 * Three record types that travel inside server-to-client messages: a character entry in the
 * account's role list, a monster or carrier seen in the world, and a ladder opponent. Each is a
 * SerializeAble that writes its fields through MessageSerializer in declaration order and reads
 * them back in exactly that order, so the two methods of a class together define one wire layout
 * that must match the server's. Both methods return how many bytes they moved, measured from the
 * stream position before and after, so nothing in them depends on where the stream starts.
 */
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
    /// <summary>
    /// One role of the account in GS2U_UserPlayerList: what the select screen shows (name, level,
    /// career, the map it stands on and the one before) and what its model is built from.
    /// </summary>
    public class UserPlayerData : SerializeAble
    {
        /// <summary>
        /// The field order here matches the order both methods use. Moving a declaration changes
        /// nothing on the wire, but moving a call in only one of the two methods shifts every field
        /// after it.
        /// </summary>
        public ulong m_roleID;
        /// <summary>
        /// Starts empty rather than null, so a UserPlayerData built by hand and serialized before
        /// m_name is set still passes a string to Write_String.
        /// </summary>
        public string m_name = string.Empty;
        public ushort m_level;
        public sbyte m_career;
        public bool m_canRename;
        public uint m_mapID;
        public uint m_oldMapID;
        public byte m_wingLevel;
        /// <summary>
        /// The three lists start null and are filled only by Deserialize. Code that builds this
        /// object in order to serialize it must set them, since what the list writers do with null
        /// is left to MessageSerializer.
        /// </summary>
        public List<visibleEquip> m_visible_equips;
        public List<ushort> m_fashionList;
        public List<refineLevel> m_refine_levels;

        public override int Serialize(BinaryWriter writer)
        {
            // The start position is kept so the return value counts only the bytes this call
            // wrote. If the stream stands at 100 before and 131 after, 31 is returned, even when
            // earlier data sits in the same stream.
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_String(writer, m_name);
            MessageSerializer.Write_UInt16(writer, m_level);
            MessageSerializer.Write_SByte(writer, m_career);
            MessageSerializer.Write_Boolean(writer, m_canRename);
            MessageSerializer.Write_UInt32(writer, m_mapID);
            MessageSerializer.Write_UInt32(writer, m_oldMapID);
            MessageSerializer.Write_Byte(writer, m_wingLevel);
            // The lists come after all the scalar fields, and each writer is typed by element
            // kind. Swapping two of these calls would make Deserialize read fashion ids as
            // equipment records.
            MessageSerializer.WriteList_visibleEquip(writer, m_visible_equips);
            MessageSerializer.WriteList_UInt16(writer, m_fashionList);
            MessageSerializer.WriteList_refineLevel(writer, m_refine_levels);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            // Reads must follow the sequence Serialize writes, because each read advances the
            // stream; one call out of place shifts every field after it.
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);
            m_level = MessageSerializer.Read_UInt16(reader);
            m_career = MessageSerializer.Read_SByte(reader);
            m_canRename = MessageSerializer.Read_Boolean(reader);
            m_mapID = MessageSerializer.Read_UInt32(reader);
            m_oldMapID = MessageSerializer.Read_UInt32(reader);
            m_wingLevel = MessageSerializer.Read_Byte(reader);
            // Each list field is replaced by whatever the reader returns; earlier contents are not
            // merged.
            m_visible_equips = MessageSerializer.ReadList_visibleEquip(reader);
            m_fashionList = MessageSerializer.ReadList_UInt16(reader);
            m_refine_levels = MessageSerializer.ReadList_refineLevel(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// A monster or carrier (m_type) in GS2U_MonsterList. m_usercode is the carrier's user; the low 16
    /// bits of m_groupID are the plane id.
    /// </summary>
    public class LookInfoMonster : SerializeAble
    {
        public ulong m_code;
        public uint m_id;
        public byte m_type;
        public string m_name = string.Empty;
        public ulong m_usercode;
        public float m_x;
        public float m_y;
        public float m_rotW;
        public float m_targetX;
        public float m_targetY;
        public float m_move_speed;
        public byte m_moveStatus;
        public byte m_hp_per;
        public sbyte m_camp;
        public float m_attack_speed;
        public ushort m_level;
        public ulong m_groupID;
        public ulong m_guildID;
        /// <summary>
        /// A BuffBaseInfo_List rather than a List&lt;T&gt;; it goes through the BuffBaseInfo list
        /// helpers and is the last field in both methods.
        /// </summary>
        public BuffBaseInfo_List m_buffs;

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_code);
            MessageSerializer.Write_UInt32(writer, m_id);
            MessageSerializer.Write_Byte(writer, m_type);
            MessageSerializer.Write_String(writer, m_name);
            MessageSerializer.Write_UInt64(writer, m_usercode);
            // m_x, m_y and m_rotW, then m_targetX, m_targetY and m_move_speed, are written as six
            // floats in a row, so only their order tells Deserialize which is which.
            MessageSerializer.Write_Single(writer, m_x);
            MessageSerializer.Write_Single(writer, m_y);
            MessageSerializer.Write_Single(writer, m_rotW);
            MessageSerializer.Write_Single(writer, m_targetX);
            MessageSerializer.Write_Single(writer, m_targetY);
            MessageSerializer.Write_Single(writer, m_move_speed);
            MessageSerializer.Write_Byte(writer, m_moveStatus);
            MessageSerializer.Write_Byte(writer, m_hp_per);
            MessageSerializer.Write_SByte(writer, m_camp);
            MessageSerializer.Write_Single(writer, m_attack_speed);
            MessageSerializer.Write_UInt16(writer, m_level);
            MessageSerializer.Write_UInt64(writer, m_groupID);
            MessageSerializer.Write_UInt64(writer, m_guildID);
            MessageSerializer.WriteList_BuffBaseInfo(writer, m_buffs);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            // Like Serialize, this returns the distance the stream moved, so the count varies from
            // entry to entry with the length of m_name.
            long pos = reader.BaseStream.Position;
            m_code = MessageSerializer.Read_UInt64(reader);
            m_id = MessageSerializer.Read_UInt32(reader);
            m_type = MessageSerializer.Read_Byte(reader);
            m_name = MessageSerializer.Read_String(reader);
            m_usercode = MessageSerializer.Read_UInt64(reader);
            m_x = MessageSerializer.Read_Single(reader);
            m_y = MessageSerializer.Read_Single(reader);
            m_rotW = MessageSerializer.Read_Single(reader);
            m_targetX = MessageSerializer.Read_Single(reader);
            m_targetY = MessageSerializer.Read_Single(reader);
            m_move_speed = MessageSerializer.Read_Single(reader);
            m_moveStatus = MessageSerializer.Read_Byte(reader);
            m_hp_per = MessageSerializer.Read_Byte(reader);
            m_camp = MessageSerializer.Read_SByte(reader);
            m_attack_speed = MessageSerializer.Read_Single(reader);
            m_level = MessageSerializer.Read_UInt16(reader);
            m_groupID = MessageSerializer.Read_UInt64(reader);
            m_guildID = MessageSerializer.Read_UInt64(reader);
            m_buffs = MessageSerializer.ReadList_BuffBaseInfo(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// One opponent the ladder offers in GS2U_LadderTargetList.
    /// </summary>
    public class LadderTargetInfo : SerializeAble
    {
        /// <summary>
        /// Repeats the leading roleID, name, level and career layout of UserPlayerData, then adds
        /// m_ranksort and m_fightingCapacity.
        /// </summary>
        public ulong m_roleID;
        public string m_name = string.Empty;
        public ushort m_level;
        public sbyte m_career;
        public uint m_ranksort;
        public uint m_fightingCapacity;

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_String(writer, m_name);
            MessageSerializer.Write_UInt16(writer, m_level);
            MessageSerializer.Write_SByte(writer, m_career);
            MessageSerializer.Write_UInt32(writer, m_ranksort);
            MessageSerializer.Write_UInt32(writer, m_fightingCapacity);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);
            m_level = MessageSerializer.Read_UInt16(reader);
            m_career = MessageSerializer.Read_SByte(reader);
            m_ranksort = MessageSerializer.Read_UInt32(reader);
            m_fightingCapacity = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }
}
