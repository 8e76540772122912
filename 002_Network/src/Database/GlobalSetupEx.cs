/*
 * Holds the delegate that GlobalSetup.ReadOne calls to load the setpara field. The static
 * constructor binds it to GlobalSetup.LoadComplexField_setpara, so once the type is initialized
 * the property returns that method rather than null.
 */
using Common;
using UniLuax;

namespace Database
{
    public class GlobalSetupEx
    {
        private static GlobalSetupEx.LoadComplexField OnLoadComplexField_setpara;
        public GlobalSetupEx()
        {
        }

        static GlobalSetupEx()
        {
            GlobalSetupEx.OnLoadComplexField_setpara  = new GlobalSetupEx.LoadComplexField(GlobalSetup.LoadComplexField_setpara);
        }

        public static GlobalSetupEx.LoadComplexField onLoadComplexField_setpara
        {
            get
            {
                return GlobalSetupEx.OnLoadComplexField_setpara;
            }
        }

        public delegate void LoadComplexField(GlobalSetup data, LuaDatabase.Query q);
    }
}
