/*
 * Inbound message carrying a type byte and a list of EquipItemInfo records, decoded in that order.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: GS2U_InitEquip
	/// </summary>
	public class GS2U_InitEquip : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_InitEquip;

        public byte m_type = 0;
        public List<EquipItemInfo> m_items = null;

		public GS2U_InitEquip()
		{
		}

		public static BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_InitEquip object_name = new GS2U_InitEquip();
			object_name.Deserialize(s);
			return object_name;
		}

		public override MessageType GetId()
		{
			return GS2U_InitEquip.ID;
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long readStart = reader.BaseStream.Position;

            this.m_type = MessageSerializer.Read_Byte(reader);
            // Uses the same list reader as GS2U_AddEquipItemToBag and GS2U_UpdateEquipItem, so a
            // change to the EquipItemInfo layout affects all three messages.
            this.m_items = MessageSerializer.ReadList_EquipItemInfo(reader);

			return (int)(reader.BaseStream.Position - readStart);
		}

	}
}
