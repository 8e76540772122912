/*
 * Writes one unsigned long target code. The returned count comes from the stream position before
 * and after the write. GetId gives the same value as ID.
 */
namespace Network.Messages
{
    using System.IO;

    public class U2GS_QueryTargetObject : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_QueryTargetObject;
        public ulong m_targetCode;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_QueryTargetObject;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, this.m_targetCode);
            return (int) (writer.BaseStream.Position - position);
        }
    }
}
