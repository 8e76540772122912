using System;
using System.Collections.Generic;
using System.Text;
using Common;
using UniLua;
using UniLuax;

namespace Database
{
    /// <summary>
    /// Helpers the table classes share to read a row: text columns, array columns, and the
    /// localized texts of the 'strings' dataset.
    /// </summary>
    public static class Dataset
    {
        /// <summary>
        /// Text read from a data file may hold the file's UTF-8 bytes one per char. Such a string
        /// is decoded; a string that is already text (a char above 255, or bytes that are not
        /// UTF-8) is returned as it is.
        /// </summary>
        public static string DecodeFromUtf8(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            bool wide = false;
            for (int i = 0; i < text.Length; ++i)
            {
                if (text[i] > 0xFF)
                {
                    return text;
                }
                if (text[i] > 0x7F)
                {
                    wide = true;
                }
            }
            if (!wide)
            {
                return text;
            }
            byte[] bytes = new byte[text.Length];
            for (int i = 0; i < text.Length; ++i)
            {
                bytes[i] = (byte)text[i];
            }
            try
            {
                return new UTF8Encoding(false, true).GetString(bytes);
            }
            catch (ArgumentException)
            {
                return text;
            }
        }

        public static string DecodeFromUtf8Bytes(byte[] bytes)
        {
            if (bytes == null)
            {
                return string.Empty;
            }
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// The text of id in the 'strings' dataset, or an empty string.
        /// </summary>
        public static string LocalizeString(int id)
        {
            strings s = strings.Get(id.ToString());
            return s != null ? s.text : string.Empty;
        }

        /// <summary>
        /// The text keyed by key in the 'strings' dataset; the key itself when it has none.
        /// </summary>
        public static string LocalizeChs(ref string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return key;
            }
            strings s = strings.Get(key);
            return s != null ? s.text : key;
        }

        /// <summary>
        /// The key under which the 'strings' dataset holds text; the text itself when no key does.
        /// </summary>
        public static string UnLocalize(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            List<string> keys = strings.GetKeys();
            for (int i = 0; i < keys.Count; i++)
            {
                strings s = strings.Get(keys[i]);
                if (s != null && s.text == text)
                {
                    return keys[i];
                }
            }
            return text;
        }

        /// <summary>
        /// A text column that names a 'strings' id gives that id; any other text gives 0.
        /// </summary>
        public static int DecodeID(string text)
        {
            int id = 0;
            if (!string.IsNullOrEmpty(text) && int.TryParse(text.Trim(), out id))
            {
                return id;
            }
            return 0;
        }

        /// <summary>
        /// Reads the table on top of the stack into table, and leaves the stack as it was. Lua's
        /// 1-based positions become 0-based indexes; named fields keep their names; inner tables
        /// become inner DataTables.
        /// </summary>
        public static void ReadLuaArray(ILuaState L, DataTable table)
        {
            if (table == null || !L.IsTable(-1))
            {
                return;
            }
            int top = L.GetTop();
            try
            {
                L.PushNil();
                while (L.Next(top))
                {
                    LuaType keyType = L.Type(-2);
                    if (keyType == LuaType.LUA_TNUMBER)
                    {
                        double k = L.ToNumber(-2);
                        if (k >= 1 && k == Math.Floor(k))
                        {
                            SetValue(L, table, (int)k - 1, null);
                        }
                    }
                    else if (keyType == LuaType.LUA_TSTRING)
                    {
                        L.PushValue(-2);
                        string name = L.ToString(-1);
                        L.Pop(1);
                        SetValue(L, table, 0, name);
                    }
                    L.Pop(1);
                }
            }
            finally
            {
                L.SetTop(top);
            }
        }

        /// <summary>
        /// Stores the value on top of the stack under name, or at index when name is null. Numbers
        /// with no fraction are stored as integers.
        /// </summary>
        static void SetValue(ILuaState L, DataTable table, int index, string name)
        {
            switch (L.Type(-1))
            {
                case LuaType.LUA_TBOOLEAN:
                    Set(table, index, name, L.ToBoolean(-1));
                    break;
                case LuaType.LUA_TNUMBER:
                    {
                        double d = L.ToNumber(-1);
                        if (d == Math.Floor(d) && d >= int.MinValue && d <= int.MaxValue)
                        {
                            Set(table, index, name, (int)d);
                        }
                        else if (d == Math.Floor(d) && d >= long.MinValue && d <= long.MaxValue)
                        {
                            Set(table, index, name, (long)d);
                        }
                        else
                        {
                            Set(table, index, name, d);
                        }
                    }
                    break;
                case LuaType.LUA_TSTRING:
                    Set(table, index, name, DecodeFromUtf8(L.ToString(-1)));
                    break;
                case LuaType.LUA_TTABLE:
                    {
                        DataTable inner = new DataTable();
                        ReadLuaArray(L, inner);
                        Set(table, index, name, inner);
                    }
                    break;
            }
        }

        static void Set<T>(DataTable table, int index, string name, T value)
        {
            if (name != null)
            {
                table.Set<T>(name, value);
            }
            else
            {
                table.Set<T>(index, value);
            }
        }

        /// <summary>
        /// The array column name of the row q stands on, or null when the row has no table there.
        /// </summary>
        public static DataTable LoadArray(string name, LuaDatabase.Query q)
        {
            if (q == null || !q.IsTable())
            {
                return null;
            }
            ILuaState L = q.LuaState;
            int top = L.GetTop();
            try
            {
                q.RawGetField(name);
                if (!L.IsTable(-1))
                {
                    return null;
                }
                DataTable table = new DataTable();
                ReadLuaArray(L, table);
                return table;
            }
            finally
            {
                L.SetTop(top);
            }
        }

        /// <summary>
        /// The numbers of an array column, e.g. a position {x, y, z}; null when the row has none.
        /// </summary>
        public static float[] ToFloatArray(DataTable table)
        {
            if (table == null)
            {
                return null;
            }
            float[] values = new float[table.GetArrayCount()];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = (float)table.GetNumber(i);
            }
            return values;
        }

        /// <summary>
        /// The integers of an array column, e.g. a list of item ids; null when the row has none.
        /// </summary>
        public static int[] ToIntArray(DataTable table)
        {
            if (table == null)
            {
                return null;
            }
            int[] values = new int[table.GetArrayCount()];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = table.GetInteger(i);
            }
            return values;
        }

        /// <summary>
        /// A property column { {id, value, calcType}, ... } as TProperty rows; a nonzero calcType
        /// is true. Null when the row has none.
        /// </summary>
        public static TProperty[] ToProperties(DataTable table)
        {
            if (table == null)
            {
                return null;
            }
            TProperty[] props = new TProperty[table.GetArrayCount()];
            for (int i = 0; i < props.Length; i++)
            {
                props[i] = new TProperty();
                DataTable triple = table.GetTable(i);
                if (triple != null)
                {
                    props[i].id = triple.GetInteger(0);
                    props[i].value = (float)triple.GetNumber(1);
                    props[i].calcType = triple.GetInteger(2) != 0;
                }
            }
            return props;
        }
    }
}
