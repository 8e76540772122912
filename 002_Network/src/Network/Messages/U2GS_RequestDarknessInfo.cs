/*
 * Encodes a darkness info request that has no fields; Serialize writes no bytes and returns 0.
 */
using System.IO;

namespace Network.Messages
{
    public class U2GS_RequestDarknessInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestDarknessInfo;

        public U2GS_RequestDarknessInfo() :
            base(ID)
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestDarknessInfo;
        }

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            // The position difference is zero because nothing is written between the two reads.
            long startPosition = writer.BaseStream.Position;

            return (int)(writer.BaseStream.Position - startPosition);
        }
    }
}
