/*
 * Builds texture path lists for a map and defines small cache records the scene uses.
 * GetTexturesOfMap asks FindTaskInSelectedScene for every task tied to the map. That method wraps
 * each task and its two lists of show ids in a TaskItem, and the ids become de-duplicated NpcShow
 * texture paths. GetAllNpcTextureOfMap instead reads the NPC stubs from the active scene's map
 * body and collects each NPC's head id. The nested classes hold dead-message, deadly-message and
 * pet-check data, and InitPlayerPose places the local player at a named way point and turns it.
 */
using UnityEngine;
using System.Collections.Generic;
using Database;
using Network;
using System.Linq;
using MapElement;
using NewMission;
using Common;
using PelroTo;
using PelroTo.VFX;
using Object = UnityEngine.Object;
using EasyMath;

namespace PelnoTra
{
    public partial class Scene : BaseScene
    {
        #region 静态方法，用于供加载场景时，统计场景的任务
        /// <summary>
        /// Returns null only when the map id has no setting; otherwise it returns a list, which is
        /// empty when the map has no tasks or its tasks show nothing. Ids from showTwos are taken
        /// before showOnes, and an id already seen in either list is skipped, so showTwos [5,7] and
        /// showOnes [7,9] give paths for 5, 7 and 9 in that order.
        /// </summary>
        public static List<string> GetTexturesOfMap(int mapId)
        {

            Database.Mapsetting mapSetting = Database.Mapsetting.Get(mapId);
            if(null != mapSetting)
            {
                List<Database.Mapsetting> lstMaoSetting = new List<Database.Mapsetting>();
                lstMaoSetting.Add(mapSetting);
                Dictionary<int, TaskItem> resTask = FindTaskInSelectedScene(lstMaoSetting);

                if (null != resTask)
                {
                    List<string> lstNpcShow = new List<string>(); //保存唯一性，防止重复加载相同图片
                    List<int> lstLoadedNpcShowId = new List<int>();//用于保存哪些npcshow图片已经加载
                    foreach (TaskItem task in resTask.Values)
                    {
                        if (task.showTwos.Count != 0)
                        {
                            for (int i = 0; i < task.showTwos.Count; i++)
                            {
                                if (!lstLoadedNpcShowId.Contains(task.showTwos[i]))
                                {
                                    lstLoadedNpcShowId.Add(task.showTwos[i]);
                                    // Paths built here carry the Assets/Resources prefix and no
                                    // file extension.
                                    string texturePath = "Assets/Resources/Textures/Image_npc/NpcShow_" + task.showTwos[i];
                                    lstNpcShow.Add(texturePath);
                                }

                            }
                        }

                        if (task.showOnes.Count != 0)
                        {
                            for (int i = 0; i < task.showOnes.Count; i++)
                            {
                                if (!lstLoadedNpcShowId.Contains(task.showOnes[i]))
                                {
                                    lstLoadedNpcShowId.Add(task.showOnes[i]);
                                    string texturePath = "Assets/Resources/Textures/Image_npc/NpcShow_" + task.showOnes[i];
                                    lstNpcShow.Add(texturePath);
                                }

                            }
                        }

                    }


                    return lstNpcShow;
                }
            }


            return null;
        }

