/*
 * Carries talent data between client and server. TalentInfo is a nested record holding a byte id,
 * a byte level and a 64-bit next-level value. U2GS_TalentInit and U2GS_TalentLevelUp are requests
 * that are only written. GS2U_TalentInitAck and GS2U_TalentLevelUpSuccess are replies read through
 * their static Create. The replies hold TalentInfo as a list or singly, obtained through
 * MessageSerializer helpers.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Network.Messages
{
    public class TalentInfo : SerializeAble
    {
        /// <summary>
        /// Id and level are bytes, each ranging 0 to 255.
        /// </summary>
        public byte m_id;
        public byte m_level;
        public ulong m_nextlevelexp;
        public TalentInfo()
        {
            
        }

        /// <summary>
        /// Writes id, level and next-level exp in that order. Deserialize reads them back in the
        /// same order.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long originalPos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_id);
            MessageSerializer.Write_Byte(writer, m_level);
            // m_nextlevelexp is a ulong, so it cannot be negative.
            MessageSerializer.Write_UInt64(writer, m_nextlevelexp);
            return (int)(writer.BaseStream.Position - originalPos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_Byte(reader);
            m_level = MessageSerializer.Read_Byte(reader);
            m_nextlevelexp = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }

    public class U2GS_TalentInit : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_TalentInit;
        public U2GS_TalentInit() { }
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_TalentInit;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long originalPos = writer.BaseStream.Position;
            // No fields are written, so the count is 0.
            return (int)(writer.BaseStream.Position - originalPos);
        }
    }

    public class GS2U_TalentInitAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TalentInitAck;
        public List<TalentInfo> m_talentInfos;
        public GS2U_TalentInitAck() { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_TalentInitAck newVar = new GS2U_TalentInitAck();
            newVar.Deserialize(s);
            return newVar;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TalentInitAck;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            // The whole payload is the talent list, which replaces any earlier m_talentInfos.
            m_talentInfos = MessageSerializer.ReadList_TalentInfo(reader);
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }

    public class U2GS_TalentLevelUp : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_TalentLevelUp;
        public byte m_id;
        public U2GS_TalentLevelUp() { }
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_TalentLevelUp;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long originalPos = writer.BaseStream.Position;
            // Only the talent id, one byte, is sent.
            MessageSerializer.Write_Byte(writer, m_id);
            return (int)(writer.BaseStream.Position - originalPos);
        }
    }

    public class GS2U_TalentLevelUpSuccess : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TalentLevelUpSuccess;
        public TalentInfo m_talentInfo;
        public GS2U_TalentLevelUpSuccess() { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_TalentLevelUpSuccess newVar = new GS2U_TalentLevelUpSuccess();
            newVar.Deserialize(s);
            return newVar;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TalentLevelUpSuccess;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            // One TalentInfo is returned by Read_TalentInfo and stored as returned.
            m_talentInfo = MessageSerializer.Read_TalentInfo(reader);
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }
}
