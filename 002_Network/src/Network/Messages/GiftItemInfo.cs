/*
 * Carries one item id and count pair for gifting equipment, writing and reading both as unsigned
 * 16-bit values in the same order.
 */
using System.IO;

namespace Network.Messages
{
	#region (GiftManager/) 赠送装备 给好友赠送装备

	public class GiftItemInfo : SerializeAble
	{
		public ushort m_itemid                               ; // 装备ID
		public ushort m_number                               ; // 装备数量

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			// Returns the number of bytes the stream moved, which needs a stream whose Position
			// can be read.
			long fieldBegin = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_itemid);
			MessageSerializer.Write_UInt16(writer, m_number);
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long fieldBegin = reader.BaseStream.Position;
			this.m_itemid = MessageSerializer.Read_UInt16 ( reader );
			this.m_number = MessageSerializer.Read_UInt16 ( reader );
			return (int)(reader.BaseStream.Position - fieldBegin);
		}
	}

	#endregion
}
