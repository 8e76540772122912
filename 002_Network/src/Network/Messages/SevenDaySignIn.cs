/*
 * Defines a message carrying one byte, m_dayCount, which is written and read at the same position
 * in the payload. The class therefore works for both outgoing and incoming messages.
 */
using System.IO;
using System.Net.Sockets;
using UnityEngine;

namespace Network.Messages
{
	public class SevenDaySignIn : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_SevenDaySignIn;
		public byte m_dayCount;

		public SevenDaySignIn()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			SevenDaySignIn o = new SevenDaySignIn();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_SevenDaySignIn;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long oldPosition = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_dayCount);

			return (int)(writer.BaseStream.Position - oldPosition);
		}

		/// <summary>
		/// The byte ranges from 0 to 255; a value read here replaces whatever m_dayCount held
		/// before.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			m_dayCount = MessageSerializer.Read_Byte(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}
}
