/*
 * Outbound request carrying one 64-bit role id, which Serialize writes.
 */
using System;
using System.IO;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: U2GS_ChallengeTargetByRoleID
	/// </summary>
	public class U2GS_ChallengeTargetByRoleID : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_ChallengeTargetByRoleID;

        /// <summary>
        /// If unset, this field is 0 and Serialize writes it as it is, so callers must assign the
        /// role id before the message is written.
        /// </summary>
        public UInt64 m_roleID;

		public U2GS_ChallengeTargetByRoleID()
		{
		}
    
        public override MessageType GetId()
        {
			return U2GS_ChallengeTargetByRoleID.ID;
        }

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long writeStart = writer.BaseStream.Position;

            MessageSerializer.Write_UInt64(writer, this.m_roleID);

			return (int)(writer.BaseStream.Position - writeStart);
		}

	}
}
