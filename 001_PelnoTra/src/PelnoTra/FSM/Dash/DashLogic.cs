/*
 * Holds static dash rules shared by all callers: a cooldown timestamp, an energy check that shows
 * a warning and plays a throttled sound, and per-career tuning read from global setup rows and
 * cached per career. GetCareerDashDate supplies the cost and cooldown that CanDash checks.
 * SaveDashStatus moves lastDashTime forward and spends energy, and the next CanDash compares
 * against that time. JoystickDegreeToDirection turns a joystick angle into a ground direction
 * relative to the active camera.
 */
using Common;
using PelroTo;
using PelnoTra;
using Network;
using Network.Messages;
using System.Collections.Generic;
using UnityEngine;

namespace PelnoTra.FSM.Dash
{
    public static class DashLogic
    {
        public static float dashDistance = 10f;
        /// <summary>
        /// Can be a future time (Time.time plus GCD, or plus 0.5). Example: GCD 1 and CD 2, saved
        /// at t=10, give lastDashTime 11, so CanDash fails until t=13.
        /// </summary>
        public static float lastDashTime = 0f;
        public static string dashSound_needMana = "needmana1";
        public const string dashSound_needMana_Head = "needmana";

        /// <summary>
        /// Created on the first failed energy check. It lets the warning sound play at most once
        /// per second.
        /// </summary>
        private static Common.CommonHelper.Clocks ms_intervalTimer = null;

        /// <summary>
        /// Keyed by career number; filled by GetCareerDashDate and emptied by ClearDashCacheData.
        /// </summary>
        private static Dictionary<int, DashData> ms_dashCareerData = new Dictionary<int, DashData>();

        private class DashData
        {
            public float dashSpeed;
            public float dashDis;
            public float dashCost;
            public float dashCD;
        }

        public static void OnSlashSucc_Dash(Vector2 startPos, Vector2 endPos)
        {
        }

        public static  Vector2? JoystickDegreeToDirection(int degree)
        {
            var scen = WorldState.activeScene;
            if (scen != null)
            {
                // 3D
                var deg = -degree;
                // Builds an XZ direction in camera space from the negated angle. Example: 90 gives
                // deg -90 and (0, 0, -1).
                Vector3 dir3D = new Vector3((float)Mathf.Cos(Mathf.Deg2Rad * deg), 0, (float)Mathf.Sin(Mathf.Deg2Rad * deg));

                // MultiplyVector applies only rotation, not translation, so the result is a
                // world-space direction.
                Vector3 world3D = scen.camera.cameraToWorldMatrix.MultiplyVector(dir3D);

                var yaw = MathLib.CalculateYaw(world3D);

                // Yaw becomes a 2D ground direction with x from sin and y from cos. The method
                // returns null when there is no active scene.
                return new Vector2(Mathf.Sin(yaw), Mathf.Cos(yaw));
            }

            return null;
        }

        public static bool CanDash(Player player, float dashCost, float dashCD)
        {
            // The cooldown is checked first, so a dash during cooldown fails without a prompt or
            // sound.
            if (Time.time - lastDashTime < dashCD)
            {
                return false;
            }

            // A null player, missing props, death or being mounted all fail silently.
            if (player != null && player.props != null && !player.IsDead() && !player.mounted)
            {

                var costtable = player.props.GetBaseProp<int>(RolebaseAttribute.CurEnergy);
                var anger = Mathf.CeilToInt((float)costtable);

                // Energy equal to the cost is enough.
                if (anger >= dashCost)
                {
                    // Even with enough energy, the dash fails while any of these states exists in
                    // the FSM.
                    if (player.pfsm.IsExistState((uint)EntityState.Action,
                        (uint)EntityState.UseSkill, (uint)EntityState.Defend, (uint)EntityState.Prepare))
                        return false;

                    return true;
                }
                else
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.AnnounceManager_3), null, null);
                    // On low energy the next attempt is pushed back by 0.5 s on top of dashCD:
                    // with CD 2 at time T, CanDash fails until T+2.5.
                    lastDashTime = Time.time + 0.5f;

                    Vector3 player_position = player.position;
                    if(ms_intervalTimer ==null)
                    {
                        ms_intervalTimer = new Common.CommonHelper.Clocks(1f, false, null, null);
                        ms_intervalTimer.SetAlarm();
                        // The sound plays only at the default model LOD.
                        if (player.modelLOD == ModelLODLevel.Default)
                            UniSoundSystem.sharedInstance.PostSFX3d(dashSound_needMana, ref player_position);
                    }
                    else if(ms_intervalTimer.OverTime())
                    {
                        ms_intervalTimer.SetAlarm();
                        if (player.modelLOD == ModelLODLevel.Default)
                            UniSoundSystem.sharedInstance.PostSFX3d (dashSound_needMana,ref player_position);
                    }
                    
