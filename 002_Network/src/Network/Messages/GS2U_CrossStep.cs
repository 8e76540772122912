/*
 * Decodes a single index byte from a stream. Create fills a new instance through Deserialize and
 * returns it as a BaseMessage. The reported byte count comes from the change in stream position.
 */
namespace Network.Messages
{
    using System.IO;

    public class GS2U_CrossStep : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_CrossStep;
        public byte m_index;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_CrossStep step = new GS2U_CrossStep();
            step.Deserialize(s);
            return step;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_CrossStep;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            this.m_index = MessageSerializer.Read_Byte(reader);
            return (int) (reader.BaseStream.Position - position);
        }
    }
}
