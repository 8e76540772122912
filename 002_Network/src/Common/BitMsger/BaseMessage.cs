/*
 * Defines the base for pooled messages, whose virtual hooks subclasses override, and a proxy that
 * pairs one message with a countdown delay that Reset zeroes on reuse.
 */
using System;

namespace Common.BitMsger
{
    public class BaseMessage : IDisposable , ICloneable
    {
        public BaseMessage()
        {
        }

		virtual public void Dispose()
		{
		}

		virtual public object Clone()
		{
			return null;
		}

		virtual public void PreCall() { }
		virtual public void PostCall() { }
    }

    public class MessageProxy
    {
        public BaseMessage msg;
        public float delay = 0;

        public MessageProxy(BaseMessage rawMsg)
        {
            msg = rawMsg;
        }

        public void Reset()
        {
            delay = 0;
        }
    }
}
