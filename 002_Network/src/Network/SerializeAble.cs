using System.IO;

namespace Network.Messages
{
    /// <summary>
    /// A structure carried inside messages. Serialize and Deserialize mirror each other and both
    /// return the number of bytes they wrote or read.
    /// </summary>
    public abstract class SerializeAble
    {
        public virtual int Serialize(BinaryWriter writer)
        {
            return 0;
        }

        public virtual int Deserialize(BinaryReader reader)
        {
            return 0;
        }
    }
}
