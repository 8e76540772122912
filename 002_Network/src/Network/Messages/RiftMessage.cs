/*
 * Defines rift-related NPC messages and a small NPC title record in the same message framework.
 * The server can push an instant NPC move to a point, and can answer a client query for one rift
 * NPC's details. The reply's group id and map id are the same two field types the client's
 * enter-rift request sends. Each class either writes or reads its fields through
 * MessageSerializer, in a fixed order that forms its wire layout.
 */
using System;
using System.IO;

namespace Network.Messages
{
	/// <summary>
	/// Server push that relocates the NPC identified by m_npcCode/m_npcID to the point (m_tX, m_tY)
	/// in a single step.
	/// </summary>
	public class GS2U_NpcMomentMove : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_NpcMomentMove;
        
        public UInt64 m_npcCode;
        
        public UInt32 m_npcID;
        
        public float m_tX;
        
        public float m_tY;


		public GS2U_NpcMomentMove()
		{
		}
	
		public static BaseMessage Create(BinaryReader s)
		{
			var result = new GS2U_NpcMomentMove();
			result.Deserialize(s);
			return result;
		}
	
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_NpcMomentMove;
		}

		/// <summary>
		/// Reads two ids and then two floats. The order must match the server's writer exactly, or
		/// the coordinates would be taken from id bytes.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			var pos = reader.BaseStream.Position;
			m_npcCode = MessageSerializer.Read_UInt64(reader);
			m_npcID = MessageSerializer.Read_UInt32(reader);
			m_tX = MessageSerializer.Read_Single(reader);
			m_tY = MessageSerializer.Read_Single(reader);

            return (int)(reader.BaseStream.Position - pos);
		}
	}
	
	/// <summary>
	/// Client query for the rift information of one NPC, identified only by its code.
	/// </summary>
	public class U2GS_RequestRiftNpcInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestRiftNpcInfo;
        
        public UInt64 m_npcCode;


		public U2GS_RequestRiftNpcInfo()
		{
		}
	
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestRiftNpcInfo;
		}

		public override int Serialize(BinaryWriter writer)
		{
			var pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_npcCode);

            return (int)(writer.BaseStream.Position - pos);
		}
	}

	/// <summary>
	/// Server reply to the rift NPC query. It echoes the NPC code and id and adds remaining times,
	/// disappear time, group id and map id.
	/// </summary>
	public class GS2U_RequestRiftNpcInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_RequestRiftNpcInfo;

		public UInt64 m_npcCode;          
        public UInt32 m_npcID;
        public UInt32 m_surplusTimes;
        public UInt32 m_disappearTime;        
        public UInt64 m_groupID;
        public UInt32 m_bitplaneMapID;
        

		public GS2U_RequestRiftNpcInfo()
		{
		}
	
		public static BaseMessage Create(BinaryReader s)
		{
			var result = new GS2U_RequestRiftNpcInfo();
			result.Deserialize(s);
			return result;
		}
	
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_RequestRiftNpcInfo;
		}

		/// <summary>
		/// The six fields are read in declaration order. A 64-bit code and group id are interleaved
		/// with 32-bit values, so each read call has to use the matching width.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			var pos = reader.BaseStream.Position;
			m_npcCode = MessageSerializer.Read_UInt64(reader);
			m_npcID = MessageSerializer.Read_UInt32(reader);
			m_surplusTimes = MessageSerializer.Read_UInt32(reader);
			m_disappearTime = MessageSerializer.Read_UInt32(reader);
			m_groupID = MessageSerializer.Read_UInt64(reader);
			m_bitplaneMapID = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - pos);
		}
	}

	/// <summary>
	/// Client request to enter a rift, naming a group id and a map id of the same types that
	/// GS2U_RequestRiftNpcInfo delivers.
	/// </summary>
	public class U2GS_RequestEnterRift : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestEnterRift;        
		public UInt64 m_groupID;
		public UInt32 m_bitplaneMapID;
		

		public U2GS_RequestEnterRift()
		{
		}
	
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestEnterRift;
		}

		/// <summary>
		/// Group id is written before map id.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			var pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_groupID);
            MessageSerializer.Write_UInt32(writer, m_bitplaneMapID);

            return (int)(writer.BaseStream.Position - pos);
		}
	}

    /// <summary>
    /// Record pairing an NPC code with a replacement title string, with matching Serialize and
    /// Deserialize so either side can encode or decode it.
    /// </summary>
    public class NpcTitle : SerializeAble
    {
        #region		Properties
        public ulong m_npccode;
        public string m_new_title = string.Empty;
        #endregion

        public NpcTitle(){
        }

        public override int Serialize(BinaryWriter writer)
        {
            var pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_npccode);
            MessageSerializer.Write_String(writer, m_new_title);
            return (int)(writer.BaseStream.Position-pos);
        }

        /// <summary>
        /// Reads the code and then the string, mirroring Serialize, and returns the bytes consumed.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            var pos = reader.BaseStream.Position;
            m_npccode = MessageSerializer.Read_UInt64(reader);
            m_new_title = MessageSerializer.Read_String(reader);
            return (int)(reader.BaseStream.Position-pos);
        }
    }
}
