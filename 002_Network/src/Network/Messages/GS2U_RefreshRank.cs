/*
 * Decodes a server message whose only payload is a type byte, which Deserialize reads and stores
 * in m_type.
 */
using System.IO;
using System.Net.Sockets;
using UnityEngine;
namespace Network.Messages
{
	public class GS2U_RefreshRank : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_RefreshRank;
		public byte m_type ; //类型

		public GS2U_RefreshRank()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_RefreshRank o = new GS2U_RefreshRank();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_RefreshRank;
		}

		/// <summary>
		/// Returns the bytes consumed, computed from BaseStream.Position, which must be readable on
		/// the underlying stream.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			m_type = MessageSerializer.Read_Byte(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}
}
