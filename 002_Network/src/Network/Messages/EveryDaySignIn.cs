/*
 * Defines a message with no payload fields, so only its type id carries meaning. Serializing
 * writes nothing and deserializing reads nothing, so both return 0 bytes.
 */
using System.IO;
using System.Net.Sockets;
using UnityEngine;

namespace Network.Messages
{
	public class EveryDaySignIn : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_EveryDaySignIn;

		public EveryDaySignIn()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			EveryDaySignIn o = new EveryDaySignIn();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_EveryDaySignIn;
		}

		public override int Serialize(BinaryWriter writer)
		{
			// Measuring the position before and after keeps the same byte-count contract as the
			// messages that carry a payload; here the count is always 0.
			long oldPosition = writer.BaseStream.Position;

			return (int)(writer.BaseStream.Position - oldPosition);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}
}
