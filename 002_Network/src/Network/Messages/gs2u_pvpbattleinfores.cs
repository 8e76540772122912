/*
 * Holds the PvP message set. It defines two records, PvPCityInfo and PvpBattleReportInfo, that
 * both write and read themselves, plus the client requests and server replies that carry them.
 * Every U2GS_ class here only implements Serialize. Every GS2U_ class only implements Deserialize
 * and is reached through a static Create that builds the object and reads it. The info reply
 * bundles a list of each record type, the battle result carries one PvPCityInfo, and the
 * update-report message carries one PvpBattleReportInfo. Every body is a fixed sequence of fields,
 * so the sender and the reader must agree on both order and width.
 */
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
	#region ClassDefine
	/// <summary>
	/// Its eight fields go on the wire in the order they are declared: a byte ID, two UInt64
	/// values, three UInt32 values, the name string and a UInt16 list. Deserialize mirrors
	/// Serialize field for field, so a change to one must be made in the other.
	/// </summary>
	public class PvPCityInfo : Network.Messages.SerializeAble
	{
		//成员变量定义	
		public byte		m_cityID;
		public ulong		m_cityTime;
		public ulong		m_roleID;
		public uint		m_cityHp;
		public uint		m_cityMax;
		public uint		m_force;
		public string		m_roleName = string.Empty;
		/// <summary>
		/// m_roleName starts as string.Empty, but m_petList has no initializer and stays null until
		/// Deserialize runs or a caller assigns it.
		/// </summary>
		public List<ushort>		m_petList;

		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;

			MessageSerializer.Write_Byte(writer, m_cityID);
			MessageSerializer.Write_UInt64(writer, m_cityTime);
			MessageSerializer.Write_UInt64(writer, m_roleID);
			MessageSerializer.Write_UInt32(writer, m_cityHp);
			MessageSerializer.Write_UInt32(writer, m_cityMax);
			MessageSerializer.Write_UInt32(writer, m_force);
			MessageSerializer.Write_String(writer, m_roleName);
			MessageSerializer.WriteList_UInt16(writer, m_petList);
			return (int)(writer.BaseStream.Position - startPosition);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;

			m_cityID = MessageSerializer.Read_Byte(reader);
			m_cityTime = MessageSerializer.Read_UInt64(reader);
			m_roleID = MessageSerializer.Read_UInt64(reader);
			m_cityHp = MessageSerializer.Read_UInt32(reader);
			m_cityMax = MessageSerializer.Read_UInt32(reader);
			m_force = MessageSerializer.Read_UInt32(reader);
			m_roleName = MessageSerializer.Read_String(reader);
			m_petList = MessageSerializer.ReadList_UInt16(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
	/// <summary>
	/// The layout is a UInt64 time, a type byte, a city byte, a UInt64 role ID and the name string.
	/// Both methods walk the fields in that order.
	/// </summary>
	public class PvpBattleReportInfo : Network.Messages.SerializeAble
	{
		//成员变量定义	
		public ulong		m_time;
		public byte		m_type;
		public byte		m_cityID;
		public ulong		m_roleID;
		public string		m_roleName = string.Empty;

		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;

			MessageSerializer.Write_UInt64(writer, m_time);
			MessageSerializer.Write_Byte(writer, m_type);
			MessageSerializer.Write_Byte(writer, m_cityID);
			MessageSerializer.Write_UInt64(writer, m_roleID);
			MessageSerializer.Write_String(writer, m_roleName);
			return (int)(writer.BaseStream.Position - startPosition);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;

			m_time = MessageSerializer.Read_UInt64(reader);
			m_type = MessageSerializer.Read_Byte(reader);
			m_cityID = MessageSerializer.Read_Byte(reader);
			m_roleID = MessageSerializer.Read_UInt64(reader);
			m_roleName = MessageSerializer.Read_String(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}

	/// <summary>
	/// Has no fields. Serialize writes nothing and returns 0, so the request is identified only by
	/// its message ID.
	/// </summary>
	public class U2GS_PvpBattleInfo : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_PvpBattleInfo;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_PvpBattleInfo;
		}
		
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;

			return (int)(writer.BaseStream.Position - startPosition);
		}
	}
	public class GS2U_PvpBattleInfoRes : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PvpBattleInfoRes;

		//成员变量定义	
		public byte		m_reel;
		public List<ushort>		m_pl;
		public ushort		m_point;
		public List<PvPCityInfo>		m_cl;
		public List<PvpBattleReportInfo>		m_bpl;

		public GS2U_PvpBattleInfoRes () {}

		public static BaseMessage Create(BinaryReader s)
		{	
			GS2U_PvpBattleInfoRes Obj = new GS2U_PvpBattleInfoRes();
			Obj.Deserialize(s);
			return Obj;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PvpBattleInfoRes;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
 
			// The read order is a byte, a UInt16 list, a UInt16, a PvPCityInfo list and then a
			// PvpBattleReportInfo list. Because m_point is read after the whole m_pl list, the
			// sender must place it after that list, not next to m_reel.
			m_reel = MessageSerializer.Read_Byte (reader);
			m_pl = MessageSerializer.ReadList_UInt16 (reader);
			m_point = MessageSerializer.Read_UInt16 (reader);
			// The record lists are decoded by ReadList_PvPCityInfo and
			// ReadList_PvpBattleReportInfo. Each element follows the field order of its own record
			// class above.
			m_cl = MessageSerializer.ReadList_PvPCityInfo (reader);
			m_bpl = MessageSerializer.ReadList_PvpBattleReportInfo (reader);

			return (int)(reader.BaseStream.Position - startPosition);
		}
	}

	/// <summary>
	/// Sends a single UInt16 list. m_petList has no initializer and is null until a caller assigns
	/// it.
	/// </summary>
	public class U2GS_PvpPosSave : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_PvpPosSave;

		//成员变量定义	
		public List<ushort>		m_petList;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_PvpPosSave;
		}
		
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;

			MessageSerializer.WriteList_UInt16(writer, m_petList);

			return (int)(writer.BaseStream.Position - startPosition);
		}
	}



	/// <summary>
	/// The reply body is the same single UInt16 list that U2GS_PvpPosSave sends, read back by
	/// ReadList_UInt16.
	/// </summary>
	public class GS2U_PvpPosSaveAck : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PvpPosSaveAck;

		//成员变量定义	
		public List<ushort>		m_petList;

		public GS2U_PvpPosSaveAck () {}

		public static BaseMessage Create(BinaryReader s)
		{	
			GS2U_PvpPosSaveAck Obj = new GS2U_PvpPosSaveAck();
			Obj.Deserialize(s);
			return Obj;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PvpPosSaveAck;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
 
			m_petList = MessageSerializer.ReadList_UInt16 (reader);

			return (int)(reader.BaseStream.Position - startPosition);
		}
	}

	/// <summary>
	/// Writes the byte city ID and then the UInt64 role ID. These are the same two types
	/// PvPCityInfo uses for its m_cityID and m_roleID.
	/// </summary>
	public class U2GS_RequestPvpBattle : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestPvpBattle;

		//成员变量定义	
		public byte		m_cityID;
		public ulong		m_roleID;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestPvpBattle;
		}
		
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;

			MessageSerializer.Write_Byte(writer, m_cityID);
			MessageSerializer.Write_UInt64(writer, m_roleID);
			return (int)(writer.BaseStream.Position - startPosition);
		}
	}
	
	public class GS2U_PvpBattleResult : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PvpBattleResult;

		//成员变量定义	
		public sbyte		m_res;
		public int		m_coin;
		public int		m_exp;
		public PvPCityInfo		m_pi;

		public GS2U_PvpBattleResult () {}

		public static BaseMessage Create(BinaryReader s)
		{	
			GS2U_PvpBattleResult Obj = new GS2U_PvpBattleResult();
			Obj.Deserialize(s);
			return Obj;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PvpBattleResult;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
 
			m_res = MessageSerializer.Read_SByte (reader);
			m_coin = MessageSerializer.Read_Int32 (reader);
			m_exp = MessageSerializer.Read_Int32 (reader);
			// m_pi is a single embedded PvPCityInfo, read through Read_PvPCityInfo rather than a
			// list helper. It comes after the signed result and the two Int32 values.
			m_pi = MessageSerializer.Read_PvPCityInfo (reader);

			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
	
	public class GS2U_PvpBattleUpdateReport : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PvpBattleUpdateReport;

		//成员变量定义	

		public PvpBattleReportInfo		m_br;

		public GS2U_PvpBattleUpdateReport () {}

		public static BaseMessage Create(BinaryReader s)
		{	
			GS2U_PvpBattleUpdateReport Obj = new GS2U_PvpBattleUpdateReport();
			Obj.Deserialize(s);
			return Obj;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PvpBattleUpdateReport;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
 
			// The whole body is one PvpBattleReportInfo, so the returned count equals the encoded
			// size of that one record.
			m_br = MessageSerializer.Read_PvpBattleReportInfo (reader);

			return (int)(reader.BaseStream.Position - startPosition);
		}
	}

	/// <summary>
	/// Another request with no fields: the body is zero bytes long, and the message is told apart
	/// only by MSG_U2GS_BuyReel.
	/// </summary>
	public class U2GS_BuyReel : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_BuyReel;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_BuyReel;
		}
		
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;

			return (int)(writer.BaseStream.Position - startPosition);
		}
	}


	public class GS2U_PvpBattleReportTip : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PvpBattleReportTip;

		public GS2U_PvpBattleReportTip () {}

		public static BaseMessage Create(BinaryReader s)
		{	
			GS2U_PvpBattleReportTip Obj = new GS2U_PvpBattleReportTip();
			Obj.Deserialize(s);
			return Obj;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PvpBattleReportTip;
		}

		/// <summary>
		/// Reads nothing and returns 0. The message carries no data beyond its ID.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
 
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}

	public class GS2U_UpdateReel : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_UpdateReel;

		//成员变量定义	
		public sbyte		m_reel;

		public GS2U_UpdateReel () {}

		public static BaseMessage Create(BinaryReader s)
		{	
			GS2U_UpdateReel Obj = new GS2U_UpdateReel();
			Obj.Deserialize(s);
			return Obj;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_UpdateReel;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
 
			// Here m_reel is an sbyte (-128 to 127), unlike the byte-typed m_reel in
			// GS2U_PvpBattleInfoRes, so a byte above 127 decodes as a negative value here.
			m_reel = MessageSerializer.Read_SByte (reader);

			return (int)(reader.BaseStream.Position - startPosition);
		}
	}

	#endregion
}
