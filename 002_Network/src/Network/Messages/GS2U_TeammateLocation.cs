/*
 * Decodes a list of TeamMemberLocation entries, each a player ID with x and y floats, as the
 * entire payload. Create returns the filled instance, and GetId names its type.
 */
using System.Collections.Generic;
using System.IO;
using Network;

namespace Network.Messages
{
public class GS2U_TeammateLocation : BaseMessage
{
	public const MessageType ID = MessageType.MSG_GS2U_TeammateLocation;
	
	// *Members*
	public List<TeamMemberLocation> m_teammateLocations;
	
	public GS2U_TeammateLocation()
	{
	}

    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_TeammateLocation ret = new GS2U_TeammateLocation();
        ret.Deserialize(s);
        return ret;
    }
    
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_TeammateLocation;
    }

    public override int Deserialize(System.IO.BinaryReader reader)
	{
		
		long initialPos = reader.BaseStream.Position;
		
		// List parsing is left to MessageSerializer, and the field stays null until this
		// assignment.
		m_teammateLocations = MessageSerializer.ReadList_TeamMemberLocation(reader);
		
		return (int)(reader.BaseStream.Position - initialPos);
		
		
	}
	
}
}
