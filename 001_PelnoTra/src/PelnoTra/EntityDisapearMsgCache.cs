/*
 * Holds disappear broadcasts in a first-in-first-out queue and hands each one to a caller-supplied
 * handler once its delay has run out. EnCache appends to the queue. Tick counts down only from the
 * head and stops at the first item still waiting, so an item's delay starts only after every
 * earlier item has been handled. The Remove overloads take entity codes out of queued messages and
 * drop any message left empty, so an entity removed in time is never reported as gone. ClearAll
 * flushes everything at once, whatever delay remains.
 */
using System;
using System.Collections.Generic;
using Network.Messages;

namespace PelnoTra
{
    // 缓存离开视野的消息: 离开视野的消息延迟处理, 处理顺序为先进先出
    public class EntityDisapearMsgCache
    {
        /// <summary>
        /// One queued message plus its remaining delay in seconds, which Tick decrements.
        /// </summary>
        public class DisapearMsgCacheItem
        {
            public GS2U_BroadcastDisapear m_msg;
            public float m_delay = 0.5f;

            public DisapearMsgCacheItem(GS2U_BroadcastDisapear msg)
            {
                m_msg = msg;
            }

            /// <summary>
            /// Wraps a bare code list in a new message; a null list leaves m_msg null.
            /// </summary>
            public DisapearMsgCacheItem(List<ulong> codeList)
            {
                if (null != codeList)
                {
                    GS2U_BroadcastDisapear msg = new GS2U_BroadcastDisapear();
                    msg.m_code = codeList;

                    m_msg = msg;
                }
            }
        }

        public Scene m_scene;
        private LinkedList<DisapearMsgCacheItem> m_queue = new LinkedList<DisapearMsgCacheItem>();

        public void EnCache(GS2U_BroadcastDisapear msg)
        {
            m_queue.AddLast(new DisapearMsgCacheItem(msg));
        }

        public void EnCache(DisapearMsgCacheItem item)
        {
            m_queue.AddLast(item);
        }

        // 删除指定的entity
        public bool Remove(ulong code)
        {
            bool ret = false;

            LinkedListNode<DisapearMsgCacheItem> node = m_queue.First;
            while (null != node)
            {
                DisapearMsgCacheItem item = node.Value;
                // Next is read before the current node may be unlinked, so removing it does not
                // break the walk.
                LinkedListNode<DisapearMsgCacheItem> next = node.Next;
                try
                {
                    List<ulong> codeList = item.m_msg.m_code;
                    if ((null != codeList) && (codeList.Count > 0))
                    {
                        // ret becomes true if the code was found in any message; only its first
                        // occurrence within each list is removed.
                        ret |= codeList.Remove(code);

                        // An emptied message is dropped so the handler never receives one with no
                        // codes; messages that were already empty stay in place.
                        if (codeList.Count == 0)
                        {
                            m_queue.Remove(item);
                        }
                    }
                }
                finally
                {
                    node = next;
                }
            }

            return ret;
        }

        // 删除指定的entity列表
        public bool Remove(List<uint> codeList)
        {
            bool ret = false;

            if ((null != codeList) && (codeList.Count > 0))
            {
                LinkedListNode<DisapearMsgCacheItem> node = m_queue.First;
                while (null != node)
                {
                    DisapearMsgCacheItem item = node.Value;
                    LinkedListNode<DisapearMsgCacheItem> next = node.Next;
                    try
                    {
                        List<ulong> itemCodeList = item.m_msg.m_code;
                        if ((null != itemCodeList) && (itemCodeList.Count > 0))
                        {
                            for (int i = 0; i < codeList.Count; ++i)
                            {
                                // Each uint code is widened to ulong to match the message lists.
                                ret |= itemCodeList.Remove((ulong)codeList[i]);
                            }

                            if (itemCodeList.Count == 0)
                            {
                                m_queue.Remove(item);
                            }
                        }
                    }
                    finally
                    {
                        node = next;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Passes every queued message to the handler in order, ignoring delays. The finally
        /// empties the queue even if a handler throws, and a null handler just discards everything.
        /// </summary>
        public void ClearAll(Action<Scene, GS2U_BroadcastDisapear> handler)
        {
            try
            {
                if (null != handler)
                {
                    LinkedListNode<DisapearMsgCacheItem> node = m_queue.First;

                    while (null != node)
                    {
                        DisapearMsgCacheItem item = node.Value;
                        try
                        {
                            handler(m_scene, item.m_msg);
                        }
                        finally
                        {
                            node = node.Next;
                        }
                    }
                }
            }
            finally
            {
                m_queue.Clear();
            }
        }

        /// <summary>
        /// Example with two items queued together at 0.5: a dt of 0.3 leaves the first at 0.2 and
        /// breaks. The next dt of 0.3 takes it to -0.1, so it is handled; the second then drops to
        /// 0.2 and waits, firing 0.9 seconds after it was queued.
        /// </summary>
        public void Tick(float dt, Action<Scene, GS2U_BroadcastDisapear> handler)
        {
            LinkedListNode<DisapearMsgCacheItem> node = m_queue.First;
            while (null != node)
            {
                DisapearMsgCacheItem item = node.Value;
                item.m_delay -= dt;

                if (item.m_delay <= 0)
                {
                    try
                    {
                        handler(m_scene, item.m_msg);
                    }
                    finally
                    {
                        // Because the head is removed in finally, a message whose handler throws
                        // is still discarded, not retried.
                        m_queue.RemoveFirst();
                        node = m_queue.First;
                    }

                }
                else break;
            }
        }
    }
}
