/*
 * Defines a message with a single uint m_timeID that it both writes and reads. The same class can
 * therefore build an outgoing message and decode an incoming one.
 */
using System.IO;
using System.Net.Sockets;
using UnityEngine;

namespace Network.Messages
{
	public class GetPlayerOnlineReward : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GetPlayerOnlineReward;
		public uint m_timeID;

		public GetPlayerOnlineReward()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GetPlayerOnlineReward o = new GetPlayerOnlineReward();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GetPlayerOnlineReward;
		}

		/// <summary>
		/// Writes only m_timeID; the returned count equals the bytes the UInt32 helper wrote.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long oldPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_timeID);

			return (int)(writer.BaseStream.Position - oldPosition);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			m_timeID = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}
}
