/*
 * Reads a reply holding a type byte followed by a list of unsigned 16-bit ids. Create builds it
 * and Deserialize reads the two fields in that order.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    public class GS2U_RequestForeverLimitIDAck : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_GS2U_RequestForeverLimitIDAck;

        public byte m_type;

        public List<UInt16> m_iDList;

        public GS2U_RequestForeverLimitIDAck()
        {

        }


               
        public new static BaseMessage Create( BinaryReader s)
        {
           GS2U_RequestForeverLimitIDAck p = new GS2U_RequestForeverLimitIDAck();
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
            // The type byte is read first, so the list begins one byte into the body; reading the
            // list first would misplace both fields.
            m_type = MessageSerializer.Read_Byte(reader);
            m_iDList = MessageSerializer.ReadList_UInt16(reader);
            return (int)(reader.BaseStream.Position - start_position);
        }
    }
}
