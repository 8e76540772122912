/*
 * Decodes a quiz round. GS2U_AnswerQuestion reads a start time, a count byte and then a list of
 * Question entries, and each Question reads its own ID and list of answer bytes. Question also has
 * a Serialize that writes the same two fields in the same order, so its two methods must stay
 * mirrored. Every method reports its byte count as the change in stream position.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
	public class Question : SerializeAble
	{
        public UInt32 m_questionID;//题目ID
        public List<byte> m_answers;//答案ID

		public Question() : base()
		{
		}

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
            
            MessageSerializer.Write_UInt32(writer, m_questionID);
            MessageSerializer.WriteList_Byte(writer, m_answers);

			return (int)(writer.BaseStream.Position - startPosition);
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
            
            // This order must match Serialize: ID first, then answers.
            m_questionID = MessageSerializer.Read_UInt32(reader);
            m_answers = MessageSerializer.ReadList_Byte(reader);

			return (int)(reader.BaseStream.Position - startPosition);
		}
	}

	public class GS2U_AnswerQuestion : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_AnswerQuestion;
        public UInt64 m_startTime;//开始时间，毫秒
        public byte m_answerNum;//要回答的题目数量
        public List<Question> m_questionList;//题目列表

		public GS2U_AnswerQuestion() : 
		base(ID)
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_AnswerQuestion pGS2U_AnswerQuestion = new GS2U_AnswerQuestion();
			pGS2U_AnswerQuestion.Deserialize(s);

			return pGS2U_AnswerQuestion;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_AnswerQuestion;
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
            m_startTime = MessageSerializer.Read_UInt64(reader);
            // m_answerNum is read as its own byte before the list; nothing here checks it against
            // m_questionList.Count.
            m_answerNum = MessageSerializer.Read_Byte(reader);
            
            // The list is read from wherever the byte read leaves the stream, so it must come
            // last.
            m_questionList = MessageSerializer.ReadList_Question(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
}
