/*
 * Describes one team as a serializable item: signed team ID, leader ID, leader name, signed 16-bit
 * leader level and a byte m_numberOfTeam. Serialize and Deserialize walk the fields in the same
 * order, so a value written by one reads back through the other.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class NearTeamInfo : SerializeAble
{
	// *Members*
	public long m_teamID;
	public ulong m_leaderID;
	/// <summary>
	/// Empty by default, so Serialize has a non-null string to write if the name is never set.
	/// </summary>
	public string m_leaderName = string.Empty;
	public short m_leaderLevel;
	public byte m_numberOfTeam;
	
	public NearTeamInfo()
	{
	}
	
	public override int Serialize(BinaryWriter writer)
	{
		

		long initialPos = writer.BaseStream.Position;

		MessageSerializer.Write_Int64(writer, m_teamID);
		MessageSerializer.Write_UInt64(writer, m_leaderID);
		MessageSerializer.Write_String(writer, m_leaderName);
		MessageSerializer.Write_Int16(writer, m_leaderLevel);
		MessageSerializer.Write_Byte(writer, m_numberOfTeam);
	
		return (int)(writer.BaseStream.Position - initialPos);

	}
	
    public override int Deserialize(System.IO.BinaryReader reader)
	{
		
		long initialPos = reader.BaseStream.Position;
		
		m_teamID = MessageSerializer.Read_Int64(reader);
		m_leaderID = MessageSerializer.Read_UInt64(reader);
		m_leaderName = MessageSerializer.Read_String(reader);
		m_leaderLevel = MessageSerializer.Read_Int16(reader);
		m_numberOfTeam = MessageSerializer.Read_Byte(reader);
		
		return (int)(reader.BaseStream.Position - initialPos);
		
		
	}
	
}
}
