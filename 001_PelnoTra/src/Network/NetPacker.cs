/*
 * Applies a per-session XOR key to message bytes and handles the server's key rotation. Unpack
 * decodes incoming data with the current key and, for a GS2U_SessionKey message, acknowledges the
 * new key and stores it. Pack returns the data unchanged while no key is held or when the data is
 * null.
 */
using System;

using System.Text;

using System.IO;

using Common;

using Network.Messages;



namespace Network
{
    partial class NetPacker
    {
        /// <summary>
        /// Holds the UTF-8 bytes of the last key received; null means no key, and in that case Pack
        /// and Unpack pass data through unchanged.
        /// </summary>
        private byte[] m_sessionKey;

        public NetPacker()
        {
        }

        public void Initialize()
        {
            // The handler registered here is empty; the key message is handled inside Unpack
            // instead.
            Networker.Instance.Register(MessageType.GS2U_SessionKey, new NetMessageHandler(_OnGS2U_SessionKey));
        }

        public void Uninitialize()
        {
            Networker.Instance.UnRegister(MessageType.GS2U_SessionKey, new NetMessageHandler(_OnGS2U_SessionKey));
        }

        public void Clear()
        {
            m_sessionKey = null;
        }

        /// <summary>
        /// Replies with both the new key and the previous one, using empty text when there was
        /// none, and only then replaces the stored key.
        /// </summary>
        public void OnGS2U_SessionKey(BaseMessage msg)
        {
            GS2U_SessionKey msg2U = msg as GS2U_SessionKey;

            //发回服务器
            U2GS_SessionKeyAck ack = new U2GS_SessionKeyAck();
            ack.m_newKey = msg2U.m_key;
            if (m_sessionKey != null) ack.m_oldKey = Encoding.UTF8.GetString(m_sessionKey);
            else ack.m_oldKey = string.Empty;
            Networker.Instance.SendMessage(ack);
            //保存本地
            m_sessionKey = Encoding.UTF8.GetBytes(msg2U.m_key);
        }

        //本地接收不到此消息
        public void _OnGS2U_SessionKey(BaseMessage msg)
        {

        }

        public System.Collections.Generic.KeyValuePair<byte[], int> Pack(byte[] data, int len)
        {
            if (m_sessionKey == null || data == null)
                return new System.Collections.Generic.KeyValuePair<byte[], int>(data, len);
            return Encode(data, len);
        }

        public MessageData Unpack(MessageData msg)
        {
            if (m_sessionKey != null)
                msg.data = Decode(msg.data, (int)msg.dataSize);
            // A key message is itself decoded with the key held before it arrived, and is then
            // parsed and handled before being returned.
            if ((Int32)msg.id == (Int32)MessageType.GS2U_SessionKey)
            {
                using (MemoryStream ms = new MemoryStream(msg.data))
                using (FastBinaryReader r = new FastBinaryReader(ms))
                {
                    var message = GS2U_SessionKey.Create(r);
                    if (msg != null) this.OnGS2U_SessionKey(message);
                }
            }
            return msg;
        }

        //解密
        private byte[] Decode(byte[] data, int len)
        {
            if (data == null) return data;
            int split = m_sessionKey.Length;
            for (int i = 0, sz = len; i < sz; ++i)
            {
                byte key = m_sessionKey[i % split];
                data[i] = (byte)(data[i] ^ key);
            }
            return data;
        }
    }
}
