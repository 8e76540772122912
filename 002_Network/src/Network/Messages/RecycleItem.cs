/*
 * Pairs a slot byte with one NormalItemInfo and writes or reads them in that order.
 */
using System.IO;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: RecycleItem
	/// </summary>
	public class RecycleItem:SerializeAble
	{
        public byte m_slot = 0;
        public NormalItemInfo m_item = null;

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long writeStart = writer.BaseStream.Position;

			MessageSerializer.Write_Byte(writer, this.m_slot);
            // The item is written through Write_NormalItemInfo, so its bytes follow the
            // NormalItemInfo layout right after the slot byte. m_item is null on a fresh instance.
            MessageSerializer.Write_NormalItemInfo(writer, this.m_item);


			return (int)(writer.BaseStream.Position - writeStart);
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long readStart = reader.BaseStream.Position;

            this.m_slot = MessageSerializer.Read_Byte(reader);
            this.m_item = MessageSerializer.Read_NormalItemInfo(reader);
            
			return (int)(reader.BaseStream.Position - readStart);
		}

	}
}
