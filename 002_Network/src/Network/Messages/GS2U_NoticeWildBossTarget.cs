/*
 * Decodes a wild boss target notice: a 64-bit target code, a name string and a Boolean flag, read
 * in that fixed order.
 */
using System;
using System.IO;

namespace Network.Messages
{
	public class GS2U_NoticeWildBossTarget : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_NoticeWildBossTarget;
        public UInt64 m_targetCode;

        /// <summary>
        /// The String.Empty default keeps the name non-null before Deserialize runs.
        /// </summary>
        public String m_name = String.Empty;
        public Boolean m_isShow;//是否显示头像

		public GS2U_NoticeWildBossTarget() : 
		base(ID)
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_NoticeWildBossTarget pGS2U_NoticeWildBossTarget = new GS2U_NoticeWildBossTarget();
			pGS2U_NoticeWildBossTarget.Deserialize(s);

			return pGS2U_NoticeWildBossTarget;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_NoticeWildBossTarget;
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
            m_targetCode = MessageSerializer.Read_UInt64(reader);

            // The Boolean follows the name, so its offset depends on how much Read_String
            // consumes.
            m_name = MessageSerializer.Read_String(reader);
            m_isShow = MessageSerializer.Read_Boolean(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
}
