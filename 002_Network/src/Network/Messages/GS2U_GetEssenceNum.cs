/*
 * Reads a reply of two unsigned 32-bit counts, purple essence first and then golden essence.
 * Create builds the message and Deserialize fills both counts.
 */
using System.IO;

namespace Network.Messages
{
    public class GS2U_GetEssenceNum : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_GS2U_GetEssenceNum;

        public uint m_purpleEssence;

        public uint m_goldenEssence;

        public GS2U_GetEssenceNum()
        {

        }


               
        public new static BaseMessage Create( BinaryReader s)
        {
           GS2U_GetEssenceNum p = new GS2U_GetEssenceNum();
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
            // Purple is read before golden. The two fields have the same type, so swapping these
            // lines would silently exchange the values.
            m_purpleEssence = MessageSerializer.Read_UInt32(reader);
            m_goldenEssence = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - start_position);
        }
    }
}
