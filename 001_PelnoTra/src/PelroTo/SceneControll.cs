/*
 * Implements a pooled, queue-based action system. Data lives in pooled DataHolder buffers that
 * DataWriter and DataReader work on, timed actions are described by ActionCmd, and an
 * ActionCmdManager queues them as ActionCmdInstance entries. Each manager Update works on the head
 * of the queue. It moves the entry from New to Running to a finished state, fires one-shot
 * callbacks, notifies an IActionCmdTranslator, and asks that translator to turn the action into
 * the shared CtrCmd. ActionCmdController wraps the manager behind the Controller interface, and
 * PreloadPools warms every pool. SetTranslator and Execute are both needed before Update does
 * anything.
 */
using UnityEngine;
using System.Collections;
using System;
using Common;
using BitMsger = Common.BitMsger;
using Common.Collections.Generic;

namespace PelroTo
{
	/// <summary>
	/// Short-lived writer over a DataHolder's stream, taken from SimplePool by New and returned by
	/// Dispose; each Write appends one value and returns the same writer so calls can be chained.
	/// </summary>
	public class DataWriter : IDisposable
	{
		private DataHolder m_data;
		
		private DataWriter()
		{
			
		}

		/// <summary>
		/// Serialization is delegated to BitMsger's per-type writer, which writes through the
		/// holder's writer at its current stream position.
		/// </summary>
		public DataWriter Write<T>(T value)
		{
            BitMsger.Writer<T>.invoke(m_data.m_writer, value);
			return this;
		}

		public DataWriter Write<T>(ref T value)
		{
			BitMsger.Writer<T>.invoke(m_data.m_writer, value);
			return this;
		}

		/// <summary>
		/// Returns this writer to the pool; the null check makes a second Dispose do nothing. The
		/// holder itself stays with whoever owns it.
		/// </summary>
		public void Dispose()
		{
			if(m_data != null)
			{
				DataWriter d = this;
				Delete(ref d);
				m_data = null;
			}
		}

		internal void _Ctor()
		{
			m_data = null;
		}

		internal void _Dtor()
		{
			m_data = null;
		}
        #region pool
        /// <summary>
        /// Registers the hooks SimplePool uses to create and reset DataWriter instances; Touch
        /// exists so this can be forced to run before the pool is preloaded.
        /// </summary>
        static DataWriter()
        {
            SimplePool<DataWriter>.CtorFunc = (DataWriter d) => { d._Ctor(); };
            SimplePool<DataWriter>.DtorFunc = (DataWriter d) => { d._Dtor(); };
            SimplePool<DataWriter>.CreateInstance = () => { return new DataWriter(); };
        }

        /// <summary>
        /// Rewinds the holder's writer to position 0, so every new writer overwrites earlier
        /// content from the start of the buffer instead of appending.
        /// </summary>
        public static DataWriter New(DataHolder data)
        {
            DataWriter result = SimplePool<DataWriter>.sharedInstance.Allocate();
            result.m_data = data;
            data.m_writer.BaseStream.Position = 0;
            return result;
        }

        public static void Delete(ref DataWriter d)
        {
            if (d != null)
            {
                SimplePool<DataWriter>.sharedInstance.Free(ref d);
            }
        }
        internal static void Touch() { }
        #endregion
    }

    /// <summary>
    /// Owns at most one pooled DataHolder plus an arbitrary user object; the holder is created on
    /// the first CreateWriter and handed back to the pool by Reset.
    /// </summary>
    public class DataPayload
    {
        public const int CtrCmd_BufferSize = 256;
        /// <summary>
        /// Evaluates to 246 (256 - 10).
        /// </summary>
        public const int CtrCmd_MaxStringLen = CtrCmd_BufferSize - 10;
        object m_userData;
        DataHolder m_dataHolder;

        public DataPayload()
        {
        
        }

        /// <summary>
        /// Returns null until something has been written through CreateWriter, since there is no
        /// holder to read from yet; the reader works on the holder's buffer, so no bytes are
        /// copied.
        /// </summary>
        public DataReader CreateReader()
        {
            if (m_dataHolder == null)
            {
                return null;
            }

            DataReader reader = DataReader.New(m_dataHolder);
            return reader;
        }

        /// <summary>
        /// Repeated calls reuse the same holder, and each new writer starts again at position 0.
        /// </summary>
        public DataWriter CreateWriter()
        {
            if (m_dataHolder == null)
            {
                m_dataHolder = DataHolder.New();
            }

            return DataWriter.New(m_dataHolder);
        }

