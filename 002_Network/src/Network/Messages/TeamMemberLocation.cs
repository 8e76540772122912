/*
 * Pairs a player ID with x and y single-precision floats as a serializable item, writing and
 * reading the three fields in the same order.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class TeamMemberLocation : SerializeAble
{
	// *Members*
	public ulong m_playerID;
	public float m_x;
	public float m_y;
	
	public TeamMemberLocation()
	{
	}

    public override int Serialize(BinaryWriter writer)
	{
		

		long initialPos = writer.BaseStream.Position;

		MessageSerializer.Write_UInt64(writer, m_playerID);
		MessageSerializer.Write_Single(writer, m_x);
		// m_x must come before m_y on both sides, since the two floats cannot otherwise be told
		// apart in the stream.
		MessageSerializer.Write_Single(writer, m_y);
	
		return (int)(writer.BaseStream.Position - initialPos);

	}
	
    public override int Deserialize(System.IO.BinaryReader reader)
	{
		
		long initialPos = reader.BaseStream.Position;
		
		m_playerID = MessageSerializer.Read_UInt64(reader);
		m_x = MessageSerializer.Read_Single(reader);
		m_y = MessageSerializer.Read_Single(reader);
		
		return (int)(reader.BaseStream.Position - initialPos);
		
		
	}
	
}
}
