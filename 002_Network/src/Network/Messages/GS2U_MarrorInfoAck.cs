/*
 * Decodes a profile reply holding a nickname string, a level and a force value, read in that
 * order; Create combines construction and decoding, and Deserialize returns the bytes read.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class GS2U_MarrorInfoAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_MarrorInfoAck;

        /// <summary>
        /// Starts as String.Empty so it is non-null before decoding; Deserialize overwrites it.
        /// </summary>
        public String m_nickName = String.Empty;//昵称
        public UInt16 m_playerLevel;//人物等级
        public UInt32 m_playerForce;//人物战力

        public GS2U_MarrorInfoAck() :
            base(ID)
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MarrorInfoAck pGS2U_MarrorInfoAck = new GS2U_MarrorInfoAck();
            pGS2U_MarrorInfoAck.Deserialize(s);

            return pGS2U_MarrorInfoAck;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_MarrorInfoAck;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            // The string comes first, so how much Read_String consumes decides where the two
            // numbers begin.
            m_nickName = MessageSerializer.Read_String(reader);
            m_playerLevel = MessageSerializer.Read_UInt16(reader);
            m_playerForce = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }
}
