/*
 * Inbound message with a type byte followed by a list of NormalItemInfo records.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: GS2U_InitItem
	/// </summary>
	public class GS2U_InitItem : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_InitItem;

        public byte m_type = 0;
        public List<NormalItemInfo> m_items = null;

		public GS2U_InitItem()
		{
		}

		public static BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_InitItem object_name = new GS2U_InitItem();
			object_name.Deserialize(s);
			return object_name;
		}

		public override MessageType GetId()
		{
			return GS2U_InitItem.ID;
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long readStart = reader.BaseStream.Position;

            this.m_type = MessageSerializer.Read_Byte(reader);
            // Shares ReadList_NormalItemInfo with the add and update item messages, so the
            // NormalItemInfo layout must stay the same for all of them. The list is null until
            // this read.
            this.m_items = MessageSerializer.ReadList_NormalItemInfo(reader);

			return (int)(reader.BaseStream.Position - readStart);
		}

	}
}
