/*
 * Decodes a message whose one field is a team type byte. Create and Deserialize fill it from a
 * BinaryReader, and GetId reports MSG_GS2U_TeamDisbanded.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class GS2U_TeamDisbanded : BaseMessage
{
	public const MessageType ID = MessageType.MSG_GS2U_TeamDisbanded;
	
	// *Members*
	public byte m_teamType;
	
	public GS2U_TeamDisbanded()
	{
	}
	
	public static BaseMessage Create(BinaryReader s)
	{
		GS2U_TeamDisbanded ret = new GS2U_TeamDisbanded();
		ret.Deserialize(s);
		return ret;
    }
    
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_TeamDisbanded;
    }

    public override int Deserialize(System.IO.BinaryReader reader)
	{
		
		long initialPos = reader.BaseStream.Position;
		
		m_teamType = MessageSerializer.Read_Byte(reader);
		
		// The position difference gives the bytes read for the team type.
		return (int)(reader.BaseStream.Position - initialPos);
		
		
	}
	
}
}
