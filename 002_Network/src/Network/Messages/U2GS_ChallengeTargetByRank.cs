/*
 * Outbound request carrying a single 32-bit rank sort value. It overrides Serialize but not
 * Deserialize.
 */
using System;
using System.IO;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: U2GS_ChallengeTargetByRank
	/// </summary>
	public class U2GS_ChallengeTargetByRank : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_ChallengeTargetByRank;

        /// <summary>
        /// Has no initializer, so it holds 0 until set, and Serialize sends that 0 if the caller
        /// never assigns it.
        /// </summary>
        public UInt32 m_ranksort;

		public U2GS_ChallengeTargetByRank()
		{
		}
    
        public override MessageType GetId()
        {
			return U2GS_ChallengeTargetByRank.ID;
        }

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long writeStart = writer.BaseStream.Position;

            MessageSerializer.Write_UInt32(writer, this.m_ranksort);

			return (int)(writer.BaseStream.Position - writeStart);
		}

	}
}
