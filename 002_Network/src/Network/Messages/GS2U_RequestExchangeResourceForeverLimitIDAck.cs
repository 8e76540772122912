/*
 * Reads a reply whose only content is a list of unsigned 16-bit ids, obtained through
 * MessageSerializer.ReadList_UInt16 and built by Create from a reader.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    public class GS2U_RequestExchangeResourceForeverLimitIDAck : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_GS2U_RequestExchangeResourceForeverLimitIDAck;

        /// <summary>
        /// Null until Deserialize assigns the list built by ReadList_UInt16.
        /// </summary>
        public List<UInt16> m_iDList;

        public GS2U_RequestExchangeResourceForeverLimitIDAck()
        {

        }


               
        public new static BaseMessage Create( BinaryReader s)
        {
           GS2U_RequestExchangeResourceForeverLimitIDAck p = new GS2U_RequestExchangeResourceForeverLimitIDAck();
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
            // The whole body is this list, so the returned byte count equals what ReadList_UInt16
            // consumed.
            m_iDList = MessageSerializer.ReadList_UInt16(reader);
            return (int)(reader.BaseStream.Position - start_position);
        }
    }
}
