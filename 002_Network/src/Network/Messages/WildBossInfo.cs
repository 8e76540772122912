/*
 * Holds one wild boss entry, a map ID and a refresh time; Serialize and Deserialize handle them in
 * the same order, and both wild boss messages read it through MessageSerializer.
 */
using System;
using System.IO;

namespace Network.Messages
{
	public class WildBossInfo : SerializeAble
	{
        public UInt32 m_mapID;//地图ID
        public UInt64 m_refreshTime;//世界BOSS刷新时间

		public WildBossInfo() : base()
		{
		}

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
            
            // Map ID comes before refresh time in both directions; changing one method alone
            // misaligns every later entry of a list.
            MessageSerializer.Write_UInt32(writer, m_mapID);
            MessageSerializer.Write_UInt64(writer, m_refreshTime);

			return (int)(writer.BaseStream.Position - startPosition);
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
            
            m_mapID = MessageSerializer.Read_UInt32(reader);
            m_refreshTime = MessageSerializer.Read_UInt64(reader);

			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
}
