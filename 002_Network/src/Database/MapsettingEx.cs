/*
 * Provides hooks for loading complex Mapsetting fields, plus checks that classify a map by its
 * type and subtype. MapsettingEx exposes four static read-only delegate slots. Three are bound to
 * Mapsetting loader methods, and the equipdropid slot is null, so callers must test for null
 * before invoking it. Each MapUtil function returns false for a null map. Otherwise it compares
 * map.type with a TMapType value and map.subtype with one or two TPlaySubType values, both cast to
 * int.
 */
using UniLuax;
using UniLua;
using UnityEngine;

namespace Database
{
    public class MapsettingEx
    {
        /// <summary>
        /// A loader receives the Mapsetting record being filled and the query to read its field
        /// from.
        /// </summary>
        public delegate void LoadComplexField(Mapsetting data, LuaDatabase.Query q);

        private static LoadComplexField OnLoadComplexField_drop_show = new LoadComplexField(Mapsetting.LoadComplexField_drop_show);
        private static LoadComplexField OnLoadComplexField_scheduleConf = new LoadComplexField(Mapsetting.LoadComplexField_scheduleConf);
        /// <summary>
        /// Left null; invoking it through onLoadComplexField_equipdropid without a check throws
        /// NullReferenceException.
        /// </summary>
        private static LoadComplexField OnLoadComplexField_equipdropid = null;
        private static LoadComplexField OnLoadComplexField_monster_element = new LoadComplexField(Mapsetting.LoadComplexField_monster_element);

        public static LoadComplexField onLoadComplexField_drop_show
        {
            get { return OnLoadComplexField_drop_show; }
        }

        public static LoadComplexField onLoadComplexField_scheduleConf
        {
            get { return OnLoadComplexField_scheduleConf; }
        }

        public static LoadComplexField onLoadComplexField_equipdropid
        {
            get { return OnLoadComplexField_equipdropid; }
        }

        public static LoadComplexField onLoadComplexField_monster_element
        {
            get { return OnLoadComplexField_monster_element; }
        }
    }
    
    public static class MapUtil
    {
        /// <summary>
        /// The only check here that expects TMapType.Planes rather than PlayMap, paired with
        /// subtype TTowerCross.
        /// </summary>
        public static bool MapIsDuelPlanes(Mapsetting map)
        {
            if (map != null && map.type == (int)TMapType.Planes && map.subtype == (int)TPlaySubType.TTowerCross)
            {
                return true;
            }
            return false;
        }

        public static bool MapIsGuildPVP(Mapsetting map)
        {
            if (map != null && map.type == (int)TMapType.PlayMap && map.subtype == (int)TPlaySubType.GuildToHold)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True for both the battle and the prepare subtype; MapIsDarkLandPrepare and
        /// MapIsDarkLandBattle test each one separately.
        /// </summary>
        public static bool MapIsDarkLand(Mapsetting map)
        {
            if (map != null && map.type == (int)TMapType.PlayMap && (map.subtype == (int)TPlaySubType.GuildDarkBattle || map.subtype == (int)TPlaySubType.GuildDarkPrepare))
            {
                return true;
            }
            return false;
        }

        public static bool MapIsDarkLandPrepare(Mapsetting map)
        {
            if (map != null && map.type == (int)TMapType.PlayMap && map.subtype == (int)TPlaySubType.GuildDarkPrepare)
            {
                return true;
            }
            return false;
        }

        public static bool MapIsDarkLandBattle(Mapsetting map)
        {
            if (map != null && map.type == (int)TMapType.PlayMap && map.subtype == (int)TPlaySubType.GuildDarkBattle)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matches LocalServerArena, which MapIsInCross does not include, so a local arena map
        /// counts as not in cross.
        /// </summary>
        public static bool MapIsArena(Mapsetting map)
        {
            return (map != null && map != null && map.type == (int)TMapType.PlayMap && map.subtype == (int)TPlaySubType.LocalServerArena);
        }

        /// <summary>
        /// True for exactly the two subtypes that MapIsCrossServerBattle and MapIsCrossServerArena
        /// test, so it equals their logical OR.
        /// </summary>
        public static bool MapIsInCross(Mapsetting map)
        {
            bool inCross = false;
            if (map != null && map.type == (int)TMapType.PlayMap)
            {
                switch (map.subtype)
                {
                    case (int)TPlaySubType.CrossServerBattle:
                    case (int)TPlaySubType.CrossArena:
                        inCross = true;
                        break;
                }
            }
            return inCross;
        }

        public static bool MapIsCrossServerBattle(Mapsetting map)
        {
            return (map != null && map.type == (int)TMapType.PlayMap && map.subtype == (int)TPlaySubType.CrossServerBattle);
        }
        
        public static bool MapIsCrossServerArena(Mapsetting map)
        {
            return (map != null && map.type == (int)TMapType.PlayMap && map.subtype == (int)TPlaySubType.CrossArena);
        }
    }
}
