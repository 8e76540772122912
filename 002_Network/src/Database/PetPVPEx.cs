/*
 * Binds the two complex-field hooks that PetPVP.ReadOne calls to PetPVP's own loader methods, and
 * exposes them through get-only properties set by their static initializers.
 */
namespace Database
{
public class PetPVPEx
{
    public delegate void LoadComplexField (PetPVP data, UniLuax.LuaDatabase.Query q);

    private static LoadComplexField OnLoadComplexField_drop_money = new LoadComplexField(PetPVP.onLoadComplexField_drop_money);

    public static LoadComplexField onLoadComplexField_drop_money   {  get { return OnLoadComplexField_drop_money; } }

    private static LoadComplexField OnLoadComplexField_drop_show = new LoadComplexField(PetPVP.onLoadComplexField_drop_show);

    public static LoadComplexField onLoadComplexField_drop_show   {  get { return OnLoadComplexField_drop_show; } }
}
}
