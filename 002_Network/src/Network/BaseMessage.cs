using System.IO;

namespace Network.Messages
{
    /// <summary>
    /// A message on the wire: its id goes in the frame header, its body is what Serialize writes
    /// and Deserialize reads. A message made with its id answers GetId with it; the others
    /// override GetId.
    /// </summary>
    public abstract class BaseMessage : SerializeAble
    {
        private MessageType m_id;

        protected BaseMessage()
        {
        }

        protected BaseMessage(MessageType id)
        {
            m_id = id;
        }

        public virtual MessageType GetId()
        {
            return m_id;
        }
    }
}
