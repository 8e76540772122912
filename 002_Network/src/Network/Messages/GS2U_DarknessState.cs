/*
 * Decodes a message whose only content is a DarknessState, read through the same helper that
 * GS2U_DarknessInfo uses, so any change to that layout affects both messages.
 */
using System.IO;

namespace Network.Messages
{
	public class GS2U_DarknessState : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_DarknessState;
        public DarknessState m_state;

		public GS2U_DarknessState() : 
		base(ID)
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_DarknessState pGS2U_DarknessState = new GS2U_DarknessState();
			pGS2U_DarknessState.Deserialize(s);

			return pGS2U_DarknessState;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_DarknessState;
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
            // The byte count returned is whatever Read_DarknessState advanced the stream by.
            m_state = MessageSerializer.Read_DarknessState(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
}
