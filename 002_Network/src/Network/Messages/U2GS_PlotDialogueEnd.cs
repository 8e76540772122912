/*
 * Has no payload. Serialize leaves the stream untouched and returns 0, so the message type alone
 * signals the request.
 */
namespace Network.Messages
{
    using System.IO;

    public class U2GS_PlotDialogueEnd : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_PlotDialogueEnd;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_PlotDialogueEnd;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            return (int) (writer.BaseStream.Position - position);
        }
    }
}
