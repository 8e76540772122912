/*
 * Defines PveItem, a record of two Int16 fields that can write and read itself, and the server
 * battle-result message that embeds a list of them. GS2U_PVEBattleResult reads, in fixed order, a
 * signed result byte, coin and exp as Int32, a signed score byte, and then the PveItem list.
 */
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
	#region ClassDefine
	public class PveItem : Network.Messages.SerializeAble
	{
		//成员变量定义	
		public short		m_id;
		public short		m_num;

		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;

			MessageSerializer.Write_Int16(writer, m_id);
			MessageSerializer.Write_Int16(writer, m_num);

			// The result is the change in stream position. If Write_Int16 writes two bytes per
			// value, one PveItem adds 4 bytes (2 + 2).
			return (int)(writer.BaseStream.Position - startPosition);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;

			m_id = MessageSerializer.Read_Int16(reader);
			m_num = MessageSerializer.Read_Int16(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
	public class GS2U_PVEBattleResult : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PVEBattleResult;

		//成员变量定义	
		public sbyte		m_res;
		public int		m_coin;
		public int		m_exp;
		public sbyte		m_score;
		public List<PveItem>		m_itemList;

		public GS2U_PVEBattleResult () {}

		public static BaseMessage Create(BinaryReader s)
		{	
			GS2U_PVEBattleResult Obj = new GS2U_PVEBattleResult();
			Obj.Deserialize(s);
			return Obj;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PVEBattleResult;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
 
			m_res = MessageSerializer.Read_SByte (reader);
			m_coin = MessageSerializer.Read_Int32 (reader);
			m_exp = MessageSerializer.Read_Int32 (reader);
			m_score = MessageSerializer.Read_SByte (reader);
			// The item list is read last, after the score byte. PveSweep uses the same
			// ReadList_PveItem helper for its own item list.
			m_itemList = MessageSerializer.ReadList_PveItem (reader);

			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
	#endregion
}
