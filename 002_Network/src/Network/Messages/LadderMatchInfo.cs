/*
 * Records one ladder match with role and target ids and names, two flags and two 32-bit rank
 * values. Serialize and Deserialize walk the same order, and the second list in GS2U_BattleNotes
 * holds these.
 */
using System;
using System.IO;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: LadderMatchInfo
	/// </summary>
	public class LadderMatchInfo:SerializeAble
	{
        public UInt64 m_roleID = 0;
        public string m_roleName = string.Empty;
        public bool m_isChallenge = false;
        public bool m_isWin = false;
        public UInt64 m_targetID = 0;
        public string m_targetName = string.Empty;
        public UInt32 m_rank1 = 0;
        public UInt32 m_rank2 = 0;

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long writeStart = writer.BaseStream.Position;

			MessageSerializer.Write_UInt64(writer, this.m_roleID);
            MessageSerializer.Write_String(writer, this.m_roleName);
            // The two flags are written back to back, m_isChallenge then m_isWin. Swapping them
            // here without swapping the reads would quietly exchange their meanings, because both
            // are booleans of the same width.
            MessageSerializer.Write_Boolean(writer, this.m_isChallenge);
            MessageSerializer.Write_Boolean(writer, this.m_isWin);
            MessageSerializer.Write_UInt64(writer, this.m_targetID);
            MessageSerializer.Write_String(writer, this.m_targetName);
            // m_rank1 and m_rank2 close the record and share a type, so their order is the only
            // thing that tells them apart on the wire.
            MessageSerializer.Write_UInt32(writer, this.m_rank1);
            MessageSerializer.Write_UInt32(writer, this.m_rank2);
            

			return (int)(writer.BaseStream.Position - writeStart);
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long readStart = reader.BaseStream.Position;

			this.m_roleID = MessageSerializer.Read_UInt64(reader);
            this.m_roleName = MessageSerializer.Read_String(reader);
            this.m_isChallenge = MessageSerializer.Read_Boolean(reader);
            this.m_isWin = MessageSerializer.Read_Boolean(reader);
            this.m_targetID = MessageSerializer.Read_UInt64(reader);
            this.m_targetName = MessageSerializer.Read_String(reader);
            this.m_rank1 = MessageSerializer.Read_UInt32(reader);
            this.m_rank2 = MessageSerializer.Read_UInt32(reader);
            

			return (int)(reader.BaseStream.Position - readStart);
		}

	}
}
