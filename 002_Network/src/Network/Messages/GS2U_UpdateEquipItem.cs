/*
 * Inbound message carrying a type byte, an operate byte and a list of EquipItemInfo records, read
 * in that order.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: GS2U_UpdateEquipItem
	/// </summary>
	public class GS2U_UpdateEquipItem : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_UpdateEquipItem;

        public byte m_type = 0;
        public byte m_operate = 0;
        public List<EquipItemInfo> m_items = null;

		public GS2U_UpdateEquipItem()
		{
		}

		public static BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_UpdateEquipItem object_name = new GS2U_UpdateEquipItem();
			object_name.Deserialize(s);
			return object_name;
		}

		public override MessageType GetId()
		{
			return GS2U_UpdateEquipItem.ID;
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long readStart = reader.BaseStream.Position;

            this.m_type = MessageSerializer.Read_Byte(reader);
            // The operate byte sits between the type byte and the list, which is what sets this
            // layout apart from GS2U_InitEquip. Both bytes must be read before the list, or the
            // list reader starts one byte early.
            this.m_operate = MessageSerializer.Read_Byte(reader);
            this.m_items = MessageSerializer.ReadList_EquipItemInfo(reader);

			return (int)(reader.BaseStream.Position - readStart);
		}

	}
}
