/*
 * Message carrying an item's unique id, a source byte and a target byte. It defines both Serialize
 * and Deserialize, so it can be built from a stream through Create or written out.
 */
using System;
using System.IO;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: MoveGoods
	/// </summary>
	public class MoveGoods : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_MoveGoods;

        public UInt64 m_itemUID = 0;
        public byte m_source = 0;
        public byte m_target = 0;

		public MoveGoods()
		{
		}

		public static BaseMessage Create(System.IO.BinaryReader s)
		{
			MoveGoods object_name = new MoveGoods();
			object_name.Deserialize(s);
			return object_name;
		}

		public override MessageType GetId()
		{
			return MoveGoods.ID;
		}

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long writeStart = writer.BaseStream.Position;

            // Write and read order must match: the 64-bit id first, then source, then target.
            // Source and target are both single bytes, so swapping the order on one side would
            // exchange them without any error.
            MessageSerializer.Write_UInt64(writer, this.m_itemUID);
            MessageSerializer.Write_Byte(writer, this.m_source);
            MessageSerializer.Write_Byte(writer, this.m_target);

			return (int)(writer.BaseStream.Position - writeStart);
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long readStart = reader.BaseStream.Position;

            this.m_itemUID = MessageSerializer.Read_UInt64(reader);
            this.m_source = MessageSerializer.Read_Byte(reader);
            this.m_target = MessageSerializer.Read_Byte(reader);

			return (int)(reader.BaseStream.Position - readStart);
		}

	}
}
