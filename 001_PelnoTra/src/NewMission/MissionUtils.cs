/*
 * Helper logic for the mission system, built around the MissionManager passed to the constructor.
 * Instance methods read its accepted-mission list to pick branch missions and object-target
 * missions, and to switch scene object effects. Static methods read table records such as TaskNew,
 * ShowOne, ShowTwo and Mapsetting and keep no instance state. Reward helpers place item and
 * equipment icons under UI objects and build display strings from a fixed five-label table.
 * Portrait helpers turn tasks into TaskItem entries and then into deduplicated texture paths.
 * Movement helpers build a chain of SubGole steps toward an NPC or a point and write it to the
 * mission blackboard, replacing what was there.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UICommon;
using PelnoTra;
using Common;
using Common.CommonHelper;
using Locale;
using Database;
using MapElement;

namespace NewMission
{
	public class MissionUtils
	{
		/// <summary>
		/// Child name fragment used to find an icon sprite under a reward slot, and the first part
		/// of the names that OnClickItem later splits on '_'.
		/// </summary>
		private const string SpriteName = "Sprite";
		/// <summary>
		/// Labels for numeric rewards, matched by position: entry i of a reward-number list is
		/// printed after label i, so nonzero values may only sit at positions 0 to 4.
		/// </summary>
		public static string[] m_rewardNumStr = new string[5]
        {
            TextManager.GetText_S(TextDef.Expression_expTitle),
            TextManager.GetText_S(TextDef.FriendCircle_Gold),
            TextManager.GetText_S(TextDef.FriendCircle_BindGold),
            TextManager.GetText_S(TextDef.FriendCircle_StarStone),
            TextManager.GetText_S(TextDef.FriendCircle_Vigour)
        };
		public static int[] m_targetTypes = new int[] { 13, 15 };
		private Dictionary<int, Dictionary<uint, uint>> m_dicMissObjEffectIds;

		/// <summary>
		/// Source of the accepted and completed mission state that every instance method reads;
		/// this class keeps no copy of that state.
		/// </summary>
		private MissionManager m_missManager;

		public MissionUtils(MissionManager missmanager)
		{
			m_missManager = missmanager;
			m_dicMissObjEffectIds = new Dictionary<int, Dictionary<uint, uint>>();
		}

		

		public void Uninitialize()
		{
			m_dicMissObjEffectIds.Clear();
		}

		/// <summary>
		/// Filters by runtime type, so subclasses of BranchMission count too; the order follows the
		/// accepted list.
		/// </summary>
		public List<Mission> FindAllBranchFromAcceptedList()
		{
			return m_missManager.LstAcceptedMiss.FindAll(
				t=>
				{
					return t is BranchMission;
				});
		}

		/// <summary>
		/// Returns the id of the first accepted branch mission, or 0 when none is accepted, so 0
		/// stands for "no branch".
		/// </summary>
		public int GetBranchFromAcceptedMiss()
		{
			List<Mission> lstBranch = FindAllBranchFromAcceptedList();
			if (lstBranch.Count != 0)
			{
				return lstBranch[0].GetMissionId();
			}
			return 0;
		}

		/// <summary>
		/// Scans accepted branch missions in list order and returns the id of the first one in the
		/// Done state, or 0 if none is Done.
		/// </summary>
		public int GetCanSubBranchFromAcceptedMiss()
		{
			List<Mission> lstBranch = FindAllBranchFromAcceptedList();
			for (int i = 0; i < lstBranch.Count; i++)
			{
                if (lstBranch[i].MissStateType == MissionStateType.Done)
				{
					return lstBranch[i].GetMissionId();
				}
			}
			return 0;
		}

		public bool AnalysisRewardItems(int[] items, int[] itemNums, int missId)
		{
            return false;
		}

		/// <summary>
		/// Fills one reward slot with an equipment icon, and an id of 0 hides the slot. If the slot
		/// already has a child whose name contains "Sprite", that sprite is reused and renamed
		/// "Sprite_Equ_&lt;id&gt;" even when no equipment record exists. Otherwise a new sprite
		/// child is created only when the record exists. The slot must have an "ItemNum" child,
		/// which is hidden.
		/// </summary>
		public void AddEquipment(GameObject gobjItem, int equipId)
		{
			if (equipId == 0)
			{
				gobjItem.SetActive(false);
				return;
			}

			Database.Equipment equip = Database.Equipment.Get(equipId);
			gobjItem.SetActive(true);

			UISprite equipTexture = null;
			Transform tEquip = UnityUtils.FindChildContainsString(gobjItem.transform, SpriteName);
			if (tEquip != null)
			{
				equipTexture = tEquip.GetComponent<UISprite>();
				if (equip != null)
				{
					UIResourPath.SetAllIcon(ResourceType.Equip, equipTexture, equip.Icon.ToString());
				}
				// The "Equ" middle part keeps OnClickItem from opening tips for this sprite, since
				// that handler only reacts to names whose middle part is "Item".
				equipTexture.gameObject.name = StringUtils.CombineString(SpriteName, "_Equ_", equipId.ToString());
			}
			else
			{
				if (equip != null)
				{
					// Placed at the slot's origin with unit scale so the new sprite lines up with
					// the slot before SetItemAndEquipImageSize sizes it.
					GameObject gobj = new GameObject();
					gobj.name = StringUtils.CombineString(SpriteName, "_Equ_", equip.id.ToString());
					gobj.transform.parent = gobjItem.transform;
					gobj.transform.localPosition = Vector3.zero;
					gobj.transform.localScale = Vector3.one;

					equipTexture = gobj.AddComponent<UISprite>();

					UIResourPath.SetAllIcon(ResourceType.Equip, equipTexture, equip.Icon.ToString());
				}
			}

			Transform itemNum = gobjItem.transform.FindChild("ItemNum");
			itemNum.gameObject.SetActive(false);

			// Runs after either branch; when no sprite was found or made, equipTexture is null and
			// the resize is skipped.
			SetItemAndEquipImageSize(equipTexture);
		}

		/// <summary>
		/// 显示场景上的目标显示特效
		/// </summary>
		/// <param name="targetType"></param>
		/// <param name="missObj"></param>
		public bool IfShowMissObjEffectOfEntity(int targetType,MissionObject  missObj)
		{
			int missObjId = missObj.id;
			Mission resultMiss = null;
			// The mission found through the out parameter is discarded; only whether the object
			// belongs to a mission of this target type decides if its effect shows.
			return m_missManager.IsMissionObject(missObjId, targetType, out resultMiss);			
		}

		public void ShowAllMissObjEffect(int targetType)
		{
			// Every MissionObject in the active scene is set on or off, so objects that no longer
			// match a mission are switched off in the same pass.
			List<MissionObject> missObjs = WorldState.activeScene.FindAll<MissionObject>();
			for (int i = 0; i < missObjs.Count; i++)
			{
				missObjs[i].SetUseState(IfShowMissObjEffectOfEntity(targetType, missObjs[i]));
			}
		}

		#region 任务领取界面使用
		public List<TaskNew> GetRemainingAvailableTaskOnNpc(int npcId)
		{
			return null;
		}
		public List<TaskNew> GetRemainTasksFromList(List<TaskNew> from, List<int> desTaskId)
		{
			return null;
		}
		public List<TaskNew> GetRemainTasksFromList(List<TaskNew> from, List<Mission> lstMissProcess)
		{
			return null;
		}

		public List<TaskNew> GetCompletedTaskFromList(List<TaskNew> lstTask)
		{
			return null;
		}

		public List<TaskNew> GetUnfinishedTaskFromList(List<TaskNew> lstTask)
		{
			return null;
		}

		public List<TaskNew> GetCommonTasks(List<TaskNew> lstTask, List<Mission> missProcess)
		{
			return null;
		}
		#endregion

		/// <summary>
		/// 获取到所有有场景物件要求的，满足初始条件的任务
		/// </summary>
		/// <returns></returns>
		public List<Mission> GetAllNeedObjMissions(int targetType = 0)
		{
			List<Mission> lstRet = new List<Mission>();
			for (int i = 0; i < m_missManager.LstAcceptedMiss.Count; i++)
			{
				// A nonzero targetType selects missions whose target type equals it exactly; 0
				// selects Collect and UseableObj missions together.
				if (targetType != 0)
				{
					if ((int)m_missManager.LstAcceptedMiss[i].GetMissTargetType() == targetType)
					{
						lstRet.Add(m_missManager.LstAcceptedMiss[i]);
					}
				}
				else
				{
					if (m_missManager.LstAcceptedMiss[i].GetMissTargetType() == EnumOfMissTargetType.Collect ||
						m_missManager.LstAcceptedMiss[i].GetMissTargetType() == EnumOfMissTargetType.UseableObj)
					{
						lstRet.Add(m_missManager.LstAcceptedMiss[i]);
					}
				}
			}
			return lstRet;
		}

		/// <summary>
		/// Returns the first main mission outside any epic group whose follow-up id is absent from
		/// the list. Example: for [101, 102, 103], where 101 leads to 102, 102 to 103 and 103 to
		/// 104, ids 101 and 102 find their successors, so 103 is returned. Find yields 0 when
		/// nothing matches, so a task whose follow-up id is 0 also qualifies. Returns 0 if no entry
		/// qualifies.
		/// </summary>
		public int GetMaxMainMissIdInList(List<int> list)
		{
			for (int i = 0; i < list.Count; i++)
			{
				TaskNew taskInfo = TaskNew.Get(list[i]);
				if (taskInfo != null && taskInfo.m_task_type == (int)MissionType.mainMiss && taskInfo.epic_task_groupid == 0)
				{
					int taskFind = list.Find(t => t == taskInfo.task_after);
					if (taskFind == 0)
					{
						return taskInfo.id;//任务ID最大值就是缺少后续任务ID的任务ID
					}
				}
			}
			return 0;
		}

		public string GenItemAwardStrForDisplay(int missId)
		{
			int[] itemIds = new int[4] { 0, 0, 0, 0 };
			int[] itemNums = new int[4] { 0, 0, 0, 0 };
			// Reward ids and counts are filled into four parallel slots; when the analysis reports
			// false, null is returned and no item reward string is shown.
			bool ifValid = AnalysisRewardItems(itemIds, itemNums, missId);
			if (!ifValid)
				return null;

			StringBuilder str = new StringBuilder();
			str.Append(TextManager.GetText_S(TextDef.Pet_PetTips_Details_Obtained));
			for (int i = 0; i < itemIds.Length; i++)
			{
				if (itemIds[i] != 0)
				{
					// Each nonzero slot adds the item's name, its count with a suffix text, and a
					// full-width comma plus two spaces as a separator.
					str.Append(Database.Item.Get(itemIds[i]).name);
					str.Append(itemNums[i].ToString() + TextManager.GetText_S(TextDef.VipInfo_descriptionTag));
					str.Append("，  ");
				}
			}
			//去除最后一个“，”
			return str.ToString().Trim().Trim(new char[] { '，' });
		}

		/// <summary>
		/// Builds a heading followed by a label and value for each nonzero entry. Example: [0, 100,
		/// 0, 5, 0] gives the heading, then label 1 with 100, then label 3 with 5, each followed by
		/// "，  ". Trimming the spaces and then the full-width comma removes the trailing separator.
		/// An all-zero list leaves just the heading.
		/// </summary>
		public string GenNumAwardStrForDisplay(List<int> RewardItem)
		{///奖励格式：XX+yy,奖励个数不为0的显示
			StringBuilder str = new StringBuilder();
			str.Append(TextManager.GetText_S(TextDef.Pet_PetTips_Details_Obtained));
			for (int i = 0; i < RewardItem.Count; i++)
			{
				if (RewardItem[i] != 0)
				{
					str.Append(m_rewardNumStr[i]);
					str.Append(RewardItem[i].ToString());
					str.Append("，  ");
				}
			}
			//去除最后一个“，”
			return str.ToString().Trim().Trim(new char[] { '，' });
		}

		/// <summary>
		/// Same pairing as GenNumAwardStrForDisplay, but without a heading and with " = " between
		/// label and value; an all-zero or empty list gives an empty string.
		/// </summary>
		public string GenNumAwardStr(List<int> rewardNum)
		{
			StringBuilder str = new StringBuilder();
			for (int i = 0; i < rewardNum.Count; i++)
			{
				if (rewardNum[i] != 0)
				{
					str.Append(m_rewardNumStr[i]);
					str.Append(" = ");
					str.Append(rewardNum[i].ToString());
					str.Append("，  ");
				}
			}
			// Trim() first removes the two trailing spaces so the final full-width comma sits at
			// the end, where the second Trim can strip it.
			return str.ToString().Trim().Trim(new char[] { '，' });
		}

		/// <summary>
		/// Gives reward icons a fixed 65 by 65 size at depth 5; a null sprite is ignored.
		/// </summary>
		private void SetItemAndEquipImageSize(UISprite sprite)
		{
			if (sprite == null)
			{
				return;
			}
			UIWidget widget = sprite.GetComponent<UIWidget>();
			widget.depth = 5;
			widget.width = 65;
			widget.height = 65;
		}

		/// <summary>
		/// True when the task is already completed or is among the accepted missions; a task that
		/// was never accepted gives false.
		/// </summary>
		public bool IsMissionExist(int taskId)
		{
			return m_missManager.IsMissionCompleted(taskId) || m_missManager.GetAcceptedMissionById(taskId) != null;
		}

		/// <summary>
		/// 通过装备id获取任务taskid
		/// </summary>
		/// <param name="equipmentId"></param>
		/// <returns></returns>
		public int GetTaskIdByEquipment(int equipmentId, TaskNew taskInfo)
		{
			// Walks back through task_before links, starting at taskInfo, until a task lists this
			// equipment among its reward equipment, and returns that task's id. Returns 0 when the
			// chain reaches a task with no predecessor or a predecessor id that has no record.
			RewardEquip reward = taskInfo.LstRewardEquip.Find(t => t.m_index == equipmentId);

			if (reward != null){
				return taskInfo.id;
			}

			if (taskInfo.task_before == 0)
				return 0;

			TaskNew taskBeforeInfo = TaskNew.Get(taskInfo.task_before);
			if (taskBeforeInfo == null)
				return 0;

			return GetTaskIdByEquipment(equipmentId, taskBeforeInfo);
		}

		/// <summary>
		/// Creates reward icons under newMission in one row. Items come first, at firstPos.x +
		/// interval * i. Equipment for the local player's career continues from where the items
		/// stopped. Example: two items with interval 80 and firstPos.x 0 sit at 0 and 80, and two
		/// matching equipment icons follow at 160 and 240. Equipment is skipped when there is no
		/// active scene or local player. Returns null if no icon was created.
		/// </summary>
		static public List<GameObject> SetRewardIcons(List<RewardItem> itemLst, List<RewardEquip> equipLst, GameObject newMission, Vector3 firstPos, float interval, Vector3 scale)
		{
			List<GameObject> rewards = null;
			int index = 0;
			for (int i = 0; i < itemLst.Count; i++)
			{
				GameObject obj = ItemSet.SetTipsItem(newMission, itemLst[i].m_index, (uint)itemLst[i].m_num, false);
				if (rewards == null)
					rewards = new List<GameObject>();
				rewards.Add(obj);
				obj.transform.localPosition = new Vector3(firstPos.x + interval * i, firstPos.y, firstPos.z);
				obj.transform.localScale = scale;
				++index;
			}

			// index equals the item count here, so nexPos is the first free position after the
			// items; it is then reset so it counts only the matching equipment.
			Vector3 nexPos = new Vector3(firstPos.x + interval * index, firstPos.y, firstPos.z);
			index = 0;

			Scene scene = WorldState.activeScene;
			if (scene != null)
			{
				LocalPlayer lplayer = scene.GetLocalPlayer();
				if (lplayer != null && lplayer.props != null)
				{
					int carrer = lplayer.props.GetBaseProp<int>(RolebaseAttribute.Career);

					List<RewardEquip> lstRewardEquip = equipLst;
					for (int i = 0; i < lstRewardEquip.Count; i++)
					{
						if (lstRewardEquip[i].m_career == carrer)
						{
							GameObject equObj = ItemSet.SetEquip(newMission, lstRewardEquip[i].m_index, false);
							if (rewards == null)
								rewards = new List<GameObject>();
							rewards.Add(equObj);
							equObj.transform.localPosition = new Vector3(nexPos.x + interval * index, firstPos.y, firstPos.z);
							equObj.transform.localScale = scale;
							++index;
						}
					}
				}
			}
			return rewards;
		}

		/// <summary>
		/// Fills rewardObj slots with equipment for the player's career, starting at the slot index
		/// passed in. The index advances through ref for each match, so the caller learns how many
		/// slots are in use. rewardObj must have a slot for every match.
		/// </summary>
		private static void SetRewardEquip(ref int diffBetweenItemAndEquip, List<RewardEquip> lstRewardEquip, GameObject[] rewardObj)
		{
			if (lstRewardEquip.Count <= 0)
				return;

			Scene scene = WorldState.activeScene;
			if (scene != null)
			{
				LocalPlayer lplayer = scene.GetLocalPlayer();
				if (lplayer != null && lplayer.props != null)
				{
					int carrer = lplayer.props.GetBaseProp<int>(RolebaseAttribute.Career);
					for (int i = 0; i < lstRewardEquip.Count; i++)
					{
						if (lstRewardEquip[i].m_career == carrer)
						{
							MissionManager.Instance.MissUtils.AddEquipment(rewardObj[diffBetweenItemAndEquip], lstRewardEquip[i].m_index);
							diffBetweenItemAndEquip = diffBetweenItemAndEquip + 1;
						}
					}
				}
			}
		}

		/// <summary>
		/// Hides every slot from the given index to the end; it is meant to run after
		/// SetRewardEquip, so the index already counts the filled slots.
		/// </summary>
		private static void SetBgOfNoReward(int diffBetweenItemAndEquip, GameObject[] rewardObj)
		{
			for (int i = diffBetweenItemAndEquip; i < rewardObj.Length; i++)
			{
				rewardObj[i].SetActive(false);
			}
		}
		/// <summary>
		/// Opens item tips only for sprites named "Sprite_Item_&lt;id&gt;". Example:
		/// "Sprite_Item_2001" splits into three parts and shows tips for 2001. "Sprite_Equ_5" from
		/// AddEquipment has the middle part "Equ" and is ignored. A non-numeric id is also ignored,
		/// since TryParse leaves it at 0.
		/// </summary>
		static public void OnClickItem(GameObject go)
		{
			Transform t = UnityUtils.FindChildContainsString(go.transform, SpriteName);

			if (t != null)
			{
				string[] tupPorp = t.name.Split('_');
				if (tupPorp.Length == 3 && tupPorp[1] == "Item")
				{
					int id = 0;
					int.TryParse(tupPorp[2], out id);
					if (id != 0)
					{
						Singleton<BaseTips>.Instance.TipsPanelShow(id, go, true,null,null,true);
					}
				}
			}
		}


		/// <summary>
		/// Turns portrait ids into texture paths under "Textures/Image_npc/NpcShow_". Within each
		/// task, the half-image ids come before the head ids. One list of seen ids covers both
		/// kinds across all tasks, so a number that appears in both yields a single path. Returns
		/// null for null input, and an empty list when no task has ids.
		/// </summary>
		public static List<string> GetNpcTextureFromTaskItems(Dictionary<int, TaskItem> taskItems)
		{
			if (taskItems != null)
			{
				List<string> textures = new List<string>();
				List<int > imageNames = new List<int >();
				foreach (TaskItem task in taskItems.Values)
				{
					if (task.showTwos.Count != 0)
					{
						for (int i = 0; i < task.showTwos.Count; i++)
						{
							if (!imageNames.Contains(task.showTwos[i]))
							{
								imageNames.Add(task.showTwos[i]);
								textures.Add("Textures/Image_npc/NpcShow_" + task.showTwos[i]);
							}
						}
					}
					if (task.showOnes.Count != 0)
					{
						for (int i = 0; i < task.showOnes.Count; i++)
						{
							if (!imageNames.Contains(task.showOnes[i]))
							{
								imageNames.Add(task.showOnes[i]);
								textures.Add("Textures/Image_npc/NpcShow_" + task.showOnes[i]);
							}
						}
					}
				}
				return textures;
			}
			return null;
		}

		/// <summary>
		/// 获取任务NPC头像表现
		/// </summary>
		/// <param name="tasks"></param>
		/// <returns></returns>
		/// <see>Database.TaskNew.cs public ShowTypeAndShowGroup GetShowType()</see>
		public static Dictionary<int, TaskItem> GetTaskItemTaskFromTaskNews(List<TaskNew> tasks)
		{
			if (tasks == null)
				return null;

			// Builds one TaskItem per task, keyed by task id, holding its head ids and half-image
			// ids; a null list gives null.
			Dictionary<int, TaskItem> taskItems = new Dictionary<int, TaskItem>();
			for (int i = 0; i < tasks.Count; i++)
			{
				List<int> showOneHeads = new List<int>();
				List<int> showTwoHeads = new List<int>();

				// For a dungeon-clear target, the target parameters must hold the map id at index
				// 0 and a head group id at index 2 as integer text, or int.Parse throws.
				if (tasks[i].target_type == (int)EnumOfMissTargetType.InstancePass)
				{
					//如果任务为通关副本任务，则需要显示副本中的半身像
					GetShowOneHeadExceptHero(showOneHeads, int.Parse(tasks[i].m_lstTargetPara[2]));
					Mapsetting instanceMap = Mapsetting.Get(int.Parse(tasks[i].m_lstTargetPara[0]));
					AddInstanceShowRes(i, showOneHeads, showTwoHeads, instanceMap);
				}
				else if (tasks[i].target_type == (int)EnumOfMissTargetType.InstanceKill)
				{
					// Kill targets read only the map id at index 0; no head group comes from the
					// parameters.
					Mapsetting instanceMap = Mapsetting.Get(int.Parse(tasks[i].m_lstTargetPara[0]));
					AddInstanceShowRes(i, showOneHeads, showTwoHeads, instanceMap);
				}

				//8-7. 任务NPC头像表现
				//单数为任务NPC头像形象（0=主角，负数=NPC#,正数=怪物#,对应下方#组编号）
				//双数为任务NPC静态半身像文件名（半身像文件名,对应下方#组编号）
				//在接取及交付任务时使用，奖励图标表现使用item,equipment
				TaskNew.ShowTypeAndShowGroup showType = tasks[i].GetShowType();
				// The task's own show group is added after any dungeon entries, and ids already
				// present are not added twice.
				AddShowTypeRes(showOneHeads, showTwoHeads, showType);
		
				ContainerUtils.DictionaryAdd<int, TaskItem>(taskItems, tasks[i].id, new TaskItem(tasks[i], showOneHeads, showTwoHeads));
			}
			return taskItems;
		}

		/// <summary>
		/// 获取一个任务中单头像，过滤掉主角头像
		/// </summary>
		/// <param name="showOneHead"></param>
		/// <param name="showOneGroupId"></param>
		/// <see>[LogicSpecification] see CheckInstance</see>
		public static void GetShowOneHeadExceptHero(List<int> showOneHead, int showOneGroupId)
		{
			// Adds each head id of the group whose showname_1 is neither "0" nor empty and that is
			// not yet in the list; a null list or a missing group leaves the list unchanged.
			if (showOneHead != null)
			{
				List<ShowOne> showOnes = ShowOne.GetShowOneByGroupId(showOneGroupId);
				if (showOnes != null)
				{
					for (int j = 0; j < showOnes.Count; j++)
						if (showOnes[j].showname_1 != "0" && showOnes[j].showname_1 != string.Empty && !showOneHead.Contains(showOnes[j].head))
							showOneHead.Add(showOnes[j].head);//showname_1字段，0表示主角，s表示怪物的名称
				}
			}
		}
		/// <summary>
		/// Applies the same filter to the ShowTwo group using its name field, adding head ids that
		/// are new to the list.
		/// </summary>
		static private void GetShowTwoHalfImageExceptHero(List<int> showTwo, int showTwoGroupId)
		{
			if (showTwo != null)
			{
				List<ShowTwo> showTwos = ShowTwo.GetShowTwoByGroupId(showTwoGroupId);
				if (showTwos != null)
				{
					for (int j = 0; j < showTwos.Count; j++)
						if (showTwos[j].name != "0" && showTwos[j].name != string.Empty && !showTwo.Contains(showTwos[j].head))
							showTwo.Add(showTwos[j].head);//showTwo字段，name：0为历程，s为场景名称
				}
			}
		}
		/// <summary>
		/// For each pair in the map's sub-condition list, the key names a CopymapScheduleInit
		/// record and the value a CopymapScheduleSettle record. A 0 or a missing record skips that
		/// side, and each record found has its show group added. A null map adds nothing.
		/// </summary>
		public static void AddInstanceShowRes(int i, List<int> showOneHeads, List<int> showTwoHeads, Mapsetting ms)
		{
			//如果任务为通关副本任务，则需要显示副本中的半身像
			if (ms != null)
			{
				for (int j = 0; j < ms.m_lstCopySubCondition.Count; j++)
				{
					int scheduleQuestInPara = ms.m_lstCopySubCondition[j].Key;
					int scheduleClearanceInPara = ms.m_lstCopySubCondition[j].Value;
                    if (scheduleQuestInPara != 0)
					{
						CopymapScheduleInit scheduleQuestInInfo = CopymapScheduleInit.Get(scheduleQuestInPara);
						if (scheduleQuestInInfo != null)
						{
							TaskNew.ShowTypeAndShowGroup showTypeOfScheduleQuestInInfo = scheduleQuestInInfo.GetShowType();
							AddShowTypeRes(showOneHeads, showTwoHeads, showTypeOfScheduleQuestInInfo);
						}
					}
					if (scheduleClearanceInPara != 0)
					{
						CopymapScheduleSettle scheduleClearanceInInfo = CopymapScheduleSettle.Get(scheduleClearanceInPara);
						if (scheduleClearanceInInfo != null)
						{
							TaskNew.ShowTypeAndShowGroup showTypeOfScheduleClearanceInInfo = scheduleClearanceInInfo.GetShowType();
							AddShowTypeRes(showOneHeads, showTwoHeads, showTypeOfScheduleClearanceInInfo);
						}
					}
				}
			}
		}
		/// <summary>
		/// A null show type adds nothing; showone goes to the head list, and every other show type
		/// goes to the half-image list.
		/// </summary>
		public static void AddShowTypeRes(List<int> showOneHeads, List<int> showTwoHeads, TaskNew.ShowTypeAndShowGroup showType)
		{
			if (showType == null)
				return;
			
			if (showType.m_showType == TaskNew.ShowType.showone)
			{
				GetShowOneHeadExceptHero(showOneHeads, showType.m_showGroupId);
			}
			else
			{
				GetShowTwoHalfImageExceptHero(showTwoHeads, showType.m_showGroupId);
			}
		}


		/// <summary>
		/// Maps missions to their task records and then to texture paths; null input gives null.
		/// </summary>
		static public List<string> GetTextureOfMissions(List<Mission> miss)
		{
			if (miss != null)
			{
				List<TaskNew> tasks = new List<TaskNew>();
				for (int i = 0; i < miss.Count; i++)
				{
					tasks.Add(miss[i].GetTaskNewInfo());
				}
				return GetTextureOfTasks(tasks);
			}
			return null;
		}

		public static List<string> GetTextureOfTasks(List<TaskNew> tasks)
		{
			Dictionary<int, TaskItem> taskItems = GetTaskItemTaskFromTaskNews(tasks);
			return GetNpcTextureFromTaskItems(taskItems);
		}


		/// <summary>
		/// Collects the distinct non-empty show_talk strings from each task's show_type1 group, in
		/// the order met. Returns null when no task has a group with entries. tasks itself must not
		/// be null.
		/// </summary>
		static public List<string> GetSoundOfTasks(List<TaskNew> tasks)
		{
			List<string> sounds = null;
			for (int i = 0; i < tasks.Count;i++)
			{
				List<ShowOne> showTalks = ShowOne.GetShowOneByGroupId(tasks[i].show_type1);
				if (showTalks == null)
					continue;

				for (int k = 0; k < showTalks.Count; k++)
				{
					if (sounds == null)
						sounds = new List<string>();

					if (!string.IsNullOrEmpty(showTalks[k].show_talk) && !sounds.Contains(showTalks[k].show_talk))
						sounds.Add(showTalks[k].show_talk);
				}
			}
			return sounds;
		}
		/// <summary>
		/// Returns the task followed by its direct follow-ups only; null input gives null.
		/// </summary>
		static public List<TaskNew> GetNextTasks(TaskNew task)
		{
			if (task != null)
			{
				List<TaskNew> nextTasks = new List<TaskNew>();
				nextTasks.Add(task);
				GetNextTasks(nextTasks);
				return nextTasks;
			}
			return null;
		}

		/// <summary>
		/// Appends task unless a task with the same id is already present; duplicates are judged by
		/// id, not by reference.
		/// </summary>
		static public void AddNoneRepTaskToList(List<TaskNew> tasks, TaskNew task)
		{
			for (int i = 0; i < tasks.Count; i++)
			{
				if (tasks[i].id == task.id)
					return;
			}
			tasks.Add(task);
		}
		/// <summary>
		/// Expands the list by one level in place: for each original entry, its task_after record
		/// and its first epic task are appended if new. Example: [A], where A leads to B and opens
		/// epic task E, becomes [A, B, E]; B's own follow-up is not added. Candidates are gathered
		/// before any are added, so the scan sees only the original entries.
		/// </summary>
		static public void GetNextTasks(List<TaskNew> tasks)
		{
			List<TaskNew> nextTasks = null;
			if (tasks != null)
			{
				nextTasks = new List<TaskNew>();
				for (int i = 0; i < tasks.Count; i++)
				{
					TaskNew afterTask = TaskNew.Get(tasks[i].task_after);
					if (afterTask != null)
					{
						nextTasks.Add(afterTask);
					}
					TaskNew task = GetFirstEpicMiss(tasks[i]);
					if (task != null)
					{
						nextTasks.Add(task);
					}
				}
				for (int i = 0; i < nextTasks.Count; i++)
				{
					AddNoneRepTaskToList(tasks, nextTasks[i]);
				}
			}
		}



		/// <summary>
		/// Returns null unless there are at least two missions; otherwise returns their task
		/// records in the same order.
		/// </summary>
		public static List<TaskNew> ConvertMissListToTaskList(List<Mission> missions)
		{
			if (missions != null && missions.Count > 1)
			{
				List<TaskNew> tasks = new List<TaskNew>();
				for (int i = 0; i < missions.Count; i++)
				{
					tasks.Add(missions[i].GetTaskNewInfo());
				}
				return tasks;
			}
			return null;
		}

        /// <summary>
        /// Splits open_epic_group into a group id and a mission id, and returns the mission record
        /// when that id is nonzero; null or empty text gives null.
        /// </summary>
        public static TaskNew GetFirstEpicMiss(TaskNew task)
		{
			int groupId = 0;
			int missId = 0;
			if (task.open_epic_group != null && task.open_epic_group != string.Empty)
			{
				TaskNew.SplitEpicInfo(task.open_epic_group, ref groupId, ref missId);
				if (missId != 0)
				{
					return TaskNew.Get(missId);
				}
			}
			return null;
		}


		/// <summary>
		/// Clears the mission data on the blackboard before writing, so the new goals replace the
		/// old ones; a null list leaves the blackboard as it was.
		/// </summary>
		public static void WriteMoveGolesToBlackboard(List<SubGole> goles)
		{
			if (goles != null)
			{
				Mission.ClearMissDataOnBlackBoard();
				Mission.WriteSubGoleToBlackboard(goles);
			}
		}

		/// <summary>
		/// Movement goals come first and the TargetNpc goal is added last as the final step. When
		/// MoveToNpc returns null, nothing is written. When it returns an empty list, only
		/// TargetNpc is written.
		/// </summary>
		public static void TalkToNpc(int npcId)
		{
			List<SubGole> goles = MoveToNpc(npcId);
			if (goles != null)
			{
				goles.Add(new TargetNpc(npcId));
			}
			WriteMoveGolesToBlackboard(goles);
		}


		/// <summary>
		/// npc下有点击交互时使用
		/// </summary>
		/// <param name="npcId"></param>
		public static List<SubGole> MoveToNpc(int npcId)
		{
			//根据Id查找到人物，如果找到也没意义，因为玩家不在NPC附近需要AOI同步NPC信息过来
			string mapName = MissionManager.Instance.m_newAutoMiss.EntityTable.GetMapNameOfNpc(npcId);
			// Finds the NPC's position through its map name, the Scene-type Mapsetting for that
			// name and that map's minimap data, then moves to the stored position. Any failed
			// lookup, or having no active scene, gives null.
			if (!string.IsNullOrEmpty(mapName))//如果在当前地图上找不到则通过预先设置的路径寻找到相应的地图
			{
				//mapSettingID
				Database.Mapsetting ms = Database.Mapsetting.Get(mapName, Database.TMapType.Scene);
				if (ms != null)
				{
					int targetSceneMapId = ms.id;

					Scene scene = WorldState.activeScene;
					if (scene != null)
					{
						MapInfoData.MapBody curPlayerInMapInfo = MapInfoData.LoadSceneMsg(GameFilePathDef.MinimapDirPath, ms.name);
						if (curPlayerInMapInfo != null)
						{
							NpcStubData npcInfo = curPlayerInMapInfo.mapNpcStubs.Find(t => t.m_id == npcId);
							if (npcInfo != null)
							{
								return MoveToPosition(npcInfo.m_pos, ms.name);
							}
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// 根据目标位置，和目标所在地图移动到指定的坐标点
		/// </summary>
		/// <param name="targetPos"></param>
		/// <param name="targetMap"></param>
		public static List<SubGole> MoveToPosition(Vector3 targetPos, string targetMap = null)
		{
			// Passes straight to MoveToMap, so the target map decides whether path goals come
			// before the position goal.
			return MoveToMap(targetMap, targetPos);
		}

		/// <summary>
		/// 根据所在当前场景Id和目标的位置，和目标地图寻找路径并按路线移动到目标所在地图
		/// MoveToMap子目标为节点式的，目的是当玩家在执行任务的时候突然传送到相应场景，则不会继续执行子目标
		/// 导致执行失败，需要外层调用实时生成子目标
		/// </summary>
		/// <param name="targetMap"></param>
		/// <param name="targetPos"></param>
		public static List<SubGole> MoveToMap(string targetMap, Vector3 targetPos)
		{
			// Returns a list, never null. The same map gives one position goal. Another non-empty
			// map gives the path goals from FindPathToTargetMap followed by the position goal, and
			// no position goal if no path is found. A null scene gives an empty list.
			List<SubGole> subGoles = new List<SubGole>();
			Scene scene = WorldState.activeScene;
			if (scene != null)
			{
				if (targetMap == scene.name)
				{
					subGoles.Add(new MoveToPoistionGole(targetPos));
				}
				else if (!string.IsNullOrEmpty(targetMap))
				{
					if (MissionManager.Instance.m_newAutoMiss.FindPathToTargetMap(subGoles, targetMap))				
					{
						subGoles.Add(new MoveToPoistionGole(targetPos));
					}
				}
				
			}
			return subGoles;
		}

	}
}
