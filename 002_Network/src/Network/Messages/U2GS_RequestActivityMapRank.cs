/*
 * Builds an outgoing request whose only payload is the byte m_type. Serialize writes it and
 * returns the bytes written, measured from the stream position.
 */
using System.IO;
using System.Net.Sockets;
using UnityEngine;

namespace Network.Messages
{
	public class U2GS_RequestActivityMapRank : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestActivityMapRank;
		public byte m_type;

		public U2GS_RequestActivityMapRank()
		{
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestActivityMapRank;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long oldPosition = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_type);

			return (int)(writer.BaseStream.Position - oldPosition);
		}
	}
}
