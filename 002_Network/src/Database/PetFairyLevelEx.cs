/*
 * Exposes the three complex-field loaders that PetFairyLevel.ReadOne calls. Each private field
 * starts out bound to the LoadComplexField method with the same suffix on PetFairyLevel. ReadOne
 * skips any hook whose getter returns null.
 */
using UnityEngine;
using Common;
using Common.Collections.Generic;
using UniLuax;
namespace Database
{
    public class PetFairyLevelEx
    {
        public delegate void LoadComplexField(PetFairyLevel data, LuaDatabase.Query q);

        private static LoadComplexField OnLoadComplexField_skill1  = PetFairyLevel.LoadComplexField_skill1;
        public static LoadComplexField onLoadComplexField_skill1 { get { return OnLoadComplexField_skill1; } }
        private static LoadComplexField OnLoadComplexField_Bouns  = PetFairyLevel.LoadComplexField_Bouns;
        public static LoadComplexField onLoadComplexField_Bouns { get { return OnLoadComplexField_Bouns; } }
        private static LoadComplexField OnLoadComplexField_skill  = PetFairyLevel.LoadComplexField_skill;
        public static LoadComplexField onLoadComplexField_skill { get { return OnLoadComplexField_skill; } }
    }
}