        /// <summary>
        /// Afterwards CreateReader returns null until CreateWriter is called again.
        /// </summary>
        public void Reset()
        {
            m_userData = null;
            if(m_dataHolder != null)
            {
                DataHolder.Delete(ref m_dataHolder);
            }
        }

        public void SetUserData(object userData)
        {
            m_userData = userData;
        }

        public object GetUserData()
        {
            return m_userData;
        }
    }

    /// <summary>
    /// Pooled holder of a fixed 256-byte array that is allocated once per instance and reused every
    /// time the pool hands the instance out again.
    /// </summary>
    public class DataHolder : IDisposable
    {
        public byte[] m_memory;
        /// <summary>
        /// DataWriter和DataReader共享DataHolder里的缓冲区,避免不必要的数据复制
        /// </summary>
        public FastestBinaryWriter m_writer;
        public FastestBinaryReader m_reader;

        private DataHolder()
        {
            m_memory = new byte[256];// CtrCmd_BufferSize
            m_writer = new FastestBinaryWriter(m_memory);
            m_reader = new FastestBinaryReader(m_memory);
        }

        #region pool
        static DataHolder()
        {
            SimplePool<DataHolder>.CreateInstance = () => { return new DataHolder(); };
            SimplePool<DataHolder>.CtorFunc = (DataHolder d) => { d._Ctor(); };
            SimplePool<DataHolder>.DtorFunc = (DataHolder d) => { d._Dtor(); };
            SimplePool<DataHolder>.ReleaseFunc = (DataHolder d) => { d.Dispose(); };
        }

        /// <summary>
        /// Reset hook: rewinds both streams and zeroes the array so a reused holder starts with no
        /// stale bytes.
        /// </summary>
        internal void _Ctor()
        {
            m_writer.BaseStream.Position = 0;
            m_reader.BaseStream.Position = 0;
            BlockPool.MemSet(m_memory, 0);
        }

        internal void _Dtor()
        {
            
        }

        /// <summary>
        /// Registered as the pool's release hook; after it runs, the streams are closed and all
        /// three fields are null, so the holder cannot be used again.
        /// </summary>
        public void Dispose()
        {
            if(m_memory != null)
            {
                this.m_writer.Close();
                this.m_reader.Close();
                m_memory = null;
                m_writer = null;
                m_reader = null;
            }
        }

        internal static void Touch() { }
        #endregion

        // 从对象池中创建
        public static DataHolder New()
        {
            return SimplePool<DataHolder>.sharedInstance.Allocate();
        }
        public static void Delete(ref DataHolder data)
        {
            SimplePool<DataHolder>.sharedInstance.Free(ref data);
        }
    };

    /// <summary>
    /// Command a controller publishes each frame; id 0 means no command. isPooled is true only for
    /// instances built by the pool's CreateInstance hook.
    /// </summary>
    public class CtrCmd:DataPayload
    {
        public const int CtrCmd_UnDefine = 0;
        bool fromPool;
        
        public CtrCmd(bool _fromPool = false)
        {
            this.id = CtrCmd_UnDefine;
            this.action = null;
            fromPool = _fromPool;
        }

        public int id { get; set; }//标示符
        public ActionCmdInstance action { get; set; }
        public bool isPooled { get { return fromPool; } }

        public void Clear()
        {
            this.id = CtrCmd_UnDefine;
            Reset();
        }

        /// <summary>
        /// Hides DataPayload.Reset: clears id and action and also returns the payload's holder to
        /// the pool.
        /// </summary>
        public void Reset()
        {
            id = CtrCmd_UnDefine;
            base.Reset();
            action = null;
        }

        public bool IsValid()
        {
            return id != CtrCmd_UnDefine;
        }

        #region pool
        /// <summary>
        /// The pool's reset hook calls Reset, so a returned command loses its id, action and data.
        /// </summary>
        static CtrCmd()
        {
            SimplePool<CtrCmd>.CreateInstance = () => { CtrCmd obj = new CtrCmd(true); return obj; };
            SimplePool<CtrCmd>.CtorFunc = (CtrCmd d) => { };
            SimplePool<CtrCmd>.DtorFunc = (CtrCmd d) => { d.Reset(); };
        }

        internal static void Touch() { }
        #endregion
    }

    // 控制器更复杂的控制器 独立管理碰撞和伤害, 都能通过动作系统来序列化, 动作将管理器发出的指令 ==》 翻译成自己的动作
    // 逻辑动作系统 ==》 HandleAction(dt) ==》 action系统 view（驱动模型）
    public class Controller
    {
        /// <summary>
        /// Command this controller publishes; subclasses may replace the reference, as
        /// ActionCmdController.Update does.
        /// </summary>
        public CtrCmd m_cmd = new CtrCmd(false);

