/*
 * Keeps a Lua table off the stack by storing it in the registry under an integer reference,
 * holding only a weak reference to the owning ILuaState. Each accessor gets the state again,
 * pushes the table from the registry with RawGetI, works on it, and restores the stack top so
 * callers see no net change. Dispose releases the registry slot; once the state has been
 * collected, the reference is simply forgotten. ToStackTable and PushToStack instead leave the
 * table pushed for the caller.
 */
using System;
using System.Collections.Generic;
using UniLua;

namespace UniLuax
{
    public class LuaTable : IDisposable
    {
        /// <summary>
        /// Weak, so a wrapper alone does not keep a Lua state alive.
        /// </summary>
        WeakReference m_L;
        /// <summary>
        /// LUA_NOREF marks that no table is held.
        /// </summary>
        int m_ref = Constant.LUA_NOREF;
        public LuaTable(ILuaState L)
        {
            if (L != null)
            {
                this.L = L;
                L.NewTable();
                // L_Ref pops the new table and returns its registry key.
                m_ref = L.L_Ref(Constant.LUA_REGISTRYINDEX);
            }
        }
        public LuaTable(ILuaState L, int index)
        {
            if (L != null)
            {
                this.L = L;
                if (L.IsTable(index))
                {
                    // A copy is pushed because L_Ref pops its argument; the original slot stays in
                    // place.
                    L.PushValue(index);
                    m_ref = L.L_Ref(Constant.LUA_REGISTRYINDEX);
                }
            }
        }
        public ILuaState L
        {
            get
            {
                ILuaState L = null;
                // Once the state has been collected, the getter drops the reference, since its
                // registry slot went with the state.
                if (m_L != null && m_L.IsAlive)
                {
                    L = m_L.Target as ILuaState;
                }
                else if (m_ref != Constant.LUA_NOREF)
                {
                    this.m_ref = Constant.LUA_NOREF;
                }
                return L;
            }
            set
            {
                // Assigning a state only retargets the weak reference and keeps the current table
                // reference.
                if (value != null)
                {
                    if (m_L == null)
                    {
                        m_L = new WeakReference(value);
                    }
                    else
                    {
                        m_L.Target = value;
                    }
                }
                else
                {
                    // The state is fetched before m_L is cleared so the slot is released on the
                    // state that owns it.
                    var sL = this.L;
                    if (sL != null)
                    {
                        if (this.m_ref != Constant.LUA_NOREF)
                        {
                            sL.L_Unref(Constant.LUA_REGISTRYINDEX, m_ref);
                        }
                    }
                    m_L = null;
                    this.m_ref = Constant.LUA_NOREF;
                }
            }
        }
        public bool valid { get { return this.L != null && this.m_ref != Constant.LUA_NOREF; } }
        public int rawLen
        {
            get
            {
                int retVal = 0;
                // Yields 0 when the state is gone, no table is held, or the slot no longer holds a
                // table.
                FetchDoAction(GetRawLen, out retVal);
                return retVal;
            }
        }
        static int GetRawLen(ILuaState L, int index)
        {
            return L.RawLen(index);
        }
        /// <summary>
        /// The finalizer runs on the GC thread and leaves the Lua state untouched; an undisposed
        /// registry slot is released with the state.
        /// </summary>
        ~LuaTable()
        {
            m_ref = Constant.LUA_NOREF;
        }
        public LuaTinker.Table ToStackTable()
        {
            var L = this.L;
            if (L != null && m_ref != Constant.LUA_NOREF)
            {
                // On success the table stays on top of the stack and the caller owns popping it.
                L.RawGetI(Constant.LUA_REGISTRYINDEX, m_ref);
                if (L.IsTable(-1))
                {
                    return new LuaTinker.Table(L, -1);
                }
            }
            return null;
        }
        public bool PushToStack()
        {
            var L = this.L;
            if (L != null && m_ref != Constant.LUA_NOREF)
            {
                L.RawGetI(Constant.LUA_REGISTRYINDEX, m_ref);
                if (L.IsTable(-1))
                {
                    return true;
                }
            }
            return false;
        }
        public void Dispose()
        {
            if (this.m_L != null)
            {
                var L = this.L;
                if (L != null && m_ref != Constant.LUA_NOREF)
                {
                    L.L_Unref(Constant.LUA_REGISTRYINDEX, m_ref);
                    m_ref = Constant.LUA_NOREF;
                }
                m_L = null;
            }
        }
        /// <summary>
        /// The action receives the pushed table's absolute index. Returns true whenever a state and
        /// reference exist, even if the slot held no table, in which case retVal stays 0. The
        /// finally block restores the top even if the action throws.
        /// </summary>
        bool FetchDoAction(Func<ILuaState, int, int> action, out int retVal)
        {
            var L = this.L;
            retVal = 0;
            if (L == null || this.m_ref == Constant.LUA_NOREF)
            {
                return false;
            }
            int oldTop = L.GetTop();
            try
            {
                L.RawGetI(Constant.LUA_REGISTRYINDEX, this.m_ref);
                if (L.IsTable(-1))
                {
                    retVal = action(L, L.GetTop());
                }
            }
            finally
            {
                L.SetTop(oldTop);
            }
            return true;
        }
        /// <summary>
        /// Walks the table with Next: a nil key starts the walk, each step pushes a key and value,
        /// and popping only the value leaves the key for the next step.
        /// </summary>
        public List<string> GetSKeys(bool sort = false, Comparison<string> pred = null)
        {
            List<string> names = new List<string>();
            var L = this.L;
            int oldTop = L.GetTop();
            try
            {
                L.RawGetI(Constant.LUA_REGISTRYINDEX, this.m_ref);
                if (L.IsTable(-1))
                {
                    L.PushNil();
                    while (L.Next(-2))
                    {
                        // Only string keys are read with ToString; converting a number key in
                        // place would break the Next walk.
                        if (L.Type(-2) == LuaType.LUA_TSTRING)
                        {
                            string s = L.ToString(-2);
                            names.Add(s);
                        }
                        L.Pop(1);
                    }
                    L.Pop(1);
                }
            }
            finally
            {
                L.SetTop(oldTop);
            }
            // Sorting happens after the stack is restored and uses ordinal-free default ordering
            // unless a comparison is given.
            if (sort)
            {
                if (pred == null)
                {
                    names.Sort();
                }
                else
                {
                    names.Sort(pred);
                }
            }
            return names;
        }
        /// <summary>
        /// Collects every number key as a double, fractional ones included.
        /// </summary>
        public List<double> GetTableNKeys(bool sort = false, Comparison<double> pred = null)
        {
            List<double> names = new List<double>();
            var L = this.L;
            int oldTop = L.GetTop();
            try
            {
                L.RawGetI(Constant.LUA_REGISTRYINDEX, this.m_ref);
                if (L.IsTable(-1))
                {
                    L.PushNil();
                    while (L.Next(-2))
                    {
                        if (L.Type(-2) == LuaType.LUA_TNUMBER)
                        {
                            var s = L.ToNumber(-2);
                            names.Add(s);
                        }
                        L.Pop(1);
                    }
                    L.Pop(1);
                }
            }
            finally
            {
                L.SetTop(oldTop);
            }
            if (sort)
            {
                if (pred == null)
                {
                    names.Sort();
                }
                else
                {
                    names.Sort(pred);
                }
            }
            return names;
        }
        public List<int> GetTableIKeys(bool sort = false, Comparison<int> pred = null)
        {
            List<int> names = new List<int>();
            var L = this.L;
            int oldTop = L.GetTop();
            try
            {
                L.RawGetI(Constant.LUA_REGISTRYINDEX, this.m_ref);
                if (L.IsTable(-1))
                {
                    L.PushNil();
                    while (L.Next(-2))
                    {
                        if (L.Type(-2) == LuaType.LUA_TNUMBER)
                        {
                            var s = L.ToNumber(-2);
                            var f = Math.Floor(s);
                            // Only whole-number keys are kept: 3.0 floors to 3 with no remainder
                            // and is kept, while 2.5 floors to 2, leaves 0.5, and is skipped.
                            if ((s - f) == 0)
                            {
                                int ss = (int)f;
                                names.Add(ss);
                            }
                        }
                        L.Pop(1);
                    }
                    L.Pop(1);
                }
            }
            finally
            {
                L.SetTop(oldTop);
            }
            if (sort)
            {
                if (pred == null)
                {
                    names.Sort();
                }
                else
                {
                    names.Sort(pred);
                }
            }
            return names;
        }
        /// <summary>
        /// The callback sees the key at -2 and the value at -1 and must leave the stack as it found
        /// it, since the loop pops one value and then calls Next on the key below.
        /// </summary>
        public void ForEach(Action<ILuaState> fun)
        {
            var L = this.L;
            int oldTop = L.GetTop();
            try
            {
                L.RawGetI(Constant.LUA_REGISTRYINDEX, this.m_ref);
                if (L.IsTable(-1))
                {
                    L.PushNil();
                    while (L.Next(-2))
                    {
                        fun(L);
                        L.Pop(1);
                    }
                    L.Pop(1);
                }
            }
            finally
            {
                L.SetTop(oldTop);
            }
        }
    }
}
