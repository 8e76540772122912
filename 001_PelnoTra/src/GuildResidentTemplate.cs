/*
 * Daily challenge panel for two guild tasks: a detect slot (index 0, server task type 1) and a
 * patrol slot (index 1, type 2). Awake wires the labels and buttons, registers for GS2U_GuildTask
 * and requests the task list. Each reply is merged into m_taskList, and both slots are redrawn by
 * DisplayDetectTask, which stores the slot's GuildTask in the data holder of the slot's root
 * object. The button handlers read that task back, check the level condition, and send accept,
 * give-up, reward or enter-guild-home requests depending on the task state. m_saveTaskType carries
 * the slot type from ButtonHandle to the give-up confirmation callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Locale;
using Common;
using Database;
using DarkLand;
using UICommon;
using Network.Messages;

public class GuildResidentTemplate : Daily.ChallengePanelTemplate
{
    private UILabel m_conditionDes;
    /// <summary>
    /// Map id handed to NeedUpdateResource before the enter-guild-home request is sent.
    /// </summary>
    static public int MapID = 6017;

    private Network.NetMessageReg m_msgReg;
    /// <summary>
    /// These two-element arrays are indexed by slot: 0 for detect, 1 for patrol.
    /// </summary>
    UILabel[] m_taskCount = new UILabel[2];
    UILabel[] m_taskDes = new UILabel[2];
    UILabel[] m_taskReward = new UILabel[2];
    UILabel[] m_noGet = new UILabel[2];
    UnityEngine.Transform[] m_buttonHandle = new UnityEngine.Transform[2];
    /// <summary>
    /// Format strings are indexed by slot * 4 + subType - 1. Entries 0-3 serve detect subtypes 1-4
    /// and entries 4-7 serve patrol subtypes; entry 4 is empty, and DisplayTaskDescrip has no case
    /// that uses it.
    /// </summary>
    string[] m_taskDescriptStr = new string[8];
    List<GuildTask> m_taskList = new List<GuildTask>();
    /// <summary>
    /// Slot type (1 or 2) from the last ButtonHandle call, read by ConfirmGiveUp when the dialog is
    /// confirmed.
    /// </summary>
    byte m_saveTaskType = 0;
    void Awake()
    {
        base.Awake();

        m_taskCount[0] = transform.Find("Info/Detect/Head/Count").GetComponent<UILabel>();
        m_taskDes[0] = transform.Find("Info/Detect/Content").GetComponent<UILabel>();
        m_taskReward[0] = transform.Find("Info/Detect/ContentReward").GetComponent<UILabel>();
        m_noGet[0] = transform.Find("Info/Detect/NoGet").GetComponent<UILabel>();

        m_taskCount[1] = transform.Find("Info/Patrol/Head/Count").GetComponent<UILabel>();
        m_taskDes[1] = transform.Find("Info/Patrol/Content").GetComponent<UILabel>();
        m_taskReward[1] = transform.Find("Info/Patrol/ContentReward").GetComponent<UILabel>();
        m_noGet[1] = transform.Find("Info/Patrol/NoGet").GetComponent<UILabel>();

        m_buttonHandle[0] = transform.Find("Info/Detect/Button");
        m_buttonHandle[1] = transform.Find("Info/Patrol/Button");

        // ButtonGo, Button and Content share the slot root as their parent, and DisplayDetectTask
        // tags that root through m_taskDes' parent. Each click handler can therefore recover its
        // task from go.transform.parent.
        UIEventListener.Get(transform.Find("Info/Detect/ButtonGo").gameObject).onClick = OnButtonGoDetect;
        UIEventListener.Get(transform.Find("Info/Detect/Button").gameObject).onClick = OnButtonDetect;

        UIEventListener.Get(transform.Find("Info/Patrol/ButtonGo").gameObject).onClick = OnButtonGoPatrol;
        UIEventListener.Get(transform.Find("Info/Patrol/Button").gameObject).onClick = OnButtonPatrol;

        m_taskDescriptStr[0] = TextManager.GetText_S(TextDef.GuildTask_Detect_Gulid_Player);
        m_taskDescriptStr[1] = TextManager.GetText_S(TextDef.GuildTask_Detect_Gulid_Monster);
        m_taskDescriptStr[2] = TextManager.GetText_S(TextDef.GuildTask_Detect_Gulid_Num_Item_Num);
        m_taskDescriptStr[3] = TextManager.GetText_S(TextDef.GuildTask_Detect_Gulid_Item);
        m_taskDescriptStr[4] = string.Empty;
        m_taskDescriptStr[5] = TextManager.GetText_S(TextDef.GuildTask_Patrol_Monster);
        m_taskDescriptStr[6] = TextManager.GetText_S(TextDef.GuildTask_Patrol_Num_Item_Num);
        m_taskDescriptStr[7] = TextManager.GetText_S(TextDef.GuildTask_Patrol_Item);

        m_conditionDes = transform.Find("Info/Condition").GetComponent<UILabel>();
        DailyInterface ins = DailyInterface.Get((int)m_type);
        if (null != ins)
        {
            m_conditionDes.text = ins.txt;
        }

        // The registration is kept so OnPreDestroy can dispose it and stop OnNetMessage from
        // running after the panel is gone.
        m_msgReg = new Network.NetMessageReg(
                Network.NetMessageReg.Bind<Network.Messages.GS2U_GuildTask>(OnNetMessage));

        Network.Messages.U2GS_RequestGuildTask requestMsg = new Network.Messages.U2GS_RequestGuildTask();
        Network.Networker.Instance.SendMessage(requestMsg);
        // Both slots are drawn before any reply arrives. With an empty list they show the state-1
        // button, the NoGet label and empty texts.
        m_taskList.Clear();

        DisplayDetectTask(0);
        DisplayDetectTask(1);
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        
        if (null != m_msgReg)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }
    /// <summary>
    /// Stops on the operation cooldown, on a missing task or on too low a level. Otherwise it gives
    /// NeedUpdateResource a callback for MapID that sends U2GS_EnterGuildHome for the task's target
    /// guild, and then closes the daily panel; OnButtonGoPatrol repeats these steps for the patrol
    /// slot.
    /// </summary>
    private void OnButtonGoDetect(GameObject go)
    {
        if (!OperateCD.OpCdHandle(0))
        {
            return;
        }

        GuildTask ins = UICustomDataHolder.Get(go.transform.parent.gameObject).data as GuildTask;
        if (null == ins)
            return;
        if(!IsOpenCondition())
            return;
        Daily.DailyManager.Instance.NeedUpdateResource(MapID, delegate ()
        {
            Network.Messages.U2GS_EnterGuildHome ehm = new Network.Messages.U2GS_EnterGuildHome();
            ehm.m_targetGuildID = ins.m_targetGuildID;
            Network.Networker.Instance.SendMessage(ehm);
        });
        Daily.DailyManager.Instance.CloseDailyPanel();
    }
    private void OnButtonGoPatrol(GameObject go)
    {
        if (!OperateCD.OpCdHandle(0))
        {
            return;
        }
        GuildTask ins = UICustomDataHolder.Get(go.transform.parent.gameObject).data as GuildTask;
        if (null == ins)
            return;
        if(!IsOpenCondition())
            return;
        Daily.DailyManager.Instance.NeedUpdateResource(MapID, delegate ()
        {
            Network.Messages.U2GS_EnterGuildHome ehm = new Network.Messages.U2GS_EnterGuildHome();
            ehm.m_targetGuildID = ins.m_targetGuildID;
            Network.Networker.Instance.SendMessage(ehm);
        });
        Daily.DailyManager.Instance.CloseDailyPanel();
    }
    private void OnButtonDetect(GameObject go)
    {
        ButtonHandle(1, go);
    }

    private void OnButtonPatrol(GameObject go)
    {
        ButtonHandle(2, go);
    }

    /// <summary>
    /// t is the server task type, 1 for detect and 2 for patrol, matching DisplayDetectTask's
    /// opType + 1.
    /// </summary>
    void ButtonHandle(byte t, GameObject go)
    {
        GuildTask ins = UICustomDataHolder.Get(go.transform.parent.gameObject).data as GuildTask;
        if (null == ins)
            return;
        if(!IsOpenCondition())
            return;
        // Saved before the switch so the give-up dialog's confirm callback knows which slot to
        // give up.
        m_saveTaskType = t;
        switch(ins.m_taskState)
        {
            case 1://接受
            Network.Messages.U2GS_AcceptGuildTask atCom = new Network.Messages.U2GS_AcceptGuildTask();
            atCom.m_taskType = t;
            Network.Networker.Instance.SendMessage(atCom);
            break;
            case 2://放弃
            ButtonInformation confirmButton = new ButtonInformation();
            confirmButton.buttonName = TextManager.Instance.GetTextConfirm();
            confirmButton.buttonFunc = ConfirmGiveUp;
            ButtonInformation cancelButton = new ButtonInformation();
            cancelButton.buttonName = TextManager.Instance.GetTextCancel();
            cancelButton.buttonFunc = null;            
            // The cooldown shown in the give-up hint is the first parameter of the
            // guildhome_taskcd setup entry, or 0 when the entry is missing. The listed reward
            // comes from the waive tables through GetRewardString(gt, true).
            int resetInter = 0;
            GlobalSetup line = GlobalSetup.Get("guildhome_taskcd");
            if(null != line)
            {
                resetInter = line.setpara.Get<int>(0);
            }
            string strReward = string.Empty;
            GuildhomeTask gt = GuildhomeTask.Get((int)ins.m_taskID);
            if (null != gt)
                strReward = GetRewardString(gt, true);
            string strContent = string.Format(TextManager.GetText_S(TextDef.GuildResident_Give_Up_Hint), resetInter, strReward);
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, strContent, confirmButton, cancelButton);
            break;
            case 3://领奖
            // Claiming the reward is followed at once by an accept request for the same slot type.
            Network.Messages.U2GS_GetGuildHomeReward gdHome = new Network.Messages.U2GS_GetGuildHomeReward();
            gdHome.m_taskType = t;
            Network.Networker.Instance.SendMessage(gdHome);
            Network.Messages.U2GS_AcceptGuildTask autCom = new Network.Messages.U2GS_AcceptGuildTask();
            autCom.m_taskType = t;
            Network.Networker.Instance.SendMessage(autCom);
            break;
        }
    }
    /// <summary>
    /// Takes the first task in m_taskList whose type is opType + 1. A null result is still stored,
    /// so the button handlers on an empty slot return early.
    /// </summary>
    void DisplayDetectTask(int opType)
    {
        GuildTask ins = null;
        for (int i = 0; i < m_taskList.Count; i ++)
        {
            GuildTask task = m_taskList[i];
            if (task.m_taskType == opType + 1)
            {
                ins = task;
                break;
            }
        }
        UICustomDataHolder.Get(m_taskDes[opType].transform.parent.gameObject).data = ins;
        // NoGet shows when the slot has no task, or when its task id is 0 while the current run
        // count differs from the maximum.
        m_noGet[opType].gameObject.SetActive(ins == null || (ins.m_taskID == 0 && ins.m_curTimes != ins.m_maxTimes));

        // A missing task is drawn as state 1. Button child 0, 1 or 2 is shown for state 1, 2 or 3,
        // matching the accept, give-up and claim actions in ButtonHandle, and only state 3 uses
        // the Button_big_1 sprite.
        int curTaskState = 1;
        if (null != ins)
            curTaskState = ins.m_taskState;
        switch (curTaskState)
        {
            case 1:
                m_buttonHandle[opType].GetChild(0).gameObject.SetActive(true);
                m_buttonHandle[opType].GetChild(1).gameObject.SetActive(false);
                m_buttonHandle[opType].GetChild(2).gameObject.SetActive(false);
                UIResourPath.SetAllIcon(ResourceType.Public, m_buttonHandle[opType].GetComponent<UISprite>(), "Button_big_2");
            break;
            case 2:
                m_buttonHandle[opType].GetChild(0).gameObject.SetActive(false);
                m_buttonHandle[opType].GetChild(1).gameObject.SetActive(true);
                m_buttonHandle[opType].GetChild(2).gameObject.SetActive(false);
                UIResourPath.SetAllIcon(ResourceType.Public, m_buttonHandle[opType].GetComponent<UISprite>(), "Button_big_2");
            break;
            case 3:
                m_buttonHandle[opType].GetChild(0).gameObject.SetActive(false);
                m_buttonHandle[opType].GetChild(1).gameObject.SetActive(false);
                m_buttonHandle[opType].GetChild(2).gameObject.SetActive(true);
                UIResourPath.SetAllIcon(ResourceType.Public, m_buttonHandle[opType].GetComponent<UISprite>(), "Button_big_1");
            break;    
        };
        
        GuildhomeTask gt = null;

        m_taskCount[opType].text = string.Empty;
        if (null != ins)
        {
            gt = GuildhomeTask.Get((int)ins.m_taskID);
            // Remaining runs are clamped at zero, so a maximum of 5 with a current count of 7
            // shows 0 of 5.
            int last = ins.m_maxTimes - ins.m_curTimes;
            if (last < 0)
                last = 0;
            m_taskCount[opType].text = string.Format(TextManager.GetText_S(TextDef.GuildTask_Count), last, ins.m_maxTimes);
        }

        m_taskReward[opType].text = string.Empty;
        // Reward text needs a real task id and a table row whose normal_drop, normal_exp and level
        // fields are all present, since GetRewardString reads them.
        if (null != ins && ins.m_taskID > 0 && null != gt 
            && null != gt.normal_drop && null != gt.normal_exp && null != gt.level)
        {
            m_taskReward[opType].text = GetRewardString(gt);
        }

        DisplayTaskDescrip(opType, ins, gt);
    }
    /// <summary>
    /// The guard keeps subType in 1-4 and task_type in 1-2, so the switch key opType * 4 + subType
    /// lies between 1 and 8. For example, patrol with subType 3 gives case 7 and format string 6.
    /// Key 5 matches no case and leaves the text empty.
    /// </summary>
    void DisplayTaskDescrip(int opType, GuildTask info, GuildhomeTask ght)
    {
        m_taskDes[opType].text = string.Empty;
        if(null != info && info.m_taskID > 0 && null != ght)
        {
            if (ght.task_subType <= 0 || ght.task_subType > 4 ||
                ght.task_type <= 0 || ght.task_type > 2)
                return;
            switch(opType * 4 + ght.task_subType)
            {
                case 1://侦查工会名字，玩家名字，任务次数，目标任务次数
                    m_taskDes[opType].text = string.Format(m_taskDescriptStr[opType * 4 + ght.task_subType - 1], 
                        info.m_targetGuildName, info.m_targetPLayerName, info.m_number1, ght.param2);
                break;
                case 2://侦查工会名字，怪物名，杀怪数,目标杀怪个数
                    string monsStr = string.Empty;
                    Database.Monster monsTemp = Database.Monster.Get(ght.param1);
                    if (null != monsTemp)
                    {
                        monsStr = monsTemp.ShowName;
                    }
                    m_taskDes[opType].text = string.Format(m_taskDescriptStr[opType * 4 + ght.task_subType - 1], 
                        info.m_targetGuildName, monsStr, info.m_number2, ght.param2);
                break;
                case 3://侦查工会名字，物品数量，物品类型，任务次数,目标任务次数
                    m_taskDes[opType].text = string.Format(m_taskDescriptStr[opType * 4 + ght.task_subType - 1], 
                        info.m_targetGuildName, info.m_number1, ght.param1, info.m_number2, ght.param2);
                break;
                case 4://侦查工会名字，物品名，提交物品个数,目标提交物品个数
                    string objStr = string.Empty;
                    Database.Object objTemp = Database.Object.Get(ght.param1);
                    if (null != objTemp)
                    {
                        objStr = objTemp.name;
                    }
                    m_taskDes[opType].text = string.Format(m_taskDescriptStr[opType * 4 + ght.task_subType - 1], 
                        info.m_targetGuildName, objStr, info.m_number2, ght.param2);
                break;
                case 6://巡逻怪物名，杀怪数，目标杀怪数
                    string patrol_mons = string.Empty;
                    Database.Monster pmtemp = Database.Monster.Get(ght.param1);
                    if (null != pmtemp)
                    {
                        patrol_mons = pmtemp.ShowName;
                    }
                    m_taskDes[opType].text = string.Format(m_taskDescriptStr[opType * 4 + ght.task_subType - 1], 
                        patrol_mons, info.m_number2, ght.param2);
                break;
                case 7://巡逻物品数量，物品类型，任务次数，目标任务次数
                    m_taskDes[opType].text = string.Format(m_taskDescriptStr[opType * 4 + ght.task_subType - 1], 
                        info.m_number1, ght.param1, info.m_number2, ght.param2);
                break;
                case 8://巡逻物品名，提交物品个数，目标提交物品个数
                    string patrol_obj = string.Empty;
                    Database.Object potemp = Database.Object.Get(ght.param1);
                    if (null != potemp)
                    {
                        patrol_obj = potemp.name;
                    }
                    m_taskDes[opType].text = string.Format(m_taskDescriptStr[opType * 4 + ght.task_subType - 1], 
                        patrol_obj, info.m_number2, ght.param2);
                break;
            }
        }
    }
    /// <summary>
    /// The required level is the first parameter of the newyearminlevel setup entry, or 0 when the
    /// entry is absent. With no player props loaded the check fails and shows the open-condition
    /// prompt, just as a low level does.
    /// </summary>
    bool IsOpenCondition()
    {
        int level = 0;
        GlobalSetup line = GlobalSetup.Get("newyearminlevel");
        if(null != line)
        {
            level = line.setpara.Get<int>(0);
        }
        if(null != PelnoTra.LPersistentData.props && PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level) >= level)
        {
            return true;
        }

        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.GuildResident_Open_Condition));

        return false;
    }
    /// <summary>
    /// Stored tasks that share a type with an incoming task are removed, and then all incoming
    /// tasks are appended. Both slots are redrawn even when the message or its task list is null.
    /// </summary>
    void OnNetMessage(Network.Messages.GS2U_GuildTask iMsg)
    {
        if (null != iMsg && null != iMsg.m_tasks)
        {
            for(int i = 0; i < iMsg.m_tasks.Count; i ++)
            {
                GuildTask task = iMsg.m_tasks[i];
                for(int j = 0; j < m_taskList.Count; j ++)
                {
                    if(m_taskList[j].m_taskType == task.m_taskType)
                    {
                        m_taskList.RemoveAt(j);
                    }
                }
            }
            m_taskList.AddRange(iMsg.m_tasks);
        }
        DisplayDetectTask(0);
        DisplayDetectTask(1);
    }

    /// <summary>
    /// Gives up the slot type saved by the last ButtonHandle call.
    /// </summary>
    void ConfirmGiveUp()
    {
        Network.Messages.U2GS_GiveUpGuildTask giveUpMsg = new Network.Messages.U2GS_GiveUpGuildTask();
        giveUpMsg.m_taskType = m_saveTaskType;
        Network.Networker.Instance.SendMessage(giveUpMsg);
    }

    /// <summary>
    /// The reward column is the index of the first two-integer [min, max] bracket in ght.level that
    /// contains the player's level, or 0 when none matches. With brackets [1,30] and [31,60], a
    /// level 40 player reads index 1 of the exp and drop arrays. Give-up text reads waive_exp and
    /// waive_drop instead of the normal arrays.
    /// </summary>
    string GetRewardString(GuildhomeTask ght, bool isGiveup = false)
    {
        string strResult = string.Empty;
        int curIndex = 0;
        int level = 0;
        if (null != PelnoTra.LPersistentData.props)
        {
            level = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
        }
        for(int i = 0, max = ght.level.GetArrayCount(); i < max; i ++)
        {
            DataTable array = ght.level.GetTable(i);
            if(null != array && array.GetArrayCount() == 2 && level >= array.GetInteger(0) && level <= array.GetInteger(1))
            {
                curIndex = i;
                break;
            }
        }
        DataTable expArr = isGiveup ? ght.waive_exp : ght.normal_exp;
        if(null != expArr && curIndex < expArr.GetArrayCount())
        {
            strResult = string.Format("[00ff00]{0}X{1}[-]", TextManager.GetText_S(TextDef.Common_Exp), expArr.GetInteger(curIndex));
        }
        DataTable dropArr = isGiveup ? ght.waive_drop : ght.normal_drop;
        if(null != dropArr && curIndex < dropArr.GetArrayCount())
        {
            List<PveItem> items = new List<PveItem>();
            // The drop id is expanded into items by GetDropItemInfo. Each item with an Item table
            // row is appended after two spaces as green "name X count", and items without a row
            // are skipped.
            DarkLand.DarkLandRewardPanel.GetDropItemInfo(ref items, dropArr.GetInteger(curIndex));
            for (int i = 0; i < items.Count; i ++)
            {
                Network.Messages.PveItem tmpItem = items[i];
                Database.Item curDrop = Database.Item.Get((int)tmpItem.m_id);
                if(null != curDrop)
                {
                    strResult = string.Format("{0}  [00ff00]{1}X{2}[-]", strResult, curDrop.name, tmpItem.m_num);
                }
            }
        }
        return strResult;
    }
}
