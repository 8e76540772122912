/*
 * Inbound message with a single unsigned 32-bit seconds value, built from the stream by Create.
 */
using System;
using System.IO;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: GS2U_BattleStartSec
	/// </summary>
	public class GS2U_BattleStartSec : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_BattleStartSec;

        public UInt32 m_second = 0;

		public GS2U_BattleStartSec()
		{
		}

		public static BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_BattleStartSec object_name = new GS2U_BattleStartSec();
			object_name.Deserialize(s);
			return object_name;
		}

		public override MessageType GetId()
		{
			return GS2U_BattleStartSec.ID;
		}

		/// <summary>
		/// Returns the number of bytes the reader advanced while reading m_second. The start
		/// position is taken first, so the result does not depend on where the message begins in
		/// the stream.
		/// </summary>
		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long readStart = reader.BaseStream.Position;

            this.m_second = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - readStart);
		}

	}
}
