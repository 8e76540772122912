/*
 * Inbound message decoded in the order type, code, a 32-bit add count and then a list of
 * NormalItemInfo records.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: GS2U_AddNormalItemToBag
	/// </summary>
	public class GS2U_AddNormalItemToBag : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_AddNormalItemToBag;

        public byte m_type = 0;
        public UInt64 m_code = 0;
        public UInt32 m_addNum = 0;
        public List<NormalItemInfo> m_items = null;

		public GS2U_AddNormalItemToBag()
		{
		}

		/// <summary>
		/// Creates and fills the message from the reader in one step. It returns the message typed
		/// as BaseMessage, so callers tell it apart by GetId.
		/// </summary>
		public static BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_AddNormalItemToBag object_name = new GS2U_AddNormalItemToBag();
			object_name.Deserialize(s);
			return object_name;
		}

		public override MessageType GetId()
		{
			return GS2U_AddNormalItemToBag.ID;
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long readStart = reader.BaseStream.Position;

            this.m_type = MessageSerializer.Read_Byte(reader);
            this.m_code = MessageSerializer.Read_UInt64(reader);
            // m_addNum is read as its own field before the list, so it is not derived from the
            // list's length.
            this.m_addNum = MessageSerializer.Read_UInt32(reader);
            this.m_items = MessageSerializer.ReadList_NormalItemInfo(reader);

			return (int)(reader.BaseStream.Position - readStart);
		}

	}
}
