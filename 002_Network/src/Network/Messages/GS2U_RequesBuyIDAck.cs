/*
 * Reads the reply to a buy request: a type byte, a 32-bit id and a success flag. The first two
 * have the same types as the fields U2GS_RequesBuyID writes.
 */
using System.IO;

namespace Network.Messages
{
    public class GS2U_RequesBuyIDAck : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_GS2U_RequesBuyIDAck;

        public byte m_type;

        public uint m_id;

        public bool m_succ;

        public GS2U_RequesBuyIDAck()
        {

        }


               
        public new static BaseMessage Create( BinaryReader s)
        {
           GS2U_RequesBuyIDAck p = new GS2U_RequesBuyIDAck();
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
            // The read order is type, then id, then the success flag. Each read starts where the
            // previous one ended, so the order cannot change on one side alone.
            m_type = MessageSerializer.Read_Byte(reader);
            m_id = MessageSerializer.Read_UInt32(reader);
            m_succ = MessageSerializer.Read_Boolean(reader);
            return (int)(reader.BaseStream.Position - start_position);
        }
    }
}
