/*
 * Publishes one message type from a fixed pool of proxies created up front. PostMessage takes a
 * free proxy, queues it with a delay and returns its message for the caller to fill. Tick counts
 * delays down, passes due messages to the registered handlers and returns them to the pool.
 * Messages posted while a queue is being walked go to a side list and are merged at the end of
 * Tick. A handler that calls DiscardMsgPool stops dispatch and causes every queued message to be
 * freed.
 */
using System;
using System.Collections.Generic;

namespace Common.BitMsger
{
    public class MessageDaemon : MessagePublisher
    {
        /// <summary>
        /// Used both to create the pooled instances and as the source of this publisher's type id.
        /// </summary>
        private readonly Type m_msgType;

        /// <summary>
        /// Free proxies; m_msgInfoPool holds queued messages and m_cachedMsgInfoPool holds those
        /// posted while m_msgPoolLock was set.
        /// </summary>
        private LinkedList<MessageProxy> m_pool = new LinkedList<MessageProxy>();
        private LinkedList<MessageProxy> m_msgInfoPool = new LinkedList<MessageProxy>();
        private LinkedList<MessageProxy> m_cachedMsgInfoPool = new LinkedList<MessageProxy>();

        public MessageDaemon(int poolSize, Type msgType)
        {
            m_msgType = msgType;

            // init internal pool

            for (int i = 0; i < poolSize; ++i)
            {
                m_pool.AddLast(new MessageProxy(Activator.CreateInstance(msgType) as BaseMessage));
            }
        }

        public override int GetMessageTypeId()
        {
            // MessageService uses this value as the key, so only one daemon per message type can
            // be registered.
            return m_msgType.GetHashCode();
        }

        protected MessageProxy AllocMsg()
        {
            // Allocation takes from the tail and FreeMsg adds at the head, so proxies are reused
            // in the order they were freed. When all poolSize proxies are in use, this returns
            // null and so does PostMessage.
            if (m_pool.Count > 0)
            {
                var msg = m_pool.Last.Value;
                msg.Reset();
                m_pool.RemoveLast();
                return msg;
            }
            return null;
        }

        protected void FreeMsg(MessageProxy msgInfo)
        {
            if (msgInfo != null)
            {
                // The message is disposed before it goes back to the pool; for BitMsg this clears
                // the buffer.
                msgInfo.msg.Dispose();
                m_pool.AddFirst(msgInfo);
            }
        }

        /// <summary>
        /// Sends every queued message now, whatever its delay. Anything posted during the loop goes
        /// to the cached list and waits for the next Tick.
        /// </summary>
        public override void Flush()
        {
            try
            {
                m_msgPoolLock = true;

                for (var ptr = m_msgInfoPool.First; ptr != null; ptr = ptr.Next)
                {
                    Call(ptr.Value.msg);
                    FreeMsg(ptr.Value);
                }

                m_msgInfoPool.Clear();
            }
            finally
            {
                m_msgPoolLock = false;
            }
        }

        /// <summary>
        /// Keeps the messages for which func returns true, in their order, and frees the rest.
        /// </summary>
        public void Erase(Func<BaseMessage , bool> func)
        {
            try
            {
                m_msgPoolLock = true;

                LinkedList<MessageProxy> newPool = null;

                for (var ptr = m_msgInfoPool.First; ptr != null; ptr = ptr.Next)
                {
                    if (!func(ptr.Value.msg))
                    {
                        FreeMsg(ptr.Value);
                    }
                    else
                    {
                        if (newPool == null)
                            newPool = new LinkedList<MessageProxy>();
                        newPool.AddLast(ptr.Value);
                    }
                }

                m_msgInfoPool = newPool ?? new LinkedList<MessageProxy>();

            }
            finally
            {
                m_msgPoolLock = false;
            }
        }

        public override BaseMessage PostMessage(float delayTime = 0)
        {
            // Applies a reset requested by ClearMsgPool or left by an earlier discard before a new
            // message is taken.
            if (m_needReset)
            {
                for (var it = m_msgInfoPool.First; it != null; it = it.Next)
                {
                    FreeMsg(it.Value);
                }
                for (var it = m_cachedMsgInfoPool.First; it != null; it = it.Next)
                {
                    FreeMsg(it.Value);
                }
                m_msgInfoPool.Clear();
                m_cachedMsgInfoPool.Clear();
                m_needReset = false;
            }

            var msgInfo = AllocMsg();
            if (msgInfo != null)
            {
                // While a loop is walking the main queue, new messages go to the cached list, so
                // that list is not changed under the walk.
                if (!m_msgPoolLock)
                {
                    m_msgInfoPool.AddLast(msgInfo);
                }
                else
                {
                    m_cachedMsgInfoPool.AddLast(msgInfo);
                }
                // Zero or less means the message is sent on the next Tick.
                msgInfo.delay = delayTime;
                return msgInfo.msg;
            }

            return null;
        }

        public override void Tick(float elapsedTime)
        {
            // Only DiscardMsgPool calls made during this Tick count.
            m_discard = false;

            // pop all message need processing

            try
            {
                m_msgPoolLock = true;

                for (var it = m_msgInfoPool.First; it != null;)
                {
                    // The next node is saved first because Remove unlinks the current node.
                    var nextIt = it.Next;

                    var msgInfo = it.Value;

                    msgInfo.delay -= elapsedTime;

                    // Example: with a delay of 0.5 and ticks of 0.3, the delay becomes 0.2 and
                    // then -0.1, so the message is sent on the second tick.
                    if (msgInfo.delay <= 0)
                    {
                        Call(msgInfo.msg);

                        if (m_discard)
                        {
                            // The current message stays in the queue; the reset block below frees
                            // it along with all the others.
                            m_needReset = true;
                            break;
                        }

                        FreeMsg(it.Value);
                        m_msgInfoPool.Remove(it);
                    }
                    // due to the calback may create new message to pending queue
                    // should not free all message here , select to process next time
        
                    it = nextIt;
                }
            }
            finally
            {
                m_msgPoolLock = false;
            }

            // fill cached
            if (m_cachedMsgInfoPool.Count > 0 && !m_needReset)
            {
                // Cached messages are aged by the same elapsed time. Due ones are sent now and
                // freed; the rest move to the main queue for later ticks.
                for (var it = m_cachedMsgInfoPool.First; it != null;)
                {
                    var nextIt = it.Next;

                    var msgInfo = it.Value;

                    msgInfo.delay -= elapsedTime;

                    if (msgInfo.delay <= 0)
                    {
                        Call(msgInfo.msg);
                        if (m_discard)
                        {
                            m_needReset = true;
                            break; 
                        }

                    }
                    else
                    {
                        m_cachedMsgInfoPool.Remove(it);
                        m_msgInfoPool.AddLast(msgInfo);
                        it = nextIt;
                        continue;
                    }

                    FreeMsg(it.Value);

                    m_cachedMsgInfoPool.Remove(it);

                    it = nextIt;
                }

                // When a reset is pending, the lists are left for the block below, which frees
                // their proxies.
                if (!m_needReset)
                    m_cachedMsgInfoPool.Clear();
            }

            // Returns every queued and cached proxy to the pool and empties both lists.
            if (m_needReset)
            {
                for (var it = m_msgInfoPool.First; it != null; it = it.Next)
                {
                    FreeMsg(it.Value);
                }
                for (var it = m_cachedMsgInfoPool.First; it != null; it = it.Next)
                {
                    FreeMsg(it.Value);
                }
                m_msgInfoPool.Clear();
                m_cachedMsgInfoPool.Clear();
                m_needReset = false;
            }
        }

    }
}
