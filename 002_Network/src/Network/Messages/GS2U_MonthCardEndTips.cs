/*
 * Decodes a single byte of remaining days, so the value can only range from 0 to 255. Create fills
 * a new instance through Deserialize and returns it as a BaseMessage.
 */
namespace Network.Messages
{
    using System.IO;

    public class GS2U_MonthCardEndTips : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_MonthCardEndTips;
        public byte m_remainDays;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MonthCardEndTips tips = new GS2U_MonthCardEndTips();
            tips.Deserialize(s);
            return tips;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_MonthCardEndTips;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            this.m_remainDays = MessageSerializer.Read_Byte(reader);
            return (int) (reader.BaseStream.Position - position);
        }
    }
}
