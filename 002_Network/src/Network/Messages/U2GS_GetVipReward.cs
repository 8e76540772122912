/*
 * Writes the VIP level as a signed short, so negative values are accepted by the field and sent
 * unchanged. The byte count is the position change.
 */
namespace Network.Messages
{
    using System.IO;

    public class U2GS_GetVipReward : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_GetVipReward;
        public short m_vipLevel;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_GetVipReward;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_Int16(writer, this.m_vipLevel);
            return (int) (writer.BaseStream.Position - position);
        }
    }
}
