/*
 * Decodes a notice carrying one WildBossInfo, the same entry type that GS2U_InitWildBossInfo reads
 * as a list, so both messages depend on the same map ID and refresh time layout.
 */
using System.IO;

namespace Network.Messages
{
	public class GS2U_NoticeWildBossDead : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_NoticeWildBossDead;
        public WildBossInfo m_info;

		public GS2U_NoticeWildBossDead() : 
		base(ID)
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_NoticeWildBossDead pGS2U_NoticeWildBossDead = new GS2U_NoticeWildBossDead();
			pGS2U_NoticeWildBossDead.Deserialize(s);

			return pGS2U_NoticeWildBossDead;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_NoticeWildBossDead;
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
            // The returned length is exactly what Read_WildBossInfo consumed.
            m_info = MessageSerializer.Read_WildBossInfo(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
}
