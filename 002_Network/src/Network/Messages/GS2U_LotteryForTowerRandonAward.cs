/*
 * Decodes the server's reply to a tower lottery draw: a short pool id, a list of
 * lotteryForTowerNotice entries and a list of short reward config ids, read in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using UnityEngine;
namespace Network.Messages
{
	public class GS2U_LotteryForTowerRandonAward : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_LotteryForTowerRandonAward;
		public short m_current_cfg_id ; //当前奖池类型
		public List<lotteryForTowerNotice> m_noticeList = null; //array : (class:lotteryForTowerNotice)
		/// <summary>
		/// Filled by ReadList_Int16; it stays null until Deserialize runs.
		/// </summary>
		public List<short> m_reward_cfg_id_list = null; //array : Int16

		public GS2U_LotteryForTowerRandonAward()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_LotteryForTowerRandonAward o = new GS2U_LotteryForTowerRandonAward();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_LotteryForTowerRandonAward;
		}

		/// <summary>
		/// Reuses the notice entry type from the lottery info message, so the two messages share
		/// that entry's layout.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			m_current_cfg_id = MessageSerializer.Read_Int16(reader);
			m_noticeList = MessageSerializer.ReadList_lotteryForTowerNotice(reader);
			m_reward_cfg_id_list = MessageSerializer.ReadList_Int16(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}
}
