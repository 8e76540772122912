/*
 * Holds the loader hooks Pet.ReadOne calls for its table-valued columns, one delegate per column,
 * each behind a static getter over a private field. The static constructor points the hooks at
 * Pet's static LoadComplexField_ methods. It runs before the first getter read, so the hooks are
 * bound by the time ReadOne checks them. ReadOne still checks each hook for null and skips any
 * that is unbound.
 */
using UniLua;
using UniLuax;
using System.Runtime.CompilerServices;
using Common;

namespace Database
{
// 附加数据加载
public class PetEx
{
    /// <summary>
    /// Same signature as Pet's LoadComplexField_ methods: the Pet being filled and the query over
    /// its row.
    /// </summary>
    public delegate void LoadComplexField(Pet data, LuaDatabase.Query q);
    private static LoadComplexField OnLoadComplexField_stronger = null;
    public static LoadComplexField onLoadComplexField_stronger { get { return OnLoadComplexField_stronger; } }
    private static LoadComplexField OnLoadComplexField_avatar = null;
    public static LoadComplexField onLoadComplexField_avatar { get { return OnLoadComplexField_avatar; } }
    private static LoadComplexField OnLoadComplexField_BaseSkill = null;
    public static LoadComplexField onLoadComplexField_BaseSkill { get { return OnLoadComplexField_BaseSkill; } }
    private static LoadComplexField OnLoadComplexField_RandomSkill = null;
    public static LoadComplexField onLoadComplexField_RandomSkill { get { return OnLoadComplexField_RandomSkill; } }
    private static LoadComplexField OnLoadComplexField_TalentSkill2 = null;
    public static LoadComplexField onLoadComplexField_TalentSkill2 { get { return OnLoadComplexField_TalentSkill2; } }
    private static LoadComplexField OnLoadComplexField_PetBorn = null;
    public static LoadComplexField onLoadComplexField_PetBorn { get { return OnLoadComplexField_PetBorn; } }
    private static LoadComplexField OnLoadComplexField_AddSkill = null;
    public static LoadComplexField onLoadComplexField_AddSkill { get { return OnLoadComplexField_AddSkill; } }
    private static LoadComplexField OnLoadComplexField_SkillOpen = null;
    public static LoadComplexField onLoadComplexField_SkillOpen { get { return OnLoadComplexField_SkillOpen; } }
    private static LoadComplexField OnLoadComplexField_EnhCost = null;
    public static LoadComplexField onLoadComplexField_EnhCost { get { return OnLoadComplexField_EnhCost; } }
    
    /// <summary>
    /// The assignment order here does not matter, because ReadOne decides the order in which the
    /// loaders run.
    /// </summary>
    static PetEx() {
        OnLoadComplexField_BaseSkill = Pet.LoadComplexField_BaseSkill;
        OnLoadComplexField_AddSkill = Pet.LoadComplexField_AddSkill;
        OnLoadComplexField_EnhCost = Pet.LoadComplexField_EnhCost;
        OnLoadComplexField_avatar = Pet.LoadComplexField_avatar;
        OnLoadComplexField_SkillOpen = Pet.LoadComplexField_SkillOpen;
        OnLoadComplexField_RandomSkill = Pet.LoadComplexField_RandomSkill;
        OnLoadComplexField_TalentSkill2 = Pet.LoadComplexField_TalentSkill2;
        OnLoadComplexField_stronger = Pet.LoadComplexField_stronger;
    }
}
} // namespace Database
