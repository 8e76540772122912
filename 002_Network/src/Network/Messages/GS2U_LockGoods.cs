/*
 * Reads a reply giving a goods UID, its bag type and a locked flag, in that order. The first two
 * fields have the same types as the ones U2GS_LockGoods sends.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class GS2U_LockGoods : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_GS2U_LockGoods;

        public UInt64 m_goodsUID;

        public byte m_bagType;

        public bool m_isLocked;

        public GS2U_LockGoods()
        {

        }


               
        public new static BaseMessage Create( BinaryReader s)
        {
           GS2U_LockGoods p = new GS2U_LockGoods();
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
            // The order in the stream is UID, then the bag type byte, then the boolean; any change
            // here must match the sender's layout.
            m_goodsUID = MessageSerializer.Read_UInt64(reader);
            m_bagType = MessageSerializer.Read_Byte(reader);
            m_isLocked = MessageSerializer.Read_Boolean(reader);
            return (int)(reader.BaseStream.Position - start_position);
        }
    }
}
