/*
 * Encodes a refresh request with no fields: Serialize writes nothing and returns 0, leaving the
 * MessageType ID as the class's only content.
 */
using System.IO;

namespace Network.Messages
{
    public class U2GS_OperateExchangeRefresh : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_OperateExchangeRefresh;

        public U2GS_OperateExchangeRefresh() :
            base(ID)
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_OperateExchangeRefresh;
        }

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            // Position is sampled twice with no write between the two reads.
            long startPosition = writer.BaseStream.Position;

            return (int)(writer.BaseStream.Position - startPosition);
        }
    }
}
