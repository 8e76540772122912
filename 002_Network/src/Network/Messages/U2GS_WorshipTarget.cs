/*
 * Outbound request carrying a 64-bit target role id, which Serialize writes as the only field.
 */
using System;
using System.IO;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: U2GS_WorshipTarget
	/// </summary>
	public class U2GS_WorshipTarget : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_WorshipTarget;

        /// <summary>
        /// Set to 0 explicitly, and that value is what gets sent until the caller assigns a role
        /// id.
        /// </summary>
        public UInt64 m_roleID = 0;

		public U2GS_WorshipTarget()
		{
		}
    
        public override MessageType GetId()
        {
			return U2GS_WorshipTarget.ID;
        }

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long writeStart = writer.BaseStream.Position;

            MessageSerializer.Write_UInt64(writer, this.m_roleID);

			return (int)(writer.BaseStream.Position - writeStart);
		}

	}
}
