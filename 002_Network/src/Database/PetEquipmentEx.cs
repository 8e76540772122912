/*
 * Holds the BaseProperty loader that PetEquipment.ReadOne calls after the scalar fields. The
 * private field starts out pointing at PetEquipment.onLoadComplexField_BaseProperty.
 */
using UnityEngine;
using Common;
using Common.Collections.Generic;
using UniLuax;
namespace Database
{
    public class PetEquipmentEx
    {
        public delegate void LoadComplexField(PetEquipment data, LuaDatabase.Query q);

        private static LoadComplexField OnLoadComplexField_BaseProperty  = PetEquipment.onLoadComplexField_BaseProperty;
        public static LoadComplexField onLoadComplexField_BaseProperty { get { return OnLoadComplexField_BaseProperty; } }
    }
}
