/*
 * Exposes NGUI UIEventListener event subscription to Lua scripts through a library table that
 * Initialize registers on the main Lua state. Each Add function wraps either a Lua function or a
 * named Lua method in a LuaFunctor held by a DelegateHolder. It subscribes a self-removing wrapper
 * delegate to one event of the GameObject's listener and returns the holder to Lua as light
 * userdata. The matching Remove function takes that holder back, unsubscribes the same wrapper,
 * drops it from the listener's cache and disposes it, which releases the LuaFunctor. A holder that
 * is never removed releases its LuaFunctor when finalized, through the Unity thread dispatcher.
 */
using UnityEngine;
using UniLua;
using System;
using Common;
using UniLuax;

namespace NGUIExt
{
    internal static class NGUIForLua
    {
        /// <summary>
        /// Module name passed to L_RequireF in Initialize. Lua code reaches every Add and Remove
        /// function through the table stored under this name.
        /// </summary>
        public const string LIB_NAME = "NGUIForLua";

        /// <summary>
        /// Each binding is kept as a static CSharpFunctionDelegate built once from its method
        /// group, so OpenLib_ registers the same delegate instances every time the library is
        /// opened. There is one Add field per UIEventListener event handled here, paired with a
        /// Remove field below.
        /// </summary>
        internal static CSharpFunctionDelegate UIEventListener_Add_onSubmit = _UIEventListener_Add_onSubmit;
        internal static CSharpFunctionDelegate UIEventListener_Add_onClick = _UIEventListener_Add_onClick;
        internal static CSharpFunctionDelegate UIEventListener_Add_onDoubleClick = _UIEventListener_Add_onDoubleClick;
        internal static CSharpFunctionDelegate UIEventListener_Add_onHover = _UIEventListener_Add_onHover;
        internal static CSharpFunctionDelegate UIEventListener_Add_onPress = _UIEventListener_Add_onPress;
        internal static CSharpFunctionDelegate UIEventListener_Add_onSelect = _UIEventListener_Add_onSelect;
        internal static CSharpFunctionDelegate UIEventListener_Add_onScroll = _UIEventListener_Add_onScroll;
        internal static CSharpFunctionDelegate UIEventListener_Add_onDrag = _UIEventListener_Add_onDrag;
        internal static CSharpFunctionDelegate UIEventListener_Add_onDrop = _UIEventListener_Add_onDrop;
        internal static CSharpFunctionDelegate UIEventListener_Add_onKey = _UIEventListener_Add_onKey;
        /// <summary>
        /// Remove counterparts. Each casts its second argument to its own event's DelegateHolder
        /// type, so it expects a holder returned by an Add function with the same delegate type.
        /// </summary>
        internal static CSharpFunctionDelegate UIEventListener_Remove_onSubmit = _UIEventListener_Remove_onSubmit;
        internal static CSharpFunctionDelegate UIEventListener_Remove_onClick = _UIEventListener_Remove_onClick;
        internal static CSharpFunctionDelegate UIEventListener_Remove_onDoubleClick = _UIEventListener_Remove_onDoubleClick;
        internal static CSharpFunctionDelegate UIEventListener_Remove_onHover = _UIEventListener_Remove_onHover;
        internal static CSharpFunctionDelegate UIEventListener_Remove_onPress = _UIEventListener_Remove_onPress;
        internal static CSharpFunctionDelegate UIEventListener_Remove_onSelect = _UIEventListener_Remove_onSelect;
        internal static CSharpFunctionDelegate UIEventListener_Remove_onScroll = _UIEventListener_Remove_onScroll;
        internal static CSharpFunctionDelegate UIEventListener_Remove_onDrag = _UIEventListener_Remove_onDrag;
        internal static CSharpFunctionDelegate UIEventListener_Remove_onDrop = _UIEventListener_Remove_onDrop;
        internal static CSharpFunctionDelegate UIEventListener_Remove_onKey = _UIEventListener_Remove_onKey;

        /// <summary>
        /// Loader handed to L_RequireF. It must leave the library table on the stack and report one
        /// result.
        /// </summary>
        internal static CSharpFunctionDelegate OpenLib = OpenLib_;

        /// <summary>
        /// Reads a stack slot as userdata. Callers apply an as-cast to the result, so a value of
        /// another type becomes null instead of throwing.
        /// </summary>
        private static object ToObject(ILuaState L, int idx)
        {
            return L.ToUserData(idx);
        }

        /// <summary>
        /// Lua receives the holder as light userdata and passes that same reference back to a
        /// Remove function.
        /// </summary>
        private static void PushObject(ILuaState L, object o)
        {
            L.PushLightUserData(o);
        }

