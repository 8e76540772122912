/*
 * Binds sourceshop's payItem and material_ui loader methods to two static delegates once and hands
 * them out through read-only properties; callers invoke them with a sourceshop record and a
 * LuaDatabase.Query.
 */
using UnityEngine;
using UniLua;
using UniLuax;
using Common;

namespace Database
{
	public class sourceshopEx
	{

        private static LoadComplexField OnLoadComplexField_payItem;
        private static LoadComplexField OnLoadComplexField_material_ui;

        /// <summary>
        /// Runs before any static member is first used, so both getters return these delegates.
        /// </summary>
        static sourceshopEx()
        {
            OnLoadComplexField_payItem = new LoadComplexField(sourceshop.LoadComplexField_payItem);
            OnLoadComplexField_material_ui = new LoadComplexField(sourceshop.LoadComplexField_material_ui);
        }

        public static LoadComplexField onLoadComplexField_material_ui
        {
            get { return OnLoadComplexField_material_ui; }
        }

        public static LoadComplexField onLoadComplexField_payItem
        {
            get { return OnLoadComplexField_payItem; }
        }

        public delegate void LoadComplexField(sourceshop data, LuaDatabase.Query q);
	}
}
