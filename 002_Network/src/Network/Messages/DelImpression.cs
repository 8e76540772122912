/*
 * Defines a message holding one unsigned 16-bit uid. Serialize and Deserialize write and read that
 * single field, Create builds an instance from a reader, and GetId reports MSG_DelImpression.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class DelImpression : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_DelImpression;

        public UInt16 m_uid;

        public DelImpression()
        {

        }


               
        /// <summary>
        /// Declared new static, so it hides BaseMessage.Create and runs only when called through
        /// this type. It reads the body from the reader's current position.
        /// </summary>
        public new static BaseMessage Create( BinaryReader s)
        {
           DelImpression p = new DelImpression();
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
            long start_position = writer.BaseStream.Position;

            MessageSerializer.Write_UInt16(writer, m_uid);

            return (int)(writer.BaseStream.Position - start_position);
        }
        public override int Deserialize(BinaryReader reader)
        {
            long start_position = reader.BaseStream.Position;
            m_uid = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - start_position);
        }

        #endregion
    }
}
