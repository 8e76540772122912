/*
 * Defines the binary layouts of messages sent between a client and a server, along with the nested
 * records those messages carry. Classes prefixed GS2U are receive-only: each has a static Create
 * factory and a Deserialize override. Classes prefixed U2GS are send-only and override only
 * Serialize. PetSwitch, PetSkillReplace and PetReName do both. Each record's fields go through
 * MessageSerializer helpers, including list and single-record helpers, so the order of statements
 * in a method is the byte order on the wire. Every Serialize and Deserialize returns how far it
 * moved the underlying stream.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
    //角色称号更新
    public class GS2U_NpcTitleChange : BaseMessage
    {
        /// <summary>
        /// ID holds the same value that GetId returns. Nothing ties the two together, so when
        /// changing either one, change both.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_NpcTitleChange;
        public List<NpcTitle> m_npclists;//3-获得称号的NPC及对应称号类型
        public GS2U_NpcTitleChange()
        {
        }

        /// <summary>
        /// Builds an empty instance and fills it from the reader. The byte count returned by
        /// Deserialize is discarded, so a caller that needs it must compare the stream position
        /// before and after.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_NpcTitleChange message = new GS2U_NpcTitleChange();
            message.Deserialize(s);
            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_NpcTitleChange;
        }

        /// <summary>
        /// Consumption is measured as the change in BaseStream.Position, which throws on streams
        /// that do not support Position. For example, a read that starts at position 40 and ends at
        /// 52 returns 12. The long difference is narrowed to int.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            var startPos = reader.BaseStream.Position;
            // The entire payload is one list. Its count encoding and element layout are decided by
            // MessageSerializer, and every byte the helper reads counts toward the returned total
            // because it advances the same stream.
            m_npclists = MessageSerializer.ReadList_NpcTitle(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    };

    /// <summary>
    /// Pairs a byte key with a float value. It is the element type of the property lists in
    /// PetBaseInfo, GS2U_PetAddAttaRes and GS2U_PetAttaSaveRes.
    /// </summary>
    public class AddProp : SerializeAble
    {
        public byte m_prop;
        public float m_value;

        public AddProp()
        {
        }

        /// <summary>
        /// There are no field tags; the reader relies on position alone. Serialize and Deserialize
        /// must therefore visit the fields in the same order. Swapping the byte and float in only
        /// one of them would misread both values.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            var start_pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_prop);
            MessageSerializer.Write_Single(writer, m_value);
            return (int)(writer.BaseStream.Position - start_pos);
        }
        public override int Deserialize(BinaryReader reader)
        {
            var start_pos = reader.BaseStream.Position;
            m_prop = MessageSerializer.Read_Byte(reader);
            m_value = MessageSerializer.Read_Single(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    };

    /// <summary>
    /// Six scalar fields in a fixed order. m_petSkillIsUnlock is a byte rather than a bool, so all
    /// byte values pass through unchanged, and interpreting them is left to the code that reads the
    /// field.
    /// </summary>
    public class PetSkillBaseInfo : SerializeAble
    {
        public byte m_petSkillIndex;
        public ushort m_petSkillId;
        public ushort m_petSkillCd;
        public byte m_petSkillType;
        public byte m_petSkillLv;
        public byte m_petSkillIsUnlock;

        public PetSkillBaseInfo()
        {
        }

        /// <summary>
        /// Writes the fields in declaration order. The returned count is the stream delta, so if
        /// the writer starts at position 0 and ends at 8, it returns 8.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            var start_pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_petSkillIndex);
            MessageSerializer.Write_UInt16(writer, m_petSkillId);
            MessageSerializer.Write_UInt16(writer, m_petSkillCd);
            MessageSerializer.Write_Byte(writer, m_petSkillType);
            MessageSerializer.Write_Byte(writer, m_petSkillLv);
            MessageSerializer.Write_Byte(writer, m_petSkillIsUnlock);
            return (int)(writer.BaseStream.Position - start_pos);
        }
        /// <summary>
        /// Mirrors Serialize field for field. If the MessageSerializer read and write helpers are
        /// symmetric, the count returned here equals the count Serialize returned for the same
        /// record.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            var start_pos = reader.BaseStream.Position;
            m_petSkillIndex = MessageSerializer.Read_Byte(reader);
            m_petSkillId = MessageSerializer.Read_UInt16(reader);
            m_petSkillCd = MessageSerializer.Read_UInt16(reader);
            m_petSkillType = MessageSerializer.Read_Byte(reader);
            m_petSkillLv = MessageSerializer.Read_Byte(reader);
            m_petSkillIsUnlock = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    };

    /// <summary>
    /// A variable-length record: a list and a string sit between fixed fields, and a second list
    /// comes last. Where m_petRaw, m_petTime and m_petProps fall in the stream depends on the skill
    /// count and the name length, so nothing after m_skillList can be located without reading
    /// everything before it.
    /// </summary>
    public class PetBaseInfo : SerializeAble
    {
        public ushort m_petID;
        public byte m_petStar;
        public byte m_status;
        /// <summary>
        /// The constructor does not create this list. It stays null until Deserialize assigns it or
        /// a caller sets it before Serialize. The same holds for m_petProps.
        /// </summary>
        public List<PetSkillBaseInfo> m_skillList;
        /// <summary>
        /// Starts as an empty string rather than null, so a newly constructed record passes a
        /// non-null name to Write_String.
        /// </summary>
        public string m_petName = string.Empty;
        public byte m_petRaw;
        public UInt64 m_petTime;
        public List<AddProp> m_petProps;

        public PetBaseInfo()
        {
        }

        public override int Serialize(BinaryWriter writer)
        {
            // The returned count covers the nested lists and the string as well as the scalars,
            // because every helper writes to the same stream.
            var start_pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_petID);
            MessageSerializer.Write_Byte(writer, m_petStar);
            MessageSerializer.Write_Byte(writer, m_status);
            // The list helper writes each PetSkillBaseInfo in turn, so this record's size grows
            // with the number of skills.
            MessageSerializer.WriteList_PetSkillBaseInfo(writer, m_skillList);
            MessageSerializer.Write_String(writer, m_petName);
            MessageSerializer.Write_Byte(writer, m_petRaw);
            MessageSerializer.Write_UInt64(writer, m_petTime);
            MessageSerializer.WriteList_AddProp(writer, m_petProps);
            return (int)(writer.BaseStream.Position - start_pos);
        }
        public override int Deserialize(BinaryReader reader)
        {
            // Reads in exactly the order Serialize writes. Moving a line here without making the
            // same move in Serialize would shift every later field, including both lists.
            var start_pos = reader.BaseStream.Position;
            m_petID = MessageSerializer.Read_UInt16(reader);
            m_petStar = MessageSerializer.Read_Byte(reader);
            m_status = MessageSerializer.Read_Byte(reader);
            m_skillList = MessageSerializer.ReadList_PetSkillBaseInfo(reader);
            // Replaces the empty default with whatever Read_String returns.
            m_petName = MessageSerializer.Read_String(reader);
            m_petRaw = MessageSerializer.Read_Byte(reader);
            m_petTime = MessageSerializer.Read_UInt64(reader);
            m_petProps = MessageSerializer.ReadList_AddProp(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    };

    /// <summary>
    /// Has only two byte fields and no length prefix. It appears both as a list element in
    /// GS2U_PetEquipInfoList and as the single record in GS2U_PetStrAck, so changing its layout
    /// affects both messages.
    /// </summary>
    public class PetEquipInfo : SerializeAble
    {
        public byte m_equipID;
        public byte m_equipLv;

        public PetEquipInfo()
        {
        }

        public override int Serialize(BinaryWriter writer)
        {
            var start_pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_equipID);
            MessageSerializer.Write_Byte(writer, m_equipLv);
            return (int)(writer.BaseStream.Position - start_pos);
        }
        public override int Deserialize(BinaryReader reader)
        {
            var start_pos = reader.BaseStream.Position;
            m_equipID = MessageSerializer.Read_Byte(reader);
            m_equipLv = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    };

    //----------------------------------------------------
    // 请求宠物装备列表
    public class GS2U_PetEquipInfoList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PetEquipInfoList;
        /// <summary>
        /// Null on a new instance. Each Deserialize call assigns it again, so calling Deserialize
        /// twice on one instance keeps only the second list.
        /// </summary>
        public List<PetEquipInfo> m_petEquipInfoList;
        public GS2U_PetEquipInfoList()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PetEquipInfoList message = new GS2U_PetEquipInfoList();
            message.Deserialize(s);
            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_PetEquipInfoList;
        }

        public override int Deserialize(BinaryReader reader)
        {
            var start_pos = reader.BaseStream.Position;
            m_petEquipInfoList = MessageSerializer.ReadList_PetEquipInfo(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    };

    // 宠物基本数据
    public class GS2U_PetBaseInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PetBaseInfo;
        /// <summary>
        /// Null until Deserialize runs, because the constructor creates nothing.
        /// </summary>
        public PetBaseInfo m_info;
        public GS2U_PetBaseInfo()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PetBaseInfo message = new GS2U_PetBaseInfo();
            message.Deserialize(s);
            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_PetBaseInfo;
        }

        public override int Deserialize(BinaryReader reader)
        {
            var start_pos = reader.BaseStream.Position;
            // Uses the Read_PetBaseInfo helper rather than m_info.Deserialize, since m_info is
            // still null on a fresh instance. The helper's return value supplies the object.
            m_info = MessageSerializer.Read_PetBaseInfo(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    };

    // 查询宠物数据
    public class GS2U_PetInfoList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PetInfoList;
        public List<PetBaseInfo> m_petInfoList;
        public GS2U_PetInfoList()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PetInfoList message = new GS2U_PetInfoList();
            message.Deserialize(s);
            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_PetInfoList;
        }

        public override int Deserialize(BinaryReader reader)
        {
            var start_pos = reader.BaseStream.Position;
            // Each element is a variable-length PetBaseInfo, so the list's total size depends on
            // every pet's skills, name and properties, not just on the pet count.
            m_petInfoList = MessageSerializer.ReadList_PetBaseInfo(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    };

    /// <summary>
    /// One class serves both directions: Serialize for sending, Create and Deserialize for
    /// receiving. The whole payload is a single ushort, so both methods must change together to
    /// stay compatible.
    /// </summary>
    public class PetSwitch : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_PetSwitch;
        public ushort m_petId;

        public PetSwitch()
        {

        }

        public static BaseMessage Create(BinaryReader s)
        {
            PetSwitch message = new PetSwitch();
            message.Deserialize(s);
            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_PetSwitch;
        }
        /// <summary>
        /// Writes only m_petId. The base-class header, if any, is not written here.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            var start_pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_petId);
            return (int)(writer.BaseStream.Position - start_pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            var start_pos = reader.BaseStream.Position;
            m_petId = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    };

    // ----------------------------------------------------
    // 保留宠物进化所需号
    public class U2GS_UpStartPet : BaseMessage
    {
        /// <summary>
        /// Send-only, with no Create or Deserialize override. The payload is the one ushort written
        /// by Serialize.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_UpStartPet;
        public ushort m_petID;
        public U2GS_UpStartPet()
        {

        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_UpStartPet;
        }
        public override int Serialize(BinaryWriter writer)
        {
            var start_pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_petID);
            return (int)(writer.BaseStream.Position - start_pos);
        }
    };

    /// <summary>
    /// Has the same layout as U2GS_UpStartPet; only the MessageType distinguishes the two.
    /// </summary>
    public class U2GS_RawPet : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RawPet;
        public ushort m_petID;
        public U2GS_RawPet()
        {

        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RawPet;
        }
        public override int Serialize(BinaryWriter writer)
        {
            var start_pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_petID);
            return (int)(writer.BaseStream.Position - start_pos);
        }
    };

    // 宠物进化结果
    public class GS2U_UpStartPetResult : BaseMessage
    {
        /// <summary>
        /// Read order is ushort, byte, ushort. Because a byte sits between the two ushorts, the
        /// fields cannot be reordered or grouped by type without changing the wire format.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_UpStartPetResult;
        public ushort m_petID;
        public byte m_curStar;
        public ushort m_petSkillID;
        public GS2U_UpStartPetResult()
        {

        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_UpStartPetResult message = new GS2U_UpStartPetResult();
            message.Deserialize(s);
            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_UpStartPetResult;
        }

        public override int Deserialize(BinaryReader reader)
        {
            var start_pos = reader.BaseStream.Position;
            m_petID = MessageSerializer.Read_UInt16(reader);
            m_curStar = MessageSerializer.Read_Byte(reader);
            m_petSkillID = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    };

    // 宠物转性结果
    public class GS2U_RawPetResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RawPetResult;
        public ushort m_petID;
        public byte m_curRaw;
        public GS2U_RawPetResult()
        {

        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_RawPetResult message = new GS2U_RawPetResult();
            message.Deserialize(s);
            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RawPetResult;
        }

        /// <summary>
        /// Reads a ushort followed by a byte. Nothing in the method checks m_curRaw's range, so any
        /// byte value is accepted.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            var start_pos = reader.BaseStream.Position;
            m_petID = MessageSerializer.Read_UInt16(reader);
            m_curRaw = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    };

    // 宠物技能被动触发
    public class U2GS_PetSkillCast : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_PetSkillCast;
        public ushort m_petID;
        /// <summary>
        /// Stays null until a caller assigns it. Serialize passes whatever reference is set, as-is,
        /// to WriteList_UInt16.
        /// </summary>
        public List<ushort> m_skillIDs;

        public U2GS_PetSkillCast()
        {

        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_PetSkillCast;
        }
        public override int Serialize(BinaryWriter writer)
        {
            // Writes the pet id first and the list second. The reading side must expect the ushort
            // before the list's own encoding.
            var start_pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_petID);
            MessageSerializer.WriteList_UInt16(writer, m_skillIDs);
            return (int)(writer.BaseStream.Position - start_pos);
        }
    };

    /// <summary>
    /// Three ushorts. The level here is a ushort, while PetSkillBaseInfo stores its level as a
    /// byte, so the two records cannot share level-parsing code without a conversion.
    /// </summary>
    public class PetSkillCastResult : SerializeAble
    {
        public ushort m_oldSkillID;
        public ushort m_newSkillID;
        public ushort m_newSkillLevel;

        public PetSkillCastResult()
        {
        }

        public override int Serialize(BinaryWriter writer)
        {
            var start_pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_oldSkillID);
            MessageSerializer.Write_UInt16(writer, m_newSkillID);
            MessageSerializer.Write_UInt16(writer, m_newSkillLevel);
            return (int)(writer.BaseStream.Position - start_pos);
        }
        public override int Deserialize(BinaryReader reader)
        {
            var start_pos = reader.BaseStream.Position;
            m_oldSkillID = MessageSerializer.Read_UInt16(reader);
            m_newSkillID = MessageSerializer.Read_UInt16(reader);
            m_newSkillLevel = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    };

    // 宠物技能洗练结果
    public class GS2U_PetSkillCastResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PetSkillCastResult;
        public ushort m_petID;
        public List<PetSkillCastResult> m_skillList;
        public GS2U_PetSkillCastResult()
        {

        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PetSkillCastResult message = new GS2U_PetSkillCastResult();
            message.Deserialize(s);
            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_PetSkillCastResult;
        }

        public override int Deserialize(BinaryReader reader)
        {
            var start_pos = reader.BaseStream.Position;
            m_petID = MessageSerializer.Read_UInt16(reader);
            // Read after m_petID. Each element consumes its three ushorts in
            // PetSkillCastResult.Deserialize order.
            m_skillList = MessageSerializer.ReadList_PetSkillCastResult(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    };

    /// <summary>
    /// Has the same single-ushort layout as PetSwitch and, like it, works in both directions.
    /// </summary>
    public class PetSkillReplace : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_PetSkillReplace;
        public ushort m_petID;
        public PetSkillReplace()
        {

        }

        public static BaseMessage Create(BinaryReader s)
        {
            PetSkillReplace message = new PetSkillReplace();
            message.Deserialize(s);
            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_PetSkillReplace;
        }
        public override int Serialize(BinaryWriter writer)
        {
            var start_pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_petID);
            return (int)(writer.BaseStream.Position - start_pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            var start_pos = reader.BaseStream.Position;
            m_petID = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    };

    // ----------------------------------------------------
    // 宠物上瞎
    public class U2GS_OnMountPet : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_OnMountPet;
        /// <summary>
        /// Carries no fields, so the class exists only to send this MessageType. The same holds for
        /// U2GS_OffMountPet, U2GS_ShowMountPet, U2GS_HideMountPet and U2GS_RequstReward.
        /// </summary>
        public U2GS_OnMountPet()
        {

        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_OnMountPet;
        }
        /// <summary>
        /// Nothing is written, so the start and end positions match and Serialize returns 0.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            var start_pos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - start_pos);
        }
    };

    public class U2GS_OffMountPet : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_OffMountPet;
        public U2GS_OffMountPet()
        {

        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_OffMountPet;
        }
        public override int Serialize(BinaryWriter writer)
        {
            var start_pos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - start_pos);
        }
    };

    public class U2GS_ShowMountPet : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ShowMountPet;
        public U2GS_ShowMountPet()
        {

        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ShowMountPet;
        }
        public override int Serialize(BinaryWriter writer)
        {
            var start_pos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - start_pos);
        }
    };

    public class U2GS_HideMountPet : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_HideMountPet;
        public U2GS_HideMountPet()
        {

        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_HideMountPet;
        }
        public override int Serialize(BinaryWriter writer)
        {
            var start_pos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - start_pos);
        }
    };

    // 宠物上瞎
    public class GS2U_OnMountPetAck : BaseMessage
    {
        /// <summary>
        /// Holds two ulongs followed by a ushort. m_ownerCode is read before m_petCode, and because
        /// both have the same type, swapping their read order would silently exchange the values
        /// instead of failing.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_OnMountPetAck;
        public ulong m_ownerCode;
        public ulong m_petCode;
        public ushort m_petId;
        public GS2U_OnMountPetAck()
        {

        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_OnMountPetAck message = new GS2U_OnMountPetAck();
            message.Deserialize(s);
            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_OnMountPetAck;
        }

        public override int Deserialize(BinaryReader reader)
        {
            var start_pos = reader.BaseStream.Position;
            m_ownerCode = MessageSerializer.Read_UInt64(reader);
            m_petCode = MessageSerializer.Read_UInt64(reader);
            m_petId = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    };

    // 宠物脱瞎
    public class GS2U_OffMountPetAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_OffMountPetAck;
        public ulong m_code;
        public float m_x;
        public float m_y;
        public GS2U_OffMountPetAck()
        {

        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_OffMountPetAck message = new GS2U_OffMountPetAck();
            message.Deserialize(s);
            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_OffMountPetAck;
        }

        /// <summary>
        /// Reads a ulong, then two Single values. m_x is read before m_y, and the two floats are
        /// interchangeable on the wire, so their order here is the only thing that keeps them
        /// apart.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            var start_pos = reader.BaseStream.Position;
            m_code = MessageSerializer.Read_UInt64(reader);
            m_x = MessageSerializer.Read_Single(reader);
            m_y = MessageSerializer.Read_Single(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    };

    // 宠物休眠
    public class GS2U_PetSleep : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PetSleep;
        public ulong m_code;

        public GS2U_PetSleep()
        {

        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PetSleep message = new GS2U_PetSleep();
            message.Deserialize(s);
            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_PetSleep;
        }

        /// <summary>
        /// The payload is a single ulong. It is read the same way as m_code in GS2U_OffMountPetAck
        /// and GS2U_PetReName.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            var start_pos = reader.BaseStream.Position;
            m_code = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    };

    //----------------------------------------------------
    // 宠物装备强化
    public class U2GS_PetStr : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_PetStr;
        public byte m_equipID;
        public byte m_type;//0-强化1-重置2-批量强化
        public U2GS_PetStr()
        {

        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_PetStr;
        }
        /// <summary>
        /// m_equipID is written before m_type. Both are single bytes, so the order is the only
        /// thing that distinguishes them.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            var start_pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_equipID);
            MessageSerializer.Write_Byte(writer, m_type);
            return (int)(writer.BaseStream.Position - start_pos);
        }

    };

    public class GS2U_PetStrAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PetStrAck;
        public PetEquipInfo m_petEquipInfo;
        public GS2U_PetStrAck()
        {

        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PetStrAck message = new GS2U_PetStrAck();
            message.Deserialize(s);
            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_PetStrAck;
        }

        /// <summary>
        /// Reads a single record through Read_PetEquipInfo, not a list, even though
        /// GS2U_PetEquipInfoList sends the same record type as a list.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            var start_pos = reader.BaseStream.Position;
            m_petEquipInfo = MessageSerializer.Read_PetEquipInfo(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    };

    // 宠物改名
    public class PetReName : BaseMessage
    {
        /// <summary>
        /// Works in both directions. The name string follows the ushort, so the message's length
        /// depends on how Write_String encodes the name.
        /// </summary>
        public const MessageType ID = MessageType.MSG_PetReName;
        public ushort m_petID;
        /// <summary>
        /// Defaults to an empty string rather than null before a name is set or read.
        /// </summary>
        public string m_name = string.Empty;
        public PetReName()
        {

        }

        public static BaseMessage Create(BinaryReader s)
        {
            PetReName message = new PetReName();
            message.Deserialize(s);
            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_PetReName;
        }
        public override int Serialize(BinaryWriter writer)
        {
            var start_pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_petID);
            MessageSerializer.Write_String(writer, m_name);
            return (int)(writer.BaseStream.Position - start_pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            var start_pos = reader.BaseStream.Position;
            m_petID = MessageSerializer.Read_UInt16(reader);
            m_name = MessageSerializer.Read_String(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    };

    // 宠物出战
    public class U2GS_PetBattle : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_PetBattle;
        public ushort m_petID;
        public byte m_status;
        public U2GS_PetBattle()
        {

        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_PetBattle;
        }
        /// <summary>
        /// Writes the pet id, then the status byte. GS2U_UpdatePetStatus reads the same two fields
        /// in the same order.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            var start_pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_petID);
            MessageSerializer.Write_Byte(writer, m_status);
            return (int)(writer.BaseStream.Position - start_pos);
        }
    };

    // 更新宠物状态
    public class GS2U_UpdatePetStatus : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_UpdatePetStatus;
        public ushort m_petID;
        public byte m_status;
        public GS2U_UpdatePetStatus()
        {

        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_UpdatePetStatus message = new GS2U_UpdatePetStatus();
            message.Deserialize(s);
            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_UpdatePetStatus;
        }

        public override int Deserialize(BinaryReader reader)
        {
            var start_pos = reader.BaseStream.Position;
            m_petID = MessageSerializer.Read_UInt16(reader);
            m_status = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    };

    // 宠物改名
    public class GS2U_PetReName : BaseMessage
    {
        /// <summary>
        /// Unlike PetReName, this message is keyed by a ulong m_code rather than a ushort pet id.
        /// The two layouts are not interchangeable, even though both end with a string.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_PetReName;
        public ulong m_code;
        public string m_name = string.Empty;
        public GS2U_PetReName()
        {

        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PetReName message = new GS2U_PetReName();
            message.Deserialize(s);
            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_PetReName;
        }

        public override int Deserialize(BinaryReader reader)
        {
            var start_pos = reader.BaseStream.Position;
            m_code = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    };

    // 宠物消失
    public class U2GS_PetDisapear : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_PetDisapear;
        public ulong m_code;
        public U2GS_PetDisapear()
        {

        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_PetDisapear;
        }
        /// <summary>
        /// The payload is only the ulong m_code.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            var start_pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_code);
            return (int)(writer.BaseStream.Position - start_pos);
        }
    };

    //---------------------------------------------------
    // 宠物资质查询
    public class U2GS_PetAddAtta : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_PetAddAtta;
        public ushort m_petID;
        public byte m_num;
        public U2GS_PetAddAtta()
        {

        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_PetAddAtta;
        }
        /// <summary>
        /// Writes the ushort pet id, then the byte m_num. The method itself places no limit on
        /// m_num beyond the byte range of 0 to 255.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            var start_pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_petID);
            MessageSerializer.Write_Byte(writer, m_num);
            return (int)(writer.BaseStream.Position - start_pos);
        }
    };

    public class GS2U_PetAddAttaRes : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PetAddAttaRes;
        public ushort m_petID;
        public List<AddProp> m_propList;

        public GS2U_PetAddAttaRes()
        {

        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PetAddAttaRes message = new GS2U_PetAddAttaRes();
            message.Deserialize(s);
            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_PetAddAttaRes;
        }

        /// <summary>
        /// Reads the pet id, then a list of AddProp pairs. GS2U_PetAttaSaveRes has an identical
        /// layout.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            var start_pos = reader.BaseStream.Position;
            m_petID = MessageSerializer.Read_UInt16(reader);
            m_propList = MessageSerializer.ReadList_AddProp(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    };

    // 宠物资质保存
    public class U2GS_PetAttaSave : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_PetAttaSave;
        public ushort m_petID;
        public U2GS_PetAttaSave()
        {

        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_PetAttaSave;
        }
        public override int Serialize(BinaryWriter writer)
        {
            var start_pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_petID);
            return (int)(writer.BaseStream.Position - start_pos);
        }
    };

    public class GS2U_PetAttaSaveRes : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PetAttaSaveRes;
        public ushort m_petID;
        public List<AddProp> m_propList;
        public GS2U_PetAttaSaveRes()
        {

        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PetAttaSaveRes message = new GS2U_PetAttaSaveRes();
            message.Deserialize(s);
            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_PetAttaSaveRes;
        }

        /// <summary>
        /// Same byte layout as GS2U_PetAddAttaRes; only the MessageType separates the two.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            var start_pos = reader.BaseStream.Position;
            m_petID = MessageSerializer.Read_UInt16(reader);
            m_propList = MessageSerializer.ReadList_AddProp(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    };

    //---------------------------------------------------
    // 玩家更新图鉴列表
    public class CatalogNode : SerializeAble
    {
        /// <summary>
        /// Pairs a ushort id with a byte level and is written in that order. It has no length
        /// prefix of its own.
        /// </summary>
        public ushort m_id;
        public byte m_starLevel; // 星级

        public CatalogNode()
        {
        }

        public override int Serialize(BinaryWriter writer)
        {
            var start_pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_id);
            MessageSerializer.Write_Byte(writer, m_starLevel);
            return (int)(writer.BaseStream.Position - start_pos);
        }
        public override int Deserialize(BinaryReader reader)
        {
            var start_pos = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt16(reader);
            m_starLevel = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    };

    public class GS2U_UpdateCatalogList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_UpdateCatalogList;
        /// <summary>
        /// Although the existing comment describes key-value pairs, this is a list, not a
        /// dictionary. Duplicate ids in the payload are kept as separate entries rather than
        /// merged.
        /// </summary>
        public List<CatalogNode> m_catalogList; // 图鉴ID列 key - ID, value - 星级
        public GS2U_UpdateCatalogList()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_UpdateCatalogList message = new GS2U_UpdateCatalogList();
            message.Deserialize(s);
            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_UpdateCatalogList;
        }

        public override int Deserialize(BinaryReader reader)
        {
            var start_pos = reader.BaseStream.Position;
            m_catalogList = MessageSerializer.ReadList_CatalogNode(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    };

    //玩家请求领取总体奖励
    public class U2GS_RequstReward : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequstReward;
        public U2GS_RequstReward()
        {

        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequstReward;
        }

        public override int Serialize(BinaryWriter writer)
        {
            var start_pos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - start_pos);
        }
    };

    //服务器返回奖励等级存储
    public class GS2U_AckRewardLevel : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_AckRewardLevel;
        public byte m_rewardLevel;

        public GS2U_AckRewardLevel()
        {

        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_AckRewardLevel message = new GS2U_AckRewardLevel();
            message.Deserialize(s);
            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_AckRewardLevel;
        }

        /// <summary>
        /// Reads one byte, so the value is always between 0 and 255.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            var start_pos = reader.BaseStream.Position;
            m_rewardLevel = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    };

    public class U2GS_StandSort : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_StandSort;
        /// <summary>
        /// The ids are written in list order, so the position of each id in this list is the
        /// ordering being sent.
        /// </summary>
        public List<ushort> m_petList;
        public U2GS_StandSort()
        {

        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_StandSort;
        }
        public override int Serialize(BinaryWriter writer)
        {
            var start_pos = writer.BaseStream.Position;
            MessageSerializer.WriteList_UInt16(writer, m_petList);
            return (int)(writer.BaseStream.Position - start_pos);
        }

    };

    public class GS2U_AckStandSort : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_AckStandSort;
        public List<ushort> m_petList;
        public GS2U_AckStandSort()
        {

        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_AckStandSort message = new GS2U_AckStandSort();
            message.Deserialize(s);
            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_AckStandSort;
        }

        /// <summary>
        /// Reads a ushort list in the same form that U2GS_StandSort writes, so the two messages
        /// share a payload layout.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            var start_pos = reader.BaseStream.Position;
            m_petList = MessageSerializer.ReadList_UInt16(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    }

    public class GS2U_UpdatePower : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_UpdatePower;
        /// <summary>
        /// A signed 32-bit value read with Read_Int32, so negative numbers arrive unchanged rather
        /// than being clamped.
        /// </summary>
        public int m_power;
        public GS2U_UpdatePower()
        {

        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_UpdatePower message = new GS2U_UpdatePower();
            message.Deserialize(s);
            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_UpdatePower;
        }

        public override int Deserialize(BinaryReader reader)
        {
            var start_pos = reader.BaseStream.Position;
            m_power = MessageSerializer.Read_Int32(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    }

};
