/*
 * Serves as a list element holding two unsigned short values, item ID then number. Serialize and
 * Deserialize use this same order, and each returns the bytes it handled as the change in stream
 * position.
 */
namespace Network.Messages
{
    using System.IO;

    public class UpdateReward : SerializeAble
    {
        public ushort m_itemid;
        public ushort m_number;

        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, this.m_itemid);
            MessageSerializer.Write_UInt16(writer, this.m_number);
            return (int) (writer.BaseStream.Position - position);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            this.m_itemid = MessageSerializer.Read_UInt16(reader);
            this.m_number = MessageSerializer.Read_UInt16(reader);
            return (int) (reader.BaseStream.Position - position);
        }
    }
}
