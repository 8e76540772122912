/*
 * Holds per-role damage counters as a list element and converts them to and from a binary stream.
 * Serialize and Deserialize must keep the same order: role ID first, then m_beHurt, m_playerHurt
 * and m_petHurt. That differs from the order the fields are declared in.
 */
namespace Network.Messages
{
    using System.IO;

    public class CopyMapStatHurt : SerializeAble
    {
        public uint m_beHurt;
        public uint m_petHurt;
        public uint m_playerHurt;
        public ulong m_roleID;

        /// <summary>
        /// Returns the number of bytes written, taken as the stream position after the writes minus
        /// the position before them.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, this.m_roleID);
            MessageSerializer.Write_UInt32(writer, this.m_beHurt);
            MessageSerializer.Write_UInt32(writer, this.m_playerHurt);
            MessageSerializer.Write_UInt32(writer, this.m_petHurt);
            return (int) (writer.BaseStream.Position - position);
        }

        /// <summary>
        /// Returns the bytes consumed in the same way, so it can be compared with what Serialize
        /// produced.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            this.m_roleID = MessageSerializer.Read_UInt64(reader);
            this.m_beHurt = MessageSerializer.Read_UInt32(reader);
            this.m_playerHurt = MessageSerializer.Read_UInt32(reader);
            this.m_petHurt = MessageSerializer.Read_UInt32(reader);
            return (int) (reader.BaseStream.Position - position);
        }
    }
}
