/*
 * Holds the loader hook PetEquipStuff.ReadOne uses for the item column. The static constructor
 * binds it before the getter's first read, and the private field keeps it fixed.
 */
using UniLua;
using UniLuax;
using System.Runtime.CompilerServices;
using Common;

namespace Database
{
// 附加数据加载
public class PetEquipStuffEx
{
    public delegate void LoadComplexField(PetEquipStuff data, LuaDatabase.Query q);
    private static LoadComplexField OnLoadComplexField_item = null;
    public static LoadComplexField onLoadComplexField_item { get { return OnLoadComplexField_item; } }
    
    static PetEquipStuffEx() {
        OnLoadComplexField_item = PetEquipStuff.onLoadComplexField_item;
    }
}
} // namespace Database
