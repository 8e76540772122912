using System;
using System.Collections.Generic;
using System.Reflection;
using Network.Messages;

namespace Network
{
    /// <summary>
    /// A set of handlers registered with Networker together and unregistered together by
    /// Dispose. Bind ties a handler to the id of its message class, MakePair to a given id.
    /// </summary>
    public class NetMessageReg : IDisposable
    {
        private KeyValuePair<MessageType, NetMessageHandler>[] m_pairs;

        public NetMessageReg(params KeyValuePair<MessageType, NetMessageHandler>[] pairs)
        {
            m_pairs = pairs;
            for (int i = 0; i < m_pairs.Length; ++i)
            {
                Networker.Instance.Register(m_pairs[i].Key, m_pairs[i].Value);
            }
        }

        public void Dispose()
        {
            if (m_pairs != null)
            {
                for (int i = 0; i < m_pairs.Length; ++i)
                {
                    Networker.Instance.UnRegister(m_pairs[i].Key, m_pairs[i].Value);
                }
                m_pairs = null;
            }
        }

        public static KeyValuePair<MessageType, NetMessageHandler> MakePair(MessageType id, NetMessageHandler handler)
        {
            return new KeyValuePair<MessageType, NetMessageHandler>(id, handler);
        }

        /// <summary>
        /// Pairs handler with the ID of message class T.
        /// </summary>
        public static KeyValuePair<MessageType, NetMessageHandler> Bind<T>(Action<T> handler) where T : BaseMessage
        {
            return MakePair(MessageId<T>.id, msg =>
            {
                T m = msg as T;
                if (m != null)
                {
                    handler(m);
                }
            });
        }

        private static class MessageId<T>
        {
            public static readonly MessageType id = (MessageType)typeof(T).GetField("ID", BindingFlags.Public | BindingFlags.Static).GetValue(null);
        }
    }
}
