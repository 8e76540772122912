/*
 * Sends nothing but its message type. Serialize writes no bytes and its start and end positions
 * match, so it returns 0.
 */
namespace Network.Messages
{
    using System.IO;

    public class U2GS_CopyChat : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_CopyChat;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_CopyChat;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            return (int) (writer.BaseStream.Position - position);
        }
    }
}
