/*
 * Writes one level byte, so levels above 255 cannot be expressed. The returned count is the stream
 * position after the write minus the position before it.
 */
namespace Network.Messages
{
    using System.IO;

    public class U2GS_ReceivePlayerLevelReward : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ReceivePlayerLevelReward;
        public byte m_level;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ReceivePlayerLevelReward;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, this.m_level);
            return (int) (writer.BaseStream.Position - position);
        }
    }
}
