/*
 * Decodes a server message that carries one string key. Create builds an instance and runs
 * Deserialize, which fills m_key through Read_String and returns how far the reader's stream
 * advanced. Until then m_key holds string.Empty.
 */
using System.IO;

namespace Network.Messages
{
	#region ClassDefine

	public class GS2U_SessionKey : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_SessionKey;

		//成员变量定义	
		public string		m_key = string.Empty;

		public GS2U_SessionKey () {}

		public static BaseMessage Create(BinaryReader s)
		{	
			GS2U_SessionKey Obj = new GS2U_SessionKey();
			Obj.Deserialize(s);
			return Obj;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_SessionKey;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
 
			m_key = MessageSerializer.Read_String (reader);

			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
	#endregion
}
