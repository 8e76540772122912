using UniLua;

namespace UniLuax
{
    public static partial class LuaTinker
    {
        /// <summary>
        /// Puts loader into package.searchers right after the preload searcher, so require finds
        /// the client's script files before the stock file searchers look.
        /// </summary>
        public static void AddLoader(ILuaState L, CSharpFunctionDelegate loader)
        {
            int top = L.GetTop();
            try
            {
                L.GetGlobal("package");
                if (!L.IsTable(-1))
                    return;
                L.GetField(-1, "searchers");
                if (!L.IsTable(-1))
                    return;
                int searchers = L.GetTop();
                int n = L.RawLen(searchers);
                // shift 2..n up by one and put the loader at 2
                for (int i = n; i >= 2; --i)
                {
                    L.RawGetI(searchers, i);
                    L.RawSetI(searchers, i + 1);
                }
                L.PushCSharpFunction(loader);
                L.RawSetI(searchers, n >= 1 ? 2 : 1);
            }
            finally
            {
                L.SetTop(top);
            }
        }
    }
}
