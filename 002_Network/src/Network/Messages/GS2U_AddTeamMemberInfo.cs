/*
 * Decodes a team type byte followed by one TeamMemberInfo record. Create builds an instance and
 * fills it from the reader, and GetId reports the same MessageType as the ID constant.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class GS2U_AddTeamMemberInfo : BaseMessage
{
	public const MessageType ID = MessageType.MSG_GS2U_AddTeamMemberInfo;
	
	// *Members*
	public byte m_teamType;
	public TeamMemberInfo m_memberInfo;
	
	public GS2U_AddTeamMemberInfo()
	{
	}
	
	public static BaseMessage Create(BinaryReader s)
	{
		GS2U_AddTeamMemberInfo ret = new GS2U_AddTeamMemberInfo();
		ret.Deserialize(s);
		return ret;
    }
    
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_AddTeamMemberInfo;
    }

    public override int Deserialize(System.IO.BinaryReader reader)
	{
		
		long initialPos = reader.BaseStream.Position;
		
		m_teamType = MessageSerializer.Read_Byte(reader);
		// This read must come after the team type byte, and the nested record's bytes count toward
		// the returned length.
		m_memberInfo = MessageSerializer.Read_TeamMemberInfo(reader);
		
		return (int)(reader.BaseStream.Position - initialPos);
		
		
	}
	
}
}
