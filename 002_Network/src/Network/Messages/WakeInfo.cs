/*
 * Serializable item holding m_cardID and m_level bytes and a 16-bit m_curNum. The fields are
 * written and read in that order, so Serialize and Deserialize stay mirror images.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class WakeInfo : SerializeAble
{
	// *Members*
	public byte m_cardID;
	public byte m_level;
	public ushort m_curNum;
	
	public WakeInfo()
	{
	}

    public override int Serialize(BinaryWriter writer)
	{
		

		long initialPos = writer.BaseStream.Position;

		MessageSerializer.Write_Byte(writer, m_cardID);
		MessageSerializer.Write_Byte(writer, m_level);
		// As a ushort, m_curNum ranges from 0 to 65535.
		MessageSerializer.Write_UInt16(writer, m_curNum);
	
		return (int)(writer.BaseStream.Position - initialPos);

	}

    public override int Deserialize(System.IO.BinaryReader reader)
	{
		
		long initialPos = reader.BaseStream.Position;
		
		m_cardID = MessageSerializer.Read_Byte(reader);
		m_level = MessageSerializer.Read_Byte(reader);
		m_curNum = MessageSerializer.Read_UInt16(reader);
		
		// Returns the bytes consumed by all three reads.
		return (int)(reader.BaseStream.Position - initialPos);
		
		
	}
	
}
}
