/*
 * Inbound message that carries a type byte, a 64-bit code and a list of EquipItemInfo records. It
 * overrides only Deserialize, reading the fields in that order.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: GS2U_AddEquipItemToBag
	/// </summary>
	public class GS2U_AddEquipItemToBag : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_AddEquipItemToBag;

        public byte m_type = 0;
        public UInt64 m_code = 0;
        public List<EquipItemInfo> m_items = null;

		public GS2U_AddEquipItemToBag()
		{
		}

		/// <summary>
		/// Builds the message and fills it straight from the stream. The byte count Deserialize
		/// returns is dropped, so a caller who needs it must call Deserialize itself.
		/// </summary>
		public static BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_AddEquipItemToBag object_name = new GS2U_AddEquipItemToBag();
			object_name.Deserialize(s);
			return object_name;
		}

		public override MessageType GetId()
		{
			return GS2U_AddEquipItemToBag.ID;
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long readStart = reader.BaseStream.Position;

            this.m_type = MessageSerializer.Read_Byte(reader);
            this.m_code = MessageSerializer.Read_UInt64(reader);
            this.m_items = MessageSerializer.ReadList_EquipItemInfo(reader);

			return (int)(reader.BaseStream.Position - readStart);
		}

	}
}
