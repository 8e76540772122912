/*
 * Has no payload. Serialize reads the position twice without writing, so it returns 0 and the
 * message type alone carries the request.
 */
namespace Network.Messages
{
    using System.IO;

    public class U2GS_CommonditiesPush : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_CommonditiesPush;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_CommonditiesPush;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            return (int) (writer.BaseStream.Position - position);
        }
    }
}
