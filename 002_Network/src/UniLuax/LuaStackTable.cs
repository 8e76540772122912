/*
 * Wraps a Lua table that sits on an ILuaState's stack, remembering both its absolute slot and the
 * table object itself. Other code may push or remove values, so Validate finds the table again by
 * identity before each use, scanning the stack if it has moved. The constructors push or adopt a
 * table, the sub-table methods push a field's table as a new wrapper, and Dispose removes the
 * table's slot.
 */
using System;
using System.Collections.Generic;
using UniLua;

namespace UniLuax
{
    public class LuaStackTable: IDisposable
    {
        ILuaState m_L;
        object m_pointer;
        /// <summary>
        /// Zero marks a dead wrapper; a non-table index in the constructor leaves this at -1 with
        /// no pointer, which Validate also rejects.
        /// </summary>
        int m_index = -1;
        public LuaStackTable(ILuaState L)
        {
            m_L = L;
            L.NewTable();
            m_index = L.GetTop();
            m_pointer = m_L.ToObject(m_index);
        }
        public LuaStackTable(ILuaState L, int index)
        {
            m_L = L;
            if (L.IsTable(index))
            {
                // Negative indexes become absolute so the slot stays right after later pushes;
                // with top 5, -1 becomes 5 - 1 + 1 = 5.
                if (index < 0)
                {
                    index = L.GetTop() + index + 1;
                }
                m_index = index;
                m_pointer = m_L.ToObject(m_index);
            }
        }
        /// <summary>
        /// if table does not exists in Global variables , then a new table will be created.
        /// </summary>
        /// <param name="L"></param>
        /// <param name="name"></param>
        public LuaStackTable(ILuaState L, string name)
        {
            m_L = L;
            L.GetGlobal(name);
            if (!L.IsTable(-1))
            {
                L.Pop(1);
                L.NewTable();
                // SetGlobal consumes the copy, leaving the new table on top for the wrapper.
                L.PushValue(-1);
                L.SetGlobal(name);
            }
            m_index = L.GetTop();
            m_pointer = m_L.ToObject(m_index);
        }
        public int index
        {
            get
            {
                // Reads as 0 when the table can no longer be found on the stack.
                int i = 0;
                if (Validate())
                {
                    i = m_index;
                }
                return i;
            }
        }
        public bool Validate()
        {
            if (m_index != 0 && m_pointer != null && m_L != null)
            {
                if (m_pointer == m_L.ToObject(m_index))
                {
                    return true;
                }
                int top = m_L.GetTop();
                // Scans from the bottom, so if the same table is on the stack twice the lower slot
                // is taken.
                for (int i = 1; i <= top; i++)
                {
                    if (m_pointer == m_L.ToObject(i))
                    {
                        m_index = i;
                        return true;
                    }
                }
                // After a failed search the wrapper stays dead for good.
                m_index = 0;
                m_pointer = null;
            }
            return false;
        }
        public LuaStackTable GetSubTable(string name)
        {
            if (Validate())
            {
                // The field's value is pushed and, if it is a table, adopted in place as the new
                // wrapper's slot.
                m_L.GetField(m_index, name);
                if (m_L.IsTable(-1))
                {
                    return new LuaStackTable(m_L, m_L.GetTop());
                }
            }
            return null;
        }
        public LuaStackTable PushSubTable(string name)
        {
            if (Validate())
            {
                m_L.GetField(m_index, name);
                // A missing or non-table field is replaced by a fresh table, stored in the field
                // and left on top.
                if (!m_L.IsTable(-1))
                {
                    m_L.Pop(1);
                    m_L.NewTable();
                    m_L.PushValue(-1);
                    m_L.SetField(this.m_index, name);
                }
                return new LuaStackTable(m_L, m_L.GetTop());
            }
            return null;
        }
        public void Dispose()
        {
            if (m_L != null)
            {
                if (Validate())
                {
                    // Removing shifts higher slots down, which is why other wrappers must find
                    // their tables again through Validate.
                    m_L.Remove(m_index);
                }
                m_index = 0;
                m_pointer = null;
                m_L = null;
            }
        }
    }
}
