/*
 * Shows a dark-land info panel for a player who has a camp, with a daily count label and buttons
 * for the rank and reward views. Open does not build it without a nonzero camp, and it reuses an
 * instance that is already open. While the panel lives, Awake and a one-time check in Update hide
 * the other scenes (except the three trace panels) and two main-panel sections. OnPreDestroy shows
 * everything again and drops the network binding. The count label is first filled from the daily
 * manager and then refreshed by GS2U_SendPlayerDailyCountList messages.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common;
using Locale;
using Network;
using Network.Messages;
using PelnoTra;
using NewMission;

namespace DarkLand
{
    public class DarkLandInfoPanel : UIScene
    {
        /// <summary>
        /// Label for the daily count text, formatted from the dark_get_count template with the
        /// current count and the daily maximum.
        /// </summary>
        private UILabel m_getCount;
        /// <summary>
        /// Daily maximum read from the dark_maximum setup in Awake; it stays 0 when that setup is
        /// missing.
        /// </summary>
        private int m_GetCountMaxDay;

        /// <summary>
        /// Keeps the daily-count message binding alive; it is disposed in OnPreDestroy so the
        /// handler stops firing once the panel is gone.
        /// </summary>
        private NetMessageReg m_msgReg;

        public DarkLandInfoPanel()
        {

        }

		/// <summary>
		/// Returns null without opening anything when the player has no camp record or its camp is
		/// 0, so callers must check the result.
		/// </summary>
		public static DarkLandInfoPanel Open()
        {
            GS2U_DarknessCamp myCamp = PanelLogicManager.Instance.darkLandLogic.MyDarkCamp;
            if (myCamp == null || myCamp.m_camp==0)
            {
                return null;
            }
            DarkLandInfoPanel panel = UIManager.Instance.FindUISceneByType<DarkLandInfoPanel>();
            if (null == panel)
            {
                panel = UIManager.Instance.OpenScene<DarkLandInfoPanel>("UI/Panel/DarkLand/DarkLandInfoPanel", false, true, true);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            return panel;
        }

        public static void Close()
        {
            DarkLandInfoPanel panel = UIManager.Instance.FindUISceneByType<DarkLandInfoPanel>();
            if (null != panel)
            {
                UIManager.Instance.CloseScene(panel);
            }
        }

        private void Awake()
        {
            transform.Find("Anchor").GetComponent<UIAnchor>().uiCamera = UIManager.Instance.camera;
            transform.Find("Anchor1").GetComponent<UIAnchor>().uiCamera = UIManager.Instance.camera;
            UIEventListener.Get(transform.Find("Anchor/ButtonRank").gameObject).onClick += OnRank;
            UIEventListener.Get(transform.Find("Anchor/ButtonReward").gameObject).onClick += OnReward;

            m_getCount = transform.Find("Anchor1/GetCountDay/Label").GetComponent<UILabel>();
            // Hides every other scene except the three trace panels, plus two main-panel sections,
            // for as long as this panel is open; OnPreDestroy undoes both.
            UIManager.Instance.ShowAllExclude(new String[] { typeof(TraceMissionPanel).Name, typeof(CycleTracePanel).Name, typeof(EpicTracePanel).Name });
            SetMainPanelShow(false);

            Database.GlobalSetup gs = Database.GlobalSetup.Get("dark_maximum");
            if (gs != null)
            {
                m_GetCountMaxDay = gs.setpara.Get<int>(0);
            }

            // Initial text uses the daily manager's stored count for the (6, 6) pair; OnNetMessage
            // later replaces it with the matching server entry.
            m_getCount.text = string.Format(TextManager.GetText("dark_get_count"), Daily.DailyManager.Instance.GetMapEnterCount(6, 6), m_GetCountMaxDay);

            m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[] {
                NetMessageReg.Bind<GS2U_SendPlayerDailyCountList>(OnNetMessage),
            });
        }

        protected override void OnPreDestroy()
        {
            // If the UI manager is already gone during teardown, nothing is restored.
            if (UIManager.Instance != null)
            {
                UIManager.Instance.ShowAll();
                SetMainPanelShow(true);
            }

            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }
        }

        /// <summary>
        /// Scans the list for the first entry whose id and type are both 6, the same pair read in
        /// Awake; a message without that entry leaves the label unchanged.
        /// </summary>
        private void OnNetMessage(GS2U_SendPlayerDailyCountList iMsg)
        {
            if (iMsg != null && iMsg.m_playerDailyCountList != null)
            {
                for (int i = 0, imax = iMsg.m_playerDailyCountList.Count; i < imax; i++)
                {
                    PlayerDailyCount dailyCount = iMsg.m_playerDailyCountList[i];
                    if (dailyCount.m_dailyID == 6u && dailyCount.m_dailyType == 6u)
                    {
                        m_getCount.text = string.Format(TextManager.GetText("dark_get_count"), dailyCount.m_dailyValue, m_GetCountMaxDay);
                        break;
                    }
                }
            }
        }

        private void OnRank(GameObject go)
        {
            // A 0.5-second operation cooldown drops repeated clicks, and the rank request is only
            // sent when OpCdHandle allows it.
            if (!OperateCD.OpCdHandle((int)OperateCD.Type.DarkLandRank, false, 0.5f))
            {
                return;
            }

            U2GS_DarknessRank msg = new U2GS_DarknessRank();
            Networker.Instance.SendMessage(msg);
        }

        private void OnReward(GameObject go)
        {
            // Same 0.5-second guard, under its own cooldown type, before the reward panel opens.
            if (!OperateCD.OpCdHandle((int)OperateCD.Type.DarkLandReward, false, 0.5f))
            {
                return;
            }

            DarkLandRewardPanel.Open();
        }

        /// <summary>
        /// Switches the main panel's MenuTwo and Top sections; does nothing if the main panel is
        /// not open.
        /// </summary>
        void SetMainPanelShow(bool toShow)
        {
            MainPanel mainPanel = UIManager.Instance.FindUISceneByType<MainPanel>();
            if (mainPanel != null)
            {
                mainPanel.transform.Find("TopRight/ActivityOffset/MenuTwo").gameObject.SetActive(toShow);
                mainPanel.transform.Find("Top").gameObject.SetActive(toShow);
            }
        }

        /// <summary>
        /// Set once a TraceMissionPanel has been seen, so Update repeats the hiding at most one
        /// time.
        /// </summary>
        bool m_isHideUI = false;

        void Update()
        {
            // Runs the Awake hiding steps again the first time a TraceMissionPanel is found, then
            // stops checking.
            if (!m_isHideUI)
            {
                TraceMissionPanel panel = UIManager.Instance.FindUISceneByType<TraceMissionPanel>();
                if (panel != null)
                {
                    m_isHideUI = true;

                    UIManager.Instance.ShowAllExclude(new String[] { typeof(TraceMissionPanel).Name, typeof(CycleTracePanel).Name, typeof(EpicTracePanel).Name });
                    SetMainPanelShow(false);
                }
            }
        }
    }
}
