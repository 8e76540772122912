/*
 * Pairs a C# delegate of type T with a Lua function handle, and releases the handle on Dispose or,
 * if it was never disposed, from the finalizer.
 */
using System;
using UniLuax;
namespace Common
{
    public sealed class LuaDelegate<T> : IDisposable where T : class
    {
        public T csFunc;
        [NonSerialized]
        public LuaFunctor luaFunc;
        public LuaDelegate(LuaFunctor f, T a)
        {
            csFunc = a;
            luaFunc = f;
        }
        ~LuaDelegate()
        {
            _Dispose();
        }
        void _Dispose()
        {
            if (luaFunc != null)
            {
                luaFunc.Dispose();
                luaFunc = null;
            }
            csFunc = null;
        }

        public void Dispose()
        {
            csFunc = null;
            if (luaFunc != null)
            {
                _Dispose();
                // Finalization is suppressed only when a handle was held.
                GC.SuppressFinalize(this);
            }
        }
    }
}
