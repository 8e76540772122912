/*
 * Serves as a list element that holds a count byte, a flag and a nested list of UpdateReward
 * items. Serialize and Deserialize use the same order: count, flag, then the list through the
 * UpdateReward list helpers.
 */
namespace Network.Messages
{
    using System.Collections.Generic;
    using System.IO;

    public class RewardUpdateResource : SerializeAble
    {
        /// <summary>
        /// Kept separately from m_rewardList, and this code never checks it against the list's
        /// length.
        /// </summary>
        public byte m_count;
        public bool m_flag;
        public List<UpdateReward> m_rewardList;

        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, this.m_count);
            MessageSerializer.Write_Boolean(writer, this.m_flag);
            MessageSerializer.WriteList_UpdateReward(writer, this.m_rewardList);
            return (int) (writer.BaseStream.Position - position);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            this.m_count = MessageSerializer.Read_Byte(reader);
            this.m_flag = MessageSerializer.Read_Boolean(reader);
            this.m_rewardList = MessageSerializer.ReadList_UpdateReward(reader);
            return (int) (reader.BaseStream.Position - position);
        }
    }
}
