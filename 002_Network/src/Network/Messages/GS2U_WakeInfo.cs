/*
 * Decodes m_cardID and m_level bytes followed by a 16-bit m_curNum. This is the same field layout
 * as a WakeInfo item, but it arrives as a standalone message with its own ID.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class GS2U_WakeInfo : BaseMessage
{
	public const MessageType ID = MessageType.MSG_GS2U_WakeInfo;
	
	// *Members*
	public byte m_cardID;
	public byte m_level;
	public ushort m_curNum;
	
	public GS2U_WakeInfo()
	{
	}
	
	public static BaseMessage Create(BinaryReader s)
	{
		GS2U_WakeInfo ret = new GS2U_WakeInfo();
		ret.Deserialize(s);
		return ret;
    }
    
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_WakeInfo;
    }

    public override int Deserialize(System.IO.BinaryReader reader)
	{
		
		long initialPos = reader.BaseStream.Position;
		
		m_cardID = MessageSerializer.Read_Byte(reader);
		m_level = MessageSerializer.Read_Byte(reader);
		m_curNum = MessageSerializer.Read_UInt16(reader);
		
		// Returns the bytes consumed by the three reads.
		return (int)(reader.BaseStream.Position - initialPos);
		
		
	}
	
}
}
