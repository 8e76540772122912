/*
 * Inbound message with three fields read in a fixed order: a result byte, then two unsigned 32-bit
 * values for exploit and rank.
 */
using System;
using System.IO;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: GS2U_Ladder1v1BattleEnd
	/// </summary>
	public class GS2U_Ladder1v1BattleEnd : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_Ladder1v1BattleEnd;

        public byte m_result = 0;
        public UInt32 m_exploit = 0;
        public UInt32 m_rank = 0;

		public GS2U_Ladder1v1BattleEnd()
		{
		}

		public static BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_Ladder1v1BattleEnd object_name = new GS2U_Ladder1v1BattleEnd();
			object_name.Deserialize(s);
			return object_name;
		}

		public override MessageType GetId()
		{
			return GS2U_Ladder1v1BattleEnd.ID;
		}

		/// <summary>
		/// The result byte must be read before the two 32-bit values. Reading them in another order
		/// would put bytes into the wrong fields without raising any error.
		/// </summary>
		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long readStart = reader.BaseStream.Position;

            this.m_result = MessageSerializer.Read_Byte(reader);
            this.m_exploit = MessageSerializer.Read_UInt32(reader);
            this.m_rank = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - readStart);
		}

	}
}
