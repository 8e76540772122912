/*
 * Declares the hook type PetStronger.ReadOne uses and holds five such hooks, one for each value_
 * field. The backing fields are private, have no initializer and are exposed only through getters,
 * so they start as null, and ReadOne skips any hook that is null.
 */
namespace Database
{
public class PetStrongerEx
{
    public delegate void LoadComplexField (PetStronger data, UniLuax.LuaDatabase.Query q);

    private static LoadComplexField OnLoadComplexField_value_4;

    public static LoadComplexField onLoadComplexField_value_4   {  get { return OnLoadComplexField_value_4; } }

    private static LoadComplexField OnLoadComplexField_value_3;

    public static LoadComplexField onLoadComplexField_value_3   {  get { return OnLoadComplexField_value_3; } }

    private static LoadComplexField OnLoadComplexField_value_2;

    public static LoadComplexField onLoadComplexField_value_2   {  get { return OnLoadComplexField_value_2; } }

    private static LoadComplexField OnLoadComplexField_value_1;

    public static LoadComplexField onLoadComplexField_value_1   {  get { return OnLoadComplexField_value_1; } }

    private static LoadComplexField OnLoadComplexField_value_5;

    public static LoadComplexField onLoadComplexField_value_5   {  get { return OnLoadComplexField_value_5; } }
}
}
