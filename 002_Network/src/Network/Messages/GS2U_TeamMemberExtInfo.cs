/*
 * Decodes an update for one role: its unsigned 64-bit ID, a 16-bit level, a byte m_hpPC and a
 * 16-bit map ID. Create and Deserialize read them in declaration order.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class GS2U_TeamMemberExtInfo : BaseMessage
{
	public const MessageType ID = MessageType.MSG_GS2U_TeamMemberExtInfo;
	
	// *Members*
	public ulong m_roleID;
	public ushort m_level;
	/// <summary>
	/// This is a byte, so the value received lies in 0 to 255.
	/// </summary>
	public byte m_hpPC;
	public ushort m_mapID;
	
	public GS2U_TeamMemberExtInfo()
	{
	}

    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_TeamMemberExtInfo ret = new GS2U_TeamMemberExtInfo();
        ret.Deserialize(s);
        return ret;
    }
    
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_TeamMemberExtInfo;
    }

    public override int Deserialize(System.IO.BinaryReader reader)
	{
		
		long initialPos = reader.BaseStream.Position;
		
		m_roleID = MessageSerializer.Read_UInt64(reader);
		m_level = MessageSerializer.Read_UInt16(reader);
		m_hpPC = MessageSerializer.Read_Byte(reader);
		m_mapID = MessageSerializer.Read_UInt16(reader);
		
		// This is the length consumed across all four reads.
		return (int)(reader.BaseStream.Position - initialPos);
		
		
	}
	
}
}