        public Controller()
        {
        }

        /// <summary>
        /// Resetting the command on every update means a command is only visible in the frame that
        /// set it.
        /// </summary>
        public virtual bool Update(float deltaTime)
        {
            Clear();
            return true;
        }

        public virtual void Clear()
        {
            m_cmd.Reset();
        }
        public virtual void Initialize()// UnityEngine.MonoBehaviour
        {

        }
        public virtual void Uninitialize() // UnityEngine.MonoBehaviour
        {

        }

        public CtrCmd GetCmd()
        {
            return m_cmd;
        }
        public int GetCmdType()
        {
            return m_cmd.id;
        }
    }

    /// <summary>
    /// One timed action plus its callbacks. The timing fields are compared with an
    /// ActionCmdInstance's counters: the action starts once localTime reaches m_startTime, finishes
    /// once countTime reaches m_period, and times out once countTime reaches m_overTime.
    /// </summary>
    public class ActionCmd : DataPayload
    {
        public const int SCtrCmd_UnDefine = 0;
        public int m_id;
        public float m_startTime;
        public float m_period;
        public float m_overTime;
        public Action<ActionCmdInstance> onActive;
        public Action<ActionCmdInstance> onStart;
        public Action<ActionCmdInstance> onFinish;
        public Action<ActionCmdInstance> onKill;
        public Action<ActionCmdInstance> onTimeOver;
        public Action<ActionCmd> onDestory;

        private ActionCmd()
        {
            m_id = SCtrCmd_UnDefine;
            m_startTime = 0;
            m_period = 0;
            // float.MaxValue means no timeout; with m_period left at 0, a started action finishes
            // on its first tick because countTime 0 >= 0.
            m_overTime = float.MaxValue;
        }

        public bool IsValid()
        {
            return m_id != SCtrCmd_UnDefine;
        }

        /// <summary>
        /// Setting m_overTime to 0 makes a started action time out on its first tick, since the
        /// timeout test runs before the period test.
        /// </summary>
        public void ClearTime()
        {
            m_startTime = 0;
            m_period = 0;
            m_overTime = 0;
        }

        #region pool
        static ActionCmd()
        {
            SimplePool<ActionCmd>.CtorFunc = (ActionCmd cmd) => { cmd._Ctor(); };
            SimplePool<ActionCmd>.DtorFunc = (ActionCmd cmd) => { cmd._Dtor(); };
            SimplePool<ActionCmd>.CreateInstance = () => { return new ActionCmd(); };
        }

        /// <summary>
        /// Restores the constructor's defaults and drops every callback, so a reused command
        /// carries nothing from its previous use.
        /// </summary>
        internal void _Ctor()
        {
            onActive = null;
            onStart = null;
            onFinish = null;
            onKill = null;
            onTimeOver = null;
            onDestory = null;
            m_id = SCtrCmd_UnDefine;
            m_startTime = 0;
            m_period = 0;
            m_overTime = float.MaxValue;
        }

        /// <summary>
        /// Drops callbacks and, through DataPayload.Reset, returns the payload's holder to the
        /// pool.
        /// </summary>
        internal void _Dtor()
        {
            onActive = null;
            onStart = null;
            onFinish = null;
            onKill = null;
            onTimeOver = null;
            onDestory = null;
            Reset();
        }

        public static ActionCmd New()
        {
            return SimplePool<ActionCmd>.sharedInstance.Allocate();
        }

        /// <summary>
        /// onDestory runs once, before the command goes back to the pool, while its fields are
        /// still intact.
        /// </summary>
        public static void Delete(ref ActionCmd cmd)
        {
            if (cmd != null)
            {
                if (cmd.onDestory != null)
                {
                    cmd.onDestory(cmd);
                    cmd.onDestory = null;
                }
                SimplePool<ActionCmd>.sharedInstance.Free(ref cmd);
            }
        }

        internal static void Touch() { }
        #endregion
    }

    /// <summary>
    /// Runtime state of one queued ActionCmd: time counters, lifecycle state and a register table
    /// (env) created on demand.
    /// </summary>
    public class ActionCmdInstance
    {
        public ActionCmdInstance()
        {
            
        }

        #region pool
        static ActionCmdInstance()
        {
            SimplePool<ActionCmdInstance>.CtorFunc = (ActionCmdInstance inst) => { inst._Ctor(); };
            SimplePool<ActionCmdInstance>.DtorFunc = (ActionCmdInstance inst) => { inst._Dtor(); };
            SimplePool<ActionCmdInstance>.CreateInstance = () => { ActionCmdInstance obj = new ActionCmdInstance(); return obj; };
        }

