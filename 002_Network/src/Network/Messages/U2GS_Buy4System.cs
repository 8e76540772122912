/*
 * Writes a cost ID and then a number, each as an unsigned int, and returns the byte count from the
 * position change. The reading side must take them in this order.
 */
namespace Network.Messages
{
    using System.IO;

    public class U2GS_Buy4System : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Buy4System;
        public uint m_costID;
        public uint m_number;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Buy4System;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, this.m_costID);
            MessageSerializer.Write_UInt32(writer, this.m_number);
            return (int) (writer.BaseStream.Position - position);
        }
    }
}
