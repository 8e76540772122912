/*
 * Carries no payload. Serialize writes nothing and returns 0, and the request is known only by its
 * message type.
 */
namespace Network.Messages
{
    using System.IO;

    public class U2GS_GetMapLevel : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_GetMapLevel;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_GetMapLevel;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            return (int) (writer.BaseStream.Position - position);
        }
    }
}
