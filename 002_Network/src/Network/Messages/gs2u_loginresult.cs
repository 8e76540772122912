/*
 * Decodes a server message that holds a single Int32 result. Create allocates the object and runs
 * Deserialize, which reads m_result and returns the bytes consumed. Until then m_result is 0.
 */
using System.IO;

namespace Network.Messages
{
	#region ClassDefine
	public class GS2U_LoginResult : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_LoginResult;

		//成员变量定义	
		public int		m_result;

		public GS2U_LoginResult () {}

		public static BaseMessage Create(BinaryReader s)
		{	
			GS2U_LoginResult Obj = new GS2U_LoginResult();
			Obj.Deserialize(s);
			return Obj;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_LoginResult;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
 
			m_result = MessageSerializer.Read_Int32 (reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
	#endregion
}
