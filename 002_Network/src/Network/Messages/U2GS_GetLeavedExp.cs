/*
 * Writes a single type byte, so only values from 0 to 255 can be sent. The returned count is the
 * position after the write minus the position before it.
 */
namespace Network.Messages
{
    using System.IO;

    public class U2GS_GetLeavedExp : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_GetLeavedExp;
        public byte m_getType;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_GetLeavedExp;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, this.m_getType);
            return (int) (writer.BaseStream.Position - position);
        }
    }
}
