/*
 * Builds an outgoing request with an empty payload: Serialize writes nothing and returns 0, so
 * only its GetId value sets it apart.
 */
using System.IO;
using System.Net.Sockets;
using UnityEngine;

namespace Network.Messages
{
	public class U2GS_LotteryForTowerInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_LotteryForTowerInfo;

		public U2GS_LotteryForTowerInfo()
		{
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_LotteryForTowerInfo;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long oldPosition = writer.BaseStream.Position;

			return (int)(writer.BaseStream.Position - oldPosition);
		}
	}
}