        #region UIEventListener Bindings
        /// <summary>
        /// Lua call shape is (gameObject, handler), where handler is a Lua function or the name of
        /// a Lua method. The function returns one value, the DelegateHolder. It returns nothing
        /// when the argument count is not exactly two or when the handler is neither a function nor
        /// a string. Every other Add function repeats this sequence with its own event and delegate
        /// type.
        /// </summary>
        private static int _UIEventListener_Add_onSubmit(ILuaState _L)
        {
            ILuaState L = _L;

            // Exactly two arguments are required. With one or three arguments nothing is
            // subscribed and zero results are returned.
            if (L.GetTop() == 2)
            {
                // Not checked for null here. A first argument that is not a GameObject becomes
                // null and is passed straight to UIEventListener.Get.
                GameObject arg0 = ToObject(_L, 1) as GameObject;

                DelegateHolder<UIEventListener.VoidDelegate> holder = null;
                // A function on the stack is wrapped by its stack index. A string is treated as a
                // method name and resolved through the signature string that CreateVoidDelegate
                // builds.
                if (L.Type(2) == LuaType.LUA_TFUNCTION)
                {
                    holder = CreateVoidDelegate(L, 2);
                }
                else if (L.Type(2) == LuaType.LUA_TSTRING)
                {
                    string methodname = L.ToString(2);
                    holder = CreateVoidDelegate(L, methodname);
                }
                // holder stays null for any other argument type, such as nil, a number or a table,
                // so the call ends with zero results.
                if (holder != null)
                {
                    // Looks up the NGUI listener for arg0. Both the wrapper and the Remove
                    // function act on this listener's event.
                    UIEventListener t = UIEventListener.Get(arg0);

                    // Captures the Lua-calling delegate before holder.func is overwritten below.
                    // If the wrapper read holder.func instead, it would call itself.
                    var registdel = holder.func;
                    // Declared as null first so the lambda can refer to itself when unsubscribing,
                    // since C# does not let a local appear in its own initializer.
                    UIEventListener.VoidDelegate wrapper = null;
                    wrapper = (GameObject _go) =>
                    {
                        // Once the holder's LuaFunctor is gone (nulled by Dispose, or converting
                        // to false), the wrapper detaches itself from onSubmit on the next event.
                        // The forward below still runs for that event.
                        if (holder.luafunc == null || (bool)holder.luafunc == false)
                        {
                            t.onSubmit -= wrapper;
                        }
                        // Forwards the event to the delegate built by CreateVoidDelegate, which
                        // invokes the Lua function with the GameObject.
                        registdel(_go);
                    };
                    // holder.func now refers to the wrapper, the exact delegate instance added to
                    // the event, so the Remove function can subtract it. Delegate removal matches
                    // by target and method, so subtracting registdel would leave the wrapper
                    // subscribed.
                    holder.func = wrapper;
                    // Subscribes only after holder.func is set, so the delegate added here and the
                    // one removed later are the same instance.
                    t.onSubmit += holder.func;
                    // Registers the holder with the listener. _UIEventListener_Remove_onSubmit
                    // undoes this with DeCacheExternalObject.
                    t.EnCacheExternalObject(holder);
                    // The returned holder is the only handle Lua gets for removing this handler
                    // later.
                    PushObject(_L, holder);
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Lua call shape is (gameObject, holder), where holder comes from the Add function of the
        /// same event. The function returns true on success. It returns nothing when the argument
        /// count is wrong or the second argument is not a VoidDelegate holder. Each Remove function
        /// follows these steps with its own event.
        /// </summary>
        private static int _UIEventListener_Remove_onSubmit(ILuaState _L)
        {
            ILuaState L = _L;

            if (L.GetTop() == 2)
            {
                GameObject arg0 = ToObject(_L, 1) as GameObject;
                // A holder from an Add function with a different delegate type, for example
                // onHover's BoolDelegate holder, fails this cast and yields null.
                DelegateHolder<UIEventListener.VoidDelegate> holder = ToObject(_L, 2) as DelegateHolder<UIEventListener.VoidDelegate>;
                if (holder != null)
                {
                    UIEventListener t = UIEventListener.Get(arg0);
                    // Unsubscribe first, because Dispose below sets holder.func to null and the
                    // subtraction would then no longer find the wrapper.
                    t.onSubmit -= holder.func;
                    t.DeCacheExternalObject(holder);
                    // Releases the LuaFunctor and clears func. If the same holder is removed a
                    // second time, the subtraction of a null func does nothing and Dispose returns
                    // early because luafunc is already null, yet true is still pushed.
                    holder.Dispose();
                    // Lua sees true only on this path. Every failure path returns zero results,
                    // which Lua reads as nil.
                    L.PushBoolean(true);
                    return 1;
                }
            }
            return 0;
        }
        /// <summary>
        /// Same sequence as _UIEventListener_Add_onSubmit, applied to onClick with a VoidDelegate.
        /// </summary>
        private static int _UIEventListener_Add_onClick(ILuaState _L)
        {
            ILuaState L = _L;

            if (L.GetTop() == 2)
            {
                GameObject arg0 = ToObject(_L, 1) as GameObject;

                DelegateHolder<UIEventListener.VoidDelegate> holder = null;
                if (L.Type(2) == LuaType.LUA_TFUNCTION)
                {
                    holder = CreateVoidDelegate(L, 2);
                }
                else if (L.Type(2) == LuaType.LUA_TSTRING)
                {
                    string methodname = L.ToString(2);
                    holder = CreateVoidDelegate(L, methodname);
                }
                if (holder != null)
                {
                    UIEventListener t = UIEventListener.Get(arg0);

                    var registdel = holder.func;
                    UIEventListener.VoidDelegate wrapper = null;
                    wrapper = (GameObject _go) =>
                    {
                        if (holder.luafunc == null || (bool)holder.luafunc == false)
                        {
                            t.onClick -= wrapper;
                        }
                        registdel(_go);
                    };
                    holder.func = wrapper;
                    // Adding wrapper directly is the same as adding holder.func, which was just
                    // set to it.
                    t.onClick += wrapper;
                    t.EnCacheExternalObject(holder);
                    PushObject(_L, holder);
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Mirrors the onSubmit removal for onClick. The cast checks only the delegate type, so any
        /// VoidDelegate holder gets past it.
        /// </summary>
        private static int _UIEventListener_Remove_onClick(ILuaState _L)
        {
            ILuaState L = _L;

            if (L.GetTop() == 2)
            {
                GameObject arg0 = ToObject(_L, 1) as GameObject;
                DelegateHolder<UIEventListener.VoidDelegate> holder = ToObject(_L, 2) as DelegateHolder<UIEventListener.VoidDelegate>;

                if (holder != null)
                {
                    UIEventListener t = UIEventListener.Get(arg0);
                    t.onClick -= holder.func;
                    t.DeCacheExternalObject(holder);
                    holder.Dispose();
                    L.PushBoolean(true);
                    return 1;
                }
            }
            return 0;
        }
        /// <summary>
        /// Same sequence as onSubmit, applied to onDoubleClick.
        /// </summary>
        private static int _UIEventListener_Add_onDoubleClick(ILuaState _L)
        {
            ILuaState L = _L;

            if (L.GetTop() == 2)
            {
                GameObject arg0 = ToObject(_L, 1) as GameObject;

                DelegateHolder<UIEventListener.VoidDelegate> holder = null;
                if (L.Type(2) == LuaType.LUA_TFUNCTION)
                {
                    holder = CreateVoidDelegate(L, 2);
                }
                else if (L.Type(2) == LuaType.LUA_TSTRING)
                {
                    string methodname = L.ToString(2);
                    holder = CreateVoidDelegate(L, methodname);
                }
                if (holder != null)
                {
                    UIEventListener t = UIEventListener.Get(arg0);

                    var registdel = holder.func;
                    UIEventListener.VoidDelegate wrapper = null;
                    wrapper = (GameObject _go) =>
                    {
                        if (holder.luafunc == null || (bool)holder.luafunc == false)
                        {
                            t.onDoubleClick -= wrapper;
                        }
                        registdel(_go);
                    };
                    holder.func = wrapper;
                    t.onDoubleClick += holder.func;
                    t.EnCacheExternalObject(holder);
                    PushObject(_L, holder);
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Removal for onDoubleClick. It expects the VoidDelegate holder returned by
        /// _UIEventListener_Add_onDoubleClick.
        /// </summary>
        private static int _UIEventListener_Remove_onDoubleClick(ILuaState _L)
        {
            ILuaState L = _L;

            if (L.GetTop() == 2)
            {
                GameObject arg0 = ToObject(_L, 1) as GameObject;
                DelegateHolder<UIEventListener.VoidDelegate> holder = ToObject(_L, 2) as DelegateHolder<UIEventListener.VoidDelegate>;
                if (holder != null)
                {
                    UIEventListener t = UIEventListener.Get(arg0);
                    t.onDoubleClick -= holder.func;
                    t.DeCacheExternalObject(holder);
                    holder.Dispose();
                    L.PushBoolean(true);
                    return 1;
                }
            }
            return 0;
        }
        /// <summary>
        /// Same sequence as onSubmit, but with a BoolDelegate, so the Lua function also receives
        /// the hover state. The handler is built by CreateBoolDelegate from either a function or a
        /// method name.
        /// </summary>
        private static int _UIEventListener_Add_onHover(ILuaState _L)
        {
            ILuaState L = _L;

            if (L.GetTop() == 2)
            {
                GameObject arg0 = ToObject(_L, 1) as GameObject;

                DelegateHolder<UIEventListener.BoolDelegate> holder = null;
                if (L.Type(2) == LuaType.LUA_TFUNCTION)
                {
                    holder = CreateBoolDelegate(L, 2);
                }
                else if (L.Type(2) == LuaType.LUA_TSTRING)
                {
                    string methodname = L.ToString(2);
                    holder = CreateBoolDelegate(L, methodname);
                }
                if (holder != null)
                {
                    UIEventListener t = UIEventListener.Get(arg0);

                    var registdel = holder.func;
                    UIEventListener.BoolDelegate wrapper = null;
                    // Runs the same self-removal check on onHover, then passes the bool state
                    // through unchanged.
                    wrapper = (GameObject _go, bool state) =>
                    {
                        if (holder.luafunc == null || (bool)holder.luafunc == false)
                        {
                            t.onHover -= wrapper;
                        }
                        registdel(_go, state);
                    };
                    holder.func = wrapper;
                    t.onHover += holder.func;
                    t.EnCacheExternalObject(holder);
                    PushObject(_L, holder);
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Removal for onHover. The cast accepts any BoolDelegate holder, and holders from onPress
        /// and onSelect are of that type too.
        /// </summary>
        private static int _UIEventListener_Remove_onHover(ILuaState _L)
        {
            ILuaState L = _L;

            if (L.GetTop() == 2)
            {
                GameObject arg0 = ToObject(_L, 1) as GameObject;
                DelegateHolder<UIEventListener.BoolDelegate> holder = ToObject(_L, 2) as DelegateHolder<UIEventListener.BoolDelegate>;
                if (holder != null)
                {
                    UIEventListener t = UIEventListener.Get(arg0);
                    t.onHover -= holder.func;
                    t.DeCacheExternalObject(holder);
                    holder.Dispose();
                    L.PushBoolean(true);
                    return 1;
                }
            }
            return 0;
        }
        /// <summary>
        /// onPress uses a BoolDelegate like onHover, and the bool is forwarded as the Lua
        /// function's second argument.
        /// </summary>
        private static int _UIEventListener_Add_onPress(ILuaState _L)
        {
            ILuaState L = _L;

            if (L.GetTop() == 2)
            {
                GameObject arg0 = ToObject(_L, 1) as GameObject;

                DelegateHolder<UIEventListener.BoolDelegate> holder = null;
                if (L.Type(2) == LuaType.LUA_TFUNCTION)
                {
                    holder = CreateBoolDelegate(L, 2);
                }
                else if (L.Type(2) == LuaType.LUA_TSTRING)
                {
                    string methodname = L.ToString(2);
                    holder = CreateBoolDelegate(L, methodname);
                }
                if (holder != null)
                {
                    UIEventListener t = UIEventListener.Get(arg0);

                    var registdel = holder.func;
                    UIEventListener.BoolDelegate wrapper = null;
                    // Detaches from onPress once the LuaFunctor is gone, then forwards the
                    // GameObject and state.
                    wrapper = (GameObject _go, bool state) =>
                    {
                        if (holder.luafunc == null || (bool)holder.luafunc == false)
                        {
                            t.onPress -= wrapper;
                        }
                        registdel(_go, state);
                    };
                    holder.func = wrapper;
                    t.onPress += holder.func;
                    t.EnCacheExternalObject(holder);
                    PushObject(_L, holder);
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Removal for onPress. It unsubscribes holder.func before Dispose clears it.
        /// </summary>
        private static int _UIEventListener_Remove_onPress(ILuaState _L)
        {
            ILuaState L = _L;

            if (L.GetTop() == 2)
            {
                GameObject arg0 = ToObject(_L, 1) as GameObject;
                DelegateHolder<UIEventListener.BoolDelegate> holder = ToObject(_L, 2) as DelegateHolder<UIEventListener.BoolDelegate>;
                if (holder != null)
                {
                    UIEventListener t = UIEventListener.Get(arg0);
                    t.onPress -= holder.func;
                    t.DeCacheExternalObject(holder);
                    holder.Dispose();
                    L.PushBoolean(true);
                    return 1;
                }
            }
            return 0;
        }
        /// <summary>
        /// Same BoolDelegate sequence, applied to onSelect.
        /// </summary>
        private static int _UIEventListener_Add_onSelect(ILuaState _L)
        {
            ILuaState L = _L;

            if (L.GetTop() == 2)
            {
                GameObject arg0 = ToObject(_L, 1) as GameObject;

                DelegateHolder<UIEventListener.BoolDelegate> holder = null;
                if (L.Type(2) == LuaType.LUA_TFUNCTION)
                {
                    holder = CreateBoolDelegate(L, 2);
                }
                else if (L.Type(2) == LuaType.LUA_TSTRING)
                {
                    string methodname = L.ToString(2);
                    holder = CreateBoolDelegate(L, methodname);
                }
                if (holder != null)
                {
                    UIEventListener t = UIEventListener.Get(arg0);

                    var registdel = holder.func;
                    UIEventListener.BoolDelegate wrapper = null;
                    // Same self-removing wrapper, bound to onSelect.
                    wrapper = (GameObject _go, bool state) =>
                    {
                        if (holder.luafunc == null || (bool)holder.luafunc == false)
                        {
                            t.onSelect -= wrapper;
                        }
                        registdel(_go, state);
                    };
                    holder.func = wrapper;
                    t.onSelect += holder.func;
                    t.EnCacheExternalObject(holder);
                    PushObject(_L, holder);
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Removal for onSelect. It returns true once the holder is unsubscribed, decached and
        /// disposed.
        /// </summary>
        private static int _UIEventListener_Remove_onSelect(ILuaState _L)
        {
            ILuaState L = _L;

            if (L.GetTop() == 2)
            {
                GameObject arg0 = ToObject(_L, 1) as GameObject;
                DelegateHolder<UIEventListener.BoolDelegate> holder = ToObject(_L, 2) as DelegateHolder<UIEventListener.BoolDelegate>;
                if (holder != null)
                {
                    UIEventListener t = UIEventListener.Get(arg0);
                    t.onSelect -= holder.func;
                    t.DeCacheExternalObject(holder);
                    holder.Dispose();
                    L.PushBoolean(true);
                    return 1;
                }
            }
            return 0;
        }
        /// <summary>
        /// onScroll uses a FloatDelegate. The handler comes from CreateFloatDelegate, and the
        /// scroll delta becomes the Lua function's second argument.
        /// </summary>
        private static int _UIEventListener_Add_onScroll(ILuaState _L)
        {
            ILuaState L = _L;

            if (L.GetTop() == 2)
            {
                GameObject arg0 = ToObject(_L, 1) as GameObject;

                DelegateHolder<UIEventListener.FloatDelegate> holder = null;
                if (L.Type(2) == LuaType.LUA_TFUNCTION)
                {
                    holder = CreateFloatDelegate(L, 2);
                }
                else if (L.Type(2) == LuaType.LUA_TSTRING)
                {
                    string methodname = L.ToString(2);
                    holder = CreateFloatDelegate(L, methodname);
                }
                if (holder != null)
                {
                    UIEventListener t = UIEventListener.Get(arg0);

                    var registdel = holder.func;
                    UIEventListener.FloatDelegate wrapper = null;
                    // Removes itself from onScroll after disposal, otherwise it forwards the float
                    // delta unchanged.
                    wrapper = (GameObject _go, float delta) =>
                    {
                        if (holder.luafunc == null || (bool)holder.luafunc == false)
                        {
                            t.onScroll -= wrapper;
                        }
                        registdel(_go, delta);
                    };
                    holder.func = wrapper;
                    t.onScroll += holder.func;
                    t.EnCacheExternalObject(holder);
                    PushObject(_L, holder);
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Removal for onScroll. Only FloatDelegate holders pass the cast.
        /// </summary>
        private static int _UIEventListener_Remove_onScroll(ILuaState _L)
        {
            ILuaState L = _L;

            if (L.GetTop() == 2)
            {
                GameObject arg0 = ToObject(_L, 1) as GameObject;
                DelegateHolder<UIEventListener.FloatDelegate> holder = ToObject(_L, 2) as DelegateHolder<UIEventListener.FloatDelegate>;
                if (holder != null)
                {
                    UIEventListener t = UIEventListener.Get(arg0);
                    t.onScroll -= holder.func;
                    t.DeCacheExternalObject(holder);
                    holder.Dispose();
                    L.PushBoolean(true);
                    return 1;
                }
            }
            return 0;
        }
        /// <summary>
        /// onDrag uses a VectorDelegate, so the Lua function receives the drag delta as a Vector2
        /// after the GameObject.
        /// </summary>
        private static int _UIEventListener_Add_onDrag(ILuaState _L)
        {
            ILuaState L = _L;

            if (L.GetTop() == 2)
            {
                GameObject arg0 = ToObject(_L, 1) as GameObject;

                DelegateHolder<UIEventListener.VectorDelegate> holder = null;
                if (L.Type(2) == LuaType.LUA_TFUNCTION)
                {
                    holder = CreateVectorDelegate(L, 2);
                }
                else if (L.Type(2) == LuaType.LUA_TSTRING)
                {
                    string methodname = L.ToString(2);
                    holder = CreateVectorDelegate(L, methodname);
                }
                if (holder != null)
                {
                    UIEventListener t = UIEventListener.Get(arg0);

                    var registdel = holder.func;
                    UIEventListener.VectorDelegate wrapper = null;
                    // Same self-removal check for onDrag, with the Vector2 delta forwarded.
                    wrapper = (GameObject _go, Vector2 delta) =>
                    {
                        if (holder.luafunc == null || (bool)holder.luafunc == false)
                        {
                            t.onDrag -= wrapper;
                        }
                        registdel(_go, delta);
                    };
                    holder.func = wrapper;
                    t.onDrag += holder.func;
                    t.EnCacheExternalObject(holder);
                    PushObject(_L, holder);
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Removal for onDrag. Only VectorDelegate holders pass the cast.
        /// </summary>
        private static int _UIEventListener_Remove_onDrag(ILuaState _L)
        {
            ILuaState L = _L;

            if (L.GetTop() == 2)
            {
                GameObject arg0 = ToObject(_L, 1) as GameObject;
                DelegateHolder<UIEventListener.VectorDelegate> holder = ToObject(_L, 2) as DelegateHolder<UIEventListener.VectorDelegate>;

                if (holder != null)
                {
                    UIEventListener t = UIEventListener.Get(arg0);
                    t.onDrag -= holder.func;
                    t.DeCacheExternalObject(holder);
                    holder.Dispose();
                    L.PushBoolean(true);
                    return 1;
                }
            }
            return 0;
        }
        /// <summary>
        /// onDrop uses an ObjectDelegate. The Lua function receives the drop target and a second
        /// GameObject.
        /// </summary>
        private static int _UIEventListener_Add_onDrop(ILuaState _L)
        {
            ILuaState L = _L;

            if (L.GetTop() == 2)
            {
                GameObject arg0 = ToObject(_L, 1) as GameObject;

                DelegateHolder<UIEventListener.ObjectDelegate> holder = null;
                if (L.Type(2) == LuaType.LUA_TFUNCTION)
                {
                    holder = CreateObjectDelegate(L, 2);
                }
                else if (L.Type(2) == LuaType.LUA_TSTRING)
                {
                    string methodname = L.ToString(2);
                    holder = CreateObjectDelegate(L, methodname);
                }
                if (holder != null)
                {
                    UIEventListener t = UIEventListener.Get(arg0);

                    var registdel = holder.func;
                    UIEventListener.ObjectDelegate wrapper = null;
                    // Same self-removal check for onDrop, with both GameObjects forwarded.
                    wrapper = (GameObject _go, GameObject obj) =>
                    {
                        if (holder.luafunc == null || (bool)holder.luafunc == false)
                        {
                            t.onDrop -= wrapper;
                        }
                        registdel(_go, obj);
                    };
                    holder.func = wrapper;
                    t.onDrop += holder.func;
                    t.EnCacheExternalObject(holder);
                    PushObject(_L, holder);
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Removal for onDrop. Only ObjectDelegate holders pass the cast.
        /// </summary>
        private static int _UIEventListener_Remove_onDrop(ILuaState _L)
        {
            ILuaState L = _L;

            if (L.GetTop() == 2)
            {
                GameObject arg0 = ToObject(_L, 1) as GameObject;
                DelegateHolder<UIEventListener.ObjectDelegate> holder = ToObject(_L, 2) as DelegateHolder<UIEventListener.ObjectDelegate>;
                if (holder != null)
                {
                    UIEventListener t = UIEventListener.Get(arg0);
                    t.onDrop -= holder.func;
                    t.DeCacheExternalObject(holder);
                    holder.Dispose();
                    L.PushBoolean(true);
                    return 1;
                }
            }
            return 0;
        }
        /// <summary>
        /// onKey uses a KeyCodeDelegate, so the Lua function receives the GameObject and a
        /// UnityEngine.KeyCode.
        /// </summary>
        private static int _UIEventListener_Add_onKey(ILuaState _L)
        {
            ILuaState L = _L;

            if (L.GetTop() == 2)
            {
                GameObject arg0 = ToObject(_L, 1) as GameObject;

                DelegateHolder<UIEventListener.KeyCodeDelegate> holder = null;
                if (L.Type(2) == LuaType.LUA_TFUNCTION)
                {
                    holder = CreateKeyCodeDelegate(L, 2);
                }
                else if (L.Type(2) == LuaType.LUA_TSTRING)
                {
                    string methodname = L.ToString(2);
                    holder = CreateKeyCodeDelegate(L, methodname);
                }
                if (holder != null)
                {
                    UIEventListener t = UIEventListener.Get(arg0);

                    var registdel = holder.func;
                    UIEventListener.KeyCodeDelegate wrapper = null;
                    // Same self-removal check for onKey, with the key forwarded.
                    wrapper = (GameObject _go, KeyCode key) =>
                    {
                        if (holder.luafunc == null || (bool)holder.luafunc == false)
                        {
                            t.onKey -= wrapper;
                        }
                        registdel(_go, key);
                    };
                    holder.func = wrapper;
                    t.onKey += holder.func;
                    t.EnCacheExternalObject(holder);
                    PushObject(_L, holder);
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Removal for onKey. Only KeyCodeDelegate holders pass the cast.
        /// </summary>
        private static int _UIEventListener_Remove_onKey(ILuaState _L)
        {
            ILuaState L = _L;

            if (L.GetTop() == 2)
            {
                GameObject arg0 = ToObject(_L, 1) as GameObject;
                DelegateHolder<UIEventListener.KeyCodeDelegate> holder = ToObject(_L, 2) as DelegateHolder<UIEventListener.KeyCodeDelegate>;
                if (holder != null)
                {
                    UIEventListener t = UIEventListener.Get(arg0);
                    t.onKey -= holder.func;
                    t.DeCacheExternalObject(holder);
                    holder.Dispose();
                    L.PushBoolean(true);
                    return 1;
                }
            }
            return 0;
        }
        #endregion

        /// <summary>
        /// Builds the library table. L_NewLib creates a table holding each name/function pair and
        /// leaves it on top of the stack.
        /// </summary>
        private static int OpenLib_(ILuaState _L)
        {
            ILuaState L = _L;

            // Twenty entries, one Add and one Remove for each of the ten events. The key strings
            // are the names Lua scripts call.
            var reg_items = new NameFuncPair[] {
                new NameFuncPair( "UIEventListener_Add_onSubmit", UIEventListener_Add_onSubmit ),
                new NameFuncPair( "UIEventListener_Add_onClick", UIEventListener_Add_onClick ),
                new NameFuncPair( "UIEventListener_Add_onDoubleClick", UIEventListener_Add_onDoubleClick ),
                new NameFuncPair( "UIEventListener_Add_onHover", UIEventListener_Add_onHover ),
                new NameFuncPair( "UIEventListener_Add_onPress", UIEventListener_Add_onPress ),
                new NameFuncPair( "UIEventListener_Add_onSelect", UIEventListener_Add_onSelect ),
                new NameFuncPair( "UIEventListener_Add_onScroll", UIEventListener_Add_onScroll ),
                new NameFuncPair( "UIEventListener_Add_onDrag", UIEventListener_Add_onDrag ),
                new NameFuncPair( "UIEventListener_Add_onDrop", UIEventListener_Add_onDrop ),
                new NameFuncPair( "UIEventListener_Add_onKey", UIEventListener_Add_onKey ),
                new NameFuncPair( "UIEventListener_Remove_onSubmit", UIEventListener_Remove_onSubmit ),
                new NameFuncPair( "UIEventListener_Remove_onClick", UIEventListener_Remove_onClick ),
                new NameFuncPair( "UIEventListener_Remove_onDoubleClick", UIEventListener_Remove_onDoubleClick ),
                new NameFuncPair( "UIEventListener_Remove_onHover", UIEventListener_Remove_onHover ),
                new NameFuncPair( "UIEventListener_Remove_onPress", UIEventListener_Remove_onPress ),
                new NameFuncPair( "UIEventListener_Remove_onSelect", UIEventListener_Remove_onSelect ),
                new NameFuncPair( "UIEventListener_Remove_onScroll", UIEventListener_Remove_onScroll ),
                new NameFuncPair( "UIEventListener_Remove_onDrag", UIEventListener_Remove_onDrag ),
                new NameFuncPair( "UIEventListener_Remove_onDrop", UIEventListener_Remove_onDrop ),
                new NameFuncPair( "UIEventListener_Remove_onKey", UIEventListener_Remove_onKey ),
            };

            L.L_NewLib(reg_items);

            // One result, the table that L_NewLib left on the stack.
            return 1;
        }

        /// <summary>
        /// Pairs the event delegate with the LuaFunctor it calls, so a single object can be handed
        /// to Lua and later disposed to release the Lua function. After an Add call, func holds the
        /// self-removing wrapper rather than the plain forwarding delegate.
        /// </summary>
        public class DelegateHolder<T> : System.IDisposable
            where T : class
        {
            /// <summary>
            /// The delegate actually subscribed to the event. Dispose(true) sets it to null.
            /// </summary>
            internal T func;
            /// <summary>
            /// Owns the Lua function reference. A null value marks the holder as disposed, and both
            /// the wrappers and Dispose check for it.
            /// </summary>
            internal LuaFunctor luafunc;

            public DelegateHolder(T f, LuaFunctor lf)
            {
                func = f;
                luafunc = lf;
            }

            /// <summary>
            /// The finalizer does not release the LuaFunctor itself. It queues Dispose(true)
            /// through UnityThreadHelper.Dispatcher. Nothing is queued after an explicit Dispose,
            /// because that nulls luafunc and suppresses finalization.
            /// </summary>
            ~DelegateHolder()
            {
                if (luafunc != null)
                {
                    UnityThreadHelper.Dispatcher.Dispatch(() => { Dispose(true); });
                }
            }

            /// <summary>
            /// Only the first call with a live luafunc does any work; later calls see null and
            /// return.
            /// </summary>
            public void Dispose()
            {
                if (luafunc != null)
                {
                    Dispose(true);
                    // After an explicit release the finalizer has nothing left to do, so it is
                    // suppressed.
                    System.GC.SuppressFinalize(this);
                }
            }

            /// <summary>
            /// Both callers, the explicit Dispose and the callback queued by the finalizer, pass
            /// true, so func is cleared together with luafunc.
            /// </summary>
            private void Dispose(bool disposing)
            {
                if (luafunc == null)
                    return;
                if (disposing)
                {
                    func = null;
                }
                if (luafunc != null)
                {
                    // Frees the LuaFunctor and drops the reference. The wrappers' null check then
                    // detaches them on their next event.
                    luafunc.Dispose();
                    luafunc = null;
                }
            }
        }

        /// <summary>
        /// Host entry point that registers the library on the Lua state from
        /// LuaTasker.GetLuaMainThread. It must run before any script uses NGUIForLua.
        /// </summary>
        public static void Initialize()
        {
            var L = LuaTasker.GetLuaMainThread();
            // As with Lua's luaL_requiref, this runs OpenLib under LIB_NAME, and the true flag
            // also makes the resulting table a global of that name.
            L.L_RequireF(LIB_NAME, OpenLib, true);
        }

        /// <summary>
        /// Resolves a Lua method by name. It puts the name into a signature string for LuaFunctor,
        /// then builds a VoidDelegate that invokes that functor with the event's GameObject.
        /// </summary>
        public static DelegateHolder<UIEventListener.VoidDelegate> CreateVoidDelegate(ILuaState L, string methodName)
        {
            // For methodName "OnSubmit" this gives "void OnSubmit( UnityEngine.GameObject )".
            string functionString = string.Format("void {0}( UnityEngine.GameObject )", methodName);
            LuaFunctor func = new LuaFunctor(L, functionString, true);
            // The lambda captures func, so the holder's luafunc and this delegate share one
            // LuaFunctor, and disposing the holder affects what this delegate invokes.
            UIEventListener.VoidDelegate action = (UnityEngine.GameObject go) => { func.Invoke(go); };
            return new DelegateHolder<UIEventListener.VoidDelegate>(action, func);
        }
        /// <summary>
        /// Wraps the Lua function at functionIndex on the stack. The Add bindings pass 2, the
        /// handler argument.
        /// </summary>
        public static DelegateHolder<UIEventListener.VoidDelegate> CreateVoidDelegate(ILuaState L, int functionIndex)
        {
            LuaFunctor func = new LuaFunctor(L, functionIndex, true);
            UIEventListener.VoidDelegate action = (UnityEngine.GameObject go) => { func.Invoke(go); };
            return new DelegateHolder<UIEventListener.VoidDelegate>(action, func);
        }

        /// <summary>
        /// BoolDelegate variant used by onHover, onPress and onSelect when a method name is given.
        /// </summary>
        public static DelegateHolder<UIEventListener.BoolDelegate> CreateBoolDelegate(ILuaState L, string methodName)
        {
            // For "OnHover" the string is "void OnHover( UnityEngine.GameObject, bool )", whose
            // parameters match BoolDelegate's two arguments.
            string functionString = string.Format("void {0}( UnityEngine.GameObject, bool )", methodName);
            LuaFunctor func = new LuaFunctor(L, functionString, true);
            UIEventListener.BoolDelegate action = (UnityEngine.GameObject go, System.Boolean state) => { func.Invoke(go, state); };
            return new DelegateHolder<UIEventListener.BoolDelegate>(action, func);
        }
        /// <summary>
        /// Stack-index variant. The bool state is passed to Invoke after the GameObject.
        /// </summary>
        public static DelegateHolder<UIEventListener.BoolDelegate> CreateBoolDelegate(ILuaState L, int functionIndex)
        {
            LuaFunctor func = new LuaFunctor(L, functionIndex, true);
            UIEventListener.BoolDelegate action = (UnityEngine.GameObject go, System.Boolean state) => { func.Invoke(go, state); };
            return new DelegateHolder<UIEventListener.BoolDelegate>(action, func);
        }

        /// <summary>
        /// FloatDelegate variant used by onScroll when a method name is given.
        /// </summary>
        public static DelegateHolder<UIEventListener.FloatDelegate> CreateFloatDelegate(ILuaState L, string methodName)
        {
            // For "OnScroll" this yields "void OnScroll( UnityEngine.GameObject, float )".
            string functionString = string.Format("void {0}( UnityEngine.GameObject, float )", methodName);
            LuaFunctor func = new LuaFunctor(L, functionString, true);
            UIEventListener.FloatDelegate action = (UnityEngine.GameObject go, System.Single delta) => { func.Invoke(go, delta); };
            return new DelegateHolder<UIEventListener.FloatDelegate>(action, func);
        }
        /// <summary>
        /// Stack-index variant for onScroll, which forwards the float delta.
        /// </summary>
        public static DelegateHolder<UIEventListener.FloatDelegate> CreateFloatDelegate(ILuaState L, int functionIndex)
        {
            LuaFunctor func = new LuaFunctor(L, functionIndex, true);
            UIEventListener.FloatDelegate action = (UnityEngine.GameObject go, System.Single delta) => { func.Invoke(go, delta); };
            return new DelegateHolder<UIEventListener.FloatDelegate>(action, func);
        }

        /// <summary>
        /// VectorDelegate variant used by onDrag when a method name is given.
        /// </summary>
        public static DelegateHolder<UIEventListener.VectorDelegate> CreateVectorDelegate(ILuaState L, string methodName)
        {
            // The second parameter is written as UnityEngine.Vector2 to match the drag delta type.
            string functionString = string.Format("void {0}( UnityEngine.GameObject, UnityEngine.Vector2 )", methodName);
            LuaFunctor func = new LuaFunctor(L, functionString, true);
            UIEventListener.VectorDelegate action = (UnityEngine.GameObject go, UnityEngine.Vector2 delta) => { func.Invoke(go, delta); };
            return new DelegateHolder<UIEventListener.VectorDelegate>(action, func);
        }
        /// <summary>
        /// Stack-index variant for onDrag, which forwards the Vector2 delta.
        /// </summary>
        public static DelegateHolder<UIEventListener.VectorDelegate> CreateVectorDelegate(ILuaState L, int functionIndex)
        {
            LuaFunctor func = new LuaFunctor(L, functionIndex, true);
            UIEventListener.VectorDelegate action = (UnityEngine.GameObject go, UnityEngine.Vector2 delta) => { func.Invoke(go, delta); };
            return new DelegateHolder<UIEventListener.VectorDelegate>(action, func);
        }

        /// <summary>
        /// ObjectDelegate variant used by onDrop when a method name is given. The signature lists
        /// two GameObject parameters.
        /// </summary>
        public static DelegateHolder<UIEventListener.ObjectDelegate> CreateObjectDelegate(ILuaState L, string methodName)
        {
            string functionString = string.Format("void {0}( UnityEngine.GameObject, UnityEngine.GameObject )", methodName);
            LuaFunctor func = new LuaFunctor(L, functionString, true);
            UIEventListener.ObjectDelegate action = (UnityEngine.GameObject go, UnityEngine.GameObject draggedObject) => { func.Invoke(go, draggedObject); };
            return new DelegateHolder<UIEventListener.ObjectDelegate>(action, func);
        }
        /// <summary>
        /// Stack-index variant for onDrop, which forwards both GameObjects.
        /// </summary>
        public static DelegateHolder<UIEventListener.ObjectDelegate> CreateObjectDelegate(ILuaState L, int functionIndex)
        {
            LuaFunctor func = new LuaFunctor(L, functionIndex, true);
            UIEventListener.ObjectDelegate action = (UnityEngine.GameObject go, UnityEngine.GameObject draggedObject) => { func.Invoke(go, draggedObject); };
            return new DelegateHolder<UIEventListener.ObjectDelegate>(action, func);
        }

        /// <summary>
        /// KeyCodeDelegate variant used by onKey when a method name is given.
        /// </summary>
        public static DelegateHolder<UIEventListener.KeyCodeDelegate> CreateKeyCodeDelegate(ILuaState L, string methodName)
        {
            // For "OnKey" this yields "void OnKey( UnityEngine.GameObject, UnityEngine.KeyCode )".
            string functionString = string.Format("void {0}( UnityEngine.GameObject, UnityEngine.KeyCode )", methodName);
            LuaFunctor func = new LuaFunctor(L, functionString, true);
            UIEventListener.KeyCodeDelegate action = (UnityEngine.GameObject go, UnityEngine.KeyCode key) => { func.Invoke(go, key); };
            return new DelegateHolder<UIEventListener.KeyCodeDelegate>(action, func);
        }
        /// <summary>
        /// Stack-index variant for onKey, which forwards the KeyCode.
        /// </summary>
        public static DelegateHolder<UIEventListener.KeyCodeDelegate> CreateKeyCodeDelegate(ILuaState L, int functionIndex)
        {
            LuaFunctor func = new LuaFunctor(L, functionIndex, true);
            UIEventListener.KeyCodeDelegate action = (UnityEngine.GameObject go, UnityEngine.KeyCode key) => { func.Invoke(go, key); };
            return new DelegateHolder<UIEventListener.KeyCodeDelegate>(action, func);
        }
    }
}
