/*
 * Decodes a server message with a type byte followed by a ushort kill count. It returns the number
 * of bytes the two reads advanced the stream.
 */
using System.IO;
using System.Net.Sockets;
using UnityEngine;
namespace Network.Messages
{
	public class GS2U_MyKillNumber : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_MyKillNumber;
		public byte m_type ; //类型
		public ushort m_killNumber ; //击杀数量

		public GS2U_MyKillNumber()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_MyKillNumber o = new GS2U_MyKillNumber();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_MyKillNumber;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			m_type = MessageSerializer.Read_Byte(reader);
			// The count is read as a ushort, so its value ranges from 0 to 65535.
			m_killNumber = MessageSerializer.Read_UInt16(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}
}
