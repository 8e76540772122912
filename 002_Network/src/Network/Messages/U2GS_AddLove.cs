/*
 * Send-only message whose whole body is one 64-bit friend ID.
 */
using System.IO;

namespace Network.Messages
{
    public class U2GS_AddLove : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_AddLove;

        public ulong m_friendID;

        public U2GS_AddLove()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_AddLove;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long beginPos = writer.BaseStream.Position;

            // The single value is the body, so the returned length is just its width.
            MessageSerializer.Write_UInt64(writer, this.m_friendID);

            return (int)(writer.BaseStream.Position - beginPos);
        }
    }
}
