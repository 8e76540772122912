/*
 * Wraps MessageDaemon so its pooled messages are of type Message, with a lazily created shared
 * instance pooling 100 of them. PostMessage and Call both take a message from the base class and
 * set its MessageId before it is queued or dispatched.
 */
using Common.BitMsger;

namespace PelroTo
{
	public class Messenger :MessageDaemon
	{
        private const int PoolSize = 100;
		private static Messenger _sharedInstance;
		
        /// <summary>
        /// A poolSize of 0 selects the default of 100.
        /// </summary>
        public Messenger(int poolSize = 0) : base(poolSize == 0 ? PoolSize : poolSize, typeof(Message))
        {   
        }

        public static Messenger sharedInstance
        {
            get
            {
                if (_sharedInstance == null)
                {
                    _sharedInstance = new Messenger(PoolSize);
                }

                return _sharedInstance;
            }
        }
        
        private BaseMessage PostMessage(float delayTime = 0)
        {
            return null;
        }
        
        public Message PostMessage(MessageId id, float delayTime = 0)
        {
            Message msg = base.PostMessage(delayTime) as Message;
            if (msg != null)
            {
                msg.id = (int)id;
            }

            return msg;
		}
        
        /// <summary>
        /// Returns false when the pool gives no proxy. The fill callback runs after the id is set,
        /// and ResetReader is called after it, before base.Call.
        /// </summary>
        public bool Call(MessageId id, System.Action<Message> fillParam = null)
        {
            MessageProxy proxy = base.AllocMsg();

            if (proxy != null)
            {
                Message msg = proxy.msg as Message;
                if (msg != null)
                {
                    msg.id = (int)id;
                }
                if (msg != null && fillParam != null)
                {
                    fillParam(msg);
                    msg.ResetReader();
                }

                return base.Call(msg);
            }
            return false;
        }
	}	
}
