/*
 * Decodes a message whose whole payload is a list of FightingCapacityInfo items, each a role ID
 * paired with a capacity value. Create allocates and fills the instance, and GetId names its type.
 */
using System.Collections.Generic;
using System.IO;
using Network;

namespace Network.Messages
{
public class GS2U_RequestFightingCapacity : BaseMessage
{
	public const MessageType ID = MessageType.MSG_GS2U_RequestFightingCapacity;
	
	// *Members*
	public List<FightingCapacityInfo> m_fightingCapacityInfos;
	
	public GS2U_RequestFightingCapacity()
	{
	}
	
	public static BaseMessage Create(BinaryReader s)
	{
		GS2U_RequestFightingCapacity ret = new GS2U_RequestFightingCapacity();
		ret.Deserialize(s);
		return ret;
    }
    
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_RequestFightingCapacity;
    }

    public override int Deserialize(System.IO.BinaryReader reader)
	{
		
		long initialPos = reader.BaseStream.Position;
		
		m_fightingCapacityInfos = MessageSerializer.ReadList_FightingCapacityInfo(reader);
		
		return (int)(reader.BaseStream.Position - initialPos);
		
		
	}
	
}
}
