/*
 * Encodes an entrance request without fields; Serialize adds no bytes to the stream and reports 0.
 */
using System.IO;

namespace Network.Messages
{
    public class U2GS_RequestEntrance : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestEntrance;

        public U2GS_RequestEntrance() :
            base(ID)
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestEntrance;
        }

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            // With no writes between them, the start and end positions are equal, so the result is
            // 0.
            long startPosition = writer.BaseStream.Position;

            return (int)(writer.BaseStream.Position - startPosition);
        }
    }
}