        public static ActionCmdInstance New()
        {
            return SimplePool<ActionCmdInstance>.sharedInstance.Allocate();
        }

        /// <summary>
        /// The instance keeps a reference to cmd; the manager deletes both together when it removes
        /// the entry.
        /// </summary>
        public static ActionCmdInstance New(ActionCmd cmd)
        {
            ActionCmdInstance result = SimplePool<ActionCmdInstance>.sharedInstance.Allocate();
            result.m_cmd = cmd;
            return result;
        }

        public static void Delete(ref ActionCmdInstance inst)
        {
            SimplePool<ActionCmdInstance>.sharedInstance.Free(ref inst);
        }

        internal static void Touch() { }

        internal void _Ctor()
        {
            m_cmd = null;
            m_countTime = 0;
            m_localTime = 0;
            m_state = ActionCmdState.New;
            m_env = null;
        }

        internal void _Dtor()
        {
            m_cmd = null;
            m_countTime = 0;
            m_localTime = 0;
            m_state = ActionCmdState.Finished;
            m_env = null;
        }
        #endregion
        public const int MAX_REGISTER_NUM = 4;
        public ActionCmd m_cmd;
        /// <summary>
        /// m_countTime advances only while the action is active (started and unfinished);
        /// m_localTime advances on every Update in which the instance is at the head, including
        /// before m_startTime.
        /// </summary>
        public float m_countTime;
        public float m_localTime;
        public ActionCmdState m_state = ActionCmdState.New;
        
        //=================================================
        DataTableEx m_env;

        /// <summary>
        /// Because the table is created on first access, even a read through TryGetRegs or GetRegs
        /// allocates it.
        /// </summary>
        public DataTableEx env
        {
            get
            {
                if (m_env == null)
                {
                    m_env = new DataTableEx();
                }
                return m_env;
            }
        }

        public ActionCmdState state
        {
            get { return m_state; }
        }
        /// <summary>
        /// Calls onFinish directly rather than through ActionCmdManager.SetActionState, so the
        /// translator receives no ActionCmd_StateChange for this transition; m_cmd must be set.
        /// </summary>
        public void Finish()
        {
            if (m_state != ActionCmdState.Finished)
            {
                if(m_cmd.onFinish != null)
                {
                    m_cmd.onFinish(this);
                    m_cmd.onFinish = null;
                }
                m_state = ActionCmdState.Finished;
            }
        }

        /// <summary>
        /// Marks a running action so that, if the translator reports it done in the same Update,
        /// the manager moves straight on to the next action in that frame.
        /// </summary>
        public bool Continue()
        {
           if(m_state == ActionCmdState.Running)
           {
                m_state = ActionCmdState.Continue;
                return true;
           }
           return false;
        }

        public void ResetTimer()
        {
            m_countTime = 0;
            m_localTime = 0;
        }
        /// <summary>
        /// 重置动作寄存器
        /// </summary>
        public void ClearRegs()
        {
            if (m_env != null)
            {
                m_env.Clear();
            }
        }

        public bool hasEnv
        {
            get {
                return m_env != null;
            }
        }

        public bool SetRegs<T>(int index, T value)
        {
            env.Set<T>(index, value);
            return true;
        }

        /// <summary>
        /// Returns false and defaultValue when index is unset; unlike GetRegs, it does not store
        /// the default.
        /// </summary>
        public bool TryGetRegs<T>(int index, out T value, T defaultValue = default(T))
        {
            DataTableEx.Value val;
            var dtab = env;
            val = dtab.GetValue(index);
            if (val != null)
            {
                value = dtab.Get<T>(index);
                return true;
            }

            value = defaultValue;
            return false;
        }

        /// <summary>
        /// 获取动作寄存器的值,如果没有则用defaultValue初始化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="index"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public T GetRegs<T>(int index, T defaultValue = default(T))
        {
            DataTableEx.Value val;
            T result = defaultValue;
            var dtab = env;
            val = dtab.GetValue(index);
            if (val == null)
            {
                dtab.Set<T>(index, defaultValue);
                result = defaultValue;
            }
            else
            {
                result = dtab.Get<T>(index);
            }

            return result;
        }
    }

    /// <summary>
    /// Queue of ActionCmdInstance entries executed one at a time from the head. m_cmd is the
    /// command given to the translator and returned by GetCmd. m_running is raised by Execute and
    /// lowered by Stop or when Update drains the queue. m_locked is held during Update so that
    /// Clear cannot tear down the queue from inside a callback.
    /// </summary>
    public class ActionCmdManager
    {
        IActionCmdTranslator m_cmdTranslator = null;
        CtrCmd m_cmd = new CtrCmd(false);
        Queue<ActionCmdInstance> m_cmdList = new Queue<ActionCmdInstance>();
        bool m_running = false;
        bool m_locked = false;

