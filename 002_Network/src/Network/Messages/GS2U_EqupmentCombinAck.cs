/*
 * Decodes a combine ID followed by a boolean success flag. Create fills a new instance from the
 * reader and returns it as a BaseMessage.
 */
namespace Network.Messages
{
    using System.IO;

    public class GS2U_EqupmentCombinAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_EqupmentCombinAck;
        public uint m_combinID;
        public bool m_success;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_EqupmentCombinAck ack = new GS2U_EqupmentCombinAck();
            ack.Deserialize(s);
            return ack;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_EqupmentCombinAck;
        }

        /// <summary>
        /// The ID is read before the flag. Swapping the two reads would take the flag from the
        /// wrong bytes and shift every byte after it.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            this.m_combinID = MessageSerializer.Read_UInt32(reader);
            this.m_success = MessageSerializer.Read_Boolean(reader);
            return (int) (reader.BaseStream.Position - position);
        }
    }
}
