/*
 * Buffers incoming messages tagged with a life index so they can be replayed later for one index
 * and then dropped all at once. PreFrameCache appends, ForEachQueuedMessage visits matching items
 * in insertion order, and the clear methods empty the whole queue.
 */
using System;
using System.Collections.Generic;
using Network.Messages;

namespace PelnoTra
{
    public class NetMsgCache
    {
        private class MsgItem
        {
            internal Network.Messages.BaseMessage msg;
            internal int lifeIndex;

            internal MsgItem(Network.Messages.BaseMessage _msg, int _lifeIndex)
            {
                this.msg = _msg;
                this.lifeIndex = _lifeIndex;
            }
        }

        private List<MsgItem> m_queue = new List<MsgItem>();

        public void ForEachQueuedMessage(Action<Network.Messages.BaseMessage> action, int lifeIndex)
        {
            // Count is re-read on each pass, so messages queued from inside the action are also
            // visited.
            for (int i = 0; i < m_queue.Count; ++i)
            {
                var item = m_queue[i];
                if (item.lifeIndex == lifeIndex)
                {
                    action(item.msg);
                }
            }
        }

        public void PreFrameCache(Network.Messages.BaseMessage msg, int lifeIndex)
        {
            MsgItem item = new MsgItem(msg, lifeIndex);
            m_queue.Add(item);
        }

        public void ClearPerFrameCache()
        {
            m_queue.Clear();
        }

        public void ClearAll()
        {
            ClearPerFrameCache();
        }
    }
}
