/*
 * Decodes a list of RewardUpdateResource entries. Each entry decodes its own nested UpdateReward
 * list, so one Deserialize call walks two levels of lists.
 */
namespace Network.Messages
{
    using System.Collections.Generic;
    using System.IO;

    public class GS2U_GetRewardUpdateResource : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_GetRewardUpdateResource;
        /// <summary>
        /// Null until Deserialize runs. Create always runs it, but an instance built directly with
        /// new keeps null here.
        /// </summary>
        public List<RewardUpdateResource> m_resultList;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_GetRewardUpdateResource resource = new GS2U_GetRewardUpdateResource();
            resource.Deserialize(s);
            return resource;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_GetRewardUpdateResource;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            this.m_resultList = MessageSerializer.ReadList_RewardUpdateResource(reader);
            return (int) (reader.BaseStream.Position - position);
        }
    }
}
