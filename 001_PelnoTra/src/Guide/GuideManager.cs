/*
 * Turns game events into guides: Initialize hooks mission, map, level, corner-mark and scene
 * signals, and each handler looks up the guide rows for its trigger and starts GenGuide per row.
 * GenGuide filters repeat instance guides, stores the guide id in m_currentGuideId and shows the
 * guide as a blocking panel, an arrow, a tab effect, a queued system message or an explanation
 * panel. Arrow guides hook the button click so OnClickCallBack closes the arrow and chains to the
 * row's next guide. Tab-effect guides stay in m_lstTabVfxs until MakeTagHightLight plays their
 * effects and a tab click removes them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PelroTo;
using PelroTo.VFX;
using Game;
using UnityEngine;
using Common;
using Database;
using NewMission;

namespace Guide
{
    using Guide = Database.Guide;

    public class GuideManager : Singleton<GuideManager>
    {       
        /// <summary>
        /// Resource path of the effect MakeTagHightLight plays on each highlighted tab.
        /// </summary>
        private const string TabVfxPath = "ui/TabEffect";
        /// <summary>
        /// Seconds MakeTagHightLight waits before searching the panel for tabs to highlight.
        /// </summary>
        private const float PanelDuration = 0.8f;
        public const int TimeOverFinishType = 4;
        private const int InstanceGuideTirggerType = 6;   // 由于玩家副本新手指引坐标和NPC对话坐标冲突做适配
        private const int Instance114 = 114;
        private const int Instance101 = 101;

        /// <summary>
        /// 每次进游戏都要重新记录
        /// </summary>
        private List<TabVfxData> m_lstTabVfxs;
        /// <summary>
        /// Plays and stops the tab effects; the ids it returns are kept in TabVfxData.VfxId so
        /// OnClickTab can stop one effect, while MakeTagHightLight and StopAllVfx stop them all.
        /// </summary>
        private BindVFXContainer m_vfxPlayer;

        /// <summary>
        /// Last level seen; 0 means none since login, so the first LevelUp signal after login only
        /// records the level.
        /// </summary>
        private int m_oldLevel;
        private bool m_isInBossSkillGuide;
        /// <summary>
        /// Set by OnEnterScene and cleared by WaitForEnterInstance, which polls it to learn when a
        /// PveInst map has been entered.
        /// </summary>
        private bool m_isEnterdInstance;
        /// <summary>
        /// Id of the guide GenGuide started last; HandlNextGuideData chains from this row, so a
        /// newer guide takes over from one whose arrow is still waiting for a click.
        /// </summary>
        public int m_currentGuideId;

        /// <summary>
        /// Tab特效记录类（用于判断一个特效是否已经添加并没有删除）
        /// </summary>
        private class TabVfxData
        {
            private Guide m_guide;
            private uint vfxId = 0;

            public TabVfxData(Guide guide, uint vfxId = 0)
            {
                m_guide = guide;
            }

            public Guide Guide
            {
                get { return m_guide; }
                set { m_guide = value; }
            }

            /// <summary>
            /// Stays 0 until MakeTagHightLight stores the id of the effect it played for this
            /// record; OnClickTab passes it to the player's Stop.
            /// </summary>
            public uint VfxId
            {
                get { return vfxId; }
                set { vfxId = value; }
            }

            public override int GetHashCode()
            {
                return Guide.GetHashCode() ^ (int)vfxId;
            }

            /// <summary>
            /// Two records are equal when their guides share an id, so List.Contains in GenGuide
            /// and List.Remove in OnClickTab treat records of the same guide as one whatever their
            /// VfxId.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }
                TabVfxData toReturn = obj as TabVfxData;
                if (toReturn == null)
                {
                    return false;
                }
                return (Guide.id == toReturn.Guide.id);
            }
        }

        private static int debugCount = 0;

        public bool IsInBossSkillGuide
        {
            get { return m_isInBossSkillGuide; }
            set { m_isInBossSkillGuide = value; }
        }

        /// <summary>
        /// 由于GuidePanel关闭之后防御部分比较乱，所以统一到这里执行
        /// </summary>
        /// <param name="go"></param>
        public void OnClickCallBack(GameObject go)
        {
            // Unsubscribing first makes the guide step finish once; later clicks on the same
            // button no longer chain guides. The search covers children because AddArrow may have
            // subscribed on a child listener.
            UIEventListener touchListener = go.GetComponentInChildren<UIEventListener>();
            if (touchListener != null)
            {
                touchListener.onClick -= OnClickCallBack;
            }

            // AddArrow parents the arrow under the button, so it is found among the clicked
            // object's children by name.
            Transform arrowTran = UnityUtils.FindChildContainsString(go.transform, "ArrowPanel");
            if (arrowTran != null)
            {
                var arrowPanel = arrowTran.GetComponent<ArrowPanel>();
                arrowPanel.Close();
            }

            // 处理链式指引
            HandlNextGuideData();
        }
        
        /// <summary>
        /// Starts the guide named by the next field of the m_currentGuideId row; next 0 or an id
        /// with no row ends the chain. Example: row 20 with next 21 starts GenGuide for 21, which
        /// then sets m_currentGuideId to 21.
        /// </summary>
        public void HandlNextGuideData()
        {
            Guide currentdata = Guide.Get(m_currentGuideId);
            if (currentdata != null)
            {
                if (currentdata.next != 0)
                {
                    Guide nextdata = Guide.Get(currentdata.next);
                    if (nextdata != null)
                    {
                        Root.coro.StartCoroutine(GenGuide(nextdata));
                    }
                }
            }
        }

        /// <summary>
        /// 给按钮添加冒泡特效
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        IEnumerator AddArrow(GuideInfo info)
        {
            // Waits the row's delay, then finds the target scene by the type name in m_para3; a
            // missing scene ends the coroutine with no arrow.
            yield return new WaitForSeconds(info.m_delayTime);
            UIScene parent = Singleton<UIManager>.Instance.FindUISceneByTypeName(info.m_para3);
            yield return new WaitForEndOfFrame();
            if (parent != null)
            {
                // Keeps waiting frame by frame while the scene is inactive, since the button is
                // searched only once it shows.
                while (!parent.gameObject.activeInHierarchy)
                {
                    yield return new WaitForEndOfFrame();
                }

                // The button is found in two steps: a child whose name contains m_para4, then
                // under it a child with a BoxCollider whose name contains m_para5; a missing
                // parent ends the coroutine with no arrow.
                Transform btnParentObjTran = UnityUtils.FindChildContainsString(parent.transform, info.m_para4);
                if (btnParentObjTran == null)
                {
                    yield break;
                }
                Transform btnTran = UnityUtils.FindChildContainsStringWithBoxCollider(btnParentObjTran.transform, info.m_para5);
                if (btnTran != null)
                {
                    GameObject btn = btnTran.gameObject;

                    ArrowPanel arrow = null;

                    // For click-finished guides the hook goes on an existing UIEventListener in
                    // the button's children, or on a new listener when the button itself has a
                    // BoxCollider; OnClickCallBack later removes it.
                    if (info.m_finishType == (int)GuideUtils.GuideFinishType.ClickBtn)
                    {
                        UIEventListener touchListener = btn.GetComponentInChildren<UIEventListener>();
                        if (touchListener != null)
                        {
                            touchListener.onClick += OnClickCallBack;
                        }
                        else
                        {
                            var boxCollider = btn.GetComponent<BoxCollider>();
                            if (boxCollider != null)
                            {
                                touchListener = btn.AddComponent<UIEventListener>();
                                touchListener.onClick += OnClickCallBack;
                            }
                        }
                        arrow = GuideUtils.AddArrow(btn, info);
                    }
                    else if (info.m_finishType == (int)GuideUtils.GuideFinishType.OverTime)
                    {
                        // Time-finished guides pass m_finishPar as the arrow's timeout instead of
                        // the default 5 in GuideUtils.AddArrow.
                        arrow = GuideUtils.AddArrow(btn, info, info.m_finishPar);
                    }

                    // Parenting under the button lets OnClickCallBack find and close the arrow;
                    // OverTimeClose is started for either finish type.
                    arrow.transform.parent = btn.transform;
                    Root.coro.StartCoroutine(arrow.OverTimeClose());
                    arrow.m_isBlocked = false;
                }
            }
        }

        /// <summary>
        /// Must run before any signal fires, because the handlers reach m_lstTabVfxs and
        /// m_vfxPlayer, which are created here.
        /// </summary>
        public override void Initialize()
        {
            m_vfxPlayer = new BindVFXContainer();
            m_lstTabVfxs = new List<TabVfxData>();

            Sig.mission.slot_AddNewAcceptTask += OnGuideAcceptMiss;
            Sig.mission.slot_AddNewCompleteTask += OnGuideCompleteMiss;
            Sig.mission.slot_ClearCornerMark += OnClearCornerMark;
            Sig.scene.slot_ChangeMap += OnGuideEnterPlaneOrInstance;
            Sig.property.slot_LevelUpTo += OnGuideLevelUp;
            Sig.scene.slot_EnterScene += OnEnterScene;
            // Quitting to login resets the per-session state, so the first level signal of the
            // next login is only recorded and triggers no guides.
            Sig.scene.slot_QuitToLogin += delegate()
            {
                m_oldLevel = 0;
                m_isInBossSkillGuide = false;
                m_currentGuideId = 0;
                m_isEnterdInstance = false;
            };
            Sig.scene.slot_OpenLoadingPanel += OnOpenLoadingPanel;
        }

        /// <summary>
        /// Arrows are not carried across loading: any open ArrowPanel is force-closed when the
        /// loading panel opens.
        /// </summary>
        private void OnOpenLoadingPanel()
        {
            ArrowPanel arrowPanel = Singleton<UIManager>.Instance.FindUISceneByType<ArrowPanel>();
            if (arrowPanel != null)
            {
                arrowPanel.ForceToClose();
            }
        }

        public override void Uninitialize()
        {

        }

        /// <summary>
        /// Fires guides only for the exact new level, and never on the first signal after login.
        /// Example: m_oldLevel 0 and level 10 stores 10 and shows nothing; a later 12 starts the
        /// LevelUp guides for 12 only, not 11's, and stores 12; a repeated 12 returns at once.
        /// </summary>
        private void OnGuideLevelUp(int level)
        {
            if (m_oldLevel == level)
            {
                return;
            }
            else if (m_oldLevel == 0)
            {
                m_oldLevel = level;
                return;
            }
            else if (m_oldLevel != level)
            {
                List<Guide> guideData = Guide.GetGuideByTriggerType(Guide.Triggertype.LevelUp, level);
                if (guideData != null)
                {
                    for (int a = 0; a < guideData.Count; a++)
                    {
                        Root.coro.StartCoroutine(GenGuide(guideData[a]));
                    }
                }
                m_oldLevel = level;
            }
        }

        /// <summary>
        /// Tells WaitForEnterInstance that the instance scene has been entered.
        /// </summary>
        private void OnEnterScene(int mapId)
        {
            m_isEnterdInstance = true;
        }

        /// <summary>
        /// 玩家副本新手指引适配
        /// </summary>
        /// <param name="mapInfo"></param>
        /// <returns>IEnumerator</returns>
        IEnumerator WaitForEnterInstance(Mapsetting mapInfo)
        {
            // For PveInst maps the guides wait for OnEnterScene, up to 3 seconds of summed frame
            // time (about 180 frames at 60 fps); other maps do the lookup at once, inside the
            // StartCoroutine call.
            if (mapInfo.GetMapType() == TMapType.PveInst)
            {
                m_isEnterdInstance = false;
                float overTime = 0f;
                while (!m_isEnterdInstance)
                {
                    overTime += Time.deltaTime;
                    if (overTime >= 3f)
                    {
                        break;
                    }
                    yield return new WaitForEndOfFrame();
                }
            }
            // Rows are keyed by trigger EnterPlaneOrInstance and the map id.
            List<Guide> guideData = Guide.GetGuideByTriggerType(Guide.Triggertype.EnterPlaneOrInstance, mapInfo.id);
            if (guideData != null)
            {
                for (int a = 0; a < guideData.Count; a++)
                {
                    Root.coro.StartCoroutine(GenGuide(guideData[a]));
                }
            }
        }

        public void OnGuideEnterPlaneOrInstance(Mapsetting mapInfo)
        {
            // 添加协程等待是否有进入副本的指引，如果没有则立刻进行指引：否则需进入副本后及时删除
            Root.coro.StartCoroutine(WaitForEnterInstance(mapInfo));
        }

        /// <summary>
        /// Corner-mark and completed-mission guides pass needDelay, so GenGuide first waits
        /// MissionManager.DelayCounter frames.
        /// </summary>
        public void OnClearCornerMark(int Id)
        {
            List<Guide> guideData = Guide.GetGuideByTriggerType(Guide.Triggertype.ClearCornerMark, Id);
            if (guideData != null)
            {
                for (int a = 0; a < guideData.Count; a++)
                {
                    Root.coro.StartCoroutine(GenGuide(guideData[a], true));
                }
            }
        }

        public void OnGuideCompleteMiss(int missId)
        {
            List<Guide> guideData = Guide.GetGuideByTriggerType(Guide.Triggertype.CompleteMission, missId);
            if (guideData != null)
            {
                for (int a = 0; a < guideData.Count; a++)
                {
                    Root.coro.StartCoroutine(GenGuide(guideData[a], true));
                }
            }
            // StartCoroutine runs each GenGuide up to its first yield before returning, so every
            // guide above has already copied DelayCounter; resetting it here keeps later guides
            // from waiting. Example: DelayCounter 3 makes each guide wait three end-of-frame
            // yields, then the counter becomes 0.
            MissionManager.Instance.DelayCounter = 0;
        }

        public void OnGuideAcceptMiss(int missId)
        {
            List<Guide> guideData = Guide.GetGuideByTriggerType(Guide.Triggertype.AcceptMission, missId);
            if (guideData != null)
            {
                for (int a = 0; a < guideData.Count; a++)
                {
                    Root.coro.StartCoroutine(GenGuide(guideData[a]));
                }
            }
        }

        /// <summary>
        /// 玩家副本不需要提示
        /// </summary>
        private bool IfNeedGuide(Guide guideData)
        {
            // Trigger type 6 rows show only while a server-stored flag is 0: for instance 114 or
            // 101 the flag is read, and when still 0 it is set to 1 and the guide shows; when
            // already set, the guide is skipped. A trigger 6 row for any other instance leaves
            // ifChecked at 0 and shows every time; all other trigger types show.
            if(guideData.trigger == 6)
            {
                uint ifChecked = 0;
                if (guideData.parameter_1 == Instance114)
                {
                    GameSettingData.Instance.TryGetServerDataFromDict((UInt16)GameSettingData.GameSettingType.ClientVar_FirestEnterInstance114, out ifChecked);
                    if (ifChecked == 0)
                    {
                        GameSettingData.Instance.SwitchServerData((UInt16)GameSettingData.GameSettingType.ClientVar_FirestEnterInstance114, 1, true); 
                    }
                }
                else if (guideData.parameter_1 == Instance101)
                {
                    GameSettingData.Instance.TryGetServerDataFromDict((UInt16)GameSettingData.GameSettingType.ClientVar_FirestEnterInstance101, out ifChecked);
                    if (ifChecked == 0)
                    {
                        GameSettingData.Instance.SwitchServerData((UInt16)GameSettingData.GameSettingType.ClientVar_FirestEnterInstance101, 1, true);
                    }
                }

                return ifChecked == 0;
            }

            return true;            
        }

        public IEnumerator GenGuide(Guide guideData, bool needDelay=false)
        {
            // Returns without showing anything for a null row or a trigger 6 row already seen.
            if (guideData == null)
            {
                yield break;
            }

            if (!IfNeedGuide(guideData))
            {
                yield break;
            }

            if (needDelay)
            {
                // counter is a copy taken before the first yield, so resetting DelayCounter
                // afterwards does not shorten this wait.
                int counter = MissionManager.Instance.DelayCounter;
                while (counter>0)
                {
                    counter--;
                    yield return new WaitForEndOfFrame();
                }
            }
            //更新一下环节
            m_currentGuideId = guideData.id;
            // A guidetype outside these cases shows nothing, though m_currentGuideId has already
            // been updated.
            switch ((GuideType)(guideData.guidetype))
            {
                case GuideType.BlockedGuide:
                    // With no blocking panel open, the panel named by parameter_3 is marked to
                    // stay open and the row is stored on the panel from the BlockedGuidePanel
                    // property; an open panel instead gets the new row through CopyButton.
                    BlockedGuidePanel guidePanel = Singleton<SinglePanelMgr>.Instance.GetBlockedGuidePanel();
                    if (guidePanel == null)
                    {
                        Singleton<UIManager>.Instance.DontClosePanel(guideData.parameter_3);
                        guidePanel = Singleton<SinglePanelMgr>.Instance.BlockedGuidePanel;
                        guidePanel.m_currInfo = GuideDataToInfo(guideData);
                    }
                    else
                    {
                        Root.coro.StartCoroutine(guidePanel.CopyButton(GuideDataToInfo(guideData)));
                    }
                    break;
                case GuideType.Arrow:
                    Root.coro.StartCoroutine(AddArrow(GuideDataToInfo(guideData)));
                    break;
                case GuideType.TabEffect:
                    TabVfxData vfxData = new TabVfxData(guideData);
                    // Records compare by guide id, so a repeat of the same guide neither adds a
                    // second record nor sets the menu prompt again; the prompt refresh below still
                    // runs.
                    if (!m_lstTabVfxs.Contains(vfxData))
                    {
                        var menuData = MainMenu.Get(guideData.parameter_3);
                        if (menuData != null)
                        {
                            // parameter_3 is a MainMenu key here; the prompt is added for that
                            // menu's id and MainPrompt.m_nextGuidId keeps the row's next id.
                            MainPrompt.SetPrompt((TMenuType)menuData.id, true, (int)MainMenuPromptAction.Add);
                            MainPrompt.m_nextGuidId = guideData.next;
                        }
                        m_lstTabVfxs.Add(vfxData);
                    }

                    MainPanel mainPanel = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
                    if (mainPanel != null)
                    {
                        mainPanel.SetPrompt(MainPrompt.m_promptSum);
                    }
                    else
                    {
                        // Without a MainPanel the prompt refresh is put off to the next EnterScene
                        // signal; ConerMarkDelegate unsubscribes itself when it runs.
                        Sig.scene.slot_EnterScene += ConerMarkDelegate;
                    }
                    break;
                case GuideType.UnlockSystemMsg:
                    // parameter_3 holds a numeric system id here; int.Parse throws on non-numeric
                    // text. The id is queued in GuidePanelLogic, whose Tick shows it in a
                    // NewSystemGuidePanel.
                    int systemId = int.Parse(guideData.parameter_3);
                    PanelLogicManager.Instance.guidePanelLogic.AddSystemGuild(systemId);
                    break;
                case GuideType.ExplainMsg:
                    GuideShowPanel gsp = Singleton<SinglePanelMgr>.Instance.GuideShowPanel;
                    // GuideShowPanel.Start copies m_sysMsg into its label, so the text must be set
                    // before that panel's Start runs.
                    gsp.m_sysMsg = guideData.parameter_3;
                    break;
            }
        }

        /// <summary>
        /// Collects the row and every row reached through next, in order; the loop stops only when
        /// a row's next is 0. Example: 30 with next 31, and 31 with next 0, gives infos for 30 and
        /// 31.
        /// </summary>
        public List<GuideInfo> GenGuideInfoList(Guide guideData)
        {
            List<GuideInfo> infoList = new List<GuideInfo>();
            
            Guide tempData=guideData;
            infoList.Add(GuideDataToInfo(tempData));
            //是否有链式联动
            while (tempData.next!=0)
            {
                tempData = Guide.Get(tempData.next);
                infoList.Add(GuideDataToInfo(tempData));
            }
            return infoList;
        }

        /// <summary>
        /// Copies the table row into a GuideInfo, turning pull_over into an arrow direction; a null
        /// row reads the TLTToGenGuideError text and returns null.
        /// </summary>
        public GuideInfo GuideDataToInfo(Guide guideData)
        {
            if (guideData != null)
            {
                return new GuideInfo(guideData.parameter_3, guideData.parameter_4, guideData.parameter_5,
                    GetArrowDirFromData(guideData), (GuideType)guideData.guidetype, guideData.UiAndItem, guideData.help_text2,
                    guideData.id, guideData.next, guideData.finish_type, guideData.finish_parameter, guideData.time, guideData.colse);
            }

            Locale.TextManager.GetText_S(Locale.TextDef.TLTToGenGuideError);
            return null;
        }
        private ArrowPanel.ArrowDir GetArrowDirFromData(Guide guideData)
        {
            // pull_over 1 gives Right and 2 gives Left; 0 and any other value give None.
            switch (guideData.pull_over)
            {
                case 0:
                    return ArrowPanel.ArrowDir.None;
                case 1:
                    return ArrowPanel.ArrowDir.Right;
                case 2:
                    return ArrowPanel.ArrowDir.Left;
                default:
                    return ArrowPanel.ArrowDir.None;
            }
        }

        private List<TabVfxData> FindCachedVfxDataByPanelType(string panelType)
        {
            // parameter_3 holds the panel type name, the same name MakeTagHightLight uses to find
            // the panel.
            return m_lstTabVfxs.FindAll(t => t.Guide.parameter_3 == panelType);
        }

        /// <summary>
        /// The clicked object's name is matched against parameter_5, the tab name MakeTagHightLight
        /// searched for; each match stops its effect, removes its main-menu prompt, refreshes
        /// MainPanel and unhooks this handler.
        /// </summary>
        public void OnClickTab(GameObject go)
        {
            List<TabVfxData> vfxToRemove = new List<TabVfxData>();
            for (int i = 0; i < m_lstTabVfxs.Count; i++)
            {
                if (m_lstTabVfxs[i].Guide.parameter_5 == go.name)
                {
                    m_vfxPlayer.Stop(m_lstTabVfxs[i].VfxId);                    
                    vfxToRemove.Add(m_lstTabVfxs[i]);
                    var menuData = MainMenu.Get(m_lstTabVfxs[i].Guide.parameter_3);
                    MainPrompt.SetPrompt((TMenuType)menuData.id, true, (int)MainMenuPromptAction.Remove);
                    MainPanel mainPanel = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
                    mainPanel.SetPrompt(MainPrompt.m_promptSum);
                    
                    UIEventListener.Get(go).onClick -= OnClickTab;
                }
            }
            // 此处如果不重新new一个List存储需要delete的tab，循环里面的Remove会把onClick移除掉了
            for (int i = 0; i < vfxToRemove.Count; i++)
            {
                // Records are removed after the scan so deleting does not shift the indices of the
                // loop above; Remove matches by guide id.
                m_lstTabVfxs.Remove(vfxToRemove[i]);
            }
        }

        // 播放tab特效
        public IEnumerator MakeTagHightLight(string panelType)
        {
            // Earlier tab effects are stopped first, then PanelDuration seconds pass before the
            // tabs are searched.
            m_vfxPlayer.StopAll();
            yield return new WaitForSeconds(PanelDuration);
            //找到暂时缓存的vfx数据
            List<TabVfxData> guides = FindCachedVfxDataByPanelType(panelType);
            if (guides.Count > 0)
            {
                for (int i = 0; i < guides.Count; i++)
                {
                    // Each record finds its tab the way AddArrow finds a button: the scene by
                    // parameter_3, then a child containing parameter_4, then one containing
                    // parameter_5.
                    UIScene parent = Singleton<UIManager>.Instance.FindUISceneByTypeName(guides[i].Guide.parameter_3);
                    if (parent != null)
                    {
                        Transform tabparent = UnityUtils.FindChildContainsString(parent.transform, guides[i].Guide.parameter_4);
                        if (tabparent != null)
                        {
                            GameObject tab = UnityUtils.FindChildContainsString(tabparent.transform, guides[i].Guide.parameter_5).gameObject;
                            var boxCollider = tab.GetComponent<BoxCollider>();
                            if (boxCollider != null)
                            {
                                // The hook goes on the collider's object so OnClickTab receives
                                // the tab whose name matches parameter_5.
                                UIEventListener.Get(boxCollider.gameObject).onClick += OnClickTab;
                            }
                            else { ULogFile.sharedInstance.LogError("Can't find BocCollider"); }
                            // The effect is played only on tabs with no UITexture among their
                            // children; its id is kept in the record for OnClickTab to stop.
                            if (tab.GetComponentInChildren<UITexture>() == null)
                            {
                                m_vfxPlayer.owner = tab.transform;
                                uint vfxId = m_vfxPlayer.Play(TabVfxPath, true, tab.transform, null, LayerUtils.UI);

                                guides[i].VfxId = vfxId;
                                Transform tr = VFXManager.Instance.Get(vfxId).transform;
                                if (tr != null)
                                {
                                    UnityUtils.SetLayerRecursively(tr, LayerUtils.UI);
                                    tr.gameObject.SetActive(false);
                                    tr.gameObject.SetActive(true);

                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stops every tab effect but keeps the records in m_lstTabVfxs, so MakeTagHightLight can
        /// play them again.
        /// </summary>
        public void StopAllVfx()
        {
            m_vfxPlayer.StopAll();
        }
        /// <summary>
        /// 播放主界面上的角标特效
        /// </summary>
        /// <param name="mapid"></param>
        void ConerMarkDelegate(int mapid)
        {
            // Removing itself first makes this one-shot: only the first EnterScene after GenGuide
            // found no MainPanel refreshes the prompt.
            Sig.scene.slot_EnterScene -= ConerMarkDelegate;
            MainPanel mainPanel = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
            if (mainPanel != null)
            {
                mainPanel.SetPrompt(MainPrompt.m_promptSum);
            }
        }
    }
}
