/*
 * Builds an outgoing message with four strings and a ulong, written in the order
 * m_selrifenCilentID, m_accessToken, m_phoneNum, m_verifyid, m_content.
 */
using System.IO;
using System.Net.Sockets;
using UnityEngine;

namespace Network.Messages
{
	public class U2GS_BindPhone : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_BindPhone;
		public string m_selrifenCilentID = string.Empty;
		public string m_accessToken = string.Empty;
		/// <summary>
		/// Held as a ulong, so the number is sent without any leading zeros or a plus sign.
		/// </summary>
		public ulong m_phoneNum;
		public string m_verifyid = string.Empty;
		public string m_content = string.Empty;

		public U2GS_BindPhone()
		{
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_BindPhone;
		}

		/// <summary>
		/// The string fields start as empty rather than null, so serializing an untouched instance
		/// writes empty strings.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long oldPosition = writer.BaseStream.Position;
			MessageSerializer.Write_String(writer, m_selrifenCilentID);
			MessageSerializer.Write_String(writer, m_accessToken);
			MessageSerializer.Write_UInt64(writer, m_phoneNum);
			MessageSerializer.Write_String(writer, m_verifyid);
			MessageSerializer.Write_String(writer, m_content);

			return (int)(writer.BaseStream.Position - oldPosition);
		}
	}
}
