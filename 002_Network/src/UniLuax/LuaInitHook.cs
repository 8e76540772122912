/*
 * Holds a one-shot callback for a new Lua state: DoInitialize runs it once and then clears it, so
 * later states get nothing unless it is set again.
 */
using UniLua;

namespace UniLuax
{
	public class LuaInitHook
	{
        public delegate void LuaInit(ILuaState L);
		private static LuaInit OnLuaInit;
		public static LuaInit onLuaInit { get { return OnLuaInit; } set { OnLuaInit = value; } }
        public static void DoInitialize(ILuaState L)
        {
            if (OnLuaInit != null)
            {
                OnLuaInit(L);
                OnLuaInit = null;
            }
        }
	}
}
