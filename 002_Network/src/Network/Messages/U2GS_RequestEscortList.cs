/*
 * Encodes an escort list request that carries nothing beyond its MessageType ID; Serialize returns
 * 0.
 */
using System.IO;

namespace Network.Messages
{
    public class U2GS_RequestEscortList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestEscortList;

        public U2GS_RequestEscortList()
            : base(ID)
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestEscortList;
        }

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            // Nothing is written, so the subtraction of the two positions always yields 0.
            long startPosition = writer.BaseStream.Position;

            return (int)(writer.BaseStream.Position - startPosition);
        }
    }
}
