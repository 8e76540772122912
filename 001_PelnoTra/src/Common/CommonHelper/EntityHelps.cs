/*
 * Static helpers that reach the active scene through WorldState to return the local player, its
 * role ID, the PK mode with its localized label, and the scene camera. Each lookup returns null,
 * false or a default value when no scene or property component exists, so callers must check the
 * result. The camera is cached in a static field after its first successful lookup.
 */
using UnityEngine;

namespace Common.CommonHelper
{
    /// <summary>
    /// Entity辅助工具类
    /// </summary>
    public static class EntityHelps
    {
        private static UnityEngine.Camera m_mainCamera;

        /// <summary>
        /// 获取本地玩家
        /// </summary>
        public static PelnoTra.LocalPlayer GetLP()
        {
            if (WorldState.activeScene != null)
                return WorldState.activeScene.GetLocalPlayer();
            return null;
        }

        /// <summary>
        /// 获取本地玩家ID
        /// </summary>
        public static bool GetLP_RoleID(ref ulong roleID)
        {
            // On false, roleID keeps whatever value the caller passed in, so callers should test
            // the return value before using it.
            PelnoTra.LocalPlayer localPlayer = GetLP();
            if (localPlayer != null && localPlayer.props != null)
            {
                roleID = localPlayer.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
                return true;
            }

            return false;
        }

        /// <summary>
        /// 获得玩家PK模式
        /// </summary>
        public static PelnoTra.PKFlag GetLocalPlayerPKMode()
        {
            PelnoTra.PKFlag pkFlag = PelnoTra.PKFlag.Error;
            // PK mode is read from the persistent data component rather than through GetLP, so it
            // does not depend on WorldState.activeScene; Error is returned when that component is
            // null.
            PelnoTra.RolePropertyComponent rpp = PelnoTra.LPersistentData.props;
            if (rpp != null)
            {
                pkFlag = (PelnoTra.PKFlag)rpp.GetBaseProp<int>(RolebaseAttribute.PKMode);
            }

            return pkFlag;
        }

        /// <summary>
        /// 玩家PK模式转换中文字符串
        /// </summary>
        public static string FlagStrToCN(PelnoTra.PKFlag flag)
        {
            // The default label covers every flag without a case below, including Error.
            string cn = Locale.TextManager.GetText_S(Locale.TextDef.skill_defaultMode);//"英文文本错误"
            switch (flag)
            {
                case PelnoTra.PKFlag.PeaceMode:
                    {
                        cn = Locale.TextManager.GetText_S(Locale.TextDef.skill_peaceMode);//和平
                        break;
                    }
                case PelnoTra.PKFlag.BeastMode:
                    {
                        cn = Locale.TextManager.GetText_S(Locale.TextDef.skill_slaughteMode);//善恶
                        break;
                    }
                case PelnoTra.PKFlag.SoleMode:
                    {
                        cn = Locale.TextManager.GetText_S(Locale.TextDef.skill_sSlaughteMode);//单人
                        break;
                    }
            }

            return cn;
        }

        /// <summary>
        /// 获取当前场景相机
        /// </summary>
        public static Camera getMainCamera
        {
            get
            {
                // A destroyed Unity object compares equal to null, so a camera destroyed with its
                // scene is looked up again; while no scene is active the getter returns null.
                if (m_mainCamera == null)
                {
                    if (WorldState.activeScene != null)
                    {
                        m_mainCamera = WorldState.activeScene.camera;
                    }
                }

                return m_mainCamera;
            }
        }
    }
}
