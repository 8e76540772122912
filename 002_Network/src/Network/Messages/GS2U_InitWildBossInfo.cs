/*
 * Decodes the initial list of wild boss entries, each a WildBossInfo holding a map ID and a
 * refresh time, read in a single call to MessageSerializer.ReadList_WildBossInfo.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
	public class GS2U_InitWildBossInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_InitWildBossInfo;
        /// <summary>
        /// Null until Deserialize runs, since the constructor does not create the list.
        /// </summary>
        public List<WildBossInfo> m_infos;

		public GS2U_InitWildBossInfo() : 
		base(ID)
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_InitWildBossInfo pGS2U_InitWildBossInfo = new GS2U_InitWildBossInfo();
			pGS2U_InitWildBossInfo.Deserialize(s);

			return pGS2U_InitWildBossInfo;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_InitWildBossInfo;
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
            m_infos = MessageSerializer.ReadList_WildBossInfo(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
}
