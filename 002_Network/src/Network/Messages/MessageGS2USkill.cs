/*
 * Describes the skill-related messages. SkillInfo, SkillSlotInfo and OpenSlot are SerializeAble
 * records with no MessageType of their own. They travel inside BaseMessage types, singly or as
 * lists, through MessageSerializer helpers named after them. Server-to-client types are read by
 * calling Create, which runs Deserialize. Client-to-server types here only implement Serialize.
 * Every method reads or writes its fields strictly in sequence and returns the stream position
 * delta. The order of the calls is therefore the wire layout, and reordering any line shifts every
 * field after it.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Network.Messages
{
    /// <summary>
    /// A nested record rather than a message. It carries a skill's id, level and remaining cooldown
    /// and is moved by MessageSerializer's SkillInfo helpers.
    /// </summary>
    public class SkillInfo : SerializeAble
    {
        public uint m_id;
        public uint m_level;
        public uint m_remainCD;
        public SkillInfo()
        {
            
        }

        /// <summary>
        /// Writes id, level and remaining cooldown in that order. Deserialize reads the same three
        /// in the same order, so any change must be made to both methods together.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long originalPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_id);
            MessageSerializer.Write_UInt32(writer, m_level);
            MessageSerializer.Write_UInt32(writer, m_remainCD);
            return (int)(writer.BaseStream.Position - originalPos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt32(reader);
            m_level = MessageSerializer.Read_UInt32(reader);
            m_remainCD = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }

    /// <summary>
    /// Carries only id and level, with no remaining cooldown, so its layout differs from SkillInfo
    /// and the two cannot be read in place of each other.
    /// </summary>
    public class GS2U_SkillInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_SkillInfo;
        public uint m_id;
        public uint m_level;
        public GS2U_SkillInfo() { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_SkillInfo newVar = new GS2U_SkillInfo();
            // Fills the new instance from the reader's current position. The count Deserialize
            // returns is not used here.
            newVar.Deserialize(s);
            return newVar;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_SkillInfo;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            // Reads id then level. Nothing else is consumed, so a sender that appended a cooldown
            // would leave those bytes unread in the stream.
            m_id = MessageSerializer.Read_UInt32(reader);
            m_level = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }

    public class U2GS_UpSkill : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_UpSkill;
        public uint m_id;
        public U2GS_UpSkill() { }
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_UpSkill;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long originalPos = writer.BaseStream.Position;
            // The skill id is the only payload. The returned count is whatever MessageSerializer
            // writes for one uint.
            MessageSerializer.Write_UInt32(writer, m_id);
            return (int)(writer.BaseStream.Position - originalPos);
        }
    }

    public class GS2U_SkillInfoList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_SkillInfoList;
        public ulong m_code;
        public List<SkillInfo> m_skillInfoList;
        public GS2U_SkillInfoList() { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_SkillInfoList newVar = new GS2U_SkillInfoList();
            newVar.Deserialize(s);
            return newVar;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_SkillInfoList;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            // m_code is read before the list. If the order were swapped, the leading bytes would
            // be taken as list data.
            m_code = MessageSerializer.Read_UInt64(reader);
            // The list is replaced wholesale with whatever ReadList_SkillInfo returns. The
            // returned count covers the list as well, e.g. positions 64 to 140 give 76.
            m_skillInfoList = MessageSerializer.ReadList_SkillInfo(reader);
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }
    #region
    public class U2GS_UpgradeSkill_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_UpgradeSkill_Request;
        public uint m_skillId;
        public U2GS_UpgradeSkill_Request() { }
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_UpgradeSkill_Request;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long originalPos = writer.BaseStream.Position;
            // Only m_skillId is sent.
            MessageSerializer.Write_UInt32(writer, m_skillId);
            return (int)(writer.BaseStream.Position - originalPos);
        }
    }
    public class GS2U_UpgradeSkill_Result : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_UpgradeSkill_Result;
        public uint m_resultCode;
        public SkillInfo m_skillinfo;
        public GS2U_UpgradeSkill_Result() { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_UpgradeSkill_Result newVar = new GS2U_UpgradeSkill_Result();
            newVar.Deserialize(s);
            return newVar;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_UpgradeSkill_Result;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            // The result code comes first, then a full SkillInfo record obtained from
            // Read_SkillInfo, which is stored as returned.
            m_resultCode = MessageSerializer.Read_UInt32(reader);
            m_skillinfo = MessageSerializer.Read_SkillInfo(reader);
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }

    /// <summary>
    /// Pairs a slot index with a skill id. It is shared by the three slot-list messages and by both
    /// the change-slot request and the change-slot result.
    /// </summary>
    public class SkillSlotInfo : SerializeAble
    {
        public uint m_index;
        public uint m_skillID;
        public SkillSlotInfo()
        {

        }
        /// <summary>
        /// Writes index then skill id. Deserialize uses the same order.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long originalPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_index);
            MessageSerializer.Write_UInt32(writer, m_skillID);
            return (int)(writer.BaseStream.Position - originalPos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            m_index = MessageSerializer.Read_UInt32(reader);
            m_skillID = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }

    /// <summary>
    /// Same wire layout as GS2U_PassiveSkillSlotInfoList and GS2U_TransformSkillSlotInfoList. Only
    /// the MessageType tells the three apart.
    /// </summary>
    public class GS2U_InitiativeSkillSlotInfoList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_InitiativeSkillSlotInfoList;
        public List<SkillSlotInfo> m_skillSlotList;
        public GS2U_InitiativeSkillSlotInfoList() { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_InitiativeSkillSlotInfoList newVar = new GS2U_InitiativeSkillSlotInfoList();
            newVar.Deserialize(s);
            return newVar;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_InitiativeSkillSlotInfoList;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            // The whole payload is one list. The returned count is everything
            // ReadList_SkillSlotInfo consumed.
            m_skillSlotList = MessageSerializer.ReadList_SkillSlotInfo(reader);
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }

    public class GS2U_PassiveSkillSlotInfoList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PassiveSkillSlotInfoList;
        public List<SkillSlotInfo> m_skillSlotList;
        public GS2U_PassiveSkillSlotInfoList() { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PassiveSkillSlotInfoList newVar = new GS2U_PassiveSkillSlotInfoList();
            newVar.Deserialize(s);
            return newVar;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_PassiveSkillSlotInfoList;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            // Identical reading logic to the initiative list. Only the identifier returned by
            // GetId differs.
            m_skillSlotList = MessageSerializer.ReadList_SkillSlotInfo(reader);
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }

    public class GS2U_TransformSkillSlotInfoList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TransformSkillSlotInfoList;
        public List<SkillSlotInfo> m_skillSlotList;
        public GS2U_TransformSkillSlotInfoList() { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_TransformSkillSlotInfoList newVar = new GS2U_TransformSkillSlotInfoList();
            newVar.Deserialize(s);
            return newVar;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TransformSkillSlotInfoList;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            // Identical reading logic to the other two slot lists.
            m_skillSlotList = MessageSerializer.ReadList_SkillSlotInfo(reader);
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }

    public class GS2U_OpenSkill : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_OpenSkill;
        public uint m_skillId;
        public GS2U_OpenSkill() { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_OpenSkill newVar = new GS2U_OpenSkill();
            newVar.Deserialize(s);
            return newVar;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_OpenSkill;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            // A single uint naming the skill is the entire payload.
            m_skillId = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }

    /// <summary>
    /// Two byte fields, slot then type, so each holds 0 to 255. Serialize and Deserialize use the
    /// same order.
    /// </summary>
    public class OpenSlot : SerializeAble
    {
        public byte m_slot;
        public byte m_type;
        public OpenSlot()
        {

        }
        public override int Serialize(BinaryWriter writer)
        {
            long originalPos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_slot);
            MessageSerializer.Write_Byte(writer, m_type);
            return (int)(writer.BaseStream.Position - originalPos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            m_slot = MessageSerializer.Read_Byte(reader);
            m_type = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }

    /// <summary>
    /// Named subclass of List&lt;OpenSlot&gt;. GS2U_OpenSlotList declares its field with this type,
    /// so for that assignment to compile, ReadList_OpenSlot has to return an OpenSlot_List or a
    /// subclass of it.
    /// </summary>
    public class OpenSlot_List : List<OpenSlot>
    {
        /// <summary>
        /// Passes the capacity on to List&lt;T&gt; to preallocate storage. A negative capacity
        /// makes the base constructor throw ArgumentOutOfRangeException.
        /// </summary>
        public OpenSlot_List(int capacity) : base(capacity)
        {
        }
        public OpenSlot_List() { }
    }

    public class GS2U_OpenSlot : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_OpenSlot;
        public OpenSlot m_openSlot;
        public GS2U_OpenSlot() { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_OpenSlot newVar = new GS2U_OpenSlot();
            newVar.Deserialize(s);
            return newVar;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_OpenSlot;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            // Reads one OpenSlot record. GS2U_OpenSlotList carries any number of them instead.
            m_openSlot = MessageSerializer.Read_OpenSlot(reader);
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }

    public class GS2U_OpenSlotList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_OpenSlotList;
        public OpenSlot_List m_slotList;
        public GS2U_OpenSlotList() { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_OpenSlotList newVar = new GS2U_OpenSlotList();
            newVar.Deserialize(s);
            return newVar;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_OpenSlotList;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            // The list replaces any previous m_slotList.
            m_slotList = MessageSerializer.ReadList_OpenSlot(reader);
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }

    public class GS2U_ReduceCD : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ReduceCD;
        public uint m_skillId;
        public uint m_cd;
        public GS2U_ReduceCD() { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ReduceCD newVar = new GS2U_ReduceCD();
            newVar.Deserialize(s);
            return newVar;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ReduceCD;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            // Skill id is read before m_cd. This message only transports the cooldown value; how
            // it is applied is up to its receiver.
            m_skillId = MessageSerializer.Read_UInt32(reader);
            m_cd = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }
    public class U2GS_ChangeSkillSlotRequest : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ChangeSkillSlotRequest;
        public uint m_changeType;
        public sbyte m_skillType;
        public SkillSlotInfo m_changeSkillInfo;
        public U2GS_ChangeSkillSlotRequest() { }
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ChangeSkillSlotRequest;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long originalPos = writer.BaseStream.Position;
            // Wire order is change type, signed skill type, then the slot record.
            MessageSerializer.Write_UInt32(writer, m_changeType);
            // m_skillType is an sbyte, so it holds -128 to 127.
            MessageSerializer.Write_SByte(writer, m_skillType);
            // The slot record is written through Write_SkillSlotInfo after the two scalar fields.
            MessageSerializer.Write_SkillSlotInfo(writer, m_changeSkillInfo);
            return (int)(writer.BaseStream.Position - originalPos);
        }
    }
    public class GS2U_ChangeSkillSlotResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ChangeSkillSlotResult;
        public uint m_changeType;
        public sbyte m_skillType;
        /// <summary>
        /// m_oldIndex has no counterpart in the request and sits between the skill type and the new
        /// slot record on the wire.
        /// </summary>
        public uint m_oldIndex;
        public SkillSlotInfo m_newSkillInfo;
        public GS2U_ChangeSkillSlotResult() { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ChangeSkillSlotResult newVar = new GS2U_ChangeSkillSlotResult();
            newVar.Deserialize(s);
            return newVar;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ChangeSkillSlotResult;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            m_changeType = MessageSerializer.Read_UInt32(reader);
            m_skillType = MessageSerializer.Read_SByte(reader);
            // Reading m_oldIndex here, after the skill type and before Read_SkillSlotInfo, matches
            // the sender's layout. Moving it would misread the slot record.
            m_oldIndex = MessageSerializer.Read_UInt32(reader);
            m_newSkillInfo = MessageSerializer.Read_SkillSlotInfo(reader);
            return (int)(reader.BaseStream.Position - originalPos);
        }

    }
    #endregion
}
