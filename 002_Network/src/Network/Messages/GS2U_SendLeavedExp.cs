/*
 * Decodes a minute count together with base, gold and diamond experience figures and two offline
 * costs. Create fills a new instance from the reader and returns it as a BaseMessage.
 */
namespace Network.Messages
{
    using System.IO;

    public class GS2U_SendLeavedExp : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_SendLeavedExp;
        public uint m_leavedBaseExp;
        public uint m_leavedDiamondExp;
        public uint m_leavedGoldExp;
        public ushort m_leavedMinutes;
        public uint m_offLineDiamondCost;
        public uint m_offLineGoldCost;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_SendLeavedExp exp = new GS2U_SendLeavedExp();
            exp.Deserialize(s);
            return exp;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_SendLeavedExp;
        }

        /// <summary>
        /// The read order is minutes, base exp, gold cost, gold exp, diamond cost, diamond exp,
        /// which differs from the declaration order. Each cost is read just before its matching
        /// exp, and changing this order would put values in the wrong fields.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            this.m_leavedMinutes = MessageSerializer.Read_UInt16(reader);
            this.m_leavedBaseExp = MessageSerializer.Read_UInt32(reader);
            this.m_offLineGoldCost = MessageSerializer.Read_UInt32(reader);
            this.m_leavedGoldExp = MessageSerializer.Read_UInt32(reader);
            this.m_offLineDiamondCost = MessageSerializer.Read_UInt32(reader);
            this.m_leavedDiamondExp = MessageSerializer.Read_UInt32(reader);
            return (int) (reader.BaseStream.Position - position);
        }
    }
}
