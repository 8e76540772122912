/*
 * Converts C# values to and from Lua tables on a UniLua state, so they can be stored as named
 * fields or array entries of a parent table. Built-in primitives and strings are stored directly,
 * enums as their name strings, and any other type as a nested table made by a per-type converter.
 * Converters come either from the typed static delegates of the nested generic classes, filled in
 * by the static constructor for several Unity value types, or from untyped delegates registered by
 * type at runtime; the typed delegate wins when both exist. Writers build a temporary table, fill
 * it, store it in the parent and then remove it from the stack. Readers fetch a LuaTable
 * reference, push it through TableToStack, read its elements and remove it in a finally block, so
 * the Lua stack height is the same before and after each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using UniLua;
using UniLuax;
using LuaTable = UniLuax.LuaTable;
using static UniLuax.LuaTinker;

namespace Common {
    /// <summary>
    /// lua序列化
    /// </summary>
    public static class LuaSerializer {
        /// <summary>
        /// 自带类型
        /// </summary>
        static HashSet<Type> m_buildInTypes = new HashSet<Type>();
        /// <summary>
        /// 指定类型序列号函数
        /// </summary>
        static Dictionary<Type, Func<ILuaState, object, Table>> m_userDataSers = new Dictionary<Type, Func<ILuaState, object, Table>>();
        /// <summary>
        /// 指定类型反序列号函数
        /// </summary>
        static Dictionary<Type, Func<Table, object>> m_userDataDers = new Dictionary<Type, Func<Table, object>>();

        /// <summary>
        /// Fills the built-in set that picks the branch in every read and write method: a type in
        /// the set is passed straight to Get/Set, and any type not in it that is not an enum goes
        /// through the user-data converters. It then installs typed converters for Unity structs as
        /// flat arrays whose positions match between each serializer and its deserializer.
        /// </summary>
        static LuaSerializer() {
            m_buildInTypes.Add(typeof(byte));
            m_buildInTypes.Add(typeof(sbyte));
            m_buildInTypes.Add(typeof(short));
            m_buildInTypes.Add(typeof(ushort));
            m_buildInTypes.Add(typeof(int));
            m_buildInTypes.Add(typeof(uint));
            m_buildInTypes.Add(typeof(float));
            m_buildInTypes.Add(typeof(double));
            m_buildInTypes.Add(typeof(string));
            m_buildInTypes.Add(typeof(bool));
            m_buildInTypes.Add(typeof(char));
            m_buildInTypes.Add(typeof(Table));
            m_buildInTypes.Add(typeof(LuaTable));

            // Vector2 uses positions 0 and 1; on read, a missing position yields 0, so an empty
            // table becomes Vector2(0, 0).
            UserDataSerializer<Vector2>._invoke = (L, value) => {
                Table table = new Table(L);
                table.ArraySet(0, (float)value.x);
                table.ArraySet(1, (float)value.y);
                return table;
            };

            UserDataSerializer<Vector3>._invoke = (L, value) => {
                Table table = new Table(L);
                table.ArraySet(0, (float)value.x);
                table.ArraySet(1, (float)value.y);
                table.ArraySet(2, (float)value.z);
                return table;
            };

            UserDataSerializer<Vector4>._invoke = (L, value) => {
                Table table = new Table(L);
                table.ArraySet(0, (float)value.x);
                table.ArraySet(1, (float)value.y);
                table.ArraySet(2, (float)value.z);
                table.ArraySet(3, (float)value.w);
                return table;
            };

            UserDataSerializer<Quaternion>._invoke = (L, value) => {
                Table table = new Table(L);
                table.ArraySet(0, (float)value.x);
                table.ArraySet(1, (float)value.y);
                table.ArraySet(2, (float)value.z);
                table.ArraySet(3, (float)value.w);
                return table;
            };

            UserDataSerializer<Color>._invoke = (L, value) => {
                Table table = new Table(L);
                table.ArraySet(0, (float)value.r);
                table.ArraySet(1, (float)value.g);
                table.ArraySet(2, (float)value.b);
                table.ArraySet(3, (float)value.a);
                return table;
            };

            // Rect is stored as xMin, yMin, width, height, the same order as the Rect(x, y, width,
            // height) constructor used on read; Rect(2, 3, 10, 5) becomes [2, 3, 10, 5] and back.
            UserDataSerializer<Rect>._invoke = (L, value) => {
                Table table = new Table(L);
                table.ArraySet(0, (float)value.xMin);
                table.ArraySet(1, (float)value.yMin);
                table.ArraySet(2, (float)value.width);
                table.ArraySet(3, (float)value.height);
                return table;
            };

            // Keyframe takes five positions, with tangentMode stored as an int at position 2 and
            // read back with ArrayGet<int>.
            UserDataSerializer<Keyframe>._invoke = (L, value) => {
                Table table = new Table(L);
                table.ArraySet(0, (float)value.time);
                table.ArraySet(1, (float)value.value);
                table.ArraySet(2, (int)value.tangentMode);
                table.ArraySet(3, (float)value.inTangent);
                table.ArraySet(4, (float)value.outTangent);
                return table;
            };

            // AnimationCurve is a keyed table rather than an array: two wrap modes under fixed
            // names plus a nested "keys" array. Each key goes through the Keyframe converter
            // above, because Keyframe is neither built-in nor an enum. A curve with no keys writes
            // no "keys" field.
            UserDataSerializer<AnimationCurve>._invoke = (L, value) => {
                Table table = new Table(L);
                table.Set<WrapMode>("postWrapMode", value.postWrapMode);
                table.Set<WrapMode>("preWrapMode", value.preWrapMode);
                LuaSerializer.SetTableValues(table, "keys", value.keys);
                return table;
            };

            UserDataDeserializer<Vector2>._invoke = (table) => {
                return new Vector2(table.ArrayGet<float>(0, 0), table.ArrayGet<float>(1, 0));
            };

            UserDataDeserializer<Vector3>._invoke = (table) => {
                return new Vector3(table.ArrayGet<float>(0, 0), table.ArrayGet<float>(1, 0), table.ArrayGet<float>(2, 0));
            };

            UserDataDeserializer<Vector4>._invoke = (table) => {
                return new Vector4(table.ArrayGet<float>(0, 0), table.ArrayGet<float>(1, 0), table.ArrayGet<float>(2, 0), table.ArrayGet<float>(3, 0));
            };

            UserDataDeserializer<Quaternion>._invoke = (table) => {
                return new Quaternion(table.ArrayGet<float>(0, 0), table.ArrayGet<float>(1, 0), table.ArrayGet<float>(2, 0), table.ArrayGet<float>(3, 0));
            };

            UserDataDeserializer<Color>._invoke = (table) => {
                return new Color(table.ArrayGet<float>(0, 0), table.ArrayGet<float>(1, 0), table.ArrayGet<float>(2, 0), table.ArrayGet<float>(3, 0));
            };

            UserDataDeserializer<Rect>._invoke = (table) => {
                return new Rect(table.ArrayGet<float>(0, 0), table.ArrayGet<float>(1, 0), table.ArrayGet<float>(2, 0), table.ArrayGet<float>(3, 0));
            };

            UserDataDeserializer<Keyframe>._invoke = (table) => {
                Keyframe keyframe = new Keyframe();
                keyframe.time = table.ArrayGet<float>(0, 0);
                keyframe.value = table.ArrayGet<float>(1, 0);
                keyframe.tangentMode = table.ArrayGet<int>(2, 0);
                keyframe.inTangent = table.ArrayGet<float>(3, 0);
                keyframe.outTangent = table.ArrayGet<float>(4, 0);
                return keyframe;
            };

            UserDataDeserializer<AnimationCurve>._invoke = (table) => {
                AnimationCurve curve = new AnimationCurve();
                curve.postWrapMode = (WrapMode)table.Get<WrapMode>("postWrapMode", 0);
                curve.preWrapMode = (WrapMode)table.Get<WrapMode>("preWrapMode", 0);
                // ReadTableValues returns null when "keys" is absent.
                curve.keys = LuaSerializer.ReadTableValues<Keyframe>(table, "keys");
                return curve;
            };
        }

        /// <summary>
        /// Pushes the referenced table onto the Lua stack and wraps the stack top (-1) as a Table.
        /// The LuaTable reference is disposed on every path, and the finally block resets the stack
        /// to its height on entry, one slot higher if the push worked, so only the pushed table
        /// stays. Returns null for a null or invalid reference or a failed push. A non-null result
        /// must be removed by the caller.
        /// </summary>
        public static Table TableToStack(LuaTable table) {
            if (table == null || table.valid != true) { return null; }
            var L = table.L;
            int top = L.GetTop();
            try {
                if (table.PushToStack()) {
                    // Raising the saved height keeps the pushed table when SetTop runs in the
                    // finally block.
                    ++top;
                    return new Table(table.L, -1);
                }
            } finally {
                table.Dispose();
                L.SetTop(top);
            }
            return null;
        }

        /// <summary>
        /// 设置数组值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="table"></param>
        /// <param name="name"></param>
        /// <param name="values"></param>
        /// <param name="index"></param>
        public static void SetTableValues<T>(this Table table, string name, T[] values, int index = -1) {
            // A null or empty array writes nothing, so the key stays absent. Reading it back gives
            // null from ReadTableValues and an empty list from ReadTableValueList.
            if (values == null || values.Length == 0) { return; }
            Table arrayValues = new Table(table.L);
            Type t = typeof(T);
            // The branch is chosen once from the static type T, not from each element's runtime
            // type.
            if (m_buildInTypes.Contains(t)) {
                for (int i = 0; i < values.Length; ++i) {
                    arrayValues.ArraySet(i, values[i]);
                }
            } else if (t.IsEnum) {
                for (int i = 0; i < values.Length; ++i) {
                    // Enums are stored by name. A value with no defined name comes out of ToString
                    // as its number, which Enum.Parse also accepts on read.
                    arrayValues.ArraySet(i, values[i].ToString());
                }
            } else {
                for (int i = 0; i < values.Length; ++i) {
                    // An element whose type has no converter gets null and is skipped, which
                    // leaves a gap at position i. The element table is removed right after being
                    // stored so the stack does not grow with the array.
                    Table t1 = UserDataSerializer<T>.Invoke(arrayValues.L, values[i]);
                    if (t1 != null) {
                        arrayValues.ArraySet(i, t1);
                        t1.Remove();
                    }
                }
            }
            // A non-negative index takes precedence, and name is then ignored.
            if (index >= 0) {
                // Like the List overload, this uses ArraySet for the index key.
                table.ArraySet(index, arrayValues);
            } else {
                table.Set(name, arrayValues);
            }
            // Pops the temporary array table created above. The parent keeps its own reference to
            // it.
            arrayValues.Remove();
        }

        /// <summary>
        /// 设置table数组值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="table"></param>
        /// <param name="name"></param>
        /// <param name="values"></param>
        public static void SetTableValues<T>(this Table table, string name, List<T> values, int index = -1) {
            // Same as the array overload, but reads Count and indexes the list.
            if (values == null || values.Count == 0) { return; }
            Table arrayValues = new Table(table.L);
            Type t = typeof(T);
            if (m_buildInTypes.Contains(t)) {
                for (int i = 0; i < values.Count; ++i) {
                    arrayValues.ArraySet(i, values[i]);
                }
            } else if (t.IsEnum) {
                for (int i = 0; i < values.Count; ++i) {
                    arrayValues.ArraySet(i, values[i].ToString());
                }
            } else {
                for (int i = 0; i < values.Count; ++i) {
                    Table t1 = UserDataSerializer<T>.Invoke(arrayValues.L, values[i]);
                    if (t1 != null) {
                        arrayValues.ArraySet(i, t1);
                        t1.Remove();
                    }
                }
            }
            if (index >= 0) {
                // With index 2 the array lands at array position 2 of the parent, and name is not
                // used.
                table.ArraySet(index, arrayValues);
            } else {
                table.Set(name, arrayValues);
            }
            arrayValues.Remove();
        }

        /// <summary>
        /// 读取数组值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="table"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static List<T> ReadTableValueList<T>(this Table table, string name, int index = -1) {
            Type t = typeof(T);
            List<T> tempValueList = null;
            Table tempTable = null;
            // Here a non-empty name takes precedence over index, which is the opposite order to
            // the writers, where index >= 0 wins.
            if (!string.IsNullOrEmpty(name)) {
                tempTable = TableToStack(table.Get(name, default(LuaTable)));
            } else {
                tempTable = TableToStack(table.ArrayGet(index, default(LuaTable)));
            }
            try {
                if (tempTable != null) {
                    // The Lua length of the table gives the element count, and the list capacity
                    // is set to it.
                    int arrayCount = tempTable.Length;
                    tempValueList = new List<T>(arrayCount);

                    if (m_buildInTypes.Contains(t)) {
                        for (int i = 0; i < arrayCount; ++i) {
                            tempValueList.Add(tempTable.ArrayGet<T>(i, default(T)));
                        }
                    } else if (t.IsEnum) {
                        for (int i = 0; i < arrayCount; ++i) {
                            string tempStr = tempTable.ArrayGet(i, default(string));
                            // Names are parsed case-insensitively. Empty or unparsable entries are
                            // dropped, so the list can be shorter than arrayCount and later
                            // elements shift down.
                            if (!string.IsNullOrEmpty(tempStr)) {
                                try {
                                    tempValueList.Add((T)Enum.Parse(t, tempStr, true));
                                } catch (Exception) { }
                            }
                        }
                    } else {
                        for (int i = 0; i < arrayCount; ++i) {
                            // Each element table is pushed on its own and removed in the finally
                            // block below, so only the outer table and at most one element sit on
                            // the stack at once.
                            Table elementTable = TableToStack(tempTable.ArrayGet(i, default(LuaTable)));
                            if (elementTable != null) {
                                try {
                                    // A converter that throws, or a cast that fails, drops that
                                    // element without stopping the loop.
                                    tempValueList.Add(UserDataDeserializer<T>.Invoke(elementTable));
                                }
                                catch (Exception) { }
                                finally { elementTable.Remove(); }
                            }
                        }
                    }
                    return tempValueList;
                }
            }
            finally { if (tempTable != null) { tempTable.Remove(); } }
            // A missing or non-table field gives an empty list rather than null.
            return new List<T>(0);
        }

        /// <summary>
        /// 读取数组值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="table"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static T[] ReadTableValues<T>(this Table table, string name, int index = -1) {
            Type t = typeof(T);
            T[] tempValueArray = null;
            Table tempTable = null;
            if (!string.IsNullOrEmpty(name)) {
                tempTable = TableToStack(table.Get(name, default(LuaTable)));
            } else {
                tempTable = TableToStack(table.ArrayGet(index, default(LuaTable)));
            }
            try {
                if (tempTable != null) {
                    int arrayCount = tempTable.Length;
                    // Unlike the list reader, this one keeps every position: entries that fail to
                    // parse or convert keep default(T), so the result length always equals the
                    // table length.
                    tempValueArray = new T[arrayCount];

                    if (m_buildInTypes.Contains(t)) {
                        for (int i = 0; i < arrayCount; ++i) {
                            tempValueArray[i] = tempTable.ArrayGet<T>(i, default(T));
                        }
                    } else if (t.IsEnum) {
                        for (int i = 0; i < arrayCount; ++i) {
                            string tempStr = tempTable.ArrayGet(i, default(string));
                            if (!string.IsNullOrEmpty(tempStr)) {
                                try {
                                    // Entries that are empty or fail to parse keep default(T) in
                                    // the array instead of being dropped.
                                    tempValueArray[i] = (T)Enum.Parse(t, tempStr, true);
                                } catch (Exception) { }
                            }
                        }
                    } else {
                        for (int i = 0; i < arrayCount; ++i) {
                            Table elementTable = TableToStack(tempTable.ArrayGet(i, default(LuaTable)));
                            if (elementTable != null) {
                                try {
                                    tempValueArray[i] = UserDataDeserializer<T>.Invoke(elementTable);
                                }
                                catch (Exception) { }
                                finally { elementTable.Remove();}
                            }
                        }                        
                    }
                    return tempValueArray;
                }
            }
            finally { if (tempTable != null) { tempTable.Remove(); } }
            // A missing or non-table field gives null here, while ReadTableValueList gives an
            // empty list.
            return null;
        }

        /// <summary>
        /// Reads one value under name, or at index when name is empty. Enum parse failures and
        /// missing entries return default(T).
        /// </summary>
        public static T ReadTableValue<T>(this Table table, string name, int index = -1) {
            Type t = typeof(T);
            if (m_buildInTypes.Contains(t)) {
                if (!string.IsNullOrEmpty(name)) { return table.Get<T>(name, default(T)); }
                else { return table.ArrayGet<T>(index, default(T)); }
            } else if (t.IsEnum) {
                // Built-in values and enums pick the name path first, but the user-data branch
                // below picks index first when it is non-negative.
                string enumName = string.Empty;
                // The index path uses ArrayGet, like the built-in branch.
                if (!string.IsNullOrEmpty(name)) { enumName = table.Get(name, default(string)); } else { enumName = table.ArrayGet(index, default(string)); }
                if (!string.IsNullOrEmpty(enumName)) {
                    try {
                        // Parsing is case-insensitive, so a stored "Loop" or "loop" both give
                        // WrapMode.Loop.
                        object enumValue = Enum.Parse(t, enumName, true);
                        return (T)enumValue;
                    } catch (Exception) { }
                }
            } else {
                Table tempTable = null;
                try {
                    if (index >= 0) {
                        // The nested table is pushed only for the duration of the converter call
                        // and removed in the finally block even if the converter throws.
                        tempTable = TableToStack(table.ArrayGet(index, default(LuaTable)));
                    } else {
                        tempTable = TableToStack(table.Get(name, default(LuaTable)));
                    }
                    // A type with no converter of either kind yields default(T) from Invoke.
                    if (tempTable != null) { return UserDataDeserializer<T>.Invoke(tempTable); }
                }
                finally {
                    if (tempTable != null) { tempTable.Remove(); }
                }
            }
            return default(T);
        }

        public static void SetTableValue<T>(this Table table, string name, T value, int index = -1) {
            // A null value, or a null or empty string, writes nothing and leaves any existing
            // entry under that key unchanged.
            if (value == null) { return; }
            Type t = typeof(T);
            if (m_buildInTypes.Contains(t)) {
                if (t == typeof(string)) {
                    string str = value as string;
                    if (string.IsNullOrEmpty(str)) { return; }
                }
                if (index >= 0) { table.ArraySet(index, value); } else { table.Set(name, value); }
            } else if (t.IsEnum) {
                if (index >= 0) { table.ArraySet(index, value.ToString()); } else { table.Set(name, value.ToString()); }
            } else {
                // A type with no converter returns null here, so nothing is written. Otherwise the
                // temporary table is popped after being stored.
                Table tempTable = UserDataSerializer<T>.Invoke(table.L, value);
                if (tempTable != null) {
                    if (index >= 0) { table.ArraySet(index, tempTable); } else { table.Set(name, tempTable); }
                    tempTable.Remove();
                }
            }
        }

        /// <summary>
        /// Registering again for the same type replaces the earlier delegate. The registry is
        /// consulted only when UserDataSerializer&lt;T&gt; has no typed delegate, so registering
        /// for a type set up in the static constructor, such as Vector3, has no effect.
        /// </summary>
        public static void RegisterUserDataSerializer<T>(Func<ILuaState, object, Table> func) {
            if (!m_userDataSers.ContainsKey(typeof(T))) {
                m_userDataSers.Add(typeof(T), func);
            } else {
                m_userDataSers[typeof(T)] = func;
            }
        }

        /// <summary>
        /// Same replace-on-duplicate rule as the serializer registry, with the same precedence for
        /// the typed delegate.
        /// </summary>
        public static void RegisterUserDataDeserializer<T>(Func<Table, object> func) {
            if (!m_userDataDers.ContainsKey(typeof(T))) {
                m_userDataDers.Add(typeof(T), func);
            } else {
                m_userDataDers[typeof(T)] = func;
            }
        }

        /// <summary>
        /// Each closed type, such as UserDataSerializer&lt;Vector3&gt;, has its own static _invoke
        /// field, so typed converters are found without a dictionary lookup. If there is no typed
        /// converter, Invoke falls back to the registry and boxes the value for the object-typed
        /// delegate.
        /// </summary>
        public class UserDataSerializer<T> {
            internal static Func<ILuaState, T, Table> _invoke;
            public static Table Invoke(ILuaState L, T value) {
                if (_invoke != null) { return _invoke(L, value); }
                Type t = typeof(T);
                Func<ILuaState, object, Table> tempfunc = null;
                if (m_userDataSers.TryGetValue(t, out tempfunc)) {
                    return tempfunc(L, value);
                }
                return null;
            }
        }

        /// <summary>
        /// Looked up the same way as the serializer: the typed delegate first, then the registry,
        /// then default(T).
        /// </summary>
        public class UserDataDeserializer<T> {
            internal static Func<Table, T> _invoke;
            public static T Invoke(Table table) {
                if (_invoke != null) { return _invoke(table); }
                Type t = typeof(T);
                Func<Table, object> tempfunc = null;
                if (m_userDataDers.TryGetValue(t, out tempfunc)) {
                    // The registered delegate's result is cast to T, so a delegate returning
                    // another type throws InvalidCastException, which the array and list readers
                    // catch and skip.
                    return (T)tempfunc(table);
                }
                return default(T);
            }
        }
    }
}
