/*
 * Encodes one team member as eight fields: two unsigned 64-bit IDs, a name, a 16-bit level,
 * m_career and m_hpPercent bytes, a 16-bit map ID and a trailing custom string. Serialize writes
 * them and Deserialize reads them in one identical order. Both return the byte count from the
 * stream's change in position.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class TeamMemberInfo : SerializeAble
{
	// *Members*
	public ulong m_playerID;
	public ulong m_code;
	/// <summary>
	/// Both strings start empty, so Serialize does not hand a null string to MessageSerializer
	/// unless a caller assigns one.
	/// </summary>
	public string m_playerName = string.Empty;
	public ushort m_level;
	public byte m_career;
	public byte m_hpPercent;
	public ushort m_mapID;
	public string m_customInfo = string.Empty;
	
	public TeamMemberInfo()
	{
	}

    

    public override int Serialize(BinaryWriter writer)
	{
		

		long initialPos = writer.BaseStream.Position;

		MessageSerializer.Write_UInt64(writer, m_playerID);
		MessageSerializer.Write_UInt64(writer, m_code);
		MessageSerializer.Write_String(writer, m_playerName);
		MessageSerializer.Write_UInt16(writer, m_level);
		MessageSerializer.Write_Byte(writer, m_career);
		MessageSerializer.Write_Byte(writer, m_hpPercent);
		MessageSerializer.Write_UInt16(writer, m_mapID);
		// This is written last, and any field added in the middle must be added at the same spot
		// in Deserialize.
		MessageSerializer.Write_String(writer, m_customInfo);
	
		return (int)(writer.BaseStream.Position - initialPos);

	}

    public override int Deserialize(System.IO.BinaryReader reader)
	{
		
		long initialPos = reader.BaseStream.Position;
		
		m_playerID = MessageSerializer.Read_UInt64(reader);
		m_code = MessageSerializer.Read_UInt64(reader);
		m_playerName = MessageSerializer.Read_String(reader);
		m_level = MessageSerializer.Read_UInt16(reader);
		m_career = MessageSerializer.Read_Byte(reader);
		m_hpPercent = MessageSerializer.Read_Byte(reader);
		m_mapID = MessageSerializer.Read_UInt16(reader);
		m_customInfo = MessageSerializer.Read_String(reader);
		
		return (int)(reader.BaseStream.Position - initialPos);
		
		
	}
	
}
}
