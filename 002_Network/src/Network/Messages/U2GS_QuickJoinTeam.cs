/*
 * Encodes a role ID as unsigned 64-bit and a map ID as unsigned 32-bit, and Serialize writes them
 * in that order.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class U2GS_QuickJoinTeam : BaseMessage
{
	public const MessageType ID = MessageType.MSG_U2GS_QuickJoinTeam;
	
	// *Members*
	public ulong m_roleID;
	public uint m_mapID;
	
	public U2GS_QuickJoinTeam()
	{
	}

    

    public override MessageType GetId()
    {
        return MessageType.MSG_U2GS_QuickJoinTeam;
    }


    public override int Serialize(BinaryWriter writer)
	{
		

		long initialPos = writer.BaseStream.Position;

		MessageSerializer.Write_UInt64(writer, m_roleID);
		// m_mapID is a uint here, wider than the ushort map IDs in the team member types.
		MessageSerializer.Write_UInt32(writer, m_mapID);
	
		return (int)(writer.BaseStream.Position - initialPos);

	}
}
}
