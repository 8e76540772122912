/*
 * Describes one required item for an exchange activity, an item ID and a count, both UInt16;
 * GS2U_OperateAct_Exchange reads a list of these.
 */
using System;
using System.IO;

namespace Network.Messages
{
	public class OperateActExchangeRequire : SerializeAble
	{
        public UInt16 m_itemID;//物品ID
        public UInt16 m_itemNum;//物品数量

		public OperateActExchangeRequire() : base()
		{
		}

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
            
            // Serialize and Deserialize both use ID then count; changing one without the other
            // corrupts every later element in a list.
            MessageSerializer.Write_UInt16(writer, m_itemID);
            MessageSerializer.Write_UInt16(writer, m_itemNum);

			return (int)(writer.BaseStream.Position - startPosition);
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
            
            m_itemID = MessageSerializer.Read_UInt16(reader);
            m_itemNum = MessageSerializer.Read_UInt16(reader);

			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
}
