/*
 * Keeps a single registry that maps message type ids to publishers and is created on first access.
 * Publishers are added, looked up and removed by id, with at most one per id. Tick forwards the
 * frame's elapsed time only to publishers that have auto tick enabled.
 */
using System.Collections.Generic;

namespace Common.BitMsger
{
    public class MessageService
    {
        static MessageService _sharedInstance = null;

        Dictionary<int, MessagePublisherBase> m_publisherTable = new Dictionary<int, MessagePublisherBase>();

        public static MessageService shared
        {
            get
            {
                if (_sharedInstance == null)
                {
                    _sharedInstance = new MessageService();
                }
                return _sharedInstance;
            }
        }

        public bool AddPublisher(MessagePublisherBase msgPublisher)
        {
            if (msgPublisher == null)
            {
                return false;
            }
            var msgId = msgPublisher.GetMessageTypeId();
            MessagePublisherBase baseMsgBase = null;

            // On a duplicate id the existing publisher is kept and the new one is rejected with
            // false.
            if (!m_publisherTable.TryGetValue(msgId, out baseMsgBase))
            {
                m_publisherTable.Add(msgId, msgPublisher);
                return true;
            }
            else
                return false;
        }

        public bool RemovePublisher(MessagePublisherBase msgPublisher)
        {
            if (msgPublisher == null)
            {
                return false;
            }
            var msgId = msgPublisher.GetMessageTypeId();

            // Removes whichever publisher is stored under that id, even if it is a different
            // instance with the same id.
            return RemovePublisher(msgId);
        }

        public bool RemovePublisher(int msgId)
        {
            MessagePublisherBase baseMsgBase = null;

            if (m_publisherTable.TryGetValue(msgId, out baseMsgBase))
            {
                m_publisherTable.Remove(msgId);
                return true;
            }

            return false;
        }

        public MessagePublisherBase GetMessagePublisher(int msgId)
        {
            MessagePublisherBase baseMsgBase = null;

            if (m_publisherTable.TryGetValue(msgId, out baseMsgBase))
            {
                return baseMsgBase;
            }
            // Null when no publisher is registered for that id.
            return null;
        }

        public void Tick(float elapsedTime)
        {
            // Publishers without auto tick must be ticked by their owner. Adding or removing a
            // publisher from inside one of these ticks would change the dictionary during
            // enumeration, which throws.
            foreach (var it in m_publisherTable)
            {
                if (it.Value.IsAutoTickMsg())
                {
                    it.Value.Tick(elapsedTime);
                }
            }
        }
    }
}
