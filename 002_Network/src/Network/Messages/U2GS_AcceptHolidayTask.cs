/*
 * Sends a request with no payload. Serialize writes nothing and returns 0, so only the type from
 * GetId identifies the message.
 */
namespace Network.Messages
{
    using System.IO;

    public class U2GS_AcceptHolidayTask : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_AcceptHolidayTask;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_AcceptHolidayTask;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            return (int) (writer.BaseStream.Position - position);
        }
    }
}
