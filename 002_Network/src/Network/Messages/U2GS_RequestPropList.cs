/*
 * Builds an outgoing request with a type byte followed by a ulong m_roleID.
 */
using System.IO;
using System.Net.Sockets;
using UnityEngine;

namespace Network.Messages
{
	public class U2GS_RequestPropList : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestPropList;
		public byte m_type;
		public ulong m_roleID;

		public U2GS_RequestPropList()
		{
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestPropList;
		}

		/// <summary>
		/// The order is fixed: the byte first, then the role id; changing it alters the payload
		/// layout.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long oldPosition = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_type);
			MessageSerializer.Write_UInt64(writer, m_roleID);

			return (int)(writer.BaseStream.Position - oldPosition);
		}
	}
}