        public ActionCmdManager()
        {

        }

        public void PushBack(ActionCmd sg)
        {
            m_cmdList.Enqueue(ActionCmdInstance.New(sg));
        }

        /// <summary>
        /// Searches front to back and returns the first match; FindLast does the same from the
        /// back.
        /// </summary>
        public ActionCmdInstance Find(Func<ActionCmdInstance, bool> func)
        {
            var it = m_cmdList.Begin();
            while (it)
            {
                if (func(it.Value))
                {
                    return it.Value;
                }
                it.Next();
            }
            return null;
        }

        public ActionCmdInstance FindLast(Func<ActionCmdInstance, bool> func)
        {
            var it = m_cmdList.RBegin();
            while (it)
            {
                if (func(it.Value))
                {
                    return it.Value;
                }
                it.Next();
            }
            return null;
        }

        /// <summary>
        /// A null func removes the head unconditionally. A running head is first moved to Killed,
        /// which fires onKill and the translator notification; its command and instance then go
        /// back to the pools.
        /// </summary>
        public bool PopCurrent(Func<ActionCmdInstance, bool> func)
        {
            if (m_cmdList.Count > 0)
            {
                var instance = m_cmdList.Peek();
                if (func == null || func(instance))
                {
                    var inst = instance;
                    if (inst.m_state == ActionCmdState.Running)
                    {
                        SetActionState(inst, ActionCmdState.Killed);
                    }
                    ActionCmd.Delete(ref inst.m_cmd);
                    ActionCmdInstance.Delete(ref inst);
                    m_cmdList.Dequeue();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same removal as PopCurrent(null), without the return value.
        /// </summary>
        public void PopFront()
        {
            if (m_cmdList.Count > 0)
            {
                var inst = m_cmdList.Peek();
                if (inst.m_state == ActionCmdState.Running)
                {
                    SetActionState(inst, ActionCmdState.Killed);
                }
                ActionCmd.Delete(ref inst.m_cmd);
                ActionCmdInstance.Delete(ref inst);
                m_cmdList.Dequeue();
            }
        }

        /// <summary>
        /// Looks at the second entry, the one that runs after the current head; with fewer than two
        /// entries the answer is false.
        /// </summary>
        public bool NextIs(ActionCmdId id)
        {
            if (m_cmdList.Count > 1)
            {
                var it = m_cmdList.Begin();
                return it.Next().Value.m_cmd.m_id == (int)id;
            }
            return false;
        }

        public bool NextIs(Func< ActionCmdId, bool> func)
        {
            if (func != null)
            {
                if (m_cmdList.Count > 1)
                {
                    var it = m_cmdList.Begin();
                    return func((ActionCmdId)it.Next().Value.m_cmd.m_id);
                }
            }
            return false;
        }

        public ActionCmdInstance GetCurrent()
        {
            return m_cmdList.Count > 0 ? m_cmdList.First : null;
        }

        public ActionCmdInstance GetLast()
        {
            return m_cmdList.Count > 0 ? m_cmdList.Last : null;
        }

        public Queue<ActionCmdInstance>.Iterator GetFirstNode()
        {
            return m_cmdList.Begin();
        }

        public Queue<ActionCmdInstance>.Reversed_Iterator GetLastNode()
        {
            return m_cmdList.RBegin();
        }

        /// <summary>
        /// True when the head is also the tail, i.e. exactly one entry is queued.
        /// </summary>
        public bool IsExecutingTheLastAction()
        {
            var act = GetCurrent();
            return (act != null && act == m_cmdList.Last);
        }

        public int Count
        {
            get { return m_cmdList.Count; }
        }


        /// <summary>
        /// Refused while Update holds the lock. Otherwise the head is killed and removed, and
        /// remaining running entries get onFinish. Every other entry's command and instance are
        /// then returned to the pools before the queue is emptied and running is cleared.
        /// </summary>
        public bool Clear()
        {
            if (m_locked)
            {
                return false;
            }
            PopCurrent(null);
            FinishAllState();
            ForEach(delegate(ActionCmdInstance inst)
            {
                ActionCmd.Delete(ref inst.m_cmd);
                ActionCmdInstance.Delete(ref inst);
                return true;
            });
            m_cmdList.Clear(); 
            m_running = false;
            return true;
        }

        /// <summary>
        /// 将当前队列中正在执行的动作state标志为:已完成
        /// </summary>
        public void FinishAllState()
        {
          if(m_cmdList != null)
          {
            var it = m_cmdList.Begin();
            while (it)
            {
                if (it.Value != null && it.Value.m_state == ActionCmdState.Running)
                {
                    it.Value.Finish();
                }
                it.Next();
            }
          }
        } 

        /// <summary>
        /// 丢弃掉知足条件func的ActionCmdInstance
        /// </summary>
        /// <param name="func"></param>
        /// <returns>丢弃的个数</returns>
        public int Discard(Func<ActionCmdInstance, bool> func)
        {
            // Rebuilds the queue from the entries func rejects, keeping their order. For example,
            // [A, B, C] with only B matching returns 1 and leaves [A, C]; if every entry matches,
            // the queue is emptied. Matched entries are only dropped from the queue: no callback
            // runs and nothing returns to the pools.
            int discardNum = 0;
            if(m_cmdList.Count > 0)
            {
                var it = m_cmdList.Begin();
                Queue<ActionCmdInstance> lstSave = null;
                while (it)
                {
                    if (func(it.Value))
                    {
                        ++discardNum;
                        // 不能break 因为删除条件是按匹配删除, break后children node会丢失
                    }
                    else
                    {
                        if (lstSave == null)
                        {
                            lstSave = new Queue<ActionCmdInstance>();
                        }
                        lstSave.Enqueue(it.Value);                
                    }
                    it.Next();
                }

                if(lstSave == null)
                {
                    m_cmdList.Clear();
                }
                else
                {
                    m_cmdList = lstSave;
                }
            }
            return discardNum;
        }

        /// <summary>
        /// 用func队列( list )中所有的动作进行处理
        /// </summary>
        /// <param name="func"></param>
        /// <returns></returns>
        public int ForEach(Func<ActionCmdInstance, bool> func)
        {
            // Stops at the first entry for which func returns false and then returns 1; if func
            // accepts every entry, the result is 0 rather than the number visited.
            int traverseNum = 0;
            if (m_cmdList.Count > 0)
            {
                var it = m_cmdList.Begin();
                while (it)
                {
                    if (!func(it.Value))
                    {
                        ++traverseNum;
                        break;
                    }
                    it.Next();
                }
                
            }
            return traverseNum;
        }

        /// <summary>
        /// Only a real change fires anything: the matching callback runs once and is cleared, then
        /// the translator is told. SetTranslator must have been called first, because every change
        /// is reported to it.
        /// </summary>
        void SetActionState(ActionCmdInstance inst, ActionCmdState state)
        {
            if (inst.m_state != state)
            {
                inst.m_state = state;
                var cmd = inst.m_cmd;
                switch (state)
                {
                    case ActionCmdState.Running:
                        if (cmd.onActive != null)
                        {
                            cmd.onActive(inst);
                            cmd.onActive = null;
                        }
                        break;
                    case ActionCmdState.Finished:
                        if (cmd.onFinish != null)
                        {
                            cmd.onFinish(inst);
                            cmd.onFinish = null;
                        }
                        break;
                    case ActionCmdState.TimeOver:
                         if (cmd.onTimeOver != null)
                      {
                            cmd.onTimeOver(inst);
                            cmd.onTimeOver = null;
                      }
                      break;
                    case ActionCmdState.Killed:
                         if (cmd.onKill != null)
                        {
                            cmd.onKill(inst);
                            cmd.onKill = null;
                        }
                       break;
                }
                m_cmdTranslator.ActionCmd_StateChange(inst.m_cmd, state);                
            }
        }

        /// <summary>
        /// Removes finished entries from the front and stops at the first one whose state is still
        /// below Finished.
        /// </summary>
        public void TrimHead()
        {
            while(Count > 0)
            {
                var inst = GetCurrent();
                if(inst.m_state < ActionCmdState.Finished)
                {
                    break;
                }
                PopFront();
            }
        }

		/// <summary>
		/// 更新动作状态机,如果返回true, 表示有新的状态
		/// </summary>
		/// <param name="deltaTime"></param>
		/// <returns></returns>
		public bool Update(float deltaTime)
		{
			// The shared command is cleared at the start of every call, so it only carries what
			// this frame produced.
			m_cmd.Clear();
			bool waitFrameEnd = false;
			// Nothing happens unless entries are queued, a translator is set and Execute has
			// raised m_running.
			while (Count > 0 && m_cmdTranslator != null && m_running)
			{
				// 先标志运行动作
				waitFrameEnd = true;
				m_locked = true; // onFinish()函数中,不允许调用clean函数
				try
				{
					var inst = GetCurrent();
					var cmd = inst.m_cmd;

					bool processNextAction = false;
					if (cmd.m_id != ActionCmd.SCtrCmd_UnDefine) // 有动作
					{
						m_cmd.action = inst;
						// An entry that was already done before this pass lets the loop move on to
						// the next entry in the same call.
						processNextAction = inst.m_state >= ActionCmdState.Finished;
						// Example with m_startTime 0, m_period 0.5 and deltaTime 0.2: countTime is
						// checked at 0, 0.2 and 0.4, then at 0.6 on the fourth Update, which
						// finishes the action.
						if (inst.m_localTime >= cmd.m_startTime && inst.m_state < ActionCmdState.Finished)
						{
							if (inst.m_state == ActionCmdState.New)
							{
								// 动作第一次执行
								SetActionState(inst, ActionCmdState.Running);
							}

							// 执行动作
							if (m_cmdTranslator.ActionCmd_Translate(cmd, m_cmd))
							{
								// The translator reported the action done; a Continue state set
								// during translation lets the next action run in the same call.
								processNextAction = processNextAction || (inst.m_state == ActionCmdState.Continue);
								SetActionState(inst, ActionCmdState.Finished);
							}
							
							// Timeout is tested before the period, so when both limits are reached
							// the state becomes TimeOver.
							if (inst.m_countTime >= cmd.m_overTime)
							{
								SetActionState(inst, ActionCmdState.TimeOver);
							}
							else if (inst.m_countTime >= cmd.m_period)
							{
								SetActionState(inst, ActionCmdState.Finished);
							}

							// 计数器++
							inst.m_countTime += deltaTime;
						}
					}
					else
					{
						// 空动作不用执行, 直接标志成结束
						SetActionState(inst, ActionCmdState.Finished);
					}

					// 累加
					inst.m_localTime += deltaTime;

					if (inst.m_state >= ActionCmdState.Finished)
					{
						PopFront();
						// After an entry is removed, setting id to 1 makes the command valid
						// (non-zero) for this frame, and the reference to the removed instance is
						// dropped.
						m_cmd.id = 1;
						m_cmd.action = null;
					}

					// 需要马上执行下一个动作
					if (processNextAction)
					{
						processNextAction = false; // next action
						// continue returns to the loop test after finally has released the lock;
						// if the queue is now empty, the loop exits and the method returns false.
						continue;
					}
				}
				finally
				{
					m_locked = false;
				}

				// Without a reason to continue, at most one pass over the head is made per call.
				return true;
			}

			// 未执行
			m_running = (waitFrameEnd && Count > 0);
			return m_running;
		}

        /// <summary>
        /// Works on the head entry only; its env is created on first access.
        /// </summary>
        public DataTableEx GetCurEnv()
        {
            var inst = GetCurrent();
            if (inst == null)
            {
                return null;
            }
            return inst.env;
        }

       /// <summary>
        /// 设置动作寄存器
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="index"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool SetRegs<T>(int index, T value)
        {
            var env = GetCurEnv();
            if (env != null)
            {
                env.Set<T>(index, value);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 获取动作寄存器的值,如果没有则用defaultValue初始化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="index"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public T GetRegs<T>(int index, T defaultValue = default(T))
        {
            // With an empty queue, the default is returned and nothing is stored.
            T result = defaultValue;
            var env = GetCurEnv();
            if (env != null)
            {
                var val = env.GetValue(index);
                if (val == null)
                {
                    env.Set<T>(index, defaultValue);
                    result = defaultValue;
                }
                else
                {
                    result = env.Get<T>(index);
                }
            }
            return result;
        }

        /// <summary>
        /// 执行
        /// </summary>
        public void Execute()
        {
            m_running = true;
        }

        /// <summary>
        /// 是否正在进行命令
        /// </summary>
        /// <returns></returns>
        public bool IsRunning()
        {
            return m_running;
        }

        /// <summary>
        /// 停止执行命令
        /// </summary>
        public void Stop()
        {
            m_running = false;
        }

        /// <summary>
        /// 是否为空
        /// </summary>
        /// <returns></returns>
        public bool Empty()
        {
            return Count == 0;
        }

        /// <summary>
        /// 设置翻译者
        /// </summary>
        /// <param name="translator"></param>
        public void SetTranslator(IActionCmdTranslator translator)
        {
            m_cmdTranslator = translator;
        }

        /// <summary>
        /// 获取指令集
        /// </summary>
        /// <returns></returns>
        public CtrCmd GetCmd()
        {
            return m_cmd;
        }

        /// <summary>
        /// 获取指令的个数
        /// </summary>        
        public int GetCmdNum()
        {
            return Count;
        }
    }

    /// <summary>
    /// 动作执行控制器
    /// </summary>
    public class ActionCmdController:Controller
    {
        /// <summary>
        /// Manager that does the queuing; also exposed through imp.
        /// </summary>
        protected ActionCmdManager m_imp = new ActionCmdManager();

        public ActionCmdController()
            : base()
        {
			
        }
        
        /// <summary>
        /// 添加主动动作player
        /// </summary>
        /// <param name="act"></param>
        public virtual bool QueueAction(ActionCmd act)
        {
            // Appending also raises the running flag, so the new action can start on the next
            // Update.
            m_imp.PushBack(act);
            m_imp.Execute();
            return true;
        }

        /// <summary>
        /// 添加被动动作npc
        /// </summary>
        /// <param name="act"></param>
        public virtual bool QueuePassiveAction(ActionCmd act)
        {
            // Accepts and drops the action: nothing is queued.
            return true;
        }

        /// <summary>
        /// 直接放入执行终端
        /// </summary>
        /// <param name="act"></param>
        public bool PostAction(ActionCmd act, bool execute = true)
        {
            // Replaces the queue's contents with act. If this runs while the manager's Update
            // holds the lock, Clear refuses and act is appended behind the existing entries.
            if (m_imp != null)
            {
                m_imp.Clear();
                m_imp.PushBack(act);
                if (execute)
                {
                    m_imp.Execute();
                }
                return true;
            }
            return false;
            
        }

        /// <summary>
        /// 清空动作队列
        /// </summary>
        public void Clear()
        {
            // Hides Controller.Clear rather than overriding it, so base.Update still calls
            // Controller.Clear and only resets the command.
            base.Clear();
            m_imp.Clear();
        }

        /// <summary>
        /// 停止当前动作
        /// </summary>
        public virtual bool StopAction()
        {
            // The running flag is read before Clear, and the queue is emptied even if
            // nothing was running.
            bool wasRunning = m_imp.IsRunning();
            Clear();
            if (wasRunning)
            {
                m_imp.Stop();
                return true;
            }
            return false;
        }

        public virtual bool IsActionExecuting()
        {
            // m_running is not lowered by removals made outside Update, so the count is checked as
            // well.
            return m_imp.IsRunning() && m_imp.GetCmdNum() > 0;
        }

        public virtual int GetActionNum()
        {
            return m_imp.GetCmdNum();
        }

        /// <summary>
        /// 执行所有的动作指定回调function
        /// </summary>
        /// <param name="func"></param>
        /// <returns></returns>
        public int ForEach(Func<ActionCmdInstance, bool> func)
        {
            return m_imp.ForEach(func);
        }

        /// <summary>
        /// 丢弃符合func的动作
        /// </summary>
        /// <param name="func"></param>
        /// <returns></returns>
        public int Discard(Func<ActionCmdInstance, bool> func)
        {
            return m_imp.Discard(func);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="deltaTime"></param>
        /// <returns></returns>
        public override bool Update(float deltaTime)
        {
            // base.Update resets m_cmd before the manager runs.
            base.Update(deltaTime);
            if (m_imp.Update(deltaTime))
            {
                // From the first true return onward, m_cmd refers to the manager's own command
                // object, so later resets act on that shared object.
                m_cmd = m_imp.GetCmd();
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置指令翻译器
        /// </summary>
        /// <param name="translator"></param>
        public void SetActionCmdTranslator(IActionCmdTranslator translator)
        {
            m_imp.SetTranslator(translator);
        }

        /// <summary>
        /// 预热对象池
        /// 如果游戏进入非常流畅中，需要切换场景，还好不卡，原因是有对象池缓存着，由于对象池大小设置的合理，不用再Alloc内存，对象池就是一个独立的内存管理器，new delete内部维护，效率很高。
        /// </summary>
        public static void PreloadPools()
        {
            // Each Touch forces that type's static constructor to run, which registers the pool
            // hooks before Preload creates 32 instances per pool.
            DataReader.Touch();
            DataWriter.Touch();
            DataHolder.Touch();
            ActionCmd.Touch();
            ActionCmdInstance.Touch();
            CtrCmd.Touch();
            SimplePool<DataReader>.sharedInstance.Preload(32);
            SimplePool<DataWriter>.sharedInstance.Preload(32);
            SimplePool<DataHolder>.sharedInstance.Preload(32);
            SimplePool<ActionCmd>.sharedInstance.Preload(32);
            SimplePool<ActionCmdInstance>.sharedInstance.Preload(32);
            SimplePool<CtrCmd>.sharedInstance.Preload(32);
        }

        #region util functions
        /// <summary>
        /// Direct access to the manager for calls this wrapper does not forward.
        /// </summary>
        public ActionCmdManager imp
        {
            get { return m_imp; }
        }
        #endregion
    } // ActionCmdController
}
