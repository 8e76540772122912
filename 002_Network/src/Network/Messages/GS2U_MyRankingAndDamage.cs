/*
 * Decodes a server message that reports a type byte, a ushort ranking and a uint damage value,
 * read in that order from the current stream position.
 */
using System.IO;
using System.Net.Sockets;
using UnityEngine;
namespace Network.Messages
{
	public class GS2U_MyRankingAndDamage : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_MyRankingAndDamage;
		public byte m_type ; //类型
		public ushort m_ranking ; //排名
		public uint m_damage ; //伤害

		public GS2U_MyRankingAndDamage()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_MyRankingAndDamage o = new GS2U_MyRankingAndDamage();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_MyRankingAndDamage;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			m_type = MessageSerializer.Read_Byte(reader);
			// The ranking fits 0 to 65535 and the damage fits 0 to 4294967295; larger values
			// cannot be carried by these field types.
			m_ranking = MessageSerializer.Read_UInt16(reader);
			m_damage = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}
}
