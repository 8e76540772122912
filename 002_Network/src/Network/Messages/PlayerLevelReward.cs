/*
 * Carries one list of bytes and can both write and read it. An instance can therefore be built by
 * Create from a stream and also be serialized. Both directions go through the matching byte-list
 * helpers.
 */
namespace Network.Messages
{
    using System.Collections.Generic;
    using System.IO;

    public class PlayerLevelReward : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_PlayerLevelReward;
        /// <summary>
        /// Null on a new instance until Deserialize runs or a caller assigns it.
        /// </summary>
        public List<byte> m_receiveRewardLevel;

        public static BaseMessage Create(BinaryReader s)
        {
            PlayerLevelReward reward = new PlayerLevelReward();
            reward.Deserialize(s);
            return reward;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_PlayerLevelReward;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            // Set m_receiveRewardLevel before calling, because a new instance holds null here.
            MessageSerializer.WriteList_Byte(writer, this.m_receiveRewardLevel);
            return (int) (writer.BaseStream.Position - position);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            this.m_receiveRewardLevel = MessageSerializer.ReadList_Byte(reader);
            return (int) (reader.BaseStream.Position - position);
        }
    }
}
