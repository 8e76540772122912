/*
 * Decodes a one-byte result from a stream. Create makes a new instance, runs Deserialize on the
 * given reader and returns it as a BaseMessage. Deserialize reports the bytes it consumed as the
 * change in stream position.
 */
namespace Network.Messages
{
    using System.IO;

    public class GS2U_BuyLimitedResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_BuyLimitedResult;
        public byte m_result;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_BuyLimitedResult result = new GS2U_BuyLimitedResult();
            result.Deserialize(s);
            return result;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BuyLimitedResult;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            this.m_result = MessageSerializer.Read_Byte(reader);
            return (int) (reader.BaseStream.Position - position);
        }
    }
}
