/*
 * Decodes one level byte from a stream. Create fills a new instance through Deserialize and
 * returns it as a BaseMessage.
 */
namespace Network.Messages
{
    using System.IO;

    public class GS2U_ReceivePlayerLevelRewardResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ReceivePlayerLevelRewardResult;
        /// <summary>
        /// A byte, so only levels from 0 to 255 can be carried.
        /// </summary>
        public byte m_level;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ReceivePlayerLevelRewardResult result = new GS2U_ReceivePlayerLevelRewardResult();
            result.Deserialize(s);
            return result;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ReceivePlayerLevelRewardResult;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            this.m_level = MessageSerializer.Read_Byte(reader);
            return (int) (reader.BaseStream.Position - position);
        }
    }
}
