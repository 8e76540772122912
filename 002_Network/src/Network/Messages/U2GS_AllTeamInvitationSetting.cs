/*
 * Builds an outgoing message whose payload is the single byte m_onOrOff. Only Serialize is
 * defined, so nothing here decodes it.
 */
using System.IO;
using System.Net.Sockets;
using UnityEngine;

namespace Network.Messages
{
	public class U2GS_AllTeamInvitationSetting : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_AllTeamInvitationSetting;
		/// <summary>
		/// Any byte from 0 to 255 is written as it is; no value is checked.
		/// </summary>
		public byte m_onOrOff;

		public U2GS_AllTeamInvitationSetting()
		{
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_AllTeamInvitationSetting;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long oldPosition = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_onOrOff);

			return (int)(writer.BaseStream.Position - oldPosition);
		}
	}
}
