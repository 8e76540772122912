/*
 * Pairs a client query that has no fields with the server's reply. U2GS_QueryPetFairyInfo
 * serializes an empty body and returns 0. GS2U_PetFairyInfo is created from a reader and fills an
 * Int32 point value followed by an Int16 level.
 */
using System.IO;

namespace Network.Messages
{
	#region ClassDefine

	public class U2GS_QueryPetFairyInfo : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_QueryPetFairyInfo;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_QueryPetFairyInfo;
		}
		
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;

			return (int)(writer.BaseStream.Position - startPosition);
		}
	}
	public class GS2U_PetFairyInfo : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PetFairyInfo;

		//成员变量定义	
		public int		m_point;
		public short		m_level;

		public GS2U_PetFairyInfo () {}

		public static BaseMessage Create(BinaryReader s)
		{	
			GS2U_PetFairyInfo Obj = new GS2U_PetFairyInfo();
			Obj.Deserialize(s);
			return Obj;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PetFairyInfo;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
 
			m_point = MessageSerializer.Read_Int32 (reader);
			// m_level is read as an Int16, so it ranges from -32768 to 32767. It is read only
			// after the four-byte-typed m_point has been consumed.
			m_level = MessageSerializer.Read_Int16 (reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
	#endregion
}
