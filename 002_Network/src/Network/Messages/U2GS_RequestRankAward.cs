/*
 * Builds an outgoing request carrying only the byte m_type. It has the same layout as
 * U2GS_RequestRank and differs only in the id returned by GetId.
 */
using System.IO;
using System.Net.Sockets;
using UnityEngine;

namespace Network.Messages
{
	public class U2GS_RequestRankAward : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestRankAward;
		public byte m_type;

		public U2GS_RequestRankAward()
		{
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestRankAward;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long oldPosition = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_type);

			return (int)(writer.BaseStream.Position - oldPosition);
		}
	}
}
