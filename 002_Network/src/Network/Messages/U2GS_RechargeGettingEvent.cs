/*
 * Writes a type and then a grade, each as an unsigned int. The reading side must take them in this
 * order, since swapping them keeps the byte count unchanged.
 */
namespace Network.Messages
{
    using System.IO;

    public class U2GS_RechargeGettingEvent : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RechargeGettingEvent;
        public uint m_type;
        public uint m_grade;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RechargeGettingEvent;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, this.m_type);
            MessageSerializer.Write_UInt32(writer, this.m_grade);
            return (int) (writer.BaseStream.Position - position);
        }
    }
}
