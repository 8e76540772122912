/*
 * Sorts asset paths into pool and group names. That sorting then drives three jobs: culling
 * settings for prefab pools, replacement paths when a load fails, and placeholder paths by detail
 * level. The static constructor fills a table of culling settings keyed "pool-group". Create hooks
 * InitPrefabPoolSettings and GetFallbackResourcePath into AssetsLoader, and EnsureLoaded or Reset
 * builds a per-career path table from the player descriptor database. ClassifyResource is the step
 * the other path-handling methods go through, so its string rules decide which settings key,
 * fallback and placeholder a path gets. The settings table, the load history and
 * s_playerModelPathGroup are static and shared by every caller, and the player lookups need Reset
 * to have filled the table first.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using PelnoTra;
using UnityEngine;
using PelroTo;
using UniLuax;

namespace PelnoTra
{
    public static class ModelPathMan
    {
        /// <summary>
        /// ClassifyResource sends paths that begin with this text to the "Scene" pool. It tests for
        /// the VFX prefix first.
        /// </summary>
        public const string PrefabLeading = "Prefab";
        public const string VFXLeading = "VFX";
        /// <summary>
        /// ClassifyResource cuts player paths at this length before splitting them, so a player
        /// path has to begin with exactly this text for the split to line up.
        /// </summary>
        public const string PlayerPrefabLeading = "Prefab/role/player_";

        /// <summary>
        /// Both delays start at 1 and keep that value only when the static constructor reads 15 or
        /// less free memory; higher readings raise them.
        /// </summary>
        public static int cullDelayScene = 1;
        public static int cullDelayVFX = 1;

        /// <summary>
        /// Holds one career's model names from the player descriptor and the resource paths
        /// EquipTool builds from them. Reset fills one of these per career slot, and the fallback
        /// and placeholder lookups read the path fields.
        /// </summary>
        public class PlayerModelPathGroup
        {
            public Career career;
            public string baseBodyPath = string.Empty;
            public string baseWeaponPath = string.Empty;
            public string baseOffhandPath = string.Empty;
            public string morphedBodyPath = string.Empty;
            public string baseBodyModelName = string.Empty;
            public string baseWeaponModelName = string.Empty;
            public string baseOffhandModelName = string.Empty;
            public string morphedBodyModelName = string.Empty;
            /// <summary>
            /// This is the body used at the Hide level. Reset sets it from fixed placeholder paths,
            /// separately from the descriptor-driven fields.
            /// </summary>
            public string emptyBodyPath = string.Empty;

            /// <summary>
            /// The dump lists the path fields and the career only; the four model-name fields are
            /// left out.
            /// </summary>
            public override string ToString()
            {
                return string.Format
                    (
                    @"Dump player's base models path:
                    career : {0},
                    baseBodyPath: {1},
                    baseWeaponPath: {2},
                    baseOffhandPath: {3},
                    morphedBodyPath: {4},
                    emptyBodyPath: {5}",
                    career,
                    baseBodyPath,
                    baseWeaponPath,
                    baseOffhandPath,
                    morphedBodyPath,
                    emptyBodyPath
                );
            }

            public void Check()
            {
            }
        }

        /// <summary>
        /// GetFallbackResourcePath uses this for both the monster and mount groups, and Reset looks
        /// up its asset.
        /// </summary>
        static string DefaultMountModel = "Prefab/role/monster/m_17"; //山猪
        public const string DefaultWingModel = "Prefab/role/wing/wing_6";
        /// <summary>
        /// Empty placeholders that GetPlaceholderPath and GetFallbackResourcePath return in place
        /// of real models when the detail level hides or reduces them.
        /// </summary>
        public const string EmptyMonsterModel = "Default/PlaceHolder/PlaceHolder_monster";
        public const string EmptyNpcModel = "Default/PlaceHolder/PlaceHolder_npc";
        public const string EmptyObject = "Default/PlaceHolder/PlaceHolder_role";
        public const string EmptyCarrierModel = "Default/PlaceHolder/PlaceHolder_carrier";
        public const string EmptyWeaponModel = "Default/PlaceHolder/PlaceHolder_weapon";
        public const string EmptyVFXModel = "Default/PlaceHolder/PlaceHolder_VFXffect";
        public const string EmptyMount = "Default/PlaceHolder/PlaceHolder_mount";
        public const string EmptyWing = "Default/PlaceHolder/PlaceHolder_wing";
        public const string EmptyModelVFX = "Default/PlaceHolder/PlaceHolder_equipvfx";
        /// <summary>
        /// SetPoolCullDespawnFlag only changes pools whose group name is in this list. The nine
        /// names match the nine VFX keys the static constructor registers.
        /// </summary>
        public static string[] VFXGroupsName = new string[]
        {
            "default",
            "scene",
            "buff",
            "carrier",
            "ck",
            "mfs",
            "qs",
            "ll",
            "eternal"
        };

        /// <summary>
        /// These are cached so the IndexOf calls in ClassifyResource can start searching just after
        /// the leading text.
        /// </summary>
        static readonly int PrefabLeadingLen = PrefabLeading.Length;
        static readonly int VFXLeadingLen = VFXLeading.Length;
        static readonly int PlayerPrefabLeadingLen = PlayerPrefabLeading.Length;

        /// <summary>
        /// Default culling settings keyed "pool-group", for example "VFX-qs" or "Scene-player_1".
        /// The static constructor fills it, SetDefaultPoolSettings can overwrite existing entries,
        /// and Destroy empties it.
        /// </summary>
        static Dictionary<string, PrefabPool.Settings> s_prefabPoolSettings = new Dictionary<string, PrefabPool.Settings>();

        static ModelPathMan()
        {
            // The free-memory figure is tiered. Above 100 gives VFX 15 and scene 30, above 50
            // gives 6 and 15, above 15 gives 3 and 10, and anything lower keeps the field defaults
            // of 1 and 1. For example, a reading of 60 fails the first test and passes the second,
            // giving cullDelayVFX 6 and cullDelayScene 15.
            double freeMemory = Common.MemoryInfoPlugin.GetFreeMemoryMByte();
            if (freeMemory > 100d)
            {
                cullDelayVFX = 15;
                cullDelayScene = 30;
            }
            else if (freeMemory > 50d)
            {
                cullDelayVFX = 6;
                cullDelayScene = 15;
            }
            else if (freeMemory > 15d)
            {
                cullDelayVFX = 3;
                cullDelayScene = 10;
            }

            // Two working settings objects are edited step by step and registered under many keys.
            // Each group of Add calls follows the _HackCullAbove call just before it, so
            // reordering these lines changes which cullAbove each key is registered after.
            PrefabPool.Settings vfxSettings = new PrefabPool.Settings(null);
            PrefabPool.Settings sceneSettings = new PrefabPool.Settings(null);

            // VFX-default is added after cullAbove is set to 8, despawned instances are culled,
            // and the delay is the memory-tiered VFX delay.
            _HackCullAbove(ref vfxSettings, 8);
            vfxSettings.cullDespawned = true;
            vfxSettings.cullDelay = cullDelayVFX;

            // Scene settings get the scene delay chosen above and also cull despawned instances.
            _HackCullAbove(ref sceneSettings, 5);
            sceneSettings.cullDelay = cullDelayScene;
            sceneSettings.cullDespawned = true;

            s_prefabPoolSettings.Add("VFX-default", vfxSettings);

            // The scene, buff and carrier effect groups are registered after cullAbove drops to 5.
            _HackCullAbove(ref vfxSettings, 5);
            s_prefabPoolSettings.Add("VFX-scene", vfxSettings);
            s_prefabPoolSettings.Add("VFX-buff", vfxSettings);
            s_prefabPoolSettings.Add("VFX-carrier", vfxSettings);

            // The career effect groups ck, mfs, qs and ll follow another assignment of 5.
            _HackCullAbove(ref vfxSettings, 5);
            s_prefabPoolSettings.Add("VFX-ck", vfxSettings);
            s_prefabPoolSettings.Add("VFX-mfs", vfxSettings);
            s_prefabPoolSettings.Add("VFX-qs", vfxSettings);
            s_prefabPoolSettings.Add("VFX-ll", vfxSettings);

            // Before the eternal key, cullAbove becomes 1 and culling of despawned instances is
            // switched off on the working object.
            _HackCullAbove(ref vfxSettings, 1);
            vfxSettings.cullDespawned = false;
            s_prefabPoolSettings.Add("VFX-eternal", vfxSettings);

            // The scene sequence sets cullAbove to 5 for default, equipvfx and ring; 4 for player
            // bodies; 0 for morphed bodies and weapons; 1 for mount and monster; 2 for npc; and 0
            // for object.
            _HackCullAbove(ref sceneSettings, 5);
            s_prefabPoolSettings.Add("Scene-default", sceneSettings);
            s_prefabPoolSettings.Add("Scene-equipvfx", sceneSettings);
            s_prefabPoolSettings.Add("Scene-ring", sceneSettings);

            _HackCullAbove(ref sceneSettings, 4);
            // Keys here exist for player indexes 1 to 4.
            s_prefabPoolSettings.Add("Scene-player_1", sceneSettings);
            s_prefabPoolSettings.Add("Scene-player_2", sceneSettings);
            s_prefabPoolSettings.Add("Scene-player_3", sceneSettings);
            s_prefabPoolSettings.Add("Scene-player_4", sceneSettings);

            _HackCullAbove(ref sceneSettings, 0);
            s_prefabPoolSettings.Add("Scene-player_morph_1", sceneSettings);
            s_prefabPoolSettings.Add("Scene-player_morph_2", sceneSettings);
            s_prefabPoolSettings.Add("Scene-player_morph_3", sceneSettings);
            s_prefabPoolSettings.Add("Scene-player_morph_4", sceneSettings);

            _HackCullAbove(ref sceneSettings, 0);
            // Right-hand and left-hand weapon groups share one registration step. Their names come
            // from the body-id split in ClassifyResource.
            s_prefabPoolSettings.Add("Scene-w_left_1", sceneSettings);
            s_prefabPoolSettings.Add("Scene-w_left_2", sceneSettings);
            s_prefabPoolSettings.Add("Scene-w_left_3", sceneSettings);
            s_prefabPoolSettings.Add("Scene-w_left_4", sceneSettings);
            s_prefabPoolSettings.Add("Scene-w_right_1", sceneSettings);
            s_prefabPoolSettings.Add("Scene-w_right_2", sceneSettings);
            s_prefabPoolSettings.Add("Scene-w_right_3", sceneSettings);
            s_prefabPoolSettings.Add("Scene-w_right_4", sceneSettings);

            _HackCullAbove(ref sceneSettings, 1);
            // Mount and monster are registered together after cullAbove is set to 1.
            s_prefabPoolSettings.Add("Scene-mount", sceneSettings);
            s_prefabPoolSettings.Add("Scene-monster", sceneSettings);

            _HackCullAbove(ref sceneSettings, 2);
            s_prefabPoolSettings.Add("Scene-npc", sceneSettings);

            _HackCullAbove(ref sceneSettings, 0);
            // The object group is the last one registered. Any group name not added here has no
            // entry for InitPrefabPoolSettings to apply.
            s_prefabPoolSettings.Add("Scene-object", sceneSettings);
        }

        #region player lod logic

        /// <summary>
        /// GetPlaceholderPath reads this model level for Scene-pool paths and passes it to
        /// ResHolder.GetLower together with the caller's level.
        /// </summary>
        static PelroTo.ModelLODLevel s_curModelLOD = PelroTo.ModelLODLevel.Default;
        /// <summary>
        /// Player's model lod level.
        /// </summary>
        public static PelroTo.ModelLODLevel playerModelLODLevel { get { return s_curModelLOD; } set { s_curModelLOD = value; } }

        /// <summary>
        /// This is the effect-level counterpart, used by GetPlaceholderPath for VFX-pool paths.
        /// </summary>
        static PelroTo.ModelLODLevel s_curEffectLOD = PelroTo.ModelLODLevel.Default;
        /// <summary>
        /// Player's effect lod level.
        /// </summary>
        public static PelroTo.ModelLODLevel playerEffectLODLevel { get { return s_curEffectLOD; } set { s_curEffectLOD = value; } }

        //Player prefabs' base model names and prefab path
        public static PlayerModelPathGroup[] s_playerModelPathGroup = null;

        #endregion

        /// <summary>
        /// Maps the trailing number of a player group name to a career. The numbers 1 to 5 map to
        /// the five careers, and any other number gives Undefine.
        /// </summary>
        private static Career GetPlayerCareerFromModel(int id)
        {
            switch (id)
            {
                case 1:
                    return Career.Knight;
                case 2:
                    return Career.SoulReaper;
                case 3:
                    return Career.Bravo;
                case 4:
                    return Career.Magician;
                case 5:
                    return Career.Mechanic;
                default:
                    return Career.Undefine;
            }
        }

        /// <summary>
        /// Takes the text after the last underscore and parses it, so "w_left_3" yields 3 and
        /// "player_morph_2" yields 2. A non-numeric tail gives Undefine. With no underscore,
        /// LastIndexOf returns -1 and the whole name is parsed.
        /// </summary>
        private static Career _FromGroup(string groupName)
        {
            int value = -1;
            string substring = groupName.Substring(groupName.LastIndexOf('_') + 1, groupName.Length - groupName.LastIndexOf('_') - 1);
            if(int.TryParse(substring, out value))
            {
                return GetPlayerCareerFromModel(value);
            }
            return Career.Undefine;
        }
        /// <summary>
        /// return false to continue calssify.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="poolName"></param>
        /// <param name="groupName"></param>
        /// <returns></returns>
        private static bool CustomClassifyResource(string filePath, out string poolName, out string groupName)
        {
            // Both outputs are set to null and false is returned, so in InitPrefabPoolSettings a
            // failed ClassifyResource always ends in the "default" group.
            poolName = null;
            groupName = null;

            return false;
        }

        /// <summary>
        /// Maps each group name to the file paths InitPrefabPoolSettings has seen for it, plus the
        /// pool name stored when the record was first created.
        /// </summary>
        private static Dictionary<string, RecordGroup> s_loadedHistoryRecord = new Dictionary<string, RecordGroup>();
        /// <summary>
        /// A record keeps the pool name given by whichever call created it; later calls with a
        /// different pool name do not change it.
        /// </summary>
        class RecordGroup
        {
            public HashSet<string> loadHistory = new HashSet<string>();
            public string poolName = string.Empty;
        }

        /// <summary>
        /// Forgets recorded loads without touching the settings table or the player path table.
        /// </summary>
        public static void ClearHistoryRecord()
        {
            s_loadedHistoryRecord.Clear();
        }

        /// <summary>
        /// Assigns rather than adds the callbacks, so repeated calls leave AssetsLoader holding
        /// these same two methods once.
        /// </summary>
        public static void Create()
        {
            AssetsLoader.OnPrefabPoolSettingsInit = InitPrefabPoolSettings;
            AssetsLoader.GetFallbackResourcePath = GetFallbackResourcePath;
        }

        /// <summary>
        /// The static constructor runs only once, and no method here adds keys back. So after this
        /// call the settings table stays empty, and InitPrefabPoolSettings applies nothing until
        /// the process restarts.
        /// </summary>
        public static void Destroy()
        {
            s_playerModelPathGroup = null;
            s_prefabPoolSettings.Clear();

            s_loadedHistoryRecord.Clear();
        }

        /// <summary>
        /// Create runs on every call. The path table is built only the first time, or again after
        /// Destroy has set it to null.
        /// </summary>
        public static void EnsureLoaded()
        {
            Create();

            if(s_playerModelPathGroup == null)
            {
                Reset();
            }
        }

        public static void Reset()
        {
            // Descriptor data is read through the Lua database, so the Lua side is reinitialised
            // first when it is not initialised or has no shared database.
            if (!LuaTasker.hasInitialized || LuaDatabase.sharedInstance == null)
            {
                LuaStartup.ReInitialize();
            }

            Database.PlayerDesc.EnsureLoaded();

            // Six slots let careers index the table directly. The loop fills slots 1 to 5, and
            // slot 0 stays null.
            s_playerModelPathGroup = new PlayerModelPathGroup[6];

            for (int i = 1; i < 6; ++i)
            {
                var group = new PlayerModelPathGroup();
                // A slot whose descriptor is missing stays null, and later lookups for that career
                // return null or fail on it.
                var desc = Database.PlayerDesc.Get(i);
                if (desc != null)
                {
                    s_playerModelPathGroup[i] = group;
                    group.career = (Career)i;
                    // Descriptor columns map as follows: base_model_1 is the weapon, base_model_2
                    // the offhand, base_model_3 the body, and changehighmodel the morphed body.
                    // EquipTool turns each name into a resource path below.
                    group.baseWeaponModelName = desc.base_model_1;
                    group.baseOffhandModelName = desc.base_model_2;
                    group.baseBodyModelName = desc.base_model_3;
                    group.morphedBodyModelName = desc.changehighmodel;

                    group.baseWeaponPath = EquipTool.MakeResourcePath(group.baseWeaponModelName);
                    group.baseOffhandPath = EquipTool.MakeResourcePath(group.baseOffhandModelName);
                    group.baseBodyPath = EquipTool.MakeResourcePath(group.baseBodyModelName);
                    group.morphedBodyPath = EquipTool.MakeResourcePath(group.morphedBodyModelName);
                }
            }

            // The Hide-level body placeholders are set after the loop. Each assignment needs the
            // matching career slot to have been filled above.
            s_playerModelPathGroup[(int)Career.Knight].emptyBodyPath = "Default/PlaceHolder/PlaceHolder_player_1";
            s_playerModelPathGroup[(int)Career.Magician].emptyBodyPath = "Default/PlaceHolder/PlaceHolder_player_4";
            s_playerModelPathGroup[(int)Career.SoulReaper].emptyBodyPath = "Default/PlaceHolder/PlaceHolder_player_2";
            s_playerModelPathGroup[(int)Career.Bravo].emptyBodyPath = "Default/PlaceHolder/PlaceHolder_player_3";
            s_playerModelPathGroup[(int)Career.Mechanic].emptyBodyPath = "Default/PlaceHolder/PlaceHolder_player_5";

            string assetPath = AssetsUtils.GetAssetPath(DefaultMountModel, ".prefab");
            if (!ResourcesUtils.ExistAsset(assetPath))
            {
            }

            // Walks every slot up to the Mechanic index and calls Check on the ones that were
            // filled.
            for (int k = 0; k < (int)Career.Mechanic + 1; ++k)
            {
                PlayerModelPathGroup group = s_playerModelPathGroup[k];
                if (group != null)
                {
                    group.Check();
                }
            }
        }

        #region 辅助方法。已经不维护了
        /// <summary>
        /// Returns empty when the career's index is past the end of the table; otherwise it returns
        /// the body model name taken from the descriptor.
        /// </summary>
        public static string GetPlayerDefaultModelName(Career career)
        {
            int index = (int)career;
            if (index >= s_playerModelPathGroup.Length)
            {
                return string.Empty;
            }

            return s_playerModelPathGroup[(int)career].baseBodyModelName;
        }

        /// <summary>
        /// Same bound test as above, but returns the resource path EquipTool built from the body
        /// model name.
        /// </summary>
        public static string GetPlayerDefaultModelPath(Career career)
        {
            int index = (int)career;
            if (index >= s_playerModelPathGroup.Length)
            {
                return string.Empty;
            }

            return s_playerModelPathGroup[(int)career].baseBodyPath;
        }

        /// <summary>
        /// Returns null past the end of the table, and also for any slot Reset left unfilled.
        /// </summary>
        public static PlayerModelPathGroup GetPlayerModelPathGroup(int index)
        {
            if (index >= s_playerModelPathGroup.Length)
            {
                return null;
            }

            return s_playerModelPathGroup[index];
        }

        /// <summary>
        /// Gives the effect group name that ClassifyResource assigns to a career's VFX folders, for
        /// example "qs" for Knight. Careers not listed return null.
        /// </summary>
        public static string GetPlayerVFXGroupName(Career career)
        {
            string name = null;
            if (career == Career.Knight)
            {
                name = "qs";
            }
            else if (career == Career.Magician)
            {
                name = "mfs";
            }
            else if (career == Career.Bravo)
            {
                name = "ck";
            }
            else if (career == Career.SoulReaper)
            {
                name = "ll";
            }
            else if (career == Career.Mechanic)
            {
                name = "pn";
            }

            return name;
        }

        /// <summary>
        /// Behaves the same as GetPlayerDefaultModelName: an upper-bound test, then the
        /// descriptor's body model name.
        /// </summary>
        public static string GetPlayerDefaultBodyModelName(Career career)
        {
            int index = (int)career;
            if (index >= s_playerModelPathGroup.Length)
            {
                return string.Empty;
            }

            return s_playerModelPathGroup[(int)career].baseBodyModelName;
        }

        #endregion

        /// <summary>
        /// Returns the stored record, creating and storing one with the given pool name on first
        /// use.
        /// </summary>
        static RecordGroup GetGroup(string groupName, string poolName = null)
        {
            RecordGroup group = null;
            if (!s_loadedHistoryRecord.TryGetValue(groupName, out group))
            {
                group = new RecordGroup();
                group.poolName = poolName;
                s_loadedHistoryRecord.Add(groupName, group);
            }

            return group;
        }

        /// <summary>
        /// Unlike GetGroup, this never adds a record; a miss returns null.
        /// </summary>
        static RecordGroup TryGetGroup(string groupName, string poolName = null)
        {
            RecordGroup group = null;
            s_loadedHistoryRecord.TryGetValue(groupName, out group);
            return group;
        }

        /// <summary>
        /// Called through AssetsLoader.OnPrefabPoolSettingsInit, which Create sets. It records
        /// filePath under its group and applies that group's registered culling settings to
        /// prefabPool.
        /// </summary>
        static void InitPrefabPoolSettings(string filePath, PrefabPool prefabPool, SpawnPool rootPool)
        {
            string poolName = null;
            string groupName = null;

            RecordGroup group = null;

            // Resolution order is the standard classification, then the custom hook, then the
            // "default" record under the Scene pool, so a record always exists past this point.
            if (ClassifyResource(filePath, out poolName, out groupName))
            {
                group = GetGroup(groupName, poolName);
            }

            if (group == null && CustomClassifyResource(filePath, out poolName, out groupName))
            {
                group = GetGroup(groupName, poolName);
            }

            if (group == null)
            {
                group = GetGroup("default", "Scene");
            }

            var pool = Singleton<GameObjectPool>.Instance.GetPool(group.poolName);

            // Every path is recorded under its group, and repeats collapse in the HashSet.
            group.loadHistory.Add(filePath);

            PrefabPool.Settings settings;
            // The key comes from the outputs of the last classification call. For
            // "VFX/skill/qs/hit" it is "VFX-qs". When ClassifyResource fails, the custom hook
            // leaves both outputs null, so the key is "-" and matches nothing. Groups without a
            // registered key also leave prefabPool as it was.
            if (s_prefabPoolSettings.TryGetValue(string.Format("{0}-{1}", poolName, groupName), out settings))
            {
                prefabPool.ApplySettings(settings);
            }
        }

        /// <summary>
        /// Set setting.cullAbove without trigger PrefabPool.settings set function.
        /// </summary>
        /// <param name="setting"></param>
        /// <param name="value"></param>
		static void _HackCullAbove(ref PrefabPool.Settings setting, int value)
        {
            setting.cullAbove = value;
        }

        /// <summary>
        /// Returns true for any path starting with "VFX" or "Prefab", because both branches always
        /// set a group. Other paths return false with both outputs null. Tests run top to bottom,
        /// and IndexOf finds a fragment anywhere after the prefix, so the first match wins:
        /// "VFX/scene/ck_fire" contains "/ck" and is classed "ck", not "scene".
        /// </summary>
        public static bool ClassifyResource(string filePath, out string poolName, out string groupName)
        {
            poolName = null;
            groupName = null;

            if (filePath.StartsWith(VFXLeading))
            {
                poolName = VFXLeading;

                // Effect groups are checked from most specific to least; a VFX path that matches
                // none of these fragments falls through to "default".
                if (filePath.IndexOf("/buff", VFXLeadingLen) != -1)
                {
                    groupName = "buff";
                }
                else if (filePath.IndexOf("/carrier", VFXLeadingLen) != -1)
                {
                    groupName = "carrier";
                }
                else if (filePath.IndexOf("/ck", VFXLeadingLen) != -1)
                {
                    groupName = "ck";
                }
                else if (filePath.IndexOf("/mfs", VFXLeadingLen) != -1)
                {
                    groupName = "mfs";
                }
                else if (filePath.IndexOf("/qs", VFXLeadingLen) != -1)
                {
                    groupName = "qs";
                }
                else if (filePath.IndexOf("/ll", VFXLeadingLen) != -1)
                {
                    groupName = "ll";
                }
                else if (filePath.IndexOf("/scene", VFXLeadingLen) != -1)
                {
                    groupName = "scene";
                }
                else if (filePath.IndexOf("/equip", VFXLeadingLen) != -1)
                {
                    groupName = "equip";
                }
                else if (filePath.IndexOf("/eternal", VFXLeadingLen) != -1)
                {
                    groupName = "eternal";
                }
                else if (filePath.IndexOf("/pn", VFXLeadingLen) != -1)
                {
                    groupName = "pn";
                }
                else
                {
                    groupName = "default";
                }
            }
            else if (filePath.StartsWith(PrefabLeading))
            {
                // Every path under the Prefab prefix goes to the "Scene" pool regardless of group.
                poolName = "Scene";

                int index = -1;
                if (filePath.IndexOf("/role/monster", PrefabLeadingLen) != -1)
                {
                    groupName = "monster";
                }
                else if ((index = filePath.IndexOf("/role/player_", PrefabLeadingLen)) != -1)
                {
                    // Cuts the fixed player prefix and splits on slash and underscore. For
                    // "Prefab/role/player_2/player_2_105" the remainder is "2/player_2_105",
                    // giving parts 2, player, 2 and 105. A path that does not split into exactly
                    // four parts, or whose last part is not a number, falls through to "default".
                    string pathParts = filePath.Substring(PlayerPrefabLeadingLen);
                    string[] parts = pathParts.Split('/', '_');
                    if (parts.Length == 4)
                    {
                        int playerBodyResID = -1;
                        if (int.TryParse(parts[3], out playerBodyResID))
                        {
                            if (parts[1] == "player")
                            {
                                // Body ids under 100 are base bodies, so the parts 2, player, 2, 7
                                // give "player_2". Ids of 100 and above are morphed bodies, so the
                                // example above becomes "player_morph_2".
                                if (playerBodyResID < 100)
                                {
                                    groupName = string.Format("{0}_{1}", parts[1], parts[2]);
                                }
                                else
                                {
                                    groupName = string.Format("{0}_morph_{1}", parts[1], parts[2]);
                                }
                            }
                            else if (parts[1] == "w")
                            {
                                // For weapons the id picks the hand: "w_3_7" gives "w_right_3"
                                // because 7 is under 100, and "w_3_101" gives "w_left_3".
                                if (playerBodyResID < 100)
                                {
                                    groupName = string.Format("{0}_right_{1}", parts[1], parts[2]);
                                }
                                else
                                {
                                    groupName = string.Format("{0}_left_{1}", parts[1], parts[2]);
                                }
                            }
                        }
                    }
                }
                else if (filePath.IndexOf("/role/mount", PrefabLeadingLen) != -1)
                {
                    // Mount, wing, npc, object, equipvfx and ring are tested only when the player
                    // test found nothing, in this order.
                    groupName = "mount";
                }
                else if (filePath.IndexOf("/role/wing", PrefabLeadingLen) != -1)
                {
                    groupName = "wing";
                }
                else if (filePath.IndexOf("/role/npc", PrefabLeadingLen) != -1)
                {
                    groupName = "npc";
                }
                else if (filePath.IndexOf("/object", PrefabLeadingLen) != -1)
                {
                    groupName = "object";
                }
                else if (filePath.IndexOf("/equipvfx", PrefabLeadingLen) != -1)
                {
                    groupName = "equipvfx";
                }
                else if (filePath.IndexOf("/ring", PrefabLeadingLen) != -1)
                {
                    groupName = "ring";
                }

                // Prefab paths that match no folder fragment, or player paths with an unexpected
                // shape, end up in the "default" group.
                groupName = groupName ?? "default";
            }

            return poolName != null && groupName != null;
        }

        /// <summary>
        /// Uses the same Prefab rules as above but does not separate morphed bodies: every player
        /// body gives "player_N". It returns true only when a career could be read, which means
        /// player body or weapon paths whose trailing number is 1 to 5. VFX paths and other Prefab
        /// groups return false, though other Prefab paths still get pool and group set.
        /// </summary>
        public static bool ClassifyResource(string filePath, out string poolName, out string groupName, out Career career)
        {
            poolName = null;
            groupName = null;
            career = Career.Undefine;
            if (filePath.StartsWith(PrefabLeading))
            {
                poolName = "Scene";

                int index = -1;
                if (filePath.IndexOf("/role/monster", PrefabLeadingLen) != -1)
                {
                    groupName = "monster";
                }
                else if ((index = filePath.IndexOf("/role/player_", PrefabLeadingLen)) != -1)
                {
                    string pathParts = filePath.Substring(PlayerPrefabLeadingLen);
                    string[] parts = pathParts.Split('/', '_');
                    if (parts.Length == 4)
                    {
                        int playerBodyResID = -1;
                        if (int.TryParse(parts[3], out playerBodyResID))
                        {
                            if (parts[1] == "player")
                            {
                                groupName = string.Format("{0}_{1}", parts[1], parts[2]);

                            }
                            else if (parts[1] == "w")
                            {
                                if (playerBodyResID < 100)
                                {
                                    groupName = string.Format("{0}_right_{1}", parts[1], parts[2]);
                                }
                                else
                                {
                                    groupName = string.Format("{0}_left_{1}", parts[1], parts[2]);
                                }
                            }
                        }
                        // The career comes from the trailing number of the group name, for example
                        // 3 from "w_left_3".
                        if (groupName != null)
                        {
                            career = _FromGroup(groupName);
                        }
                    }
                }

                groupName = groupName ?? "default";
            }

            return poolName != null && groupName != null && career != Career.Undefine;
        }

        /// <summary>
        /// Fallback callback for AssetsLoader that maps a failed path's group to a replacement
        /// path. Player groups read the path table, so Reset must have filled those slots.
        /// Unclassified paths and groups with no case, including every effect group, return empty.
        /// </summary>
        static string GetFallbackResourcePath(string filePath)
        {
            string groupName;
            string poolName;

            string assetPath = string.Empty;

            if (ClassifyResource(filePath, out poolName, out groupName))
            {
                //玩家的各个部位资源，返回替换文件

                switch (groupName)
                {
                    // Monsters fall back to the same model as mounts.
                    case "monster":
                        assetPath = DefaultMountModel;
                        break;
                    case "npc":
                        assetPath = EmptyNpcModel;
                        break;
                    case "mount":
                        assetPath = DefaultMountModel;
                        break;
                    case "wing":
                        assetPath = DefaultWingModel;
                        break;
                    case "object":
                        assetPath = EmptyObject;
                        break;
                    case "equipvfx":
                        assetPath = EmptyModelVFX;
                        break;
                    case "ring":
                        assetPath = EmptyModelVFX;
                        break;
                    // Player groups take the career's descriptor paths: base body for "player_N",
                    // morphed body for "player_morph_N", weapon for "w_right_N" and offhand for
                    // "w_left_N".
                    case "player_1":
                        assetPath = s_playerModelPathGroup[(int)Career.Knight].baseBodyPath;
                        break;
                    case "player_2":
                        assetPath = s_playerModelPathGroup[(int)Career.SoulReaper].baseBodyPath;
                        break;
                    case "player_3":
                        assetPath = s_playerModelPathGroup[(int)Career.Bravo].baseBodyPath;
                        break;
                    case "player_4":
                        assetPath = s_playerModelPathGroup[(int)Career.Magician].baseBodyPath;
                        break;
                    case "player_5":
                        assetPath = s_playerModelPathGroup[(int)Career.Mechanic].baseBodyPath;
                        break;
                    case "player_morph_1":
                        assetPath = s_playerModelPathGroup[(int)Career.Knight].morphedBodyPath;
                        break;
                    case "player_morph_2":
                        assetPath = s_playerModelPathGroup[(int)Career.SoulReaper].morphedBodyPath;
                        break;
                    case "player_morph_3":
                        assetPath = s_playerModelPathGroup[(int)Career.Bravo].morphedBodyPath;
                        break;
                    case "player_morph_4":
                        assetPath = s_playerModelPathGroup[(int)Career.Magician].morphedBodyPath;
                        break;
                    case "player_morph_5":
                        assetPath = s_playerModelPathGroup[(int)Career.Mechanic].morphedBodyPath;
                        break;
                    case "w_right_1":
                        assetPath = s_playerModelPathGroup[(int)Career.Knight].baseWeaponPath;
                        break;
                    case "w_right_2":
                        assetPath = s_playerModelPathGroup[(int)Career.SoulReaper].baseWeaponPath;
                        break;
                    case "w_right_3":
                        assetPath = s_playerModelPathGroup[(int)Career.Bravo].baseWeaponPath;
                        break;
                    case "w_right_4":
                        assetPath = s_playerModelPathGroup[(int)Career.Magician].baseWeaponPath;
                        break;
                    case "w_right_5":
                        assetPath = s_playerModelPathGroup[(int)Career.Mechanic].baseWeaponPath;
                        break;
                    case "w_left_1":
                        assetPath = s_playerModelPathGroup[(int)Career.Knight].baseOffhandPath;
                        break;
                    case "w_left_2":
                        assetPath = s_playerModelPathGroup[(int)Career.SoulReaper].baseOffhandPath;
                        break;
                    case "w_left_3":
                        assetPath = s_playerModelPathGroup[(int)Career.Bravo].baseOffhandPath;
                        break;
                    case "w_left_4":
                        assetPath = s_playerModelPathGroup[(int)Career.Magician].baseOffhandPath;
                        break;
                    case "w_left_5":
                        assetPath = s_playerModelPathGroup[(int)Career.Mechanic].baseOffhandPath;
                        break;
                }
            }
            return assetPath;
        }

        /// <summary>
        /// Returns the substitute path for the current detail level, or empty when the original
        /// should be loaded as is. lod reports the level used. For classified paths that is the one
        /// ResHolder.GetLower picks from the stored level and userLod; otherwise it stays Default.
        /// </summary>
        public static string GetPlaceholderPath(string filePath, out ModelLODLevel lod, ModelLODLevel userLod)
        {
            string assetPath = string.Empty;
            lod = ModelLODLevel.Default;
            string poolName;
            string groupName;

            if (ClassifyResource(filePath, out poolName, out groupName))
            {
                // Scene-pool paths are judged against the model level and VFX-pool paths against
                // the effect level.
                if ("Scene" == poolName)
                {
                    lod = ResHolder.GetLower(s_curModelLOD, userLod);

                    // 只在这些bundle 目录替换
                    switch (groupName)
                    {
                        // Monster, mount and object swap to their empty placeholders at both
                        // Placeholder and Hide; other levels keep the original.
                        case "monster":
                            switch (lod)
                            {
                                case ModelLODLevel.Placeholder:
                                case ModelLODLevel.Hide:
                                    assetPath = EmptyMonsterModel;
                                    break;
                                default:
                                    assetPath = filePath;
                                    break;
                            }

                            break;
                        case "npc":
                            // For npc, only Hide swaps in the empty model. Default and Placeholder
                            // keep the original, and any other level leaves the result empty,
                            // which also means the original.
                            switch (lod)
                            {
                                case ModelLODLevel.Default:
                                case ModelLODLevel.Placeholder:
                                    assetPath = filePath;
                                    break;
                                case ModelLODLevel.Hide:
                                    assetPath = EmptyNpcModel;
                                    break;
                            }
                            break;
                        case "mount":
                            switch (lod)
                            {
                                case ModelLODLevel.Placeholder:
                                case ModelLODLevel.Hide:
                                    assetPath = EmptyMount;
                                    break;
                                default:
                                    assetPath = filePath;
                                    break;
                            }
                            break;
                        case "wing":
                            switch (lod)
                            {
                                // The wing group is the only one with a case for UnitedModel,
                                // which swaps in the shared default wing.
                                case ModelLODLevel.UnitedModel:
                                    assetPath = DefaultWingModel;
                                    break;
                                case ModelLODLevel.Placeholder:
                                case ModelLODLevel.Hide:
                                    assetPath = EmptyWing;
                                    break;
                                default:
                                    assetPath = filePath;
                                    break;
                            }
                            break;
                        case "player_1":
                        case "player_2":
                        case "player_3":
                        case "player_4":
                        case "player_5":
                            {
                                // The career comes from the group's trailing number. Placeholder
                                // swaps to that career's base body, so
                                // "Prefab/role/player_1/player_1_9" becomes the base body path of
                                // career 1, and Hide swaps to its empty body.
                                Career career = _FromGroup(groupName);
                                switch (lod)
                                {
                                    case ModelLODLevel.Placeholder:
                                        assetPath = s_playerModelPathGroup[(int)career].baseBodyPath;
                                        break;
                                    case ModelLODLevel.Hide:
                                        assetPath = s_playerModelPathGroup[(int)career].emptyBodyPath;
                                        break;
                                    default:
                                        assetPath = filePath;
                                        break;
                                }

                                break;
                            }
                        case "player_morph_1":
                        case "player_morph_2":
                        case "player_morph_3":
                        case "player_morph_4":
                        case "player_morph_5":
                            {
                                // Morphed bodies fall back to the career's morphed body path at
                                // Placeholder and share the empty body at Hide.
                                Career career = _FromGroup(groupName);
                                switch (lod)
                                {
                                    case ModelLODLevel.Placeholder:
                                        assetPath = s_playerModelPathGroup[(int)career].morphedBodyPath;
                                        break;
                                    case ModelLODLevel.Hide:
                                        assetPath = s_playerModelPathGroup[(int)career].emptyBodyPath;
                                        break;
                                    default:
                                        assetPath = filePath;
                                        break;
                                }
                                break;
                            }
                        case "w_right_1":
                        case "w_right_2":
                        case "w_right_3":
                        case "w_right_4":
                        case "w_right_5":
                            {
                                // Both hands use the career's own weapon or offhand path at
                                // Placeholder and the shared empty weapon at Hide.
                                Career career = _FromGroup(groupName);
                                switch (lod)
                                {
                                    case ModelLODLevel.Placeholder:
                                        assetPath = s_playerModelPathGroup[(int)career].baseWeaponPath;
                                        break;
                                    case ModelLODLevel.Hide:
                                        assetPath = EmptyWeaponModel;
                                        break;
                                    default:
                                        assetPath = filePath;
                                        break;
                                }
                                break;
                            }
                        case "w_left_1":
                        case "w_left_2":
                        case "w_left_3":
                        case "w_left_4":
                        case "w_left_5":
                            {
                                Career career = _FromGroup(groupName);
                                switch (lod)
                                {
                                    case ModelLODLevel.Placeholder:
                                        assetPath = s_playerModelPathGroup[(int)career].baseOffhandPath;
                                        break;
                                    case ModelLODLevel.Hide:
                                        assetPath = EmptyWeaponModel;
                                        break;
                                    default:
                                        assetPath = filePath;
                                        break;
                                }
                                break;
                            }
                        case "object":
                            switch (lod)
                            {
                                case ModelLODLevel.Placeholder:
                                case ModelLODLevel.Hide:
                                    assetPath = EmptyObject;
                                    break;
                                default:
                                    assetPath = filePath;
                                    break;
                            }
                            break;
                        // Equipment effects and rings are replaced by the empty effect placeholder
                        // at every level.
                        case "equipvfx":
                            assetPath = EmptyModelVFX;
                            break;
                        case "ring":
                            assetPath = EmptyModelVFX;
                            break;
                    }
                }
                else if (VFXLeading == poolName)
                {
                    {
                        // Only the career effect groups, buff and carrier are swapped. Default,
                        // scene, equip and eternal effects always come back empty, which means the
                        // original is loaded.
                        lod = ResHolder.GetLower(s_curEffectLOD, userLod);
                        switch (groupName)
                        {
                            case "qs":
                            case "mfs":
                            case "ck":
                            case "ll":
                            case "pn":
                            case "buff":
                            case "carrier":
                                switch (lod)
                                {
                                    case ModelLODLevel.Placeholder:
                                    case ModelLODLevel.Hide:
                                        assetPath = EmptyVFXModel;
                                        break;
                                    default:
                                        assetPath = filePath;
                                        break;
                                }
                                break;
                        }
                    }
                }
            }

            // A result equal to the input becomes empty, so callers get one signal, empty, for
            // "load the original".
            if (assetPath == filePath)
            {
                assetPath = string.Empty;
            }

            return assetPath;
        }

        /// <summary>
        /// Sets cullDespawned on the pool entry for prefabPath, starting from its group's
        /// registered defaults. Only groups named in VFXGroupsName are changed, and the name test
        /// ignores the pool, so a Prefab path in the "default" group qualifies as well.
        /// </summary>
        public static void SetPoolCullDespawnFlag(SpawnPool pool, string prefabPath, bool cullDespawned)
        {
            if (pool != null && !string.IsNullOrEmpty(prefabPath))
            {
                string poolName = string.Empty;
                string groupName = string.Empty;

                if (ClassifyResource(prefabPath, out poolName, out groupName))
                {
                    // The other two fields also come from the defaults, so an earlier per-pool
                    // change to cullAbove or cullDelay is overwritten along with the flag.
                    var settings = GetDefaultPoolSettings(poolName, groupName);

                    foreach (var name in VFXGroupsName)
                    {
                        if (name == groupName)
                        {
                            settings.cullDespawned = cullDespawned;
                            SetPoolSetting(pool, prefabPath, settings);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the three culling fields onto the first prefab pool whose name equals prefabPath
        /// and returns true. Returns false when pool is null or nothing matches. The finally block
        /// unlocks the list even on the early return.
        /// </summary>
        public static bool SetPoolSetting(SpawnPool pool, string prefabPath, PrefabPool.Settings settings)
        {
            if (pool != null)
            {
                try
                {
                    var prefabs = pool.LockPrefabPoolsRef();
                    for (int i = 0; i < prefabs.Count; ++i)
                    {
                        var prefab = prefabs[i];
                        if (prefabPath == prefab._prefabName)
                        {
                            prefab.cullDespawned = settings.cullDespawned;
                            prefab.cullAbove = settings.cullAbove;
                            prefab.cullDelay = settings.cullDelay;
                            return true;
                        }
                    }
                }
                finally
                {
                    pool.UnlockPrefabPoolsRef();
                }
            }
            return false;
        }

        /// <summary>
        /// Restores group defaults on the pool's prefab pools, skipping any prefab listed among the
        /// active skill effects and any in the eternal group. Returns false only for a null pool.
        /// </summary>
        public static bool ResetPoolCullSettings(SpawnPool pool)
        {
            if (pool == null)
            {
                return false;
            }

            List<string> bankedPrefabs = null;
            try
            {
                // The list of protected effect paths is read only when skill status exists;
                // without it, no prefab is skipped for being active.
                if (LPersistentData.skillStatus != null)
                {
                    bankedPrefabs = LPersistentData.skillStatus.GetCurrentActiveSkillVFXPath();
                }

                var prefabs = pool.LockPrefabPoolsRef();
                for (int i = 0; i < prefabs.Count; ++i)
                {
                    var prefab = prefabs[i];
                    if (bankedPrefabs != null && bankedPrefabs.Contains(prefab.prefabName))
                    {
                        continue;
                    }

                    string poolName = null;
                    string groupName = null;
                    // Names that fail classification keep their current cullAbove and cullDelay
                    // but still reach the flag below.
                    if (ClassifyResource(prefab.prefabName, out poolName, out groupName))
                    {
                        if (groupName == "eternal")
                        {
                            continue;
                        }
                        else
                        {
                            var settings = GetDefaultPoolSettings(poolName, groupName);
                            prefab.cullAbove = settings.cullAbove;
                            prefab.cullDelay = settings.cullDelay;
                        }
                    }

                    // Reached by every prefab that was not skipped above, classified or not.
                    prefab.cullDespawned = true;
                }
            }
            finally
            {
                // The protected list is emptied and released, and the prefab list unlocked,
                // whether or not the loop threw.
                if (bankedPrefabs != null)
                {
                    bankedPrefabs.Clear();
                    bankedPrefabs = null;
                }

                pool.UnlockPrefabPoolsRef();
            }

            return true;
        }

        /// <summary>
        /// Only replaces a key that already exists. Unknown pool-group pairs and empty names return
        /// false, and no new key is ever added.
        /// </summary>
        public static bool SetDefaultPoolSettings(SpawnPool pool, string poolName, string groupName, PrefabPool.Settings settings)
        {
            if (string.IsNullOrEmpty(poolName) || string.IsNullOrEmpty(groupName))
            {
                return false;
            }

            string key = string.Format("{0}-{1}", poolName, groupName);
            if (s_prefabPoolSettings.ContainsKey(key))
            {
                s_prefabPoolSettings[key] = settings;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Empty names return a newly constructed settings value. For other names, TryGetValue
        /// assigns the out variable even on a miss, so an unknown key yields the type's default
        /// value rather than the constructed one.
        /// </summary>
        public static PrefabPool.Settings GetDefaultPoolSettings(string poolName, string groupName)
        {
            PrefabPool.Settings settings = new PrefabPool.Settings();
            if (string.IsNullOrEmpty(poolName) || string.IsNullOrEmpty(groupName))
            {
                return settings;
            }

            string key = string.Format("{0}-{1}", poolName, groupName);
            s_prefabPoolSettings.TryGetValue(key, out settings);

            return settings;
        }


        #region lua使用

        /// <summary>
        /// Starts an asynchronous load that instantiates the prefab, then unloads the instance in
        /// the completion callback, so the call leaves no instance behind. When the returned holder
        /// tests false, the callback does nothing.
        /// </summary>
        public static void AsyncRequireLoadForLua(string resourcesPath)
        {
            PelroTo.GameAssetsLoader.LoadModelFromFileAsync(
                resourcesPath,
                (ResHolder resholder) => 
                {
                    if (resholder)
                    {
                        var tmpTrans = resholder.go.transform;
                        PelroTo.GameAssetsLoader.Unload(ref tmpTrans);
                    }
                },
                AssetLoadOption.InstantiatePrefab);
        }

        #endregion
    }
}
