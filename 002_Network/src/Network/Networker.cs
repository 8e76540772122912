using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UniLua;
using Network.Messages;

namespace Network
{
    /// <summary>
    /// The client's connection to the login and game servers. SendMessage frames a message and
    /// keeps it until the end of the next Update or Reflush puts it on the socket; Update first
    /// reports status changes and hands each received message to the handlers registered for its
    /// id, in the order they arrived, on the frame loop. Ids with no message class go to the Lua
    /// hook.
    /// </summary>
    public class Networker
    {
        // The global Lua function that gets the ids no C# message class reads:
        // OnNetMessage(id) reads the body through LuaNetProto and returns true when it took it.
        private const string LuaHookName = "OnNetMessage";

        private static Networker s_instance = new Networker();
        private static Dictionary<MessageType, Func<BinaryReader, BaseMessage>> s_creators;

        public string m_ip = string.Empty;
        public int m_port = 0;
        public string m_lastIP = string.Empty;
        public int m_lastPort = 0;

        public bool logMessageEnable = false;
        public NetMessageDefaultHandler defaultHandler;
        public event SocketClient.NetStatusChanged onStateChanged;

        private SocketClient m_client = new SocketClient();
        private NetPacker m_packer = new NetPacker();
        private Dictionary<MessageType, NetMessageHandler> m_handlers = new Dictionary<MessageType, NetMessageHandler>();
        private MemoryStream m_sendBuffer = new MemoryStream();
        private readonly object m_sendLock = new object();
        private int m_skipFrames = 0;
        private HashSet<MessageType> m_tracingMsgs = new HashSet<MessageType>();
        private int m_luaHookRef = 0;

        public static Networker Instance
        {
            get { return s_instance; }
        }

        public static Networker sharedInstance
        {
            get { return s_instance; }
        }

        public bool isConnected
        {
            get { return m_client.status == SocketClient.Status.Connected; }
        }

        public SocketClient.Status status
        {
            get { return m_client.status; }
        }

        public bool hasStateCallBack
        {
            get { return onStateChanged != null; }
        }

        public IntPtr socketHandle
        {
            get { return m_client.handle; }
        }

        public void Initialize()
        {
            BuildCreators();
            m_packer.Initialize();
        }

        public void Uninitialize()
        {
            Disconnect(false);
            m_packer.Uninitialize();
            m_handlers.Clear();
        }

        /// <summary>
        /// Connects to m_ip:m_port; status is Connecting until the connection is made or fails.
        /// </summary>
        public void AsyncConnect(int timeoutMS = -1)
        {
            ClearRecvQueue();
            lock (m_sendLock)
            {
                m_sendBuffer.SetLength(0);
            }
            m_packer.Clear();
            m_client.AsyncConnect(m_ip, m_port, timeoutMS);
        }

        /// <summary>
        /// Closes the connection; notify reports the change to the state callbacks.
        /// </summary>
        public void Disconnect(bool notify)
        {
            m_client.Close(notify);
            lock (m_sendLock)
            {
                m_sendBuffer.SetLength(0);
            }
        }

        public void ClearRecvQueue()
        {
            m_client.ClearRecvQueue();
        }

        public void Register(MessageType id, NetMessageHandler handler)
        {
            NetMessageHandler handlers;
            m_handlers.TryGetValue(id, out handlers);
            m_handlers[id] = handlers + handler;
        }

        public void UnRegister(MessageType id, NetMessageHandler handler)
        {
            NetMessageHandler handlers;
            if (m_handlers.TryGetValue(id, out handlers))
            {
                handlers -= handler;
                if (handlers == null)
                {
                    m_handlers.Remove(id);
                }
                else
                {
                    m_handlers[id] = handlers;
                }
            }
        }

        /// <summary>
        /// Frames the message for the next Update or Reflush. False when there's no connection.
        /// </summary>
        public bool SendMessage(BaseMessage msg)
        {
            byte[] frame = Frame(msg);
            if (frame == null)
            {
                return false;
            }
            lock (m_sendLock)
            {
                m_sendBuffer.Write(frame, 0, frame.Length);
            }
            return true;
        }

