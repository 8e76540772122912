/*
 * Holds pet data and loads the pet's skin. PetSkin reloads equipment visuals through Reflush. Body
 * and polymorph changes load a main body model, and the body enhance slot loads the reborn ring
 * effect. Weapon, offhand and awaken slots only have their dirty count lowered. The ring effect
 * loads asynchronously, and a request id stored on the equipment entry lets a late callback tell
 * whether it is still current.
 */
using UnityEngine;
using System.Collections.Generic;
using PelroTo;

namespace PelnoTra
{
    public class PetData
    {
        public ulong code;
        public ulong host;
        public bool isMount;
        public bool isSleep;
        public Transform trans;
        public EntitySkin skin;

        public List<object> data = new List<object>();
    }

    public class PetsData : List<PetData>
    {
    }

    public class PetSkin : RoleSkin
    {
        /// <summary>
        /// Pets have no career, so the base skin is built with Career.Undefine.
        /// </summary>
        public PetSkin(IEntitySkinPlugin plugin)
            : base(Career.Undefine, plugin)
        {
        }

        // The pet entity states the skin switches to.
        public enum PetSkinState
        {
            Sleep = PelroTo.EntityState.Sleep,
            Mount = PelroTo.EntityState.Mount,
        }

        // Keys of the skin user data the pet keeps.
        public enum UserDataKey
        {
            BodyColor = 1,
        }

        // Body tint: as loaded, selected by the local player, or selected while its host is.
        public enum BodyColor
        {
            Original = 0,
            LocalPlayerHasSelected,
            SelectedHasHost,
        }

        /// <summary>
        /// Runs only while the entry is dirty, and the finally block lowers dirty by one on every
        /// path, early returns included. The ring is shown only when neither awaken nor polymorph
        /// equipment is set; in that case the Origin slot effect is removed first.
        /// </summary>
        protected void _LoadRebornRing(EntitySkin.EquipInfo e)
        {
            if (e.dirty > 0)
            {
                try
                {
                    e.asyncId = 0;
                    e.asyncReqGUID = 0;

                    if (Get(EquipType.Awaken).id == 0 && Get(EquipType.Polymorph).id == 0)
                    {
                        e.asyncId = 0;
                        e.asyncReqGUID = 0;
                        e.res = string.Empty;

                        SlotTool.Slot slot = SlotTool.Slot.Origin;
                        EquipTool.RemoveEquipModelVFX(m_owner, slot);
                        // The effect row id is the equipment id divided by the petbreak_reborn
                        // global parameter, or by 1 when that row is missing, using integer
                        // division: id 30502 with parameter 100 reads row 305.
                        int baseVulue = 1;
                        var globalSetup = Database.GlobalSetup.Get("petbreak_reborn");
                        if (globalSetup != null)
                        {
                            baseVulue = globalSetup.setpara.Get<int>(0);
                        }
                        Database.petAvatareffect item = Database.petAvatareffect.Get(e.id / baseVulue);
                        if (item != null && e.id > 0)
                        {
                            string effPath = item.effect;
                            float effScale = item.scale;
                            if (!string.IsNullOrEmpty(effPath))
                            {
                                // Nothing is loaded when the LOD hides the model or the same path
                                // is already loaded.
                                ModelLODLevel lod = GetEquipModelLOD(e);
                                if (lod == ModelLODLevel.Hide)
                                    return;

                                string myEffetPath = EquipTool.MakeRingVFXPath(effPath);

                                if (myEffetPath == e.res)
                                    return;

                                // The new request id is stored on the entry, and a later request
                                // overwrites it. The callback below applies its result only if the
                                // ids still match; otherwise it unloads the asset.
                                uint asyncId = GenAsyncId();
                                e.asyncId = asyncId;
                                ResHolder eff = LoadModelAsync(myEffetPath, false, lod,
                                    (ResHolder rh) =>
                                    {
                                        if (e.asyncId == asyncId)
                                        {
                                            e.asyncId = 0;
                                            e.asyncReqGUID = 0;
                                            e.res = rh.prefabPath;
                                            e.lod = rh.lod;

                                            // The loaded asset is kept only if the effect was
                                            // attached; otherwise it falls through to be unloaded.
                                            if (rh && EquipTool.AddEquipModelVFX(m_owner, rh, slot, effScale))
                                            {
                                                if (m_plugin != null)
                                                    m_plugin.OnEquipVisualChanged(e);
                                                return;
                                            }
                                        }

                                        GameAssetsLoader.Unload(ref rh);
                                    });
                                e.asyncReqGUID = eff.asyncGUID;
                            }
                        }
                    }
                }
                finally
                {
                    e.dirty--;
                }
            }
        }

        /// <summary>
        /// Returns false for types the pet skin does not handle, and true once a type has been
        /// processed.
        /// </summary>
        protected override bool Reflush(EquipInfo e)
        {
            switch((EquipType)e.type)
            {
                case EquipType.Body:
                    GenericLoadMainBody(e, m_plugin.GetEquipResourcePath(e));
                    break;
                case EquipType.Polymorph://变身
                    GenericLoadMainBody(e, RoleSkin.GetPolymorphModelPath(e.id));
                    break;

                case EquipType.Body_EnhanceVFX:
                    _LoadRebornRing(e);
                    break;
                // No visuals are loaded for weapon, offhand or awaken types; they only lower the
                // dirty count.
                case EquipType.Weapon:
                case EquipType.Weapon_EnhanceVFX:
                case EquipType.Offhand:
                case EquipType.Offhand_EnhanceVFX:
                case EquipType.Awaken:
                    if (e.dirty > 0)
                        e.dirty--;

                    break;
                default:
                    return false;
            }

            return true;
        }
    }
}
