/*
 * Decodes a team type byte followed by a list of NearTeamInfo entries, letting MessageSerializer
 * read the list. Create returns the filled instance as a BaseMessage.
 */
using System.Collections.Generic;
using System.IO;
using Network;

namespace Network.Messages
{
public class GS2U_NearTeamInfo : BaseMessage
{
	public const MessageType ID = MessageType.MSG_GS2U_NearTeamInfo;
	
	// *Members*
	public byte m_teamType;
	/// <summary>
	/// Stays null until Deserialize assigns the list returned by MessageSerializer.
	/// </summary>
	public List<NearTeamInfo> m_teamInfoList;
	
	public GS2U_NearTeamInfo()
	{
	}
	
	public static BaseMessage Create(BinaryReader s)
	{
		GS2U_NearTeamInfo ret = new GS2U_NearTeamInfo();
		ret.Deserialize(s);
		return ret;
    }
    
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_NearTeamInfo;
    }

    public override int Deserialize(System.IO.BinaryReader reader)
	{
		
		long initialPos = reader.BaseStream.Position;
		
		m_teamType = MessageSerializer.Read_Byte(reader);
		m_teamInfoList = MessageSerializer.ReadList_NearTeamInfo(reader);
		
		// The count includes the list's bytes as well as the type byte.
		return (int)(reader.BaseStream.Position - initialPos);
		
		
	}
	
}
}
