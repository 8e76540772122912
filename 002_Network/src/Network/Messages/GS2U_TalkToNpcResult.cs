/*
 * Decodes a signed 32-bit m_result followed by an unsigned 64-bit m_code. Create builds the
 * instance from a reader, and GetId returns the matching MessageType.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class GS2U_TalkToNpcResult : BaseMessage
{
	public const MessageType ID = MessageType.MSG_GS2U_TalkToNpcResult;
	
	// *Members*
	public int m_result;
	public ulong m_code;
	
	public GS2U_TalkToNpcResult()
	{
	}
	
	public static BaseMessage Create(BinaryReader s)
	{
		GS2U_TalkToNpcResult ret = new GS2U_TalkToNpcResult();
		ret.Deserialize(s);
		return ret;
	}
	
	public override MessageType GetId()
	{
		return MessageType.MSG_GS2U_TalkToNpcResult;
	}

	public override int Deserialize(System.IO.BinaryReader reader)
	{
		
		long initialPos = reader.BaseStream.Position;
		
		m_result = MessageSerializer.Read_Int32(reader);
		// The read order must match the sender's layout, with the int before the ulong.
		m_code = MessageSerializer.Read_UInt64(reader);
		
		return (int)(reader.BaseStream.Position - initialPos);
		
		
	}
	
}
}
