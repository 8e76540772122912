/*
 * Represents an event trigger message with no payload: Serialize writes nothing and Deserialize
 * reads nothing, so both return 0, and Create yields an empty instance.
 */
using System.IO;

namespace Network.Messages
{
	public class GS2U_TriggerEvent : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_TriggerEvent;

		public GS2U_TriggerEvent() : 
		base(ID)
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_TriggerEvent pGS2U_TriggerEvent = new GS2U_TriggerEvent();
			pGS2U_TriggerEvent.Deserialize(s);

			return pGS2U_TriggerEvent;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_TriggerEvent;
		}

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			// Position is read before and after with nothing in between, so the difference is
			// always zero.
			long startPosition = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - startPosition);
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
}
