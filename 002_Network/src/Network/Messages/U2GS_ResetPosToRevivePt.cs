/*
 * Carries no payload. Serialize writes nothing and returns 0, so the message type from GetId is
 * the whole request.
 */
namespace Network.Messages
{
    using System.IO;

    public class U2GS_ResetPosToRevivePt : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ResetPosToRevivePt;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ResetPosToRevivePt;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            return (int) (writer.BaseStream.Position - position);
        }
    }
}
