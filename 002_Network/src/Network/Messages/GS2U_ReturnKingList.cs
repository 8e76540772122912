/*
 * Inbound message whose whole body is one list of KingRole entries.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: GS2U_ReturnKingList
	/// </summary>
	public class GS2U_ReturnKingList : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_ReturnKingList;

        public List<KingRole> m_kings = null;

		public GS2U_ReturnKingList()
		{
		}

		public static BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_ReturnKingList object_name = new GS2U_ReturnKingList();
			object_name.Deserialize(s);
			return object_name;
		}

		public override MessageType GetId()
		{
			return GS2U_ReturnKingList.ID;
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long readStart = reader.BaseStream.Position;

            // Because the list is the only field, the count Deserialize returns equals what
            // ReadList_KingRole consumed. The field stays null until this call.
            this.m_kings = MessageSerializer.ReadList_KingRole(reader);

			return (int)(reader.BaseStream.Position - readStart);
		}

	}
}
