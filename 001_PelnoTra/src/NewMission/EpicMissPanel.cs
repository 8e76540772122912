/*
 * Shows one epic mission group: a popup of the accepted epic groups, the group or traced task
 * description, numbered clue entries, reward icons and a scene image. Start loads the shared
 * localized strings, caches widgets, then fills the popup and shows the group in CurrEpicGroupId,
 * so that value must be set before Start. Clue entries are clones of a template whose widgets are
 * filled just before each copy. While building the list, m_currTraceMissId is set as a side
 * effect. The description, scene image, trace refresh and map button then read it. Choosing
 * another popup entry destroys the clones and rebuilds the panel for that group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Database;

namespace NewMission
{
    public class EpicMissPanel : UIScene
    {
        #region Const Str
        /// <summary>
        /// Orders missions by ascending TaskNew groupid; groupid 5 against 3 returns 1, so the
        /// mission with groupid 3 comes first.
        /// </summary>
        public class GroupIdComparer : IComparer<Mission>
        {
            public int Compare(Mission left, Mission right)
            {
                var leftIdx = left.GetTaskNewInfo().groupid;
                var rightIdx = right.GetTaskNewInfo().groupid;

                if (leftIdx > rightIdx)
                    return 1;
                else if (leftIdx == rightIdx)
                    return 0;
                else // (leftIdx < rightIdx)
                    return -1;
            }
        }
        private const string CompletedIconName = "MComplete";
        private const string UnfinishedIconName = "Unfinished";
        private const string QuestionStr = "???";
        private const string ColonStr = ": ";
        /// <summary>
        /// Vertical step between clue clones: index 2 is placed at y = -290.
        /// </summary>
        private const int ExpOffset = -145;
        private const string SceneNameStr = "SceneTexture";
        private const int SceneImageDepth = 9;
        private const string SceneImagePath = "Textures/Image_sence/";
        #endregion
        
        /// <summary>
        /// Read by Start to pick the initial group. Setting it after Start does not redraw the
        /// panel.
        /// </summary>
        public int CurrEpicGroupId
        {
            get { return m_currEpicGroupId; }
            set { m_currEpicGroupId = value; }
        }

        #region String
        /// <summary>
        /// Static, so every instance shares the localized strings; the first Start that finds one
        /// empty fills it.
        /// </summary>
        static string ClueStr = string.Empty;
        static string CompletedStr = string.Empty;
        static string UnfinishedStr = string.Empty;
        static string NoClue = string.Empty;
        #endregion
               
        #region UIWidgets

        private UILabel m_epicDesCrip = null;
        
        private GameObject m_missExp = null;
        private UISprite m_spExpComplet = null;
        private UILabel m_lbExpComplet = null;
        private UILabel m_lbExpContent = null;
        private UILabel m_lbExpMissName = null;

        private GameObject m_missionList = null;
        private Transform m_sceneImage = null;
        private GameObject m_sceneTexture = null;
        #endregion  

        
        /// <summary>
        /// Reward icon objects from MissionUtils.SetRewardIcons, destroyed by ClearCurrentInfo.
        /// </summary>
        private List<GameObject> m_lstRewardObjs = null;
        /// <summary>
        /// Index i holds the epic group id of popup item i; OnClickPopListItem relies on that
        /// alignment.
        /// </summary>
        private List<int> m_acceptedGroupIds = new List<int>();
        /// <summary>
        /// Clue clones created by CopyMissExp.
        /// </summary>
        private List<GameObject> m_lstTaskClues = new List<GameObject>();
        private PopupListEx m_popList = null;
        private int m_currEpicGroupId = 0;
        private int m_currTraceMissId = 0;
        private Transform m_offset;
        private GameObject m_epicInfo;
        private GameObject m_GotoMissonMapBtn;
        private string m_currentImage;

        private void Start()
        {
            if(string.IsNullOrEmpty(ClueStr))
            {
                ClueStr = Locale.TextManager.GetText_S(Locale.TextDef.NewMission_Clue);
            }

            if (string.IsNullOrEmpty(CompletedStr))
            {
                CompletedStr = Locale.TextManager.GetText_S(Locale.TextDef.NewMission_Completed);
            }
            
            if (string.IsNullOrEmpty(UnfinishedStr))
            {
                UnfinishedStr = Locale.TextManager.GetText_S(Locale.TextDef.NewMission_Unfinshed);
            }

            if (string.IsNullOrEmpty(NoClue))
            {
                NoClue = Locale.TextManager.GetText_S(Locale.TextDef.NewMission_EpicClueEmpty);
            }
            
            // The lookups assume this hierarchy exists; a missing child throws here.
            this.m_offset = transform.FindChild("Anchor/Offset");
            GameObject m_closeButton = m_offset.FindChild("CloseButton").gameObject;
            m_epicInfo = m_offset.FindChild("EpicInfo").gameObject;
            m_epicDesCrip = m_epicInfo.transform.FindChild("EpicDescription").GetComponent<UILabel>();
            
            m_missExp = m_offset.FindChild("MissionExample").gameObject;
            m_spExpComplet = m_missExp.transform.FindChild("MissCompletedIcon").GetComponent<UISprite>();
            m_lbExpComplet = m_missExp.transform.FindChild("MissCompletedIcon/MissCompletedStr").GetComponent<UILabel>();
            m_lbExpContent = m_missExp.transform.FindChild("Content").GetComponent<UILabel>();
            m_lbExpMissName = m_missExp.transform.FindChild("MissClueBg/MissName").GetComponent<UILabel>();                                
            
            m_missionList = m_offset.FindChild("MissionList").gameObject;

            m_sceneImage = m_epicInfo.transform.FindChild("SceneImage");

            m_GotoMissonMapBtn = m_offset.FindChild("GotoMissionMapBtn").gameObject;

            UIEventListener.Get(m_GotoMissonMapBtn).onClick = btnGoMissionMapHandler;

            // The close handler is added with +=, unlike the map button's =.
            UIEventListener.Get(m_closeButton).onClick += go =>
                {
                    UIManager.Instance.CloseScene(this);
                };
            
            IniPanel(); 
        }

        private void btnGoMissionMapHandler(GameObject go)
        {
            // Uses the task id found while building the clue list. It sets the world map's epic
            // flag and map id, then closes this panel.
            Database.TaskNew taskNew = Database.TaskNew.Get(m_currTraceMissId);
            if (taskNew != null)
            {
                WorldMap.isEpicMissOpen = true;
                WorldMap panel = SinglePanelMgr.Instance.worldMapPanel;
                panel.m_currentMapID = taskNew.maps;
                UIManager.Instance.CloseScene(this);
            }
        }

        #region PLSit
        private void OnClickPopListItem(string str, int index)
        {
            // Reselecting the shown group is a no-op; otherwise the old group is torn down before
            // the new one is built, then the trace is refreshed.
            if (m_acceptedGroupIds[index] == m_currEpicGroupId)
            {
                return;
            }

            ClearCurrentInfo();
            SetEpicPanel(m_acceptedGroupIds[index]);
            SetEpicTrace();
        }
        #endregion
        
        private void SetEpicTrace()
        {
            // SetEpicPanel runs first, so this uses the id set for the new group. If that group
            // has no accepted task, the previous value is still here.
            Mission mission = MissionManager.Instance.GetAcceptedMissionById(m_currTraceMissId);
            if (mission != null)
            {
                mission.SetTraceContent();
            }
        }

        private void ClearCurrentInfo()
        {
            if (m_sceneTexture != null)
            {
                // Detaching removes it from the hierarchy now, because Destroy only takes effect
                // at the end of the frame.
                m_sceneTexture.transform.parent = null;
                GameObject.Destroy(m_sceneTexture);
            }

            for(int i = 0; i < m_lstTaskClues.Count; i++)
            {
                // Each clone is detached and deactivated so it disappears at once, then destroyed.
                m_lstTaskClues[i].transform.parent = null;
                m_lstTaskClues[i].SetActive(false);
                GameObject.Destroy(m_lstTaskClues[i]);
            }

            m_lstTaskClues.Clear();
            if (m_lstRewardObjs != null)
            {
                for (int i = 0; i < m_lstRewardObjs.Count; i++)
                {
                    m_lstRewardObjs[i].transform.parent = null;
                    m_lstRewardObjs[i].SetActive(false);
                    GameObject.Destroy(m_lstRewardObjs[i]);
                }

                m_lstRewardObjs.Clear();
            }
        }

        private void SetPopList()
        {
            List<Mission> missions = MissionManager.Instance.GetAcceptedEpicMissions();
            
            // Sorted so popup order follows groupid. The id stored in each entry is
            // epic_task_groupid, while the label comes from the groupid row's groupmap.
            missions.Sort(new GroupIdComparer());

            List<string> groups = new List<string>();
            for (int i = 0; i < missions.Count; i++)
            {
                m_acceptedGroupIds.Add(missions[i].GetTaskNewInfo().epic_task_groupid);
                groups.Add(Database.TaskGroup.Get(missions[i].GetTaskNewInfo().groupid).groupmap);
            }

            m_popList = m_offset.FindChild("PopupList/PopList").GetComponent<PopupListEx>();
            m_popList.onSelectedDelegate = OnClickPopListItem;
            m_popList.items = groups;

            // Preselects the entry for the current group; if none matches, the popup keeps its
            // default index.
            int placeIdx = m_acceptedGroupIds.FindIndex((t) => { return t == m_currEpicGroupId; });
            if (placeIdx != -1)
            {
                m_popList.OrgIndex = placeIdx;
            }
        }

        private void IniPanel()
        {
            SetPopList();
            SetEpicPanel(m_currEpicGroupId);
        }
        
        private void SetEpicPanel(int epicGroupId)
        {
            // With no task list nothing changes, including m_currEpicGroupId.
            List<Database.TaskNew> epicInfoList = Database.TaskNew.GetEpicByEpicGroup(epicGroupId);

            if (epicInfoList != null)
            {
                // Must run before SetEpicGroupInfo, which reads the m_currTraceMissId set while
                // the list is built.
                SetMissList(epicInfoList);

                // Reward icons come from the third task only, and only when the group has at least
                // three tasks.
                if (epicInfoList.Count >= 3)
                {
                    m_lstRewardObjs = MissionUtils.SetRewardIcons(epicInfoList[2].LstRewardItem, epicInfoList[2].LstRewardEquip, m_epicInfo
                        , new Vector3(-93f, -284f, 0f), 90f, new Vector3(1f, 1f, 1f));
                }
                
                SetEpicGroupInfo(epicGroupId);
                
                m_currEpicGroupId = epicGroupId;
            }
        }

        void SetEpicGroupInfo(int epicGroupId)
        {
            TaskGroup curEpicGroupInfo = Database.TaskGroup.Get(epicGroupId);
            
            // The group text is shown first. It is replaced by the traced task's text when one
            // exists, and only then is the scene image loaded for that task's groupid.
            if (curEpicGroupInfo != null && m_epicDesCrip != null)
            {
                m_epicDesCrip.text = curEpicGroupInfo.groupcontent;
            }


            TaskNew traceTaskInfo = Database.TaskNew.Get(m_currTraceMissId);
            if (traceTaskInfo != null)
            {
                if (m_epicDesCrip != null)
                {
                    m_epicDesCrip.text = traceTaskInfo.task_content;
                }

                AsyncLoadSceneImage(traceTaskInfo.groupid);
            }
        }

        private void SetMissList(List<Database.TaskNew> tasks)
        {
            for (int i = 0; i < tasks.Count; i++)
            {
                if (tasks[i] != null)
                {
                    // Fills the template's widgets, then clones it. The order matters because the
                    // clone copies the current text, and the template ends up holding the last
                    // task's values.
                    SetMissExp(tasks[i], i);
                    CopyMissExp(tasks[i], i);
                }
            }
        }

        private void CopyMissExp(TaskNew task, int index)
        {
            GameObject taskClue = NGUITools.AddChild(m_missionList, m_missExp);
            // Index 0 goes at y 0, index 1 at y -145, and so on downward.
            taskClue.transform.localPosition = new Vector3(0, ExpOffset * index, 0);
            taskClue.name = "misssion_" + task.id;
            m_lstTaskClues.Add(taskClue);
        }

        private void SetMissExp(TaskNew task, int index)
        {           
            SetMissExpNameContent(task, index);
            SetMissCompletedIcon(task.id);
        }

        private void SetMissExpNameContent(TaskNew task, int index)
        {
            if (IsShowMissDetails(task.id))
            {
                // Entry names are numbered from 1: index 1 gives ClueStr + "2" + ": " + task_name.
                // Tasks not yet reached show "???" and the NoClue text.
                m_lbExpMissName.text = StringUtils.CombineString(new string[]{ClueStr, (index + 1).ToString(), ColonStr, task.task_name});
                m_lbExpContent.text = task.task_epic_content;
            }
            else
            {
                m_lbExpMissName.text = StringUtils.CombineString(new string[]{ClueStr, (index + 1).ToString(), ColonStr, QuestionStr});
                m_lbExpContent.text = NoClue;
            }
        }

        private void SetMissCompletedIcon(int taskId)
        {
            // A completed task gets the completed sprite and a gradient label. Any other task gets
            // the unfinished sprite and plain red text.
            if (MissionManager.Instance.IsMissionCompleted(taskId))
            {
                m_spExpComplet.spriteName = CompletedIconName;
                m_lbExpComplet.text = CompletedStr;
                m_lbExpComplet.applyGradient = true;
                m_lbExpComplet.gradientTop = new Color(219f/255f, 123f/255f, 0f, 1);
                m_lbExpComplet.gradientBottom = new Color(1f, 229f/255f, 23f/255f, 1);
                m_lbExpComplet.color = new Color(1f, 1f, 1f, 1f);
            }
            else
            {
                m_spExpComplet.spriteName = UnfinishedIconName;
                m_lbExpComplet.text = UnfinishedStr;
                m_lbExpComplet.applyGradient = false;
                m_lbExpComplet.color = new Color(1f, 0, 0, 1f);
            }
        }

        private int GetCurrentMissId()
        {
            EpicTracePanel epicTracePanel = SinglePanelMgr.Instance.TryGetEpicTracePanel();
            int taskId = 0;

            if(epicTracePanel != null)
            {
                taskId = epicTracePanel.m_missId;
            }

            return taskId;
        }

        private bool IsShowMissDetails(int taskId)
        {
            // Side effect: each accepted task overwrites m_currTraceMissId, so the last accepted
            // task in list order becomes the traced one. Completion alone does not set it.
            bool isShowMissDetails = MissionManager.Instance.IsMissionAccepted(taskId);
            if(isShowMissDetails)
            {
                m_currTraceMissId = taskId;
            }
            // Equivalent to completed OR accepted.
            return MissionManager.Instance.IsMissionCompleted(taskId) ? true : isShowMissDetails;
        }

        private void AsyncLoadSceneImage(int groupId)
        {
            EpicMissPanel tPanel = this;
            // For group 12 the path is "Textures/Image_sence/SencePanel_12".
            m_currentImage = SceneImagePath + "SencePanel_" + groupId;
            TextureLoader.AsyncLoadTexture(m_currentImage, (retObject) =>
                {
                    UnityEngine.Texture2D texture = retObject as UnityEngine.Texture2D;
                    // tPanel is a UnityEngine.Object, so a panel destroyed before the load ends
                    // compares equal to null and the texture is unloaded.
                    if (tPanel != null)
                    {
                        GameObject dynaTextureGo = null;
                        if (texture != null)
                        {
                            dynaTextureGo = new GameObject();
                            // Only the newest image is tracked, so ClearCurrentInfo destroys the
                            // one from the latest load.
                            m_sceneTexture = dynaTextureGo;
                            dynaTextureGo.transform.parent = this.m_sceneImage;
                            dynaTextureGo.name = SceneNameStr;
                            dynaTextureGo.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                            UITexture uiTexture = dynaTextureGo.AddComponent<UITexture>();

                            if (uiTexture != null)
                            {
                                uiTexture.mainTexture = texture;
                                uiTexture.width = texture.width;
                                uiTexture.height = texture.height;
                                uiTexture.depth = SceneImageDepth;
                                TextureLoader.ResizeUIByObj(uiTexture, retObject);
                            }
                        }

                        if (dynaTextureGo != null)
                        {
                            dynaTextureGo.transform.localPosition = Vector3.zero;
                            // Overrides the unit scale set above after the texture has been sized.
                            dynaTextureGo.transform.localScale = new Vector3(0.96f, 0.95f, 1);
                        }
                        m_dynaUsedTextures.Add(texture);
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref texture);
                    }
                });
        }

    }
}
