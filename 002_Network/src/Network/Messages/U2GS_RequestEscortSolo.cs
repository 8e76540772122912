/*
 * Encodes a solo escort request with an empty body; Serialize writes nothing and returns 0.
 */
using System.IO;

namespace Network.Messages
{
    public class U2GS_RequestEscortSolo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestEscortSolo;

        public U2GS_RequestEscortSolo()
            : base(ID)
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestEscortSolo;
        }

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            // Both position reads see the same value, since no field is written between them.
            long startPosition = writer.BaseStream.Position;

            return (int)(writer.BaseStream.Position - startPosition);
        }
    }
}
