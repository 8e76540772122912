/*
 * Decodes a message whose only content is a list of player name strings, read with
 * MessageSerializer.ReadList_String; Create constructs the object and fills it from the reader in
 * one step.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
	public class GS2U_AnswerFirstAndLuckyPlayer : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_AnswerFirstAndLuckyPlayer;
        public List<String> m_playerName;//0表示第一个，1表示幸运玩家

		public GS2U_AnswerFirstAndLuckyPlayer() : 
		base(ID)
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_AnswerFirstAndLuckyPlayer pGS2U_AnswerFirstAndLuckyPlayer = new GS2U_AnswerFirstAndLuckyPlayer();
			pGS2U_AnswerFirstAndLuckyPlayer.Deserialize(s);

			return pGS2U_AnswerFirstAndLuckyPlayer;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_AnswerFirstAndLuckyPlayer;
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;

            // The field is assigned a new list, so calling Deserialize again drops earlier names;
            // the return value is the bytes consumed, measured by stream position.
            m_playerName = MessageSerializer.ReadList_String(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
}
