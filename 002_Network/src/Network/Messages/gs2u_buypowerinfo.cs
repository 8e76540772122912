/*
 * Holds a server info message and an empty client request. GS2U_BuyPowerInfo is built by Create,
 * which reads an Int32 and then two signed bytes, in that order. U2GS_BuyPower has no fields, so
 * its Serialize measures a body of length zero.
 */
using System.IO;

namespace Network.Messages
{
	#region ClassDefine
	public class GS2U_BuyPowerInfo : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_BuyPowerInfo;

		//成员变量定义	
		public int		m_money;
		/// <summary>
		/// Both counts are sbyte, so they can only hold values from -128 to 127.
		/// </summary>
		public sbyte		m_allCount;
		public sbyte		m_curCount;

		public GS2U_BuyPowerInfo () {}

		public static BaseMessage Create(BinaryReader s)
		{	
			GS2U_BuyPowerInfo Obj = new GS2U_BuyPowerInfo();
			Obj.Deserialize(s);
			return Obj;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_BuyPowerInfo;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
 
			m_money = MessageSerializer.Read_Int32 (reader);
			m_allCount = MessageSerializer.Read_SByte (reader);
			m_curCount = MessageSerializer.Read_SByte (reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}

	public class U2GS_BuyPower : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_BuyPower;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_BuyPower;
		}
		
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;

			return (int)(writer.BaseStream.Position - startPosition);
		}
	}
	#endregion
}
