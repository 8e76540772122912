/*
 * Outbound request carrying a 64-bit role id, which Serialize writes as the whole body.
 */
using System;
using System.IO;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: U2GS_RequestPlayerInfo
	/// </summary>
	public class U2GS_RequestPlayerInfo:BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestPlayerInfo;

        /// <summary>
        /// Left uninitialized, it defaults to 0, and Serialize sends that value unchanged if no id
        /// is assigned.
        /// </summary>
        public UInt64 m_roleID;

		public U2GS_RequestPlayerInfo()
		{
		}
    
        public override MessageType GetId()
        {
			return U2GS_RequestPlayerInfo.ID;
        }

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long writeStart = writer.BaseStream.Position;

            MessageSerializer.Write_UInt64(writer, this.m_roleID);

			return (int)(writer.BaseStream.Position - writeStart);
		}
	}
}
