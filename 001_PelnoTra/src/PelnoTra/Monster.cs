/*
 * Runs one monster on the client: it is set up from a monster init message and its database row,
 * drives its look through per-renderer material sets, and handles selection, its state machine and
 * attack timing. InitializeCustom calls SyncInfo before LoadMaterials because m_id, which SyncInfo
 * sets, keys both the database lookup and the material pool entries. Each renderer holds a Normal,
 * a Fading and a lazily built Dissolving material taken from one static pool shared by all
 * monsters. m_curMatType, m_currentColor and the fade, blink and shake timers are shared state:
 * SetAlpha, SetColor and ActiveMaterials change them, and Update advances them every frame. A
 * monster starts invisible on the Fading material and switches to Normal when the fade-in ends.
 */
using System.Collections.Generic;

using Common;


using UnityEngine;

using PelroTo;


namespace PelnoTra
{

    using System;

    using Database;

    public class Monster : Character
    {
        /// <summary>
        /// Move speed at which the rotation speed equals BaseRotationSpeed; OnBattlePropertyChanged
        /// also uses it in place of any move speed that is zero or negative.
        /// </summary>
        public const float BaseMoveSpeed = 2f;

        /// <summary>
        /// Attack delay in seconds, used when the database row gives zero or less; the selection
        /// ring size is also the body radius times this value.
        /// </summary>
        public const float DefaultAttackDelay = 1.5f;

        /// <summary>
        /// One entry per main renderer, built by the static LoadMaterials. It stays null when the
        /// model has no main renderers or after an unload, and every material, tint and alpha loop
        /// checks for that.
        /// </summary>
        private List<RendererInfo> m_renderers;

        private const string ShaderPropId_TintColor = "_TintColor";

        private const string ShaderPropId_ExpandAmount = "_ExpandAmount";

        /// <summary>
        /// Static, so every monster draws from and frees into the same pool. Keys have the form
        /// id|hierarchy path|letter, so monsters with the same database id and renderer path use
        /// the same key.
        /// </summary>
        private static MaterialPool _materialPool = new MaterialPool();

        /// <summary>
        /// Database monster id taken from the init info in SyncInfo; it keys database lookups and
        /// material pool keys.
        /// </summary>
        protected int m_id;

        private Beatbacker m_beatbacker;

        private const string VFX_SpawnInPlanes = "eternal/ef_chuansong03";

        /// <summary>
        /// Seconds; SyncInfo converts the database milliseconds and falls back to
        /// DefaultAttackDelay when the result is not positive.
        /// </summary>
        private float m_attackDelay = DefaultAttackDelay;

        /// <summary>
        /// Fade-in countdown. Between 0 and FadeInTime, alpha is 1 - m_fadeTime / FadeInTime. Above
        /// FadeInTime it is a hold period that counts down without touching alpha. Below 0
        /// (DisableFading sets -1) no fading runs.
        /// </summary>
        private float m_fadeTime = FadeInTime;

        /// <summary>
        /// Seconds left in the hit blink; a negative value means no blink is running.
        /// </summary>
        private float m_blinkTime = -1f;

        /// <summary>
        /// Seconds left in the hit shake; a negative value means no shake is running.
        /// </summary>
        private float m_shakeTime = -1f;

        /// <summary>
        /// Last requested tint, with alpha in w. It is kept even when the active material has no
        /// tint, so OnEquipVisualChangeJustDone can apply it again after the renderers are rebuilt.
        /// </summary>
        private Vector4 m_currentColor = Vector4.one;

        /// <summary>
        /// Starts at None so that the first ActiveMaterials call always counts as a change.
        /// </summary>
        private MaterialType m_curMatType = MaterialType.None;

        /// <summary>
        /// Config values below are read from the UGameConfig singleton on every access rather than
        /// cached.
        /// </summary>
        private static AnimationCurve BlinkCurve
        {
            get { return UniSingleton<UGameConfig>.Instance.m_monsterBlinkCurve; }
        }

        private static AnimationCurve ShakeCurve
        {
            get { return UniSingleton<UGameConfig>.Instance.m_monserShakeCurve; }
        }

        /// <summary>
        /// Time of the curve's last key, so Update can scale a 0..1 progress onto the whole curve;
        /// an empty curve gives 1.
        /// </summary>
        private static float BlinkCurveTime
        {
            get
            {
                var curve = UniSingleton<UGameConfig>.Instance.m_monsterBlinkCurve;

                if (curve.length > 0)
                {
                    return curve.keys[curve.length - 1].time;
                }
                else
                {
                    return 1f;
                }
            }
        }

        /// <summary>
        /// Same rule as BlinkCurveTime, applied to the shake curve.
        /// </summary>
        private static float ShakeCurveTime
        {
            get
            {
                var curve = UniSingleton<UGameConfig>.Instance.m_monserShakeCurve;

                if (curve.length > 0)
                {
                    return curve.keys[curve.length - 1].time;
                }
                else
                {
                    return 1f;
                }
            }
        }

        private static float ShakeTime
        {
            get { return UniSingleton<UGameConfig>.Instance.m_monsterShakeTime; }
        }