        /// <summary>
        /// Puts the message on the socket now, from any thread.
        /// </summary>
        public bool SendMessageSync(BaseMessage msg)
        {
            byte[] frame = Frame(msg);
            if (frame == null)
            {
                return false;
            }
            lock (m_sendLock)
            {
                return m_client.Send(frame, 0, frame.Length);
            }
        }

        /// <summary>
        /// Sends a frame someone else built (header and body, len bytes in all), as LuaNetProto
        /// does; pack encodes its body like any message's.
        /// </summary>
        public bool SendBytes(byte[] buffer, int len, bool pack)
        {
            if (!isConnected || buffer == null || len < MessageFrame.HeaderSize)
            {
                return false;
            }
            byte[] frame = new byte[len];
            Buffer.BlockCopy(buffer, 0, frame, 0, len);
            if (pack)
            {
                int bodySize = len - MessageFrame.HeaderSize;
                byte[] body = new byte[bodySize];
                Buffer.BlockCopy(frame, MessageFrame.HeaderSize, body, 0, bodySize);
                KeyValuePair<byte[], int> packed = m_packer.Pack(body, bodySize);
                Buffer.BlockCopy(packed.Key, 0, frame, MessageFrame.HeaderSize, packed.Value);
            }
            lock (m_sendLock)
            {
                m_sendBuffer.Write(frame, 0, len);
            }
            return true;
        }

        private byte[] Frame(BaseMessage msg)
        {
            if (msg == null || !isConnected)
            {
                return null;
            }
            byte[] body;
            int bodySize;
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(ms))
            {
                msg.Serialize(writer);
                writer.Flush();
                body = ms.GetBuffer();
                bodySize = (int)ms.Length;
            }
            KeyValuePair<byte[], int> packed = m_packer.Pack(body, bodySize);
            Trace("send", msg.GetId());
            return MessageFrame.Pack((ushort)msg.GetId(), packed.Key, packed.Value);
        }

        /// <summary>
        /// Puts everything SendMessage kept on the socket now.
        /// </summary>
        public void Reflush()
        {
            lock (m_sendLock)
            {
                if (m_sendBuffer.Length > 0)
                {
                    m_client.Send(m_sendBuffer.GetBuffer(), 0, (int)m_sendBuffer.Length);
                    m_sendBuffer.SetLength(0);
                }
            }
        }

        /// <summary>
        /// Holds received messages back for the next count updates (int.MaxValue: until
        /// ClearSkipFrame).
        /// </summary>
        public void AddSkipFrame(int count)
        {
            m_skipFrames = (int)Math.Min((long)m_skipFrames + count, int.MaxValue);
        }

        public void ClearSkipFrame()
        {
            m_skipFrames = 0;
        }

