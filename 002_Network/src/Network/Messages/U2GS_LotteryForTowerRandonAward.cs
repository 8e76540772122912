/*
 * Builds an outgoing lottery draw request holding a uint m_randomNumber followed by a bool
 * m_isShowPanel, written in that order.
 */
using System.IO;
using System.Net.Sockets;
using UnityEngine;

namespace Network.Messages
{
	public class U2GS_LotteryForTowerRandonAward : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_LotteryForTowerRandonAward;
		public uint m_randomNumber ; //抽取次数
		public bool m_isShowPanel ; //是否足够

		public U2GS_LotteryForTowerRandonAward()
		{
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_LotteryForTowerRandonAward;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long oldPosition = writer.BaseStream.Position;
			// The bool goes through Write_Boolean after the uint; swapping the two calls would
			// change the byte layout the reader sees.
			MessageSerializer.Write_UInt32(writer, m_randomNumber);
			MessageSerializer.Write_Boolean(writer, m_isShowPanel);

			return (int)(writer.BaseStream.Position - oldPosition);
		}
	}
}