        private static float ShakePower
        {
            get { return UniSingleton<UGameConfig>.Instance.m_monsterShakePower; }
        }

        private static float BlinkTime
        {
            get { return UniSingleton<UGameConfig>.Instance.m_monsterBlinkTime; }
        }

        private static float BlinkPower
        {
            get { return UniSingleton<UGameConfig>.Instance.m_monsterBlinkPower; }
        }

        private static float FadeInTime
        {
            get { return UniSingleton<UGameConfig>.Instance.m_monsterFadeInTime; }
        }

        public static MaterialPool materialPool
        {
            get { return _materialPool; }
        }

        /// <summary>
        /// Empties the shared pool for all monsters at once, not only for this one.
        /// </summary>
        public static void ClearMaterialPool()
        {
            materialPool.Clear();
        }

        /// <summary>
        /// Normal, Fading and Dissolving double as indices into RendererInfo.m_materials, and Num
        /// (3) is that array's length.
        /// </summary>
        public enum MaterialType
        {
            None =-1,

            Normal = 0,

            Fading,

            Dissolving,

            Num,
        };

        /// <summary>
        /// Pairs one renderer with its three material slots. Slots 0 and 1 are filled by
        /// LoadMaterials; slot 2 starts null and is filled on demand by Active.
        /// </summary>
        private class RendererInfo
        {
            public Renderer m_renderer;

            public Material[] m_materials;

            public Material m_activedMaterial;

            public int m_id;

            public RendererInfo(int id, Renderer renderer)
            {
                this.m_id = id;
                this.m_renderer = renderer;
            }

            public Material activedMaterial
            {
                get { return this.m_activedMaterial; }
            }

            /// <summary>
            /// Switches the renderer to the material for type. An empty slot is filled from the
            /// pool under a key built from the id, hierarchy path and the letter A, B or C. Returns
            /// false when the renderer is missing, materials were never loaded, or no material
            /// could be obtained.
            /// </summary>
            public bool Active(Transform root, MaterialType type)
            {
                if (this.m_renderer != null)
                {
                    var index = (int)type;
                    string key = string.Empty;
                    // m_materials is null until LoadMaterials runs and again after
                    // UnloadMaterials, so Active does nothing in those states.
                    if (this.m_materials != null && index < this.m_materials.Length)
                    {
                        var mat = this.m_materials[index];
                        if (mat == null)
                        {
                            // The suffix comes from slot 0, the pooled Normal material, because
                            // the renderer may already be showing a pooled material at this point.
                            var suffix = RoleLoader.GetSuffixByOriginMaterial(this.m_materials[0]);

                            var tex = this.m_renderer.material.mainTexture;

                            var path = Common.UnityUtils.GetHierarchyPathFrom(this.m_renderer.transform, root);

                            switch (type)
                            {
                                case MaterialType.Normal:
                                    {
                                        // Example: id 1001 with renderer path Body/Mesh gives the
                                        // key 1001|Body/Mesh|A; Fading uses B and Dissolving uses
                                        // C.
                                        key = StringUtils.newStringBuilder.Append(this.m_id).Append('|').Append(path)
                                                        .Append('|').Append('A')
                                            .ToString();

                                        // Whichever type is requested, the material built here is
                                        // stored in slot 2.
                                        mat = this.m_materials[2] = Monster.materialPool.New(key, () => RoleLoader.LoadMaterial_Normal(tex, suffix));
                                    }

                                    break;

                                case MaterialType.Fading:
                                    {
                                        key = StringUtils.newStringBuilder.Append(this.m_id).Append('|').Append(path).Append('|').Append('B').ToString();

                                        mat = this.m_materials[2] = Monster.materialPool.New(key, () => RoleLoader.LoadMaterial_Fading(tex, suffix));
                                    }

                                    break;

                                case MaterialType.Dissolving:
                                    {
                                        key = StringUtils.newStringBuilder.Append(this.m_id).Append('|').Append(path).Append('|').Append('C').ToString();

                                        mat = this.m_materials[2] = Monster.materialPool.New(key, () => RoleLoader.LoadMaterial_Dissolving(tex, suffix));
                                    }

                                    break;
                            }

                            if (mat != null)
                            {
                                // Carries the renderer's current main texture onto the pooled
                                // material.
                                mat.mainTexture = tex;
                            }
                        }

                        if (mat != null)
                        {
                            // The material the renderer currently returns is destroyed before the
                            // pooled one is assigned.
                            UnityEngine.Object.DestroyImmediate(this.m_renderer.material);

                            this.m_renderer.material = mat;

                            // activedMaterial is the object that SetColor, SetAlpha,
                            // SetExpandAmount and SetDissolvingTime write shader properties to.
                            this.m_activedMaterial = this.m_renderer.material;

                            return true;
                        }
                    }
                }

                return false;
            }

