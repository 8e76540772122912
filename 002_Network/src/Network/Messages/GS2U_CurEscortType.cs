/*
 * Decodes a single unsigned 16-bit escort type; Create allocates the message and Deserialize fills
 * it, returning the bytes consumed as the stream position difference.
 */
using System;
using System.IO;

namespace Network.Messages
{
	public class GS2U_CurEscortType : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_CurEscortType;
        public UInt16 m_escortType;

		public GS2U_CurEscortType() : 
		base(ID)
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_CurEscortType pGS2U_CurEscortType = new GS2U_CurEscortType();
			pGS2U_CurEscortType.Deserialize(s);

			return pGS2U_CurEscortType;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_CurEscortType;
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
            // The same UInt16 type is used for m_escortType in GS2U_EscortResult.
            m_escortType = MessageSerializer.Read_UInt16(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
}
