/*
 * Encodes a team escort request with an empty body; Serialize writes nothing and returns 0.
 */
using System.IO;

namespace Network.Messages
{
    public class U2GS_RequestEscortTeam : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestEscortTeam;

        public U2GS_RequestEscortTeam()
            : base(ID)
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestEscortTeam;
        }

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            // The start position is also the end position, because this message has no fields to
            // write.
            long startPosition = writer.BaseStream.Position;

            return (int)(writer.BaseStream.Position - startPosition);
        }
    }
}
