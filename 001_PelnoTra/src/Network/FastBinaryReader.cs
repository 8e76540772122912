using System.IO;

namespace Network
{
    /// <summary>
    /// The reader NetPacker reads a frame body with; a BinaryReader over the body's stream.
    /// </summary>
    public class FastBinaryReader : BinaryReader
    {
        public FastBinaryReader(Stream input)
            : base(input)
        {
        }
    }
}
