/*
 * Encodes a profile info request with no payload; Serialize leaves the stream untouched and
 * returns 0.
 */
using System.IO;

namespace Network.Messages
{
    public class U2GS_RequestMarrorInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestMarrorInfo;

        public U2GS_RequestMarrorInfo() :
            base(ID)
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestMarrorInfo;
        }

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            // Position is read twice with nothing written in between, giving a length of zero.
            long startPosition = writer.BaseStream.Position;

            return (int)(writer.BaseStream.Position - startPosition);
        }
    }
}
