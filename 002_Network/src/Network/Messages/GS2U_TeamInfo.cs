/*
 * Decodes a full team snapshot: team type, signed 64-bit team ID, unsigned leader ID, a list of
 * TeamMemberInfo records and a trailing custom string, read strictly in that order. Create returns
 * the populated instance as a BaseMessage.
 */
using System.Collections.Generic;
using System.IO;
using Network;

namespace Network.Messages
{
public class GS2U_TeamInfo : BaseMessage
{
	public const MessageType ID = MessageType.MSG_GS2U_TeamInfo;
	
	// *Members*
	public byte m_teamType;
	public long m_teamID;
	public ulong m_leaderID;
	public List<TeamMemberInfo> m_info_list;
	/// <summary>
	/// Defaults to empty so it is non-null before Deserialize runs.
	/// </summary>
	public string m_customProp = string.Empty;
	
	public GS2U_TeamInfo()
	{
	}
	
	public static BaseMessage Create(BinaryReader s)
	{
		GS2U_TeamInfo ret = new GS2U_TeamInfo();
		ret.Deserialize(s);
		return ret;
    }
    
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_TeamInfo;
    }

    public override int Deserialize(System.IO.BinaryReader reader)
	{
		
		long initialPos = reader.BaseStream.Position;
		
		m_teamType = MessageSerializer.Read_Byte(reader);
		// m_teamID is signed while m_leaderID is unsigned, and each uses its matching reader.
		m_teamID = MessageSerializer.Read_Int64(reader);
		m_leaderID = MessageSerializer.Read_UInt64(reader);
		m_info_list = MessageSerializer.ReadList_TeamMemberInfo(reader);
		m_customProp = MessageSerializer.Read_String(reader);
		
		return (int)(reader.BaseStream.Position - initialPos);
		
		
	}
	
}
}
