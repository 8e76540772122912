/*
 * Reads a player's personality record: a type byte, a praise count, four strings for birthday,
 * location, star sign and sign, then a list of tags, a list of ImpressionInfo records and a 64-bit
 * forbidden time. Deserialize consumes these in one fixed sequence, and Create constructs the
 * message and reads it.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    public class GS2U_SendPlayerPersonalityInfo : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_GS2U_SendPlayerPersonalityInfo;

        public byte m_type;

        public uint m_praiseNum;

        /// <summary>
        /// The four string fields default to string.Empty and are overwritten by whatever
        /// Read_String returns.
        /// </summary>
        public string m_birthday = string.Empty;

        public string m_location = string.Empty;

        public string m_starSign = string.Empty;

        public string m_sign = string.Empty;

        /// <summary>
        /// Null until Deserialize assigns them.
        /// </summary>
        public List<string> m_tags;

        public List<ImpressionInfo> m_impressions;

        public UInt64 m_forbiddenTime;

        public GS2U_SendPlayerPersonalityInfo()
        {

        }


               
        public new static BaseMessage Create( BinaryReader s)
        {
           GS2U_SendPlayerPersonalityInfo p = new GS2U_SendPlayerPersonalityInfo();
           p . Deserialize(s);
           return p;
        }
        public override MessageType GetId()
        {
            return (MessageType)ID;
        }




            
        public override int Deserialize(BinaryReader reader)
        {
            long start_position = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_Byte(reader);
            m_praiseNum = MessageSerializer.Read_UInt32(reader);
            // The four strings use the same reader call and are told apart only by order, so
            // birthday, location, star sign and sign must stay in this sequence.
            m_birthday = MessageSerializer.Read_String(reader);
            m_location = MessageSerializer.Read_String(reader);
            m_starSign = MessageSerializer.Read_String(reader);
            m_sign = MessageSerializer.Read_String(reader);
            m_tags = MessageSerializer.ReadList_String(reader);
            m_impressions = MessageSerializer.ReadList_ImpressionInfo(reader);
            m_forbiddenTime = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - start_position);
        }
    }
}
