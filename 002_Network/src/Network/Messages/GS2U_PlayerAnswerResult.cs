/*
 * Decodes the verdict on one quiz answer: a signed result code, then the byte ID of the correct
 * answer.
 */
using System;
using System.IO;

namespace Network.Messages
{
	public class GS2U_PlayerAnswerResult : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PlayerAnswerResult;
        public Int32 m_result;//0:正确，1:答错,2:超时
        /// <summary>
        /// Same byte type as m_answers in U2GS_PlayerAnswerQuestion.
        /// </summary>
        public byte m_trueAnswer;//对应的答案

		public GS2U_PlayerAnswerResult() : 
		base(ID)
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_PlayerAnswerResult pGS2U_PlayerAnswerResult = new GS2U_PlayerAnswerResult();
			pGS2U_PlayerAnswerResult.Deserialize(s);

			return pGS2U_PlayerAnswerResult;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PlayerAnswerResult;
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
            // Read as a signed Int32 even though the listed codes are small non-negative values;
            // any other value is stored unchanged.
            m_result = MessageSerializer.Read_Int32(reader);
            m_trueAnswer = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
}
