/*
 * Carries a role ID and its fighting capacity as a serializable item. Serialize writes both
 * unsigned 64-bit fields and Deserialize reads them back in the same order, so each mirrors the
 * other.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class FightingCapacityInfo : SerializeAble
{
	// *Members*
	public ulong m_roleID;
	public ulong m_fightingCapacity;
	
	public FightingCapacityInfo()
	{
	}

    public override int Serialize(BinaryWriter writer)
	{
		

		long initialPos = writer.BaseStream.Position;

		MessageSerializer.Write_UInt64(writer, m_roleID);
		MessageSerializer.Write_UInt64(writer, m_fightingCapacity);
	
		// Returns the number of bytes written, taken as the change in stream position, so the base
		// stream must report Position.
		return (int)(writer.BaseStream.Position - initialPos);

	}

    public override int Deserialize(System.IO.BinaryReader reader)
	{
		
		long initialPos = reader.BaseStream.Position;
		
		m_roleID = MessageSerializer.Read_UInt64(reader);
		m_fightingCapacity = MessageSerializer.Read_UInt64(reader);
		
		return (int)(reader.BaseStream.Position - initialPos);
		
		
	}
	
}
}
