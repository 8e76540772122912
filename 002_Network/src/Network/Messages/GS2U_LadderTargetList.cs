/*
 * Inbound message that combines a list of LadderTargetInfo entries with a single SelfBattleInfo
 * record.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: MSG_GS2U_LadderTargetList
	/// </summary>
	public class GS2U_LadderTargetList : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_LadderTargetList;

        public List<LadderTargetInfo> m_targets = null;
        public SelfBattleInfo m_selfInfo = null;

		public GS2U_LadderTargetList()
		{
		}

		public static BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_LadderTargetList object_name = new GS2U_LadderTargetList();
			object_name.Deserialize(s);
			return object_name;
		}

		public override MessageType GetId()
		{
			return GS2U_LadderTargetList.ID;
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long readStart = reader.BaseStream.Position;

            this.m_targets = MessageSerializer.ReadList_LadderTargetInfo(reader);

            // The record follows the list directly, so it is read from wherever the list reader
            // stops. m_selfInfo holds whatever Read_SelfBattleInfo returns and is null on a fresh
            // instance.
            this.m_selfInfo = MessageSerializer.Read_SelfBattleInfo(reader);

			return (int)(reader.BaseStream.Position - readStart);
		}

	}
}
