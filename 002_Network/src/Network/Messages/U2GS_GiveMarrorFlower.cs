/*
 * Encodes a request with no payload: Serialize writes nothing and returns 0, so the class carries
 * only its MessageType ID.
 */
using System.IO;

namespace Network.Messages
{
    public class U2GS_GiveMarrorFlower : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_GiveMarrorFlower;

        public U2GS_GiveMarrorFlower() :
            base(ID)
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_GiveMarrorFlower;
        }

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;

            return (int)(writer.BaseStream.Position - startPosition);
        }
    }
}
