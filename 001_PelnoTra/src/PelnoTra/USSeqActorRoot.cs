/*
 * Describes a cutscene's actors as data and spawns them at run time. Deserialize builds a root
 * object from a Lua table, fills the lists of external actors and skin packs, and recreates
 * internal child objects with their components. LoadActors then turns each external actor into
 * either a character model, built from a skin pack or the local player's look, or a prefab loaded
 * from a Resources path. It places each actor under this root by its hierarchy path and records it
 * in m_loadedActors. The polling, lookup and animation methods act only on that list, and
 * OnDestroy empties it, releasing models and cancelling pending loads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static UniLuax.LuaTinker;
using Common;
using JaltaVan;

namespace PelnoTra
{
    public class USSeqActorRoot : MonoBehaviour
    {
		/// <summary>
		/// Kind of character a skin pack builds; in LoadActors, PlayerSelf packs and null packs
		/// create no model, so such actors fall back to their asset path.
		/// </summary>
		public enum ActorSkinType
		{
			PlayerSelf = 0,
			Player,
			Npc,
			Monster,
			Pet,
		}

        /// <summary>
        /// How an external actor's model is chosen: None loads assetPath, Self copies the local
        /// player's look, and Skin0 to Skin9 (values 2 to 11) select m_actorSkins entries 0 to 9.
        /// </summary>
        public enum SkinReplacement
        {
            None,
            Self,

            Skin0,
            Skin1,
            Skin2,
            Skin3,
            Skin4,
            Skin5,
            Skin6,
            Skin7,
            Skin8,
            Skin9,
        }

        /// <summary>
        /// Serialized description of one actor to spawn; hierarchy is a slash-separated path whose
        /// first segment names the scene root and whose last segment is the actor itself, and
        /// parentActorRef is an index into m_externalActors, or -1 for none.
        /// </summary>
        [Serializable]
        public class ExternalActor
        {
            public string                   assetPath;
            public SkinReplacement          skin;

            public string                   name;
            public string                   hierarchy;
            public Vector3                  localPosition;
            public Quaternion               localRotation;
            public Vector3                  localScale;
            public bool                     active;
            public string                   tag;
	        public int						layer;
            public int                      parentActorRef;

            [HideInInspector]
            [SerializeField]
            public int                      hierarchyDepth;
        }

        /// <summary>
        /// One skin pack: a character kind plus body, career, equipment, fashion, enhance and mount
        /// values that LoadActors feeds to the model constructors; Monster, Npc and Pet packs use
        /// only bodyId, while Player packs use the rest.
        /// </summary>
        [Serializable]
        public class ActorSkinInfo
        {
            public ActorSkinType            type;
            public string                   name = string.Empty;
            [SerializeField]
            [HideInInspector]
            public int                      bodyId;
            [HideInInspector]
            [SerializeField]
            public Career                   career;
            [SerializeField]
            [HideInInspector]
            public int                      weapon;
            [SerializeField]
            [HideInInspector]
            public int                      offhand;
            [HideInInspector]
            [SerializeField]
            public int                      mount;
            [HideInInspector]
            [SerializeField]
            public int                      awaken;
            [HideInInspector]
            [SerializeField]
            public int                      polymorph;
            [SerializeField]
            [HideInInspector]
            public int                      enhLevel;
            [SerializeField]
            [HideInInspector]
            public int                      bodyFashion;
            [HideInInspector]
            [SerializeField]
            public int                      weaponFashion;
            [HideInInspector]
            [SerializeField]
            public int                      offhandFashion;

            public ActorSkinInfo(ActorSkinType _type)
            {
                type = _type;
            }

	        /// <summary>
	        /// Field-by-field copy into a new instance; any field added to the class must also be
	        /// copied here, or clones will lose it.
	        /// </summary>
	        public ActorSkinInfo Clone()
	        {
		        ActorSkinInfo clone = new ActorSkinInfo( type );
		        clone.name          = name;
                clone.career        = career;
                clone.bodyId        = bodyId;
                clone.weapon        = weapon;
                clone.offhand       = offhand;
                clone.mount         = mount;
                clone.awaken        = awaken;
                clone.polymorph     = polymorph;
                clone.enhLevel      = enhLevel;
                clone.bodyFashion   = bodyFashion;
                clone.weaponFashion = weaponFashion;
                clone.offhandFashion= offhandFashion;
		        return clone;
	        }
        }

        public string storePath
        {
            get { return m_storePath; }
            set { m_storePath = value; }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so callers that edit it change the packs
        /// LoadActors indexes into.
        /// </summary>
        public List<ActorSkinInfo> actorSkins
        {
            get { return m_actorSkins; }
        }

        /// <summary>
        /// Prefix an assetPath must start with for LoadActors to load it as a prefab; it is
        /// stripped to get the Resources-relative path.
        /// </summary>
        private const string AssetsRelatePath = @"Assets/Resources/";

        [HideInInspector]
        [SerializeField]
        private string m_storePath = string.Empty;

        public List<ExternalActor> m_externalActors = new List<ExternalActor>();
        public List<string> m_externalSounds = new List<string>();
        public List<string> m_externalVFXs = new List<string>();

        [HideInInspector]
        [SerializeField]
        private List<ActorSkinInfo> m_actorSkins = new List<ActorSkinInfo>();

        /// <summary>
        /// Tracks one spawned actor: either a character model in m_skin or a plain instance in
        /// m_raw, as LoadActors fills them, plus a nonzero m_asyncGUID while a prefab load is
        /// pending.
        /// </summary>
        private class RuntimeActorInfo
        {
            public Transform            m_raw;
            public PelroTo.EntitySkin  m_skin;
            public ExternalActor        m_info;
            public uint                 m_asyncGUID;

            public Transform root
            {
                // Prefers the plain instance and otherwise returns the model's root; it is null
                // while an async load has not finished.
                get { return m_raw ?? (m_skin == null ? null : m_skin.root); }
            }
        }

        /// <summary>
        /// Created lazily by LoadActors, so it stays null until the first actor is recorded; every
        /// method reading it checks for null first.
        /// </summary>
        private List<RuntimeActorInfo> m_loadedActors;

        /// <summary>
        /// Runs once before the type is first used, so the event and actor deserializers are
        /// registered before Deserialize reads any table.
        /// </summary>
        static USSeqActorRoot()
        {
            JaltaVanEx.Extension.Init();

            LuaSerializer.RegisterUserDataDeserializer<ActorSkinInfo>((table) => {
                ActorSkinInfo info  = new ActorSkinInfo(LuaSerializer.ReadTableValue<ActorSkinType>(table, "type", -1));
                info.career         = LuaSerializer.ReadTableValue<Career>(table, "career", -1);
                info.name           = table.Get<string>("name", null);
                // Missing integer keys default to 0, leaving the pack with empty ids.
                info.bodyId         = table.Get<int>("bodyId", 0);
                info.weapon         = table.Get<int>("weapon", 0);
                info.offhand        = table.Get<int>("offhand", 0);
                info.mount          = table.Get<int>("mount", 0);
                info.awaken         = table.Get<int>("awaken", 0);
                info.polymorph      = table.Get<int>("polymorph", 0);
                info.enhLevel       = table.Get<int>("enhLevel", 0);
                info.bodyFashion    = table.Get<int>("bodyFashion", 0);
                info.weaponFashion  = table.Get<int>("weaponFashion", 0);
                info.offhandFashion = table.Get<int>("offhandFashion", 0);
                return info;
            });

            LuaSerializer.RegisterUserDataDeserializer<ExternalActor>((table) => {
                ExternalActor info = new ExternalActor();
                info.assetPath = table.Get<string>("assetPath", null);
                info.skin = LuaSerializer.ReadTableValue<SkinReplacement>(table, "skin", -1);
                info.name = table.Get<string>("name", null);
                info.hierarchy = table.Get<string>("hierarchy", null);
                info.hierarchyDepth = table.Get<int>("hierarchyDepth", 0);
                info.localPosition = LuaSerializer.ReadTableValue<Vector3>(table, "localPosition", -1);
                info.localRotation = LuaSerializer.ReadTableValue<Quaternion>(table, "localRotation", -1);
                info.localScale = LuaSerializer.ReadTableValue<Vector3>(table, "localScale", -1);
                info.active = table.Get<bool>("active", false);
                info.tag = table.Get<string>("tag", string.Empty);
                // The layer is stored by name in Lua and converted to a layer index here.
                info.layer = UnityEngine.LayerMask.NameToLayer(table.Get<string>("layer", "Default"));
                // Defaults to -1 when absent, which LoadActors treats as having no parent actor.
                info.parentActorRef = table.Get<int>("parentActorRef", -1);
                return info;
            });
        }

        /// <summary>
        /// Reparents t to the path in hierarchy, creating missing intermediate objects. Segment 0
        /// names the root and is used only to find it by name when root is null; the last segment
        /// is the object's own name and is never created. Example: with root null,
        /// "Stage/Group/Props/Chair" finds Stage, finds or makes Group and then Props beneath it,
        /// and puts t under Props; with two segments, t goes straight under the root.
        /// </summary>
        private static void FixHierarchy(Transform root, Transform t, string hierarchy)
        {
            string[]    names   = hierarchy.Split( '/' );
            int         i       = 1;

            if (root == null)
            {
                // If no object with the root name exists, the method returns and t keeps its
                // current parent.
                GameObject go = GameObject.Find(names[ 0 ]);
                if (go != null)
                    root = go.transform;
                else
                    return;
            }

            Transform   pt      = root;
            Transform   last    = pt;
            for (; i < names.Length-1; ++i)
            {
                Transform   ct  = pt.FindChild( names[ i ] );
                if (ct == null)
                {
                    // Missing levels are created with a reset local transform, so they add no
                    // offset to the actor placed below them.
                    GameObject go = new GameObject( names[ i ] );
                    ct = go.transform;
                    ct.parent = pt;
                    UnityUtils.Reset( ct.transform );
                }
                pt      = ct;
                last    = ct;
            }

            // Callers assign local position, rotation and scale only after this line, so those
            // values end up relative to the final parent.
            t.parent = last;
        }

        /// <summary>
        /// Steps each model's loading with Update, and returns true at the first entry that is
        /// still loading or still waiting on an async prefab; models after that entry are not
        /// updated on this call.
        /// </summary>
        public bool IsLoading()
        {
            if (m_loadedActors != null)
            {
                for (int i = 0; i < m_loadedActors.Count; ++i)
                {
                    RuntimeActorInfo    rt      = m_loadedActors[ i ];
                    if (rt.m_skin != null)
                    {
                        rt.m_skin.Update();

                        if (rt.m_skin.isLoading)
                            return true;
                    }
                    else if (rt.m_asyncGUID != 0)
                        return true;
                }
            }
            return false;
        }

		/// <summary>
		/// Works like IsLoading, but updates every model before answering whether any entry is
		/// still loading.
		/// </summary>
		public bool GetLoadingCount()
		{
			int loadingCount = 0;
            if (m_loadedActors != null)
            {
                for (int i = 0; i < m_loadedActors.Count; ++i)
                {
                    RuntimeActorInfo    rt      = m_loadedActors[ i ];
                    if (rt.m_skin != null)
                    {
                        rt.m_skin.Update();

                        if (rt.m_skin.isLoading)
							loadingCount ++;
                    }
                    else if (rt.m_asyncGUID != 0)
						loadingCount ++;
                }
            }
			return loadingCount > 0;
		}

        /// <summary>
        /// Stops the legacy Animation on each loaded actor's root; entries whose async load has not
        /// finished have no root and are skipped.
        /// </summary>
        public void ResetAllActorAnimations()
        {
            if (m_loadedActors != null && m_loadedActors.Count > 0)
            {
                for (int i = 0; i < m_loadedActors.Count; ++i)
                {
					RuntimeActorInfo		rt		= m_loadedActors[ i ];
                    Transform		        root	= rt.root;
                    if (root != null)
                    {
                        Animation   anim = root.GetComponent<Animation>();
                        if (anim != null)
                            anim.Stop();
                    }
                }
            }
        }

        /// <summary>
        /// Puts every loaded actor into a looping idle: models through their own Play, and plain
        /// instances through their legacy Animation component.
        /// </summary>
        public void IdleAllActors()
        {
            if (m_loadedActors != null && m_loadedActors.Count > 0)
            {
                for (int i = 0; i < m_loadedActors.Count; ++i)
                {
                    RuntimeActorInfo		rt		= m_loadedActors[ i ];
                    if (rt.m_skin != null)
                    {
                        rt.m_skin.Play("idle", WrapMode.Loop, true, 0.1f, 1.0f, 0);
                    }
                    else if(rt.m_raw != null)
                    {
                        Animation   anim    = rt.m_raw.GetComponent<Animation>();
                        if (anim != null)
                        {
                            AnimationState  state   = anim["idle"];
                            if (state != null)
                            {
                                // If nothing is playing, idle starts at once; if another clip is
                                // playing, it cross-fades to idle over 0.1 s; if idle is already
                                // enabled, a cross-fade is queued so idle restarts after the
                                // current clip.
                                if (!anim.isPlaying)
                                {
                                    anim.Play("idle");
                                }
                                else if (!state.enabled)
                                {
                                    anim.CrossFade("idle", 0.1f);
                                }
                                else
                                {
                                    anim.CrossFadeQueued("idle", 0.1f);
                                }
                            }

                            state = anim["idle"];
                            if (state != null)
                            {
                                // Make the idle loop endlessly
                                state.wrapMode = WrapMode.Loop;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up a loaded actor by exact hierarchy string; returns null when no entry matches,
        /// and also when the match's async load is still pending. Actors skipped by LoadActors are
        /// never found.
        /// </summary>
        public Transform FindActor(string path)
        {
            if (m_loadedActors == null)
                return null;

            for (int count = m_loadedActors.Count, i = 0; i < count; ++i)
            {
                RuntimeActorInfo actorInfo = m_loadedActors[ i ];
                if (actorInfo.m_info.hierarchy == path)
                    return actorInfo.root;
            }

            return null;
        }

        /// <summary>
        /// Releases everything LoadActors created when this object is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            UnloadActors();
        }

        /// <summary>
        /// Each entry is released inside its own try, so an exception from one entry does not stop
        /// the rest; the list is cleared at the end, so later calls see nothing loaded.
        /// </summary>
        private void UnloadActors()
        {
            if (m_loadedActors != null && m_loadedActors.Count > 0)
            {
                for (int i = 0; i < m_loadedActors.Count; ++i)
                {
					RuntimeActorInfo		rt		= m_loadedActors[ i ];
					try
					{
	                    Transform		        root	= rt.root;
	                    if (root != null)
	                    {
	                        Animation   anim    = root.GetComponent<Animation>();
	                        if (anim != null)
                            {
	                            anim.Stop();
                            }
	                    }

                        if (rt.m_asyncGUID != 0)
					    {
						    PelroTo.AssetsLoader.CancelAsyncLoading( ref rt.m_asyncGUID );
					    }

                        // Zeroing the GUID also makes a late load callback fail its GUID check, so
                        // the callback unloads its result instead of attaching it to a released
                        // entry.
                        rt.m_asyncGUID = 0;

                        if (rt.m_skin != null)
	                    {
		                    rt.m_skin.Destroy();
		                    rt.m_skin   = null;
	                    }

                        if (rt.m_raw != null)
	                    {
		                    PelroTo.GameAssetsLoader.Unload( ref rt.m_raw );
	                    }
	                }
	                catch (Exception)
	                {
	                }
                }
                m_loadedActors.Clear();
            }
        }

        /// <summary>
        /// Applies an ExternalActor's saved name, parent path, local transform, active flag and tag
        /// to a spawned object, then puts the whole subtree on the cutscene-actor layer.
        /// </summary>
        private static void _InitActorInfo(Transform root, Transform actor, ExternalActor info)
        {
            actor.name = info.name;
            // Reparenting comes before the local values are assigned, so those values are relative
            // to the new parent.
            FixHierarchy(root, actor, info.hierarchy);
            actor.localPosition = info.localPosition;
            actor.localRotation = info.localRotation;
            actor.localScale    = info.localScale;
            actor.gameObject.SetActive( info.active );
            actor.gameObject.tag = info.tag;
            UnityUtils.SetLayerRecursively( actor, PelroTo.LayerUtils.CutsceneActor );
        }

        /// <summary>
        /// Spawns every external actor and records it in m_loadedActors; nothing already loaded is
        /// unloaded first, so a second call adds new entries beside the old ones.
        /// </summary>
        public void LoadActors()
        {
            ULogFile.sharedInstance.Log("USSeqActorRoot.LoadActors");
            if (m_externalActors != null && m_externalActors.Count > 0)
            {
                for (int i = 0; i < m_externalActors.Count; ++i)
                {
                    ExternalActor actor = m_externalActors[i];
                    PelroTo.EntitySkin model = null;
                    // 如果父节点是要替换Skin的话，这里就不需要load，否则会有额外的transform残留下来
                    if (actor.parentActorRef != -1)
                    {
                        int parentRef = actor.parentActorRef;
                        bool bBreak = false;
                        // Walks up the parent chain until an index falls outside the list, which
                        // -1 does; any ancestor with a skin replacement skips this actor entirely.
                        while (parentRef >= 0 && parentRef < m_externalActors.Count)
                        {
                            ExternalActor pExternalActor = m_externalActors[parentRef];
                            if (pExternalActor.skin != SkinReplacement.None)
                            {
                                bBreak = true;
                                break;
                            }
                            parentRef = pExternalActor.parentActorRef;
                        }
                        if(bBreak)
                            continue;
                    }
                    GameObject go = null;
                    switch (actor.skin)
                    {
                        case SkinReplacement.Skin0:
                        case SkinReplacement.Skin1:
                        case SkinReplacement.Skin2:
                        case SkinReplacement.Skin3:
                        case SkinReplacement.Skin4:
                        case SkinReplacement.Skin5:
                        case SkinReplacement.Skin6:
                        case SkinReplacement.Skin7:
                        case SkinReplacement.Skin8:
                        case SkinReplacement.Skin9:
                            {
                                // Skin0 has value 2, so Skin0 maps to pack 0 and Skin9 (value 11)
                                // to pack 9.
                                int pack = (int)actor.skin - 2;
                                // An out-of-range pack rewrites the actor's skin to None in the
                                // serialized list, so this load and later loads use the asset
                                // path.
                                if (pack < 0 || m_actorSkins == null || pack >= m_actorSkins.Count)
                                {
                                    actor.skin = SkinReplacement.None;
                                    break;
                                }
                                ActorSkinInfo skinInfo = m_actorSkins[pack];
                                // Null and PlayerSelf packs build no model, and the actor then
                                // falls through to the asset-path load.
                                if (skinInfo == null || skinInfo.type == ActorSkinType.PlayerSelf)
                                    break;
                                switch (skinInfo.type)
                                {
                                    case ActorSkinType.Monster:
                                        {
                                            model = new PelnoTra.MonsterActorModel(skinInfo.bodyId);
                                        }
                                        break;
                                    case ActorSkinType.Npc:
                                        {
                                            model = new PelnoTra.NpcActorModel(skinInfo.bodyId);
                                        }
                                        break;
                                    case ActorSkinType.Pet:
                                        {
                                            model = new PelnoTra.PetActorModel(skinInfo.bodyId);
                                        }
                                        break;
                                    case ActorSkinType.Player:
                                        {
                                            ActorSkinInfo skin = skinInfo;
                                            if (null != skin)
                                            {
                                                // After construction, the equipment ids, fashion
                                                // ids, enhance level and mount are applied to the
                                                // player model in this order.
                                                model = new PelnoTra.PlayerActorModel(skin.career);
                                                PelnoTra.RoleSkin roleSkin = model as PelnoTra.RoleSkin;
                                                roleSkin.EquipWithType(PelnoTra.RoleSkin.EquipType.Body, skin.bodyId);
                                                roleSkin.EquipWithType(PelnoTra.RoleSkin.EquipType.Weapon, skin.weapon);
                                                roleSkin.EquipWithType(PelnoTra.RoleSkin.EquipType.Offhand, skin.offhand);
                                                roleSkin.SetFashionId(PelnoTra.RoleSkin.EquipType.Body, skin.bodyFashion);
                                                roleSkin.SetFashionId(PelnoTra.RoleSkin.EquipType.Weapon, skin.weaponFashion);
                                                roleSkin.SetFashionId(PelnoTra.RoleSkin.EquipType.Offhand, skin.offhandFashion);
                                                roleSkin.SetEnhanceLevel(skin.enhLevel);
                                                roleSkin.Mount(skin.mount);
                                            }
                                        }
                                        break;
                                }

                                if (model != null)
                                {
                                    // The actor description is stored on the model, and the
                                    // model's root is detached so _InitActorInfo can place it
                                    // under the recorded path.
                                    model.SetEquipUserData(0, actor);
                                    model.root.parent = null;
                                    go = model.root.gameObject;
                                }
                            }
                            break;

                        case SkinReplacement.Self:
                            {
                                // Copies the local player's current look from the active scene;
                                // the finally block falls back to the saved equipment when that
                                // gives no model and a player code is stored.
                                PelnoTra.RoleSkin    replacement = null;
                                try
                                {
                                    var activeScene = WorldState.activeScene;
                                    if (activeScene != null)
                                    {
                                        var localAgent = activeScene.GetLocalPlayer();
                                        if (localAgent != null && localAgent.roleSkin != null)
                                        {
                                            var playerSkin  = (VisualEquip)localAgent.roleSkin;
                                            replacement     = new PelnoTra.PlayerActorModel(playerSkin.career, playerSkin.weapon, playerSkin.offhand, playerSkin.breastplate);
                                            replacement.ApplyFrom(playerSkin);
                                        }
                                    }
                                }
                                finally
                                {
                                    if (replacement == null && LPersistentData.playerCode != 0)
                                    {
                                        VisualEquip persistentVE    = LPersistentData.equips;
                                        // A zero career in the saved equipment builds no model,
                                        // leaving the asset path to be tried.
                                        if (persistentVE.career != 0)
                                        {
                                            replacement             = new PelnoTra.PlayerActorModel(persistentVE.career, persistentVE.weapon, persistentVE.offhand, persistentVE.breastplate);
                                            replacement.ApplyFrom(LPersistentData.equips);
                                        }
                                    }
                                }

                                model = replacement;
                                if (model != null)
                                {
                                    model.SetEquipUserData(0, actor);
                                    model.root.parent = null;
                                    go = model.root.gameObject;
                                }
                            }
                            break;
                    }


                    // Reached only when no model was built; the Resources prefix is cut and the
                    // extension removed, so "Assets/Resources/Actors/Knight.prefab" becomes
                    // "Actors/Knight".
                    if (go == null && actor.assetPath.StartsWith(AssetsRelatePath))
                    {
                        string assetPath = actor.assetPath.Substring(AssetsRelatePath.Length);
                        assetPath = StringUtils.RemoveExtension(assetPath);
                        // load asset from resource 
                        bool async = false;
                        uint asyncGUID = 0;
                        RuntimeActorInfo rtInfo = null;
                        // The callback captures async and rtInfo, which are set only after this
                        // call returns. It keeps the loaded object only when the load was
                        // asynchronous and the entry's GUID still matches, and unloads any other
                        // result.
                        PelroTo.ResHolder holder = PelroTo.GameAssetsLoader.LoadModelFromFileAsync(assetPath,
                            (r) =>
                            {
                                if (async && rtInfo.m_asyncGUID == asyncGUID)
                                {
                                    rtInfo.m_asyncGUID = 0;
                                    if (r)
                                    {
                                        // The late instance becomes the entry's m_raw and is
                                        // placed and configured the same way as a synchronous
                                        // load.
                                        rtInfo.m_raw = r;
                                        UnityUtils.SetLayerRecursively(rtInfo.m_raw, PelroTo.LayerUtils.CutsceneActor);
                                        _InitActorInfo(transform, rtInfo.m_raw, rtInfo.m_info);
                                    }
                                }
                                else
                                {
                                    PelroTo.GameAssetsLoader.Unload(ref r);
                                }
                            },
                            PelroTo.AssetLoadOption.InstantiatePrefab);
                        // A non-null holder means the instance is ready now; a null one with async
                        // set means the prefab arrives later through the callback.
                        go = holder;
                        async = holder.async;
                        asyncGUID = holder.asyncGUID;

                        if (go != null)
                        {
                            UnityUtils.SetLayerRecursively(go.transform, PelroTo.LayerUtils.CutsceneActor);
                        }
                        else if (async)
                        {
                            // Placeholder entry: m_raw stays null until the callback fills it, and
                            // the nonzero GUID makes IsLoading report true in the meantime.
                            rtInfo                  = new RuntimeActorInfo();
                            rtInfo.m_skin           = null;
                            rtInfo.m_raw            = null;
                            rtInfo.m_info           = actor;
                            rtInfo.m_asyncGUID      = asyncGUID;

                            if (m_loadedActors == null)
                            {
                                // Capacity matches the number of external actors, which is the
                                // most entries one call can add.
                                m_loadedActors = new List<RuntimeActorInfo>(m_externalActors.Count);
                            }

                            m_loadedActors.Add(rtInfo);
                        }
                    }

                    if (go != null)
                    {
                        // init actor
                        _InitActorInfo( transform, go.transform, actor );
                        // Create runtime information
                        RuntimeActorInfo	rtInfo	= new RuntimeActorInfo();
                        // For models the root is reached through m_skin, so m_raw stays null;
                        // plain instances keep their transform in m_raw so UnloadActors can
                        // release it through GameAssetsLoader.
                        rtInfo.m_skin				= model;
                        if (model != null)
                            rtInfo.m_raw			= null;
                        else
                            rtInfo.m_raw			= go.transform;
                        rtInfo.m_info				= actor;
                        if (m_loadedActors == null)
                        {
                            m_loadedActors = new List<RuntimeActorInfo>(m_externalActors.Count);
                        }

                        m_loadedActors.Add(rtInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a root object from a Lua table: its name, parent path, world position and
        /// rotation, local scale, the actor, skin, sound and VFX lists, and each InternalObjects
        /// entry as a child object. No actors are spawned here; LoadActors must be called
        /// separately.
        /// </summary>
        public static USSeqActorRoot Deserialize(Table table)
        {
            GameObject go           = new GameObject( );
            USSeqActorRoot root     = go.RequireComponent<USSeqActorRoot>( );
            go.name                 = table.Get<string>("name", null);
            // With a null root, the first path segment is looked up by name; if no such object
            // exists, the new root stays at the top level of the scene.
            FixHierarchy(null, go.transform, table.Get<string>("hierarchy", null));

            root.m_storePath        = table.Get<string>("storePath", null);

            Transform   pg          = go.transform;
            pg.position             = LuaSerializer.ReadTableValue<Vector3>(table, "position", -1);
            pg.rotation             = LuaSerializer.ReadTableValue<Quaternion>(table, "rotation", -1);
            pg.localScale           = LuaSerializer.ReadTableValue<Vector3>(table, "localScale", -1);

            // These assignments replace the default empty lists with whatever ReadTableValueList
            // returns.
            root.m_externalActors   = LuaSerializer.ReadTableValueList<ExternalActor>(table, "externalActors", -1);
            root.m_actorSkins       = LuaSerializer.ReadTableValueList<ActorSkinInfo>(table, "actorSkins", -1);
            root.m_externalSounds   = LuaSerializer.ReadTableValueList<string>(table, "externalSounds", -1);
            root.m_externalVFXs     = LuaSerializer.ReadTableValueList<string>(table, "externalVFXs", -1);

            // Deserialize internal objects
            Table internalObjectsTable  = LuaSerializer.TableToStack(table.Get<UniLuax.LuaTable>("InternalObjects", null));
            // Every table pushed with TableToStack is paired with Remove in a finally block, so it
            // is released even when a child fails to deserialize.
            if (internalObjectsTable != null)
            {
                int childCount = internalObjectsTable.Length;
                try
                {
                    for ( int i = 0; i < childCount; ++i )
                    {
                        Table childTable	= LuaSerializer.TableToStack(internalObjectsTable.ArrayGet<UniLuax.LuaTable>(i, null));
                        if (childTable != null)
							try
							{
	                            // Children are placed relative to this new root, so the first
	                            // segment of their hierarchy path is ignored.
	                            Deserialize( pg, childTable );
							}
							finally
							{
								childTable.Remove( );
							}
                    }
                }
                finally
                {
                    internalObjectsTable.Remove( );
                }
            }

            return root;
        }

        /// <summary>
        /// Reads camera settings, using the camera's current values for missing keys, then
        /// overrides aspect with the screen ratio and fieldOfView with 50, so the stored values for
        /// those two never survive; on a 1920x1080 screen, aspect ends at about 1.778.
        /// </summary>
        private static void DeserializeComponent(Table table, Camera camera)
        {
            camera.clearFlags = LuaSerializer.ReadTableValue<CameraClearFlags>(table, "clearFlags", -1);
            camera.backgroundColor = LuaSerializer.ReadTableValue<Color>(table, "backgroundColor", -1);
            camera.isOrthoGraphic = table.Get<bool>("isOrthoGraphic", camera.isOrthoGraphic);
            camera.fieldOfView = table.Get<float>("fieldOfView", camera.fieldOfView);
            camera.nearClipPlane = table.Get<float>("nearClipPlane", camera.nearClipPlane);
            camera.farClipPlane = table.Get<float>("farClipPlane", camera.farClipPlane);
            camera.aspect = table.Get<float>("aspect", camera.aspect);
            camera.depth = table.Get<float>("depth", camera.depth);
            camera.cullingMask = table.Get<int>("cullingMask", camera.cullingMask);

            camera.aspect = (float)Screen.width / (float)Screen.height;
            camera.fieldOfView = 50.0f;
        }

        /// <summary>
        /// The source path is set before Reload so the behaviour reloads from the deserialized
        /// script path.
        /// </summary>
        private static void DeserializeComponent(Table table, LuaBehaviour luaBehaviour)
        {
            luaBehaviour.m_sourcePath = table.Get<string>("sourcePath", string.Empty);
            luaBehaviour.Reload();
        }

        /// <summary>
        /// Recreates one internal object under root: its name, path, tag, layer, active flag, local
        /// transform and listed components. Missing tag and active keys keep the new object's
        /// defaults, and a missing layer becomes Default.
        /// </summary>
        private static Transform Deserialize( Transform root, Table table )
        {
            GameObject go   = new GameObject(table.Get<string>("name", null) );
            Transform t     = go.transform;
            FixHierarchy( root, t, table.Get<string>("hierarchy", null) );

            go.tag          = table.Get<string>("tag", go.tag);
            go.layer        = LayerMask.NameToLayer(table.Get<string>("layer", "Default"));
            go.SetActive( table.Get<bool>("active", go.activeSelf) );
            t.localPosition = LuaSerializer.ReadTableValue<Vector3>( table, "localPosition", -1 );
            t.localRotation = LuaSerializer.ReadTableValue<Quaternion>( table, "localRotation", -1 );
            t.localScale    = LuaSerializer.ReadTableValue<Vector3>( table, "localScale", -1 );

            // components
            Table componentsTable   = LuaSerializer.TableToStack(table.Get<UniLuax.LuaTable>("Components", null));
            // Components are added by their type name, and entries without a Type are skipped.
            if (componentsTable != null)
            {
                try
                {
                    int childCount = componentsTable.Length;
                    for (int i = 0; i < childCount; ++i)
                    {
                        Table childTable = LuaSerializer.TableToStack(componentsTable.ArrayGet<UniLuax.LuaTable>(i, null));
                        if (childTable != null)
                        {
                            try
                            {
                                string componentType    = childTable.Get<string>("Type", string.Empty);
                                if (!string.IsNullOrEmpty(componentType))
                                {
                                    Component component = go.AddComponent(componentType);
                                    if (component != null)
                                    {
                                        // Every Behaviour gets its enabled flag, defaulting to
                                        // true; only components whose type is exactly Camera or
                                        // LuaBehaviour get further fields read.
                                        if (component is Behaviour)
                                            (component as Behaviour).enabled = childTable.Get<bool>("enabled", true);
                                        Type compType   = component.GetType();
                                        if (compType == typeof(Camera))
                                        {
                                            DeserializeComponent(childTable, component as Camera);
                                        }
                                        else if (compType == typeof(LuaBehaviour))
                                        {
                                            DeserializeComponent(childTable, component as LuaBehaviour);
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                childTable.Remove();
                            }
                        }
                    }
                }
                finally
                {
                    componentsTable.Remove();
                }
            }

            return t;
        }
    }
}
