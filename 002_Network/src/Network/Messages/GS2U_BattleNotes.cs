/*
 * Inbound message made of two lists only, LadderLS entries followed by LadderMatchInfo entries,
 * decoded in that order through Create or Deserialize.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: GS2U_BattleNotes
	/// </summary>
	public class GS2U_BattleNotes : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_BattleNotes;

        public List<LadderLS> m_lsInfo = null;
        public List<LadderMatchInfo> m_selfInfo = null;

		public GS2U_BattleNotes()
		{
		}

		public static BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_BattleNotes object_name = new GS2U_BattleNotes();
			object_name.Deserialize(s);
			return object_name;
		}

		public override MessageType GetId()
		{
			return GS2U_BattleNotes.ID;
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long readStart = reader.BaseStream.Position;

            // No fixed-size field separates the lists, so the second read starts exactly where
            // ReadList_LadderLS leaves the stream. Any mismatch there corrupts m_selfInfo.
            this.m_lsInfo = MessageSerializer.ReadList_LadderLS(reader);

            this.m_selfInfo = MessageSerializer.ReadList_LadderMatchInfo(reader);

			return (int)(reader.BaseStream.Position - readStart);
		}

	}
}
