/*
 * Defines message classes whose fields are carried as binary data. Classes with a static Create
 * build an instance from a BinaryReader and fill it through Deserialize, while the other classes
 * write their fields out through Serialize. Each class reports its type through GetId, which
 * returns the same value as its ID constant. Every Serialize and Deserialize handles fields
 * strictly in the order shown through MessageSerializer, so reordering those calls changes the
 * byte layout, and returns how far the stream position moved.
 */
using System.IO;

namespace Network.Messages
{
	public class GS2U_InitWarriorTrialAck : BaseMessage
	{
		/// <summary>
		/// Reading starts at the current position of s and leaves s just past the last field, so a
		/// caller can go on reading whatever follows.
		/// </summary>
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_InitWarriorTrialAck gS2U_InitWarriorTrialAck = new GS2U_InitWarriorTrialAck();
			gS2U_InitWarriorTrialAck.Deserialize(s);
			return gS2U_InitWarriorTrialAck;
		}

		public const MessageType ID = MessageType.MSG_GS2U_InitWarriorTrialAck;

		public ushort m_record;

		public ushort m_cur;

		public ushort m_max;

		public uint m_coin;

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_InitWarriorTrialAck;
		}

		public override int Deserialize(BinaryReader reader)
		{
			// Position is captured first so the return value is the count of bytes consumed; if
			// the UInt16 reads take 2 bytes and the UInt32 read takes 4, the result is 2+2+2+4 =
			// 10.
			long position = reader.BaseStream.Position;

			// Field order here defines the layout: m_record, m_cur, m_max, then m_coin.
			this.m_record = MessageSerializer.Read_UInt16(reader);

			this.m_cur = MessageSerializer.Read_UInt16(reader);

			this.m_max = MessageSerializer.Read_UInt16(reader);

			this.m_coin = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - position);
		}
	}

	public class U2GS_BeginWarriorTrial : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_BeginWarriorTrial;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_BeginWarriorTrial;
		}

		public override int Serialize(BinaryWriter writer)
		{
			// Nothing is written between the two position reads, so this always returns 0 and the
			// message carries no fields of its own.
			long position = writer.BaseStream.Position;


			return (int)(writer.BaseStream.Position - position);
		}
	}

	public class GS2U_InitWarriorTrialMissionInfo : BaseMessage
	{
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_InitWarriorTrialMissionInfo gS2U_InitWarriorTrialMissionInfo = new GS2U_InitWarriorTrialMissionInfo();
			gS2U_InitWarriorTrialMissionInfo.Deserialize(s);
			return gS2U_InitWarriorTrialMissionInfo;
		}

		public const MessageType ID = MessageType.MSG_GS2U_InitWarriorTrialMissionInfo;

		public ushort m_missionID;

		public ushort m_time;

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_InitWarriorTrialMissionInfo;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;

			// m_missionID must come before m_time; swapping the two reads would silently exchange
			// their values, since both have the same type.
			this.m_missionID = MessageSerializer.Read_UInt16(reader);

			this.m_time = MessageSerializer.Read_UInt16(reader);

			return (int)(reader.BaseStream.Position - position);
		}
	}

	public class GS2U_WarriorTrialSuccess : BaseMessage
	{
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_WarriorTrialSuccess gS2U_WarriorTrialSuccess = new GS2U_WarriorTrialSuccess();
			gS2U_WarriorTrialSuccess.Deserialize(s);
			return gS2U_WarriorTrialSuccess;
		}

		public const MessageType ID = MessageType.MSG_GS2U_WarriorTrialSuccess;

		public bool m_result;

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_WarriorTrialSuccess;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;

			// The single field is read as a Boolean, and the returned count covers only that read.
			this.m_result = MessageSerializer.Read_Boolean(reader);

			return (int)(reader.BaseStream.Position - position);
		}
	}

	public class U2GS_SweepWarriorTrial : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_SweepWarriorTrial;

		public ushort m_mapID;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_SweepWarriorTrial;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;


			// m_mapID is the only field written, so the returned count is the size of one UInt16
			// as written by MessageSerializer.
			MessageSerializer.Write_UInt16(writer, this.m_mapID);


			return (int)(writer.BaseStream.Position - position);
		}
	}

	public class GS2U_SweepWarriorTrialSuccess : BaseMessage
	{
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_SweepWarriorTrialSuccess gS2U_SweepWarriorTrialSuccess = new GS2U_SweepWarriorTrialSuccess();
			gS2U_SweepWarriorTrialSuccess.Deserialize(s);
			return gS2U_SweepWarriorTrialSuccess;
		}

		public const MessageType ID = MessageType.MSG_GS2U_SweepWarriorTrialSuccess;

		public ushort m_record;

		public ushort m_cur;

		public uint m_coin;

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_SweepWarriorTrialSuccess;
		}

		/// <summary>
		/// Same reads as GS2U_InitWarriorTrialAck but without m_max, so the two layouts are not
		/// interchangeable.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;

			this.m_record = MessageSerializer.Read_UInt16(reader);

			this.m_cur = MessageSerializer.Read_UInt16(reader);

			this.m_coin = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - position);
		}
	}


	public class U2GS_CompleteWarriorTrail : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_CompleteWarriorTrail;

		public ushort m_mapID;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_CompleteWarriorTrail;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;


			// The layout matches U2GS_SweepWarriorTrial; only the value returned by GetId tells
			// the two apart.
			MessageSerializer.Write_UInt16(writer, this.m_mapID);


			return (int)(writer.BaseStream.Position - position);
		}
	}
}
