/*
 * Decodes an unsigned long code followed by an unsigned int camp value. Create fills a new
 * instance from the reader and returns it as a BaseMessage.
 */
namespace Network.Messages
{
    using System.IO;

    public class GS2U_ChangeCamp : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ChangeCamp;
        public uint m_camp;
        public ulong m_code;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ChangeCamp camp = new GS2U_ChangeCamp();
            camp.Deserialize(s);
            return camp;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ChangeCamp;
        }

        /// <summary>
        /// The code is read before the camp, the reverse of the declaration order. Reading them the
        /// other way round would take the wrong bytes for both.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            this.m_code = MessageSerializer.Read_UInt64(reader);
            this.m_camp = MessageSerializer.Read_UInt32(reader);
            return (int) (reader.BaseStream.Position - position);
        }
    }
}
