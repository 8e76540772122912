/*
 * Reads a login result from the stream: a signed result code, a 64-bit account id, then two
 * strings. Create builds and fills an instance, and Deserialize returns the number of bytes
 * consumed.
 */
using System.IO;

namespace Network.Messages
{
	public class LS2U_LoginResult : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_LS2U_LoginResult;
		public sbyte m_result;
		public ulong m_accountID;
		public string m_identity = string.Empty;
		public string m_msg = string.Empty;
	
		public LS2U_LoginResult(){}
	
		public static BaseMessage Create(BinaryReader s)
		{
			LS2U_LoginResult obj = new LS2U_LoginResult();
			obj.Deserialize(s);
			return obj;
		}
	
		public override MessageType GetId()
		{
			return MessageType.MSG_LS2U_LoginResult;
		}
	
		public override int Deserialize(BinaryReader reader)
		{
			long startPos = reader.BaseStream.Position;
			// These reads must follow the sender's field order, since a shift would misalign every
			// later field.
			m_result = MessageSerializer.Read_SByte(reader);
			m_accountID = MessageSerializer.Read_UInt64(reader);
			m_identity = MessageSerializer.Read_String(reader);
			m_msg = MessageSerializer.Read_String(reader);
			return (int)(reader.BaseStream.Position - startPos);
		}
	}
}
