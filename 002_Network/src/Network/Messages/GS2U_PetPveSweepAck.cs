/*
 * Decodes a server reply that holds a list of sweep results. GS2U_PetPveSweepAck reads one list
 * through MessageSerializer.ReadList_PveSweep. Each PveSweep entry carries a byte, two Int32
 * values and a nested PveItem list. PveSweep writes and reads its fields in the same order, so
 * Serialize and Deserialize mirror each other.
 */
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
	#region ClassDefine
	public class PveSweep : Network.Messages.SerializeAble
	{
		//成员变量定义	
		public byte		m_num;
		public int		m_coin;
		public int		m_exp;
		public List<PveItem>		m_itemList;

		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;

			MessageSerializer.Write_Byte(writer, m_num);
			MessageSerializer.Write_Int32(writer, m_coin);
			MessageSerializer.Write_Int32(writer, m_exp);
			// The item list goes last, and Deserialize reads it last too. If one method changes
			// its order, the other must change to match, or every field after the change is
			// misread.
			MessageSerializer.WriteList_PveItem(writer, m_itemList);

			return (int)(writer.BaseStream.Position - startPosition);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;

			m_num = MessageSerializer.Read_Byte(reader);
			m_coin = MessageSerializer.Read_Int32(reader);
			m_exp = MessageSerializer.Read_Int32(reader);
			m_itemList = MessageSerializer.ReadList_PveItem(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
	public class GS2U_PetPveSweepAck : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PetPveSweepAck;

		//成员变量定义	
		public List<PveSweep>		m_sweepList;

		public GS2U_PetPveSweepAck () {}

		public static BaseMessage Create(BinaryReader s)
		{	
			GS2U_PetPveSweepAck Obj = new GS2U_PetPveSweepAck();
			Obj.Deserialize(s);
			return Obj;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PetPveSweepAck;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
 
			m_sweepList = MessageSerializer.ReadList_PveSweep (reader);

			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
	#endregion
}
