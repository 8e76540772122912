/*
 * Defines a message carrying a one-byte index. Serialize and Deserialize handle that byte the same
 * way, Create builds and fills an instance from a reader, and GetId reports MSG_DelTag.
 */
using System.IO;

namespace Network.Messages
{
    public class DelTag : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_DelTag;

        public byte m_index;

        public DelTag()
        {

        }


               
        public new static BaseMessage Create( BinaryReader s)
        {
           DelTag p = new DelTag();
           p . Deserialize(s);
           return p;
        }
        public override MessageType GetId()
        {
            return (MessageType)ID;
        }



        #region ISerializeAble 成员

        public override int Serialize(BinaryWriter writer)
        {
            // The byte count is the difference of stream positions before and after the write, so
            // a start of 40 and an end of 41 returns 1; the stream must support Position.
            long start_position = writer.BaseStream.Position;

            MessageSerializer.Write_Byte(writer, m_index);

            return (int)(writer.BaseStream.Position - start_position);
        }
        public override int Deserialize(BinaryReader reader)
        {
            long start_position = reader.BaseStream.Position;
            m_index = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - start_position);
        }

        #endregion
    }
}
