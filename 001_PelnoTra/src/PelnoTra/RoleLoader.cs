/*
 * Builds prefab paths for player, NPC, monster, pet, mount, wing and object models, and switches
 * the shaders on a model's main renderers between X-ray, player, dissolve, plain and fade
 * variants. Shader names carry an optional suffix after their last underscore, and every swap
 * keeps it by joining it to a new base name. The renderers to change come from GetMainRenderers:
 * either from a PelroTo.ModelInfoCache on the root, or by walking the hierarchy and filtering by
 * type and object name. The nested EntityInfo classes copy fields from network look-info messages
 * into spawn data, and look up Database tables to build a display name and a prefab path.
 */
namespace PelnoTra
{
    using System;
    using System.Collections.Generic;
    using Common;
    using Network.Messages;

    public static class RoleLoader
    {
        /// <summary>
        /// Unused string constants here are kept as named shader and path values; the ones in use
        /// are referenced by the material and path helpers below.
        /// </summary>
        private const string ShaderPropertyName = "_SHLight";
        private const string Shader_Player_XRay = "Ares/VertexLit/PlayerXRay";
        private const string Shader_Player = "Ares/VertexLit/Player";
        public const string Shader_MonsterDying = "Ares/NoLit/Dissolve";
        public const string Shader_MonsterNormal = "Ares/NoLit/NoLit";
        public const string Shader_MonsterFadeIn = "Ares/NoLit/Transprent";
        public const string BasePath = "Prefab/role/";
        /// <summary>
        /// Maps a career to a numbered folder and builds the player prefab path from it; the folder
        /// and file both repeat the index. Example: Knight with model 7 gives
        /// "Prefab/role/player_1/player_1_7". Any career not listed, including values outside the
        /// enum, falls to index 0 and so gives "Prefab/role/player_0/player_0_7".
        /// </summary>
        public static string GetSubstituteResourcePath(int carrer, uint model)
        {
            int idx = 0;
            switch ((Career)carrer)
            {
                case Career.Knight:
                    idx = 1;
                    break;
                case Career.Magician:
                    idx = 4;
                    break;
                case Career.Bravo:
                    idx = 3;
                    break;
                case Career.SoulReaper:
                    idx = 2;
                    break;
                case Career.Mechanic:
                    idx = 5;
                    break;
                default:
                    break;
            }
            // The index is passed twice because it appears in both the folder name and the prefab
            // file name.
            string path = string.Format("Prefab/role/player_{0}/player_{1}_{2}", idx, idx, model);
            return path;
        }

        /// <summary>
        /// Creates a new material on every call, so each caller owns the result. With shaderSuffix
        /// "abc" the shader looked up is "Ares/NoLit/Dissolve_abc". A null or empty suffix uses the
        /// bare dissolve shader.
        /// </summary>
        public static UnityEngine.Material LoadMaterial_Dissolving(UnityEngine.Texture mainTexture, string shaderSuffix = null)
        {
            UnityEngine.Material mat = null;
            string dissolveResPath = Shader_MonsterDying;
            if (!string.IsNullOrEmpty(shaderSuffix))
            {
                dissolveResPath = string.Format("{0}_{1}", dissolveResPath, shaderSuffix);
            }
            UnityEngine.Shader dissolveShader = UnityEngine.Shader.Find(dissolveResPath);
            // Shader.Find returns null when no shader has that exact name, for example when the
            // suffixed variant does not exist; the built-in Diffuse shader is used then so a
            // material is still returned.
            if (dissolveShader != null)
            {
                mat = new UnityEngine.Material(dissolveShader);
            }
            else
            {
                mat = new UnityEngine.Material(UnityEngine.Shader.Find("Diffuse"));
            }
            // The caller's texture is copied onto the new material so the model keeps its look
            // after the shader change.
            mat.mainTexture = mainTexture;
            return mat;
        }

        /// <summary>
        /// Same steps as LoadMaterial_Dissolving but based on Shader_MonsterNormal;
        /// ResetMonsterMaterials uses it to put monsters back on their normal shader, passing the
        /// suffix taken from the old material.
        /// </summary>
        public static UnityEngine.Material LoadMaterial_Normal(UnityEngine.Texture mainTexture, string shaderSuffix = null)
        {
            UnityEngine.Material mat = null;
            string normalResPath = Shader_MonsterNormal;
            if (!string.IsNullOrEmpty(shaderSuffix))
            {
                normalResPath = string.Format("{0}_{1}", normalResPath, shaderSuffix);
            }
            UnityEngine.Shader normalShader = UnityEngine.Shader.Find(normalResPath);
            if (normalShader != null)
            {
                mat = new UnityEngine.Material(normalShader);
            }
            else
            {
                mat = new UnityEngine.Material(UnityEngine.Shader.Find("Diffuse"));
            }
            mat.mainTexture = mainTexture;
            return mat;
        }