        //获取场景中所有npc的头像，需要加载的纹理
        public static List<string> GetAllNpcTextureOfMap(int mapId)
        {

            // The map setting only gates the lookup; the NPCs come from the map body of the
            // currently active scene, and null is returned when there is no setting, no active
            // scene or no body for this id.
            Database.Mapsetting mapSetting = Database.Mapsetting.Get(mapId);

            List<string> lstNpcShow = null; //保存唯一性，防止重复加载相同图片
            List<int> lstLoadedNpcShowId = null;//用于保存哪些npcshow图片已经加载

            if (null != mapSetting)
            {
                if (WorldState.activeScene == null)
                    return null;
                MapElement.MapInfoData.MapBody mb = WorldState.activeScene.GetMapBody(mapId);
                if (null != mb)
                {
                    List<NpcStubData> mapNpcStubdata = mb.mapNpcStubs;

                    if (null != mapNpcStubdata)
                    {
                        // The lists are created only for a non-empty stub list, so a null or empty
                        // stub list returns null; the loop below does not run in that case, so it
                        // never touches the null lists.
                        if (mapNpcStubdata.Count > 0)
                        {
                            lstNpcShow = new List<string>();
                            lstLoadedNpcShowId = new List<int>();
                        }
                    }
                    for (int i = 0; null != mapNpcStubdata && i < mapNpcStubdata.Count; ++i)
                    {
                        Database.Npc mapNpc = Database.Npc.Get(mapNpcStubdata[i].m_id);
                        if (null != mapNpc)
                        {
                            // De-duplicated by head id, so several NPCs sharing one head give one
                            // path; stub ids with no Npc table entry are skipped.
                            if (!lstLoadedNpcShowId.Contains(mapNpc.npc_head))
                            {
                                lstLoadedNpcShowId.Add(mapNpc.npc_head);
                                // Unlike GetTexturesOfMap, these paths start at Textures, without
                                // the Assets/Resources prefix.
                                string texturePath = "Textures/Image_npc/NpcShow_" + mapNpc.npc_head;

                                lstNpcShow.Add(texturePath);
                            }
                        }
                    }

                    return lstNpcShow;
                }
            }

            return null;
        }

        /// <summary>
        /// Single-map form: null in gives null out, otherwise the result of the list overload for a
        /// one-element list.
        /// </summary>
        public static Dictionary<int, TaskItem> FindTaskInSelectedScene(Database.Mapsetting item)
        {
            if (null == item)
                return null;

            List<Database.Mapsetting> lstMapSetting = new List<Database.Mapsetting>();
            lstMapSetting.Add(item);
            Dictionary<int, TaskItem> resTask = FindTaskInSelectedScene(lstMapSetting);
            return resTask;
        }

        /// <summary>
        /// Returns null for a null or empty list; otherwise a map from task id to TaskItem, empty
        /// when no listed map has tasks. Task ids come from TaskNew.GetTasksByMapId per map, and
        /// ids with no table entry are dropped.
        /// </summary>
        public static Dictionary<int, TaskItem> FindTaskInSelectedScene(List<Database.Mapsetting> items)
        {
            if (null == items)
                return null;

            Dictionary<int, TaskItem> resTask = null;
            List<Database.TaskNew> lstTask = null;
            if (items.Count > 0)
            {
                resTask = new Dictionary<int, TaskItem>();
                lstTask = new List<Database.TaskNew>();
                for (int i = 0; i < items.Count; i++)
                {
                    Database.Mapsetting mapSetting = items[i];
                    List<int> lstTaskId = Database.TaskNew.GetTasksByMapId(mapSetting.id);
                    if (null != lstTaskId)
                    {
                        for (int j = 0; j < lstTaskId.Count; j++)
                        {
                            Database.TaskNew taskNew = Database.TaskNew.Get(lstTaskId[j]);
                            if (null != taskNew)
                                lstTask.Add(taskNew);
                        }
                    }
                }
            }

            for (int i = 0; null != lstTask && i < lstTask.Count; i++)
            {
                List<int> showOnes = new List<int>();
                List<int> showTwos = new List<int>();
                Database.TaskNew task = lstTask[i];
                // For target type 17, parameter 2 is parsed for the head lookup and parameter 0 as
                // the instance map id whose show resources are added; int.Parse throws if either
                // is not a number.
                if (task.target_type == 17)
                {
                    NewMission.MissionUtils.GetShowOneHeadExceptHero(showOnes, int.Parse(task.m_lstTargetPara[2]));
                    Database.Mapsetting instanceMap = Database.Mapsetting.Get(int.Parse(task.m_lstTargetPara[0]));
                    NewMission.MissionUtils.AddInstanceShowRes(i, showOnes, showTwos, instanceMap);
                }
                else if (task.target_type == 16)
                {
                    // Type 16 uses only parameter 0, as the instance map id.
                    Database.Mapsetting instanceMap = Database.Mapsetting.Get(int.Parse(task.m_lstTargetPara[0]));
                    NewMission.MissionUtils.AddInstanceShowRes(i, showOnes, showTwos, instanceMap);
                }
                // Every task, whatever its target type, also gets the resources of its own show
                // type added.
                Database.TaskNew.ShowTypeAndShowGroup showType = task.GetShowType();
                NewMission.MissionUtils.AddShowTypeRes(showOnes, showTwos, showType);
                // Dictionary.Add throws on a repeated key, so the same task id reached through two
                // maps in the list raises an exception.
                resTask.Add(task.id, new TaskItem(task, showOnes, showTwos));
            }

            return resTask;
        }

