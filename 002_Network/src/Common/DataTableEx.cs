/*
 * A dynamically typed key/value container. Each DataTableEx keeps named entries in a dictionary
 * and positional entries in a list, and every entry is a Value holding a type tag plus either an
 * unboxed payload or an object reference. Reads go through the typed getters or the generic
 * Get<T>/TryGet<T>, which use Reader<T> to pick a conversion. Writes go through Set<T>/Add<T> and
 * Writer<T>, which call the matching Value.Set overload or else store the object as user data. The
 * typed getters do not throw on a missing entry or a mismatched kind; they yield zero, false, an
 * empty string, null or a default vector. Tables can nest, and ToString walks them recursively
 * into indented text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Named and positional entries are independent: a name and an index never refer to the same
    /// Value, and one table may hold both at once.
    /// </summary>
    public class DataTableEx
    {
        /// <summary>
        /// Tag stored in each Value. Nil is the first member, so its numeric value is zero.
        /// UserData, String and Table keep their data in the Value's object reference; all other
        /// kinds use the overlapped payload.
        /// </summary>
        public enum DataType
        {
            Nil,
            UserData,
            Bool,
            Integer,
            Double,
            String,
            Table,
            Vector2,
            Vector3,
            Vector4,
            Quaternion,
            Color4f,
            Color32,
        }
        /// <summary>
        /// A single mutable slot. Its Set methods change the tag and payload in place, so a Value
        /// obtained from GetValue reflects later writes to the same key or index through the owning
        /// table's Set&lt;T&gt;.
        /// </summary>
        public class Value
        {
            /// <summary>
            /// Explicit layout puts every payload field at offset 4, right after the tag, so they
            /// share the same bytes. Writing one payload field overwrites the others, and only the
            /// field named by type is meaningful.
            /// </summary>
            [StructLayout(LayoutKind.Explicit)]
            internal struct __Value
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
                [FieldOffset(4)]
                internal Vector2 vec2;
                [FieldOffset(4)]
                internal Vector3 vec3;
                [FieldOffset(4)]
                internal Vector4 vec4;
                [FieldOffset(4)]
                internal Quaternion quat;
                [FieldOffset(4)]
                internal Color color4f;
                [FieldOffset(4)]
                internal Color32 color32;
            }
            /// <summary>
            /// Tag plus unboxed payload for the bool, number, vector, quaternion and colour kinds.
            /// </summary>
            internal __Value _val;
            /// <summary>
            /// String, nested table or user object for the String, Table and UserData kinds; the
            /// other kinds do not read it.
            /// </summary>
            private object obj;

            /// <summary>
            /// An empty Value is Nil. Contains treats it as absent, and the To* methods return
            /// their defaults for it.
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
            public Value(double value)
            {
                _val.type = DataType.Double;
                _val.dVal = value;
            }
            /// <summary>
            /// A null string is replaced with String.Empty, so a String value built here never
            /// makes ToString return null.
            /// </summary>
            public Value(String value)
            {
                _val.type = DataType.String;
                obj = value ?? String.Empty;
            }
            public Value(DataTableEx value)
            {
                _val.type = DataType.Table;
                obj = value;
            }
            public Value(Vector2 value)
            {
                _val.type = DataType.Vector2;
                _val.vec2 = value;
            }
            public Value(Vector3 value)
            {
                _val.type = DataType.Vector3;
                _val.vec3 = value;
            }
            public Value(Vector4 value)
            {
                _val.type = DataType.Vector4;
                _val.vec4 = value;
            }
            public Value(Quaternion value)
            {
                _val.type = DataType.Quaternion;
                _val.quat = value;
            }
            public Value(Color value)
            {
                _val.type = DataType.Color4f;
                _val.color4f = value;
            }
            public Value(Color32 value)
            {
                _val.type = DataType.Color32;
                _val.color32 = value;
            }

            public DataType valueType
            {
                get { return _val.type; }
            }

            /// <summary>
            /// Numbers are true when non-zero. Strings go through Boolean.TryParse, which accepts
            /// only the words true and false, ignoring case; for example, "1" fails to parse and
            /// gives false. Tables, vectors, colours, user data and Nil all give false.
            /// </summary>
            public Boolean ToBoolean()
            {
                if(_val.type == DataType.Bool)
                    return _val.bVal;
                if(_val.type == DataType.Double)
                    return _val.dVal != 0 ? true : false;
                if(_val.type == DataType.Integer)
                    return _val.iVal != 0 ? true : false;
                if(_val.type == DataType.String)
                {
                    bool val;
                    if(Boolean.TryParse(obj as String, out val))
                        return val;
                    return false;
                }
                return false;
            }
            /// <summary>
            /// A Double is cast, which truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
            /// Strings use Int32.TryParse, so "3.5" or "abc" give 0, and every other kind gives 0.
            /// </summary>
            public Int32 ToInteger()
            {
                if(_val.type == DataType.Integer)
                    return _val.iVal;
                if(_val.type == DataType.Double)
                    return (Int32)_val.dVal;
                if(_val.type == DataType.Bool)
                    return (_val.bVal ? 1 : 0);
                if(_val.type == DataType.String)
                {
                    int val;
                    if(Int32.TryParse(obj as String, out val))
                        return val;
                    return 0;
                }
                return 0;
            }
            /// <summary>
            /// Strings are parsed by Double.TryParse with the current culture's number format. A
            /// failed parse and every non-numeric kind give 0.
            /// </summary>
            public Double ToNumber()
            {
                if(_val.type == DataType.Double)
                    return _val.dVal;
                if(_val.type == DataType.Integer)
                    return _val.iVal;
                if(_val.type == DataType.Bool)
                    return (_val.bVal ? 1 : 0);
                if(_val.type == DataType.String)
                {
                    double val;
                    if(Double.TryParse(obj as String, out val))
                        return val;
                    return 0;
                }
                return 0;
            }
            /// <summary>
            /// Declared new, so it hides rather than overrides object.ToString. It runs only when
            /// called on a variable typed Value; a Value passed as object, for example to
            /// String.Format, prints through object.ToString instead. Vectors, colours, tables,
            /// user data and Nil give String.Empty.
            /// </summary>
            public new String ToString()
            {
                if(_val.type == DataType.String)
                    return obj as String;
                if(_val.type == DataType.Integer)
                    return _val.iVal.ToString();
                if(_val.type == DataType.Double)
                    return _val.dVal.ToString();
                if(_val.type == DataType.Bool)
                    return _val.bVal.ToString();
                return String.Empty;
            }
            /// <summary>
            /// Any other kind gives null. A Table entry can also hold null when Set(DataTableEx)
            /// was given null.
            /// </summary>
            public DataTableEx ToTable()
            {
                if(_val.type == DataType.Table)
                    return obj as DataTableEx;
                return null;
            }
            public object ToUserData()
            {
                if(_val.type == DataType.UserData)
                    return obj;
                return null;
            }

            /// <summary>
            /// Any object, including a string or a table, becomes UserData here, so ToString and
            /// ToTable will not return it.
            /// </summary>
            public void SetUserData(object val)
            {
                _val.type = DataType.UserData;
                obj = val;
            }

            /// <summary>
            /// The boolean and numeric setters clear obj only when the kind changes, which drops a
            /// previous string, table or user object. Rewriting the same kind just overwrites the
            /// payload.
            /// </summary>
            public void Set(Boolean val)
            {
                if(_val.type != DataType.Bool)
                {
                    _val.type = DataType.Bool;
                    obj = null;
                }
                _val.bVal = val;
            }
            public void Set(Int32 val)
            {
                if(_val.type != DataType.Integer)
                {
                    _val.type = DataType.Integer;
                    obj = null;
                }
                _val.iVal = val;
            }
            public void Set(Double val)
            {
                if(_val.type != DataType.Double)
                {
                    _val.type = DataType.Double;
                    obj = null;
                }
                _val.dVal = val;
            }
            /// <summary>
            /// A float is widened and stored as Double with its exact binary value, so 0.1f becomes
            /// about 0.100000001490116.
            /// </summary>
            public void Set(Single val)
            {
                if(_val.type != DataType.Double)
                {
                    _val.type = DataType.Double;
                    obj = null;
                }
                _val.dVal = val;
            }
            /// <summary>
            /// val is stored as given, so a null string stays null and ToString then returns null;
            /// the String constructor substitutes String.Empty instead.
            /// </summary>
            public void Set(String val)
            {
                _val.type = DataType.String;
                obj = val;
            }
            public void Set(DataTableEx val)
            {
                _val.type = DataType.Table;
                obj = val;
            }
            public void Set(Vector2 val)
            {
                _val.type = DataType.Vector2;
                _val.vec2 = val;
            }
            public void Set(Vector3 val)
            {
                _val.type = DataType.Vector3;
                _val.vec3 = val;
            }
            public void Set(Vector4 val)
            {
                _val.type = DataType.Vector4;
                _val.vec4 = val;
            }
            public void Set(Quaternion val)
            {
                _val.type = DataType.Quaternion;
                _val.quat = val;
            }
            public void Set(Color val)
            {
                _val.type = DataType.Color4f;
                _val.color4f = val;
            }
            public void Set(Color32 val)
            {
                _val.type = DataType.Color32;
                _val.color32 = val;
            }

            /// <summary>
            /// The Get overloads select a conversion by the type of the out variable. The scalar,
            /// string and table ones delegate to the To* methods and share their defaults.
            /// </summary>
            public void Get(out Boolean val)
            {
                val = ToBoolean();
            }
            public void Get(out Int32 val)
            {
                val = ToInteger();
            }
            public void Get(out Double val)
            {
                val = ToNumber();
            }
            /// <summary>
            /// The Double result is narrowed to float, which keeps only about seven significant
            /// digits.
            /// </summary>
            public void Get(out Single val)
            {
                val = (Single)ToNumber();
            }
            public void Get(out String val)
            {
                val = ToString();
            }
            public void Get(out DataTableEx val)
            {
                val = ToTable();
            }
            /// <summary>
            /// Vector, quaternion and colour reads do not convert between kinds: a stored Vector3
            /// reads back here as Vector2.zero, not as its x and y.
            /// </summary>
            public void Get(out Vector2 val)
            {
                if(_val.type == DataType.Vector2)
                    val = _val.vec2;
                else
                    val = Vector2.zero;
            }
            public void Get(out Vector3 val)
            {
                if(_val.type == DataType.Vector3)
                    val = _val.vec3;
                else
                    val = Vector3.zero;
            }
            public void Get(out Vector4 val)
            {
                if(_val.type == DataType.Vector4)
                    val = _val.vec4;
                else
                    val = Vector4.zero;
            }
            /// <summary>
            /// The fallback is Quaternion.identity rather than an all-zero quaternion, so the
            /// result is still a valid rotation.
            /// </summary>
            public void Get(out Quaternion val)
            {
                if(_val.type == DataType.Quaternion)
                    val = _val.quat;
                else
                    val = Quaternion.identity;
            }
            /// <summary>
            /// The fallback new Color() has all four channels zero.
            /// </summary>
            public void Get(out Color val)
            {
                if(_val.type == DataType.Color4f)
                    val = _val.color4f;
                else
                    val = new Color();
            }
            public void Get(out Color32 val)
            {
                if(_val.type == DataType.Color32)
                    val = _val.color32;
                else
                    val = new Color32();
            }
        }

        /// <summary>
        /// Holds, for each T, the conversion from a Value to T. Each closed generic type has its
        /// own static fields, so Reader&lt;int&gt; and Reader&lt;string&gt; keep separate
        /// delegates.
        /// </summary>
        internal class Reader<T>
        {
            internal static Func<Value, T> _invoke;
            internal static Func<Value, T> _default;
            /// <summary>
            /// _invoke is reset before DoInit because DoInit triggers ReaderInit's static
            /// constructor, which assigns _invoke for this same Reader&lt;T&gt;; clearing it
            /// afterwards would erase that assignment. When ReaderInit first touches a
            /// Reader&lt;T&gt; from inside its own static constructor, this constructor runs, and
            /// its DoInit call returns without re-entering the one already in progress.
            /// </summary>
            static Reader()
            {
                _invoke = null;
                // Fallback for types ReaderInit does not register: it casts or unboxes the user
                // object. For a value type T, a non-UserData entry yields null and the unboxing
                // throws NullReferenceException; user data of another type throws
                // InvalidCastException.
                _default = (val) => { return (T)val.ToUserData(); };
                ReaderInit.DoInit();
            }
            /// <summary>
            /// Uses the registered conversion, and falls back to _default only when none was
            /// assigned.
            /// </summary>
            public static Func<Value, T> invoke
            {
                get { return _invoke ?? _default; }
            }
        }
        internal class Writer<T>
        {
            internal static Action<Value, T> _invoke;
            internal static Action<Value, T> _default;
            /// <summary>
            /// Same ordering as Reader&lt;T&gt;: _invoke is cleared before WriterInit's static
            /// constructor gets the chance to assign it.
            /// </summary>
            static Writer()
            {
                _invoke = null;
                // Unregistered types, such as long or any enum, are stored as user data, and value
                // types are boxed.
                _default = (val, value) => { val.SetUserData(value); };
                WriterInit.DoInit();
            }

            public static Action<Value, T> invoke
            {
                get { return _invoke ?? _default; }
            }
        }

        /// <summary>
        /// Its static constructor fills Reader&lt;T&gt;._invoke for the primitive, string, table,
        /// object and Unity types. Calling the empty DoInit is what makes the runtime run that
        /// constructor.
        /// </summary>
        internal static class ReaderInit
        {
            static ReaderInit()
            {
                Reader<Boolean>._invoke = (s) => { return s.ToBoolean(); };
                // Narrow integer types come from casting the stored Int32, which wraps in the
                // default unchecked context; for example, a stored 200 reads as Byte 200 but as
                // SByte -56.
                Reader<Char>._invoke = (s) => { return (Char)s.ToInteger(); };
                Reader<Byte>._invoke = (s) => { return (Byte)s.ToInteger(); };
                Reader<SByte>._invoke = (s) => { return (SByte)s.ToInteger(); };
                Reader<Int16>._invoke = (s) => { return (Int16)s.ToInteger(); };
                Reader<UInt16>._invoke = (s) => { return (UInt16)s.ToInteger(); };
                Reader<Int32>._invoke = (s) => { return s.ToInteger(); };
                // Pairs with the writer's cast: UInt32 4294967295 is written as Int32 -1 and cast
                // back to 4294967295 here.
                Reader<UInt32>._invoke = (s) => { return (UInt32)s.ToInteger(); };
                Reader<String>._invoke = (s) => { return (String)s.ToString(); };
                Reader<Single>._invoke = (s) => { return (Single)s.ToNumber(); };
                Reader<Double>._invoke = (s) => { return s.ToNumber(); };
                Reader<DataTableEx>._invoke = (s) => { return (DataTableEx)s.ToTable(); };
                // Returns only user data, so Get<object> on an Integer or String entry gives null
                // rather than a boxed value.
                Reader<object>._invoke = (s) => { return s.ToUserData(); };
                // The Unity struct readers copy the payload straight from _val instead of calling
                // Value.Get, with the same kind checks and fallbacks.
                Reader<Vector2>._invoke = (s) => { return s.valueType == DataType.Vector2 ? s._val.vec2 : Vector2.zero; };
                Reader<Vector3>._invoke = (s) => { return s.valueType == DataType.Vector3 ? s._val.vec3 : Vector3.zero; };
                Reader<Vector4>._invoke = (s) => { return s.valueType == DataType.Vector4 ? s._val.vec4 : Vector4.zero; };
                Reader<Quaternion>._invoke = (s) => { return s.valueType == DataType.Quaternion ? s._val.quat : Quaternion.identity; };
                Reader<Color>._invoke = (s) => { return s.valueType == DataType.Color4f ? s._val.color4f : new Color(); };
                Reader<Color32>._invoke = (s) => { return s.valueType == DataType.Color32 ? s._val.color32 : new Color32(); };
            }
            public static void DoInit()
            {
            }
        }
        internal static class WriterInit
        {
            static WriterInit()
            {
                Writer<Boolean>._invoke = (s, val) => { s.Set(val); };
                // Every integral type, including Char, is cast to Int32 and stored as Integer. A
                // Char keeps its UTF-16 code, so 'A' stores 65.
                Writer<Char>._invoke = (s, val) => { s.Set((Int32)val); };
                Writer<Byte>._invoke = (s, val) => { s.Set((Int32)val); };
                Writer<SByte>._invoke = (s, val) => { s.Set((Int32)val); };
                Writer<Int16>._invoke = (s, val) => { s.Set((Int32)val); };
                Writer<UInt16>._invoke = (s, val) => { s.Set((Int32)val); };
                Writer<Int32>._invoke = (s, val) => { s.Set((Int32)val); };
                // UInt32 values above Int32.MaxValue wrap to negative numbers, which GetInteger
                // and GetNumber then report as negative; only Reader<UInt32> casts them back.
                Writer<UInt32>._invoke = (s, val) => { s.Set((Int32)val); };
                Writer<String>._invoke = (s, val) => { s.Set((String)val); };
                Writer<Single>._invoke = (s, val) => { s.Set((Double)val); };
                Writer<Double>._invoke = (s, val) => { s.Set(val); };
                Writer<DataTableEx>._invoke = (s, val) => { s.Set(val); };
                // The writer is chosen by the static type T, so Set<object>(name, "abc") stores
                // user data rather than a String, and GetString then gives String.Empty.
                Writer<object>._invoke = (s, val) => { s.SetUserData(val); };
                Writer<Vector2>._invoke = (s, val) => { s.Set(val); };
                Writer<Vector3>._invoke = (s, val) => { s.Set(val); };
                Writer<Vector4>._invoke = (s, val) => { s.Set(val); };
                Writer<Quaternion>._invoke = (s, val) => { s.Set(val); };
                Writer<Color>._invoke = (s, val) => { s.Set(val); };
                Writer<Color32>._invoke = (s, val) => { s.Set(val); };
            }
            public static void DoInit()
            {
            }
        }

        /// <summary>
        /// Named entries. Only Set&lt;T&gt;(String) recreates the dictionary through _CheckTable;
        /// every other member uses it directly.
        /// </summary>
        private Dictionary<String, Value> m_table = new Dictionary<string, Value>();
        /// <summary>
        /// Positional entries. A slot can be null where Set&lt;T&gt;(Int32) grew the list past its
        /// end, and GetValue returns null for such a slot just as for an out-of-range index.
        /// </summary>
        private List<Value> m_array = new List<Value>();

        private void _CheckTable()
        {
            if (m_table == null) m_table = new Dictionary<string, Value>();
        }

        private void _CheckArray()
        {
            if (m_array == null) m_array = new List<Value>();
        }

        /// <summary>
        /// A null name makes the dictionary lookup throw ArgumentNullException. The result is the
        /// stored Value object itself, so changes made through it affect the table.
        /// </summary>
        public Value GetValue(String name)
        {
            Value val = null;
            if (m_table.TryGetValue(name, out val)) 
                return val;
            return null;
        }
        /// <summary>
        /// Negative and out-of-range indexes return null instead of throwing.
        /// </summary>
        public Value GetValue(Int32 index)
        {
            if (m_array.Count > index && index >= 0) return m_array[index];
            return null;
        }

        /// <summary>
        /// These getters differ from the Value conversions only for a missing entry, which gives 0,
        /// false, String.Empty or null.
        /// </summary>
        public Int32 GetInteger(String name)
        {
            Value val = GetValue(name);
            if (val != null) return val.ToInteger();
            return 0;
        }
        public Int32 GetInteger(Int32 index)
        {
            Value val = GetValue(index);
            if (val != null) return val.ToInteger();
            return 0;
        }

        public Double GetNumber(String name)
        {
            Value val = GetValue(name);
            if (val != null) return val.ToNumber();
            return 0;
        }
        public Double GetNumber(Int32 index)
        {
            Value val = GetValue(index);
            if (val != null) return val.ToNumber();
            return 0;
        }

        public Boolean GetBoolean(String name)
        {
            Value val = GetValue(name);
            if (val != null) return val.ToBoolean();
            return false;
        }
        public Boolean GetBoolean(Int32 index)
        {
            Value val = GetValue(index);
            if (val != null) return val.ToBoolean();
            return false;
        }

        /// <summary>
        /// Can still return null when the entry was written by Set&lt;String&gt; with a null
        /// string.
        /// </summary>
        public String GetString(String name)
        {
            Value val = GetValue(name);
            if (val != null) return val.ToString();
            return String.Empty;
        }
        public String GetString(Int32 index)
        {
            Value val = GetValue(index);
            if (val != null) return val.ToString();
            return String.Empty;
        }

        public object GetUserData(String name)
        {
            Value val = GetValue(name);
            if (val != null) return val.ToUserData();
            return null;
        }
        public object GetUserData(Int32 index)
        {
            Value val = GetValue(index);
            if (val != null) return val.ToUserData();
            return null;
        }

        public DataTableEx GetTable(String name)
        {
            Value val = GetValue(name);
            if (val != null) return val.ToTable();
            return null;
        }
        public DataTableEx GetTable(Int32 index)
        {
            Value val = GetValue(index);
            if (val != null) return val.ToTable();
            return null;
        }

        /// <summary>
        /// Returns true whenever the name exists, even if the stored kind does not match T; for
        /// example, an entry holding "abc" gives true with value 0 when T is int.
        /// </summary>
        public Boolean TryGet<T>(String name, out T value)
        {
            Value val = GetValue(name);
            if (val != null)
            {
                value = Reader<T>.invoke(val);
                return true;
            }
            value = default(T);
            return false;
        }
        /// <summary>
        /// A missing name gives default(T). A present entry is converted or defaulted by
        /// Reader&lt;T&gt;, whose fallback can throw for unregistered value types.
        /// </summary>
        public T Get<T>(String name)
        {
            Value val = GetValue(name);
            if (val != null)
                return Reader<T>.invoke(val);
            return default(T);
        }
        public T Get<T>(Int32 index)
        {
            Value val = GetValue(index);
            if (val != null)
                return Reader<T>.invoke(val);
            return default(T);
        }

        /// <summary>
        /// An existing Value is updated in place rather than replaced. Earlier references from
        /// GetValue therefore see the new content, and its kind may change, for example from
        /// Integer to String.
        /// </summary>
        public void Set<T>(String name, T value)
        {
            _CheckTable();
            Value val = null;
            if (m_table.TryGetValue(name, out val))
                Writer<T>.invoke(val, value);
            else
            {
                val = new Value();
                Writer<T>.invoke(val, value);
                m_table.Add(name, val);
            }
        }
        /// <summary>
        /// Grows the list so index becomes valid. With Count 2 and index 4, len is 4 - 2 + 1 = 3,
        /// three nulls are appended and Count becomes 5, while slots 2 and 3 stay null. For an
        /// index already inside the list, len is zero or negative and nothing is added. Only a
        /// negative index returns false.
        /// </summary>
        public Boolean Set<T>(Int32 index, T value)
        {
            if (index < 0) return false;
            int len = index - m_array.Count + 1;
            for(int i = 0; i < len; ++i)
                m_array.Add(null);
            var val = m_array[index];
            if(val == null)
                m_array[index] = val = new Value();
            Writer<T>.invoke(val, value);
            return true;
        }

        /// <summary>
        /// With the default Nil, it asks whether the entry exists and holds anything. With any
        /// other type it needs an exact match, so an Integer entry is not reported for
        /// DataType.Double. A Nil entry never matches, which is how a slot cleared by Remove(Int32)
        /// reads as absent.
        /// </summary>
        public Boolean Contains(String name, DataType type = DataType.Nil)
        {
            Value val = GetValue(name);
            if (val != null)
                return val.valueType == type && type != DataType.Nil || 
                    type == DataType.Nil && val.valueType != DataType.Nil;
            return false;
        }
        public Boolean Contains(Int32 index, DataType type = DataType.Nil)
        {
            Value val = GetValue(index);
            if (val != null)
                return val.valueType == type && type != DataType.Nil || 
                    type == DataType.Nil && val.valueType != DataType.Nil;
            return false;
        }

        /// <summary>
        /// Unlike Set&lt;T&gt;, an existing name is left untouched and false is returned.
        /// </summary>
        public Boolean Add<T>(String name, T value)
        {
            if (m_table.ContainsKey(name)) return false;
            Value val = new Value();
            Writer<T>.invoke(val, value);
            m_table.Add(name, val);
            return true;
        }
        /// <summary>
        /// Returns a copy of the keys, so the caller may add or remove entries while iterating it.
        /// </summary>
        public List<String> GetTableKeys()
        {
            if (m_table == null || m_table.Keys == null) return null;
            return new List<String>(m_table.Keys);
        }
        public void ClearArray()
        {
            m_array.Clear();
        }
        public void ClearTable()
        {
            m_table.Clear();
        }
        public void Clear()
        {
            m_array.Clear();
            m_table.Clear();
        }
        public Int32 GetArrayCount()
        {
            return m_array.Count;
        }
        public Int32 GetTableCount()
        {
            return m_table.Count;
        }
        /// <summary>
        /// Behaves exactly like Set&lt;T&gt;(Int32): it overwrites an occupied slot and grows the
        /// list when needed.
        /// </summary>
        public Boolean Add<T>(int index, T value)
        {
            return Set(index, value);
        }
        public Boolean Remove(String name)
        {
            return m_table.Remove(name);
        }
        /// <summary>
        /// The slot is replaced with a Nil Value rather than removed. Later indexes keep their
        /// positions, GetArrayCount is unchanged, and Contains then reports false for that index.
        /// </summary>
        public Boolean Remove(Int32 index)
        {
            if (m_array != null && m_array.Count > index && index >= 0)
            {
                m_array[index] = new Value();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Named entries come first, in the dictionary's enumeration order, each line indented by
        /// level tabs, and nested tables recurse with level + 1. If a = 1 and a nested b holding c
        /// = 2 are enumerated in that order, the output is "a = 1\nb:\n\tc = 2\n\n"; the final
        /// newline comes from the "{0}\n" wrapper around the nested dump.
        /// </summary>
        internal string ToString(int level)
        {
            var sb = new StringBuilder();
            foreach(var a in m_table)
            {
                var key = a.Key;
                var val = a.Value;
                if(level > 0)
                    sb.Append('\t', level);
                if(val.valueType != DataType.Table)
                    sb.Append(String.Format("{0} = {1}\n", key, val.ToString()));
                else
                {
                    var tb = val.ToTable();
                    sb.Append(String.Format("{0}:\n", key));
                    sb.Append(String.Format("{0}\n", tb.ToString(level + 1)));
                }
            }

            // Array entries follow after a blank line and are printed as [i] = value.
            if (m_array.Count > 0)
            {
                sb.Append('\n');
                for (int i = 0; i < m_array.Count; ++i)
                {
                    var val = m_array[i];
                    // The tabs are appended before the skip test, so a null or Nil slot still
                    // leaves its indentation in the output.
                    if (level > 0)
                        sb.Append('\t', level);
                    if(val == null || val.valueType == DataType.Nil) continue;

                    if (val.valueType != DataType.Table)
                        sb.Append(String.Format("[{0}] = {1}\n", i, val.ToString()));
                    else
                    {
                        var tb = val.ToTable();
                        sb.Append(String.Format("[{0}]:\n", i));
                        sb.Append(String.Format("{0}\n", tb.ToString(level + 1)));
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Hides object.ToString just as Value.ToString does, so it runs only when called on a
        /// variable typed DataTableEx.
        /// </summary>
        public new String ToString()
        {
            return ToString(0);
        }
    }
}