        /// <summary>
        /// Same steps as LoadMaterial_Dissolving but based on Shader_MonsterFadeIn, with the same
        /// Diffuse fallback when the shader name is not found.
        /// </summary>
        public static UnityEngine.Material LoadMaterial_Fading(UnityEngine.Texture mainTexture, string shaderSuffix = null)
        {
            UnityEngine.Material mat = null;
            string fadingResPath = Shader_MonsterFadeIn;
            if (!string.IsNullOrEmpty(shaderSuffix))
            {
                fadingResPath = string.Format("{0}_{1}", fadingResPath, shaderSuffix);
            }
            UnityEngine.Shader fadingShader = UnityEngine.Shader.Find(fadingResPath);
            if (fadingShader != null)
            {
                mat = new UnityEngine.Material(fadingShader);
            }
            else
            {
                mat = new UnityEngine.Material(UnityEngine.Shader.Find("Diffuse"));
            }
            mat.mainTexture = mainTexture;
            return mat;
        }

        /// <summary>
        /// Moves the suffix after the last underscore of shaderName onto prefixName. Example:
        /// "Ares/NoLit/Dissolve_2" with prefix Shader_MonsterNormal gives "Ares/NoLit/NoLit_2". A
        /// name with no underscore returns the prefix alone, and a name ending in an underscore
        /// gives the prefix plus a trailing underscore, because the suffix is then empty.
        /// </summary>
        public static string GetFullShaderName(string shaderName, string prefixName)
        {
            int loc = shaderName.LastIndexOf("_");
            if (loc != -1)
            {
                string suffix = shaderName.Substring(loc + 1);
                return string.Format("{0}_{1}", prefixName, suffix);
            }
            else
            {
                return prefixName;
            }
        }

