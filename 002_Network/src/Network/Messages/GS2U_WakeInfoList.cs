/*
 * Decodes a message holding only a list of WakeInfo items, each with a card ID, a level and
 * m_curNum. Create fills it through Deserialize.
 */
using System.Collections.Generic;
using System.IO;
using Network;

namespace Network.Messages
{
public class GS2U_WakeInfoList : BaseMessage
{
	public const MessageType ID = MessageType.MSG_GS2U_WakeInfoList;
	
	// *Members*
	public List<WakeInfo> m_wakeInfoList;
	
	public GS2U_WakeInfoList()
	{
	}
	
	public static BaseMessage Create(BinaryReader s)
	{
		GS2U_WakeInfoList ret = new GS2U_WakeInfoList();
		ret.Deserialize(s);
		return ret;
    }
    
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_WakeInfoList;
    }

    public override int Deserialize(System.IO.BinaryReader reader)
	{
		
		long initialPos = reader.BaseStream.Position;
		
		m_wakeInfoList = MessageSerializer.ReadList_WakeInfo(reader);
		
		// The count covers the whole list's bytes.
		return (int)(reader.BaseStream.Position - initialPos);
		
		
	}
	
}
}
