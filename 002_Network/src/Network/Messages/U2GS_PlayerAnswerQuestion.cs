/*
 * Encodes one quiz answer: the question ID as a UInt32 and the chosen answer as a single byte, in
 * that order.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class U2GS_PlayerAnswerQuestion : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_PlayerAnswerQuestion;

        public UInt32 m_questionID;//题目ID
        public byte m_answers;//玩家回答的答案ID

        public U2GS_PlayerAnswerQuestion() :
            base(ID)
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_PlayerAnswerQuestion;
        }

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;

            MessageSerializer.Write_UInt32(writer, m_questionID);
            // A single byte is sent here, whereas each Question in GS2U_AnswerQuestion carries a
            // list of answer bytes.
            MessageSerializer.Write_Byte(writer, m_answers);

            return (int)(writer.BaseStream.Position - startPosition);
        }
    }
}
