/*
 * Decodes a notice naming a team type and a teammate's ID, reading the byte first and then the
 * unsigned 64-bit ID. Create wraps construction plus Deserialize and returns the result as a
 * BaseMessage.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class GS2U_DelTeammateInfo : BaseMessage
{
	public const MessageType ID = MessageType.MSG_GS2U_DelTeammateInfo;
	
	// *Members*
	public byte m_teamType;
	public ulong m_teammateID;
	
	public GS2U_DelTeammateInfo()
	{
	}
	
	public static BaseMessage Create(BinaryReader s)
	{
		GS2U_DelTeammateInfo ret = new GS2U_DelTeammateInfo();
		ret.Deserialize(s);
		return ret;
    }
    
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_DelTeammateInfo;
    }

    public override int Deserialize(System.IO.BinaryReader reader)
	{
		
		long initialPos = reader.BaseStream.Position;
		
		m_teamType = MessageSerializer.Read_Byte(reader);
		m_teammateID = MessageSerializer.Read_UInt64(reader);
		
		// This is the length consumed, measured from the stream position.
		return (int)(reader.BaseStream.Position - initialPos);
		
		
	}
	
}
}
