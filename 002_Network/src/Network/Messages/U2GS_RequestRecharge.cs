/*
 * Pairs an outgoing recharge request with the server's reply. U2GS_RequestRecharge writes its four
 * string fields in the order they are declared. GS2U_RequestRechargeAck is built by Create, which
 * runs Deserialize to fill the order ID and the float amount.
 */
using System.IO;

namespace Network.Messages
{
	#region ClassDefine

	public class U2GS_RequestRecharge : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestRecharge;

		//成员变量定义	
		public string m_selrifenAccessToken = string.Empty;
		public string m_selrifenCilentID = string.Empty;
		public string m_selrifenOrderID = string.Empty;
		/// <summary>
		/// Each string field starts as string.Empty, so a caller that sets only some of them still
		/// sends all four, and the unset ones go out as empty strings.
		/// </summary>
		public string m_extArgs = string.Empty;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestRecharge;
		}
		
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;

			MessageSerializer.Write_String(writer, m_selrifenAccessToken);
			MessageSerializer.Write_String(writer, m_selrifenCilentID);
			MessageSerializer.Write_String(writer, m_selrifenOrderID);
			MessageSerializer.Write_String(writer, m_extArgs);
			return (int)(writer.BaseStream.Position - startPosition);
		}
	}

	public class GS2U_RequestRechargeAck : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_RequestRechargeAck;

		//成员变量定义	
		public float		m_moneyNun;
		public string		m_selrifenOrderID = string.Empty;

		public GS2U_RequestRechargeAck () {}

		public static BaseMessage Create(BinaryReader s)
		{	
			GS2U_RequestRechargeAck Obj = new GS2U_RequestRechargeAck();
			Obj.Deserialize(s);
			return Obj;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_RequestRechargeAck;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;

			// On the wire the order-ID string comes first and the Single second, which is the
			// reverse of the order the fields are declared in. These reads must stay in this order
			// to match the incoming bytes.
			m_selrifenOrderID = MessageSerializer.Read_String (reader);
			m_moneyNun = MessageSerializer.Read_Single (reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
	#endregion
}
