/*
 * Holds the state shared by publishers and their list of handlers. Call passes one message to each
 * handler in order and wraps every call in the message's PreCall and PostCall hooks. Subclasses
 * decide when Call runs, read the flags set here, and manage the queues.
 */
using System;
using System.Collections.Generic;

namespace Common.BitMsger
{
    public abstract class MessagePublisher : MessagePublisherBase
    {
        #region member

        // for alloc and free
        protected bool m_msgPoolLock = false;
        /// <summary>
        /// Set by ClearMsgPool; the subclass frees all queued messages on its next Tick or
        /// PostMessage.
        /// </summary>
        protected bool m_needReset = false;
        /// <summary>
        /// Set by a handler through DiscardMsgPool to stop the dispatch loop in progress.
        /// </summary>
        protected bool m_discard = false;
        /// <summary>
        /// MessageService.Tick only ticks publishers that have this set.
        /// </summary>
        protected bool m_isAutoTickMsg = false;

        #endregion

        #region interface

        public abstract int GetMessageTypeId();

        public abstract BaseMessage PostMessage(float delayTime);

        public abstract void Tick(float time);

        public abstract void Flush();

        protected LinkedList<HandlerType> m_callbackTable = new LinkedList<HandlerType>();

        protected MessagePublisher()
        {
        }

		public void ClearMsgPool()
        {
            m_needReset = true;
        }

        public void DiscardMsgPool()
        {
            m_discard = true;
        }

        public bool IsAutoTickMsg()
        {
            return m_isAutoTickMsg;
        }

        public void EnableAutoTickMsg(bool enable = true)
        {
            m_isAutoTickMsg = enable;
        }

        public void ClearAllRegisterInfo()
        {
            m_callbackTable.Clear();
        }

        public delegate bool HandlerType(BaseMessage msg);

        public bool RegisterCallback(HandlerType callback)
        {
            // first check

            for (var it = m_callbackTable.First; it != null; it = it.Next)
            {
                // Delegate equality compares target and method, so the same method on the same
                // instance is stored only once.
                if (it.Value.Equals(callback))
                {
                    return false;// already added
                }
            }

            m_callbackTable.AddLast(callback);
            return true;
        }

        public bool UnregisterCallback(HandlerType callback)
        {
            // remove

            for (var it = m_callbackTable.First; it != null; it = it.Next)
            {
                if (it.Value.Equals(callback))
                {
                    m_callbackTable.Remove(it);
                    return true;
                }
            }

            return false;// not add yet
        }

        public bool Call(BaseMessage msg)
        {
            bool baseMsgCanDestroy = true;
            bool callSucceeded = true;

            for (var it = m_callbackTable.First; it != null; )
            {
                // The next node is saved before the handler runs, so a handler may unregister
                // itself without breaking the walk.
                var next = it.Next;
                try
                {
                    // bug fix 可能会因为预设执行了msg.PreCall向一个已经Pre...过得msg在监听，导致反序列化出错
                    msg.PreCall();
                    try
                    {
                        baseMsgCanDestroy = it.Value(msg) ? baseMsgCanDestroy : false;
                    }
                    finally
                    {
                        // PostCall runs even when the handler throws.
                        msg.PostCall();
                    }
                }
                catch (Exception e)
                {
                    ULogFile.sharedInstance.LogException(e);
                    // An exception is logged and the loop goes on with the remaining handlers; the
                    // caller only learns of it through the false result.
                    callSucceeded = false;
                }
                it = next;
            }
            return callSucceeded;
        }

        #endregion
    }
}
