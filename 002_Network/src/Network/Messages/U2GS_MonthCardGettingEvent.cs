/*
 * Writes one unsigned int type value. The returned count is the stream position after writing
 * minus the position before. GetId matches the ID constant.
 */
namespace Network.Messages
{
    using System.IO;

    public class U2GS_MonthCardGettingEvent : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_MonthCardGettingEvent;
        public uint m_type;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_MonthCardGettingEvent;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, this.m_type);
            return (int) (writer.BaseStream.Position - position);
        }
    }
}
