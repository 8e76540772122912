/*
 * Exposes the delegate that Gorgeous.ReadOne invokes to load the Skill field. The static
 * constructor binds it to Gorgeous.onLoadComplexField_Skill, so the property is non-null after
 * initialization.
 */
using Common;
using UniLuax;

namespace Database
{
    public class GorgeousEx
    {
        private static GorgeousEx.LoadComplexField OnLoadComplexField_Skill;
        public GorgeousEx()
        {
        }

        static GorgeousEx()
        {
            GorgeousEx.OnLoadComplexField_Skill  = new GorgeousEx.LoadComplexField(Gorgeous.onLoadComplexField_Skill);
        }

        public static GorgeousEx.LoadComplexField onLoadComplexField_Skill
        {
            get
            {
                return GorgeousEx.OnLoadComplexField_Skill;
            }
        }

        public delegate void LoadComplexField(Gorgeous data, LuaDatabase.Query q);
    }
}
