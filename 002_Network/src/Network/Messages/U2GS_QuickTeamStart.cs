/*
 * Encodes only m_mapID, an unsigned 32-bit value. Serialize writes it and returns the change in
 * stream position.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class U2GS_QuickTeamStart : BaseMessage
{
	public const MessageType ID = MessageType.MSG_U2GS_QuickTeamStart;
	
	// *Members*
	public uint m_mapID;
	
	public U2GS_QuickTeamStart()
	{
	}

    

    public override MessageType GetId()
    {
        return MessageType.MSG_U2GS_QuickTeamStart;
    }


    public override int Serialize(BinaryWriter writer)
	{
		

		long initialPos = writer.BaseStream.Position;

		// This is zero unless the caller sets m_mapID before serializing.
		MessageSerializer.Write_UInt32(writer, m_mapID);
	
		return (int)(writer.BaseStream.Position - initialPos);

	}
}
}