                    return false;
                }
            }

            return false;
        }

        public static void SaveDashStatus(Character character, float dashCost, float dashCD, float dashGCD)
        {
            // The GCD is stored as a future time, so the next dash waits GCD plus that dash's CD.
            lastDashTime = Time.time + dashGCD; //GCD
            CombatUtil.CostEnergy(character, (int)dashCost);
        }

        /// <summary>
        /// Ref values are written only from setup rows. Speed is left unchanged when "rollspeed" is
        /// missing. An unknown career returns false with no cache entry, but its speed may already
        /// have been overwritten.
        /// </summary>
        public static bool GetCareerDashDate(int career, ref float dashSpeed, ref float dashDis, ref float dashCost, ref float dashCD)
        {
            bool haveData = true;

            DashData data = null;

            // A cached career returns at once without any database lookups.
            if (ms_dashCareerData.TryGetValue(career, out data) && data != null)
            {
                dashSpeed = data.dashSpeed;
                dashDis = data.dashDis;
                dashCost = data.dashCost;
                dashCD = data.dashCD;
                return true;
            }

            Database.GlobalSetup setUp = Database.GlobalSetup.Get("rollspeed");

            if (setUp != null)
            {
                dashSpeed = setUp.setpara.Get<float>(0);
            }

            switch ((Career)career)
            {
                case Career.Knight:
                    setUp = Database.GlobalSetup.Get("knightrange");
                    dashDis = GetDashData(setUp);

                    setUp = Database.GlobalSetup.Get("knightcost");
                    dashCost = GetDashData(setUp);

                    setUp = Database.GlobalSetup.Get("knightcd");
                    dashCD = GetDashData(setUp);

                    break;

                case Career.Magician:
                    setUp = Database.GlobalSetup.Get("magerange");
                    dashDis = GetDashData(setUp);

                    setUp = Database.GlobalSetup.Get("magecost");
                    dashCost = GetDashData(setUp);

                    setUp = Database.GlobalSetup.Get("magecd");
                    dashCD = GetDashData(setUp);

                    break;

                case Career.Bravo:
                    setUp = Database.GlobalSetup.Get("assassinrange");
                    dashDis = GetDashData(setUp);

                    setUp = Database.GlobalSetup.Get("assassincost");
                    dashCost = GetDashData(setUp);

                    setUp = Database.GlobalSetup.Get("assassincd");
                    dashCD = GetDashData(setUp);

                    break;

                case Career.SoulReaper:
                    setUp = Database.GlobalSetup.Get("azraelrange");
                    dashDis = GetDashData(setUp);

                    setUp = Database.GlobalSetup.Get("azraelcost");
                    dashCost = GetDashData(setUp);

                    setUp = Database.GlobalSetup.Get("azraelcd");
                    dashCD = GetDashData(setUp);
                    break;

                    
                case Career.Mechanic:
                    setUp = Database.GlobalSetup.Get("mechanicrange");
                    dashDis = GetDashData(setUp);

                    setUp = Database.GlobalSetup.Get("mechaniccost");
                    dashCost = GetDashData(setUp);

                    setUp = Database.GlobalSetup.Get("mechaniccd");
                    dashCD = GetDashData(setUp);
                    break;
                    

                // Careers not listed here report no data.
                default:
                    haveData = false;
                    break;
            }

            if (haveData)
            {
                DashData newData = new DashData();

                newData.dashSpeed = dashSpeed;
                newData.dashDis = dashDis;
                newData.dashCost = dashCost;
                newData.dashCD = dashCD;

                // Zeros from missing rows are cached as well and stay until ClearDashCacheData.
                Common.CommonHelper.ContainerUtils.DictionaryAdd(ms_dashCareerData, career, newData);
            }

            return haveData;
        }

        /// <summary>
        /// Returns the row's first parameter as a float, or 0 when the row or its parameters are
        /// missing.
        /// </summary>
        public static float GetDashData(Database.GlobalSetup setUp)
        {
            if (setUp != null && setUp.setpara != null)
            {
                 return setUp.setpara.Get<float>(0);
            }

            return 0;
        }

        public static void ClearDashCacheData()
        {
            if (ms_dashCareerData != null)
            {
                ms_dashCareerData.Clear();
            }
        }
    }
}