            /// <summary>
            /// Unloads first, so a reload after an equipment change frees the old keys before new
            /// ones are taken. The texture and suffix are read from the renderer's current
            /// material, so that material must still be the model's own. If it has no main texture,
            /// all three slots stay null.
            /// </summary>
            public void LoadMaterials(Transform root)
            {
                this.UnloadMaterials(root);

                if (this.m_renderer != null)
                {
                    this.m_materials = new Material[(int)MaterialType.Num];

                    var tex = this.m_renderer.material.mainTexture;

                    if (tex != null)
                    {
                        var suffix = RoleLoader.GetSuffixByOriginMaterial(this.m_renderer.material);

                        var path = Common.UnityUtils.GetHierarchyPathFrom(this.m_renderer.transform, root);

                        var key0 = StringUtils.newStringBuilder.Append(this.m_id).Append('|').Append(path).Append('|').Append('A').ToString();
                        var key1 = StringUtils.newStringBuilder.Append(this.m_id).Append('|').Append(path).Append('|').Append('B').ToString();

                        this.m_materials[0] = materialPool.New(key0, () => RoleLoader.LoadMaterial_Normal(tex, suffix));
                        this.m_materials[1] = materialPool.New(key1, () => RoleLoader.LoadMaterial_Fading(tex, suffix));
                        // Dissolving is left empty here; Active builds it under key C the first
                        // time it is requested.
                        this.m_materials[2] = null;

                        for (var i = 0; i < (int)MaterialType.Num; ++i)
                        {
                            if (this.m_materials[i] != null)
                            {
                                this.m_materials[i].mainTexture = tex;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Frees keys A, B and C back to the pool, then destroys any slot that is still
            /// non-null. With no root or renderer, no key can be rebuilt, so loaded materials are
            /// destroyed directly instead of being returned.
            /// </summary>
            public void UnloadMaterials(Transform root)
            {
                if (this.m_materials != null)
                {
                    if (root != null && this.m_renderer != null)
                    {
                        var path = Common.UnityUtils.GetHierarchyPathFrom(this.m_renderer.transform, root);

                        var key0 = StringUtils.newStringBuilder.Append(this.m_id).Append('|').Append(path).Append('|').Append('A').ToString();
                        var key1 = StringUtils.newStringBuilder.Append(this.m_id).Append('|').Append(path).Append('|').Append('B').ToString();
                        var key2 = StringUtils.newStringBuilder.Append(this.m_id).Append('|').Append(path).Append('|').Append('C').ToString();

                        materialPool.Free(key0, ref this.m_materials[0]);
                        materialPool.Free(key1, ref this.m_materials[1]);
                        materialPool.Free(key2, ref this.m_materials[2]);
                    }

                    for (var i = 0; i < (int)MaterialType.Num; ++i)
                    {
                        if (this.m_materials[i] != null)
                        {
                            UnityEngine.Object.DestroyImmediate(this.m_materials[i]);
                        }
                    }

                    // A null array makes later Active calls return false until LoadMaterials runs
                    // again.
                    this.m_materials = null;
                }
            }
        };

        public int id
        {
            get { return this.m_id; }
        }

        /// <summary>
        /// A non-zero PlaneID property replaces the scene map id. Example: scene map 10 with
        /// PlaneID 2005 returns 2005; PlaneID 0 returns 10.
        /// </summary>
        public int GetMapId()
        {
            var mapId = this.m_scene.mapId;
            if (this.props != null)
            {
                var planeId = this.props.GetBaseProp<int>(RolebaseAttribute.PlaneID);

                if (planeId != 0)
                {
                    mapId = planeId;
                }
            }

            return mapId;
        }

        /// <summary>
        /// Flag 0 tries FSM transition 12 and flag 1 tries 13, both carrying the speed. Other flags
        /// cause no transition, but the speed is still written to the Movespeed battle property.
        /// </summary>
        public void SyncMoveSpeedStatus(byte flag, float speed)
        {
            if (flag == 0)
            {
                pfsm.TryTransTo(12u, speed);
            }
            else if (flag == 1)
            {
                pfsm.TryTransTo(13u, speed);
            }

            this.props.SetBattleProp(AllBattleProp.Movespeed, speed);
        }

        public void SyncInfo(RoleLoader.MonsterInitInfo initInfo)
        {
            // always active skin to avoid lot of associated problem
            this.ActiveSkin(true);

            // Must be set before the database lookup below and before InitializeCustom loads
            // materials under this id.
            this.m_id = (int)initInfo.m_id;

            var db = Database.Monster.Get(this.m_id);
            if (db != null)
            {
                this.bodyScale = (float)db.ModelScal;

                this.m_logicBodyRadius = db.Radius;

                // Milliseconds to seconds: 1200 gives 1.2; 0 or a negative value falls back to
                // 1.5.
                this.m_attackDelay = db.AttackDelay / 1000f;

                if (this.m_attackDelay <= 0f)
                {
                    this.m_attackDelay = DefaultAttackDelay;
                }

                if (this.m_skin != null)
                {
                    this.m_skin.UpdateShadowSize();
                }

                // Bosses and rows with forceshow pin both the VFX and model LOD to Default and
                // mark LOD as immutable.
                if (db.IsBoss() || db.forceshow != 0)
                {
                    this.m_vfxLODLevel = VFXLODLevel.Default;

                    this.m_skin.lod = ModelLODLevel.Default;

                    this.lodImmutable = true;
                 }
            }

            var props = this.props;

            if (props != null)
            {
                // Hp and HpPerecnt both receive the percentage value from the init info.
                props.SetBaseProp(RolebaseAttribute.Hp, (int)initInfo.m_hpPer);
                props.SetBaseProp(RolebaseAttribute.HpPerecnt, (int)initInfo.m_hpPer);
                props.SetBaseProp(RolebaseAttribute.RoleID, (ulong)initInfo.m_id);
                props.SetBaseProp(RolebaseAttribute.Camp, initInfo.m_camp);
                props.SetBaseProp(RolebaseAttribute.PlaneID, initInfo.m_planeId);
                props.SetBaseProp(RolebaseAttribute.GroupID, initInfo.m_groupId);
                props.SetBaseProp(RolebaseAttribute.Name, initInfo.m_name);
                props.SetBaseProp(RolebaseAttribute.Level, initInfo.m_level);
                props.SetBaseProp(RolebaseAttribute.GuildID, initInfo.m_guildId);
                props.SetBattleProp(AllBattleProp.Attackspeed, initInfo.m_attackSpeed);

                // push emit event for notify
                props.EmitHpPerMesg(200);
                props.EmitHpMesg(int.MaxValue);

                props.id = initInfo.m_id;
            }

            this.buffCache.InitCharacteBuffs(initInfo.m_buffs);

            this.SyncMoveSpeedStatus(initInfo.m_moveStatus, initInfo.m_speed);

            // Starting and target positions are given on the x/z ground plane.
            NetCmd.InitStartPose(this, initInfo.m_x, initInfo.m_z, initInfo.m_targetx, initInfo.m_targetz);
        }

        /// <summary>
        /// Replaces the whole list: the old entries are unloaded first, and the list stays null if
        /// RoleLoader finds no main renderers under root.
        /// </summary>
        private static void LoadMaterials(int id, Transform root, ref List<RendererInfo> renderer)
        {
            UnloadMaterials(id, root, ref renderer);

            var renderers = RoleLoader.GetMainRenderers(root);

            if (renderers != null && renderers.Count > 0)
            {
                renderer = new List<RendererInfo>();

                for (var i = 0; i < renderers.Count; ++i)
                {
                    var rinfo = new RendererInfo(id, renderers[i]);

                    rinfo.LoadMaterials(root);

                    renderer.Add(rinfo);
                }
            }
        }

        private static void UnloadMaterials(int id, Transform root, ref List<RendererInfo> renderer)
        {
            if (renderer != null && renderer.Count > 0)
            {
                for (var i = 0; i < renderer.Count; ++i)
                {
                    renderer[i].UnloadMaterials(root);
                }

                renderer.Clear();
            }

            // The list is always null on return, even when it was empty or null on entry.
            renderer = null;
        }

        public override string GetEquipResourcePath(EntitySkin.EquipInfoData e)
        {
            return RoleLoader.MonsterInitInfo.GetResourcePath(e.id);
        }

        /// <summary>
        /// Given as the post-load callback to Scene.LoadModelAsyncEx in LoadSkin; it puts the
        /// loaded model on the Role layer.
        /// </summary>
        public static void PostLoadModelInit(UnityEngine.Transform model)
        {
            if (model != null)
            {
                UnityUtils.Reset(model);

                GameAssetsLoader.InitCommonWithLayer(model, LayerUtils.Role, ModelComponent.Default);
            }
        }

        /// <summary>
        /// Returns null when the info is not monster init info, the database has no row for the id,
        /// or the model holder comes back false.
        /// </summary>
        protected override EntitySkin LoadSkin(EntityInitInfo baseInfo)
        {
            EntitySkin skin = null;

            var initInfo = baseInfo as RoleLoader.MonsterInitInfo;

            if (initInfo != null)
            {
                var monsterDb = Database.Monster.Get((int)initInfo.m_id);

                if (monsterDb != null)
                {
                    var pos = new Vector2(initInfo.m_x, initInfo.m_z);

                    var lod = ModelLODLevel.Default;

                    // Ordinary monsters get their starting LOD from the scene, based on their code
                    // and ground position; bosses and forceshow rows always load at Default.
                    if (!monsterDb.IsBoss() && monsterDb.forceshow == 0)
                    {
                        lod = this.scene.GetNRPRoleInitLOD(initInfo.m_code, pos);
                    }

                    var holder = Scene.LoadModelAsyncEx(initInfo, null, PostLoadModelInit, lod, AssetLoadOption.AsyncLoadPrefabOnly);

                    if (holder)
                    {
                        skin = new MonsterSkin(this);

                        skin.lod = lod;

                        skin.Initialize((int)baseInfo.m_id, holder);

                        EquipTool.MakeSuit(skin.root, EquipTool.Usage.Role);
                    }
                }
            }

            return skin;
        }

        protected override bool InitializeCustom(EntityInitInfo baseInfo)
        {
            var initInfo = baseInfo as RoleLoader.MonsterInitInfo;

            // base.InitializeCustom() must be called first
            base.InitializeCustom(baseInfo);

            this.m_controller = new QActionCmdController(this);

            // The monster itself is registered as the controller's action command translator.
            this.m_controller.SetActionCmdTranslator(this);

            this.m_blinkTime = -1f;
            this.m_shakeTime = -1f;

            // VFX start hidden; SyncInfo, called next, raises them to Default for bosses and
            // forceshow rows.
            this.m_vfxLODLevel = VFXLODLevel.Hide;

            this.SyncInfo(initInfo);

            // Must follow SyncInfo, because the material keys use m_id.
            LoadMaterials(this.m_id, this.transform, ref this.m_renderers);

            // Starts on the Fading material with alpha 0, so the monster is invisible until Update
            // fades it in.
            this.ActiveMaterials(MaterialType.Fading, true);

            this.SetAlpha(0f);

            this.InitFacing(initInfo);

            // A skin whose first part is dirty gets one extra second of hold. Example: with
            // FadeInTime 0.5, m_fadeTime becomes 1.5. Update counts it down to 0.5 without
            // changing alpha, then fades over 0.5 seconds.
            if (this.m_skin.Get(0).dirty != 0)
            {
                this.m_fadeTime = FadeInTime + 1f;
            }
            else
            {
                this.m_fadeTime = FadeInTime;
            }

            this.StartAssociatedLoad();

            return true;
        }

        public override void OnEquipVisualChanged(EntitySkin.EquipInfoData e)
        {
        }

        /// <summary>
        /// Runs after the model's renderers are replaced, so the material sets are rebuilt. The
        /// current material type, tint, selection ring, fade alpha, shadow, head position and buffs
        /// are then applied again to the new model.
        /// </summary>
        public override void OnEquipVisualChangeJustDone()
        {
            LoadMaterials(this.m_id, this.transform, ref this.m_renderers);

            this.ActiveMaterials(this.m_curMatType, true);

            this.SetColor(this.m_currentColor);

            // Slot 0 of userDataDict is the selection flag set by OnSelect and cleared by
            // OnDeselect.
            if (this.m_skin.userDataDict.Get<bool>(0))
            {
                PlayerController.selectedVfxId = this.vfxPlayer.Play("eternal/ef_selcet2", true, null, null, PelroTo.LayerUtils.SceneObject, 1f, this.m_skin.GetBodyRadius() * DefaultAttackDelay);
            }

            // Mid-fade, alpha continues from where it was. Example: FadeInTime 0.5 and m_fadeTime
            // 0.2 give alpha 0.6; outside the fade window alpha is 1.
            if (this.m_fadeTime >= 0f && this.m_fadeTime <= FadeInTime)
            {
                this.SetAlpha(Mathf.Clamp01(1f - (this.m_fadeTime / FadeInTime)), true);
            }
            else
            {
                this.SetAlpha(1f, true);
            }

            if (this.m_skin != null)
            {
                this.m_skin.UpdateShadowSize();
            }

            this.m_skin.ResetHeadPos();

            if(this.m_buffCache != null)
            {
                this.m_buffCache.ReflushBuffs(this);
            }
        }

        /// <summary>
        /// On non-wild maps, a zero m_quatW turns the monster to face the local player, if there is
        /// one; otherwise the direction comes from the init info, and plane maps also play a spawn
        /// effect. On wild maps or maps without settings, a zero angle is replaced by a random one.
        /// </summary>
        private void InitFacing(RoleLoader.MonsterInitInfo initInfo)
        {
            var db = Database.Mapsetting.Get(this.m_scene.mapId);
            if (db != null && db.GetMapType() != Database.TMapType.Wild) // not wild
            {
                if (db.GetMapType() == Database.TMapType.Plane) // flying in planes
                {
                    Singleton<VFXManager>.Instance.PlayAt(VFX_SpawnInPlanes, this.transform.position, 0);
                }

                var ang = initInfo.m_quatW;

                if (ang == 0)
                {
                    var player = this.scene.GetLocalPlayer();

                    if (player != null)
                    {
                        this.SetTargetPosition(player.position);
                    }
                }
                else
                {
                    this.SetDirection(initInfo.GetDirection(), true);
                }
            }
            else
            {
                var qzAngle = initInfo.m_quatW;

                if (qzAngle == 0)
                {
                    // The integer Random.Range excludes its upper bound, so this gives 0 to 358.
                    qzAngle = UnityEngine.Random.Range(0, 359);
                }

                // face to random direction
                this.SetDirection(RoleLoader.EntityInfo.GetDirection(qzAngle), true);
            }
        }

        /// <summary>
        /// Only MonsterType.Normal entries are preloaded. Each MonsterExSkill row uses its first
        /// element as the skill id, and empty rows are skipped.
        /// </summary>
        private void StartAssociatedLoad()
        {
            var monsterDb = Database.Monster.Get(this.m_id);

            if(monsterDb == null)
            {
                return;
            }

            // Other monster types return here, before any skill effects are preloaded.
            if(monsterDb.MonsterType != (int)MonsterType.Normal)
            {
                return;
            }

            // must preload scene monster skill vfx resource before the monster appeared
            if (monsterDb.MonsterExSkill != null)
            {
                int iLength = monsterDb.MonsterExSkill.GetArrayCount();

                for (var i = 0; i < iLength; i++)
                {
                    var skillList = monsterDb.MonsterExSkill.Get<Common.DataTable>(i);

                    if (skillList == null)
                    {
                        continue;
                    }

                    var count = skillList.GetArrayCount();

                    if (count <= 0)
                    {
                        continue;
                    }

                    var skillId = skillList.Get<uint>(0);

                    var skillInfo = Singleton<SkillManager>.Instance.GetSkillProto(skillId);

                    if (skillInfo != null)
                    {
                        // Preloads the prepare, missile, absorb and attack effects of each listed
                        // skill.
                        Singleton<VFXManager>.Instance.PreloadPrefab(skillInfo.m_prepareSfx, true);
                        Singleton<VFXManager>.Instance.PreloadPrefab(skillInfo.m_missileSfx, true);
                        Singleton<VFXManager>.Instance.PreloadPrefab(skillInfo.m_absorbSfx, true);
                        Singleton<VFXManager>.Instance.PreloadPrefab(skillInfo.m_attackSfx, true);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when type is already current unless force is set. Normal resets the tint's
        /// RGB to 1; Fading also sets alpha to 0; Dissolving leaves the tint unchanged.
        /// </summary>
        public void ActiveMaterials(MaterialType type, bool force = false)
        {
            if (this.m_curMatType != type || force)
            {
                // Set before the switch, so the SetAlpha call below already sees Fading and does
                // not call back into this method.
                this.m_curMatType = type;

                if (this.m_renderers != null)
                {
                    for (var i = 0; i < this.m_renderers.Count; ++i)
                    {
                        this.m_renderers[i].Active(transform, type);
                    }
                }

                switch (this.m_curMatType)
                {
                    case MaterialType.Normal:
                        {
                            this.SetColor(Vector3.one);
                        }
                        break;

                    case MaterialType.Fading:
                        {
                            this.SetAlpha(0f);

                            this.SetColor(Vector3.one);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the full vector, alpha included. The value is always remembered, but it only
        /// reaches the shader on the Normal and Fading materials.
        /// </summary>
        public void SetColor(Vector4 color)
        {
            this.m_currentColor = color;

            if (this.m_curMatType == MaterialType.Normal || this.m_curMatType == MaterialType.Fading)
            {
                if (this.m_renderers != null)
                {
                    for (var i = 0; i < this.m_renderers.Count; ++i)
                    {
                        var mat = this.m_renderers[i].activedMaterial;

                        if (mat != null && mat.HasProperty(ShaderPropId_TintColor))
                        {
                            mat.SetVector(ShaderPropId_TintColor, color);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The shader amount is value times the logical body radius: radius 0.8 and value 0.5 give
        /// 0.4. Returns true only if the Normal material is active and at least one material has
        /// _ExpandAmount; Update relies on that to stop the shake.
        /// </summary>
        public bool SetExpandAmount(float value)
        {
            var result = false;

            if (this.m_curMatType == MaterialType.Normal && this.m_renderers != null)
            {
                var amount = this.logicBodyRadius * value;

                for (var i = 0; i < this.m_renderers.Count; ++i)
                {
                    var mat = this.m_renderers[i].activedMaterial;

                    if (mat != null && mat.HasProperty(ShaderPropId_ExpandAmount))
                    {
                        mat.SetFloat(ShaderPropId_ExpandAmount, amount);

                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Changes only RGB and keeps each material's current alpha, so a blink during the fade-in
        /// does not reset transparency.
        /// </summary>
        public void SetColor(Vector3 color)
        {
            this.m_currentColor.x = color.x;
            this.m_currentColor.y = color.y;
            this.m_currentColor.z = color.z;

            if (this.m_curMatType == MaterialType.Normal || this.m_curMatType == MaterialType.Fading)
            {
                if (this.m_renderers != null)
                {
                    for (var i = 0; i < this.m_renderers.Count; ++i)
                    {
                        var mat = this.m_renderers[i].activedMaterial;

                        if (mat != null && mat.HasProperty(ShaderPropId_TintColor))
                        {
                            var value = mat.GetVector(ShaderPropId_TintColor);

                            value.x = color.x;
                            value.y = color.y;
                            value.z = color.z;

                            mat.SetVector(ShaderPropId_TintColor, value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// -1 puts Update outside both fade branches. SetAlpha switches to the Fading material if
        /// another one is active, so the monster ends up on Fading at full alpha rather than on
        /// Normal.
        /// </summary>
        public void DisableFading()
        {
            this.m_fadeTime = -1;

            this.SetAlpha(1f);
        }

        /// <summary>
        /// Restarts both timers from the config. The first frame applies the curve at time 0
        /// without BlinkPower; Update applies the power from then on.
        /// </summary>
        public void Blink()
        {
            this.m_blinkTime = BlinkTime;
            this.m_shakeTime = ShakeTime;

            var value = BlinkCurve.Evaluate(0f);

            this.SetColor(Vector3.one * value);
        }

        /// <summary>
        /// Switches to Dissolving on first use, then writes time to _Timeline on each renderer's
        /// active material.
        /// </summary>
        public void SetDissolvingTime(float time)
        {
            if (this.m_curMatType != MaterialType.Dissolving)
            {
                this.ActiveMaterials(MaterialType.Dissolving);
            }

            if (this.m_curMatType == MaterialType.Dissolving && this.m_renderers != null)
            {
                for (var i = 0; i < this.m_renderers.Count; ++i)
                {
                    var mat = this.m_renderers[i].activedMaterial;

                    if (mat != null)
                    {
                        mat.SetFloat(@"_Timeline", time);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing until InitDyingAction has created the beatbacker.
        /// </summary>
        public void ActDyingAction(float deltaTime)
        {
            if (this.m_beatbacker != null)
            {
                this.m_beatbacker.RnnHitAway(deltaTime, this);
            }
        }

        /// <summary>
        /// The beatbacker is created once and reused. It is always reset, but it only gets dying
        /// data when a death detail with a non-zero killer code is present.
        /// </summary>
        public void InitDyingAction()
        {
            this.m_beatbacker = this.m_beatbacker ?? new Beatbacker();
            this.m_beatbacker.hitingBack = false;

            if (this.m_deadDetail != null && this.scene != null)
            {
                var killerCode = this.m_deadDetail.m_killerCode;

                if (killerCode != 0)
                {
                    this.m_beatbacker.InitDyingData(this.scene, killerCode, this.m_id, (int)this.m_deadDetail.m_killerSkillID, this.position2d, this.position);
                }
            }
        }

        /// <summary>
        /// Returns the tint of the first active material that has _TintColor. It returns white when
        /// there are no renderers, when Dissolving is active, or when no material has the property.
        /// </summary>
        public Vector4 GetCurrentColor()
        {
            if (this.m_renderers == null)
            {
                return Vector4.one;
            }

            if (this.m_curMatType == MaterialType.Fading || this.m_curMatType == MaterialType.Normal)
            {
                for (var i = 0; i < this.m_renderers.Count; ++i)
                {
                    var mat = this.m_renderers[i].activedMaterial;

                    if (mat != null)
                    {
                        var key = ShaderPropId_TintColor;
                        if (mat.HasProperty(key))
                        {
                            return mat.GetVector(key);
                        }
                    }
                }
            }

            return Vector4.one;
        }

        /// <summary>
        /// Any call moves the monster onto the Fading material, since alpha only exists there.
        /// During that switch ActiveMaterials resets alpha to 0, and the loop below then writes the
        /// requested value.
        /// </summary>
        public void SetAlpha(float value, bool force = false)
        {
            this.m_currentColor.w = value;

            if (this.m_curMatType != MaterialType.Fading || force)
            {
                this.ActiveMaterials(MaterialType.Fading, false);
            }

            if (this.m_curMatType == MaterialType.Fading && this.m_renderers != null)
            {
                for (var i = 0; i < this.m_renderers.Count; ++i)
                {
                    var mat = this.m_renderers[i].activedMaterial;

                    if (mat != null)
                    {
                        var color = mat.GetVector(ShaderPropId_TintColor);

                        color.w = value;

                        mat.SetVector(ShaderPropId_TintColor, color);
                    }
                }
            }
        }

        /// <summary>
        /// Rotation speed scales with move speed: move speed 4 gives twice BaseRotationSpeed, and
        /// zero or negative speeds use the base rate.
        /// </summary>
        protected override void OnBattlePropertyChanged(AllBattleProp type, float value)
        {
            switch (type)
            {
                case AllBattleProp.Movespeed:
                    {
                        if (value <= 0)
                        {
                            value = BaseMoveSpeed;
                        }

                        this.SetRotationSpeed((value / BaseMoveSpeed) * BaseRotationSpeed);
                    }

                    break;

                default:
                    base.OnBattlePropertyChanged(type, value);
                    break;
            }
        }

        public override void Uninitialize()
        {
            // Materials go back to the pool first, using this.transform to rebuild their keys.
            UnloadMaterials(this.m_id, this.transform, ref this.m_renderers);

            base.Uninitialize();
        }

        public override bool SelfLODUpdateEnabled()
        {
            // Self-driven LOD updates stop once the monster is dead.
            return !this.IsDead();
        }

        public override void ReflushSelfLODLevel()
        {
        }

        protected override void OnSelect()
        {
            // Records the selection so OnEquipVisualChangeJustDone can replay the ring on a
            // rebuilt model.
            m_skin.userDataDict.Set<bool>(0, true);

            PlayerController.selectedVfxId = vfxPlayer.Play("eternal/ef_selcet2", true, null, null, PelroTo.LayerUtils.SceneObject, 1f, this.m_skin.GetBodyRadius() * DefaultAttackDelay);

            MainPanel.SetTargetHead(this);

            HUDManager.AddHUD(this, AddState.Select);

            HUDPlayer.SetHUD_MonsterSelect(this, true);

            // send event : entity change
            Game.Sig.player.emit_PlayerTargetChanged.Invoke(code);
        }

        protected override void OnDeselect()
        {
            m_skin.userDataDict.Set<bool>(0, false);

            // The ring is always stopped. The target head, HUD and target-changed event are only
            // cleared if the local player's displayed selection is still this monster.
            vfxPlayer.Stop(PlayerController.selectedVfxId);

            var playerController = scene.GetLocalPlayerController() as PlayerController;

            if (playerController != null)
            {
                if (playerController.blackboard.displaySelectCode == this.code)
                {
                    // close main panel block state

                    MainPanel.SetTargetHead(null);

                    HUDManager.RemoveHUD(this.code, AddState.Select);

                    HUDPlayer.SetHUD_MonsterSelect(this, false);

                    // send event : entity change
                    Game.Sig.player.emit_PlayerTargetChanged.Invoke(0);
                }
            }
        }

        /// <summary>
        /// Uses a single on-ground physics state and ten monster FSM states, starting from _Begin;
        /// m_controller is cleared here.
        /// </summary>
        protected override bool SetupFSM()
        {
            m_controller = null;

            m_physicsState.AddState(new PhxState_OnGround(this));

            m_physicsState.SetDefaultStateId(PhysicsState.OnGround);

            this.m_physicsState.Init(null);

            ResetDirection(0);

            m_fsm = new EntityFSM(this);

            m_fsm.AddState(new MonsterFSM.Idle());
            m_fsm.AddState(new MonsterFSM.Wait());
            m_fsm.AddState(new MonsterFSM.Move());
            m_fsm.AddState(new MonsterFSM.BeAttacked());
            m_fsm.AddState(new MonsterFSM.Casting());
            m_fsm.AddState(new MonsterFSM.UseSkill());
            m_fsm.AddState(new MonsterFSM.Dead());
            m_fsm.AddState(new MonsterFSM.OutControl());

            m_fsm.AddState(new MonsterFSM.Prepare());
            m_fsm.AddState(new MonsterFSM.AnimPlay());

            m_fsm.SetDefaultStateId(EntityState._Begin);

            this.m_fsm.Init(this);

            return true;
        }

        /// <summary>
        /// The base interval is the monster's attack delay when skillGlobalCD is 0, the cooldown
        /// when it is positive, and 0 when it is negative. It is then divided by 1 + attack speed.
        /// Example: delay 1.5 and attack speed 0.5 give 1.0; attack speeds below -1 are treated as
        /// 0.
        /// </summary>
        public override float GetMinAttackIntervalTime(float skillGlobalCD)
        {
            var attackSpeed = this.props.GetBattleProp(AllBattleProp.Attackspeed);

            if (attackSpeed < -1f)
            {
                attackSpeed = 0;
            }

            float attackTime;

            if (skillGlobalCD == 0)
            {
                attackTime = this.m_attackDelay;
            }
            else if (skillGlobalCD > 0)
            {
                attackTime = skillGlobalCD;
            }
            else
            {
                attackTime = 0f;
            }

            return attackTime / (1f + attackSpeed);
        }

        public override void OnBeAttackedResponse(uint flags)
        {
            // The blink and shake start before the base response runs.
            this.Blink();

            base.OnBeAttackedResponse(flags);
        }

        public override void Update(float elapsedTime)
        {
            if (this.m_fadeTime >= 0f && this.m_fadeTime <= FadeInTime)
            {
                // Clamps a frame's step to 0.1 seconds, so a long frame cannot skip most of the
                // fade-in.
                var deltaTime = Mathf.Clamp(elapsedTime, 0f, 0.1f);

                this.SetAlpha(Mathf.Clamp01(1f - (this.m_fadeTime / FadeInTime)));

                this.m_fadeTime -= deltaTime;

                if (this.m_fadeTime < 0)
                {
                    // When the fade ends, the monster switches to Normal, which resets the tint to
                    // white.
                    this.ActiveMaterials(MaterialType.Normal, true);
                }
            }
            else if (this.m_fadeTime > FadeInTime)
            {
                // The hold countdown stops at exactly FadeInTime, so the next frame starts the
                // fade at alpha 0.
                this.m_fadeTime = Mathf.Max(this.m_fadeTime - elapsedTime, FadeInTime);
            }

            if (this.m_blinkTime >= 0f)
            {
                // Normalised progress: BlinkTime 0.3 with 0.2 seconds left gives 0.333, which is
                // scaled to the curve's length before the curve is evaluated.
                var time = Mathf.Clamp(BlinkTime - this.m_blinkTime, 0f, BlinkTime) / BlinkTime;

                var value = BlinkCurve.Evaluate(time * BlinkCurveTime) * BlinkPower;

                this.SetColor(Vector3.one * value);

                this.m_blinkTime -= elapsedTime;

                if (this.m_blinkTime <= 0f)
                {
                    this.SetColor(Vector3.one);
                }
            }

            if (this.m_shakeTime >= 0f)
            {
                var time = Mathf.Clamp(ShakeTime - this.m_shakeTime, 0f, ShakeTime) / ShakeTime;

                var value = ShakeCurve.Evaluate(time * ShakeCurveTime) * ShakePower;

                // The shake only shows on the Normal material; if nothing takes the expand amount,
                // for example during the fade-in, the shake is cancelled instead of waiting out
                // its time.
                if (!this.SetExpandAmount(value))
                {
                    this.m_shakeTime = -1;
                }

                this.m_shakeTime -= elapsedTime;

                if (this.m_shakeTime <= 0f)
                {
                    // Resets the expand amount once the shake ends.
                    this.SetExpandAmount(0f);
                }
            }

            // The base update runs after the monster's own visual timers.
            base.Update(elapsedTime);
        }
    }
}
