/*
 * Binds the four array loaders that PetFairyPoint.ReadOne calls, each kept in a private static
 * field and read through a getter. The enhance_material and reborn_material hooks point at methods
 * with the same suffix. The reborn_point hook points at LoadComplexField_AddSkill, and the
 * enhan_point hook at LoadComplexField_BaseSkill.
 */
using UnityEngine;
using Common;
using Common.Collections.Generic;
using UniLuax;
namespace Database
{
    public class PetFairyPointEx
    {
        public delegate void LoadComplexField(PetFairyPoint data, LuaDatabase.Query q);

        private static LoadComplexField OnLoadComplexField_enhance_material  = PetFairyPoint.LoadComplexField_enhance_material;
        public static LoadComplexField onLoadComplexField_enhance_material { get { return OnLoadComplexField_enhance_material; } }
        private static LoadComplexField OnLoadComplexField_reborn_point  = PetFairyPoint.LoadComplexField_AddSkill;
        public static LoadComplexField onLoadComplexField_reborn_point { get { return OnLoadComplexField_reborn_point; } }
        private static LoadComplexField OnLoadComplexField_reborn_material  = PetFairyPoint.LoadComplexField_reborn_material;
        public static LoadComplexField onLoadComplexField_reborn_material { get { return OnLoadComplexField_reborn_material; } }
        private static LoadComplexField OnLoadComplexField_enhan_point  = PetFairyPoint.LoadComplexField_BaseSkill;
        public static LoadComplexField onLoadComplexField_enhan_point { get { return OnLoadComplexField_enhan_point; } }
    }
}
