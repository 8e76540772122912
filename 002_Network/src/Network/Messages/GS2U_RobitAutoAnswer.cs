/*
 * Decodes an automatic answering schedule as a list of RobitAnswer entries, each holding a start
 * time and an interval. RobitAnswer writes and reads the UInt64 start before the UInt32 interval,
 * and both of its methods report the bytes moved through the stream.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
	public class RobitAnswer : SerializeAble
	{
        public UInt64 m_startTime;//开始时间，毫秒
        public UInt32 m_intervalTime;//间隔时间，毫秒

		public RobitAnswer() : base()
		{
		}

        public override int Serialize(System.IO.BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
            
            // Keep this order matched with Deserialize, start time first and then interval;
            // swapping them would misread both, because their widths differ.
            MessageSerializer.Write_UInt64(writer, m_startTime);
            MessageSerializer.Write_UInt32(writer, m_intervalTime);

			return (int)(writer.BaseStream.Position - startPosition);
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
            
            m_startTime = MessageSerializer.Read_UInt64(reader);
            m_intervalTime = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - startPosition);
		}
	}

	public class GS2U_RobitAutoAnswer : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_RobitAutoAnswer;
        public List<RobitAnswer> m_answerList;//题目列表

		public GS2U_RobitAutoAnswer() : 
		base(ID)
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_RobitAutoAnswer pGS2U_RobitAutoAnswer = new GS2U_RobitAutoAnswer();
			pGS2U_RobitAutoAnswer.Deserialize(s);

			return pGS2U_RobitAutoAnswer;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_RobitAutoAnswer;
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
            // The list is assigned whole, replacing any earlier list held by this object.
            m_answerList = MessageSerializer.ReadList_RobitAnswer(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
}
