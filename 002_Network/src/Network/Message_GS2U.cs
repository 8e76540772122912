/*
 * Defines the message classes for the client/game-server protocol covered here: trading, kick-out
 * and reconnect, line changes, message-box tips, copy-map results and auto-deal rewards, feedback,
 * XML notices and plain notices, kill values, target selection and awakening. Each class whose
 * name starts with U2GS is outgoing: it overrides Serialize, which writes its public fields in a
 * fixed order through MessageSerializer. Each class whose name starts with GS2U is incoming: a
 * static Create builds a blank instance and fills it through Deserialize, which reads fields in
 * that same kind of fixed order. QueryTradeList, CopyMapDropItem, CoinData and NoticeInfo derive
 * from SerializeAble and appear only as list elements, read through the
 * MessageSerializer.ReadList_ helpers. In every method, the order and types of the reads or writes
 * are the wire layout, so reordering, retyping, adding or removing a field shifts every byte after
 * it.
 */
using System;
using Network;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace Network
{
    namespace Messages
    {
        /// <summary>
        /// Outgoing trade refusal. It is written as three fields: trade class, 64-bit order id,
        /// then op code.
        /// </summary>
        public class U2GS_TradeRefuse : BaseMessage
        {
            /// <summary>
            /// Equals the value GetId returns, so code can name this message's type without an
            /// instance. Keep the two in step when either changes.
            /// </summary>
            public const MessageType ID = MessageType.MSG_U2GS_TradeRefuse;
        
            public byte m_tradeClass = 0;
			public UInt64 m_orderID = 0;
			public byte m_opCode = 0;
			
			public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_TradeRefuse;
            }
        
            /// <summary>
            /// Records the stream position before writing and returns the distance moved, which is
            /// the payload size. For example, a start at 40 and an end at 50 returns 10. BaseStream
            /// must support Position, or the first line throws.
            /// </summary>
            public override int Serialize(BinaryWriter writer)
            {
                long pos = writer.BaseStream.Position;
				MessageSerializer.Write_Byte(writer, m_tradeClass);
				MessageSerializer.Write_UInt64(writer, m_orderID);
				MessageSerializer.Write_Byte(writer, m_opCode);
                return (int)(writer.BaseStream.Position - pos);
            }
		}
		
		/// <summary>
		/// Outgoing request to list an item for trade. It carries nine fields, including a
		/// variable-length target role name.
		/// </summary>
		public class U2GS_PutTrade : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_U2GS_PutTrade;
        
            public byte m_tradeClass = 0;
			public UInt64 m_itemUID = 0;
			public UInt32 m_itemID = 0;
			public UInt16 m_sellNumber = 0;
			public byte m_sellTime = 0;
			public UInt32 m_silver = 0;
			public UInt32 m_gold = 0;
			/// <summary>
			/// Starts as string.Empty rather than null, so a message sent without setting it still
			/// passes a real string to Write_String.
			/// </summary>
			public string m_destRoleName = string.Empty;
			public byte m_opCode = 0;
			
			public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_PutTrade;
            }
        
            public override int Serialize(BinaryWriter writer)
            {
                long pos = writer.BaseStream.Position;
				MessageSerializer.Write_Byte(writer, m_tradeClass);
				MessageSerializer.Write_UInt64(writer, m_itemUID);
				MessageSerializer.Write_UInt32(writer, m_itemID);
				MessageSerializer.Write_UInt16(writer, m_sellNumber);
				MessageSerializer.Write_Byte(writer, m_sellTime);
				MessageSerializer.Write_UInt32(writer, m_silver);
				MessageSerializer.Write_UInt32(writer, m_gold);
				// This string sits between fixed-width fields, so the op code's offset depends on
				// the encoded length of the role name.
				MessageSerializer.Write_String(writer, m_destRoleName);
				MessageSerializer.Write_Byte(writer, m_opCode);
                return (int)(writer.BaseStream.Position - pos);
            }
		}
		
		/// <summary>
		/// Same three-field layout as U2GS_TradeRefuse. Only the message id tells the two apart.
		/// </summary>
		public class U2GS_DownTrade : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_U2GS_DownTrade;
        
            public byte m_tradeClass = 0;
			public UInt64 m_orderID = 0;
			public byte m_opCode = 0;
			
			public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_DownTrade;
            }
        
            public override int Serialize(BinaryWriter writer)
            {
                long pos = writer.BaseStream.Position;
				MessageSerializer.Write_Byte(writer, m_tradeClass);
				MessageSerializer.Write_UInt64(writer, m_orderID);
				MessageSerializer.Write_Byte(writer, m_opCode);
                return (int)(writer.BaseStream.Position - pos);
            }
		}
		
		/// <summary>
		/// Incoming result of a trade operation. It echoes the trade class, order id and op code
		/// used by the outgoing trade messages and adds a result byte.
		/// </summary>
		public class GS2U_OpTradeResult : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_GS2U_OpTradeResult;
        
            public byte m_tradeClass = 0;
			public UInt64 m_orderID = 0;
			public byte m_result = 0;
			public byte m_opCode = 0;
			
			/// <summary>
			/// Factory for incoming data. It constructs the message, lets Deserialize consume its
			/// fields from s, and returns it as BaseMessage. The byte count from Deserialize is
			/// discarded here.
			/// </summary>
			public static BaseMessage Create(BinaryReader s)
            {
                GS2U_OpTradeResult msg = new GS2U_OpTradeResult();
                msg.Deserialize(s);
                return msg;
        	}
			
			public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_OpTradeResult;
            }
        
            /// <summary>
            /// Reads the four fields in wire order, overwriting the defaults, and returns the
            /// number of bytes consumed, measured by position difference.
            /// </summary>
            public override int Deserialize(BinaryReader reader)
            {
                long pos = reader.BaseStream.Position;
				m_tradeClass = MessageSerializer.Read_Byte(reader);
				m_orderID = MessageSerializer.Read_UInt64(reader);
				m_result = MessageSerializer.Read_Byte(reader);
				m_opCode = MessageSerializer.Read_Byte(reader);
                return (int)(reader.BaseStream.Position - pos);
            }
		}
		
		/// <summary>
		/// One trade-listing record inside GS2U_QueryTrade. It holds thirteen fields, two of them
		/// strings, so the record length varies.
		/// </summary>
		public class QueryTradeList : SerializeAble
        {
            public UInt64 m_orderID = 0;
			public UInt64 m_itemUID = 0;
			public UInt32 m_itemID = 0;
			public string m_roleName = string.Empty;
			public byte m_sellType = 0;
			public UInt64 m_putTime = 0;
			public UInt64 m_downTime = 0;
			public UInt32 m_silver = 0;
			public UInt32 m_gold = 0;
			public string m_destRoleName = string.Empty;
			public byte m_quality = 0;
			public byte m_itemLevel = 0;
			public UInt32 m_pileCount = 0;
			
			
			/// <summary>
			/// Writes exactly the sequence that Deserialize below reads. Changing one method
			/// without the other breaks the round trip.
			/// </summary>
			public override int Serialize(BinaryWriter writer)
            {
                long pos = writer.BaseStream.Position;
				MessageSerializer.Write_UInt64(writer, m_orderID);
				MessageSerializer.Write_UInt64(writer, m_itemUID);
				MessageSerializer.Write_UInt32(writer, m_itemID);
				MessageSerializer.Write_String(writer, m_roleName);
				MessageSerializer.Write_Byte(writer, m_sellType);
				MessageSerializer.Write_UInt64(writer, m_putTime);
				MessageSerializer.Write_UInt64(writer, m_downTime);
				MessageSerializer.Write_UInt32(writer, m_silver);
				MessageSerializer.Write_UInt32(writer, m_gold);
				MessageSerializer.Write_String(writer, m_destRoleName);
				MessageSerializer.Write_Byte(writer, m_quality);
				MessageSerializer.Write_Byte(writer, m_itemLevel);
				MessageSerializer.Write_UInt32(writer, m_pileCount);
                return (int)(writer.BaseStream.Position - pos);
            }
        
            /// <summary>
            /// Reads each field in the order Serialize wrote it. A mismatch in any type width
            /// misaligns every later field of this record and of the records after it in the list.
            /// </summary>
            public override int Deserialize(BinaryReader reader)
            {   
                long pos = reader.BaseStream.Position;
				m_orderID = MessageSerializer.Read_UInt64(reader);
				m_itemUID = MessageSerializer.Read_UInt64(reader);
				m_itemID = MessageSerializer.Read_UInt32(reader);
				m_roleName = MessageSerializer.Read_String(reader);
				m_sellType = MessageSerializer.Read_Byte(reader);
				m_putTime = MessageSerializer.Read_UInt64(reader);
				m_downTime = MessageSerializer.Read_UInt64(reader);
				m_silver = MessageSerializer.Read_UInt32(reader);
				m_gold = MessageSerializer.Read_UInt32(reader);
				m_destRoleName = MessageSerializer.Read_String(reader);
				m_quality = MessageSerializer.Read_Byte(reader);
				m_itemLevel = MessageSerializer.Read_Byte(reader);
				m_pileCount = MessageSerializer.Read_UInt32(reader);
                return (int)(reader.BaseStream.Position - pos);
            }
		}
        
		/// <summary>
		/// Incoming page of trade listings. Fixed header fields come first, then a list of
		/// QueryTradeList records.
		/// </summary>
		public class GS2U_QueryTrade : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_GS2U_QueryTrade;
        
            public byte m_opCode = 0;
			public byte m_sortType = 0;
			public byte m_sortIndex = 0;
			public UInt32 m_pageNumber = 0;
			public UInt64 m_nowTime = 0;
			/// <summary>
			/// Stays null until Deserialize runs. After that it holds whatever
			/// ReadList_QueryTradeList returns.
			/// </summary>
			public List<QueryTradeList> m_queryTradeList = null;
			
			public static BaseMessage Create(BinaryReader s)
            {
                GS2U_QueryTrade msg = new GS2U_QueryTrade();
                msg.Deserialize(s);
                return msg;
        	}
			
			public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_QueryTrade;
            }
        
            public override int Deserialize(BinaryReader reader)
            {
                long pos = reader.BaseStream.Position;
				m_opCode = MessageSerializer.Read_Byte(reader);
				m_sortType = MessageSerializer.Read_Byte(reader);
				m_sortIndex = MessageSerializer.Read_Byte(reader);
				m_pageNumber = MessageSerializer.Read_UInt32(reader);
				m_nowTime = MessageSerializer.Read_UInt64(reader);
				// Read last, after the fixed header that ends with the 64-bit m_nowTime, so the
				// list data starts only once those five fields are consumed.
				m_queryTradeList = MessageSerializer.ReadList_QueryTradeList(reader);
                return (int)(reader.BaseStream.Position - pos);
            }
		}
        
		/// <summary>
		/// Incoming trade-category info. It holds three bytes, a list of signed bytes, a signed
		/// sub-type and a 32-bit total.
		/// </summary>
		public class GS2U_QueryTradeInfo : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_GS2U_QueryTradeInfo;
        
            public byte m_opCode = 0;
			public byte m_tradeClass = 0;
			public byte m_itemClass = 0;
			public List<SByte> m_itemTypeList = null;
			public SByte m_itemSubType = 0;
			public Int32 m_allNumber = 0;
			
			public static BaseMessage Create(BinaryReader s)
            {
                GS2U_QueryTradeInfo msg = new GS2U_QueryTradeInfo();
                msg.Deserialize(s);
                return msg;
        	}
			
			public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_QueryTradeInfo;
            }
        
            public override int Deserialize(BinaryReader reader)
            {
                long pos = reader.BaseStream.Position;
				m_opCode = MessageSerializer.Read_Byte(reader);
				m_tradeClass = MessageSerializer.Read_Byte(reader);
				m_itemClass = MessageSerializer.Read_Byte(reader);
				// m_itemSubType and m_allNumber come after this list, so where they are read from
				// depends on how many bytes ReadList_SByte consumes.
				m_itemTypeList = MessageSerializer.ReadList_SByte(reader);
				m_itemSubType = MessageSerializer.Read_SByte(reader);
				m_allNumber = MessageSerializer.Read_Int32(reader);
                return (int)(reader.BaseStream.Position - pos);
            }
		}
		
		/// <summary>
		/// Outgoing target selection. The payload is a single 64-bit value.
		/// </summary>
		public class U2GS_SelectTarget : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_U2GS_SelectTarget;

            public UInt64 m_code = 0;

            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_SelectTarget;
            }

            /// <summary>
            /// Writes only m_code, so the returned size is whatever one Write_UInt64 call advances
            /// the stream.
            /// </summary>
            public override int Serialize(BinaryWriter writer)
            {
                long pos = writer.BaseStream.Position;
                MessageSerializer.Write_UInt64(writer, m_code);
                return (int)(writer.BaseStream.Position - pos);
            }
        }

		/// <summary>
		/// Incoming kick-out notice. The payload is one signed byte.
		/// </summary>
		public class GS2U_KickOutTip : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_GS2U_KickOutTip;
        
            public SByte m_type = 0;
			
			public static BaseMessage Create(BinaryReader s)
            {
                GS2U_KickOutTip msg = new GS2U_KickOutTip();
                msg.Deserialize(s);
                return msg;
        	}
			
			public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_KickOutTip;
            }
        
            public override int Deserialize(BinaryReader reader)
            {
                long pos = reader.BaseStream.Position;
				m_type = MessageSerializer.Read_SByte(reader);
                return (int)(reader.BaseStream.Position - pos);
            }
		}
		
		/// <summary>
		/// Outgoing reconnect login. It uses account id, role id, key string and protocol version,
		/// in the same layout as U2GS_ChangeLineLoginRequest.
		/// </summary>
		public class U2GS_ReconnectLoginRequest : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_U2GS_ReconnectLoginRequest;
        
            public UInt64 m_accountID = 0;
			public UInt64 m_roleID = 0;
			public string m_key = string.Empty;
			public Int32 m_protocolVer = 0;
			
			public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_ReconnectLoginRequest;
            }
        
            /// <summary>
            /// The string comes third, so m_protocolVer's offset depends on the encoded length of
            /// m_key.
            /// </summary>
            public override int Serialize(BinaryWriter writer)
            {
                long pos = writer.BaseStream.Position;
				MessageSerializer.Write_UInt64(writer, m_accountID);
				MessageSerializer.Write_UInt64(writer, m_roleID);
				MessageSerializer.Write_String(writer, m_key);
				MessageSerializer.Write_Int32(writer, m_protocolVer);
                return (int)(writer.BaseStream.Position - pos);
            }
		}
		
		/// <summary>
		/// Incoming reconnect failure with no payload. Receiving the message id is the whole
		/// signal.
		/// </summary>
		public class GS2U_ReconnectLoginRequestFail : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_GS2U_ReconnectLoginRequestFail;
        	
			public static BaseMessage Create(BinaryReader s)
            {
                GS2U_ReconnectLoginRequestFail msg = new GS2U_ReconnectLoginRequestFail();
                msg.Deserialize(s);
                return msg;
        	}
			
			public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_ReconnectLoginRequestFail;
            }
        
            /// <summary>
            /// Reads nothing. Both position reads give the same value, so this always returns 0.
            /// </summary>
            public override int Deserialize(BinaryReader reader)
            {
                long pos = reader.BaseStream.Position;
                return (int)(reader.BaseStream.Position - pos);
            }
		}
		
		/// <summary>
		/// Outgoing line-change request. It carries a single type byte.
		/// </summary>
		public class U2GS_ChangeLineRequest : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_U2GS_ChangeLineRequest;
        
            public byte m_type = 0;
			
			public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_ChangeLineRequest;
            }
        
            public override int Serialize(BinaryWriter writer)
            {
                long pos = writer.BaseStream.Position;
				MessageSerializer.Write_Byte(writer, m_type);
                return (int)(writer.BaseStream.Position - pos);
            }
		}
		
		/// <summary>
		/// Sent from the client despite the Ack suffix. It carries one byte, m_yes.
		/// </summary>
		public class U2GS_ChangeLineRequestAck : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_U2GS_ChangeLineRequestAck;
        
            public byte m_yes = 0;
			
			public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_ChangeLineRequestAck;
            }
        
            public override int Serialize(BinaryWriter writer)
            {
                long pos = writer.BaseStream.Position;
				MessageSerializer.Write_Byte(writer, m_yes);
                return (int)(writer.BaseStream.Position - pos);
            }
		}
		
		/// <summary>
		/// Outgoing login after a line change. Its field list and order are the same as
		/// U2GS_ReconnectLoginRequest, and only the message id differs.
		/// </summary>
		public class U2GS_ChangeLineLoginRequest : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_U2GS_ChangeLineLoginRequest;
        
            public UInt64 m_accountID = 0;
			public UInt64 m_roleID = 0;
			public string m_key = string.Empty;
			public Int32 m_protocolVer = 0;
			
			public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_ChangeLineLoginRequest;
            }
        
            public override int Serialize(BinaryWriter writer)
            {
                long pos = writer.BaseStream.Position;
				MessageSerializer.Write_UInt64(writer, m_accountID);
				MessageSerializer.Write_UInt64(writer, m_roleID);
				MessageSerializer.Write_String(writer, m_key);
				MessageSerializer.Write_Int32(writer, m_protocolVer);
                return (int)(writer.BaseStream.Position - pos);
            }
		}
		
		/// <summary>
		/// Incoming message-box tip. It is a 32-bit code followed by a text string.
		/// </summary>
		public class GS2U_MsgBoxTips : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_GS2U_MsgBoxTips;
        
            public Int32 m_code = 0;
			public string m_msg = string.Empty;
			
			public static BaseMessage Create(BinaryReader s)
            {
                GS2U_MsgBoxTips msg = new GS2U_MsgBoxTips();
                msg.Deserialize(s);
                return msg;
        	}
			
			public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_MsgBoxTips;
            }
        
            /// <summary>
            /// The code is read before the string. Swapping them would read part of the string's
            /// encoding as the code.
            /// </summary>
            public override int Deserialize(BinaryReader reader)
            {
                long pos = reader.BaseStream.Position;
				m_code = MessageSerializer.Read_Int32(reader);
				m_msg = MessageSerializer.Read_String(reader);
                return (int)(reader.BaseStream.Position - pos);
            }
		}
		
		/// <summary>
		/// One dropped item in copy-map and auto-deal results. Its m_itemID is 16 bits wide here,
		/// unlike the 32-bit item ids in the trade messages, so moving ids between them needs an
		/// explicit cast.
		/// </summary>
		public class CopyMapDropItem : SerializeAble
        {
            public UInt64 m_itemUID = 0;
			public UInt16 m_itemID = 0;
			public UInt16 m_number = 0;
			public byte m_quality = 0;
			public Boolean m_isBind = false;
			
			
			/// <summary>
			/// Writes the five fields in the same order Deserialize reads them.
			/// </summary>
			public override int Serialize(BinaryWriter writer)
            {
                long pos = writer.BaseStream.Position;
				MessageSerializer.Write_UInt64(writer, m_itemUID);
				MessageSerializer.Write_UInt16(writer, m_itemID);
				MessageSerializer.Write_UInt16(writer, m_number);
				MessageSerializer.Write_Byte(writer, m_quality);
				MessageSerializer.Write_Boolean(writer, m_isBind);
                return (int)(writer.BaseStream.Position - pos);
            }
        
            /// <summary>
            /// Reads a 64-bit uid, two 16-bit values, a quality byte and a Boolean, in that order.
            /// </summary>
            public override int Deserialize(BinaryReader reader)
            {   
                long pos = reader.BaseStream.Position;
				m_itemUID = MessageSerializer.Read_UInt64(reader);
				m_itemID = MessageSerializer.Read_UInt16(reader);
				m_number = MessageSerializer.Read_UInt16(reader);
				m_quality = MessageSerializer.Read_Byte(reader);
				m_isBind = MessageSerializer.Read_Boolean(reader);
                return (int)(reader.BaseStream.Position - pos);
            }
		}
        
		/// <summary>
		/// Incoming copy-map result. Fixed reward fields come first, followed by the list of
		/// dropped items.
		/// </summary>
		public class GS2U_CopyMapResult : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_GS2U_CopyMapResult;
        
            public UInt16 m_copyMapID = 0;
			public UInt16 m_second = 0;
			public UInt32 m_goldReward = 0;
			public UInt32 m_expReward = 0;
			public List<CopyMapDropItem> m_dropItems = null;
			
			public static BaseMessage Create(BinaryReader s)
            {
                GS2U_CopyMapResult msg = new GS2U_CopyMapResult();
                msg.Deserialize(s);
                return msg;
        	}
			
			public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_CopyMapResult;
            }
        
            public override int Deserialize(BinaryReader reader)
            {
                long pos = reader.BaseStream.Position;
				m_copyMapID = MessageSerializer.Read_UInt16(reader);
				m_second = MessageSerializer.Read_UInt16(reader);
				m_goldReward = MessageSerializer.Read_UInt32(reader);
				m_expReward = MessageSerializer.Read_UInt32(reader);
				// The drop list is read last, so it begins right after m_expReward.
				m_dropItems = MessageSerializer.ReadList_CopyMapDropItem(reader);
                return (int)(reader.BaseStream.Position - pos);
            }
		}
		
		/// <summary>
		/// One currency amount, as a type byte plus a 32-bit value. It is used as a list element in
		/// GS2U_RequestAutoDealAck.
		/// </summary>
		public class CoinData : SerializeAble
        {
            public byte m_coinType = 0;
			public UInt32 m_value = 0;
			
			
			/// <summary>
			/// Writes the type before the value, matching Deserialize.
			/// </summary>
			public override int Serialize(BinaryWriter writer)
            {
                long pos = writer.BaseStream.Position;
				MessageSerializer.Write_Byte(writer, m_coinType);
				MessageSerializer.Write_UInt32(writer, m_value);
                return (int)(writer.BaseStream.Position - pos);
            }
        
            public override int Deserialize(BinaryReader reader)
            {   
                long pos = reader.BaseStream.Position;
				m_coinType = MessageSerializer.Read_Byte(reader);
				m_value = MessageSerializer.Read_UInt32(reader);
                return (int)(reader.BaseStream.Position - pos);
            }
		}
        
		/// <summary>
		/// Incoming auto-deal result. Unlike GS2U_CopyMapResult, coin rewards arrive as a list of
		/// CoinData and experience as a 64-bit value.
		/// </summary>
		public class GS2U_RequestAutoDealAck : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_GS2U_RequestAutoDealAck;
        
            public Boolean m_isSuccess = false;
			public UInt16 m_copyMapID = 0;
			public List<CoinData> m_coinReward = null;
			public UInt64 m_expReward = 0;
			public List<CopyMapDropItem> m_dropItems = null;
			
			public static BaseMessage Create(BinaryReader s)
            {
                GS2U_RequestAutoDealAck msg = new GS2U_RequestAutoDealAck();
                msg.Deserialize(s);
                return msg;
        	}
			
			public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_RequestAutoDealAck;
            }
        
            /// <summary>
            /// Two lists are read with a fixed field between them, so m_expReward's position
            /// depends on the bytes consumed by ReadList_CoinData.
            /// </summary>
            public override int Deserialize(BinaryReader reader)
            {
                long pos = reader.BaseStream.Position;
				m_isSuccess = MessageSerializer.Read_Boolean(reader);
				m_copyMapID = MessageSerializer.Read_UInt16(reader);
				m_coinReward = MessageSerializer.ReadList_CoinData(reader);
				m_expReward = MessageSerializer.Read_UInt64(reader);
				m_dropItems = MessageSerializer.ReadList_CopyMapDropItem(reader);
                return (int)(reader.BaseStream.Position - pos);
            }
		}

		/// <summary>
		/// Outgoing player feedback. It is a 32-bit type followed by a content string.
		/// </summary>
		public class U2GS_PlayerCoupleBack : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_U2GS_PlayerCoupleBack;
        
            public UInt32 m_cbType = 0;
			public string m_cbContent = string.Empty;
			
			public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_PlayerCoupleBack;
            }
        
            public override int Serialize(BinaryWriter writer)
            {
                long pos = writer.BaseStream.Position;
				MessageSerializer.Write_UInt32(writer, m_cbType);
				MessageSerializer.Write_String(writer, m_cbContent);
                return (int)(writer.BaseStream.Position - pos);
            }
		}
		
		/// <summary>
		/// Outgoing XML notice request. It is a type byte and then a sign string.
		/// </summary>
		public class U2GS_XmlNoticeRequest : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_U2GS_XmlNoticeRequest;
        
            public byte m_type = 0;
			public string m_sign = string.Empty;
			
			public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_XmlNoticeRequest;
            }
        
            public override int Serialize(BinaryWriter writer)
            {
                long pos = writer.BaseStream.Position;
				MessageSerializer.Write_Byte(writer, m_type);
				MessageSerializer.Write_String(writer, m_sign);
                return (int)(writer.BaseStream.Position - pos);
            }
		}
		
		/// <summary>
		/// Incoming XML notice reply. It returns the type and sign fields from the request, plus a
		/// result byte and the content.
		/// </summary>
		public class GS2U_XmlNoticeResponse : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_GS2U_XmlNoticeResponse;
        
            public byte m_type = 0;
			public byte m_ret = 0;
			public string m_content = string.Empty;
			public string m_sign = string.Empty;
			
			public static BaseMessage Create(BinaryReader s)
            {
                GS2U_XmlNoticeResponse msg = new GS2U_XmlNoticeResponse();
                msg.Deserialize(s);
                return msg;
        	}
			
			public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_XmlNoticeResponse;
            }
        
            /// <summary>
            /// Two strings follow each other here, so m_sign is found only after m_content has been
            /// read to its full encoded length.
            /// </summary>
            public override int Deserialize(BinaryReader reader)
            {
                long pos = reader.BaseStream.Position;
				m_type = MessageSerializer.Read_Byte(reader);
				m_ret = MessageSerializer.Read_Byte(reader);
				m_content = MessageSerializer.Read_String(reader);
				m_sign = MessageSerializer.Read_String(reader);
                return (int)(reader.BaseStream.Position - pos);
            }
		}
        
		/// <summary>
		/// Outgoing activation-code request. Its only payload is the code string.
		/// </summary>
		public class U2GS_ActiveCodeRequest : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_U2GS_ActiveCodeRequest;
        
            public string m_code = string.Empty;
			
			public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_ActiveCodeRequest;
            }
        
            public override int Serialize(BinaryWriter writer)
            {
                long pos = writer.BaseStream.Position;
				MessageSerializer.Write_String(writer, m_code);
                return (int)(writer.BaseStream.Position - pos);
            }
		}
		
		/// <summary>
		/// One notice entry, with eight fields including a content string. Lists of these are
		/// carried by GS2U_NoticeResponse and GS2U_NoticeAdd.
		/// </summary>
		public class NoticeInfo : SerializeAble
        {
            /// <summary>
            /// Same type as the ids listed in GS2U_NoticeDel.m_id.
            /// </summary>
            public Int64 m_id = 0;
			public SByte m_type = 0;
			public SByte m_pos = 0;
			public string m_content = string.Empty;
			public Int32 m_color = 0;
			public Int64 m_afterSecondStart = 0;
			public Int64 m_duration = 0;
			public Int32 m_interval = 0;
			
			
			/// <summary>
			/// Field order here must match Deserialize below, because the same layout is used in
			/// both directions.
			/// </summary>
			public override int Serialize(BinaryWriter writer)
            {
                long pos = writer.BaseStream.Position;
				MessageSerializer.Write_Int64(writer, m_id);
				MessageSerializer.Write_SByte(writer, m_type);
				MessageSerializer.Write_SByte(writer, m_pos);
				MessageSerializer.Write_String(writer, m_content);
				MessageSerializer.Write_Int32(writer, m_color);
				MessageSerializer.Write_Int64(writer, m_afterSecondStart);
				MessageSerializer.Write_Int64(writer, m_duration);
				MessageSerializer.Write_Int32(writer, m_interval);
                return (int)(writer.BaseStream.Position - pos);
            }
        
            /// <summary>
            /// The three fields after m_content are read at offsets that depend on the content's
            /// encoded length.
            /// </summary>
            public override int Deserialize(BinaryReader reader)
            {   
                long pos = reader.BaseStream.Position;
				m_id = MessageSerializer.Read_Int64(reader);
				m_type = MessageSerializer.Read_SByte(reader);
				m_pos = MessageSerializer.Read_SByte(reader);
				m_content = MessageSerializer.Read_String(reader);
				m_color = MessageSerializer.Read_Int32(reader);
				m_afterSecondStart = MessageSerializer.Read_Int64(reader);
				m_duration = MessageSerializer.Read_Int64(reader);
				m_interval = MessageSerializer.Read_Int32(reader);
                return (int)(reader.BaseStream.Position - pos);
            }
		}
		
		/// <summary>
		/// Outgoing notice request. It carries one string, m_md5.
		/// </summary>
		public class U2GS_NoticeRequest : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_U2GS_NoticeRequest;
        
            public string m_md5 = string.Empty;
			
			public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_NoticeRequest;
            }
        
            public override int Serialize(BinaryWriter writer)
            {
                long pos = writer.BaseStream.Position;
				MessageSerializer.Write_String(writer, m_md5);
                return (int)(writer.BaseStream.Position - pos);
            }
		}
        
		/// <summary>
		/// Incoming notice reply. It is a signed result byte followed by a list of NoticeInfo
		/// entries.
		/// </summary>
		public class GS2U_NoticeResponse : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_GS2U_NoticeResponse;
        
            public SByte m_result = 0;
			public List<NoticeInfo> m_noticeList = null;
			
			public static BaseMessage Create(BinaryReader s)
            {
                GS2U_NoticeResponse msg = new GS2U_NoticeResponse();
                msg.Deserialize(s);
                return msg;
        	}
			
			public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_NoticeResponse;
            }
        
            public override int Deserialize(BinaryReader reader)
            {
                long pos = reader.BaseStream.Position;
				m_result = MessageSerializer.Read_SByte(reader);
				m_noticeList = MessageSerializer.ReadList_NoticeInfo(reader);
                return (int)(reader.BaseStream.Position - pos);
            }
		}
        
		/// <summary>
		/// Incoming message whose only payload is a list of NoticeInfo entries.
		/// </summary>
		public class GS2U_NoticeAdd : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_GS2U_NoticeAdd;
        
            public List<NoticeInfo> m_notice = null;
			
			public static BaseMessage Create(BinaryReader s)
            {
                GS2U_NoticeAdd msg = new GS2U_NoticeAdd();
                msg.Deserialize(s);
                return msg;
        	}
			
			public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_NoticeAdd;
            }
        
            public override int Deserialize(BinaryReader reader)
            {
                long pos = reader.BaseStream.Position;
				m_notice = MessageSerializer.ReadList_NoticeInfo(reader);
                return (int)(reader.BaseStream.Position - pos);
            }
		}
		
		/// <summary>
		/// Incoming message whose only payload is a list of 64-bit values read with ReadList_Int64.
		/// </summary>
		public class GS2U_NoticeDel : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_GS2U_NoticeDel;
        
            public List<Int64> m_id = null;
			
			public static BaseMessage Create(BinaryReader s)
            {
                GS2U_NoticeDel msg = new GS2U_NoticeDel();
                msg.Deserialize(s);
                return msg;
        	}
			
			public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_NoticeDel;
            }
        
            public override int Deserialize(BinaryReader reader)
            {
                long pos = reader.BaseStream.Position;
				m_id = MessageSerializer.ReadList_Int64(reader);
                return (int)(reader.BaseStream.Position - pos);
            }
		}

		/// <summary>
		/// Outgoing kill-value request with no fields. The message id is its whole content.
		/// </summary>
		public class U2GS_KillValueRequest : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_U2GS_KillValueRequest;
        
			
			public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_KillValueRequest;
            }
        
            /// <summary>
            /// Writes nothing, so the start and end positions match and this always returns 0.
            /// </summary>
            public override int Serialize(BinaryWriter writer)
            {
                long pos = writer.BaseStream.Position;
                return (int)(writer.BaseStream.Position - pos);
            }
		}
		
		/// <summary>
		/// Incoming kill value, carried as one unsigned 16-bit number.
		/// </summary>
		public class GS2U_KillValueResponse : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_GS2U_KillValueResponse;
        
            public UInt16 m_killValue = 0;
			
			public static BaseMessage Create(BinaryReader s)
            {
                GS2U_KillValueResponse msg = new GS2U_KillValueResponse();
                msg.Deserialize(s);
                return msg;
        	}
			
			public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_KillValueResponse;
            }
        
            public override int Deserialize(BinaryReader reader)
            {
                long pos = reader.BaseStream.Position;
				m_killValue = MessageSerializer.Read_UInt16(reader);
                return (int)(reader.BaseStream.Position - pos);
            }
		}
		
		/// <summary>
		/// Incoming message carrying one 64-bit m_code, the same width as U2GS_SelectTarget's
		/// field.
		/// </summary>
		public class GS2U_KillPlayerResponse : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_GS2U_KillPlayerResponse;
        
            public UInt64 m_code = 0;
			
			public static BaseMessage Create(BinaryReader s)
            {
                GS2U_KillPlayerResponse msg = new GS2U_KillPlayerResponse();
                msg.Deserialize(s);
                return msg;
        	}
			
			public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_KillPlayerResponse;
            }
        
            public override int Deserialize(BinaryReader reader)
            {
                long pos = reader.BaseStream.Position;
				m_code = MessageSerializer.Read_UInt64(reader);
                return (int)(reader.BaseStream.Position - pos);
            }
		}

		/// <summary>
		/// Incoming message whose only payload is a list of 32-bit values read with
		/// ReadList_UInt32.
		/// </summary>
		public class GS2U_ClearFightObject : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_GS2U_ClearFightObject;
        
            public List<UInt32> m_objs = null;
			
			public static BaseMessage Create(BinaryReader s)
            {
                GS2U_ClearFightObject msg = new GS2U_ClearFightObject();
                msg.Deserialize(s);
                return msg;
        	}
			
			public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_ClearFightObject;
            }
        
            public override int Deserialize(BinaryReader reader)
            {
                long pos = reader.BaseStream.Position;
				m_objs = MessageSerializer.ReadList_UInt32(reader);
                return (int)(reader.BaseStream.Position - pos);
            }
		}

		/// <summary>
		/// Outgoing request carrying one 32-bit copy-map id.
		/// </summary>
		public class U2GS_RequestTargetCopyMapScore : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_U2GS_RequestTargetCopyMapScore;
        
            public UInt32 m_targetCopyMapID = 0;
			
			public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_RequestTargetCopyMapScore;
            }
        
            public override int Serialize(BinaryWriter writer)
            {
                long pos = writer.BaseStream.Position;
				MessageSerializer.Write_UInt32(writer, m_targetCopyMapID);
                return (int)(writer.BaseStream.Position - pos);
            }
		}
		
		/// <summary>
		/// Incoming reply that returns the 32-bit copy-map id and adds a 32-bit highest score.
		/// </summary>
		public class GS2U_RequestTargetCopyMapScore : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_GS2U_RequestTargetCopyMapScore;
        
            public UInt32 m_targetCopyMapID = 0;
			public UInt32 m_highestScore = 0;
			
			public static BaseMessage Create(BinaryReader s)
            {
                GS2U_RequestTargetCopyMapScore msg = new GS2U_RequestTargetCopyMapScore();
                msg.Deserialize(s);
                return msg;
        	}
			
			public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_RequestTargetCopyMapScore;
            }
        
            /// <summary>
            /// The id is read before the score, matching the order of the two fields.
            /// </summary>
            public override int Deserialize(BinaryReader reader)
            {
                long pos = reader.BaseStream.Position;
				m_targetCopyMapID = MessageSerializer.Read_UInt32(reader);
				m_highestScore = MessageSerializer.Read_UInt32(reader);
                return (int)(reader.BaseStream.Position - pos);
            }
		}
		
		/// <summary>
		/// Outgoing message with one unsigned 16-bit count, m_num.
		/// </summary>
		public class U2GS_PlayerAwakenUseItem : BaseMessage
        {
			public const MessageType ID = MessageType.MSG_U2GS_PlayerAwakenUseItem;
			public UInt16 m_num = 0;
			public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_PlayerAwakenUseItem;
            }
            
            /// <summary>
            /// Writes only m_num and returns the distance the stream advanced.
            /// </summary>
            public override int Serialize(BinaryWriter writer)
            {
                long pos = writer.BaseStream.Position;
				
				MessageSerializer.Write_UInt16(writer, m_num);
				
                return (int)(writer.BaseStream.Position - pos);
            }
		}
		/// <summary>
		/// Incoming awakening state: two signed bytes, then an unsigned 16-bit item count.
		/// </summary>
		public class GS2U_PlayerAwakenInfo : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_GS2U_PlayerAwakenInfo;
        
            public SByte m_type = 0;
			public SByte m_awakenLevel = 0;
			public UInt16 m_itemNum = 0;
			public static BaseMessage Create(BinaryReader s)
            {
                GS2U_PlayerAwakenInfo msg = new GS2U_PlayerAwakenInfo();
                msg.Deserialize(s);
                return msg;
        	}
			public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_PlayerAwakenInfo;
            }
            /// <summary>
            /// Reads the type, then the level, then the item count. Consumed bytes are measured as
            /// in the other Deserialize methods.
            /// </summary>
            public override int Deserialize(BinaryReader reader)
            {
                long pos = reader.BaseStream.Position;
                m_type = MessageSerializer.Read_SByte(reader);
				m_awakenLevel = MessageSerializer.Read_SByte(reader);
				m_itemNum = MessageSerializer.Read_UInt16(reader);
				
                return (int)(reader.BaseStream.Position - pos);
            }
        }
	}
}
