/*
 * Decodes a server message carrying two uint times, m_beginTime then m_endTime. The read order
 * must match the sender's field order, because swapping the two lines would silently swap the
 * values rather than fail.
 */
using System.IO;
using System.Net.Sockets;
using UnityEngine;
namespace Network.Messages
{
	public class GS2U_LotteryForTowerBeginTimeEndTime : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_LotteryForTowerBeginTimeEndTime;
		public uint m_beginTime ; //开始时间
		public uint m_endTime ; //结束时间

		public GS2U_LotteryForTowerBeginTimeEndTime()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_LotteryForTowerBeginTimeEndTime o = new GS2U_LotteryForTowerBeginTimeEndTime();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_LotteryForTowerBeginTimeEndTime;
		}

		/// <summary>
		/// Both fields have the same type, so a wrong field order cannot be detected from the
		/// returned byte count.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			m_beginTime = MessageSerializer.Read_UInt32(reader);
			m_endTime = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}
}
