using System;
using System.IO;

namespace Network
{
    /// <summary>
    /// One frame as it came off the wire: the message id and its body (dataSize bytes of data).
    /// </summary>
    public class MessageData
    {
        public ushort id;
        public byte[] data;
        public uint dataSize;
    }

    /// <summary>
    /// The frame on the wire, as LuaNetProto writes it: a UInt32 frame length that counts the
    /// header too, a UInt16 message id, then the body; little-endian. Bytes read from a socket go
    /// in with Append, whole frames come out of Next; a frame may arrive in any number of pieces.
    /// Uses nothing but System, so the server side can use it as it is.
    /// </summary>
    public class MessageFrame
    {
        public const int HeaderSize = 6;

        private byte[] m_buffer = new byte[8192];
        private int m_count = 0;

        public int bufferedBytes
        {
            get { return m_count; }
        }

        public void Append(byte[] bytes, int offset, int count)
        {
            if (m_count + count > m_buffer.Length)
            {
                Array.Resize(ref m_buffer, Math.Max(m_buffer.Length * 2, m_count + count));
            }
            Buffer.BlockCopy(bytes, offset, m_buffer, m_count, count);
            m_count += count;
        }

        /// <summary>
        /// The next whole frame, or null while its bytes are still missing. A length shorter
        /// than the header can't be framed past, so it throws InvalidDataException.
        /// </summary>
        public MessageData Next()
        {
            if (m_count < HeaderSize)
            {
                return null;
            }
            uint size = (uint)(m_buffer[0] | m_buffer[1] << 8 | m_buffer[2] << 16 | m_buffer[3] << 24);
            if (size < HeaderSize)
            {
                throw new InvalidDataException("frame length " + size + " is shorter than its header");
            }
            if (m_count < size)
            {
                return null;
            }
            MessageData msg = new MessageData();
            msg.id = (ushort)(m_buffer[4] | m_buffer[5] << 8);
            msg.dataSize = size - HeaderSize;
            msg.data = new byte[msg.dataSize];
            Buffer.BlockCopy(m_buffer, HeaderSize, msg.data, 0, (int)msg.dataSize);
            m_count -= (int)size;
            Buffer.BlockCopy(m_buffer, (int)size, m_buffer, 0, m_count);
            return msg;
        }

        public void Clear()
        {
            m_count = 0;
        }

        /// <summary>
        /// Writes the header for a body of bodySize bytes at offset in buffer.
        /// </summary>
        public static void WriteHeader(byte[] buffer, int offset, ushort id, int bodySize)
        {
            uint size = (uint)(bodySize + HeaderSize);
            buffer[offset] = (byte)size;
            buffer[offset + 1] = (byte)(size >> 8);
            buffer[offset + 2] = (byte)(size >> 16);
            buffer[offset + 3] = (byte)(size >> 24);
            buffer[offset + 4] = (byte)id;
            buffer[offset + 5] = (byte)(id >> 8);
        }

        /// <summary>
        /// A whole frame holding id and the first bodySize bytes of body.
        /// </summary>
        public static byte[] Pack(ushort id, byte[] body, int bodySize)
        {
            byte[] frame = new byte[HeaderSize + bodySize];
            WriteHeader(frame, 0, id, bodySize);
            if (bodySize > 0)
            {
                Buffer.BlockCopy(body, 0, frame, HeaderSize, bodySize);
            }
            return frame;
        }
    }
}
