namespace Network
{
    partial class NetPacker
    {
        //加密: the mirror of Decode, each body byte XORed with the session key in turn
        private System.Collections.Generic.KeyValuePair<byte[], int> Encode(byte[] data, int len)
        {
            int split = m_sessionKey.Length;
            for (int i = 0; i < len; ++i)
            {
                data[i] = (byte)(data[i] ^ m_sessionKey[i % split]);
            }
            return new System.Collections.Generic.KeyValuePair<byte[], int>(data, len);
        }
    }
}
