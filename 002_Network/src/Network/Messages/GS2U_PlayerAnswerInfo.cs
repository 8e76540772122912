/*
 * Decodes a player's quiz summary: the correct-answer count, the total experience and the total
 * coin, three UInt32 values read in that order.
 */
using System;
using System.IO;

namespace Network.Messages
{
	public class GS2U_PlayerAnswerInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PlayerAnswerInfo;
        public UInt32 m_trueNum;//回答正确的题目数
        public UInt32 m_totalExp;//获得总经验
        public UInt32 m_totalCoin;//获得总银两

		public GS2U_PlayerAnswerInfo() : 
		base(ID)
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_PlayerAnswerInfo pGS2U_PlayerAnswerInfo = new GS2U_PlayerAnswerInfo();
			pGS2U_PlayerAnswerInfo.Deserialize(s);

			return pGS2U_PlayerAnswerInfo;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PlayerAnswerInfo;
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
            // Each value is unsigned, so no negative total can be stored; the fields keep whatever
            // MessageSerializer returns.
            m_trueNum = MessageSerializer.Read_UInt32(reader);
            m_totalExp = MessageSerializer.Read_UInt32(reader);
            m_totalCoin = MessageSerializer.Read_UInt32(reader);
			// For example, if Position moves from 8 to 20, the return is 20 - 8 = 12.
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
}