        /// <summary>
        /// The X-ray texture is loaded once and kept for later calls. If loading returns null the
        /// field stays null, so the next call tries to load it again.
        /// </summary>
        private static UnityEngine.Texture _xray_shpere = null;
        /// <summary>
        /// Switches each main renderer to the player X-ray shader that carries the same suffix, and
        /// binds the cached texture to _XrayTex. A null root returns at once. If the texture cannot
        /// be loaded, no renderer is changed.
        /// </summary>
        public static void LoadXRayMaterial(UnityEngine.Transform root)
        {
            if (root == null)
            {
                return;
            }

            if (_xray_shpere == null)
            {
                _xray_shpere = AssetsUtils.ResourcesLoad("Default/Texture/xray_shpere", null) as UnityEngine.Texture;
            }
            UnityEngine.Texture tex = _xray_shpere;
            if (tex != null)
            {
                List<UnityEngine.Renderer> renderers = GetMainRenderers(root);
                for (int i = 0; i < renderers.Count; ++i)
                {
                    // Renderer.material gives this renderer its own material instance, so the
                    // shader change does not affect other objects that share the asset.
                    UnityEngine.Material mat = renderers[i].material;
                    if (mat != null && mat.shader != null)
                    {
                        // Splitting on '_' and taking the last piece finds the same suffix as
                        // GetSuffixByOriginMaterial. Example: "Ares/VertexLit/Player_2" gives
                        // "Ares/VertexLit/PlayerXRay_2"; a name with no underscore gives one piece
                        // and the bare X-ray shader.
                        string[] shaderNameComposite = mat.shader.name.Split('_');
                        string shaderName = Shader_Player_XRay;
                        if (shaderNameComposite.Length > 1)
                        {
                            shaderName = string.Format("{0}_{1}", Shader_Player_XRay, shaderNameComposite[shaderNameComposite.Length - 1]);
                        }
                        UnityEngine.Shader s = UnityEngine.Shader.Find(shaderName);
                        // When the suffixed X-ray shader does not exist, the material is left as
                        // it was rather than falling back, and the texture is not set.
                        if (s != null)
                        {
                            mat.shader = s;
                            mat.SetTexture("_XrayTex", tex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Puts main renderers back on the player shader with the same suffix as their current
        /// shader, which undoes the shader part of LoadXRayMaterial. Renderers whose target shader
        /// is not found keep their current shader.
        /// </summary>
        public static void LoadNormalMaterial(UnityEngine.Transform root)
        {
            if (root == null)
            {
                return;
            }
            List<UnityEngine.Renderer> renderers = GetMainRenderers(root);
            for (int i = 0; i < renderers.Count; ++i)
            {
                UnityEngine.Material mat = renderers[i].material;
                if (mat != null && mat.shader != null)
                {
                    string[] shaderNameComposite = mat.shader.name.Split('_');
                    string shaderName = Shader_Player;
                    if (shaderNameComposite.Length > 1)
                    {
                        shaderName = string.Format("{0}_{1}", Shader_Player, shaderNameComposite[shaderNameComposite.Length - 1]);
                    }
                    UnityEngine.Shader s = UnityEngine.Shader.Find(shaderName);
                    if (s != null)
                    {
                        mat.shader = s;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the text after the last underscore of the material's shader name, or an empty
        /// string when the material or shader is null or the name has no underscore. The
        /// LoadMaterial_* methods treat that empty string as having no suffix.
        /// </summary>
        public static string GetSuffixByOriginMaterial(UnityEngine.Material mat)
        {
            string strRet = string.Empty;
            if (mat != null && mat.shader != null)
            {
                string shaderName = mat.shader.name;
                int loc = shaderName.LastIndexOf("_");
                if (loc != -1)
                {
                    strRet = shaderName.Substring(loc + 1);
                }
            }
            return strRet;
        }

        /// <summary>
        /// One static list is shared by every call to GetRendererInChildren and is cleared at the
        /// start of each call. A list returned earlier is therefore changed by the next call, and
        /// callers must copy what they need before calling again.
        /// </summary>
        private static List<UnityEngine.Renderer> _list = new List<UnityEngine.Renderer>();
        /// <summary>
        /// Depth-first walk that checks each transform before its children. The filter returns true
        /// for renderers to skip; with no filter every renderer found is added. Only the first
        /// Renderer component on each object is read.
        /// </summary>
        private static void _GetRendererInChildren(UnityEngine.Transform go, ref List<UnityEngine.Renderer> container, Func<UnityEngine.Renderer, bool> filter)
        {
            UnityEngine.Renderer renderer = go.GetComponent<UnityEngine.Renderer>();
            if (renderer != null)
            {
                if (filter == null || !filter(renderer))
                {
                    container.Add(renderer);
                }
            }
            for (int i = 0; i < go.childCount; ++i)
            {
                _GetRendererInChildren(go.GetChild(i), ref container, filter);
            }
        }
        /// <summary>
        /// Returns the shared _list itself, not a copy. The contents are valid only until the next
        /// call.
        /// </summary>
        private static List<UnityEngine.Renderer> GetRendererInChildren(UnityEngine.GameObject go, Func<UnityEngine.Renderer, bool> filter = null)
        {
            _list.Clear();
            _GetRendererInChildren(go.transform, ref _list, filter);
            return _list;
        }
        /// <summary>
        /// Returns a new list of the renderers that count as a model's main body. When the root
        /// carries a ModelInfoCache, its cached main renderers are taken, then, for each sub-slot,
        /// the cached main renderers of every direct child that has its own ModelInfoCache. Only
        /// one level under each slot is searched. Without the cache, the whole hierarchy is scanned
        /// and filtered.
        /// </summary>
        public static List<UnityEngine.Renderer> GetMainRenderers(UnityEngine.Transform root)
        {
            PelroTo.ModelInfoCache info = root.GetComponent<PelroTo.ModelInfoCache>();
            if (info != null)
            {
                List<UnityEngine.Renderer> renderers = new List<UnityEngine.Renderer>();
                UnityEngine.Renderer[] mainRenderers = info.m_mainRenderers;
                for (int i = 0; i < mainRenderers.Length; ++i)
                {
                    renderers.Add(mainRenderers[i]);
                }
                // Sub-slots are optional; a null array means only the root's own cached renderers
                // are returned.
                if (info.m_subSlots != null)
                {
                    for (int i = 0; i < info.m_subSlots.Length; ++i)
                    {
                        UnityEngine.Transform part = info.m_subSlots[i];
                        for (int j = 0; j < part.childCount; ++j)
                        {
                            UnityEngine.Transform child = part.GetChild(j);
                            PelroTo.ModelInfoCache childInfo = child.GetComponent<PelroTo.ModelInfoCache>();
                            if (childInfo != null)
                            {
                                UnityEngine.Renderer[] childMainRenderers = childInfo.m_mainRenderers;
                                for (int k = 0; k < childMainRenderers.Length; ++k)
                                {
                                    renderers.Add(childMainRenderers[k]);
                                }
                            }
                        }
                    }
                }
                return renderers;
            }
            else
            {
                // The fallback copies from the shared _list into a new list, so the result stays
                // valid after later calls to GetRendererInChildren.
                List<UnityEngine.Renderer> renderers = new List<UnityEngine.Renderer>();
                Type mrType = typeof(UnityEngine.MeshRenderer);
                Type smrType = typeof(UnityEngine.SkinnedMeshRenderer);
                UnityEngine.GameObject root_go = root.gameObject;
                // The filter skips every renderer that is not a MeshRenderer or
                // SkinnedMeshRenderer, including their subclasses, such as particle or line
                // renderers.
                List<UnityEngine.Renderer> rds = GetRendererInChildren(root_go, delegate(UnityEngine.Renderer renderer)
                {
                    return !(renderer is UnityEngine.MeshRenderer || renderer is UnityEngine.SkinnedMeshRenderer);
                });
                if (rds != null)
                {
                    for (int i = 0; i < rds.Count; ++i)
                    {
                        UnityEngine.Renderer renderer = rds[i];
                        Type type = renderer.GetType();
                        // This exact type match also drops subclasses of the two renderer types,
                        // which the "is" test in the filter would have let through.
                        if (type == mrType || type == smrType)
                        {
                            // Objects whose name contains any of these substrings are left out.
                            // The first four checks are case-sensitive and "buff_" is not. The
                            // tests are plain substring searches, so a name such as "arms_01" is
                            // left out because it contains "s_".
                            string name = renderer.gameObject.name;
                            if (name.IndexOf("xftmesh") == -1
                                && name.IndexOf("ef_") == -1
                                && name.IndexOf("[vfx]_") == -1
                                && name.IndexOf("s_") == -1
                                && name.IndexOf("buff_", System.StringComparison.OrdinalIgnoreCase) == -1)
                            {
                                renderers.Add(rds[i]);
                            }
                        }
                    }
                }
                return renderers;
            }
        }

        /// <summary>
        /// 职业默认加载装备
        /// </summary>
        private static void GetDebugWeaponPathById(int idCareer, out string mainHandPrefab, out string offHandPrefab)
        {
            // Builds a config path from the career's enum name. Example: Knight reads
            // "Root.Equipment.Knight", then its main_hand and off_hand values. Backslashes become
            // forward slashes and surrounding spaces are removed, so the values can be used as
            // resource paths.
            const string defaultElementName = "Root.Equipment";
            var self = ConfigManager.global;
            var elementName = defaultElementName + '.' + ((Career)idCareer).ToString();
            try
            {
                self.PushPath(elementName);
                mainHandPrefab = self.GetString("main_hand", false).Replace('\\', '/').Trim();
                offHandPrefab = self.GetString("off_hand", false).Replace('\\', '/').Trim();
            }
            finally
            {
                // PopPath runs in finally so that the config path stack stays balanced even when a
                // read throws. A missing pop would leave later reads on ConfigManager.global
                // resolving under this element.
                self.PopPath();
            }
        }

        /// <summary>
        /// Puts each main renderer of a monster back on a plain NoLit material that keeps its
        /// texture and suffix. Renderers already on the matching normal shader are skipped, and so
        /// are renderers with no main texture.
        /// </summary>
        public static void ResetMonsterMaterials(UnityEngine.Transform root)
        {
            List<UnityEngine.Renderer> renderers = GetMainRenderers(root);
            if (renderers != null)
            {
                for (int i = 0; i < renderers.Count; ++i)
                {
                    UnityEngine.Renderer render = renderers[i];
                    if (render != null)
                    {
                        // The shared material is checked first so that renderers already on the
                        // matching normal shader are skipped without reading render.material.
                        // Reading that property would create a per-renderer instance. Example:
                        // shared shader "Ares/NoLit/NoLit" has no underscore, so GetFullShaderName
                        // returns the same name and the renderer is skipped;
                        // "Ares/NoLit/Dissolve_2" maps to "Ares/NoLit/NoLit_2", which differs, so
                        // it is replaced.
                        UnityEngine.Material shareMat = render.sharedMaterial;
                        if (shareMat != null && shareMat.shader!=null)
                        {
                            string fullShaderName = GetFullShaderName(shareMat.shader.name, Shader_MonsterNormal);
                            if (fullShaderName == shareMat.shader.name)
                            {
                                continue;
                            }
                        }

                        UnityEngine.Material mat = render.material;
                        if (mat != null)
                        {
                            UnityEngine.Texture tex = mat.mainTexture;
                            if (tex != null)
                            {
                                string suffix = GetSuffixByOriginMaterial(mat);
                                // A fresh material replaces the renderer's instance; its shader is
                                // found from the suffix of the material that was there before.
                                render.material = LoadMaterial_Normal(tex, suffix);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Base spawn data for every scene entity. Subclasses fill the inherited m_x, m_z, m_code
        /// and m_id from server messages, and override MakeName and GetResourcePath to resolve
        /// names and prefabs through Database tables.
        /// </summary>
        public abstract class EntityInfo : PelroTo.EntityInitInfo
        {
            public const string BasePath = "Prefab/role/";

            /// <summary>
            /// Read as a yaw angle in degrees by GetDirection; subclasses copy it from the
            /// message's m_rotW.
            /// </summary>
            public float m_quatW = 1;

            protected EntityInfo()
            {
            }

            /// <summary>
            /// Turns the yaw in degrees into a unit vector on the XZ plane. Zero points along +Z
            /// (0,0,1), and 90 points along +X (1,0,0), so larger angles turn from +Z toward +X.
            /// </summary>
            public UnityEngine.Vector3 GetDirection()
            {
                float angle = m_quatW * UnityEngine.Mathf.Deg2Rad;
                return new UnityEngine.Vector3(UnityEngine.Mathf.Sin(angle), 0, UnityEngine.Mathf.Cos(angle));
            }

            public static UnityEngine.Vector3 GetDirection(float degree)
            {
                float angle = degree * UnityEngine.Mathf.Deg2Rad;
                return new UnityEngine.Vector3(UnityEngine.Mathf.Sin(angle), 0, UnityEngine.Mathf.Cos(angle));
            }
            /// <summary>
            /// An NPC record whose param is exactly "n" uses the npc folder with the "n_" prefix.
            /// Every other value, including null, uses the monster folder with "m_".
            /// </summary>
            public static string GetResourcePath(Database.Npc desc)
            {
                if (desc.param == "n")
                    return Common.StringUtils.CombineString(BasePath, "npc/n_", desc.model);
                return Common.StringUtils.CombineString(BasePath, "monster/m_", desc.model);
            }
            public static string GetResourcePath(Database.Monster desc)
            {
                // Monsters choose their prefab by the Animation field, not by their id, so
                // different monster ids can share one model.
                return Common.StringUtils.CombineString(BasePath, "monster/m_", desc.Animation.ToString());
            }

            /// <summary>
            /// 获取怪物等比例模型路径，用于召唤物计算创建坐标
            /// </summary>
            public static string GetResourcePathEx(Database.Monster desc)
            {
                // Unlike the other paths, this one is not under BasePath; it points into the VFX
                // carrier folder with an "s_" prefix.
                return Common.StringUtils.CombineString("VFX/carrier/s_", desc.Animation.ToString());
            }
            public static string GetResourcePath(Database.Pet desc)
            {
                return Common.StringUtils.CombineString(BasePath, "monster/m_", desc.PetModelID.ToString());
            }
            public static string GetResourcePath(Database.Mount desc)
            {
                return Common.StringUtils.CombineString(BasePath, "monster/m_", desc.MountModelID.ToString());
            }
            public static string GetResourcePath(Database.Object dest)
            {
                return Common.StringUtils.CombineString("Prefab/object/", dest.animation);
            }
            public static string GetMountResourcePath(int modelID)
            {
                return Common.StringUtils.CombineString(BasePath, "monster/m_", modelID.ToString());
            }
            public static string GetWingResourcePath(int wingID)
            {
                // A wing id of 0 returns an empty string rather than a path, so callers can check
                // the result to see whether a wing is worn.
                return wingID != 0 ? Common.StringUtils.CombineString(BasePath, "wing/wing_", wingID.ToString()) : string.Empty;
            }
        }

        public class NpcInitInfo : EntityInfo
        {
            public string m_name = string.Empty;
            public string m_title = string.Empty;

            public NpcInitInfo()
            {
            }

            /// <summary>
            /// The message's 2D m_y goes into m_z because the ground plane here is XZ. The NPC look
            /// message also gives the name and title shown for the NPC.
            /// </summary>
            public NpcInitInfo(LookInfoNpc baseInfo)
            {
                m_x = baseInfo.m_x;
                m_z = baseInfo.m_y;
                m_code = baseInfo.m_code;
                m_id = baseInfo.m_id;
                m_quatW = baseInfo.m_rotW;
                m_name = baseInfo.m_name;
                m_title = baseInfo.m_title;
            }

            /// <summary>
            /// Names the object from the table name plus the unique code, for example "Guard_1001".
            /// When the id is not in the table, the id is shown in brackets, as in "[55]_1001".
            /// </summary>
            public override string MakeName()
            {
                Database.Npc desc = Database.Npc.Get((int)m_id);
                if (desc != null)
                {
                    return string.Format("{0}_{1}", desc.name, m_code);
                }
                return string.Format("[{0}]_{1}", m_id, m_code);
            }

            public override string GetResourcePath()
            {
                return GetResourcePath((int)m_id);
            }

            /// <summary>
            /// Returns an empty string when the NPC id is missing from the table, which gives
            /// callers a value to check before loading.
            /// </summary>
            public static string GetResourcePath(int id)
            {
                Database.Npc desc = Database.Npc.Get(id);
                if (desc != null)
                {
                    return EntityInfo.GetResourcePath(desc);
                }
                return string.Empty;
            }
        }

        public class MonsterInitInfo : EntityInfo
        {
            public string m_name = string.Empty;
            public float m_targetx;
            public float m_targetz;
            public float m_speed;
            public byte m_moveStatus;
            public byte m_hpPer;
            public byte m_type;
            public int m_camp;
            public float m_attackSpeed;
            public UInt64 m_groupId;
            public int m_planeId;
            public BuffBaseInfo_List m_buffs;
            public int m_level;
            public UInt64 m_guildId;

            public MonsterInitInfo()
            {
            }

            /// <summary>
            /// Copies the monster look message field by field; the server's Y values become Z, as
            /// for NPCs.
            /// </summary>
            public MonsterInitInfo(LookInfoMonster baseInfo)
            {
                m_x = baseInfo.m_x;
                m_z = baseInfo.m_y;
                m_targetx = baseInfo.m_targetX;
                m_targetz = baseInfo.m_targetY;
                m_code = baseInfo.m_code;
                m_id = baseInfo.m_id;
                m_speed = baseInfo.m_move_speed;
                m_moveStatus = baseInfo.m_moveStatus;
                m_hpPer = baseInfo.m_hp_per;
                m_type = baseInfo.m_type;
                m_quatW = baseInfo.m_rotW;
                m_camp = baseInfo.m_camp;
                m_attackSpeed = baseInfo.m_attack_speed;
                m_groupId = baseInfo.m_groupID;
                // The plane id is the low 16 bits of the group id. Example: group 0x00030005 gives
                // plane 5; the upper bits are dropped.
                m_planeId = (int)(baseInfo.m_groupID & 0xffff);
                m_buffs = baseInfo.m_buffs;
                m_name = baseInfo.m_name;
                m_level = baseInfo.m_level;
                m_guildId = baseInfo.m_guildID;
            }

            public override string MakeName()
            {
                Database.Monster desc = Database.Monster.Get((int)m_id);
                if (desc != null)
                {
                    return string.Format("{0}_{1}", desc.Name, m_code);
                }
                return string.Format("[{0}]_{1}", m_id, m_code);
            }

            public override string GetResourcePath()
            {
                return GetResourcePath((int)m_id);
            }

            /// <summary>
            /// Looks up the monster record and uses its Animation-based path; a missing id gives an
            /// empty string.
            /// </summary>
            public static string GetResourcePath(int id)
            {
                Database.Monster desc = Database.Monster.Get(id);
                if (desc != null)
                {
                    return EntityInfo.GetResourcePath(desc);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Built from the same monster look message as MonsterInitInfo, but it keeps the owning
        /// user code and loads a VFX carrier model instead of the monster prefab.
        /// </summary>
        public class CarrierInitInfo : EntityInfo
        {
            public float m_targetx;
            public float m_targetz;
            public float m_speed;
            public byte m_moveStatus;
            public byte m_hpPer;
            public byte m_type;
            public UInt64 m_usercode;
            public int m_camp;

            public CarrierInitInfo()
            {
            }

            public CarrierInitInfo(LookInfoMonster baseInfo)
            {
                m_x = baseInfo.m_x;
                m_z = baseInfo.m_y;
                m_targetx = baseInfo.m_targetX;
                m_targetz = baseInfo.m_targetY;
                m_code = baseInfo.m_code;
                m_id = baseInfo.m_id;
                m_speed = baseInfo.m_move_speed;
                m_moveStatus = baseInfo.m_moveStatus;
                m_hpPer = baseInfo.m_hp_per;
                m_type = baseInfo.m_type;
                m_usercode = baseInfo.m_usercode;
                m_quatW = baseInfo.m_rotW;
                m_camp = baseInfo.m_camp;
            }

            public override string MakeName()
            {
                Database.Monster desc = Database.Monster.Get((int)m_id);
                if (desc != null)
                {
                    return string.Format("{0}_{1}", desc.Name, m_code);
                }
                return string.Format("[{0}]_{1}", m_id, m_code);
            }

            public override string GetResourcePath()
            {
                return GetResourcePath((int)m_id);
            }

            /// <summary>
            /// Carriers resolve through GetResourcePathEx, so the same monster id loads the
            /// "VFX/carrier/s_" model here and the role prefab in MonsterInitInfo.
            /// </summary>
            public static string GetResourcePath(int id)
            {
                Database.Monster desc = Database.Monster.Get(id);
                if (desc != null)
                {
                    return EntityInfo.GetResourcePathEx(desc);
                }
                return string.Empty;
            }
        }

        public class PetInitInfo : EntityInfo
        {
            public string m_name = string.Empty;
            public float m_targetx;
            public float m_targetz;
            public float m_speed;
            public byte m_hpPer;
            public UInt64 m_host;
            public List<SkillInfo> m_skills;
            public BuffBaseInfo_List m_buffs;
            public int m_camp;
            public int m_pkMode;
            public bool m_isMountInit;
            public bool m_isSleep;

            enum PetState
            {
                None,
                Stand,
                Move,
                WillDie,
                Dead,
                Pick,
                ChangeMap,
                Stealth,
                Max
            }

            public PetInitInfo()
            {
            }

            /// <summary>
            /// Copies the pet look message. m_host takes the owning player's code, and the skill
            /// list starts empty rather than null.
            /// </summary>
            public PetInitInfo(LookInfoPet baseInfo)
            {
                m_x = baseInfo.m_x;
                m_z = baseInfo.m_y;
                m_targetx = baseInfo.m_targetX;
                m_targetz = baseInfo.m_targetY;
                m_code = baseInfo.m_code;
                m_id = baseInfo.m_id;
                m_speed = baseInfo.m_move_speed;
                m_hpPer = baseInfo.m_hp_per;
                m_host = baseInfo.m_playerCode;
                m_camp = baseInfo.m_camp;
                m_skills = new List<SkillInfo>();
                m_buffs = baseInfo.m_buffs;
                m_pkMode = baseInfo.m_pkMode;
                m_name = baseInfo.m_name;
                // Only two status values are read: 7 sets m_isMountInit and 4 sets m_isSleep. Any
                // other status leaves both false.
                if (baseInfo.m_status == 7)
                {
                    m_isMountInit = true;
                }
                if (baseInfo.m_status == 4)
                {
                    m_isSleep = true;
                }
            }

            public override string MakeName()
            {
                Database.Pet desc = Database.Pet.Get((int)m_id);
                if (desc != null)
                {
                    return string.Format("{0}_{1}", desc.PetName, m_code);
                }
                return string.Format("[{0}]_{1}", m_id, m_code);
            }

            /// <summary>
            /// Does the same lookup as the static GetResourcePath(int) below, using this pet's own
            /// id.
            /// </summary>
            public override string GetResourcePath()
            {
                Database.Pet desc = Database.Pet.Get((int)m_id);
                if (desc != null)
                {
                    return EntityInfo.GetResourcePath(desc);
                }
                return string.Empty;
            }

            public static string GetResourcePath(int id)
            {
                Database.Pet desc = Database.Pet.Get(id);
                if (desc != null)
                {
                    return EntityInfo.GetResourcePath(desc);
                }
                return string.Empty;
            }
        }

        public class PlayerInitInfo : EntityInfo
        {
            public UInt64 m_roleID;
            public string m_name = string.Empty;
            public List<UnityEngine.Vector2> m_pathList;
            public sbyte m_career;
            public float m_speed;
            public byte m_hpPer;
            public short m_level;
            public int m_mountID;
            public byte m_pkMode;
            public int m_camp;
            public string m_serverName;
            public List<UInt64> m_pet_list;
            public List<visibleEquip> m_visible_equips;
            public BuffBaseInfo_List m_buffs;
            public List<refineLevel> m_refine_levels;

            public PlayerInitInfo()
            {
            }

            /// <summary>
            /// Builds a remote player from its look message. A non-zero m_petID is looked up in the
            /// Pet table, and that record's MountModelID becomes m_mountID. A zero id or a missing
            /// record leaves m_mountID at 0.
            /// </summary>
            public PlayerInitInfo(GS2U_LookInfoPlayer baseInfo)
            {
                m_level = baseInfo.m_level;
                m_code = baseInfo.m_code;
                m_roleID = baseInfo.m_roleID;
                m_name = baseInfo.m_name;
                m_x = baseInfo.m_x;
                m_z = baseInfo.m_y;
                m_speed = baseInfo.m_move_speed;
                m_hpPer = baseInfo.m_hp_per;
                m_career = (sbyte)baseInfo.m_career;
                m_pet_list = baseInfo.m_pet_list;
                m_visible_equips = baseInfo.m_visible_equips;
                m_pkMode = baseInfo.m_pkMode;
                m_camp = baseInfo.m_camp;

                m_serverName = baseInfo.m_servername;
                m_buffs = baseInfo.m_buffs;

                m_refine_levels = baseInfo.m_refine_levels;

                if (baseInfo.m_petID != 0)
                {
                    var petInfo = Database.Pet.Get((int)baseInfo.m_petID);
                    if (petInfo != null)
                    {
                        m_mountID = petInfo.MountModelID;
                    }
                }
                if (baseInfo.m_move_list != null && baseInfo.m_move_list.Count > 0)
                {
                    // current pos is also stored in m_move_list by server, thus we add it to the list separately.
                    m_pathList = PelroTo.Path2dPool.sharedInstance.Allocate(baseInfo.m_move_list.Count + 1);

                    // Vector2 is a struct, so each Add stores a copy and reusing pos for the
                    // waypoints does not change entries already added.
                    UnityEngine.Vector2 pos = new UnityEngine.Vector2(m_x, m_z);
                    m_pathList.Add(pos);

                    for (int i = 0; i < baseInfo.m_move_list.Count; i++)
                    {
                        pos.x = baseInfo.m_move_list[i].m_x;
                        pos.y = baseInfo.m_move_list[i].m_y;
                        m_pathList.Add(pos);
                    }
                }
            }


            /// <summary>
            /// Builds a player from the role base info with speed 0 and no path. m_mountID first
            /// takes the raw id. If that id is found in the Pet table it is replaced by the
            /// record's MountModelID; if it is not found the raw id stays.
            /// </summary>
            public PlayerInitInfo(RoleBaseInfo baseInfo)
            {
                m_level = baseInfo.m_level;
                m_code = baseInfo.m_code;
                m_roleID = baseInfo.m_roleID;
                m_name = baseInfo.m_name;
                m_x = baseInfo.m_x;
                m_z = baseInfo.m_y;
                m_career = baseInfo.m_career;
                m_speed = 0;
                m_hpPer = baseInfo.m_hp_per;
                m_visible_equips = baseInfo.m_visible_equips;
                m_mountID = baseInfo.m_mountID;
                m_pkMode = baseInfo.m_pkMode;
                m_camp = baseInfo.m_camp;

                if (baseInfo.m_mountID != 0)
                {
                    var mountInfo = Database.Pet.Get((int)baseInfo.m_mountID);
                    if (mountInfo != null)
                    {
                        m_mountID = mountInfo.MountModelID;
                    }
                }
            }

            /// <summary>
            /// A null name is treated as empty, so the result is then "_" followed by the code.
            /// </summary>
            public override string MakeName()
            {
                return string.Format("{0}_{1}", m_name ?? string.Empty, m_code);
            }

            /// <summary>
            /// Returns an empty string; player prefab paths depend on career and model, which
            /// GetSubstituteResourcePath builds from.
            /// </summary>
            public override string GetResourcePath()
            {
                return string.Empty;
            }
        }

        public class LocalPlayerInitInfo : PlayerInitInfo
        {
            public sbyte m_vip;
            public uint m_exp;
            public uint m_maxExp;
            public uint m_unionContrib;
            public uint m_sbpPower;
            public List<MoneyInit> m_moneys;
            public uint m_hp;
            public uint m_mp;
            public uint m_sp;
            public uint m_max_sp;
            public uint m_max_courage;

            public LocalPlayerInitInfo()
            {
            }

            /// <summary>
            /// The base constructor runs first and fills the shared player fields. This constructor
            /// then adds the local-only stats. m_unionContrib is set to 0, while m_sbpPower, m_sp
            /// and m_max_sp are not set here and keep their default of 0.
            /// </summary>
            public LocalPlayerInitInfo(RoleBaseInfo baseInfo) : base(baseInfo)
            {
                m_vip = baseInfo.m_vip;
                m_exp = baseInfo.m_exp;
                m_maxExp = baseInfo.m_maxExp;
                m_unionContrib = 0;
                m_hp = baseInfo.m_cur_hp;
                m_mp = baseInfo.m_mp;
                m_hpPer = baseInfo.m_hp_per;
                m_moneys = baseInfo.m_moneys;
                m_max_courage = baseInfo.m_maxCourage;
                m_visible_equips = baseInfo.m_visible_equips;
                m_pkMode = baseInfo.m_pkMode;
            }

            public override string GetResourcePath()
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Object entity for mission objects. Subclasses set m_targetType to tell which mission
        /// target kind the object serves.
        /// </summary>
        public class MissObjInfo : EntityInfo
        {
            public uint m_targetType;

            public MissObjInfo()
            {
            }

            public override string MakeName()
            {
                Database.Object desc = Database.Object.Get((int)m_id);
                if (desc != null)
                {
                    return string.Format("{0}_{1}", desc.name, m_code);
                }
                return string.Format("[{0}]_{1}", m_id, m_code);
            }

            public override string GetResourcePath()
            {
                Database.Object desc = Database.Object.Get((int)m_id);
                if (desc != null)
                {
                    // Uses the record's animation field for the prefab, matching
                    // EntityInfo.GetResourcePath(Database.Object).
                    return "Prefab/object/" + desc.animation;
                }
                return string.Empty;
            }

            /// <summary>
            /// Index 0 or 1 selects the animation prefab, and any other index, negative values
            /// included, selects animation2. A missing id returns an empty string.
            /// </summary>
            public static string GetResourcePath(int id, int index = 0)
            {
                Database.Object desc = Database.Object.Get((int)id);
                if (desc != null)
                {
                    if (index == 0 || index == 1)
                        return "Prefab/object/" + desc.animation;
                    else
                    {
                        return "Prefab/object/" + desc.animation2;
                    }
                }
                return string.Empty;
            }
        }

        public class CollectionInfo : MissObjInfo
        {
            /// <summary>
            /// Fills position, id and facing from the mission object message, with the server's Y
            /// as Z, and marks the object as a Collect target.
            /// </summary>
            public CollectionInfo(MissionObjectInfo baseInfo)
            {
                m_code = baseInfo.m_code;
                m_id = baseInfo.m_id;
                m_x = baseInfo.m_x;
                m_z = baseInfo.m_y;
                m_quatW = baseInfo.m_rotW;
                m_targetType = (uint)NewMission.EnumOfMissTargetType.Collect;
            }
        }

        public class UseableObjInfo : MissObjInfo
        {
            /// <summary>
            /// Same field copy as CollectionInfo but from a task-use item, marked as a UseableObj
            /// target.
            /// </summary>
            public UseableObjInfo(TaskUseItem baseInfo)
            {
                m_code = baseInfo.m_code;
                m_id = baseInfo.m_id;
                m_x = baseInfo.m_x;
                m_z = baseInfo.m_y;
                m_quatW = baseInfo.m_rotW;
                m_targetType = (uint)NewMission.EnumOfMissTargetType.UseableObj;
            }
        }
    }
}
