/*
 * Holds twelve numeric fields: rank sort, fighting capacity, exploit, current and maximum
 * challenge counts, money type and amount, current and maximum wins, win count, surplus seconds
 * and an exploit value. Serialize and Deserialize walk them in the same order, and
 * GS2U_LadderTargetList reads one of these after its target list. No field is variable-length, so
 * the record's size depends only on how MessageSerializer encodes each type.
 */
using System;
using System.IO;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: SelfBattleInfo
	/// </summary>
	public class SelfBattleInfo:SerializeAble
	{
        public UInt32 m_ranksort = 0;
        public UInt32 m_fightingCapacity = 0;
        public UInt32 m_exploit = 0;
        public UInt16 m_cur_ChallengeTimes = 0;
        public UInt16 m_max_ChallengeTimes = 0;
        public byte m_moneyType = 0;
        public UInt32 m_money = 0;
        public UInt16 m_cur_win = 0;
        public UInt16 m_max_win = 0;
        public UInt32 m_win_times = 0;
        public UInt32 m_surplusSec = 0;
        /// <summary>
        /// m_exploitValue is written last, after m_surplusSec. It is a separate field from
        /// m_exploit, which is written third.
        /// </summary>
        public UInt32 m_exploitValue = 0;

        public SelfBattleInfo()
        {
        }

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long writeStart = writer.BaseStream.Position;

			MessageSerializer.Write_UInt32(writer, this.m_ranksort);
            MessageSerializer.Write_UInt32(writer, this.m_fightingCapacity);
            MessageSerializer.Write_UInt32(writer, this.m_exploit);
            // The current and maximum challenge counts are adjacent UInt16 values, and so are the
            // current and maximum wins. Nothing separates the two values in a pair on the wire, so
            // the write and read order must stay aligned.
            MessageSerializer.Write_UInt16(writer, this.m_cur_ChallengeTimes);
            MessageSerializer.Write_UInt16(writer, this.m_max_ChallengeTimes);
            // The money type is a single byte written just before the 32-bit money amount, and
            // only their position pairs them.
            MessageSerializer.Write_Byte(writer, this.m_moneyType);
            MessageSerializer.Write_UInt32(writer, this.m_money);
            MessageSerializer.Write_UInt16(writer, this.m_cur_win);
            MessageSerializer.Write_UInt16(writer, this.m_max_win);
            MessageSerializer.Write_UInt32(writer, this.m_win_times);
            MessageSerializer.Write_UInt32(writer, this.m_surplusSec);
            MessageSerializer.Write_UInt32(writer, this.m_exploitValue);


			return (int)(writer.BaseStream.Position - writeStart);
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long readStart = reader.BaseStream.Position;

            this.m_ranksort = MessageSerializer.Read_UInt32(reader);
            this.m_fightingCapacity = MessageSerializer.Read_UInt32(reader);
            this.m_exploit = MessageSerializer.Read_UInt32(reader);
            this.m_cur_ChallengeTimes = MessageSerializer.Read_UInt16(reader);
            this.m_max_ChallengeTimes = MessageSerializer.Read_UInt16(reader);
            this.m_moneyType = MessageSerializer.Read_Byte(reader);
            this.m_money = MessageSerializer.Read_UInt32(reader);
            this.m_cur_win = MessageSerializer.Read_UInt16(reader);
            this.m_max_win = MessageSerializer.Read_UInt16(reader);
            this.m_win_times = MessageSerializer.Read_UInt32(reader);
            this.m_surplusSec = MessageSerializer.Read_UInt32(reader);
            this.m_exploitValue = MessageSerializer.Read_UInt32(reader);
            
			return (int)(reader.BaseStream.Position - readStart);
		}

	}
}
