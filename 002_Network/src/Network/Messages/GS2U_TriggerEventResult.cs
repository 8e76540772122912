/*
 * Decodes an event result carrying a single UInt16 event ID, through Create followed by
 * Deserialize.
 */
using System;
using System.IO;

namespace Network.Messages
{
	public class GS2U_TriggerEventResult : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_TriggerEventResult;

        /// <summary>
        /// Stays 0 until Deserialize assigns it.
        /// </summary>
        public UInt16 m_eventID;//事件ID

		public GS2U_TriggerEventResult() : 
		base(ID)
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_TriggerEventResult pGS2U_TriggerEventResult = new GS2U_TriggerEventResult();
			pGS2U_TriggerEventResult.Deserialize(s);

			return pGS2U_TriggerEventResult;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_TriggerEventResult;
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
            // Only one field is read, so the return equals what Read_UInt16 consumes;
            // GS2U_TriggerEvent, by contrast, carries no ID.
            m_eventID = MessageSerializer.Read_UInt16(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
}