        /// <summary>
        /// Names of the messages whose sending and arrival go to the log, separated by commas,
        /// semicolons or spaces.
        /// </summary>
        public void SetTracingMsgs(string names)
        {
            m_tracingMsgs.Clear();
            if (string.IsNullOrEmpty(names))
            {
                return;
            }
            foreach (string name in names.Split(new char[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                MessageType id;
                if (Enum.TryParse(name, out id))
                {
                    m_tracingMsgs.Add(id);
                }
            }
        }

        private void Trace(string what, MessageType id)
        {
            if (logMessageEnable || m_tracingMsgs.Contains(id))
            {
                Common.ULogFile.sharedInstance.LogEx("Networker", "{0} {1}({2})", what, id, (int)id);
            }
        }

        public void Update(float deltaTime)
        {
            SocketClient.Status s;
            while (m_client.TryTakeStatus(out s))
            {
                if (onStateChanged != null)
                {
                    onStateChanged(s);
                }
                Game.Sig.NetCondition.emit_NetConditionChanged(s);
            }

            if (m_skipFrames > 0)
            {
                --m_skipFrames;
                Reflush();
                return;
            }

            // A handler may hold the rest back with AddSkipFrame.
            MessageData data;
            while (m_skipFrames == 0 && m_client.TryReceive(out data))
            {
                try
                {
                    Dispatch(m_packer.Unpack(data));
                }
                catch (Exception e)
                {
                    Common.ULogFile.sharedInstance.LogException(e);
                }
            }
            // Sent after the taking: an answer waits for the next frame, when what was made this
            // frame has started.
            Reflush();
        }

        private void Dispatch(MessageData data)
        {
            MessageType id = (MessageType)data.id;
            Trace("recv", id);
            Func<BinaryReader, BaseMessage> create;
            if (s_creators == null || !s_creators.TryGetValue(id, out create))
            {
                if (!CallLuaHook(data))
                {
                    Common.ULogFile.sharedInstance.LogWarningEx("Networker", "no reader for message id {0}", data.id);
                }
                return;
            }

            BaseMessage msg;
            using (MemoryStream ms = new MemoryStream(data.data, 0, (int)data.dataSize))
            using (BinaryReader reader = new BinaryReader(ms))
            {
                msg = create(reader);
            }

            NetMessageHandler handlers;
            if (m_handlers.TryGetValue(id, out handlers))
            {
                handlers(msg);
            }
            else if (defaultHandler == null || !defaultHandler(msg))
            {
                Trace("unhandled", id);
            }
        }

        /// <summary>
        /// Maps each message id to its class's Create(BinaryReader), or to a new instance filled
        /// by Deserialize where the class has no Create.
        /// </summary>
        private static void BuildCreators()
        {
            if (s_creators != null)
            {
                return;
            }
            var creators = new Dictionary<MessageType, Func<BinaryReader, BaseMessage>>();
            foreach (Type type in typeof(BaseMessage).Assembly.GetTypes())
            {
                if (type.IsAbstract || !typeof(BaseMessage).IsAssignableFrom(type))
                {
                    continue;
                }
                FieldInfo idField = type.GetField("ID", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (idField == null || idField.FieldType != typeof(MessageType))
                {
                    continue;
                }
                MessageType id = (MessageType)idField.GetValue(null);
                if (creators.ContainsKey(id))
                {
                    continue;
                }
                MethodInfo create = type.GetMethod("Create", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly,
                                                   null, new Type[] { typeof(BinaryReader) }, null);
                if (create != null && typeof(BaseMessage).IsAssignableFrom(create.ReturnType))
                {
                    creators.Add(id, (Func<BinaryReader, BaseMessage>)Delegate.CreateDelegate(typeof(Func<BinaryReader, BaseMessage>), create));
                }
                else if (type.GetConstructor(Type.EmptyTypes) != null)
                {
                    Type t = type;
                    creators.Add(id, reader =>
                    {
                        BaseMessage msg = (BaseMessage)Activator.CreateInstance(t);
                        msg.Deserialize(reader);
                        return msg;
                    });
                }
            }
            s_creators = creators;
        }

        public void RegisterLuaHooks()
        {
            UnregisterLuaHooks();
            ILuaState L = UniLuax.LuaTasker.GetLuaMainThread();
            if (L == null)
            {
                return;
            }
            L.GetGlobal(LuaHookName);
            if (L.IsFunction(-1))
            {
                m_luaHookRef = L.L_Ref(LuaDef.LUA_REGISTRYINDEX);
            }
            else
            {
                L.Pop(1);
            }
        }

        public void UnregisterLuaHooks()
        {
            if (m_luaHookRef > 0)
            {
                ILuaState L = UniLuax.LuaTasker.GetLuaMainThread();
                if (L != null)
                {
                    L.L_Unref(LuaDef.LUA_REGISTRYINDEX, m_luaHookRef);
                }
                m_luaHookRef = 0;
            }
        }

        private bool CallLuaHook(MessageData data)
        {
            ILuaState L = m_luaHookRef > 0 ? UniLuax.LuaTasker.GetLuaMainThread() : null;
            if (L == null)
            {
                return false;
            }
            int top = L.GetTop();
            using (MemoryStream ms = new MemoryStream(data.data, 0, (int)data.dataSize))
            using (BinaryReader reader = new BinaryReader(ms))
            {
                try
                {
                    LuaNetProto.BeginRead(reader);
                    LuaNetProto.curMsgId = data.id;
                    L.RawGetI(LuaDef.LUA_REGISTRYINDEX, m_luaHookRef);
                    L.PushInteger(data.id);
                    return L.PCall(1, 1, 0) == ThreadStatus.LUA_OK && L.ToBoolean(-1);
                }
                finally
                {
                    LuaNetProto.EndRead();
                    L.SetTop(top);
                }
            }
        }
    }
}
