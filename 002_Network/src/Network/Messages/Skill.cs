/*
 * Defines the binary messages exchanged with the game server for skill casts, hit results, deaths,
 * battle-learn exchanges, turn-based battles, buffs and companion creation, each as a BaseMessage
 * subclass tagged with a MessageType constant. Outgoing requests (C2S_ and U2GS_) have their
 * public fields filled by the caller and override Serialize, which writes those fields in a fixed
 * order through MessageSerializer. Incoming messages (GS2U_) offer a static Create factory that
 * builds an instance and runs Deserialize, which reads the fields back in a fixed order. Both
 * directions return how many bytes they wrote or read, measured from the stream position before
 * and after. The SerializeAble records AttackResultList, TurnBattleInit, BeAttack and
 * TrunBattleResult implement both directions and travel inside lists. The order of calls in each
 * method is the wire layout, so any change must match the other side exactly.
 */
using System.Collections.Generic;
using System.IO;
using Network.Messages;

namespace Network.Messages
{
    //===============================================================================
    /// <summary>
    /// 发送消息--玩家使用技能(非瞬时技能)请求
    /// </summary>
    public class C2S_PlayerUseSkill : BaseMessage
    {
        /// <summary>
        /// Exposes the message type as a compile-time constant so dispatch code can use it without
        /// an instance; GetId below returns the same enum member written out as a literal, so the
        /// two must be changed together in this and every class that follows.
        /// </summary>
        public const MessageType ID = MessageType.MSG_C2S_PlayerUseSkill;
        public ulong m_code;
        public ulong m_skillId;
        public uint m_serial;
        /// <summary>
        /// Declared without an initializer, so it stays null until the caller assigns a list before
        /// calling Serialize.
        /// </summary>
        public List<ulong> m_targetCodeList;
        public C2S_PlayerUseSkill()
            : base()
        {}
        public override MessageType GetId()
        {
            return MessageType.MSG_C2S_PlayerUseSkill;
        }
        /// <summary>
        /// Writes the code, skill id, serial and target list in that order and returns the number
        /// of bytes added to the writer's stream.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            // The position is captured before any write so the byte count can be taken as a
            // difference; reading BaseStream.Position requires a seekable stream, otherwise .NET
            // throws NotSupportedException.
            long oldSize = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_code);
            // The skill id is a ulong here and goes through the 64-bit writer, while every other
            // skill message in this file carries it as a uint; the receiver has to read it at this
            // width or the serial and the list after it are misaligned.
            MessageSerializer.Write_UInt64(writer, m_skillId);
            MessageSerializer.Write_UInt32(writer, m_serial);
            MessageSerializer.WriteList_UInt64(writer, m_targetCodeList);
            // Example: a stream at position 100 before the writes and 128 after makes this return
            // 28; the long difference is narrowed to int.
            return (int)(writer.BaseStream.Position - oldSize);
        }
    }
    //===============================================================================
    /// <summary>
    /// 发送消息--角色使用需要二次确认的技能
    /// </summary>
    public class C2S_PlayerUseShiftSkill : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_C2S_PlayerUseShiftSkill;
        public ulong m_code;
        public uint m_skillId;
        public uint m_serial;
        public List<ulong> m_targetCodeList;
        public float m_x;
        public float m_y;
        public C2S_PlayerUseShiftSkill()
            : base()
        {}
        public override MessageType GetId()
        {
            return MessageType.MSG_C2S_PlayerUseShiftSkill;
        }
        /// <summary>
        /// Starts like C2S_PlayerUseSkill, but with a uint skill id, and appends the two floats
        /// after the variable-length target list, so m_x and m_y are found only after the list has
        /// been fully written or read.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldSize = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_code);
            MessageSerializer.Write_UInt32(writer, m_skillId);
            MessageSerializer.Write_UInt32(writer, m_serial);
            MessageSerializer.WriteList_UInt64(writer, m_targetCodeList);
            // x must come before y because the peer reads the coordinates by position, not by
            // name.
            MessageSerializer.Write_Single(writer, m_x);
            MessageSerializer.Write_Single(writer, m_y);
            return (int)(writer.BaseStream.Position - oldSize);
        }
    }
    //===============================================================================
    /// <summary>
    /// 接收消息--玩家使用技能的客户端表现协议
    /// </summary>
    public class GS2U_UseSkillToObject : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_UseSkillToObject;
        public ulong m_userCode;
        public uint m_skillId;
        public uint m_serial;
        public List<ulong> m_targetCodeList;
		public uint m_time;
        public GS2U_UseSkillToObject()
            : base()
        {}
        /// <summary>
        /// Builds the message from an incoming stream: it allocates an instance, fills it through
        /// Deserialize and returns it as a BaseMessage. The byte count from Deserialize is dropped,
        /// so the reader's new position is the only sign of how much was consumed. Every GS2U_
        /// class below has a factory of the same shape.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_UseSkillToObject ret = new GS2U_UseSkillToObject();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_UseSkillToObject;
        }
        /// <summary>
        /// Reads the fields in exactly this order and returns the bytes consumed, taken from the
        /// change in stream position. m_time follows the variable-length target list, so if the
        /// sender's list encoding differs from ReadList_UInt64, m_time is read from the wrong
        /// bytes.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldSize = reader.BaseStream.Position;
			m_userCode = MessageSerializer.Read_UInt64(reader);
			m_skillId = MessageSerializer.Read_UInt32(reader);
			m_serial = MessageSerializer.Read_UInt32(reader);
			m_targetCodeList = MessageSerializer.ReadList_UInt64(reader);
			m_time = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - oldSize);
        }
    }
    //===============================================================================
    /// <summary>
    /// 接收消息--玩家使用技能（随从作为发起者）的客户端表现协议
    /// </summary>
    public class GS2U_CarrierUseSkillToObject : BaseMessage
    {
        /// <summary>
        /// The wire layout matches GS2U_UseSkillToObject field for field; only the message type
        /// tells the two apart, so handlers must separate them by ID, not by content.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_CarrierUseSkillToObject;
        public ulong m_userCode;
        public uint m_skillId;
        public uint m_serial;
        public List<ulong> m_targetCodeList;
		public uint m_time;
        public GS2U_CarrierUseSkillToObject()
            : base()
        {}
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_CarrierUseSkillToObject ret = new GS2U_CarrierUseSkillToObject();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_CarrierUseSkillToObject;
        }
        /// <summary>
        /// Mirrors GS2U_UseSkillToObject.Deserialize read for read; a layout change to either class
        /// is not copied to the other.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldSize = reader.BaseStream.Position;
			m_userCode = MessageSerializer.Read_UInt64(reader);
			m_skillId = MessageSerializer.Read_UInt32(reader);
			m_serial = MessageSerializer.Read_UInt32(reader);
			m_targetCodeList = MessageSerializer.ReadList_UInt64(reader);
			m_time = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - oldSize);
        }
    }
    //===============================================================================
    /// <summary>
    /// 接收消息--玩家使用到地面的技能的客户端表现协议
    /// </summary>
    public class GS2U_UseSkillToPos : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_UseSkillToPos;
        public ulong m_userCode;
        public uint m_skillId;
        public uint m_serial;
        public List<ulong> m_targetCodeList;
        /// <summary>
        /// Unlike GS2U_UseSkillToObject, there is no m_time; two floats follow the target list
        /// instead.
        /// </summary>
        public float m_x;
        public float m_y;
        public GS2U_UseSkillToPos()
            : base()
        {}
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_UseSkillToPos ret = new GS2U_UseSkillToPos();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_UseSkillToPos;
        }
        /// <summary>
        /// Same four leading reads as the object-targeted version, then x and y as floats; the two
        /// coordinates sit at the end, after the list.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldSize = reader.BaseStream.Position;
			m_userCode = MessageSerializer.Read_UInt64(reader);
			m_skillId = MessageSerializer.Read_UInt32(reader);
			m_serial = MessageSerializer.Read_UInt32(reader);
			m_targetCodeList = MessageSerializer.ReadList_UInt64(reader);
			m_x = MessageSerializer.Read_Single(reader);
			m_y = MessageSerializer.Read_Single(reader);
            return (int)(reader.BaseStream.Position - oldSize);
        }
    }
    //===============================================================================
    /// <summary>
    /// 道具攻击结果
    /// </summary>
    public class AttackResultList : SerializeAble
    {
		/// <summary>
		/// Despite the class name, this is one element, not a list: a byte tag and a uint value.
		/// Instances arrive as the m_arList entries of GS2U_AttackResult.
		/// </summary>
		public byte m_type;
		public uint m_value;
        /// <summary>
        /// Writes m_type and then m_value, the same order Deserialize reads them, so an element
        /// written here reads back unchanged.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldSize = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_type);
			MessageSerializer.Write_UInt32(writer, m_value);
            return (int)(writer.BaseStream.Position - oldSize);
        }

        /// <summary>
        /// Returns the bytes consumed; because this is a nested record, the count covers only this
        /// element, not the enclosing message.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldSize = reader.BaseStream.Position;
			m_type = MessageSerializer.Read_Byte(reader);
			m_value = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - oldSize);
        }
    }
    //===============================================================================
    /// <summary>
    /// 接收消息--技能的攻击结果
    /// </summary>
    public class GS2U_AttackResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_AttackResult;
        public ulong m_userCode;
        public ulong m_targetCode;
        public uint m_skillId;
        public uint m_serial;
        /// <summary>
        /// The first of three variable-length lists in this message; every field read after it
        /// depends on this list having been decoded with the right count.
        /// </summary>
        public List<uint> m_result;
        public byte m_bhp_per;
        public byte m_ahp_per;
        public int m_diffHp;
        public List<int> m_damageHp;
        public List<AttackResultList> m_arList;
        public GS2U_AttackResult()
            : base()
        {}
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_AttackResult ret = new GS2U_AttackResult();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_AttackResult;
        }
        /// <summary>
        /// Layout: two ulong codes, skill id, serial, the uint result list, two single bytes,
        /// m_diffHp, the int damage list and finally the AttackResultList list. Lists sit in the
        /// middle and at the end, so nothing after m_result has a fixed offset from the start of
        /// the message.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldSize = reader.BaseStream.Position;
			m_userCode = MessageSerializer.Read_UInt64(reader);
			m_targetCode = MessageSerializer.Read_UInt64(reader);
			m_skillId = MessageSerializer.Read_UInt32(reader);
			m_serial = MessageSerializer.Read_UInt32(reader);
			m_result = MessageSerializer.ReadList_UInt32(reader);
			// Two one-byte values read back to back between the result list and m_diffHp; they are
			// byte-sized, so each holds 0 to 255.
			m_bhp_per = MessageSerializer.Read_Byte(reader);
			m_ahp_per = MessageSerializer.Read_Byte(reader);
			// m_diffHp and the m_damageHp entries are signed ints, so they can hold negative
			// values, unlike the byte fields just before.
			m_diffHp = MessageSerializer.Read_Int32(reader);
			m_damageHp = MessageSerializer.ReadList_Int32(reader);
			// Read last, so any bytes the sender adds after this list are left unread in the
			// stream by this method.
			m_arList = MessageSerializer.ReadList_AttackResultList(reader);
            return (int)(reader.BaseStream.Position - oldSize);
        }
    }
    //===============================================================================
    /// <summary>
    /// 接收消息--偏移的中弹特效
    /// </summary>
    public class GS2U_AttackOffsetEffect : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_AttackOffsetEffect;
        public ulong m_userCode;
        public ulong m_targetCode;
        public uint m_skillId;
        public uint m_serial;
        /// <summary>
        /// A third ulong code, separate from the user and target codes, placed after the serial.
        /// </summary>
        public ulong m_code;
        public float m_x;
        public float m_y;
        public GS2U_AttackOffsetEffect()
            : base()
        {}
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_AttackOffsetEffect ret = new GS2U_AttackOffsetEffect();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_AttackOffsetEffect;
        }
        /// <summary>
        /// Reads the three ulong codes, with skill id and serial between the second and the third,
        /// then x and y. There is no list or string here, so no field's position depends on a
        /// count.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldSize = reader.BaseStream.Position;
			m_userCode = MessageSerializer.Read_UInt64(reader);
			m_targetCode = MessageSerializer.Read_UInt64(reader);
			m_skillId = MessageSerializer.Read_UInt32(reader);
			m_serial = MessageSerializer.Read_UInt32(reader);
			m_code = MessageSerializer.Read_UInt64(reader);
			m_x = MessageSerializer.Read_Single(reader);
			m_y = MessageSerializer.Read_Single(reader);
            return (int)(reader.BaseStream.Position - oldSize);
        }
    }
    //===============================================================================
    /// <summary>
    ///	 xx死亡
    /// </summary>
    public class GS2U_Dead : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Dead;
        public ulong m_deadActorCode;
        public ulong m_killerCode;
        /// <summary>
        /// Starts as string.Empty so code that reads the name before Deserialize runs gets an empty
        /// string instead of null; Deserialize overwrites it with whatever Read_String returns.
        /// </summary>
        public string m_killerName = string.Empty;
		public uint m_skillID;
        public GS2U_Dead()
            : base()
        {}
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Dead ret = new GS2U_Dead();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_Dead;
        }
        /// <summary>
        /// The name string lies between the killer code and m_skillID, so m_skillID comes out right
        /// only if Read_String consumes exactly the encoded name.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldSize = reader.BaseStream.Position;
			m_deadActorCode = MessageSerializer.Read_UInt64(reader);
			m_killerCode = MessageSerializer.Read_UInt64(reader);
			m_killerName = MessageSerializer.Read_String(reader);
			m_skillID = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - oldSize);
        }
    }
	
    //===============================================================================
    /// <summary>
    ///	直接触发死亡处理的消息
    /// </summary>
    public class GS2U_ForceDeadNow : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ForceDeadNow;
        public ulong m_deadActorCode;
        public ulong m_killerCode;
        public string m_killerName = string.Empty;
		public uint m_skillID;
        public GS2U_ForceDeadNow()
            : base()
        {}
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ForceDeadNow ret = new GS2U_ForceDeadNow();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ForceDeadNow;
        }
        /// <summary>
        /// Byte for byte the same layout as GS2U_Dead; the two differ only in message type, so a
        /// change to one layout does not carry over to the other.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldSize = reader.BaseStream.Position;
			m_deadActorCode = MessageSerializer.Read_UInt64(reader);
			m_killerCode = MessageSerializer.Read_UInt64(reader);
			m_killerName = MessageSerializer.Read_String(reader);
			m_skillID = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - oldSize);
        }
    }
    //===============================================================================
    /// <summary>
    ///	杀死队友的消息
    /// </summary>
    public class GS2U_DeadToTeam : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_DeadToTeam;
        /// <summary>
        /// Takes the place of m_deadActorCode in GS2U_Dead: a ulong in first position.
        /// </summary>
        public ulong m_roleID;
        public ulong m_killerCode;
        public string m_killerName = string.Empty;
        public GS2U_DeadToTeam()
            : base()
        {}
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_DeadToTeam ret = new GS2U_DeadToTeam();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_DeadToTeam;
        }
        /// <summary>
        /// Like GS2U_Dead but with no trailing skill id, so the message ends with the killer name
        /// string.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldSize = reader.BaseStream.Position;
			m_roleID = MessageSerializer.Read_UInt64(reader);
			m_killerCode = MessageSerializer.Read_UInt64(reader);
			m_killerName = MessageSerializer.Read_String(reader);
            return (int)(reader.BaseStream.Position - oldSize);
        }
    }
    //===============================================================================
    /// <summary>
    ///	打断技能的消息
    /// </summary>
    public class GS2U_BreakSkill : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_BreakSkill;
        public ulong m_userCode;
        public uint m_skillId;
        public uint m_serial;
        public GS2U_BreakSkill()
            : base()
        {}
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_BreakSkill ret = new GS2U_BreakSkill();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BreakSkill;
        }
        /// <summary>
        /// Reads the user code, skill id and serial, the same three values that lead the skill-use
        /// messages above, in the same order.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldSize = reader.BaseStream.Position;
			m_userCode = MessageSerializer.Read_UInt64(reader);
			m_skillId = MessageSerializer.Read_UInt32(reader);
			m_serial = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - oldSize);
        }
    }
    //===============================================================================
    /// <summary>
    ///	触发技能的消息
    /// </summary>
    public class GS2U_TriggerSkill : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TriggerSkill;
        public ulong m_userCode;
        public uint m_skillId;
        /// <summary>
        /// A single ulong target instead of a list; note there is no serial in this message.
        /// </summary>
        public ulong m_targetCode;
        public GS2U_TriggerSkill()
            : base()
        {}
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_TriggerSkill ret = new GS2U_TriggerSkill();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TriggerSkill;
        }
        /// <summary>
        /// Order here is ulong, uint, ulong: the target code comes straight after the skill id,
        /// unlike the messages that put a serial there.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldSize = reader.BaseStream.Position;
			m_userCode = MessageSerializer.Read_UInt64(reader);
			m_skillId = MessageSerializer.Read_UInt32(reader);
			m_targetCode = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - oldSize);
        }
    }
    //===============================================================================
    /// <summary>
    ///	召唤的消息
    /// </summary>
    public class GS2U_CallSkill : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_CallSkill;
        public ulong m_userCode;
        public uint m_skillId;
        public GS2U_CallSkill()
            : base()
        { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_CallSkill ret = new GS2U_CallSkill();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_CallSkill;
        }
        /// <summary>
        /// The smallest skill message here: only the caster code and the skill id.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldSize = reader.BaseStream.Position;
            m_userCode = MessageSerializer.Read_UInt64(reader);
            m_skillId = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - oldSize);
        }
    }
    //===============================================================================
    /// <summary>
    ///	改变怪物速度
    /// </summary>
    public class GS2U_MonsterSpeed : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_MonsterSpeed;
        public ulong m_code;
        public float m_speed;
        public byte m_moveStatus;    //0.不强制切换动画; 1.强制切换idle动画; 2.强制切换run动画
        public GS2U_MonsterSpeed()
            : base()
        {}
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MonsterSpeed ret = new GS2U_MonsterSpeed();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_MonsterSpeed;
        }
        /// <summary>
        /// Reads the code, the speed as a float and then the move-status byte whose values are
        /// listed on the field.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldSize = reader.BaseStream.Position;
			m_code = MessageSerializer.Read_UInt64(reader);
			m_speed = MessageSerializer.Read_Single(reader);
			m_moveStatus = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - oldSize);
        }
    }
    //===============================================================================
    /// <summary>
    ///	改变怪物攻击速度
    /// </summary>
    public class GS2U_AttackSpeed : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_AttackSpeed;
        /// <summary>
        /// A uint, read with the 32-bit reader, where the other messages carry a ulong code;
        /// widening it would change the message size and shift m_speed.
        /// </summary>
        public uint m_code;
        public float m_speed;
        public GS2U_AttackSpeed()
            : base()
        { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_AttackSpeed ret = new GS2U_AttackSpeed();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_AttackSpeed;
        }
        /// <summary>
        /// Two reads, code then speed; the return value counts both.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldSize = reader.BaseStream.Position;
            m_code = MessageSerializer.Read_UInt32(reader);
            m_speed = MessageSerializer.Read_Single(reader);
            return (int)(reader.BaseStream.Position - oldSize);
        }
    }
    //-----------------------------------------------------------------------------
    /// <summary>
    /// 发送消息--打击模式
    /// </summary>
    public class U2GS_RequestChangePKMode : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestChangePKMode;
        public int m_pkMode;
        public U2GS_RequestChangePKMode()
            : base()
        { }
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestChangePKMode;
        }
        /// <summary>
        /// Writes only the mode as a signed int; GS2U_ResponseChangePKMode below carries an int
        /// mode of the same type, preceded by a ulong code.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldSize = writer.BaseStream.Position;
            MessageSerializer.Write_Int32(writer, m_pkMode);
            return (int)(writer.BaseStream.Position - oldSize);
        }
    };
    /// <summary>
    /// 接收消息--打击模式
    /// </summary>
    public class GS2U_ResponseChangePKMode : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ResponseChangePKMode;
        public ulong m_code;
        public int m_pkMode;
        public GS2U_ResponseChangePKMode()
            : base()
        { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ResponseChangePKMode ret = new GS2U_ResponseChangePKMode();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ResponseChangePKMode;
        }
        /// <summary>
        /// The code is read first, then the mode; the mode is signed, matching the outgoing
        /// request's field type.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldSize = reader.BaseStream.Position;
            m_code = MessageSerializer.Read_UInt64(reader);
            m_pkMode = MessageSerializer.Read_Int32(reader);
            return (int)(reader.BaseStream.Position - oldSize);
        }
    }
    
    /// <summary>
    /// 发送消息--请求战斗学习
    /// </summary>
    public class U2GS_BattleLearn : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_BattleLearn;
        public ulong m_code;
        public U2GS_BattleLearn()
            : base()
        { }
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_BattleLearn;
        }
        /// <summary>
        /// The whole payload is one ulong code.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldSize = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer,m_code);
            return (int)(writer.BaseStream.Position - oldSize);
        }
    };

    /// <summary>
    /// 发送消息--回复战斗学习请求
    /// </summary>
    public class U2GS_BattleLearnAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_BattleLearnAck;
        public ulong m_code;
        public byte m_result;
        public U2GS_BattleLearnAck()
            : base()
        { }
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_BattleLearnAck;
        }
        /// <summary>
        /// Writes the code and then the result byte; the peer reads these two by position.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldSize = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer,m_code);
            MessageSerializer.Write_Byte(writer,m_result);
            return (int)(writer.BaseStream.Position - oldSize);
        }
    };

    /// <summary>
    /// Incoming message with a code followed by a name string; m_name is string.Empty until
    /// Deserialize replaces it.
    /// </summary>
    public class GS2U_BattleLearnRequest : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_BattleLearnRequest;
        public ulong m_code;
        public string m_name = string.Empty;
        public GS2U_BattleLearnRequest()
            : base()
        { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_BattleLearnRequest ret = new GS2U_BattleLearnRequest();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BattleLearnRequest;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long oldSize = reader.BaseStream.Position;
            m_code = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);
            return (int)(reader.BaseStream.Position - oldSize);
        }
    }

    /// <summary>
    /// Incoming message with two codes, two names and a result byte; both strings start as
    /// string.Empty.
    /// </summary>
    public class GS2U_BattleLearnResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_BattleLearnResult;
        public ulong m_code;
        public ulong m_targetCode;
        public byte m_result;
        public string m_name = string.Empty;
        public string m_targetName = string.Empty;

        public GS2U_BattleLearnResult()
            : base()
        { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_BattleLearnResult ret = new GS2U_BattleLearnResult();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BattleLearnResult;
        }
        /// <summary>
        /// The wire order is not the declaration order: both strings are read before m_result,
        /// which makes the result byte the last one in the message. Reordering these reads to match
        /// the field list would break decoding.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldSize = reader.BaseStream.Position;
            m_code = MessageSerializer.Read_UInt64(reader);
            m_targetCode = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);
            m_targetName = MessageSerializer.Read_String(reader);
            m_result = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - oldSize);
        }
    }
        //===============================================================================
    /// <summary>
    ///	是否触发下落倒计时
    /// </summary>
    public class GS2U_IsTriggerCountDown : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_IsTriggerCountDown;
        public byte m_flag; 
        public byte m_isTrigger;
        public GS2U_IsTriggerCountDown()
            : base()
        { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_IsTriggerCountDown ret = new GS2U_IsTriggerCountDown();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_IsTriggerCountDown;
        }
        /// <summary>
        /// Two single bytes, m_flag first and m_isTrigger second; the return value is the change in
        /// stream position.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldSize = reader.BaseStream.Position;
            m_flag = MessageSerializer.Read_Byte(reader);
            m_isTrigger = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - oldSize);
        }
    }

    //回合制的初始化信息
    public class TurnBattleInit : SerializeAble
    {
        public ulong m_id;
        public byte m_type;
        public byte m_camp;
        public byte m_pos;
        /// <summary>
        /// Unsigned here, whereas BeAttack.m_hp is a signed int, so the two records are not
        /// interchangeable.
        /// </summary>
        public uint m_hp;
        public TurnBattleInit()
        {
        }
        /// <summary>
        /// Writes the id, the three single-byte fields and hp in that order; Deserialize below
        /// mirrors it read for read, which lets this record be written and read back in the same
        /// format.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldSize = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_id);
			MessageSerializer.Write_Byte(writer, m_type);
			MessageSerializer.Write_Byte(writer, m_camp);
			MessageSerializer.Write_Byte(writer, m_pos);
			MessageSerializer.Write_UInt32(writer, m_hp);
            return (int)(writer.BaseStream.Position - oldSize);
        }
        /// <summary>
        /// Returns the bytes used by this one record; as a list element its count covers only its
        /// own fields.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldSize = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt64(reader);
            m_type = MessageSerializer.Read_Byte(reader);
            m_camp = MessageSerializer.Read_Byte(reader);
            m_pos = MessageSerializer.Read_Byte(reader);
            m_hp  = MessageSerializer.Read_UInt32(reader);

            return (int)(reader.BaseStream.Position - oldSize);
        }
    }
    //回合制的初始化信息
    public class GS2U_TrunBattleInitList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TrunBattleInitList;
        /// <summary>
        /// Null until Deserialize assigns the list read from the stream.
        /// </summary>
        public List<TurnBattleInit> m_il;

        public GS2U_TrunBattleInitList()
            : base()
        { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_TrunBattleInitList ret = new GS2U_TrunBattleInitList();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TrunBattleInitList;
        }
        /// <summary>
        /// The whole message body is one list of TurnBattleInit records, read with
        /// ReadList_TurnBattleInit.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldSize = reader.BaseStream.Position;
			m_il = MessageSerializer.ReadList_TurnBattleInit(reader);
            return (int)(reader.BaseStream.Position - oldSize);
        }
    };
    //回合制的回合结果
    public class BeAttack : SerializeAble
    {
        public byte m_camp;
        public byte m_pos;
        /// <summary>
        /// Signed, so it can carry negative values, unlike TurnBattleInit.m_hp.
        /// </summary>
        public int m_hp;

        public BeAttack()
        {
        }
        /// <summary>
        /// Camp, position and hp, written in the same order that Deserialize reads them.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldSize = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_camp);
			MessageSerializer.Write_Byte(writer, m_pos);
			MessageSerializer.Write_Int32(writer, m_hp);
            return (int)(writer.BaseStream.Position - oldSize);
        }
        public override int Deserialize(BinaryReader reader)
        {
            long oldSize = reader.BaseStream.Position;
			m_camp = MessageSerializer.Read_Byte(reader);
			m_pos = MessageSerializer.Read_Byte(reader);
			m_hp = MessageSerializer.Read_Int32(reader);
            return (int)(reader.BaseStream.Position - oldSize);
        }
    }
    //回合制的攻击结果
    public class TrunBattleResult : SerializeAble
    {
        public byte m_camp;
        public byte m_pos;
        /// <summary>
        /// A ushort, written and read through the 16-bit helpers; changing its type moves m_turn
        /// and the list that follow.
        /// </summary>
        public ushort m_id;
        public byte m_turn;
        /// <summary>
        /// Each result carries its own list of BeAttack entries, so a GS2U_TrunBattleResultList
        /// payload is a list of lists.
        /// </summary>
        public List<BeAttack> m_bl;

        public TrunBattleResult()
        {
        }
        /// <summary>
        /// Writes a header of four small fields (camp, position, id, turn) and then the nested
        /// BeAttack list; the returned count includes every nested entry.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldSize = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_camp);
			MessageSerializer.Write_Byte(writer, m_pos);
			MessageSerializer.Write_UInt16(writer, m_id);
			MessageSerializer.Write_Byte(writer, m_turn);
			MessageSerializer.WriteList_BeAttack(writer, m_bl);
            return (int)(writer.BaseStream.Position - oldSize);
        }
        /// <summary>
        /// Reads in the same order as Serialize, with the nested list last, so the end of this
        /// record, and the start of the next one in the outer list, depends on that list's count.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldSize = reader.BaseStream.Position;
			m_camp = MessageSerializer.Read_Byte(reader);
			m_pos = MessageSerializer.Read_Byte(reader);
			m_id = MessageSerializer.Read_UInt16(reader);
			m_turn = MessageSerializer.Read_Byte(reader);
			m_bl = MessageSerializer.ReadList_BeAttack(reader);
            return (int)(reader.BaseStream.Position - oldSize);
        }
    };
    //回合制的回合结果
    public class GS2U_TrunBattleResultList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TrunBattleResultList;
        public List<TrunBattleResult> m_rl;

        public GS2U_TrunBattleResultList()
            : base()
        { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_TrunBattleResultList ret = new GS2U_TrunBattleResultList();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TrunBattleResultList;
        }
        /// <summary>
        /// The message is one list of TrunBattleResult records; m_rl stays null until this runs.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldSize = reader.BaseStream.Position;
			m_rl = MessageSerializer.ReadList_TrunBattleResult(reader);
            return (int)(reader.BaseStream.Position - oldSize);
        }
    };
    //请求回合制的下一个回合数
    public class U2GS_RequestBattleAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestBattleAck;
        public byte m_num;

        public U2GS_RequestBattleAck()
            : base()
        { }
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestBattleAck;
        }
        /// <summary>
        /// The payload is the single m_num byte, so it is limited to 0 to 255.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldSize = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_num);
            return (int)(writer.BaseStream.Position - oldSize);
        }

    };
    /// <summary>
    /// 服务器回复回合制的下一个回合数
    /// </summary>
    public class GS2U_ResponseBattleAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ResponseBattleAck;
        public GS2U_ResponseBattleAck()
            : base()
        { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ResponseBattleAck ret = new GS2U_ResponseBattleAck();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ResponseBattleAck;
        }
        /// <summary>
        /// The message has no body: nothing is read, the position does not move and the method
        /// always returns 0; the message type alone carries the meaning.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long oldSize = reader.BaseStream.Position;
            return (int)(reader.BaseStream.Position - oldSize);
        }

    };
    /// <summary>
    /// 发送请求回合制结束
    /// </summary>
    public class U2GS_RequestBattleEnd : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestBattleEnd;
        public byte m_type;//1,主动退出 2,回合制战斗时间到了, 3，回合制战斗异常停止。

        public U2GS_RequestBattleEnd()
            : base()
        { }
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestBattleEnd;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long oldSize = writer.BaseStream.Position;
            // A single byte whose allowed values are listed on the field.
            MessageSerializer.Write_Byte(writer, m_type);
            return (int)(writer.BaseStream.Position - oldSize);
        }
    };
	/// <summary>
	//BUFF的添加删除信息
	/// </summary>
	public class GS2U_BuffInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_BuffInfo;
		public ulong m_code;
		public ulong m_buffUID;
		public uint m_buffID;
		public uint m_skillID;
		public uint m_level;
		public byte m_flag;//0：删除、1：添加、2：更新
		public uint m_serial;

		public GS2U_BuffInfo()
			: base()
		{ }
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_BuffInfo ret = new GS2U_BuffInfo();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_BuffInfo;
		}
		/// <summary>
		/// Reads two ulong identifiers, three uints, the flag byte and the serial; the serial is
		/// the last field, after the flag whose values are listed on the field.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long oldSize = reader.BaseStream.Position;
			m_code = MessageSerializer.Read_UInt64(reader);
			// m_buffUID is a ulong read separately from the uint m_buffID that follows; the two
			// are different fields on the wire.
			m_buffUID = MessageSerializer.Read_UInt64(reader);
			m_buffID = MessageSerializer.Read_UInt32(reader);
			m_skillID = MessageSerializer.Read_UInt32(reader);
			m_level = MessageSerializer.Read_UInt32(reader);
			m_flag = MessageSerializer.Read_Byte(reader);
			m_serial = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - oldSize);
		}
	};
	/// <summary>
	//BUFF的伤血信息
	/// </summary>
	public class GS2U_BuffHurt : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_BuffHurt;
		public ulong m_code;
		public ulong m_buffUID;
		public uint m_buffID;
		public int m_damageHp;
		public byte m_hp_per;

		public GS2U_BuffHurt()
			: base()
		{ }
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_BuffHurt ret = new GS2U_BuffHurt();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_BuffHurt;
		}
		/// <summary>
		/// Reads the code, the buff UID and the buff id, then the signed damage and finally the
		/// single hp byte.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long oldSize = reader.BaseStream.Position;
			m_code = MessageSerializer.Read_UInt64(reader);
			m_buffUID = MessageSerializer.Read_UInt64(reader);
			m_buffID = MessageSerializer.Read_UInt32(reader);
			m_damageHp = MessageSerializer.Read_Int32(reader);
			m_hp_per = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - oldSize);
		}
	};
	/// <summary>
	/// 发送删除BUFF
	/// </summary>
	public class U2GS_DelBuff : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_DelBuff;
		public ulong m_code;
		public uint m_buffID;

		public U2GS_DelBuff()
			: base()
		{ }
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_DelBuff;
		}
		/// <summary>
		/// Names the buff by the uint m_buffID, not by the ulong m_buffUID that GS2U_BuffInfo also
		/// carries; the code comes first.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long oldSize = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_code);
			MessageSerializer.Write_UInt32(writer, m_buffID);
			return (int)(writer.BaseStream.Position - oldSize);
		}
	};

    /// <summary>
    /// 创建随从
    /// </summary>
    public class U2GS_CreateCompanion : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_CreateCompanion;
        public U2GS_CreateCompanion()
            : base()
        { }
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_CreateCompanion;
        }
        /// <summary>
        /// Writes no payload, so the position difference is always 0 and the message type is the
        /// entire request.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long oldSize = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - oldSize);
        }
    };
};
