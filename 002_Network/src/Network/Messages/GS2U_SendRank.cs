/*
 * Decodes a ranking list from the server: a type byte, then a list of RankInfo entries whose
 * layout is defined alongside TitleData in RankInfo.cs.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using UnityEngine;
namespace Network.Messages
{
	public class GS2U_SendRank : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_SendRank;
		public byte m_type ; //类型
		public List<RankInfo> m_datas = null; //array : (class:RankInfo)

		public GS2U_SendRank()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_SendRank o = new GS2U_SendRank();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_SendRank;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			m_type = MessageSerializer.Read_Byte(reader);
			// Each RankInfo element reads its own fields, including a nested TitleData, so the
			// total size of the list depends on every name string.
			m_datas = MessageSerializer.ReadList_RankInfo(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}
}
