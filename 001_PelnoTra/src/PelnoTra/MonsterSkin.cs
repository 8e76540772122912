/*
 * Refreshes monster equipment entries. Body loads a model through the plugin's resource path, and
 * Polymorph loads the polymorph model for the entry id. The listed effect, weapon, offhand and
 * awaken types load nothing and only count down their dirty counter. Any other type returns false,
 * with a warning when its id is nonzero.
 */
using PelroTo;
using Common;

namespace PelnoTra
{
    /// <summary>
    /// 怪物穿戴功能实现
    /// </summary>
    public class MonsterSkin :  RoleSkin
    {
        public MonsterSkin(IEntitySkinPlugin plugin)
            : base(Career.Undefine, plugin)
        {
        }

        protected override bool Reflush( EntitySkin.EquipInfo e )
        {
            switch( (EquipType)e.type )
            {
			case EquipType.Body:
                    GenericLoadMainBody( e, m_plugin.GetEquipResourcePath( e ) );
                    break;
				case EquipType.Polymorph:
					GenericLoadMainBody( e, RoleSkin.GetPolymorphModelPath( e.id ) );
                    break;

                // 身体特效
                case EquipType.Body_EnhanceVFX:
                case EquipType.Weapon:
                case EquipType.Weapon_EnhanceVFX:
                case EquipType.Offhand:
                case EquipType.Offhand_EnhanceVFX:
                case EquipType.Awaken:
                    // Counting dirty down marks the entry as handled without loading anything; it
                    // never goes below zero.
                    if (e.dirty > 0)
                        --e.dirty;
                    break;

                default:
                    if (e.id != 0)
                        UnityEngine.Debug.LogWarning("Unsupported monster skin " + e.type + "");

                    return false;
            }

            return true;
        }

    }
}
