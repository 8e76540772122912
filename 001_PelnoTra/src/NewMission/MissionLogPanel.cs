/*
 * Builds the mission log: a drop-down list of task groups, details for the chosen group
 * (description, reward icons, an asynchronously loaded scene image) and a scrolling list of that
 * group's missions. Awake caches child references and two row templates, wires the reset and close
 * buttons, then calls InitializePanel to show the player's current group and mission. Group and
 * mission rows are made by writing labels and icons onto a template and then cloning it with
 * NGUITools.AddChild. Each row therefore copies the template's state at cloning time, so every
 * write must come before the clone. Clicking a group row reads the group id back from the row's
 * name and rebuilds the details and mission list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Locale;
using Database;

namespace NewMission
{
    public class MissionLogPanel : UIScene
    {
        /// <summary>
        /// Each group row below the anchor row moves down 65 units per index step; rows above it
        /// use +65 written inline in SetGroupList.
        /// </summary>
        private const int SceneOffset = -65;
        /// <summary>
        /// Each mission row below the anchor row moves down 135 units; rows above it use +135
        /// inline in SetCurrentGroupMissionDetails.
        /// </summary>
        private const int MissOffset = -135;
        private const int MissListOrgYOffset = 112;
        private const int MissListX = -103;
        /// <summary>
        /// Depth given to the scene image texture created in AsyncLoadSceneImage.
        /// </summary>
        private const int SceneImageDepth = 9;

        /// <summary>
        /// Group rows are named this prefix plus the group id, for example Group_12.
        /// FindGroupGameObject and OnClickSceneImage split on '_' and take element 1, so the id
        /// must follow the first underscore.
        /// </summary>
        private const string SceneStr = "Group_";
        private const string SceneExpPath = "UI/Panel/MissionPanel/ComboBoxExample";
        private const string MissionExpPath = "UI/Panel/MissionPanel/MissionExample";
        /// <summary>
        /// Joined with "SencePanel_" and the group id to form the texture path, for example
        /// Textures/Image_sence/SencePanel_3 for group 3.
        /// </summary>
        private const string SceneImagePath = "Textures/Image_sence/";
        private const string SceneNameStr = "SceneTexture";
        private const string CompletedIconName = "MComplete";
        private const string UnfinishedIconName = "Unfinished";

        /// <summary>
        /// Group whose details are on screen. OnClickSceneImage compares against it to skip
        /// rebuilding when the same group is clicked again.
        /// </summary>
        private int m_selectedGroup;

        private int m_currentMissionId;

        /// <summary>
        /// Set from the current mission's TaskNew row. It keeps its previous value, 0 on first use,
        /// if that row is missing.
        /// </summary>
        private int m_currentGroupId;

        private int m_missItemHeightOffset;

        private string m_currentImage;

        private string CompletedStr = string.Empty;
        private string UnfinishedStr = string.Empty;


        private Transform m_offset;

        private Transform m_dropDownButtonTran;

        private Transform m_groupInfo;

        private GameObject m_closeButton;
        private GameObject m_dropDownButton;
        private GameObject m_traceButton;
        private GameObject m_missList;
        private GameObject m_sceneList;
        private GameObject m_groupExp;
        private GameObject m_missExp;

        /// <summary>
        /// Reward icons made by SetGroupInfo for the group details area; they are destroyed at the
        /// start of the next SetGroupInfo call.
        /// </summary>
        private List<GameObject> m_lstGroupRewardObjs;

        private GameObject m_dropBg;

        private GameObject m_sceneSelected;
        private GameObject m_missCompletedIcon;
        private GameObject m_groupCompletedIcon;

        private Transform m_sceneImage;

        private UISprite m_missCompletedIconSp;
        private UISprite m_groupCompletedIconSp;

        private UILabel m_lbMissCompleted;

        private UILabel m_groupName;

        private UILabel m_comboSceneName;
        private UILabel m_GroupDescription;
        private UILabel m_missName;
        private UILabel m_missDescription;
        private UILabel m_missProgress;
        private UILabel m_sceneName;

        private UIPlayTween m_playTween;

        /// <summary>
        /// Mission rows cloned into m_missList; ClearMissList destroys them before each rebuild.
        /// </summary>
        private List<GameObject> m_listTask;

        /// <summary>
        /// Cloned group rows, searched by name in FindGroupGameObject.
        /// </summary>
        private List<GameObject> m_listGroup;

        private UIScrollView m_scrollView;

        private int m_defaultSelectedGroup = 1;
        public int DefaultSelected
        {
            set { m_defaultSelectedGroup = value; }
            get { return m_defaultSelectedGroup; }
        }

        private void Awake()
        {
            // The localized completed and unfinished strings must be loaded before
            // InitializePanel, because SetMissCompletedIcon writes them into every mission row.
            this.CompletedStr = TextManager.GetText_S(TextDef.MissionCompleted);

            this.UnfinishedStr = TextManager.GetText_S(TextDef.MissionUnfinished);

            this.m_listTask = new List<GameObject>();
            this.m_listGroup = new List<GameObject>();
            this.m_offset = base.transform.FindChild("Anchor/Offset");

            // The reset button first shows a confirmation message. Only the confirm delegate sends
            // RequestResetMiss; the cancel delegate is empty.
            UIEventListener.Get(this.m_offset.transform.FindChild("ResetBtn").gameObject).onClick += delegate(GameObject go)
            {
                ButtonInformation confirmelementButton = new ButtonInformation();
                    ButtonInformation info = new ButtonInformation();
                    confirmelementButton.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                    confirmelementButton.buttonDelegate = delegate(GameObject de)
                    {
                        MissionManager.Instance.MissNet.RequestResetMiss();
                    };

                    info.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                    info.buttonDelegate = delegate(GameObject de)
                    {
                    };
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.SritpanelTip2) + "？", confirmelementButton, info, 0, MsgPriority.Low, true);

            };

            this.m_closeButton = this.m_offset.FindChild("CloseButton").gameObject;
            this.m_missList = this.m_offset.FindChild("MissionList").gameObject;

            this.m_scrollView = this.m_missList.GetComponent<UIScrollView>();
            this.m_dropBg = this.m_offset.FindChild("ComboBox/DropDownBg").gameObject;
            this.m_sceneList = this.m_dropBg.transform.FindChild("SceneList").gameObject;

            this.m_dropDownButtonTran = this.m_offset.FindChild("ComboBox/DropDownButton");

            // The group-row template is loaded as an asset. m_sceneSelected, m_sceneName and
            // m_groupCompletedIcon are looked up inside it, so writes to them shape the next
            // cloned row.
            this.m_groupExp = ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>(SceneExpPath);

            // The mission-row template is a child already in the panel. The labels, icons and
            // trace button cached below belong to it and are rewritten before each mission row is
            // cloned.
            this.m_missExp = this.m_offset.FindChild("MissionExample").gameObject;
            // Height of the template's Bg sprite plus 2.
            this.m_missItemHeightOffset = m_missExp.transform.FindChild("Bg").GetComponent<UISprite>().height + 2;

            this.m_sceneSelected = this.m_groupExp.transform.FindChild("Selected").gameObject;

            this.m_sceneName = this.m_groupExp.transform.FindChild("Name").GetComponent<UILabel>();

            this.m_groupInfo = this.m_offset.FindChild("GroupInfo");

            this.m_sceneImage = this.m_groupInfo.FindChild("SceneImage");

            this.m_groupName = this.m_groupInfo.FindChild("SceneName").GetComponent<UILabel>();

            this.m_dropDownButton = this.m_dropDownButtonTran.FindChild("Btn").gameObject;
            m_playTween = this.m_dropDownButton.GetComponent<UIPlayTween>();

            this.m_comboSceneName = this.m_dropDownButtonTran.FindChild("SelectedSceneName").GetComponent<UILabel>();

            this.m_GroupDescription = this.m_groupInfo.FindChild("GroupDescription").GetComponent<UILabel>();

            Transform tran = this.m_missExp.transform;

            this.m_missName = tran.FindChild("MissName").GetComponent<UILabel>();

            this.m_missProgress = tran.FindChild("Progress").GetComponent<UILabel>();

            this.m_missDescription = tran.FindChild("Content").GetComponent<UILabel>();

            this.m_traceButton = tran.FindChild("TraceButton").gameObject;

            this.m_lbMissCompleted = tran.FindChild("MissCompletedIcon/MissCompletedStr").GetComponent<UILabel>();

            this.m_missCompletedIcon = (tran.FindChild("MissCompletedIcon")).gameObject;

            this.m_missCompletedIconSp = this.m_missCompletedIcon.GetComponent<UISprite>();

            this.m_groupCompletedIcon = this.m_groupExp.transform.FindChild("GroupCompletedIcon").gameObject;

            this.m_groupCompletedIconSp = this.m_groupCompletedIcon.GetComponent<UISprite>();

            this.m_lbMissCompleted = m_missCompletedIcon.transform.FindChild("MissCompletedStr").GetComponent<UILabel>();

            //关闭按钮
            UIEventListener.Get(m_closeButton).onClick += new UIEventListener.VoidDelegate(OnCloseButtton);

            // Runs last, because it relies on every reference cached above.
            InitializePanel();
        }


        private void OnClickTraceButton(GameObject go)
        {
            // Every mission row's trace button is bound here regardless of row. SetTraceButton
            // shows the button only on the row whose id matches the trace panel's m_missId. The
            // log closes only if a main trace panel exists.
            TraceMissionPanel tracePanel = Singleton<SinglePanelMgr>.Instance.GetMainTracePanel();
            if (tracePanel != null)
            {
                tracePanel.OnClickTrace(null);
                OnCloseButtton(null);
            }
        }

        private void OnCloseButtton(GameObject go)
        {
            Singleton<Common.UIManager>.Instance.CloseScene(this, true);
        }



        /// <summary>
        /// 查找任务组对应的GameObject
        /// </summary>
        private GameObject FindGroupGameObject(int groupId)
        {
            // Compares the text after the first underscore with the id. For example, "Group_12"
            // matches groupId 12. List.Find returns null when no row matches, and callers pass
            // that null on to FindSelectedIconObj.
            return this.m_listGroup.Find(delegate(GameObject t)
            {
                return t.name.Split(new char[]{'_'})[1].Equals(groupId.ToString());
            });
        }

        private void SetGroupSelectedIcon(int groupId)
        {
            // The new row is marked before the old one is cleared. OnClickSceneImage only calls
            // this when the two ids differ and updates m_selectedGroup afterwards, so
            // m_selectedGroup still names the previous row here.
            SetGroupSelected(FindGroupGameObject(groupId));
            SetGroupUnSelected(FindGroupGameObject(m_selectedGroup));
        }

        /// <summary>
        /// 设置选中图标 ， Selected下层icon 设成Active
        /// </summary>
        private void SetGroupSelected(GameObject obj)
        {
            GameObject icon = this.FindSelectedIconObj(obj);
            if (icon != null)
            {
                icon.SetActive(true);
            }
        }
        /// <summary>
        /// 设置选中图标 ， Selected下层icon 设成InActive
        /// </summary>
        private void SetGroupUnSelected(GameObject obj)
        {
            GameObject icon = this.FindSelectedIconObj(obj);
            if (icon != null)
            {
                icon.SetActive(false);
            }
        }
        /// <summary>
        /// Returns null for a missing row; the callers then skip SetActive.
        /// </summary>
        private GameObject FindSelectedIconObj(GameObject obj)
        {
            if (obj == null)
            {
                return null;
            }
            return obj.transform.FindChild("Selected").gameObject;
        }

        private void SetCurrentIndex()
        {
            // Records the mission MissionManager reports as current, then derives its group.
            this.m_currentMissionId = MissionManager.Instance.CurrentTaskId;
            TaskNew task = TaskNew.Get(this.m_currentMissionId);
            if (task != null)
            {
                this.m_currentGroupId = task.groupid;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void InitializePanel()
        {
            /// 设置当前任务和任务组
            this.SetCurrentIndex();

            /// 设置场景组列表
            this.SetGroupList();

            /// 设置当前场景信息
            this.SetGroupInfo(this.m_currentGroupId);

            /// 设置当前场景任务
            this.SetCurrentGroupMissionDetails(this.m_currentGroupId);

            /// 当前选择场景为当前任务组
            this.m_selectedGroup = this.m_currentGroupId;


            // Nothing is selected yet on first build, so only the current group's Selected marker
            // is turned on.
            SetGroupSelected(FindGroupGameObject(this.m_currentGroupId));

            List<TaskGroup> lstGroups = TaskGroup.GetOrderedTaskGroupById();

            /// 设置组合框上显示的当前场景
            TaskGroup currentGroup = lstGroups.Find(t => t.id == m_currentGroupId);
            // If the current group is not in the ordered list, the combo box keeps its existing
            // text.
            if (currentGroup != null)
            {
                this.SetComboBoxStr(currentGroup.groupname);
            }

        }

        private void SetComboBoxStr(string str)
        {
            this.m_comboSceneName.text = str;
        }

        /// <summary>
        /// 点击场景图片
        /// </summary>
        private void OnClickSceneImage(GameObject go)
        {
            // The clicked row's name gives the group id, for example "Group_7" gives 7.
            int index = int.Parse(go.name.Split(new char[]{'_'})[1]);
            if (index != m_selectedGroup)
            {
                SetGroupInfo(index);  /// 左侧任务列表区域的任务组信息
                SetMissListOrgPosition(index);  /// 右侧任务完成列表初始位置
                SetGroupSelectedIcon(index);  /// 设置场景所在列表的组件显示
                string sceneName = go.transform.FindChild("Name").GetComponent<UILabel>().text;
                SetComboBoxStr(sceneName);  /// 设置组合框中显示的当前场景
                m_selectedGroup = index;
            }

            // Plays the drop-down button's tween in reverse on every click, including a click on
            // the group already shown.
            this.m_playTween.Play(false);
        }

        /// <summary>
        /// 设置场景状态图片
        /// </summary>
        /// <param name="groupId">任务组ID</param>
        private void SetGroupFinishedIcon(int groupId)
        {
            // Sets the sprite on the template's icon, so it only affects the next cloned row.
            this.m_groupCompletedIconSp.spriteName = this.IsGroupFinished(groupId) ? CompletedIconName : UnfinishedIconName;
        }

        /// <summary>
        /// 设置场景列表
        /// </summary>
        private void SetGroupList()
        {
            List<TaskGroup> lstGroup = TaskGroup.GetOrderedTaskGroupById();

            // 查找当前选中任务组在组列表中的位置

            int currentGroupIndex = lstGroup.FindIndex(t => t.id == m_currentGroupId);

            // Anchors the list near the current group but shifts the anchor when fewer than 5
            // groups follow it. For example, with 10 groups and the current one at index 7, 10-7=3
            // is less than 5, so the anchor becomes 4. Row 4 sits at y 0, rows 0 to 3 at 260, 195,
            // 130 and 65, and rows 5 to 9 at -65 down to -325.
            if (lstGroup.Count - currentGroupIndex < 5)
            {
                currentGroupIndex = lstGroup.Count - 6;
                
            }
            
            // An index of -1 from FindIndex, or a negative result of the shift above, skips the
            // anchor row. The loop below then places every group under y 0, offset by its distance
            // from that index.
            if (currentGroupIndex >= 0 &&
                currentGroupIndex < lstGroup.Count)
            {
                this.GenGroupItem(lstGroup[currentGroupIndex], Vector3.zero);
            }


            // 将位于选中项前面的组加入列表

            for (var i = 0; i < currentGroupIndex; i++)
            {
                this.GenGroupItem(lstGroup[i], new Vector3(0, (currentGroupIndex - i) * 65, 0));
            }   

            // 将位于选中项后面的加入列表

            for (int i = Math.Max(currentGroupIndex + 1, 0); i < lstGroup.Count; i++)
            {
                this.GenGroupItem(lstGroup[i], new Vector3(0, (i - currentGroupIndex) * MissionLogPanel.SceneOffset, 0));
            }
        }

        /// <summary>
        /// 生成任务组项
        /// </summary>
        private void GenGroupItem(TaskGroup taskGroup, Vector3 taskGroupPosition)
        {
            // Writes the template's name label and completion icon first, so the clone made next
            // carries this group's values.
            this.m_sceneName.text = taskGroup.groupname;  /// 设置组名称
            this.SetGroupFinishedIcon(taskGroup.id);  /// 设置完成图标

            /// 在组列上加入生成的任务组项
            GameObject groupItem = NGUITools.AddChild(this.m_sceneList, this.m_groupExp);

            groupItem.transform.localPosition = taskGroupPosition;  /// 设置组项位置

            groupItem.name = MissionLogPanel.SceneStr + taskGroup.id.ToString();

            m_listGroup.Add(groupItem);

            UIEventListener.Get(groupItem.gameObject).onClick += OnClickSceneImage;  /// 为任务组绑定点击事件
        }

        /// <summary>
        /// 设置任务组信息
        /// </summary>
        /// <param name="groupId">GROUP_ID</param>
        private void SetGroupInfo(int groupId)
        {
            int i;
            // Each old icon is detached and deactivated before Destroy, which only takes effect at
            // the end of the frame. This clears the group area before the new icons are added.
            if (m_lstGroupRewardObjs != null)
            {
                for (i = 0; i < m_lstGroupRewardObjs.Count; i++)
                {
                    if (m_lstGroupRewardObjs[i] != null)
                    {
                        m_lstGroupRewardObjs[i].transform.parent = null;
                        m_lstGroupRewardObjs[i].SetActive(false);
                        GameObject.Destroy(m_lstGroupRewardObjs[i]);
                    }
                }
                m_lstGroupRewardObjs.Clear();
            }
            Database.TaskGroup group = Database.TaskGroup.Get(groupId);
            // The image is requested even when the group row is missing. In that case the
            // description, name and reward icons are left as the previous group's, apart from the
            // icons cleared above.
            this.AsyncLoadSceneImage(groupId);  /// 异步加载场景图
            if (group != null)
            {
                WordwrapUtil.WrappedUILabel(m_GroupDescription, group.groupcontent);
                m_lstGroupRewardObjs = MissionUtils.SetRewardIcons(group.LstRewardItem, group.LstRewardEquip, m_groupInfo.gameObject, new Vector3(-93, -284, 0), 90, new Vector3(1, 1, 1));
                this.m_groupName.text = group.groupmap;  /// 设置填充图上的场景名称
            }
        }

        private void ClearMissList()
        {
            // Destroy is deferred to the end of the frame, so the rows are detached and
            // deactivated first. The old rows leave m_missList before the new rows are added and
            // the scroll view is reset.
            m_listTask.ForEach((task) =>
            {
                if (task != null)
                {
                    task.transform.parent = null;
                    task.SetActive(false);
                    GameObject.DestroyObject(task);
                    task = null;
                }
            });
            m_listTask.Clear();
        }

        private void SetMissCompletedIcon(int taskId)
        {
            // Both branches write to the template's icon and label, so they must run before the
            // row is cloned. A completed mission gets a gradient label over white; an unfinished
            // one gets plain red text with the gradient off.
            if (MissionManager.Instance.IsMissionCompleted(taskId))
            {
                this.m_missCompletedIconSp.spriteName = CompletedIconName;
                this.m_lbMissCompleted.text = CompletedStr;
                this.m_lbMissCompleted.applyGradient = true;
                this.m_lbMissCompleted.gradientTop = new Color(219f / 255f, 123f / 255f, 0f / 255f, 255f / 255f);
                this.m_lbMissCompleted.gradientBottom = new Color(255f / 255f, 229f / 255f, 23f / 255f, 255f / 255f);
                this.m_lbMissCompleted.color = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);
            }
            else
            {
                this.m_missCompletedIconSp.spriteName = UnfinishedIconName;
                this.m_lbMissCompleted.text = UnfinishedStr;
                this.m_lbMissCompleted.applyGradient = false;
                this.m_lbMissCompleted.color = new Color(255f / 255f, 0f / 255f, 0f / 255f, 255f / 255f);
            }
        }

        private void SetMissListOrgPosition(int groupId)
        {
            // The list is rebuilt in both branches. For a group other than the current one, the
            // scroll view is reset again after the new rows exist.
            m_scrollView.ResetPosition();

            if (groupId != m_currentGroupId)
            {
                SetCurrentGroupMissionDetails(groupId);

                m_scrollView.ResetPosition();
            }
            else
            {
                SetCurrentGroupMissionDetails(groupId);
            }
            
        }

        /// <summary>
        /// 设置右侧任务列表
        /// </summary>
        private void SetCurrentGroupMissionDetails(int groupId)
        {

            ClearMissList();
            
            // Anchors the list at the current mission, or at index 0 if it is not in this group.
            List<TaskNew> lstTasks = Database.TaskNew.GetOrderedNewTaskByGroupId(groupId);

            if (lstTasks != null && lstTasks.Count > 0)
            {
                int currentMissionIndex = lstTasks.FindIndex(t => t.id == m_currentMissionId);
                if (currentMissionIndex == -1)
                {
                   currentMissionIndex = 0;
                }
                // With more than 2 missions, a current mission in the last place moves the anchor
                // to Count-3. For example, with 5 missions and the current one at index 4, 5-4=1
                // is less than 2, so the anchor is 2. Rows 0 and 1 go to y 270 and 135, and rows 3
                // and 4 go to -135 and -270.
                if (lstTasks.Count > 2)
                {
                    if (lstTasks.Count - currentMissionIndex < 2)
                    {
                        currentMissionIndex = lstTasks.Count - 3;
                    }
                }
                int i;
                this.GenMissionItem(lstTasks[currentMissionIndex], new Vector3(0, 0, 0));
                for (i = 0; i < currentMissionIndex; i++)
                {
                   this.GenMissionItem(lstTasks[i], new Vector3(0, (currentMissionIndex - i) * 135, 0));
                }
                for (i = currentMissionIndex + 1; i < lstTasks.Count; i++)
                {
                   this.GenMissionItem(lstTasks[i], new Vector3(0, (i - currentMissionIndex) * MissionLogPanel.MissOffset, 0));
                }
            }
            
        }

        private void GenMissionItem(TaskNew task, Vector3 missPosition)
        {
            this.m_missName.text = task.task_name;
            WordwrapUtil.WrappedUILabel(this.m_missDescription, task.task_content);
            // Missions the player has not accepted get a new object from MissionSimpleFactory, so
            // the progress text can still be read for them.
            Mission currentMission = MissionManager.Instance.GetAcceptedMissionById(task.id);
            if (currentMission == null)
            {
                currentMission = MissionSimpleFactory.CreateMission(task.id, true);
            }

            this.m_missProgress.text = currentMission.GetMissProgressNum();
            this.SetMissCompletedIcon(task.id);
            // The template's labels, completion icon and trace button visibility are all set
            // before AddChild clones it. The reward icons and click binding then go onto the clone
            // itself.
            this.SetTraceButton(task.id);

            GameObject misssion = NGUITools.AddChild(this.m_missList, this.m_missExp);
            MissionUtils.SetRewardIcons(task.LstRewardItem, task.LstRewardEquip, misssion, new Vector3(0, -43, 0), 68, new Vector3(0.8f, 0.8f, 0.8f));

            misssion.transform.localPosition = missPosition;

            misssion.name = "misssion_" + task.id;
            GameObject traceBtn = misssion.transform.FindChild("TraceButton").gameObject;

            UIEventListener.Get(traceBtn).onClick += new UIEventListener.VoidDelegate(OnClickTraceButton);

            m_listTask.Add(misssion);
            
        }
        /// <summary>
        /// 设置执行按钮
        /// </summary>
        /// <param name="missId"></param>
        private void SetTraceButton(int missId)
        {
            TraceMissionPanel tracePanel = Singleton<SinglePanelMgr>.Instance.GetMainTracePanel();
            // With no main trace panel, the traced id is 0.
            int tarceMissId = 0;
            if (tracePanel != null)
            {
                tarceMissId = tracePanel.m_missId;
            }
            // Only the traced mission's row shows its trace button; every other row shows the
            // completion icon instead.
            if (missId == tarceMissId)
            {    
                m_missCompletedIcon.SetActive(false);
                m_traceButton.SetActive(true);
            }
            else
            {
                m_traceButton.SetActive(false);
                m_missCompletedIcon.SetActive(true);
            }
        }
        /// <summary>
        /// 判断任务组完成状况
        /// </summary>
        private bool IsGroupFinished(int groupId)
        {


            List<TaskNew> lstTasks = TaskNew.GetOrderedNewTaskByGroupId(groupId);

            // A null task list counts as not finished. An empty list skips the loop and counts as
            // finished.
            if (lstTasks == null)
            {
                return false;
            }

            for (int i = 0; i < lstTasks.Count; i++)
            {
                if (!MissionManager.Instance.IsMissionCompleted(lstTasks[i].id))
                {
                    return false;
                }
            }

            return true;
        }



        /// <summary>
        /// 异步加载场景图
        /// </summary>
        private void AsyncLoadSceneImage(int sceneId)
        {
            /// 在加载任务组图之前处理旧资源
            
            Transform trans = this.m_sceneImage.FindChild(SceneNameStr);
            // The old image is destroyed immediately, not at the end of the frame. This way it is
            // gone before a new child with the same SceneNameStr name can be added.
            if (trans != null)
            {
                GameObject.DestroyImmediate(trans.gameObject);
            }

            MissionLogPanel tPanel = this;
            this.m_currentImage = SceneImagePath + "SencePanel_" + sceneId;
            TextureLoader.AsyncLoadTexture(this.m_currentImage, delegate(UnityEngine.Object retObject)
            {
                Texture2D texture = retObject as Texture2D;
                // tPanel refers to this panel. Unity's overloaded null check is true once the
                // panel has been destroyed, so a late callback then unloads the texture instead of
                // attaching it.
                if (tPanel != null)
                {
                    GameObject go  = null;
                    if (texture != null)
                    {
                        // A missing or non-Texture2D result leaves the scene image empty.
                        go = new GameObject();
                        go.transform.parent = this.m_sceneImage;
                        go.name = SceneNameStr;
                        go.transform.localScale = new Vector3(1, 1, 1);
                        UITexture uiTexture = go.AddComponent<UITexture>();
                        if (uiTexture != null)
                        {
                            uiTexture.mainTexture = texture;
                            uiTexture.width = texture.width;
                            uiTexture.height = texture.height;
                            uiTexture.depth = MissionLogPanel.SceneImageDepth;

                            TextureLoader.ResizeUIByObj(uiTexture, retObject);
                        }
                        go.transform.localPosition = Vector3.zero;
                        go.transform.localScale = new Vector3(0.96f, 0.95f, 1);

                        this.m_dynaUsedTextures.Add(texture);
                    }
                }
                else
                {
                    // 面板已经销毁了
                    TextureLoader.UnloadTexture(ref texture);
                }
            });
        }
    }
}