        #endregion 静态方法，用于供加载场景时，统计场景的任务

        /// <summary>
        /// Cached death message with the time it was stored; m_lifeIndex stays -1 until assigned.
        /// MarkFake and MakeDelete only set their markers, though deleted can also be cleared
        /// through its setter.
        /// </summary>
        public class CacheDeadMsg
        {
            public float m_timestamp;
            public Network.Messages.GS2U_Dead m_msg;
            public int m_lifeIndex = -1;//生命血条的index
            public bool m_isSleep;
            bool m_fake = false;
            bool m_delete = false;

            public CacheDeadMsg() { }

            public void MarkFake()
            {
                m_fake = true;
            }

            public void MakeDelete()
            {
                m_delete = true;
            }

            public bool fake { get { return m_fake; } }
            public bool deleted { get { return m_delete; } set { m_delete = value; } }
        }

        /// <summary>
        /// m_msg is stored as object, with m_type as a byte tag whose named values are TYPE_ATTACK
        /// (0) and TYPE_BUFF (1). The delete marker here has no setter, so once set it stays set.
        /// </summary>
        public class CacheDeadlyMsg
        {
            public const byte TYPE_ATTACK = 0;
            public const byte TYPE_BUFF = 1;
            public float m_timestamp;
            public ulong m_deadCode;
            public object m_msg;
            public int m_lifeIndex = -1;//生命血条的index
            public byte m_type;
            bool m_delete = false;

            public CacheDeadlyMsg() { }

            public void MakeDelete()
            {
                m_delete = true;
            }

            public bool deleted { get { return m_delete; } }
        }

        //用于检查创建且owner不存在的卡布西模型
        public class CachePetCheck
        {
            public ulong m_petCode;
            public float m_timestamp;
            public bool m_lastNoHostMark = false;
            public bool m_cacheMsgOnce = false;
            public Vector3 m_lasetPostion = Vector3.zero;
        }
        #region 缩放比例的定时器
        /// <summary>
        /// CompareTo looks only at code, so sorting or binary-searching these ignores time, and two
        /// entries with the same code compare equal. The one-argument constructor starts time at
        /// Colddown (2.0).
        /// </summary>
        struct LODUpdateColddownInfo : System.IComparable<LODUpdateColddownInfo>
        {
            public const float Colddown = 2.0f;
            public float time;
            public ulong code;

            public LODUpdateColddownInfo(ulong c)
            {
                code = c;
                time = Colddown;
            }

            public LODUpdateColddownInfo(ulong c, float t)
            {
                code = c;
                time = t;
            }

            public int CompareTo(LODUpdateColddownInfo other)
            {
                return code.CompareTo(other.code);
            }
        };
        #endregion
        /// <summary>
        /// Does nothing for an empty name, an unknown way point or a missing local player.
        /// </summary>
        public void InitPlayerPose(string wayPointName)
        {

            if (string.IsNullOrEmpty(wayPointName))
                return;

            MapElement.WayPointNode wayP = FindWayPointByName(wayPointName);

            if (null != wayP)
            {
                LocalPlayer player = GetLocalPlayer();
                if (null != player)
                {

                    // The player is grounded at the way point before being turned.
                    player.RayCastToGround(wayP.pos);

                    // Facing choice: pos (10,0,5) with forward (0,0,1) faces (10,0,6); a zero
                    // forward faces the camera, and with no camera the player faces pos plus
                    // (1,1,1).
                    Vector3 faceToPos;
                    //目标朝向是有效朝向
                    if (wayP.forward != Vector3.zero)
                    {
                        faceToPos = wayP.pos + wayP.forward;
                    }
                    else if (null != camera)
                    {

                        faceToPos = camera.transform.position; //朝向镜头
                    }
                    else
                    {

                        faceToPos = wayP.pos + Vector3.one;//都没有，就偏移1米以上角度
                    }

                    player.LookAtPosition(faceToPos, false);
                }
            }
        }
    }

}
