/*
 * Exposes the delegate that GuildBuff.ReadOne invokes to load the cost field. The static
 * constructor binds it to GuildBuff.onLoadComplexField_cost, so after initialization the property
 * is non-null.
 */
using Common;
using UniLuax;

namespace Database
{
    public class GuildBuffEx
    {
        private static GuildBuffEx.LoadComplexField OnLoadComplexField_cost;
        public GuildBuffEx()
        {
        }

        static GuildBuffEx()
        {
            GuildBuffEx.OnLoadComplexField_cost  = new GuildBuffEx.LoadComplexField(GuildBuff.onLoadComplexField_cost);
        }

        public static GuildBuffEx.LoadComplexField onLoadComplexField_cost
        {
            get
            {
                return GuildBuffEx.OnLoadComplexField_cost;
            }
        }

        public delegate void LoadComplexField(GuildBuff data, LuaDatabase.Query q);
    }
}
