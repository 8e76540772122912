/*
 * Writes a single sku value to the stream and reports the bytes written as the change in stream
 * position. GetId and the ID constant give the same type.
 */
namespace Network.Messages
{
    using System.IO;

    public class U2GS_BuyLimitSales : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_BuyLimitSales;
        public uint m_sku;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_BuyLimitSales;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, this.m_sku);
            return (int) (writer.BaseStream.Position - position);
        }
    }
}
