/*
 * A Lua-style table that keeps named entries in a lazily created string-keyed dictionary and
 * positional entries in a lazily created list, each holding a tagged Value cell. A Value stores a
 * type tag with an overlapping numeric payload, or a reference for strings, tables and arbitrary
 * objects, and converts on read: a number stored as an int can be read as bool, double or string.
 * The generic Get, TryGet, Set and Add methods dispatch through the static delegate caches in
 * Reader<T> and Writer<T>, which ReaderInit and WriterInit fill for the built-in types. Any other
 * type falls back to being stored and read as user data. ToString(level) renders nested tables as
 * indented text.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;


namespace Common
{
    /// <summary>
    /// 简易的键值对表，用法类似Lua的Table，但只提供了常用的功能。
    /// 支持string与int两种索引方式，允许保存类、数值（包含浮点、整数）、布尔、字符串和另一个表等数据类型。
    /// 读取数值时会自动转换为对应的类型。
    /// 比如：
    /// 一个对象可以保存为：
    /// {
    ///     name = "kitty", // 名字
    ///     possessions = {"杯子", "书", "铅笔" }  // {'杯子', '书', '铅笔'} 拥有的物品
    /// }
    ///
    /// </summary>
    public class DataTable
    {
        /// <summary>
        /// Array positions of the fields of a row-like table: an honor bonus is
        /// {battlePropID, value, calcType}.
        /// </summary>
        public enum PropertyField
        {
            Honor_getPlayID = 0,
            Honor_value = 1,
            Honor_type = 2,
        }

        /// <summary>
        /// Tag that tells a Value which storage is meaningful: Bool, Integer, Int64 and Double use
        /// the overlapping payload, while String, Table and UserData use the separate object
        /// reference. Nil marks an empty cell, as made by the parameterless constructor or left
        /// behind by Remove(int).
        /// </summary>
        public enum DataType
        {
            Nil,
            UserData,
            Bool,
            Integer,
            Int64,
            Double,
            String,
            Table
        }

        public class Value
        {
            /// <summary>
            /// Explicit layout puts the tag at offset 0 and every payload at offset 4, so the
            /// payloads share bytes. Writing one overwrites part of the others, and only the field
            /// matching type may be read. The converters below always branch on type first for this
            /// reason.
            /// </summary>
            [StructLayout(LayoutKind.Explicit)]
            private struct __Value
            {
                [FieldOffset(0)]
                internal DataType type;

                [FieldOffset(4)]
                internal bool bVal;

                [FieldOffset(4)]
                internal int iVal;

                [FieldOffset(4)]
                internal long iVal64;

                [FieldOffset(4)]
                internal double dVal;
            }

            /// <summary>
            /// Tag plus numeric payload. It is a struct field, so it lives inline in each Value.
            /// </summary>
            private __Value _val;

            /// <summary>
            /// Holds the string, DataTable or user object. It is kept outside __Value because the
            /// runtime does not allow an object reference to overlap value fields in an explicit
            /// layout.
            /// </summary>
            private Object obj;

            /// <summary>
            /// An empty Nil cell. Set&lt;T&gt; and Add&lt;T&gt; create one and then let a Writer
            /// fill it.
            /// </summary>
            public Value()
            {
                _val.type = DataType.Nil;
            }

            public Value(bool value)
            {
                _val.type = DataType.Bool;
                _val.bVal = value;
            }
            public Value(int value)
            {
                _val.type = DataType.Integer;
                _val.iVal = value;
            }
            public Value(long value)
            {
                _val.type = DataType.Int64;
                _val.iVal64 = value;
            }
            public Value(double value)
            {
                _val.type = DataType.Double;
                _val.dVal = value;
            }
            /// <summary>
            /// A null string is stored as the empty string, so a Value built this way never returns
            /// null from ToString.
            /// </summary>
            public Value(string value)
            {
                _val.type = DataType.String;
                obj = value ?? string.Empty; ;
            }
            public Value(DataTable value)
            {
                _val.type = DataType.Table;
                obj = value;
            }

            public DataType valueType
            {
                get
                {
                    return _val.type;
                }
            }

            /// <summary>
            /// Numbers are true when non-zero. Strings go through Boolean.TryParse, which accepts
            /// "true" or "False" in any case with surrounding spaces, but not "1", so "1" yields
            /// false. Table, UserData and Nil always give false.
            /// </summary>
            public bool ToBoolean()
            {
                if (_val.type == DataType.Bool)
                {
                    return _val.bVal;
                }
                else if (_val.type == DataType.Double)
                {
                    return _val.dVal != 0 ? true : false;
                }
                else if (_val.type == DataType.Integer)
                {
                    return _val.iVal != 0 ? true : false;
                }
                else if (_val.type == DataType.Int64)
                {
                    return _val.iVal64 != 0;
                }
                else if (_val.type == DataType.String)
                {
                    Boolean ret;
                    if (Boolean.TryParse(obj as string, out ret))
                    {
                        return ret;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            /// <summary>
            /// A Double is truncated toward zero (2.9 gives 2, -2.9 gives -2). A string that does
            /// not parse as a whole number, such as "12.5", yields 0, as do non-numeric types.
            /// </summary>
            public long ToInt64()
            {
                if (_val.type == DataType.Integer)
                {
                    return _val.iVal;
                }
                else if (_val.type == DataType.Double)
                {
                    return (long)_val.dVal;
                }
                else if (_val.type == DataType.Int64)
                {
                    return _val.iVal64;
                }
                else if (_val.type == DataType.Bool)
                {
                    return _val.bVal ? 1 : 0;
                }
                else if (_val.type == DataType.String)
                {
                    Int64 ret;
                    if (Int64.TryParse(obj as string, out ret))
                    {
                        return ret;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return 0;
                }
            }

            /// <summary>
            /// An Int64 is narrowed by a cast that keeps only the low 32 bits in an unchecked
            /// context, so 4294967297 becomes 1. Doubles are truncated and unparsable strings give
            /// 0.
            /// </summary>
            public int ToInteger()
            {
                if (_val.type == DataType.Integer)
                {
                    return _val.iVal;
                }
                else if (_val.type == DataType.Double)
                {
                    return (int)_val.dVal;
                }
                else if (_val.type == DataType.Int64)
                {
                    return (int)_val.iVal64;
                }
                else if (_val.type == DataType.Bool)
                {
                    return _val.bVal ? 1 : 0;
                }
                else if (_val.type == DataType.String)
                {
                    Int32 ret;
                    if (Int32.TryParse(obj as string, out ret))
                    {
                        return ret;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return 0;
                }
            }

            /// <summary>
            /// Int64 values above 2^53 may lose precision when widened to double. Strings are
            /// parsed with the current culture, so the decimal separator depends on the thread's
            /// culture.
            /// </summary>
            public double ToNumber()
            {
                if (_val.type == DataType.Double)
                {
                    return _val.dVal;
                }
                else if (_val.type == DataType.Integer)
                {
                    return _val.iVal;
                }
                else if (_val.type == DataType.Int64)
                {
                    return _val.iVal64;
                }
                else if (_val.type == DataType.Bool)
                {
                    return _val.bVal ? 1 : 0;
                }
                else if (_val.type == DataType.String)
                {
                    Double ret;
                    if (Double.TryParse(obj as string, out ret))
                    {
                        return ret;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return 0;
                }
            }

            /// <summary>
            /// Declared with new, so it hides Object.ToString instead of overriding it. A Value
            /// reached through an object-typed reference, or used in string formatting, gets the
            /// default type name rather than this text. Nested tables are rendered through
            /// DataTable.ToString(0).
            /// </summary>
            public new string ToString()
            {
                if (_val.type == DataType.String)
                {
                    return obj as string;
                }
                else if (_val.type == DataType.Integer)
                {
                    return _val.iVal.ToString();
                }
                else if (_val.type == DataType.Int64)
                {
                    return _val.iVal64.ToString();
                }
                else if (_val.type == DataType.Double)
                {
                    // Formatting uses the current culture, matching the culture used when ToNumber
                    // parses a string back.
                    return _val.dVal.ToString();
                }
                else if (_val.type == DataType.Bool)
                {
                    return _val.bVal.ToString();
                }
                else if (_val.type == DataType.UserData)
                {
                    return obj == null ? "null" : obj.ToString();
                }
                else if (_val.type == DataType.Table)
                {
                    DataTable table = obj as DataTable;
                    if (table == null)
                    {
                        return "null";
                    }
                    else
                    {
                        return table.ToString(0);
                    }
                }
                else
                {
                    return "null";
                }
            }

            /// <summary>
            /// Returns null both for non-table values and for a Table cell whose reference is null.
            /// </summary>
            public DataTable ToTable()
            {
                if (_val.type == DataType.Table)
                {
                    return obj as DataTable;  ;
                }
                else
                {
                    return null;
                }
            }

            /// <summary>
            /// Returns the object only for UserData cells. Strings and tables stored by their own
            /// setters are not returned here.
            /// </summary>
            public object ToUserData()
            {
                if (_val.type == DataType.UserData)
                {
                    return obj;
                }
                else
                {
                    return null;
                }
            }
            /// <summary>
            /// Switches the cell to UserData regardless of its previous type. The old payload bytes
            /// are left in place but are ignored from now on.
            /// </summary>
            public void SetUserData(object val)
            {
                _val.type = DataType.UserData;
                obj = val;
            }
            /// <summary>
            /// On a type change the reference is cleared so a previously held string, table or
            /// object is no longer kept alive. Only the payload slot of the new type is then
            /// written.
            /// </summary>
            public void Set(bool val)
            {
                if (_val.type != DataType.Bool)
                {
                    _val.type = DataType.Bool;
                    obj = null;
                }
                _val.bVal = val;
            }

            public void Set(int val)
            {
                if (_val.type != DataType.Integer)
                {
                    _val.type = DataType.Integer;
                    obj = null;
                }
                _val.iVal = val;
            }
            public void Set(Int64 val)
            {
                if (_val.type != DataType.Int64)
                {
                    _val.type = DataType.Int64;
                    obj = null;
                }
                _val.iVal64 = val;
            }
            public void Set(double val)
            {
                if (_val.type != DataType.Double)
                {
                    _val.type = DataType.Double;
                    obj = null;
                }
                _val.dVal = val;
            }
            /// <summary>
            /// The float is widened to double and stored as Double, so 0.1f reads back as roughly
            /// 0.10000000149, not 0.1.
            /// </summary>
            public void Set(float val)
            {
                if (_val.type != DataType.Double)
                {
                    _val.type = DataType.Double;
                    obj = null;
                }
                _val.dVal = val;
            }
            /// <summary>
            /// Unlike the string constructor, a null argument is stored as is. ToString, and
            /// therefore GetString, can then return null for this cell.
            /// </summary>
            public void Set(string val)
            {
                _val.type = DataType.String;
                obj = val;
            }
            public void Set(DataTable val)
            {
                _val.type = DataType.Table;
                obj = val;
            }

            /// <summary>
            /// Out-parameter forms of the converters, so callers can let overload resolution pick
            /// the conversion from the variable's type.
            /// </summary>
            public void Get(out bool val)
            {
                val = ToBoolean();
            }

            public void Get(out int val)
            {
                val = ToInteger();
            }
            public void Get(out Int64 val)
            {
                val = ToInt64();
            }
            public void Get(out double val)
            {
                val = ToNumber();
            }
            public void Get(out float val)
            {
                val = (float)ToNumber();
            }
            public void Get(out string val)
            {
                val = ToString();
            }
            public void Get(out DataTable val)
            {
                val = ToTable();
            }
        }
        /// <summary>
        /// Registers the conversion used by Reader&lt;T&gt; for each built-in type. Narrow integer
        /// types read through ToInteger and are cast down, so a stored 65535 read as short becomes
        /// -1.
        /// </summary>
        internal static class ReaderInit
        {
            /// <summary>
            /// Runs once, the first time DoInit is called from any Reader&lt;T&gt; static
            /// constructor. Each assignment first triggers the static constructor of that
            /// Reader&lt;X&gt; if it has not run yet, and that constructor resets _invoke to null.
            /// The assignment happens after that reset, so the registered delegate wins whichever
            /// type is touched first.
            /// </summary>
            static ReaderInit()
            {
                Reader<bool>._invoke = s => s.ToBoolean();
                Reader<char>._invoke = s => (char)s.ToInteger();
                Reader<byte>._invoke = s => (byte)s.ToInteger();
                Reader<sbyte>._invoke = s => (sbyte)s.ToInteger();
                Reader<short>._invoke = s => (short)s.ToInteger();
                Reader<ushort>._invoke = s => (ushort)s.ToInteger();
                Reader<int>._invoke = s => s.ToInteger();
                Reader<uint>._invoke = s => (uint)s.ToInteger();
                Reader<long>._invoke = s => s.ToInt64();
                Reader<ulong>._invoke = s => (ulong)s.ToInt64();
                Reader<string>._invoke = s => s.ToString();
                Reader<float>._invoke = s => (float)s.ToNumber();
                Reader<double>._invoke = s => s.ToNumber();
                Reader<DataTable>._invoke = s => s.ToTable();
                Reader<object>._invoke = s => s.ToUserData();
            }

            /// <summary>
            /// Empty on purpose: calling it is what forces the static constructor above to run.
            /// </summary>
            public static void DoInit() { }
        }
        /// <summary>
        /// Registers the storage used by Writer&lt;T&gt;. char, byte, sbyte, short and ushort widen
        /// implicitly to the Set(int) overload and are stored as Integer. uint and ulong are cast
        /// to the signed type of the same width.
        /// </summary>
        internal static class WriterInit
        {
            static WriterInit()
            {
                Writer<bool>._invoke = (s, v) => s.Set(v);
                Writer<char>._invoke = (s, v) => s.Set(v);
                Writer<byte>._invoke = (s, v) => s.Set(v);
                Writer<sbyte>._invoke = (s, v) => s.Set(v);
                Writer<short>._invoke = (s, v) => s.Set(v);
                Writer<ushort>._invoke = (s, v) => s.Set(v);
                Writer<int>._invoke = (s, v) => s.Set(v);
                // The cast keeps the bit pattern: 3000000000u is stored as -1294967296, and
                // Reader<uint> casts it back to 3000000000.
                Writer<uint>._invoke = (s, v) => s.Set((int)v);
                Writer<long>._invoke = (s, v) => s.Set(v);
                Writer<ulong>._invoke = (s, v) => s.Set((Int64)v);
                Writer<string>._invoke = (s, v) => s.Set(v);
                Writer<float>._invoke = (s, v) => s.Set(v);
                Writer<double>._invoke = (s, v) => s.Set(v);
                Writer<DataTable>._invoke = (s, v) => s.Set(v);
                Writer<object>._invoke = (s, v) => s.SetUserData(v);
            }

            public static void DoInit() { }
        }
        /// <summary>
        /// Per-type static cache of the Value-to-T conversion. Each closed generic type has its own
        /// _invoke and _default.
        /// </summary>
        public class Reader<T>
        {
            internal static Func<DataTable.Value, T> _invoke;

            internal static Func<DataTable.Value, T> _default;

            /// <summary>
            /// Sets the fallback, then triggers ReaderInit so that built-in types receive their
            /// specific delegate.
            /// </summary>
            static Reader()
            {
                Reader<T>._invoke = null;
                // Fallback for unregistered types: casts the user-data object to T. For a cell
                // that is not UserData, ToUserData gives null, which a reference type receives as
                // null but a value type cannot be unboxed from.
                Reader<T>._default = val => (T)val.ToUserData();
                ReaderInit.DoInit();
            }

            /// <summary>
            /// Prefers the registered conversion and uses the user-data cast only when none was
            /// registered for T.
            /// </summary>
            public static Func<DataTable.Value, T> invoke
            {
                get
                {
                    return _invoke ?? _default;
                }
            }
        }

        /// <summary>
        /// Per-type static cache of how a T is written into a Value. It mirrors Reader&lt;T&gt;, so
        /// a type without a registered writer round-trips only through the user-data path.
        /// </summary>
        public class Writer<T>
        {
            internal static Action<DataTable.Value, T> _invoke;

            internal static Action<DataTable.Value, T> _default;

            static Writer()
            {
                Writer<T>._invoke = null;
                // Unregistered types, including value types, are boxed and stored as UserData.
                Writer<T>._default = (val, value) => val.SetUserData(value);
                WriterInit.DoInit();
            }

            public static Action<DataTable.Value, T> invoke
            {
                get
                {
                    return _invoke ?? _default;
                }
            }
        }

        public DataTable()
        {
        }


        /// <summary>
        /// Created on the first keyed write. Every reader treats null as an empty map.
        /// </summary>
        private Dictionary<string, Value> m_table;

        /// <summary>
        /// Created on the first indexed write. It may hold null entries from padding and Nil
        /// entries from Remove(int), and both read as absent.
        /// </summary>
        private List<Value> m_array;

        private void _CheckTable()
        {
            if (m_table == null)
            {
                m_table = new Dictionary<string, Value>();
            }
        }

        private void _CheckArray()
        {
            if (m_array == null)
            {
                m_array = new List<Value>();
            }
        }
        /// <summary>
        /// Returns null when the key is missing or no keyed entry was ever written. Once the
        /// dictionary exists, a null name throws ArgumentNullException from the dictionary lookup.
        /// </summary>
        public Value GetValue(string name)
        {
            if (m_table == null)
            {
                return null;
            }
            Value v;
            if (m_table.TryGetValue(name, out v))
            {
                return v;
            }
            return null;
        }

        /// <summary>
        /// Returns null for negative or out-of-range indices, for padding slots and for removed
        /// (Nil) slots, so every typed getter treats these alike as missing.
        /// </summary>
        public Value GetValue(int index)
        {

            if (m_array != null && m_array.Count > index && index >= 0)
            {
                Value v = m_array[index];
                if (v != null && v.valueType != DataType.Nil)
                {
                    return v;
                }
            }

            return null;
        }

        /// <summary>
        /// A missing entry and a value that fails to convert both give 0, so the result cannot tell
        /// them apart; Contains can.
        /// </summary>
        public int GetInteger(string name)
        {
            Value v = GetValue(name);
            if (v != null)
            {
                return v.ToInteger();
            }

            return 0;
        }
        public int GetInteger(int index)
        {
            Value v = GetValue(index);
            if (v != null)
            {
                return v.ToInteger();
            }
            return 0;

        }


        public double GetNumber(string name)
        {
            Value v = GetValue(name);
            if (v != null)
            {
                return v.ToNumber();
            }

            return 0;
        }

        public double GetNumber(int index)
        {
            Value v = GetValue(index);
            if (v != null)
            {
                return v.ToNumber();
            }

            return 0;
        }


        public bool GetBoolean(string name)
        {
            Value v = GetValue(name);
            if (v != null)
            {
                return v.ToBoolean();
            }
            return false;

        }

        public bool GetBoolean(int index)
        {
            Value v = GetValue(index);
            if (v != null)
            {
                return v.ToBoolean();
            }
            return false;
        }


        /// <summary>
        /// A missing entry gives the empty string, while a Table or UserData cell holding null
        /// renders as "null".
        /// </summary>
        public string GetString(string name)
        {
            Value v = GetValue(name);
            if (v != null)
            {
                return v.ToString();
            }
            return string.Empty;
        }

        public string GetString(int index)
        {
            Value v = GetValue(index);
            if (v != null)
            {
                return v.ToString();
            }
            return string.Empty;

        }

        /// <summary>
        /// Null means either the entry is missing or it is not a UserData cell.
        /// </summary>
        public Object GetUserData(string name)
        {
            Value v = GetValue(name);
            if (v != null)
            {
                return v.ToUserData();
            }


            return null;
        }

        public Object GetUserData(int index)
        {
            Value v = GetValue(index);
            if (v != null)
            {
                return v.ToUserData();
            }
            return null;
        }

        /// <summary>
        /// Null for a missing entry or a non-table cell; nested tables are returned by reference,
        /// so changes to them show up in this table.
        /// </summary>
        public DataTable GetTable(string name)
        {
            Value v = GetValue(name);
            if (v != null)
            {
                return v.ToTable();
            }
            return null;  ;
        }

        public DataTable GetTable(int index)
        {
            Value v = GetValue(index);
            if (v != null)
            {
                return v.ToTable();
            }
            return null;
        }

        /// <summary>
        /// Returns true whenever the key exists, even if the conversion produced a default such as
        /// 0 or null.
        /// </summary>
        public bool TryGet<T>(string name, out T value)
        {
            DataTable.Value v = GetValue(name);
            if (v != null)
            {
                value = Reader<T>.invoke(v);
                return true;
            }
            value = default(T);
            return false;
        }
        /// <summary>
        /// For index lookups the result must also be non-null to count as found. For a value-type T
        /// a boxed value never equals null, so this extra check only affects reference types, for
        /// example reading an Integer cell as DataTable.
        /// </summary>
        public bool TryGet<T>(int index, out T value)
        {
            DataTable.Value v = GetValue(index);
            if (v != null)
            {
                value = Reader<T>.invoke(v);
                if (value != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            value = default(T);
            return false;
        }


        /// <summary>
        /// Returns default(T) when the key is missing. For unregistered value types the fallback
        /// reader may throw if the cell is not UserData.
        /// </summary>
        public T Get<T>(string name)
        {
            DataTable.Value v = GetValue(name);
            if (v != null)
            {
                return Reader<T>.invoke(v);
            }
            return default(T);
        }

        public T Get<T>(int index)
        {
            DataTable.Value v = GetValue(index);
            if (v != null)
            {
                return Reader<T>.invoke(v);
            }
            return default(T);
        }


        /// <summary>
        /// An existing cell is rewritten in place rather than replaced, so a Value previously
        /// obtained through GetValue sees the new content.
        /// </summary>
        public void Set<T>(string name, T value)
        {
            _CheckTable();
            Value v;
            if (m_table.TryGetValue(name, out v))
            {
                Writer<T>.invoke(v, value);
                return;
            }
            v = new Value();
            Writer<T>.invoke(v, value);
            m_table.Add(name, v);
        }

        /// <summary>
        /// Grows the capacity when it is below size. Otherwise it only calls TrimExcess, which may
        /// shrink the capacity toward the current count but never sets it to size itself.
        /// </summary>
        public void SetArrayCapacity(int size)
        {
            _CheckArray();
            if (m_array.Capacity < size)
            {
                m_array.Capacity = size;
            }
            else
            {
                m_array.TrimExcess();
            }
        }

        /// <summary>
        /// Negative indices are rejected. Larger indices pad the list with null entries up to the
        /// index: on an empty list, index 5 gives c = 5 - 0 + 1 = 6, adding six nulls so Count
        /// becomes 6. With Count 5 and index 2, c is -2 and nothing is added.
        /// </summary>
        public bool Set<T>(int index, T value)
        {
            if (index < 0)
            {
                return false;
            }
            _CheckArray();
            int c = index - m_array.Count + 1;
            for (int i = 0; i < c; i++)
            {
                m_array.Add(null);
            }
            // An existing cell, including a Nil left by Remove, is reused. A null padding slot
            // gets a fresh Value.
            Value v = m_array[index];
            if (v == null)
            {
                m_array[index] = v = new Value();
            }

            Writer<T>.invoke(v, value);


            return true;
        }

        /// <summary>
        /// With the default Nil, any non-Nil entry counts. With a specific type, the stored tag
        /// must match exactly, so an Integer entry does not satisfy DataType.Double.
        /// </summary>
        public bool Contains(string name, DataType type = DataType.Nil)
        {
            Value v = GetValue(name);
            if (v != null)
            {
                if (v.valueType == type && type != DataType.Nil)
                {
                    return true;
                }
                if (type == DataType.Nil && v.valueType != DataType.Nil)
                {
                    return true;
                }
            }

            return false;
        }

        public bool Contains(int index, DataType type = DataType.Nil)
        {
            Value v = GetValue(index);
            if (v != null)
            {
                if (v.valueType == type && type != DataType.Nil)
                {
                    return true;
                }
                if (type == DataType.Nil && v.valueType != DataType.Nil)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike Set, an existing key is left unchanged and false is returned.
        /// </summary>
        public bool Add<T>(string name, T value)
        {
            _CheckTable();
            if (m_table.ContainsKey(name))
            {
                return false;
            }
            Value v = new Value();
            Writer<T>.invoke(v, value);
            m_table.Add(name, v);
            return true;
        }
        /// <summary>
        /// Returns a copy of the keys, so the caller may modify the table while iterating it.
        /// Returns null, not an empty list, if no keyed entry was ever written.
        /// </summary>
        public List<string> GetTableKeys()
        {
            if (m_table != null)
            {
                return new List<string>(m_table.Keys);
            }
            return null;
        }


        public void ClearArray()
        {
            if (m_array != null)
            {
                m_array.Clear();
            }
        }

        public void ClearTable()
        {
            if (m_table != null)
            {
                m_table.Clear();
            }

        }

        /// <summary>
        /// Also trims the list's spare capacity, which ClearArray does not. Neither method sets the
        /// collections back to null.
        /// </summary>
        public void Clear()
        {
            if (m_array != null)
            {
                m_array.Clear();
                m_array.TrimExcess();
            }

            if (m_table != null)
            {
                m_table.Clear();
            }
        }

        /// <summary>
        /// The count includes padding and removed slots, so it is one past the highest index ever
        /// written, not the number of live values.
        /// </summary>
        public int GetArrayCount()
        {
            if (m_array == null)
            {
                return 0;
            }
            return m_array.Count;
        }

        public int GetTableCount()
        {
            if (m_table == null)
            {
                return 0;
            }
            return m_table.Count;
        }

        /// <summary>
        /// Same as Set(index, value): it overwrites any existing entry and fails only for a
        /// negative index.
        /// </summary>
        public bool Add<T>(int index, T value)
        {
            return Set(index, value);
        }

        public bool Remove(string name)
        {
            if (m_table != null)
            {
                return m_table.Remove(name);
            }
            return false;
        }

        /// <summary>
        /// Replaces the slot with a Nil cell instead of removing it, so later indices do not shift
        /// and GetArrayCount is unchanged.
        /// </summary>
        public bool Remove(int index)
        {
            if (m_array != null && m_array.Count > index && index >= 0)
            {
                m_array[index] = new Value();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Keyed entries come first, in dictionary order, each indented with one tab per level.
        /// Indexed entries follow after a blank line, with Nil and padding slots skipped. A nested
        /// table is printed under its key or index at level + 1.
        /// </summary>
        internal string ToString(int level)
        {
            StringBuilder sb = new StringBuilder();
            if (m_table != null)
            {
                foreach (KeyValuePair<string, Value> kp in m_table)
                {
                    string k = kp.Key;
                    Value v = kp.Value;
                    if (level > 0)
                    {
                        sb.Append('\t', level);
                    }
                    if (v.valueType != DataType.Table)
                    {
                        sb.Append(string.Format("{0} = {1}\n", k, v.ToString()));
                    }
                    else
                    {
                        DataTable dt = v.ToTable();
                        sb.Append(string.Format("{0}:\n", k));
                        sb.Append(string.Format("{0}\n", dt == null ? "null" : dt.ToString(level + 1)));
                    }
                }
            }

            if (m_array != null && m_array.Count > 0)
            {
                sb.Append('\n');
                for (int i = 0; i < m_array.Count; i++)
                {
                    Value v = m_array[i];
                    if (level > 0)
                    {
                        sb.Append('\t', level);
                    }
                    if (v != null && v.valueType != DataType.Nil)
                    {
                        if (v.valueType != DataType.Table)
                        {
                            sb.Append(string.Format("[{0}] = {1}\n", i, v.ToString()));
                        }
                        else
                        {
                            DataTable dt = v.ToTable();
                            sb.Append(string.Format("[{0}]:\n", i));
                            sb.Append(string.Format("{0}\n", dt == null ? "null" : dt.ToString(level + 1)));
                        }
                    }
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Hides Object.ToString like Value.ToString does, so it applies only when called on a
        /// DataTable-typed variable. It renders from level 0 with no indentation.
        /// </summary>
        public new string ToString()
        {

            return ToString(0);
        }



    }
}
