/*
 * Marshals values between C# and a UniLua state, and gives Lua scripts a library, registered under
 * LIB_NAME, that exposes C# classes and enums by name. GPush/GRead and the Push/Read overloads
 * convert values in both directions, and Table wraps a table that sits on the Lua stack.
 * DefineClass builds a class metatable whose __index and __newindex closures (MetaGet and MetaSet)
 * look up member descriptors stored as light userdata, following __parent links into base-class
 * metatables. Each metatable is also cached in a registry table keyed by Type.FullName, which lets
 * PushMeta attach it to any object pushed later. The alias bank, type helper and registry
 * reference live in the Context that LuaTasker.GetTinkerContext returns, so Context.Initialize
 * must run before classes are defined or objects are pushed. VCall and RCall call global Lua
 * functions under OnError and put the stack back to its height before the call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Common;
using UniLua;
using DebugTool = System.Diagnostics.Debug;
using Debugger = System.Diagnostics.Debugger;
using Console = System.Console;
using Conditional = System.Diagnostics.ConditionalAttribute;
using FieldInfo = System.Reflection.FieldInfo;
using PropertyInfo = System.Reflection.PropertyInfo;
using UniLua.Tools;

namespace UniLuax
{
    /// <summary>
    /// LuaTinker supported types
    /// </summary>
    public static partial class LuaTinker
    {
        /// <summary>
        /// Context.Initialize passes this name to L_RequireF, and Lua scripts reach the OpenLib
        /// functions (DefineClass, Using and the rest) through it.
        /// </summary>
        public const string LIB_NAME = "LuaTinker";

        #region GPush, GRead

        /// <summary>
        /// Per-type push dispatcher. Each closed GPush&lt;X&gt; has its own static _invoke, so
        /// choosing the conversion is a static field read with no type switch. The static
        /// constructor installs delegates for the primitive and wrapper types listed in it, so
        /// Invoke takes the reflection fallback only for other types.
        /// </summary>
        public class GPush<T>
        {
            /// <summary>
            /// Null for any type that has neither a built-in delegate nor one set through
            /// SetInvoker; Invoke then uses its reference-type or enum fallback.
            /// </summary>
            private static System.Action<ILuaState, T> _invoke;
            public static T _value;
            
            /// <summary>
            /// Because of [Optional], a caller may leave out value and default(T) is pushed. On
            /// every path that returns normally the stack grows by exactly one.
            /// </summary>
            public static void Invoke(ILuaState L, [Optional] T value)
            {
                if (_invoke != null)
                {
                    _invoke(L, value);
                }
                else
                {
                    // Fallback order: reference types become light userdata carrying their class
                    // metatable, enums become their integer value, and any other value type is
                    // rejected.
                    var type = typeof(T);
                    
                    if (type.IsValueType == false)
                    {
                        //处理object类型
                        L.PushLightUserData(value);
                        // The lookup uses the runtime type of value, not T, so a derived object
                        // gets the metatable registered for its own class. value must be non-null
                        // here, because GetType is called on it.
                        if (LuaTinker.PushMeta(L, value.GetType()) == false)
                        {
                            // Raises the message as a Lua error, which unwinds out of this call,
                            // so SetMetaTable below runs only when a metatable was found.
                            L.PushString("Push unknown object to lua: " + value.GetType().Name);
                            L.Error();
                        }

                        // The userdata sits at -2 under the metatable; SetMetaTable pops the
                        // metatable, which leaves just the userdata.
                        L.SetMetaTable(-2);
                    }
                    else if (type.IsEnum)
                    {
                        // Convert.ToInt32 converts the enum's underlying value, so a long or ulong
                        // enum member above int.MaxValue throws OverflowException.
                        L.PushInteger(Convert.ToInt32(value));
                    }
                    else
                    {
                        // Nil is pushed before the throw, so the stack still grows by one slot
                        // when a caller catches the exception.
                        L.PushNil();
                        throw new System.Exception("Not implement GPush for type: " + type.Name);
                    }
                }
            }

            /// <summary>
            /// Installs a custom pusher for T. It can be set only once, and because built-in types
            /// already have their delegate from the static constructor, calling this for one of
            /// them throws as well.
            /// </summary>
            public static void SetInvoker(System.Action<ILuaState, T> f)
            {
                if (_invoke == null)
                {
                    _invoke = f;
                }
                else
                {
                    throw new System.Exception("Can't init twice");
                }
            }
            
            /// <summary>
            /// Whichever GPush&lt;X&gt; is touched first runs this, and each assignment below
            /// touches another closed type whose own static constructor runs first. After that the
            /// assignment sets that type's delegate.
            /// </summary>
            static GPush()
            {
                // Clears the delegate of this closed type. For a built-in T, the matching
                // assignment below sets it again.
                _invoke = default(System.Action<ILuaState, T>);
                _value = default(T);

                GPush<bool>._invoke = (ILuaState L, bool value) => {
                    L.PushBoolean(value);
                };
                GPush<char>._invoke = (ILuaState L, char value) => {
                    // char is pushed as an unsigned number, so 'A' reaches Lua as 65.
                    L.PushUnsigned(value);
                };
                GPush<byte>._invoke = (ILuaState L, byte value) => {
                    L.PushInteger(value);
                };
                GPush<sbyte>._invoke = (ILuaState L, sbyte value) => {
                    L.PushInteger(value);
                };
                GPush<short>._invoke = (ILuaState L, short value) => {
                    L.PushInteger(value);
                };
                GPush<ushort>._invoke = (ILuaState L, ushort value) => {
                    L.PushUnsigned(value);
                };
                GPush<int>._invoke = (ILuaState L, int value) => {
                    L.PushInteger(value);
                };
                GPush<uint>._invoke = (ILuaState L, uint value) => {
                    L.PushUnsigned(value);
                };
                GPush<long>._invoke = (ILuaState L, long value) => {
                    // The cast reinterprets the bits: -1 is pushed as 18446744073709551615.
                    // GRead<long> casts back the same way, so the value round-trips.
                    L.PushUInt64((ulong)value);
                };
                GPush<ulong>._invoke = (ILuaState L, ulong value) => {
                    L.PushUInt64(value);
                };
                GPush<string>._invoke = (ILuaState L, string value) => {
                    L.PushString(value);
                };
                GPush<float>._invoke = (ILuaState L, float value) => {
                    L.PushNumber(value);
                };
                GPush<double>._invoke = (ILuaState L, double value) => {
                    L.PushNumber(value);
                };
                GPush<LuaTinker.Table>._invoke = (ILuaState L, LuaTinker.Table value) => {
                    // Copies the table's current stack slot to the top; the Table wrapper resolves
                    // that slot through Validate.
                    L.PushValue(value.index);
                };
                GPush<UniLua.CSharpFunctionDelegate>._invoke = (ILuaState L, UniLua.CSharpFunctionDelegate value) => {
                    L.PushCSharpFunction(value);
                };
                GPush<LuaFunctor>._invoke = (ILuaState L, LuaFunctor value) => {
                    // The L parameter is not used; the functor pushes itself through its own
                    // PushToStack.
                    value.PushToStack();
                };
                GPush<LuaTable>._invoke = (ILuaState L, LuaTable value) => {
                    value.PushToStack();
                };
            }
        }
        
        /// <summary>
        /// Read-side counterpart of GPush: one static delegate per closed type, filled for the
        /// built-in types by the static constructor. Invoke reads the value at index without
        /// popping it.
        /// </summary>
        public class GRead<T>
        {
            private static System.Func<ILuaState, int, T> _invoke;
            
            /// <summary>
            /// Fallback for types without a delegate: a reference type requires light userdata at
            /// index, an enum is read as an integer, and anything else throws.
            /// </summary>
            public static T Invoke(ILuaState L, int index)
            {
                if (_invoke != null)
                {
                    return _invoke(L, index);
                }
                else
                {
                    var type = typeof(T);
                    
                    if (type.IsValueType == false)
                    {
                        //处理object类型
                        if (L.Type(index) != LuaType.LUA_TLIGHTUSERDATA)
                        {
                            // The hint is about the first argument: calling a method with '.'
                            // instead of ':' leaves no object at that slot.
                            L.PushString("no class at first argument. (forgot ':' expression ?)");
                            L.Error();
                        }

                        // The cast throws InvalidCastException when the userdata holds an object
                        // that is not a T.
                        return (T) L.ToUserData(index);
                    }

                    if (type.IsEnum)
                    {
                        // Unboxing a boxed int straight to an enum type works only when the enum's
                        // underlying type is int; other underlying types throw
                        // InvalidCastException.
                        return (T) (object) L.ToInteger(index);
                    }
                    throw new System.Exception("Not implement GRead for type: " + type.Name);
                }
            }
            
            /// <summary>
            /// Same once-only rule as GPush.SetInvoker: a second call for the same T, or a call for
            /// a built-in type, throws.
            /// </summary>
            public static void SetInvoker(System.Func<ILuaState, int, T> f)
            {
                if (_invoke == null)
                {
                    _invoke = f;
                }
                else
                {
                    throw new System.Exception("Can't init twice");
                }
            }
            
            static GRead()
            {
                GRead<bool>._invoke = (ILuaState L, int index) => {
                    return L.ToBoolean(index);
                };
                GRead<char>._invoke = (ILuaState L, int index) => {
                    // Narrowing casts keep only the low bits. A Lua value of 300 read as byte
                    // becomes 44, and as char it becomes code 300.
                    return (char)L.ToUnsigned(index);
                };
                GRead<byte>._invoke = (ILuaState L, int index) => {
                    return (byte)L.ToUnsigned(index);
                };
                GRead<sbyte>._invoke = (ILuaState L, int index) => {
                    return (sbyte)L.ToInteger(index);
                };
                GRead<short>._invoke = (ILuaState L, int index) => {
                    return (short)L.ToInteger(index);
                };
                GRead<ushort>._invoke = (ILuaState L, int index) => {
                    return (ushort)L.ToUnsigned(index);
                };
                GRead<int>._invoke = (ILuaState L, int index) => {
                    return L.ToInteger(index);
                };
                GRead<uint>._invoke = (ILuaState L, int index) => {
                    return L.ToUnsigned(index);
                };
                GRead<long>._invoke = (ILuaState L, int index) => {
                    // Reverses the reinterpreting cast in GPush<long>, so 18446744073709551615
                    // comes back as -1.
                    return (long)L.ToUInt64(index);
                };
                GRead<ulong>._invoke = (ILuaState L, int index) => {
                    return L.ToUInt64(index);
                };
                GRead<string>._invoke = (ILuaState L, int index) => {
                    return L.ToString(index);
                };
                GRead<float>._invoke = (ILuaState L, int index) => {
                    return (float)L.ToNumber(index);
                };
                GRead<double>._invoke = (ILuaState L, int index) => {
                    return L.ToNumber(index);
                };
                GRead<LuaTinker.Table>._invoke = (ILuaState L, int index) => {
                    // The Table constructor turns a negative index into an absolute one, so the
                    // wrapper does not drift when more values are pushed.
                    return new LuaTinker.Table(L, index);
                };
                GRead<LuaTable>._invoke = (ILuaState L, int index) => {
                    return new LuaTable(L, index);
                };
                GRead<LuaFunctor>._invoke = (ILuaState L, int index) => {
                    return new LuaFunctor(L, index, false);
                };
            }
        }

        #endregion

        /// <summary>
        /// Keeps a reference to a table on the stack: the state, its absolute slot, and the table
        /// object itself as an identity check. If other stack operations move the table, Validate
        /// finds it again by that identity.
        /// </summary>
        private class TableObject
        {
            private ILuaState m_L;
            private int m_index = 0;
            /// <summary>
            /// Identity of the wrapped table. Null means the wrapper never held a table or lost it;
            /// after that every operation fails and returns defaults.
            /// </summary>
            private object m_pointer;
            
            /// <summary>
            /// If the slot is not a table, m_L stays null and m_pointer stays null, so the wrapper
            /// is invalid from the start and its L property returns null.
            /// </summary>
            public TableObject(ILuaState L, int index)
            {
                if (L.IsTable(index))
                {
                    m_L = L;
                    m_index = index;
                    m_pointer = m_L.ToObject(index);
                }
            }

            public int index
            {
                get
                {
                    // Returns 0 instead of a slot number once the table can no longer be found,
                    // and PushObject checks for that 0.
                    return Validate() ? m_index : 0;
                }
            }

            public ILuaState L
            {
                get { return m_L; }
            }

            /// <summary>
            /// Fast path: the remembered slot still holds the same table object. Otherwise it scans
            /// the stack from the bottom and adopts the first matching slot. For example, a table
            /// at 3 becomes slot 2 after a value below it is removed. If no slot matches, the
            /// wrapper is made invalid for good.
            /// </summary>
            public bool Validate()
            {
                if (m_pointer != null)
                {
                    // == on object compares references, so only the very same Lua table counts as
                    // a match, not an equal-looking one.
                    if (m_pointer == m_L.ToObject(m_index)) return true;
                    var top = m_L.GetTop();
                    for (var i = 1; i <= top; i++)
                    {
                        if (m_pointer == m_L.ToObject(i))
                        {
                            m_index = i;
                            return true;
                        }
                    }
                    // Clearing the identity means later calls skip the scan and fail at once.
                    m_pointer = null;
                }
                return false;
            }

            public void Set<T>(string name, T value)
            {
                if (Validate())
                {
                    // The value is pushed first, and SetField then pops it into the named key.
                    // SetField is not raw, so a __newindex on the table still applies.
                    GPush<T>.Invoke(m_L, value);
                    m_L.SetField(m_index, name);
                }
            }

            public void Set<T>(int key, T value)
            {
                if (Validate())
                {
                    GPush<T>.Invoke(m_L, value);
                    // Raw integer key, used exactly as given. ArraySet is the variant that shifts
                    // from zero-based indices.
                    m_L.RawSetI(m_index, key);
                }
            }

            public void ArraySet<T>(int index, T value)
            {
                if (Validate())
                {
                    GPush<T>.Invoke(m_L, value);
                    // Converts a zero-based C# index to Lua's one-based slot, so ArraySet(0, v)
                    // writes t[1].
                    m_L.RawSetI(m_index, index + 1);
                }
            }

            /// <summary>
            /// On success the subtable stays on top of the stack and the returned Table refers to
            /// that slot, so the caller owns it. Returns null when the key does not hold a table or
            /// this table is gone.
            /// </summary>
            public LuaTinker.Table GetSubTable(int index)
            {
                if (Validate())
                {
                    // Raw lookup with the key as given, not shifted like ArrayGet.
                    m_L.RawGetI(m_index, index);
                    if (m_L.IsTable(-1))
                    {
                        return new Table(m_L, m_L.GetTop());
                    }
                }
                else
                {
                    LuaTinker.LogError("invalid table!");
                }
                return null;
            }
            
            public LuaTinker.Table GetSubTable(string name)
            {
                if (Validate())
                {
                    m_L.GetField(m_index, name);
                    if (m_L.IsTable(-1))
                    {
                        return new Table(m_L, m_L.GetTop());
                    }
                }
                else
                {
                    LuaTinker.LogError("invalid table!");
                }

                return null;
            }

            /// <summary>
            /// Returns true only for a non-nil value: nil is popped and reported with defaultVal.
            /// Otherwise the value is converted with GRead&lt;string&gt; and popped.
            /// </summary>
            public bool TryGet(string name, out string value, string defaultVal = null)
            {
                if (Validate())
                {
                    m_L.GetField(m_index, name);
                    if (m_L.IsNil(-1))
                    {
                        m_L.Pop(1);
                        value = defaultVal;
                        return false;
                    }
                }
                else
                {
                    LuaTinker.LogError("invalid table!");
                    value = defaultVal;
                    return false;
                }

                // Pop reads the top through GRead and removes that one slot in a finally block, so
                // the stack is balanced even when the conversion throws.
                value = LuaTinker.Pop(m_L, defaultVal);
                return true;
            }
            
            /// <summary>
            /// Struct-only variant of TryGet with the same nil and invalid-table handling; the
            /// value is converted by GRead&lt;T&gt;.
            /// </summary>
            public bool TryGet<T>(string name, out T value, [Optional]T defaultVal) where T : struct
            {
                if (Validate())
                {
                    m_L.GetField(m_index, name);
                    if (m_L.IsNil(-1))
                    {
                        m_L.Pop(1);
                        value = defaultVal;
                        return false;
                    }
                }
                else
                {
                    LuaTinker.LogError("invalid table!");
                    value = defaultVal;
                    return false;
                }

                value = LuaTinker.Pop(m_L, defaultVal);
                return true;
            }

            /// <summary>
            /// Key lookup goes through GetField, so an __index metamethod on the table takes part.
            /// The integer overload below reads raw.
            /// </summary>
            public T Get<T>(string name, [Optional]T defaultVal)
            {
                if (Validate())
                {
                    m_L.GetField(m_index, name);
                    if (m_L.IsNil(-1))
                    {
                        m_L.Pop(1);
                        return defaultVal;
                    }
                }
                else
                {
                    LuaTinker.LogError("invalid table!");
                    return defaultVal;
                }

                return LuaTinker.Pop(m_L, defaultVal);
            }

            /// <summary>
            /// Raw integer key as given. A nil value is popped and defaultVal returned, and an
            /// invalid table logs and returns defaultVal.
            /// </summary>
            public T Get<T>(int key, [Optional]T defaultVal)
            {
                if (Validate())
                {
                    m_L.RawGetI(m_index, key);
                    if (m_L.IsNil(-1))
                    {
                        m_L.Pop(1);
                        return defaultVal;
                    }
                }
                else
                {
                    LuaTinker.LogError("invalid table!");
                    return defaultVal;
                }

                return LuaTinker.Pop<T>(m_L, defaultVal);
            }
            
            /// <summary>
            /// Zero-based, like ArraySet: ArrayGet(2) reads Lua slot 3.
            /// </summary>
            public T ArrayGet<T>(int index, [Optional]T defaultVal)
            {
                if (Validate())
                {
                    m_L.RawGetI(m_index, index + 1);
                    if (m_L.IsNil(-1))
                    {
                        m_L.Pop(1);
                        return defaultVal;
                    }
                }
                else
                {
                    LuaTinker.LogError("invalid table!");
                    return defaultVal;
                }

                return LuaTinker.Pop(m_L, defaultVal);
            }
            
            /// <summary>
            /// Removes the table's slot from the stack, so every value above it moves down one
            /// place. Other wrappers above it find their tables again through Validate's scan, and
            /// this one becomes invalid.
            /// </summary>
            public bool Remove()
            {
                if (Validate())
                {
                    m_L.Remove(m_index);
                    m_pointer = null;
                    m_index = 0;
                    return true;
                }
                return false;
            }
            
            /// <summary>
            /// RawLen ignores any __len metamethod. 0 is also what an invalid wrapper reports.
            /// </summary>
            public int Length
            {
                get
                {
                    if (Validate())
                    {
                        return m_L.RawLen(m_index);
                    }
                    return 0;
                }
            }
        }

        /// <summary>
        /// Public wrapper over TableObject. The string overloads swap a null default for an empty
        /// string, so a missing key comes back as "", not null.
        /// </summary>
        public class Table
        {
            private TableObject m_obj;

            /// <summary>
            /// Creates a new table and leaves it on top of the stack; the wrapper refers to that
            /// slot.
            /// </summary>
            public Table(ILuaState L)
            {
                L.NewTable();
                m_obj = new TableObject(L, L.GetTop());
            }

            /// <summary>
            /// Converts a relative index to an absolute one. With a top of 5, -1 becomes 5 and -2
            /// becomes 4.
            /// </summary>
            public Table(ILuaState L, int index)
            {
                if (index < 0)
                {
                    index = L.GetTop() + index + 1;
                }
                m_obj = new TableObject(L, index);
            }

            /// <summary>
            /// Gets or creates a global table. Both paths leave exactly one copy of it on the
            /// stack. On the create path, PushValue makes a duplicate so that SetGlobal can pop one
            /// copy and the other stays.
            /// </summary>
            public Table(ILuaState L, string name)
            {
                L.GetGlobal(name);
                if (!L.IsTable(-1))
                {
                    L.Pop(1);
                    L.NewTable();
                    L.PushValue(-1);
                    L.SetGlobal(name);
                }
                m_obj = new TableObject(L, L.GetTop());
            }

            public void Set<T>(string key, T value)
            {
                m_obj.Set(key, value);
            }

            public void Set<T>(int key, T value)
            {
                m_obj.Set(key, value);
            }

            public void ArraySet<T>(int key, T value)
            {
                m_obj.ArraySet(key, value);
            }

            public string Get(string key, string defaultVal = null)
            {
                // A null default becomes "", so Get("missing") returns "" and never null.
                return m_obj.Get(key, defaultVal ?? string.Empty);
            }

            public T Get<T>(string key, [Optional]T defaultVal)
            {
                return m_obj.Get<T>(key, defaultVal);
            }

            public string Get(int key, string defaultVal = null)
            {
                return m_obj.Get(key, defaultVal ?? string.Empty);
            }

            public T Get<T>(int key, [Optional]T defaultVal)
            {
                return m_obj.Get<T>(key, defaultVal);
            }
            
            public string ArrayGet(int index, string defaultVal = null)
            {
                return m_obj.ArrayGet(index, defaultVal ?? string.Empty);
            }

            public T ArrayGet<T>(int index, [Optional]T defaultVal)
            {
                return m_obj.ArrayGet<T>(index, defaultVal);
            }
            
            public bool TryGet(string key, out string value, string defaultVal = null)
            {
                // Returns false with value set to "" (not null) when the key is missing and no
                // default was given.
                return m_obj.TryGet(key, out value, defaultVal ?? string.Empty);
            }
            
            public bool TryGet<T>(string key, out T value, [Optional]T defaultVal) where T : struct
            {
                return m_obj.TryGet(key, out value, defaultVal);
            }
            
            public LuaTinker.Table GetSubTable(string key)
            {
                return m_obj.GetSubTable(key);
            }

            public bool Remove()
            {
                return m_obj.Remove();
            }

            public int Length
            {
                get { return m_obj.Length; }
            }
            
            public int index
            {
                // 0 signals that the table can't be found, and PushObject then pushes nil for this
                // wrapper.
                get { return m_obj == null ? 0 : m_obj.index; }
            }

            public ILuaState L
            {
                get { return m_obj.L; }
            }

            private TableObject obj
            {
                get { return m_obj; }
            }
        }

        #region Member

        /// <summary>
        /// Accessor stored as light userdata in a class metatable by RegField and RegProp. MetaGet
        /// calls Get and MetaSet calls Set, with the Lua arguments in place: 1 is the object or
        /// static-instance table, 2 is the key, 3 is the new value.
        /// </summary>
        private abstract class MemberBase
        {
            public abstract void Get(ILuaState L);

            public abstract void Set(ILuaState L);
        }

        private abstract class FieldBase : MemberBase
        {
            /// <summary>
            /// Reflection handle set once in the constructor and used for every read and write of
            /// this member.
            /// </summary>
            protected FieldInfo m_fieldInfo;

            public FieldBase(FieldInfo fi)
            {
                m_fieldInfo = fi;
            }
        }

        private class InstanceField : FieldBase
        {
            public InstanceField(FieldInfo fi) : base(fi)
            {
            }

            /// <summary>
            /// ReadObject raises a Lua error if slot 1 is not light userdata. So static-instance
            /// access to an instance field fails there, and a null object reads as nil.
            /// </summary>
            public override void Get(ILuaState L)
            {
                object obj = null;

                ReadObject(L, 1, out obj);

                object value = null;

                // The Equals(null) test also treats objects whose Equals override reports equality
                // with null as absent, so they read as nil instead of being touched.
                if (obj != null && !obj.Equals(null))
                {
                    value = m_fieldInfo.GetValue(obj);
                }

                // PushObject picks the conversion from the runtime type of the field value; a null
                // value becomes nil.
                PushObject(L, value);
            }

            public override void Set(ILuaState L)
            {
                object obj = null;

                ReadObject(L, 1, out obj);

                // The new value at slot 3 is converted to the field's type before the object is
                // checked, so conversion problems are logged even when nothing is assigned.
                object value = LuaTinker.ReadObjectAsType(L, m_fieldInfo.FieldType, 3);

                if (obj != null && !obj.Equals(null))
                {
                    m_fieldInfo.SetValue(obj, value);
                }
            }
        }

        private class StaticField : FieldBase
        {
            public StaticField(FieldInfo fi) : base(fi)
            {
            }

            public override void Get(ILuaState L)
            {
                object value = null;

                // Static fields take no target, so the object or table in slot 1 is ignored.
                value = m_fieldInfo.GetValue(null);

                LuaTinker.PushObject(L, value);
            }

            public override void Set(ILuaState L)
            {
                object value = null;

                // Converted to the field's declared type; a conversion failure inside
                // ReadObjectAsType is logged and yields null.
                value = LuaTinker.ReadObjectAsType(L, m_fieldInfo.FieldType, 3);

                m_fieldInfo.SetValue(null, value);
            }
        }

        private abstract class PropertyBase : MemberBase
        {
            protected PropertyInfo m_propertyInfo;

            public PropertyBase(PropertyInfo pi)
            {
                m_propertyInfo = pi;
            }
        }

        private class InstanceProperty : PropertyBase
        {
            public InstanceProperty(PropertyInfo pi) : base(pi)
            {
            }

            /// <summary>
            /// Exceptions from the getter, such as a missing getter or an indexer that needs
            /// arguments, are swallowed and the property reads as nil.
            /// </summary>
            public override void Get(ILuaState L)
            {
                object obj = null;
                object value = null;

                ReadObject(L, 1, out obj);

                if (obj != null && !obj.Equals(null))
                {
                    try
                    {
                        value = m_propertyInfo.GetValue(obj, null);
                    }
                    catch (System.Exception)
                    {
                    }
                }
                LuaTinker.PushObject(L, value);
            }

            public override void Set(ILuaState L)
            {
                object obj = null;
                object value = null;
                ReadObject(L, 1, out obj);

                // The value is converted to the property's declared type. Unlike Get, the setter
                // call below is not wrapped in a try block.
                value = LuaTinker.ReadObjectAsType(L, m_propertyInfo.PropertyType, 3);

                if (obj != null && !obj.Equals(null))
                {
                    m_propertyInfo.SetValue(obj, value, null);
                }
            }
        }

        private class StaticProperty : PropertyBase
        {
            public StaticProperty(PropertyInfo pi) : base(pi)
            {
            }

            public override void Get(ILuaState L)
            {
                object value = null;

                // A write-only static property reads as nil instead of throwing.
                if (m_propertyInfo.CanRead)
                {
                    value = m_propertyInfo.GetValue(null, null);
                    LuaTinker.PushObject(L, value);
                }
                else
                {
                    L.PushNil();
                }
            }

            public override void Set(ILuaState L)
            {
                // Assigning a read-only static property does nothing.
                if (m_propertyInfo.CanWrite)
                {
                    object value = LuaTinker.ReadObjectAsType(L, m_propertyInfo.PropertyType, 3);
                    m_propertyInfo.SetValue(null, value, null);
                }
            }
        }

        #endregion

        public const string __SourceFileExt__ = ".lua"; 
        public const string __BinFileExt__ = ".luac"; 
        public const string __CLASS_TYPE_TABLE_NAME__ = "__CLASS_TYPE_TABLE__";
        public const string __NAMESPACE_TABLE_NAME__ = "__NAMESPACE_TABLE__";
        public const string __NAMESPACE_FULLNAME__ = "__NAMESPACE_FULLNAME__";
        /// <summary>
        /// Keys written into every class metatable by PushClassMetaTable: the Lua name or alias,
        /// the C# full name, and the Type itself as light userdata. __parent is added later by
        /// BaseClass and points to the base class's metatable.
        /// </summary>
        public const string __META_NAMEINLUA_KEY__ = "__name";
        public const string __META_FULLNAMEINLUA_KEY__ = "__fullname";
        public const string __META_CSTYPE_KEY__ = "__ctype";
        public const string __LUA_PARENT_KEY__ = "__parent";
        public const string __LUA_GLOBAL_TABLE_NAME__ = "_G";
        public const string __LUA_META_METHOD_GET__ = "__index";
        public const string __LUA_META_METHOD_SET__ = "__newindex";
        /// <summary>
        /// Key of an empty table whose metatable is the class metatable. DefineClass publishes it
        /// under the class name, so static members, "new" and __call are reached through MetaGet.
        /// </summary>
        public const string __LUA_META_STATIC_INSTANCE__ = "__static_instance";
        public const string __LUA_META_METHOD_CALL__ = "__call";
        public const string __LUA_META_METHOD_NEW__ = "new";

        #region AliasBank
        
        /// <summary>
        /// Maps aliases to real class names per namespace, and keeps a reverse index from each
        /// alias to the namespaces that define it. Used to resolve short names given in Lua to C#
        /// type names.
        /// </summary>
        public class AliasBank
        {
            class AliasToRealName : Dictionary<string, string>
            {
            }
            
            /// <summary>
            /// One alias-to-name map per namespace, at the position m_bank stores for that
            /// namespace name.
            /// </summary>
            private List<AliasToRealName> m_nlist = new List<AliasToRealName>();
            private Dictionary<string, int> m_bank = new Dictionary<string, int>();
            /// <summary>
            /// Alias to the list of namespaces in which Add registered it; IsAliasName and the
            /// unqualified Get use this list.
            /// </summary>
            private Dictionary<string, List<string>> m_aliasCache = new Dictionary<string, List<string>>();

            public AliasBank()
            {
            }
            
            public void Clear()
            {
                m_bank.Clear();
                m_nlist.Clear();
                m_aliasCache.Clear();
            }

            public bool IsAliasName(string name)
            {
                List<string> lst;
                return m_aliasCache.TryGetValue(name, out lst);
            }

            /// <param name="name">
            /// real class name
            /// </param>
            /// <param name="alias">
            /// alias name, using in lua script
            /// </param>
            public bool Add(string name, string alias, string nameSpace)
            {
                // A null or empty namespace is filed under "_G", the same key Get uses for
                // global-level aliases.
                if (string.IsNullOrEmpty(nameSpace))
                {
                    nameSpace = __LUA_GLOBAL_TABLE_NAME__;
                }
                int index;
                AliasToRealName cache;
                if(m_bank.TryGetValue(nameSpace, out index))
                {
                    cache = m_nlist[index];
                }
                else
                {
                    m_bank[nameSpace] = m_nlist.Count;
                    cache = new AliasToRealName();
                    m_nlist.Add(cache);
                }
                string otherName;
                if(cache.TryGetValue(name, out otherName))
                {
                    ULDebug.LogError($"add alias \"{alias}\" for \"{name}\" under namespace \"{nameSpace}\" failed!");
                    return false;
                }
                else
                {
                    //add cache
                    cache[alias] = name;
                    List<string> list;
                    if (!m_aliasCache.TryGetValue(alias, out list))
                    {
                        list = new List<string>();
                        m_aliasCache.Add(alias, list);
                    }
                    list.Add(nameSpace);
                    return true;
                }
            }

            /// <summary>
            /// Exact lookup in one namespace: returns the real name, or null when the namespace or
            /// alias is unknown.
            /// </summary>
            public string Get(string nameSpace, string alias)
            {
                if (string.IsNullOrEmpty(nameSpace))
                {
                    nameSpace = __LUA_GLOBAL_TABLE_NAME__;
                }
                int index = 0;
                if (m_bank.TryGetValue(nameSpace, out index))
                {
                    var bank = m_nlist[index];

                    string class_name;
                    if (bank.TryGetValue(alias, out class_name))
                    {
                        return class_name;
                    }
                }

                return null;
            }
            
            /// <summary>
            /// Unqualified lookup. It returns null at once if the alias was never added anywhere,
            /// even when namespaceList is given. Otherwise it searches namespaceList (or the
            /// alias's own namespace list) in order and returns the first hit along with its
            /// namespace.
            /// </summary>
            public string Get(string alias, out string nameSpace, List<string> namespaceList)
            {
                nameSpace = string.Empty;
                List<string> namespaceIds;
                if (!m_aliasCache.TryGetValue(alias, out namespaceIds))
                {
                    return null;
                }

                int findNamespaceIndex = -1;
                int count = 0;
                string ret = null;
                if (namespaceList != null)
                {
                    // When given, the caller's list (the Using list) decides both which namespaces
                    // are searched and in what order.
                    namespaceIds = namespaceList;
                }

                for (int i = 0; i < namespaceIds.Count; i++)
                {
                    var id = Get(namespaceIds[i], alias);
                    if (!string.IsNullOrEmpty(id))
                    {
                        if (findNamespaceIndex == -1)
                        {
                            findNamespaceIndex = i;
                            ret = id;
                            nameSpace = namespaceIds[i];
                        }
                        count++;
                    }
                }
                
                // Several hits are ambiguous. This is logged and stops in an attached debugger,
                // but the first hit is still returned. Example: with "Vec" aliased in both "A" and
                // "B" and a Using list of ["B", "A"], B's class is returned.
                if (count > 1)
                {
                    ULDebug.LogError($"alias: \"{alias}\" is ambiguous, multi-alias found!");
                    Debugger.Break();
                }
                
                return ret;
            }
        }
        #endregion

        /// <summary>
        /// LuaTinker run time context, can be cache and restore, usefull when library or plugin dll inject
        /// </summary>
        public class Context
        {
            /// <summary>
            /// Set only after Initialize completes; cleared by Close.
            /// </summary>
            internal bool _isInited;
            internal TypeHelper _typeHelper = new TypeHelper();
            internal AliasBank _aliasBank = new AliasBank();
            /// <summary>
            /// -2 is the value kept while no registry table is referenced: before Initialize and
            /// after Close.
            /// </summary>
            internal int _classTypeLuaTableRef = -2;

            public Context()
            {
            }
            
            /// <summary>
            /// Releases the registry slot that holds the class-cache table; the type helper and
            /// alias bank keep their contents.
            /// </summary>
            public void Close(ILuaState L)
            {
                if (L != null)
                {
                    L.L_Unref(UniLua.LuaDef.LUA_REGISTRYINDEX, _classTypeLuaTableRef);
                    _classTypeLuaTableRef = -2;
                }
                _isInited = false;
            }

            /// <summary>
            /// Order matters: the class-cache table must be in the registry before the library
            /// opens, because the library's functions and PushMeta find it through
            /// _classTypeLuaTableRef. On an exception the error is logged and the context stays
            /// uninitialized.
            /// </summary>
            public void Initialize(ILuaState L)
            {
                try
                {
                    //create class metatable table
                    L.NewTable(); //Stack + 1
                    // L_Ref pops the new table into the registry and returns its key, so the stack
                    // is back at its earlier height.
                    _classTypeLuaTableRef = L.L_Ref(UniLua.LuaDef.LUA_REGISTRYINDEX);

                    // With true, the library table is also stored as the global named LIB_NAME,
                    // and a copy of it is left on the stack.
                    L.L_RequireF(LIB_NAME, OpenLib, true);
                    _isInited = true;
                }
                catch (Exception e)
                {
                    Common.ULogFile.sharedInstance.Log(e.ToString());
                }
            }
            
            public bool isInitialized
            {
                get { return _isInited; }
            }
        }

        public enum LUA_GC
        {
            Stop,
            Restart,
            Collect,
            Count,
            Countb,
            Step,
            Setpause,
            Setstepmul,
            Setmajorinc,
            IsRunning,
            Gen,
            Inc
        }
        
        /// <summary>
        /// Each access asks LuaTasker for the current context, so switching the context switches
        /// the type helper, alias bank and registry ref all at once.
        /// </summary>
        private static TypeHelper _CurrentTypeHelper
        {
            get { return LuaTasker.GetTinkerContext()._typeHelper; }
        }
        
        private static AliasBank _CurrentAliasBank
        {
            get { return LuaTasker.GetTinkerContext()._aliasBank; }
        }
        
        private static int _ClassTypeLuaTableRef
        {
            get { return LuaTasker.GetTinkerContext()._classTypeLuaTableRef; }
            set { LuaTasker.GetTinkerContext()._classTypeLuaTableRef = value; }
        }

        #region GPush functions

        /// <summary>
        /// Overloads matching the GPush built-ins, for callers that know the type at compile time.
        /// </summary>
        public static void Push(ILuaState L, bool value)
        {
            L.PushBoolean(value);
        }

        public static void Push(ILuaState L, char value)
        {
            L.PushUnsigned(value);
        }

        public static void Push(ILuaState L, byte value)
        {
            L.PushInteger(value);
        }

        public static void Push(ILuaState L, sbyte value)
        {
            L.PushInteger(value);
        }

        public static void Push(ILuaState L, short value)
        {
            L.PushInteger(value);
        }

        public static void Push(ILuaState L, ushort value)
        {
            L.PushUnsigned(value);
        }

        public static void Push(ILuaState L, int value)
        {
            L.PushInteger(value);
        }

        public static void Push(ILuaState L, uint value)
        {
            L.PushUnsigned(value);
        }

        /// <summary>
        /// Same reinterpreting cast as GPush&lt;long&gt;: negative values are pushed as large
        /// unsigned numbers.
        /// </summary>
        public static void Push(ILuaState L, long value)
        {
            L.PushUInt64((ulong) value);
        }

        public static void Push(ILuaState L, ulong value)
        {
            L.PushUInt64(value);
        }

        public static void Push(ILuaState L, string value)
        {
            L.PushString(value);
        }

        public static void Push(ILuaState L, float value)
        {
            L.PushNumber(value);
        }

        public static void Push(ILuaState L, double value)
        {
            L.PushNumber(value);
        }

        public static void Push(ILuaState L, LuaTinker.Table value)
        {
            L.PushValue(value.index);
        }
        
        public static void Push(ILuaState L, LuaTable value)
        {
            // Pushes nil when the table belongs to a different state or PushToStack reports
            // failure.
            if (value.L == L && value.PushToStack())
            {
                return;
            }
            L.PushNil();
        }

        /// <summary>
        /// Converts through Convert.ToInt32, so a value outside int range, such as an unsigned
        /// 3000000000, throws OverflowException.
        /// </summary>
        public static void PushGenericType<T>(ILuaState L, T value) where T : struct, IConvertible
        {
            L.PushInteger(Convert.ToInt32(value));
        }
        
        /// <summary>
        /// Chooses the conversion from the exact runtime type. Boxed kinds not listed here, such as
        /// byte, sbyte and char, fall through to the light userdata branch and get a metatable only
        /// if their type was registered.
        /// </summary>
        public static void PushObject(ILuaState L, object value)
        {
            if (value != null)
            {
                Type type = value.GetType();

                if (type == typeof(int))
                {
                    L.PushInteger((int) value);
                }
                else if (type == typeof(bool))
                {
                    L.PushBoolean((bool) value);
                }
                else if (type == typeof(string))
                {
                    L.PushString((string) value);
                }
                else if (type == typeof(float))
                {
                    L.PushNumber((float) value);
                }
                else if (type == typeof(uint))
                {
                    L.PushUnsigned((uint) value);
                }
                else if (type == typeof(double))
                {
                    L.PushNumber((double) value);
                }
                else if (type.IsEnum)
                {
                    // Converts the enum's underlying value through IConvertible; an underlying
                    // value outside int range throws.
                    object v = Convert.ChangeType(value, typeof(int));
                    L.PushInteger((int) v);
                }
                else if (type == typeof(short))
                {
                    L.PushInteger((short) value);
                }
                else if (type == typeof(ushort))
                {
                    L.PushInteger((ushort) value);
                }
                else if (type == typeof(long))
                {
                    L.PushUInt64((ulong) (long) value);
                }
                else if (type == typeof(ulong))
                {
                    L.PushUInt64((ulong) value);
                }
                else if (type == typeof(LuaTinker.Table))
                {
                    var table = value as LuaTinker.Table;
                    // A wrapper whose table can't be found reports index 0, and that case is
                    // pushed as nil.
                    if (table != null && table.index != 0)
                    {
                        L.PushValue(table.index);
                    }
                    else
                    {
                        L.PushNil();
                    }
                }
                else if (type == typeof(LuaTable))
                {
                    var luaTable = value as LuaTable;
                    if(luaTable == null || !luaTable.PushToStack())
                    {
                        L.PushNil();
                    }
                }
                else if (value.Equals(null) || (value as object) == null)
                {
                    // Objects whose Equals override reports equality with null are pushed as nil,
                    // the same rule the member accessors use.
                    L.PushNil();
                }
                else
                {
                    // Unlike GPush.Invoke, an unregistered type is still pushed, only without a
                    // metatable, and no error is raised.
                    L.PushLightUserData(value); //Stack + 1

                    if (PushMeta(L, value.GetType()))
                    {
                        L.SetMetaTable(-2);
                    }
                }
            }
            else
            {
                L.PushNil();
            }
        }

        #endregion

        #region GRead functions

        public static void Read(ILuaState L, int index, out bool value)
        {
            value = L.ToBoolean(index);
        }

        public static void Read(ILuaState L, int index, out string value)
        {
            value = L.ToString(index);
        }

        public static void Read(ILuaState L, int index, out char value)
        {
            value = (char) L.ToUnsigned(index);
        }

        public static void Read(ILuaState L, int index, out sbyte value)
        {
            value = (sbyte) L.ToInteger(index);
        }

        public static void Read(ILuaState L, int index, out byte value)
        {
            // The cast keeps the low 8 bits, so 300 is read as 44.
            value = (byte) L.ToUnsigned(index);
        }

        public static void Read(ILuaState L, int index, out short value)
        {
            value = (short) L.ToInteger(index);
        }

        public static void Read(ILuaState L, int index, out ushort value)
        {
            value = (ushort) L.ToUnsigned(index);
        }

        public static void Read(ILuaState L, int index, out int value)
        {
            value = L.ToInteger(index);
        }

        public static void Read(ILuaState L, int index, out uint value)
        {
            value = L.ToUnsigned(index);
        }

        public static void Read(ILuaState L, int index, out ulong value)
        {
            value = L.ToUInt64(index);
        }

        public static void Read(ILuaState L, int index, out long value)
        {
            // Undoes the reinterpreting cast of Push(long).
            value = (long) L.ToUInt64(index);
        }

        public static void Read(ILuaState L, int index, out float value)
        {
            value = (float) L.ToNumber(index);
        }

        public static void Read(ILuaState L, int index, out double value)
        {
            value = L.ToNumber(index);
        }

        public static void ReadGenericType<T>(ILuaState L, int index, out T value) where T: struct, IConvertible
        {
            // Unboxing a boxed int to T works only for int-based enums; for any other T the cast
            // throws InvalidCastException.
            value = (T) (object) L.ToInteger(index);
        }
        
        public static void Read(ILuaState L, int index, out LuaTinker.Table value)
        {
            value = new Table(L, index);
        }
        
        public static void Read(ILuaState L, int index, out LuaTable value)
        {
            value = new LuaTable(L, index);
        }

        /// <summary>
        /// Raises a Lua error unless the slot holds light userdata. Full userdata fails this check
        /// too.
        /// </summary>
        public static void ReadObject(ILuaState L, int index, out object value)
        {
            if (L.Type(index) != LuaType.LUA_TLIGHTUSERDATA)
            {
                L.PushString("no class at first argument. (forgot ':' expression ?)");
                L.Error();
            }

            value = L.ToUserData(index);
        }

        public static string ToNative_UTF8(string unicode)
        {
            return unicode;
        }

        /// <summary>
        /// Converts the value at index to type by looking at its Lua type. Exceptions are caught
        /// and logged, and the result is null. Nil and Lua types without a case below give null
        /// with no log.
        /// </summary>
        public static object ReadObjectAsType(ILuaState L, Type type, int index)
        {
            object result = null;
            bool failed = false;
            try
            {
                switch (L.Type(index))
                {
                    case LuaType.LUA_TBOOLEAN:
                    {
                        result = L.ToBoolean(index);
                        if (type != typeof(bool))
                        {
                            // Convert.ChangeType turns true into 1 for int, and into "True" for
                            // string.
                            result = Convert.ChangeType(result, type);
                        }

                        break;
                    }
                    case LuaType.LUA_TNUMBER:
                    {
                        // Every number is read as a double and then narrowed to the target type
                        // below.
                        var value = L.ToNumber(index);
                        if (!type.IsEnum)
                        {
                            if (type == typeof(int))
                            {
                                // The casts truncate toward zero: 3.9 becomes 3 and -3.9 becomes
                                // -3.
                                result = (int) value;
                            }
                            else if (type == typeof(float))
                            {
                                result = (float) value;
                            }
                            else if (type == typeof(uint))
                            {
                                result = (uint) value;
                            }
                            else if (type == typeof(short))
                            {
                                result = (short) value;
                            }
                            else if (type == typeof(ushort))
                            {
                                result = (ushort) value;
                            }
                            else if (type == typeof(char))
                            {
                                // Goes through ushort first, so 65 becomes 'A'.
                                result = (char) (ushort) value;
                            }
                            else if (type == typeof(byte))
                            {
                                result = (byte) value;
                            }
                            else if (type == typeof(sbyte))
                            {
                                result = (sbyte) value;
                            }
                            else if (type == typeof(double))
                            {
                                result = value;
                            }
                            else if (type == typeof(bool))
                            {
                                // Any non-zero number counts as true, so 0.5 gives true.
                                result = value != 0;
                            }
                            else if (type == typeof(string))
                            {
                                result = value.ToString();
                            }
                            else
                            {
                                // Targets not listed, such as long, ulong, decimal or object, mark
                                // the read as failed and leave the result null.
                                failed = true;
                            }
                        }
                        else //type.IsEnum
                        {
                            // The cast truncates, so 2.7 selects the member whose value is 2;
                            // Enum.ToObject accepts values that no member declares.
                            result = Enum.ToObject(type, (int) value);
                        }

                        break;
                    }
                    case LuaType.LUA_TSTRING:
                        result = L.ToString(index);
                        if (type != typeof(string))
                            result = Convert.ChangeType(result, type);
                        break;
                    case LuaType.LUA_TUINT64:
                    {
                        result = L.ToUInt64(index);
                        // A long target gets the bit reinterpretation; other targets go through
                        // ChangeType, which throws OverflowException when the value does not fit.
                        if (type == typeof(long))
                        {
                            result = (long) L.ToUInt64(index);
                        }
                        else if (type != typeof(ulong))
                        {
                            result = Convert.ChangeType(result, type);
                        }

                        break;
                    }
                    case LuaType.LUA_TLIGHTUSERDATA:
                    case LuaType.LUA_TUSERDATA:
                        result = L.ToUserData(index);
                        // The same equality-with-null rule as PushObject: such objects come back
                        // as null.
                        if (result.Equals(null))
                        {
                            result = null;
                        }

                        break;
                    case LuaType.LUA_TTABLE:
                        // Tables convert only to the two wrapper types; any other target gets null
                        // without a log.
                        if (type == typeof(LuaTinker.Table))
                        {
                            result = new LuaTinker.Table(L, index);
                        }
                        else if (type == typeof(LuaTable))
                        {
                            result = new LuaTable(L, index);
                        }
                        else
                        {
                            result = null;
                        }
                        break;
                    case LuaType.LUA_TFUNCTION:
                        // Functions are wrapped as LuaFunctor whatever the target type is.
                        result = new LuaFunctor(L, index, false);
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("ReadObjectAsType failed: " + e.ToString());
                failed = true;
                result = null;
            }
            if (failed)
            {
                ULDebug.LogError("ReadObjectAsType failed");
            }
            return result;
        }
        
        /// <summary>
        /// Chooses the natural C# type without a target type: whole numbers in int range become
        /// int, and other numbers become double. For example, 3.0 gives int 3, while 3.5 and 3e10
        /// stay double.
        /// </summary>
        public static object ReadObjectAsLuaType(ILuaState L, int index)
        {
            object result = null;
            bool failed = false;
            
            try
            {
                switch (L.Type(index))
                {
                    case LuaType.LUA_TBOOLEAN:
                    {
                        result = L.ToBoolean(index);
                        break;
                    }
                    case LuaType.LUA_TNUMBER:
                    {
                        var value = L.ToNumber(index);
                        // Comparing with Math.Round is only a test of whether the value is already
                        // whole; the rounding mode does not affect the result.
                        if (value >= int.MinValue && value <= int.MaxValue && value == Math.Round(value))
                        {
                            result = (int) value;
                        }
                        else
                        {
                            result = value;
                        }
                        break;
                    }
                    case LuaType.LUA_TSTRING:
                        result = L.ToString(index);
                        break;
                    case LuaType.LUA_TUINT64:
                    {
                        result = L.ToUInt64(index);
                        break;
                    }
                    case LuaType.LUA_TLIGHTUSERDATA:
                    case LuaType.LUA_TUSERDATA:
                        result = L.ToUserData(index);
                        if (result.Equals(null))
                        {
                            result = null;
                        }

                        break;
                    case LuaType.LUA_TTABLE:
                        // Tables always come back as LuaTinker.Table, never as LuaTable.
                        result = new LuaTinker.Table(L, index);
                        break;
                    case LuaType.LUA_TFUNCTION:
                        result = new LuaFunctor(L, index, false);
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("ReadObjectAsType failed: " + e.ToString());
                failed = true;
                result = null;
            }

            if (failed)
            {
                ULDebug.LogError("ReadObjectAsType failed");
            }

            return result;
        }

        public static int GC(ILuaState L, LUA_GC type, int arg)
        {
            return 0;
        }

        #endregion

        #region LuaCall (Lua to C#)

        /// <summary>
        /// Reads the top slot through GRead&lt;T&gt; and pops it. The pop is in finally, so it
        /// happens even when the read throws. An empty stack returns defaultVal and touches
        /// nothing.
        /// </summary>
        public static T Pop<T>(ILuaState L, [Optional]T defaultVal)
        {
            if (L.GetTop() > 0)
            {
                try
                {
                    return GRead<T>.Invoke(L, -1);
                }
                finally
                {
                    L.Pop(1);
                }
            }
            else
            {
                return defaultVal;
            }
        }
        
        /// <summary>
        /// A value that is not a T becomes null and is pushed as nil. The return value 1 is a
        /// result count, so this fits in a C# function body.
        /// </summary>
        public static int PushObject<T>(ILuaState L, object obj) where T : class
        {
            T arg = obj as T;

            PushObject(L, arg);

            return 1;
        }

        public static int PopObject<T>(ILuaState L, object obj) where T : class
        {
            T arg = obj as T;
            
            arg = Pop(L, (T)null);

            return 1;
        }

        /// <summary>
        /// Expects a table at the top. On success L_Ref pops the function into the registry and
        /// returns its reference; the caller releases it with L_Unref. On failure 0 is returned and
        /// the non-function value stays on the stack.
        /// </summary>
        public static int GetGlobalMethod(ILuaState L, string name)
        {
            L.GetField(-1, name);
            if (L.IsFunction(-1) == false)
            {
                ULDebug.LogError(string.Format("method {0} not found!", name));
                return 0;
            }
            return L.L_Ref(LuaDef.LUA_REGISTRYINDEX);
        }
        
        /// <summary>
        /// With tableName, the global table is pushed first and stays on the stack under whatever
        /// the lookup leaves. Without it, the table must already be at the top.
        /// </summary>
        public static int GetTableMethod(ILuaState L, string name, string tableName = null)
        {
            if (tableName != null)
            {
                L.GetGlobal(tableName);
                if (L.IsTable(-1) == false)
                {
                    ULDebug.LogError(string.Format("table {0} not found!", tableName));
                    return 0;
                }
            }
            L.GetField(-1, name);
            if (L.IsFunction(-1) == false)
            {
                ULDebug.LogError(string.Format("method {0} not found!", name));
                return 0;
            }
            return L.L_Ref(LuaDef.LUA_REGISTRYINDEX);
        }
        
        /// <summary>
        /// The stack layout is [OnError handler][function][args]. error_index has to be taken
        /// before the function is pushed so that PCall uses the handler. The closing SetTop
        /// drops the handler and anything still above it.
        /// </summary>
        public static void VCall(ILuaState L, string name)
        {
            L.PushCSharpClosure(OnError, 0);
            // The handler's slot is also where the stack is cut back to afterwards, so every path
            // ends at the height it had before the call.
            int error_index = L.GetTop();

            L.GetGlobal(name);
            if (L.IsFunction(-1))
            {
                // PCall pops the function and its arguments. On error, what remains above the
                // handler is dropped here, and SetTop below would clear it in any case.
                if (L.PCall(0, 0, error_index) != ThreadStatus.LUA_OK)
                {
                    L.Pop(1);
                }
            }
            else
            {
                // A missing or non-function global is only logged; SetTop below removes the
                // fetched value.
                LogError("LuaCall() attempt to call global `{0}' (not a function)", name);
            }
            // If the caller's top was 4, the handler sat at 5, and this puts the top back at 4.
            L.SetTop(error_index - 1);
        }

        public static void VCall<TArg>(ILuaState L, string name, TArg arg)
        {
            L.PushCSharpClosure(OnError, 0);
            int error_index = L.GetTop();

            L.GetGlobal(name);
            if (L.IsFunction(-1))
            {
                // Arguments are pushed through GPush in the order they are declared, which becomes
                // the order of Lua's parameters.
                GPush<TArg>.Invoke(L, arg);

                if (L.PCall(1, 0, error_index) != ThreadStatus.LUA_OK)
                {
                    L.Pop(1);
                }
            }
            else
            {
                LogError("LuaCall() attempt to call global `{0}' (not a function)", name);
            }
            L.SetTop(error_index - 1);
        }

        public static void VCall<TArg1, TArg2>(ILuaState L, string name, TArg1 arg1, TArg2 arg2)
        {
            L.PushCSharpClosure(OnError, 0);
            int error_index = L.GetTop();

            L.GetGlobal(name);
            if (L.IsFunction(-1))
            {
                // Pushed left to right, so arg1 becomes the first Lua parameter.
                GPush<TArg1>.Invoke(L, arg1);
                GPush<TArg2>.Invoke(L, arg2);

                if (L.PCall(2, 0, error_index) != ThreadStatus.LUA_OK)
                {
                    L.Pop(1);
                }
            }
            else
            {
                LogError("LuaCall() attempt to call global `{0}' (not a function)", name);
            }
            L.SetTop(error_index - 1);
        }

        public static void VCall<TArg1, TArg2, TArg3>(ILuaState L, string name, TArg1 arg1, TArg2 arg2, TArg3 arg3)
        {
            L.PushCSharpClosure(OnError, 0);
            int error_index = L.GetTop();

            L.GetGlobal(name);
            if (L.IsFunction(-1))
            {
                // All three arguments go above the function before PCall, which consumes them
                // along with it.
                GPush<TArg1>.Invoke(L, arg1);
                GPush<TArg2>.Invoke(L, arg2);
                GPush<TArg3>.Invoke(L, arg3);

                if (L.PCall(3, 0, error_index) != ThreadStatus.LUA_OK)
                {
                    L.Pop(1);
                }
            }
            else
            {
                LogError("LuaCall() attempt to call global `{0}' (not a function)", name);
            }
            L.SetTop(error_index - 1);
        }

        /// <summary>
        /// After PCall the top holds either the single result or the error object. The handler is
        /// removed, and Pop reads and drops the top. On an error the handler and the message are
        /// dropped and default(RVal) is returned.
        /// </summary>
        public static RVal RCall<RVal>(ILuaState L, string name)
        {
            L.PushCSharpClosure(OnError, 0);
            int error_index = L.GetTop();

            L.GetGlobal(name);
            if (L.IsFunction(-1))
            {
                // Asking for one result means exactly one slot sits above the handler on success,
                // padded with nil if the function returned nothing.
                if (L.PCall(0, 1, error_index) != ThreadStatus.LUA_OK)
                {
                    L.SetTop(error_index - 1);
                    // On error the default value is returned, which a caller can't tell apart from
                    // a function that really returned 0, null or false.
                    return default(RVal);
                }
            }
            else
            {
                // No call is made in this case. The fetched non-function value stays on top, and
                // Remove and Pop below convert it and return it.
                LogError("LuaCall() attempt to call global `{0}' (not a function)", name);
            }
            // Removes the handler under the result, so Pop leaves the stack at its height before
            // the call.
            L.Remove(-2);

            var returnVal = Pop(L, default(RVal));

            return returnVal;
        }

        public static RVal RCall<RVal, TArg>(ILuaState L, string name, TArg arg)
        {
            L.PushCSharpClosure(OnError, 0);
            int error_index = L.GetTop();

            L.GetGlobal(name);
            if (L.IsFunction(-1))
            {
                GPush<TArg>.Invoke(L, arg);

                // One argument and one requested result; on failure the stack is cut back to below
                // the handler.
                if (L.PCall(1, 1, error_index) != ThreadStatus.LUA_OK)
                {
                    L.SetTop(error_index - 1);
                    return default(RVal);
                }
            }
            else
            {
                LogError("LuaCall() attempt to call global `{0}' (not a function)", name);
            }
            L.Remove(-2);

            var returnVal = Pop(L, default(RVal));
            return returnVal;
        }

        public static RVal RCall<RVal, TArg1, TArg2>(ILuaState L, string name, TArg1 arg1, TArg2 arg2)
        {
            L.PushCSharpClosure(OnError, 0);
            int error_index = L.GetTop();

            L.GetGlobal(name);
            if (L.IsFunction(-1))
            {
                GPush<TArg1>.Invoke(L, arg1);
                GPush<TArg2>.Invoke(L, arg2);

                // Two arguments consumed with the function; one result is left above the handler
                // on success.
                if (L.PCall(2, 1, error_index) != ThreadStatus.LUA_OK)
                {
                    L.SetTop(error_index - 1);
                    return default(RVal);
                }
            }
            else
            {
                LogError("LuaCall() attempt to call global `{0}' (not a function)", name);
            }
            L.Remove(-2);

            var returnVal = Pop(L, default(RVal));

            return returnVal;
        }

        public static RVal RCall<RVal, TArg1, TArg2, TArg3>(ILuaState L, string name, TArg1 arg1, TArg2 arg2,
            TArg3 arg3)
        {
            L.PushCSharpClosure(OnError, 0);
            int error_index = L.GetTop();

            L.GetGlobal(name);
            if (L.IsFunction(-1))
            {
                GPush<TArg1>.Invoke(L, arg1);
                GPush<TArg2>.Invoke(L, arg2);
                GPush<TArg3>.Invoke(L, arg3);

                // On success one result sits above the handler, and it is read and popped the same
                // way as in the other overloads.
                if (L.PCall(3, 1, error_index) != ThreadStatus.LUA_OK)
                {
                    L.SetTop(error_index - 1);
                    return default(RVal);
                }
            }
            else
            {
                LogError("LuaCall() attempt to call global `{0}' (not a function)", name);
            }
            L.Remove(-2);

            var returnVal = Pop(L, default(RVal));

            return returnVal;
        }

        #endregion

        #region C# Object LuaMetaTable
        
        public static string GetNameInLua(Type type, string aliasName = null)
        {
            // An alias takes priority; without one, TypeHelper.ToGenericTypeString gives the name
            // Lua sees.
            if (string.IsNullOrEmpty(aliasName))
            {
                return TypeHelper.ToGenericTypeString(type);
            }
            return aliasName;
        }
        
        private static void DebugCheckMetaTable(ILuaState L, int metaTable)
        {
            // Reads __name and pops it again, so the stack is unchanged.
            L.GetField(metaTable, __META_NAMEINLUA_KEY__);
            if (!L.IsNil(-1))
            {
                if(L.Type(-1) != UniLua.LuaType.LUA_TSTRING)
                {
                    
                }
            }
            L.Pop(1);
        }

        /// <summary>
        /// cache CSharp Type to Lua type table
        /// </summary>
        private static bool CacheType(ILuaState L, Type type, int metaTable)
        {
            bool succeed = false;

            DebugCheckMetaTable(L, metaTable);

            // The finally block cuts the stack back to this height whether or not storing
            // succeeds.
            var top = L.GetTop();
            try
            {
                //metaTable
                L.RawGetI(UniLua.LuaDef.LUA_REGISTRYINDEX, _ClassTypeLuaTableRef); //Stack + 1
                if (L.IsTable(-1))
                {
                    int thisIndex = L.GetTop();
                    L.PushString(type.FullName); //Stack + 1
                    // metaTable must be an absolute index, because the registry table and key
                    // pushed before this would move a negative one.
                    L.PushValue(metaTable);
                    L.RawSet(thisIndex);
                }
            }
            finally
            {
                L.SetTop(top);
            }

            return succeed;
        }

        /// <summary>
        /// Returns the Type stored under the given type's FullName, but only if the entry's
        /// __fullname matches and its __ctype is light userdata. The stack is restored in every
        /// case. Because the key is FullName, a type with the same full name from another assembly
        /// finds this entry.
        /// </summary>
        public static Type IsTypeCached(ILuaState L, Type type)
        {
            var top = L.GetTop();

            Type cachedType = null;

            try
            {
                string lookup = type.FullName;

                //metaTable
                L.RawGetI(UniLua.LuaDef.LUA_REGISTRYINDEX, _ClassTypeLuaTableRef);
                if (L.IsTable(-1))
                {
                    L.GetField(-1, lookup);
                    if (L.IsTable(-1)) //Stack + 2
                    {
                        L.GetField(-1, __META_FULLNAMEINLUA_KEY__);
                        if (L.IsString(-1))
                        {
                            var fullAddr = L.ToString(-1);
                            if (fullAddr == type.FullName)
                            {
                                L.Pop(1);
                                L.GetField(-1, __META_CSTYPE_KEY__);
                                if (L.Type(-1) == UniLua.LuaType.LUA_TLIGHTUSERDATA)
                                {
                                    cachedType = L.ToUserData(-1) as Type;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                L.SetTop(top);
            }
            return cachedType;
        }

        /// <summary>
        /// Looks up existing namespace tables without creating any. A nil placeholder goes first so
        /// tableIndex always points to a valid slot. On failure, false is returned and the tables
        /// already pushed stay on the stack. An empty or null list resolves to _G.
        /// </summary>
        private static bool TryPushNamespaceTable(ILuaState L, List<string> namespaces, out int tableIndex)
        {
            L.PushNil();
            tableIndex = L.GetTop();
            if (namespaces != null && namespaces.Count > 0)
            {
                L.GetGlobal(namespaces[0]);
                if (!L.IsTable(-1))
                {
                    return false;
                }
                // Each level is fetched from the previous one, so ["A", "B"] pushes A and then
                // A.B, and tableIndex ends on A.B.
                int current = L.GetTop();
                for (int i = 1; i < namespaces.Count; i++)
                {
                    L.GetField(current, namespaces[i]);
                    if (!L.IsTable(-1))
                    {
                        return false;
                    }
                    current = L.GetTop();
                }

                tableIndex = current;
                return true;
            }
            else
            {
                L.GetGlobal(__LUA_GLOBAL_TABLE_NAME__);
                tableIndex = L.GetTop();
                return true;
            }
        }
        
        private static bool TryPushNamespaceTable(ILuaState L, string typeNameInLua, out int tableIndex)
        {
            var namespaces = _CurrentTypeHelper.GetNamespaceList(typeNameInLua);
            return TryPushNamespaceTable(L, namespaces, out tableIndex);
        }

        /// <summary>
        /// Fetches or creates every namespace level: the first as a global, the deeper ones as
        /// fields of their parent. All levels stay on the stack, and the index of the innermost is
        /// returned. Before that, the innermost is stamped with its full name from
        /// TypeHelper.LinkNamespace.
        /// </summary>
        private static int PushNamespaceTable(ILuaState L, string[] namespaces)
        {
            if (namespaces != null && namespaces.Length > 0)
            {
                //--namespace level
                L.GetGlobal(namespaces[0]); //Stack + 1
                if (!L.IsTable(-1))
                {
                    L.NewTable(); //Stack + 1
                    // A copy is made so that SetGlobal can pop one and the new table stays on the
                    // stack as the current level.
                    L.PushValue(-1);
                    L.SetGlobal(namespaces[0]);
                }

                int current = L.GetTop();

                for (int i = 1; i < namespaces.Length; i++)
                {
                    L.GetField(current, namespaces[i]); //Stack + 1
                    if (!L.IsTable(-1))
                    {
                        L.NewTable(); //Stack + 1
                        // SetTable(current) pops the key and the copy, which leaves the new table
                        // on top as the next level.
                        L.PushString(namespaces[i]);
                        L.PushValue(-2);
                        L.SetTable(current);
                    }

                    current = L.GetTop();
                }

                if (L.IsTable(current))
                {
                    L.PushString(TypeHelper.LinkNamespace(namespaces));
                    L.SetField(current, __NAMESPACE_FULLNAME__);
                }

                return current;
            }
            else
            {
                // Without a namespace the class lives in _G, and _G is stamped with its own name
                // as its full name.
                L.GetGlobal(__LUA_GLOBAL_TABLE_NAME__); //Stack + 1
                L.PushString(__LUA_GLOBAL_TABLE_NAME__);
                L.SetField(-2, __NAMESPACE_FULLNAME__);
                return L.GetTop();
            }
        }

        /// <summary>
        /// Same as the string[] overload, but the parts come from
        /// TypeHelper.GetNamespaceList(type), and the innermost table is stamped with
        /// type.Namespace.
        /// </summary>
        private static int PushNamespaceTable(ILuaState L, Type type)
        {
            var namespaces = TypeHelper.GetNamespaceList(type);
            if (namespaces != null && namespaces.Length > 0)
            {
                //--namespace level
                L.GetGlobal(namespaces[0]); //Stack + 1
                if (!L.IsTable(-1))
                {
                    L.NewTable(); //Stack + 1
                    L.PushValue(-1);
                    L.SetGlobal(namespaces[0]);
                }

                int current = L.GetTop();

                for (int i = 1; i < namespaces.Length; i++)
                {
                    L.GetField(current, namespaces[i]); //Stack + 1
                    if (!L.IsTable(-1))
                    {
                        L.NewTable(); //Stack + 1
                        L.PushString(namespaces[i]);
                        L.PushValue(-2);
                        L.SetTable(current);
                    }

                    current = L.GetTop();
                }

                if (L.IsTable(current))
                {
                    L.PushString(type.Namespace);
                    L.SetField(current, __NAMESPACE_FULLNAME__);
                }

                return current;
            }
            else
            {
                L.GetGlobal(__LUA_GLOBAL_TABLE_NAME__); //Stack + 1
                L.PushString(__LUA_GLOBAL_TABLE_NAME__);
                L.SetField(-2, __NAMESPACE_FULLNAME__);
                return L.GetTop();
            }
        }

        /// <summary>
        /// Try get class metatable.
        /// </summary>
        /// <param name="L"></param>
        /// <param name="type"></param>
        /// <returns>
        /// true: class metatable pushed to stack. but it may be a empty table.
        /// false: class have not been registered yet.
        /// </returns>
        public static bool PushMeta(ILuaState L, Type type)
        {
            // Net stack effect is +1, the metatable, when true is returned, and 0 when false is
            // returned.
            L.RawGetI(UniLua.LuaDef.LUA_REGISTRYINDEX, _ClassTypeLuaTableRef); //Stack + 1
            if (L.IsTable(-1))
            {
                // The lookup is by exact FullName. Base classes are not searched, so an object of
                // an unregistered subclass gets no metatable.
                L.GetField(-1, type.FullName); //Stack + 1
                if (!L.IsTable(-1))
                {
                    L.Pop(2);
                    return false;
                }
                else
                {
                    // Drops the registry table under the metatable, so only the metatable remains.
                    L.Remove(-2);
                    return L.IsTable(-1);
                }
            }
            else
            {
                L.Pop(1);
                return false;
            }
        }

        /// <summary>
        /// Precondition: the metatable being searched is at the top and the key is at slot 2. It
        /// follows __parent links with raw lookups, one level per recursion. It ends with the
        /// metatable where the search stopped, and above it the value found or nil, so the stack
        /// grows by one.
        /// </summary>
        private static void InvokeParent(ILuaState L)
        {
            // arg 1 - self

            L.PushString(__LUA_PARENT_KEY__);
            L.RawGet(-2); //parent

            if (L.IsTable(-1))
            {
                // The parent replaces the current metatable in its slot, so the recursion always
                // works on the top table.
                L.Remove(-2);

                L.PushValue(2);
                L.RawGet(-2); //result

                if (L.IsNil(-1))
                {
                    // Not found at this level, so the value is dropped and the search moves to the
                    // parent's parent. For example, a key on a grandparent is found after two
                    // steps.
                    L.Remove(-1);
                    InvokeParent(L);
                }
            }
            else
            {
                // No parent table: the non-table value is dropped and nil marks the search as
                // failed.
                L.Remove(-1);
                L.PushNil();
            }
        }

        /// <summary>
        /// __index handler for objects and static instances, which arrive at slot 1 with the key at
        /// slot 2. Lookups are raw, first in the class metatable and then up the __parent chain. A
        /// member descriptor is replaced by the member's current value; anything else, such as a
        /// method closure, is returned as stored.
        /// </summary>
        private static int MetaGet(ILuaState L)
        {
            L.GetMetaTable(1);
            L.PushValue(2);
            L.RawGet(-2);

            if (L.IsNil(-1))
            {
                L.Remove(-1);

                InvokeParent(L); // find from parent

                if (L.IsNil(-1))
                {
                    // An unknown key returns no values, so Lua sees nil after the log.
                    L.Pop(1);
                    LogError("can't find '{0}' class variable. (forgot registering class variable ?)", L.ToString(2));
                    return 0;
                }
            }

            if (L.Type(-1) == LuaType.LUA_TLIGHTUSERDATA)
            {
                MemberBase klass = L.ToUserData(-1) as MemberBase;
                if (klass != null)
                {
                    // Get pushes the member value above the descriptor; Remove(-2) then drops the
                    // descriptor. Only the top value is returned, so the metatable still below
                    // needs no cleanup.
                    klass.Get(L);
                    L.Remove(-2);
                    return 1;
                }
            }

            L.Remove(-2);

            return 1;
        }

        /// <summary>
        /// __newindex handler. Only keys that map to member descriptors have an effect, and nothing
        /// is ever stored on the object or its metatable. So assigning an unknown key, or a method
        /// name, writes nothing.
        /// </summary>
        private static int MetaSet(ILuaState L)
        {
            L.GetMetaTable(1);
            L.PushValue(2);
            L.RawGet(-2);

            if (L.IsNil(-1))
            {
                L.Remove(-1);

                InvokeParent(L); // find from parent

                if (L.IsNil(-1))
                {
                    L.Pop(1);
                    LogError("can't find '{0}' class variable. (forgot registering class variable ?)", L.ToString(2));
                    return 0;
                }
            }

            if (L.Type(-1) == LuaType.LUA_TLIGHTUSERDATA)
            {
                MemberBase klass = L.ToUserData(-1) as MemberBase;
                if (klass != null)
                {
                    klass.Set(L);
                }
            }

            // Drops everything this handler pushed above the three arguments; no results are
            // returned.
            L.SetTop(3);
            return 0;
        }

        /// <summary>
        /// Builds the metatable for one class. It holds the registration helpers (ctor, field,
        /// method and the rest), the identity keys, the __index and __newindex handlers, and the
        /// static-instance table. It leaves the metatable on the stack (+1) and returns its
        /// absolute index.
        /// </summary>
        private static int PushClassMetaTable(ILuaState L, Type type, string aliasName)
        {
            L.NewTable(); //metaTable Stack + 1

            //add register helper functions
            int metaTableIndex = L.GetTop();
            // The helpers share a key space with the members registered later, so a member named
            // like a helper ("field", "ctor" and so on) replaces it.
            AddRegisterHelper(L, metaTableIndex);

            //full name's key
            L.PushString(__META_FULLNAMEINLUA_KEY__);
            L.PushString(type.FullName);
            // RawSet(-3): the metatable sits below the key and value, and both of them are popped.
            L.RawSet(-3);

            //name's key
            L.PushString(__META_NAMEINLUA_KEY__);
            L.PushString(GetNameInLua(type, aliasName));
            L.RawSet(-3);

            //cstype key
            L.PushString(__META_CSTYPE_KEY__);
            // The Type object itself is stored as light userdata; the Reg* functions read it back
            // to find members by reflection.
            L.PushLightUserData(type);
            L.RawSet(-3);

            L.PushString(__LUA_META_METHOD_GET__);
            L.PushCSharpClosure(MetaGet, 0);
            L.RawSet(-3);
            
            L.PushString(__LUA_META_METHOD_SET__);
            L.PushCSharpClosure(MetaSet, 0);
            L.RawSet(-3);

            //static 's metatable
            L.PushString(__LUA_META_STATIC_INSTANCE__);
            // The static instance is an empty table with this metatable. Reading a static member
            // through it runs MetaGet here. An instance member reached this way gets a table at
            // slot 1, and ReadObject turns that into a Lua error.
            L.NewTable(); //meta table Stack + 1
            L.PushValue(metaTableIndex);
            L.SetMetaTable(-2);
            L.RawSet(-3);

            return metaTableIndex;
        }

        #endregion

        #region For LuaTinker RegisterHelper

        // regist class properties
        private static int RegProp(ILuaState L, BindingFlags bindFlags)
        {
            // Called as meta:prop(signature [, alias]): slot 1 is the class metatable, 2 the
            // member signature, 3 an optional alias.
            int tableIndex = 1;

            if (L.IsTable(tableIndex))
            {
                string typeName = L.ToString(2);
                string memberName = string.Empty;
                // The alias is used only when there is a third argument and it is a string.
                string aliseName = L.GetTop() <= 2 || !L.IsString(3) ? string.Empty : L.ToString(3);
                
                bool res = _CurrentTypeHelper.ParseMemberSignature(
                    typeName, out var fieldType, out memberName);
                // If the signature can't be parsed, the whole trimmed string is taken as the
                // property name and the type is not checked.
                if (!res)
                {
                    memberName = typeName.Trim();
                    fieldType = string.Empty;
                }

                if (!string.IsNullOrEmpty(memberName))
                {
                    L.GetField(tableIndex, __META_CSTYPE_KEY__);
                    Type type = L.ToUserData(-1) as Type;

                    if (type != null)
                    {
                        // Only public members are searched, with the static or instance flag
                        // chosen by the caller.
                        MemberInfo[] ms = type.GetMember(memberName,
                            MemberTypes.Property, bindFlags);
                        if (ms != null && ms.Length > 0)
                        {
                            MemberInfo member = null;
                            PropertyInfo propInfo = null;
                            if (!string.IsNullOrEmpty(fieldType))
                            {
                                //find specified property which is belongs to current type
                                if (ms.Length > 0)
                                {
                                    // With a type in the signature, the first overload whose
                                    // property type equals the type found is chosen. If FindType
                                    // finds nothing, no property matches and an error is logged
                                    // below.
                                    var fType = _CurrentTypeHelper.FindType(fieldType);
                                    for (int i = 0; i < ms.Length; i++)
                                    {
                                        var m = ms[i];
                                        propInfo = m as PropertyInfo;
                                        if (propInfo.PropertyType == fType)
                                        {
                                            member = m;
                                            break;
                                        }

                                        propInfo = null;
                                    }
                                }
                                else
                                {
                                    propInfo = ms[0] as PropertyInfo;
                                    if (propInfo.PropertyType ==
                                        _CurrentTypeHelper.FindType(fieldType))
                                    {
                                        member = ms[0];
                                    }
                                }
                            }
                            else
                            {
                                // Without a type, the first property GetMember returns is used.
                                member = ms[0];
                            }

                            if(member != null)
                            {
                                if (propInfo == null)
                                {
                                    propInfo = member as PropertyInfo;
                                }

                                if (string.IsNullOrEmpty(aliseName))
                                {
                                    L.PushString(memberName);
                                }
                                else
                                {
                                    L.PushString(aliseName);
                                }

                                // The descriptor kind follows the binding flags from _RegProp or
                                // _RegSProp.
                                if ((bindFlags & BindingFlags.Static) != 0)
                                {
                                    L.PushLightUserData(new StaticProperty(propInfo));
                                }
                                else
                                {
                                    L.PushLightUserData(new InstanceProperty(propInfo));
                                }

                                // RawSet stores name-to-descriptor in the metatable, and pushing
                                // the metatable again returns it, so calls can be chained, as in
                                // meta:prop("A"):prop("B").
                                L.RawSet(tableIndex);
                                L.PushValue(tableIndex);

                                return 1;
                            }

                            // Returning 0 gives Lua nothing (nil), so a chained call after a
                            // failed registration raises a Lua error.
                            LuaTinker.LogError("There is no such property: {0} with type {1} in {2}",
                                memberName, fieldType, type.FullName);
                        }
                        else
                        {
                            LuaTinker.LogError("There is no such property: {0} in {1}", typeName, type.FullName);
                        }
                    }
                }
            }

            return 0;
        }
        
        /// <summary>
        /// Field counterpart of RegProp with the same arguments: signature parsing, type-based
        /// overload choice, alias, and returning the metatable for chaining.
        /// </summary>
        private static int RegField(ILuaState L, BindingFlags bindFlags)
        {
            int tableIndex = 1;

            if (L.IsTable(tableIndex))
            {
                string typeName = L.ToString(2);
                string memberName = string.Empty;
                string aliseName = L.GetTop() <= 2 || !L.IsString(3) ? string.Empty : L.ToString(3);
                
                bool res = _CurrentTypeHelper.ParseMemberSignature(
                    typeName, out var fieldType, out memberName);
                if (!res)
                {
                    memberName = typeName.Trim();
                    fieldType = string.Empty;
                }

                // An empty name (blank signature) registers nothing and returns 0.
                if (!string.IsNullOrEmpty(memberName))
                {
                    L.GetField(tableIndex, __META_CSTYPE_KEY__);
                    Type type = L.ToUserData(-1) as Type;

                    if (type != null)
                    {
                        var members = type.GetMember(memberName,
                            MemberTypes.Field, bindFlags);
                        if (members != null && members.Length > 0)
                        {
                            MemberInfo member = null;
                            FieldInfo fieldInfo = null;
                            if (!string.IsNullOrEmpty(fieldType))
                            {
                                //find specified field which is belongs to current type
                                if (members.Length > 0)
                                {
                                    // The declared field type must equal FindType's result
                                    // exactly; an unresolved type matches nothing.
                                    var fType = _CurrentTypeHelper.FindType(fieldType);
                                    for (int i = 0; i < members.Length; i++)
                                    {
                                        var m = members[i];
                                        fieldInfo = m as FieldInfo;
                                        if (fieldInfo.FieldType == fType)
                                        {
                                            member = m;
                                            break;
                                        }

                                        fieldInfo = null;
                                    }
                                }
                                else
                                {
                                    fieldInfo = members[0] as FieldInfo;
                                    if (fieldInfo.FieldType ==
                                        _CurrentTypeHelper.FindType(fieldType))
                                    {
                                        member = members[0];
                                    }
                                }
                            }
                            else
                            {
                                member = members[0];
                            }

                            if(member != null)
                            {
                                if (fieldInfo == null)
                                {
                                    fieldInfo = member as FieldInfo;
                                }

                                if (string.IsNullOrEmpty(aliseName))
                                {
                                    L.PushString(memberName);
                                }
                                else
                                {
                                    L.PushString(aliseName);
                                }

                                // StaticField ignores slot 1, while InstanceField requires an
                                // object there.
                                if ((bindFlags & BindingFlags.Static) != 0)
                                {
                                    L.PushLightUserData(new StaticField(fieldInfo));
                                }
                                else
                                {
                                    L.PushLightUserData(new InstanceField(fieldInfo));
                                }

                                // Keyed by the alias if one was given, otherwise by the C# field
                                // name.
                                L.RawSet(tableIndex);
                                L.PushValue(tableIndex);

                                return 1;
                            }

                            LuaTinker.LogError("There is no such field: {0} with type {1} in {2}",
                                memberName, fieldType, type.FullName);
                        }
                        else
                        {
                            LuaTinker.LogError("There is no such field: {0} in {1}", typeName, type.FullName);
                        }
                    }
                }
            }

            return 0;
        }

        // regist class methods
        private static int RegMethod(ILuaState L, BindingFlags bindFlags)
        {
            // Called as meta:method(signature [, alias]). The out value named fieldType is what
            // goes to GetMember as the member name and is the default registration key; memberName
            // and the two generic values are handed to SelectMethod to choose the overload.
            int tableIndex = 1;

            if (L.IsTable(tableIndex))
            {
                var typeName = L.ToString(2);
                var aliseName = L.GetTop() <= 2 || !L.IsString(3) ? string.Empty : L.ToString(3);
                
                bool res = _CurrentTypeHelper.ParseMethodSignature(
                    typeName, out var memberName, out var fieldType, 
                    out var genericParam1, out var genericParam2);

                if (!string.IsNullOrEmpty(fieldType))
                {
                    L.GetField(tableIndex, __META_CSTYPE_KEY__);
                    Type type = L.ToUserData(-1) as Type;

                    if (type != null)
                    {
                        MethodInfo method = null;
                        MethodInfo[] ms = type.GetMember(fieldType,
                            MemberTypes.Method, bindFlags) as MethodInfo[];
                        if (ms != null && ms.Length > 0)
                        {
                            // SelectMethod chooses among the overloads; if it returns null,
                            // nothing is registered and 0 is returned without a log.
                            method = _CurrentTypeHelper.SelectMethod(ms,
                                fieldType, memberName, genericParam2, genericParam1);

                            if (method != null)
                            {
                                if (string.IsNullOrEmpty(aliseName))
                                {
                                    L.PushString(fieldType);
                                }
                                else
                                {
                                    L.PushString(aliseName);
                                }

                                // The MethodInfo becomes upvalue 1 of the closure, so every
                                // registered method shares the two invoker functions below.
                                L.PushLightUserData(method);

                                if ((bindFlags & BindingFlags.Static) != 0)
                                {
                                    L.PushCSharpClosure(InvokeStaticMethod, 1);
                                }
                                else
                                {
                                    L.PushCSharpClosure(InvokeInstanceMethod, 1);
                                }

                                // Stored with a raw write; the metatable is pushed again as the
                                // result for chaining.
                                L.RawSet(tableIndex);
                                L.PushValue(tableIndex);

                                return 1;
                            }
                        }
                        else
                        {
                            LuaTinker.LogError("There is no such method: {0} in {1}", typeName, type.FullName);
                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Upvalue 1 holds the ConstructorInfo that _RegCtor registered. Arguments start at slot 1,
        /// so constructors are called as Class.new(...) or Class.new_N(...) with '.'.
        /// </summary>
        private static int InvokeConstructor(ILuaState L)
        {
            var userData = L.ToUserData(L.UpvalueIndex(1));
            ConstructorInfo constructor = userData as ConstructorInfo;
            if (constructor != null)
            {
                object result = null;
                var parameterInfos = constructor.GetParameters();
                var count = parameterInfos.Length;

                if (count > 0)
                {
                    object[] param = new object[count];
                    // Reading stops at the current top. Parameters without a Lua argument stay
                    // null, and extra Lua arguments are ignored. For example, ctor(int, string)
                    // called with one argument gets null for the string.
                    for (int i = 0; i < count && i < L.GetTop(); ++i)
                    {
                        param[i] = LuaTinker.ReadObjectAsType(L, parameterInfos[i].ParameterType, i + 1);
                    }

                    result = constructor.Invoke(param);
                }
                else
                {
                    // __call is registered only for the parameterless constructor, so the table
                    // that Lua passes first to __call is never read.
                    result = constructor.Invoke((object[]) null);
                }

                // A null result returns no values to Lua.
                if (result != null)
                {
                    PushObject(L, result);
                    return 1;
                }
            }

            return 0;
        }

        /// <summary>
        /// Upvalue 1 holds the MethodInfo, and arguments start at slot 1, so static methods are
        /// called with '.'. Exceptions from reading arguments or from the invoked method are
        /// swallowed, and the call then returns no values.
        /// </summary>
        private static int InvokeStaticMethod(ILuaState L)
        {
            var data = L.ToUserData(L.UpvalueIndex(1));
            var method = data as MethodInfo;

            try
            {
                if (method != null)
                {
                    object ret = null;
                    var parameterInfos = method.GetParameters();
                    var count = parameterInfos.Length;
                    
                    if (count > 0)
                    {
                        var param = new object[count];
                        for (int i = 0; i < count; ++i)
                        {
                            param[i] = LuaTinker.ReadObjectAsType(L, 
                                parameterInfos[i].ParameterType, i + 1);
                        }

                        ret = method.Invoke(null, param);
                    }
                    else
                    {
                        ret = method.Invoke(null, null);
                    }

                    // A void method pushes nil here, and the return count below hides it from Lua.
                    PushObject(L, ret);
                }
                // One result for non-void methods, none for void ones.
                return method.ReturnType == typeof(void) ? 0 : 1;
            }
            catch (Exception)
            {
            }

            return 0;
        }

        /// <summary>
        /// The object is at slot 1 (calls use ':') and arguments start at slot 2. A null object, or
        /// one that reports equality with null, skips the call and returns nil. Exceptions are
        /// swallowed as in the static invoker.
        /// </summary>
        private static int InvokeInstanceMethod(ILuaState L)
        {
            var data = L.ToUserData(L.UpvalueIndex(1));
            var method = data as MethodInfo;

            try
            {
                if (method != null)
                {
                    object ret = null;
                    var obj = L.ToUserData(1);
                    var parameterInfos = method.GetParameters();
                    var count = parameterInfos.Length;

                    if (obj != null && !obj.Equals(null))
                    {
                        if (count > 0)
                        {
                            object[] param = new object[count];

                            for (int i = 0; i < count; ++i)
                            {
                                // i + 2 skips the object: the first parameter is read from slot 2.
                                param[i] = LuaTinker.ReadObjectAsType(L, parameterInfos[i].ParameterType, i + 2);
                            }

                            ret = method.Invoke(obj, param);
                        }
                        else
                        {
                            ret = method.Invoke(obj, null);
                        }
                    }

                    PushObject(L, ret);
                }

                return method.ReturnType == typeof(void) ? 0 : 1;
            }
            catch (Exception)
            {
            }

            return 0;
        }

        /// <summary>
        /// Resolves a Lua class name, either the C# name or an alias and optionally
        /// namespace-qualified, to its registration. It always ends with two values on top: true
        /// and the table stored under the name in its namespace table (the static instance
        /// DefineClass puts there), or false and nil. Intermediate values stay below those two.
        /// </summary>
        private static int TryGetClassMetaTable(ILuaState L, string className)
        {
            List<string> namespaceList = null;
            // typeName is the class part and namespaceList the namespace parts, as returned by
            // TypeHelper.RemoveNamespace.
            string typeName = TypeHelper.RemoveNamespace(className, out namespaceList);
            TypeHelper.TypeHolder typeHolder = null;

            string fullClassName = className;
            if (_CurrentAliasBank.IsAliasName(typeName))
            {
                string realTypeName = null;
                //namespace is specified
                string oldNamespace = TypeHelper.LinkNamespace(namespaceList);
                // An unqualified alias is searched in the Using list; a qualified one is looked up
                // only in the namespace given.
                if (string.IsNullOrEmpty(oldNamespace))
                {
                    //not specified
                    realTypeName = _CurrentAliasBank.Get(typeName, out oldNamespace,
                        _CurrentTypeHelper.namespaceList);
                }
                else //specified, we always trust user chosen type.
                {
                    realTypeName = _CurrentAliasBank.Get(oldNamespace, typeName);
                }


                if (string.IsNullOrEmpty(realTypeName))
                {
                    L.PushBoolean(false);
                    L.PushNil();
                    return 2;
                }

                if (!string.IsNullOrEmpty(oldNamespace))
                {
                    // Rebuilds a dotted name from the namespace and the real class name, so
                    // ParseFullTypeName sees the C# name and not the alias.
                    fullClassName = StringExtensions.Join(".", oldNamespace, realTypeName);
                }
                else
                {
                    fullClassName = realTypeName;
                }
            }

            typeHolder = _CurrentTypeHelper.ParseFullTypeName(fullClassName);
            if (typeHolder != null)
            {
                var type = typeHolder.type;
                var typeNamespaceArray = TypeHelper.GetNamespaceList(type);

                bool namespaceFound = true;
                // When both lists have the same length, every namespace part must match the type's
                // own namespace.
                if (namespaceList != null && typeNamespaceArray != null && namespaceList.Count == typeNamespaceArray.Length)
                {
                    //namespace check
                    for (int i = 0; i < typeNamespaceArray.Length; i++)
                    {
                        if (typeNamespaceArray[i] != namespaceList[i])
                        {
                            namespaceFound = false;
                            break;
                        }
                    }
                }
                else if (namespaceList != null && typeNamespaceArray == null)
                {
                    namespaceFound = false;
                }
                
                if (namespaceFound)
                {
                    int currentTable;
                    // Existing namespace tables are only looked up, never created, so a class that
                    // was never defined is not found.
                    var ret = TryPushNamespaceTable(L,
                        typeNamespaceArray == null ? null : typeNamespaceArray.ToList(), out currentTable);
                    if (ret)
                    {
                        if (L.IsTable(currentTable))
                        {
                            // Looks up the name as the caller wrote it. A class defined with an
                            // alias is stored under that alias, so it is found through the alias
                            // and not through its C# name.
                            L.GetField(currentTable, typeName); //Stack + 1
                            if (L.IsTable(-1))
                            {
                                int classMetaTable = L.GetTop();
                                //class name's key
                                L.GetField(-1, __META_NAMEINLUA_KEY__);
                                if (L.IsString(-1))
                                {
                                    string name = L.ToString(-1);
                                    if (!string.IsNullOrEmpty(name) && name == typeName)
                                    {
                                        L.PushBoolean(true);
                                        L.PushValue(classMetaTable);
                                        //class metatable is ready
                                        return 2;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            L.PushBoolean(false);
            L.PushNil();
            return 2;
        }

        /// <summary>
        /// Debug aid called from Lua, and also after failed DefineClass and DefineEnum calls, to
        /// show the namespaces that unqualified names are searched in.
        /// </summary>
        private static int _PrintUsingList(ILuaState L)
        {
            ULDebug.Log("--------------------------------------------------------------------");
            ULDebug.Log($"Using list: {_CurrentTypeHelper.namespaceList.Count}");
            for (int i = 0; i < _CurrentTypeHelper.namespaceList.Count; ++i)
            {
                ULDebug.Log(_CurrentTypeHelper.namespaceList[i]);
            }
            ULDebug.Log("--------------------------------------------------------------------");
            return 0;
        }
        
        /// <summary>
        /// Lua: LuaTinker.Using("A.B"). The namespace must exist among the loaded C# types. Its
        /// tables are created if needed and checked through their full-name stamp, and the name is
        /// added to the Using list. The innermost namespace table is returned, so a script can keep
        /// it in a local.
        /// </summary>
        private static int _Using(ILuaState L)
        {
            if (L.IsString(1))
            {
                var namespaceStr = L.ToString(1);
                if (!string.IsNullOrEmpty(namespaceStr))
                {
                    if (TypeHelper.IsNamespaceExists(namespaceStr))
                    {
                        var namespaces = namespaceStr.Split('.');
                        PushNamespaceTable(L, namespaces);
                        if (L.IsTable(-1))
                        {
                            L.GetField(-1, __NAMESPACE_FULLNAME__);
                            string fullName = L.ToString(-1);
                            if (fullName != null && fullName == namespaceStr)
                            {
                                // Pops the full-name string so that the namespace table is the
                                // single value returned.
                                L.Pop(1);

                                _CurrentTypeHelper.AddNamespace(namespaceStr);

                                return 1;
                            }
                        }
                    }
                    else
                    {
                        LogError("namespace: {0} doesn't exist!", namespaceStr);
                    }
                }
            }

            return 0;
        }

        private static int _ClearUsing(ILuaState L)
        {
            // Empties the Using list, so unqualified aliases no longer resolve through it.
            _CurrentTypeHelper.ClearNamespace();
            return 0;
        }

        private static int _IsClassDefined(ILuaState L)
        {
            if (L.IsString(1))
            {
                string name = L.ToString(1);
                // Returns both values from TryGetClassMetaTable; a non-string argument gets just
                // false.
                return TryGetClassMetaTable(L, name);
            }

            L.PushBoolean(false);
            return 1;
        }
        
        private static int _GetClassMetaTable(ILuaState L)
        {
            // Returns only the top value: the class table or nil, or false when the argument is
            // not a string.
            _IsClassDefined(L);
            return 1;
        }

        /// <summary>
        /// Lua: LuaTinker.DefineClass("Ns.Type" [, alias]). If the type is already cached and
        /// resolvable, the existing metatable is returned, so defining a class twice keeps its
        /// members. Otherwise the namespace tables and a new metatable are built, published,
        /// aliased and cached. The metatable is returned for chained registration calls.
        /// </summary>
        private static int _DefineClass(ILuaState L)
        {
            var typeName = L.ToString(1);
            string aliasName = string.Empty;
            if (L.Type(2) == LuaType.LUA_TSTRING)
            {
                aliasName = L.ToString(2);
            }
            
            var typeHolder = _CurrentTypeHelper.ParseFullTypeName(typeName);
            if (typeHolder == null)
            {
                LuaTinker.LogError("class type not found: {0}", typeName);
                _PrintUsingList(L);
                return 0;
            }
            
            var type = typeHolder.type;
            var cachedType = IsTypeCached(L, type);
            if (cachedType != null)
            {
                // TryGetClassMetaTable pushes a flag and a table. If the flag is false, PushMeta
                // is skipped and Pop(2) removes both.
                TryGetClassMetaTable(L, typeName);
                // TryGetClassMetaTable pushed (flag, table). The flag and the table are removed
                // and the cached class metatable returned.
                if (L.ToBoolean(-2) && PushMeta(L, type))
                {
                    L.Remove(-2);
                    L.Remove(-2);
                    return 1;
                }
                L.Pop(2);
            }
            
            int table = PushNamespaceTable(L, type);
            if (L.IsTable(table))
            {
                L.PushNil(); //reset stack
                int metaTable = PushClassMetaTable(L, type, aliasName);
                if (L.IsTable(-1)) //Stack + 1
                {
                    var nameInLua = GetNameInLua(type, aliasName);
                    
                    // Generic types without an alias get the name from ToGenericTypeString; this
                    // is flagged and stops in an attached debugger, but registration continues.
                    if (type.IsGenericType && string.IsNullOrEmpty(aliasName))
                    {
                        ULDebug.LogError($"class: {typeName} should use alias in lua!");
                        Debugger.Break();
                    }
                    
                    if (!string.IsNullOrEmpty(aliasName))
                    {
                        // The alias is recorded against the generic-aware C# name in the type's
                        // namespace, which is the map TryGetClassMetaTable later searches.
                        var cachedTypeName = TypeHelper.ToGenericTypeString(type);
                        _CurrentAliasBank.Add(cachedTypeName, aliasName, type.Namespace);
                    }

                    // Class Foo in namespace A gets A["@Foo"] = metatable, and A.Foo = static
                    // instance for use from scripts.
                    L.PushString($"@{nameInLua}");
                    L.PushValue(metaTable);
                    L.RawSet(table);

                    L.PushString(nameInLua);
                    L.PushString(__LUA_META_STATIC_INSTANCE__);
                    L.RawGet(metaTable);
                    L.RawSet(table);

                    // Drops the nil placeholder under the metatable. That moves the metatable down
                    // one slot, so its index is read again before caching.
                    L.Remove(-2);
                    metaTable = L.GetTop();
                    
                    // From here on, PushMeta attaches this metatable to every pushed object of
                    // this exact type.
                    CacheType(L, type, metaTable);
                    
                    return 1;
                }
            }

            return 0;
        }

        /// <summary>
        /// Lua: meta:base(baseMetaOrName). It checks that the class really derives from the base,
        /// then stores the base's cached metatable under __parent with a raw write; MetaGet and
        /// MetaSet follow that link. The while (true) loop runs once, and break is its early exit.
        /// </summary>
        private static int _BaseClass(ILuaState L)
        {
            int top = L.GetTop();
            int metaTableIndex = 1;
            try
            {
                while (true)
                {
                    if (L.IsTable(metaTableIndex))
                    {
                        // get class
                        Type classType = null;

                        L.GetField(metaTableIndex, __META_CSTYPE_KEY__);
                        if (L.Type(-1) == LuaType.LUA_TLIGHTUSERDATA)
                        {
                            classType = L.ToUserData(-1) as Type;
                            if (classType == null)
                            {
                                LogError("Set base class failed! no class's metatable specified!");
                                break;
                            }
                        }

                        L.Pop(1);

                        // With only self passed, nothing is linked.
                        if (top > 1)
                        {
                            if (L.IsTable(2))
                            {
                                // get base class

                                Type baseType = null;

                                // The base type comes from the __ctype stored in the metatable
                                // that was passed in.
                                L.GetField(2, __META_CSTYPE_KEY__);
                                if (L.Type(-1) == LuaType.LUA_TLIGHTUSERDATA)
                                {
                                    baseType = L.ToUserData(-1) as Type;
                                    if (baseType == null)
                                    {
                                        break;
                                    }

                                    // check base
                                    if (!TypeHelper.IsBaseOn(classType, baseType))
                                    {
                                        LogError("\"{0}\" is not base on \"{1}\"!", classType.FullName,
                                            baseType.FullName);
                                        break;
                                    }
                                }
                                
                                // Pops __ctype, then pushes "__parent" and the base's cached
                                // metatable; RawSet then pops both into the derived metatable.
                                L.Pop(1);
                                L.PushString(__LUA_PARENT_KEY__);

                                //get base class metatable

                                PushMeta(L, baseType);

                                L.RawSet(metaTableIndex);
                            }
                            else if(L.IsString(2))
                            {
                                // get base class
                                string baseClassName = L.ToString(2);

                                if (string.IsNullOrEmpty(baseClassName))
                                {
                                    break;
                                }

                                // A base given by name is resolved the same way as IsClassDefined,
                                // and its __ctype is read through the table found.
                                TryGetClassMetaTable(L, baseClassName);

                                if (L.ToBoolean(-2) && L.IsTable(-1))
                                {
                                    Type baseType = null;

                                    L.GetField(-1, __META_CSTYPE_KEY__);
                                    if (L.Type(-1) == LuaType.LUA_TLIGHTUSERDATA)
                                    {
                                        baseType = L.ToUserData(-1) as Type;
                                        if (baseType == null)
                                        {
                                            break;
                                        }

                                        // check base
                                        if (!TypeHelper.IsBaseOn(classType, baseType))
                                        {
                                            LogError("\"{0}\" is not base on \"{1}\"!", classType.FullName,
                                                baseType.FullName);
                                            break;
                                        }
                                    }

                                    L.Pop(1);
                                    L.PushString(__LUA_PARENT_KEY__);

                                    //get base class metatable

                                    PushMeta(L, baseType);
                                    L.RawSet(metaTableIndex);
                                }
                            }
                            else
                            {
                                // Anything other than a table or string as the base argument is
                                // logged and ignored.
                                LogError("Invalid Argument: {0} !", L.L_ToString(2));
                                break;
                            }
                        }
                    }

                    break;
                }
            }
            finally
            {
                // Everything pushed here is removed; the original arguments remain.
                L.SetTop(top);
            }

            // Returning top hands all the original arguments back, with the metatable first, so
            // meta:base(...) can be chained.
            return top;
        }

        // register member variable 
        private static int _RegField(ILuaState L)
        {
            // Only public members are found: BindingFlags.Public without NonPublic.
            return RegField(L, BindingFlags.Instance | BindingFlags.Public);
        }

        // register static member variable
        private static int _RegSField(ILuaState L)
        {
            // Registers public static fields; they are read through the static-instance table.
            return RegField(L, BindingFlags.Static | BindingFlags.Public);
        }

        // register member property
        private static int _RegProp(ILuaState L)
        {
            return RegProp(L, BindingFlags.Instance | BindingFlags.Public);
        }

        // register static member property
        private static int _RegSProp(ILuaState L)
        {
            return RegProp(L, BindingFlags.Static | BindingFlags.Public);
        }

        /// <summary>
        /// ctor(self, "T1, T2"). A constructor with no parameters is registered as "new" and as
        /// __call in the class metatable. One with N parameters is registered
        /// as "new_N", e.g. "int, string" gives new_2. Any unknown parameter type registers
        /// nothing.
        /// </summary>
        private static int _RegCtor(ILuaState L)
        {
            // arg 1 - self
            
            var tableIndex = 1;
            if (L.IsTable(tableIndex))
            {
                string ctorSignature = L.GetTop() > 1 ? L.ToString(2) : string.Empty;

                L.GetField(tableIndex, __META_CSTYPE_KEY__);
                Type type = L.ToUserData(-1) as Type;
                if (type != null)
                {
                    int parseTypeCount = 0;
                    string[] paramName = null;
                    List<Type> paramType = null;
                    if (!string.IsNullOrEmpty(ctorSignature))
                    {
                        // Each comma-separated piece is trimmed and resolved by ParseFullTypeName.
                        // The first piece that doesn't resolve stops parsing, and then nothing is
                        // registered.
                        paramName = ctorSignature.Split(',');
                        paramType = new List<Type>(paramName.Length);

                        for (int i = 0; i < paramName.Length; i++)
                        {
                            paramName[i] = paramName[i].Trim();
                            string typeHolder = paramName[i];
                            TypeHelper.TypeHolder typeHoler = _CurrentTypeHelper.ParseFullTypeName(typeHolder);
                            if (typeHoler == null)
                            {
                                break;
                            }
                            paramType.Add(typeHoler.type);
                            parseTypeCount++;
                        }
                    }

                    // Go ahead only with no signature, or with every listed type resolved.
                    if (paramName == null || parseTypeCount == paramName.Length)
                    {
                        ConstructorInfo ctor = null;
                        if (paramType != null && paramType.Count > 0)
                        {
                            // GetConstructor looks for an exact public instance constructor with
                            // those parameter types; when there is none, false is returned.
                            ctor = type.GetConstructor(paramType.ToArray());
                        }
                        else
                        {
                            //no parameters, default ctor
                            var ctors = type.GetConstructors(
                                BindingFlags.Instance | BindingFlags.Public);
                            if (ctors != null)
                            {
                                for (int i = 0; i < ctors.Length; i++)
                                {
                                    var c = ctors[i];
                                    if (c.GetParameters().Length == 0)
                                    {
                                        ctor = ctors[i];
                                    }
                                }
                            }
                        }

                        if (ctor != null)
                        {
                            // parseTypeCount is 0 here only when no signature was given, since a
                            // signature that didn't fully resolve is rejected above.
                            if (parseTypeCount == 0)
                            {
                                //default ctor
                                L.PushString(__LUA_META_METHOD_NEW__);
                                L.PushLightUserData(ctor);
                                L.PushCSharpClosure(InvokeConstructor, 1);
                                L.RawSet(tableIndex);

                                //add __call meta
                                L.PushString(__LUA_META_METHOD_CALL__);
                                L.PushLightUserData(ctor);
                                L.PushCSharpClosure(InvokeConstructor, 1);
                                L.RawSet(tableIndex);
                            }
                            else
                            {
                                // Two constructors with the same parameter count share a key, so
                                // the later registration replaces the earlier one.
                                L.PushString("new_" + parseTypeCount);
                                L.PushLightUserData(ctor);
                                L.PushCSharpClosure(InvokeConstructor, 1);
                                L.RawSet(tableIndex);
                            }

                            // The metatable is returned for chaining.
                            L.PushValue(tableIndex);
                            return 1;
                        }
                    }
                }
            }

            // On failure, false is returned instead of the metatable, so any chained call after it
            // raises a Lua error.
            L.PushBoolean(false);
            return 1;
        }
        
        private static int _RegSMethod(ILuaState L)
        {
            return RegMethod(L, BindingFlags.Static | BindingFlags.Public);
        }
        
        private static int _RegMethod(ILuaState L)
        {
            return RegMethod(L, BindingFlags.Instance | BindingFlags.Public);
        }

        /// <summary>
        /// Lua: LuaTinker.DefineEnum(typeName [, alias]). Builds a plain table from member name to
        /// integer value in the enum's namespace table. It is stored under the alias, or else under
        /// the name string exactly as passed. Nothing is returned to Lua.
        /// </summary>
        private static int _DefineEnum(ILuaState L)
        {
            var typeName = L.ToString(1);
            string aliasName = string.Empty;
            if (L.Type(2) == LuaType.LUA_TSTRING)
            {
                aliasName = L.ToString(2);
            }

            var type = _CurrentTypeHelper.FindType(typeName);
            if (type == null || !type.IsEnum)
            {
                LuaTinker.LogError("enum type not found: {0}", typeName);
                _PrintUsingList(L);
                return 0;
            }
            
            int table = PushNamespaceTable(L, type);
            if (L.IsTable(table))
            {
                if(string.IsNullOrEmpty(aliasName))
                    L.PushString(typeName); //Stack + 1
                else
                    L.PushString(aliasName); //Stack + 1
                
                L.NewTable(); //Stack + 1
                int current = L.GetTop();
                string[] names = Enum.GetNames(type);
                var values = Enum.GetValues(type);
                for (int i = 0; i < names.Length; ++i)
                {
                    L.PushString(names[i]);
                    // PushObject sends enum values through the enum branch, so members arrive as
                    // ints.
                    PushObject(L, values.GetValue(i));
                    L.RawSet(current);
                }
                // Pops the key and the member table into the namespace table.
                L.RawSet(table); //Stack - 2

                if (!string.IsNullOrEmpty(aliasName))
                {
                    // Enum aliases go to TypeHelper.AddAlias, not to the alias bank that classes
                    // use.
                    TypeHelper.AddAlias(aliasName, type);
                }
            }

            return 0;
        }
        
        /// <summary>
        /// Copies each ClassRegisterHelperLib function into the metatable as a plain closure, so
        /// Lua can call meta:field(...), meta:ctor(...) and the others.
        /// </summary>
        private static void AddRegisterHelper(ILuaState L, int table)
        {
            if (L.IsTable(table))
            {
                for (int i = 0, len = ClassRegisterHelperLib.Length; i < len; ++i)
                { 
                    L.PushString(ClassRegisterHelperLib[i].Name); 
                    L.PushCSharpClosure(ClassRegisterHelperLib[i].Func, 0); 
                    L.RawSet(table); 
                }
            }
        }

        /// <summary>
        /// Lua: meta:EndDefine(). Checks that the metatable carries __name and __ctype and prints
        /// the C#-to-Lua mapping. Every read is popped again, so the returned top value is the last
        /// argument, normally the metatable itself.
        /// </summary>
        private static int _UnRegisterHelper(ILuaState L)
        {
            const int metaTableIndex = 1;
            DebugCheckMetaTable(L, metaTableIndex);
            if (L.IsTable(metaTableIndex))
            {
                while (true)
                {
                    L.GetField(metaTableIndex, __META_NAMEINLUA_KEY__);
                    var className = L.ToString(-1);
                    L.Pop(1);
                    if (string.IsNullOrEmpty(className))
                    {
                        LogError("Invalid EndDefine call!");
                        break;
                    }
                    
                    L.GetField(metaTableIndex, __META_CSTYPE_KEY__);
                    Type type = L.ToUserData(-1) as Type;
                    L.Pop(1);
                    if (type == null)
                    {
                        LogError("Invalid EndDefine call!");
                        break;
                    }
                    Print($"C#[\"{type.FullName}\"] => Lua[{className}]");

                    break;
                }
            }
            return 1;
        }

        #endregion

        #region CSharp type cache function

        /// <summary>
        /// Lua: LuaTinker.CacheCSharpType(name, ...). Passes each argument to TypeHelper.CatchType
        /// and returns how many calls succeeded; for example, three names with two found returns 2.
        /// </summary>
        private static int _CacheCSharpType(ILuaState L)
        {
            int top = L.GetTop();
            int cacheCount = 0;
            for(int i = 1; i <= top; i++)
            {
                var typeName = L.ToString(i);
                cacheCount += TypeHelper.CatchType(typeName) ? 1 : 0;
            }
            
            L.PushInteger(cacheCount);
            return 1;
        }
        #endregion

        /// <summary>
        /// The helper set installed in every class metatable. The same functions are also in the
        /// library under the Reg* names, which take the metatable as an explicit first argument.
        /// </summary>
        private static NameFuncPair[] ClassRegisterHelperLib = new NameFuncPair[]
        {
            new NameFuncPair("ctor", _RegCtor),
            new NameFuncPair("base", _BaseClass),
            new NameFuncPair("field", _RegField),
            new NameFuncPair("prop", _RegProp),
            new NameFuncPair("method", _RegMethod),
            new NameFuncPair("sfield", _RegSField),
            new NameFuncPair("sprop", _RegSProp),
            new NameFuncPair("smethod", _RegSMethod),
            new NameFuncPair("EndDefine", _UnRegisterHelper)
        };

        private static int OpenLib(ILuaState lua)
        {
            var l = new NameFuncPair[]
            {
                new NameFuncPair("Using", _Using),
                new NameFuncPair("CacheCSharpType", _CacheCSharpType),
                new NameFuncPair("ClearUsing", _ClearUsing),
                new NameFuncPair("PrintUsingList", _PrintUsingList),
                new NameFuncPair("DefineEnum", _DefineEnum),
                new NameFuncPair("DefineClass", _DefineClass),
                new NameFuncPair("BaseClass", _BaseClass),
                new NameFuncPair("IsClassDefined", _IsClassDefined),
                new NameFuncPair("GetClassMetaTable", _GetClassMetaTable),
                
                
                new NameFuncPair("RegSField", _RegSField),
                new NameFuncPair("RegSProp", _RegSProp),
                new NameFuncPair("RegField", _RegField),
                new NameFuncPair("RegProp", _RegProp),
                new NameFuncPair("RegCtor", _RegCtor),
                new NameFuncPair("RegSMethod", _RegSMethod),
                new NameFuncPair("RegMethod", _RegMethod),
            };
            // L_NewLib leaves the new function table on the stack, and returning 1 hands it to
            // L_RequireF.
            lua.L_NewLib(l);
            return 1;
        }
    }
}
