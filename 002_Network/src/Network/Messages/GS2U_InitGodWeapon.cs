/*
 * Messages for the god-weapon feature. GS2U_InitGodWeapon delivers a list of GodWeaponInfo
 * records, each holding a weapon ID with its weapon level and skill level. The client raises
 * either level by sending only the weapon ID. The matching result message returns that ID with the
 * one level it covers. GodWeaponInfo both writes and reads itself in the same field order, while
 * each message class works in one direction only.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    //禁咒武器信息结构
    public class GodWeaponInfo : SerializeAble
    {
        /// <summary>
        /// A byte, so at most 256 distinct weapon IDs fit; every request and result in this file
        /// uses the same byte type for the ID.
        /// </summary>
        public byte m_weaponID;
        public ushort m_weaponLevel;
        public ushort m_skillLevel;

        public GodWeaponInfo()
        {

        }

        /// <summary>
        /// Writes the ID, the weapon level, then the skill level. Deserialize reads the same three
        /// in the same order, so the two methods must always change together.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long beginPos = writer.BaseStream.Position;

            MessageSerializer.Write_Byte(writer, this.m_weaponID);
            MessageSerializer.Write_UInt16(writer, this.m_weaponLevel);
            MessageSerializer.Write_UInt16(writer, this.m_skillLevel);

            // A writer at 12 before and 17 after returns 5, the total of the three writes.
            return (int)(writer.BaseStream.Position - beginPos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;

            this.m_weaponID = MessageSerializer.Read_Byte(reader);
            this.m_weaponLevel = MessageSerializer.Read_UInt16(reader);
            this.m_skillLevel = MessageSerializer.Read_UInt16(reader);

            return (int)(reader.BaseStream.Position - beginPos);
        }
    }

    /// <summary>
    /// 初始化禁咒武器
    /// </summary>
    public class GS2U_InitGodWeapon : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_InitGodWeapon;

        /// <summary>
        /// Null until Deserialize fills it; how the count and the records are laid out is decided
        /// by ReadList_GodWeaponInfo.
        /// </summary>
        public List<GodWeaponInfo> m_infos;

        public GS2U_InitGodWeapon()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_InitGodWeapon msg = new GS2U_InitGodWeapon();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_InitGodWeapon;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;
            // The whole body is the list, so the returned length is everything the list reader
            // consumed.
            this.m_infos = MessageSerializer.ReadList_GodWeaponInfo(reader);
            return (int)(reader.BaseStream.Position - beginPos);
        }

    }

    /// <summary>
    /// 请求升级禁咒武器
    /// </summary>
    public class U2GS_LevelUpGodWeapon : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_LevelUpGodWeapon;

        /// <summary>
        /// No target level is sent; the new level arrives in GS2U_LevelUpGodWeaponResult.
        /// </summary>
        public byte m_weaponID;

        public U2GS_LevelUpGodWeapon()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_LevelUpGodWeapon;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long beginPos = writer.BaseStream.Position;

            MessageSerializer.Write_Byte(writer, this.m_weaponID);

            return (int)(writer.BaseStream.Position - beginPos);
        }
    }

    /// <summary>
    /// 回复升级禁咒武器请求
    /// </summary>
    public class GS2U_LevelUpGodWeaponResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_LevelUpGodWeaponResult;

        /// <summary>
        /// Identifies which weapon the new level belongs to.
        /// </summary>
        public byte m_weaponID;
        /// <summary>
        /// Only the weapon level is carried; the skill level is not part of this reply.
        /// </summary>
        public ushort m_weaponLevel;

        public GS2U_LevelUpGodWeaponResult()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_LevelUpGodWeaponResult msg = new GS2U_LevelUpGodWeaponResult();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_LevelUpGodWeaponResult;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;

            // ID then level, the same order as in GodWeaponInfo but without the skill level.
            this.m_weaponID = MessageSerializer.Read_Byte(reader);
            this.m_weaponLevel = MessageSerializer.Read_UInt16(reader);

            return (int)(reader.BaseStream.Position - beginPos);
        }

    }


    /// <summary>
    /// 请求升级禁咒武器技能
    /// </summary>
    public class U2GS_LevelUpGodWeaponSkill : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_LevelUpGodWeaponSkill;

        /// <summary>
        /// Same single-byte body as U2GS_LevelUpGodWeapon; only GetId tells the two requests apart.
        /// </summary>
        public byte m_weaponID;

        public U2GS_LevelUpGodWeaponSkill()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_LevelUpGodWeaponSkill;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long beginPos = writer.BaseStream.Position;

            MessageSerializer.Write_Byte(writer, this.m_weaponID);

            return (int)(writer.BaseStream.Position - beginPos);
        }
    }

    /// <summary>
    /// 回复升级禁咒武器技能请求
    /// </summary>
    public class GS2U_LevelUpGodWeaponSkillResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_LevelUpGodWeaponSkillResult;

        public byte m_weaponID;
        /// <summary>
        /// The skill-level counterpart of m_weaponLevel in the weapon result.
        /// </summary>
        public ushort m_skillLevel;

        public GS2U_LevelUpGodWeaponSkillResult()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_LevelUpGodWeaponSkillResult msg = new GS2U_LevelUpGodWeaponSkillResult();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_LevelUpGodWeaponSkillResult;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;

            // Reads the ID, then the skill level.
            this.m_weaponID = MessageSerializer.Read_Byte(reader);
            this.m_skillLevel = MessageSerializer.Read_UInt16(reader);

            return (int)(reader.BaseStream.Position - beginPos);
        }

    }

}
