/*
 * Decodes one exchange activity: the numeric settings and the start and end times come first, then
 * three strings, then the list of required items as OperateActExchangeRequire entries. Create
 * builds and fills the message in one step, and Deserialize reports the bytes read.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
	public class GS2U_OperateAct_Exchange : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_OperateAct_Exchange;
        public UInt32 m_exchangeID;//运营活动ID
        /// <summary>
        /// Declared second but read after m_endTime; the wire order is set by Deserialize, not by
        /// the order of the fields.
        /// </summary>
        public String m_name = String.Empty;//活动名称
        public Byte m_exchangeType;//兑换类型
        public Byte m_roleExchangedNum;//已兑换该物品的玩家数量
        public Byte m_roleMaxExchangeNum;//每个角色最多兑换的数量
        public UInt16 m_exchangeArg;//兑换参数（副本ID，装备数量，空住数量）
        public UInt16 m_exchangeNum;//兑换物品数量
        public UInt32 m_startTime;//活动开始时间
        public UInt32 m_endTime;//活动结束时间
        /// <summary>
        /// The three strings default to String.Empty so they are non-null before decoding.
        /// </summary>
        public String m_title = String.Empty;//标题
        public String m_content = String.Empty;//内容
        public List<OperateActExchangeRequire> m_requireList;//需要兑换的物品

		public GS2U_OperateAct_Exchange() : 
		base(ID)
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_OperateAct_Exchange pGS2U_OperateAct_Exchange = new GS2U_OperateAct_Exchange();
			pGS2U_OperateAct_Exchange.Deserialize(s);

			return pGS2U_OperateAct_Exchange;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_OperateAct_Exchange;
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
            m_exchangeID = MessageSerializer.Read_UInt32(reader);
            // Eight numeric fields are read before the three strings; any new field must be placed
            // to match the sender's layout exactly, or every later read shifts.
            m_exchangeType = MessageSerializer.Read_Byte(reader);
            m_roleExchangedNum = MessageSerializer.Read_Byte(reader);
            m_roleMaxExchangeNum = MessageSerializer.Read_Byte(reader);
            m_exchangeArg = MessageSerializer.Read_UInt16(reader);
            m_exchangeNum = MessageSerializer.Read_UInt16(reader);
            m_startTime = MessageSerializer.Read_UInt32(reader);
            m_endTime = MessageSerializer.Read_UInt32(reader);
            m_name = MessageSerializer.Read_String(reader);
            m_title = MessageSerializer.Read_String(reader);
            m_content = MessageSerializer.Read_String(reader);
            
            // The item list is the last thing read, starting right after m_content.
            m_requireList = MessageSerializer.ReadList_OperateActExchangeRequire(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
}
