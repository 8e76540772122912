/*
 * Stores an entity's properties as Common.DataTable.Value entries keyed by integer id, with typed
 * get and set. The static Reader<T> and Writer<T> classes hold per-type converters. The first use
 * of either class fills in converters for primitive types, string, DataTable and object. Any other
 * type falls back to storing the value as user data. Writes notify the owning entity. Reads of an
 * absent id give default(T).
 */
using System;
using System.Collections.Generic;

namespace PelroTo
{
    public class EntityPropertySet : EntityComponent
    {
        protected Dictionary<int, Common.DataTable.Value> m_props =
            new Dictionary<int, Common.DataTable.Value>();

        public Dictionary<int, Common.DataTable.Value> props
        {
            get
            {
                return m_props;
            }
        }

        /// <summary>
        /// The Value is created on the first write to an id and then overwritten in place. Any
        /// exception from OnPropertyChanged is swallowed, including one from a null owner, so the
        /// value stays stored even when notification fails. The change argument passed is always 0.
        /// </summary>
        protected void SetBasePropsValue<T>(int id, T value)
        {
            Common.DataTable.Value val = null;
            if (!m_props.TryGetValue(id, out val))
            {
                val = new Common.DataTable.Value();
                m_props.Add(id, val);
            }
            Writer<T>.invoke(val, value);
            try
            {
                owner.OnPropertyChanged(id, 0);
            }
            catch (Exception)
            { }
        }

        //不允许读取NULL，需要读NULL用ExistsProperty
        protected T GetBasePropsValue<T>(int id)
        {
            // A missing id and a null entry both give default(T), so a stored 0 or false cannot be
            // told apart from an absent property here.
            Common.DataTable.Value val = null;
            if (m_props.TryGetValue(id, out val) && val != null)
            {
                return Reader<T>.invoke(val);
            }
            return default(T);
        }

        /// <summary>
        /// Uses _invoke when a converter is registered. Otherwise _default casts the stored user
        /// data to T, and that cast throws if the stored object is not a T.
        /// </summary>
        public class Reader<T>
        {
            internal static Func<Common.DataTable.Value, T> _invoke = null;
            internal static Func<Common.DataTable.Value, T> _default =
                (val) => (T)(object)val.ToUserData();

            static Reader()
            {
                // Touching ReaderInit runs its static constructor, which registers the built-in
                // converters for every Reader<X>. Any Reader<T> therefore has them in place before
                // its invoke is first read.
                ReaderInit.DoInit();
            }

            public static Func<Common.DataTable.Value, T> invoke
            {
                get
                {
                    return _invoke ?? _default;
                }
            }
        }

        internal static class ReaderInit
        {
            static ReaderInit()
            {
                Reader<bool>._invoke = s => s.ToBoolean();
                // Small integer types are read through ToInteger with C#'s default unchecked cast;
                // for example, a stored 300 read as byte gives 44.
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
                // A float is stored widened to double (see Writer<float>) and narrowed back here.
                Reader<float>._invoke = s => (float)s.ToNumber();
                Reader<double>._invoke = s => s.ToNumber();
                Reader<Common.DataTable>._invoke = s => s.ToTable();
                Reader<object>._invoke = s => s.ToUserData();
            }

            public static void DoInit()
            {
            }
        }

        /// <summary>
        /// For types with no registered writer, _default stores the value as user data, which
        /// Reader&lt;T&gt;._default later casts back.
        /// </summary>
        public class Writer<T>
        {
            internal static Action<Common.DataTable.Value, T> _invoke = null;
            internal static Action<Common.DataTable.Value, T> _default =
                (val, value) => val.SetUserData(value);

            static Writer()
            {
                WriterInit.DoInit();
            }

            public static Action<Common.DataTable.Value, T> invoke
            {
                get
                {
                    return _invoke ?? _default;
                }
            }
        }

        internal static class WriterInit
        {
            static WriterInit()
            {
                Writer<bool>._invoke = (s, v) => s.Set(v);
                // Char and small integers widen to int. Uint and ulong are cast to their signed
                // counterparts: 3000000000u is stored as -1294967296, and Reader<uint> casts it
                // back to 3000000000.
                Writer<char>._invoke = (s, v) => s.Set((int)v);
                Writer<byte>._invoke = (s, v) => s.Set((int)v);
                Writer<sbyte>._invoke = (s, v) => s.Set((int)v);
                Writer<short>._invoke = (s, v) => s.Set((int)v);
                Writer<ushort>._invoke = (s, v) => s.Set((int)v);
                Writer<int>._invoke = (s, v) => s.Set(v);
                Writer<uint>._invoke = (s, v) => s.Set((int)v);
                Writer<long>._invoke = (s, v) => s.Set(v);
                Writer<ulong>._invoke = (s, v) => s.Set((long)v);
                Writer<string>._invoke = (s, v) => s.Set(v);
                Writer<float>._invoke = (s, v) => s.Set((double)v);
                Writer<double>._invoke = (s, v) => s.Set(v);
                Writer<Common.DataTable>._invoke = (s, v) => s.Set(v);
                Writer<object>._invoke = (s, v) => s.SetUserData(v);
            }

            public static void DoInit()
            {
            }
        }

        /// <summary>
        /// Returns an empty string unless a subclass overrides it.
        /// </summary>
        public virtual string Dump()
        {
            return _Dump();
        }

        private string _Dump()
        {
            return string.Empty;
        }
    }
}
