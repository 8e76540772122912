/*
 * Writes one count byte, limited to 0 to 255. The returned value is the number of bytes written,
 * measured from the stream position.
 */
namespace Network.Messages
{
    using System.IO;

    public class U2GS_GetUpdateReward : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_GetUpdateReward;
        public byte m_count;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_GetUpdateReward;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, this.m_count);
            return (int) (writer.BaseStream.Position - position);
        }
    }
}
