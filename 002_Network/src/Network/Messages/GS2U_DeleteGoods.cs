/*
 * Inbound message that lists unique item ids after a type byte. Only reading is defined.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: GS2U_DeleteGoods
	/// </summary>
	public class GS2U_DeleteGoods : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_DeleteGoods;

        public byte m_type = 0;
        public List<UInt64> m_goodsUIDs = null;

		public GS2U_DeleteGoods()
		{
		}

		public static BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_DeleteGoods object_name = new GS2U_DeleteGoods();
			object_name.Deserialize(s);
			return object_name;
		}

		public override MessageType GetId()
		{
			return GS2U_DeleteGoods.ID;
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long readStart = reader.BaseStream.Position;

            this.m_type = MessageSerializer.Read_Byte(reader);
            // The ids arrive as a list of UInt64 values read after the type byte. m_goodsUIDs
            // stays null until this assignment, so it holds nothing on an instance that was never
            // deserialized.
            this.m_goodsUIDs = MessageSerializer.ReadList_UInt64(reader);

			return (int)(reader.BaseStream.Position - readStart);
		}

	}
}
