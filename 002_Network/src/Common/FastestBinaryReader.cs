using System.IO;

namespace Common
{
    /// <summary>
    /// Reads a fixed byte buffer in place; the buffer is wrapped, not copied, so rewinding
    /// BaseStream.Position re-reads whatever was last written into it.
    /// </summary>
    public class FastestBinaryReader : BinaryReader
    {
        public FastestBinaryReader(byte[] buffer)
            : base(new MemoryStream(buffer, 0, buffer.Length, false, true))
        {
        }
    }

    /// <summary>
    /// Writes into a fixed byte buffer in place; writing past its end throws.
    /// </summary>
    public class FastestBinaryWriter : BinaryWriter
    {
        public FastestBinaryWriter(byte[] buffer)
            : base(new MemoryStream(buffer, 0, buffer.Length, true, true))
        {
        }
    }
}
