/*
 * Supplies the two complex-field loaders that PetEquipmentLevel.ReadOne calls, item first and then
 * PropertyIndex. Each private field starts out pointing at the matching static method on
 * PetEquipmentLevel and is read through a getter.
 */
using UnityEngine;
using Common;
using Common.Collections.Generic;
using UniLuax;
namespace Database
{
    public class PetEquipmentLevelEx
    {
        public delegate void LoadComplexField(PetEquipmentLevel data, LuaDatabase.Query q);

        private static LoadComplexField OnLoadComplexField_item  = PetEquipmentLevel.onLoadComplexField_item;
        public static LoadComplexField onLoadComplexField_item { get { return OnLoadComplexField_item; } }
        private static LoadComplexField OnLoadComplexField_PropertyIndex  = PetEquipmentLevel.onLoadComplexField_PropertyIndex;
        public static LoadComplexField onLoadComplexField_PropertyIndex { get { return OnLoadComplexField_PropertyIndex; } }
    }
}
