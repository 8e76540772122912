using System;
using System.Collections.Generic;
using System.Reflection;

namespace Database
{
    /// <summary>
    /// Remembers which table class loaded which dataset in its static constructor, so the caches of
    /// all of them can be swept, cleared, and the datasets loaded again after the Lua state is
    /// rebuilt. Each action calls the table class's own static method of that name.
    /// </summary>
    public static class DBLoadedItems
    {
        static List<KeyValuePair<string, Type>> m_items = new List<KeyValuePair<string, Type>>();

        public static void MarkAutoLoaded(string name, Type type)
        {
            lock (m_items)
            {
                for (int i = 0; i < m_items.Count; ++i)
                {
                    if (m_items[i].Key == name && m_items[i].Value == type)
                    {
                        return;
                    }
                }
                m_items.Add(new KeyValuePair<string, Type>(name, type));
            }
        }

        static KeyValuePair<string, Type>[] Items()
        {
            lock (m_items)
            {
                return m_items.ToArray();
            }
        }

        static object CallStatic(Type type, string method, params object[] args)
        {
            Type[] argTypes = new Type[args.Length];
            for (int i = 0; i < args.Length; ++i)
            {
                argTypes[i] = args[i].GetType();
            }
            MethodInfo mi = type.GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, argTypes, null);
            if (mi == null)
            {
                return null;
            }
            try
            {
                return mi.Invoke(null, args);
            }
            catch (TargetInvocationException e)
            {
                Common.ULogFile.sharedInstance.LogException(e.InnerException ?? e);
            }
            return null;
        }

        /// <summary>
        /// Sweeps every table's cache; returns how many rows were let go.
        /// </summary>
        public static int Sweep(bool force)
        {
            int count = 0;
            var items = Items();
            for (int i = 0; i < items.Length; ++i)
            {
                object r = CallStatic(items[i].Value, "Sweep", force);
                if (r is int)
                {
                    count += (int)r;
                }
            }
            return count;
        }

        public static void ClearCache()
        {
            var items = Items();
            for (int i = 0; i < items.Length; ++i)
            {
                CallStatic(items[i].Value, "ClearCache");
            }
        }

        /// <summary>
        /// Clears the extra caches (rows grouped by another key) of the tables that keep one.
        /// </summary>
        public static void ClearCacheEx()
        {
            var items = Items();
            for (int i = 0; i < items.Length; ++i)
            {
                CallStatic(items[i].Value, "ClearCacheEx");
            }
        }

        /// <summary>
        /// Loads again every dataset that was loaded before, into the current Lua state.
        /// </summary>
        public static void EnsureLoaded()
        {
            var items = Items();
            for (int i = 0; i < items.Length; ++i)
            {
                UniLuax.LuaDatabase.sharedInstance.Load(items[i].Key);
            }
        }
    }
}
