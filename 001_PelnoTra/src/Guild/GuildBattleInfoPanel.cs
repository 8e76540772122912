/*
 * Shows the guild battle HUD. It has a collapsible ranking list, a collapsible list of pebble
 * targets with HP and cooldown text, a remaining-time label, and countdown text above cannon
 * objects in the scene. Server data arrives through NotifyRank, NotifyPebble, NotifyCannon and
 * NotifyRemainTime, which store deadlines as absolute whole seconds of Time.unscaledTime.
 * CountDown is started in Awake and repeats every second; it turns those deadlines into the
 * seconds shown. Both lists use the prefab's child "0" as template and first row, cloning it for
 * further rows and destroying surplus ones. Awake hides other UI and parts of MainPanel, and
 * OnPreDestroy restores them.
 */
namespace Guild
{
    using Common;
    using PelnoTra;
    using HUD;
    using Network.Messages;
    using NewMission;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class GuildBattleInfoPanel : UIScene
    {
        private UnityEngine.Transform m_list;
        private UnityEngine.Transform m_node;
        private UnityEngine.Transform m_nodeMy;
        /// <summary>
        /// Local Y of the first rank row. Row n sits this value minus n times the template
        /// collider's height.
        /// </summary>
        private float m_nodeFirstY;
        private UnityEngine.Transform m_rankBar;
        private UnityEngine.Transform m_rankButton;
        private UnityEngine.Transform m_listPebble;
        private UnityEngine.Transform m_nodePebble;
        private float m_nodeFirstYPebble;
        private UnityEngine.Transform m_pebbleBar;
        private UnityEngine.Transform m_pebbleButton;
        /// <summary>
        /// Original local position of the template row's CD label. CountDown puts a visible CD
        /// label back here and parks a hidden one at x = 10000.
        /// </summary>
        private float m_cdX;
        private float m_cdY;
        /// <summary>
        /// Both bars start expanded. Each click on a bar's button toggles its flag and slides the
        /// bar.
        /// </summary>
        private bool m_isExpandRank = true;
        /// <summary>
        /// Format strings read from the template's Hp and CD labels in Awake. They are later filled
        /// with current/max HP and with the remaining seconds.
        /// </summary>
        private string m_hpStr = string.Empty;
        private string m_cdStr = string.Empty;
        private bool m_isExpandPebble = true;
        /// <summary>
        /// Cannon cooldowns, merged by collect ID in NotifyCannon and ticked by CountCannon.
        /// </summary>
        public List<CannonNode> CannonList = new List<CannonNode>();
        /// <summary>
        /// Last list passed to DisplayPebbleList. CountDown walks it by index, pairing entry i with
        /// child i of the pebble list.
        /// </summary>
        private List<PebbleState> m_pebbleList;
        private UILabel m_timeLabel;
        /// <summary>
        /// Absolute deadline in unscaledTime seconds for the remaining-time label. It stays 0 until
        /// NotifyRemainTime receives a positive time.
        /// </summary>
        private int m_curTime;

        private void Awake()
        {
            this.m_rankButton = base.transform.Find(@"Anchor/Rank/Offset/Button");
            UIEventListener.Get(this.m_rankButton.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnButtonExpandRank);

            this.m_pebbleButton = base.transform.Find(@"Anchor/BattleInfo/Offset/Button");
            UIEventListener.Get(this.m_pebbleButton.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnButtonExpandInfo);

            this.m_list = base.transform.Find(@"Anchor/Rank/Offset/List");
            // Child "0" is both the template for cloned rows and the first displayed row, so its
            // starting Y is the origin for row spacing.
            this.m_node = this.m_list.Find("0");
            this.m_nodeFirstY = this.m_node.localPosition.y;
            this.m_nodeMy = base.transform.Find(@"Anchor/Rank/Offset/My");
            base.transform.Find(@"Anchor/Rank").GetComponent<UIAnchor>().uiCamera = Singleton<UIManager>.Instance.camera;
            this.m_rankBar = base.transform.Find(@"Anchor/Rank/Offset");

            this.m_listPebble = base.transform.Find(@"Anchor/BattleInfo/Offset/List");
            this.m_nodePebble = this.m_listPebble.Find("0");
            this.m_nodeFirstYPebble = this.m_nodePebble.localPosition.y;
            // The template's label texts are read here as format strings. DisplayPebbleList later
            // overwrites row 0, which is this template, with filled-in text.
            this.m_hpStr = this.m_nodePebble.Find("Hp").GetComponent<UILabel>().text;
            UILabel cdLabel = this.m_nodePebble.Find("CD").GetComponent<UILabel>();
            this.m_cdStr = cdLabel.text;
            this.m_cdX = cdLabel.transform.localPosition.x;
            this.m_cdY = cdLabel.transform.localPosition.y;
            // The CD label is parked at x = 10000 so it stays out of view until CountDown sees a
            // running cooldown.
            Vector3 hiddenPosition = cdLabel.transform.localPosition;
            hiddenPosition.x = 10000f;
            cdLabel.transform.localPosition = hiddenPosition;
            base.transform.Find(@"Anchor/BattleInfo").GetComponent<UIAnchor>().uiCamera = Singleton<UIManager>.Instance.camera;
            this.m_pebbleBar = base.transform.Find(@"Anchor/BattleInfo/Offset");

            this.m_timeLabel = base.transform.Find(@"Anchor/Time").GetComponent<UILabel>();
            // The time label stays hidden until NotifyRemainTime receives a non-zero time.
            this.m_timeLabel.gameObject.SetActive(false);
            base.transform.Find(@"Anchor/Time").GetComponent<UIAnchor>().uiCamera = Singleton<UIManager>.Instance.camera;

            // Ticks the timer and all cooldowns once per second, starting immediately.
            // OnPreDestroy cancels it.
            base.InvokeRepeating("CountDown", 0f, 1f);
            // Shows all UI scenes except the three mission trace panels, then hides parts of
            // MainPanel. OnPreDestroy reverses both.
            Singleton<UIManager>.Instance.ShowAllExclude(new string[] { typeof(TraceMissionPanel).Name, typeof(CycleTracePanel).Name, typeof(EpicTracePanel).Name });
            this.SetMainPanelShow(false);
        }

        /// <summary>
        /// Updates the head text of each cannon that has a cooldown deadline m_cd set. While
        /// seconds remain, including 0, it shows them in red with a localized suffix. Once the
        /// deadline has passed, it clears m_cd and closes the head text, so the node is skipped
        /// until NotifyCannon starts a new cooldown. Example: m_cd = 130 at time 125 shows 5. At
        /// time 131 leftSeconds is -1, so m_cd becomes 0 and the text closes.
        /// </summary>
        private void CountCannon()
        {
            Scene activeScene = WorldState.activeScene;
            // With no active scene no node is touched, so the deadlines stay set until a scene
            // exists.
            if (activeScene != null)
            {
                for (int i = 0; i < this.CannonList.Count; i++)
                {
                    CannonNode node = this.CannonList[i];
                    if (node.m_cd != 0)
                    {
                        int leftSeconds = node.m_cd - ((int) Time.unscaledTime);
                        if (leftSeconds < 0)
                        {
                            node.m_cd = 0;
                        }
                        Collection collection = activeScene.Find<Collection>(node.m_collectID);
                        if (collection != null)
                        {
                            if (leftSeconds >= 0)
                            {
                                string showText = string.Format("[ff0000]{0}{1}[-]", leftSeconds, Locale.TextManager.GetText_S(Locale.TextDef.CaptainSetting_CostCount));
                                Singleton<HUDTextMonoBehaviour>.Instance.SetObjectHeadText(collection, showText);
                            }
                            else
                            {
                                Singleton<HUDTextMonoBehaviour>.Instance.CloseHeadText(collection.code, HUDTextMonoBehaviour.HUDSubComponentShowMethod.ControlBySystemSetting);
                            }
                        }
                        else
                        {
                            // A cannon whose collection is not in the scene has its cooldown
                            // dropped instead of kept ticking.
                            node.m_cd = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Formats the battle's remaining time. It then shows or hides each pebble row's CD label
        /// and sets its text while the row's deadline lies ahead. Finally it ticks the cannons.
        /// </summary>
        private void CountDown()
        {
            if (this.m_curTime > 0)
            {
                int leftSeconds = this.m_curTime - ((int) Time.unscaledTime);
                if (leftSeconds <= 0)
                {
                    leftSeconds = 0;
                }
                // The remainder by 3600 keeps the minutes field below 60. Example: 3725 seconds
                // left becomes 125, shown as "02:05". A clamped 0 shows "00:00".
                leftSeconds %= 0xe10;
                this.m_timeLabel.text = string.Format("{0:D2}:{1:D2}", leftSeconds / 60, leftSeconds % 60);
            }
            // Entry i is matched to child i of the pebble list. Entries without a matching child
            // are skipped, and extra children are not visited.
            for (int i = 0; ((this.m_pebbleList != null) && (this.m_pebbleList.Count > 0)) && (i < this.m_pebbleList.Count); i++)
            {
                PebbleState state = this.m_pebbleList[i];
                Transform row = null;
                if (i < this.m_listPebble.childCount)
                {
                    row = this.m_listPebble.GetChild(i);
                }
                if (row != null)
                {
                    // The row's PebbleCD holds an absolute deadline. Reaching it zeroes the
                    // deadline, which moves the label out of view on this same tick.
                    PebbleCD pebbleCD = UICustomDataHolder.Get(row.gameObject).data as PebbleCD;
                    int cdLeft = pebbleCD.m_cd - ((int) Time.unscaledTime);
                    if (cdLeft <= 0)
                    {
                        cdLeft = 0;
                        pebbleCD.m_cd = 0;
                    }
                    UILabel cdLabel = row.Find("CD").GetComponent<UILabel>();
                    // Only z is taken from the row itself. x and y are replaced by either the
                    // parked or the original CD label position.
                    Vector3 localPosition = row.localPosition;
                    localPosition.x = (pebbleCD.m_cd <= 0) ? 10000f : this.m_cdX;
                    localPosition.y = this.m_cdY;
                    cdLabel.transform.localPosition = localPosition;
                    if (pebbleCD.m_cd > 0)
                    {
                        // m_cdStr is the template's CD text, used as a format string with the
                        // remaining seconds as argument 0.
                        cdLabel.text = string.Format(this.m_cdStr, cdLeft);
                    }
                }
            }
            this.CountCannon();
        }

        /// <summary>
        /// Rebuilds the pebble rows from the list. Row i is the child named i, cloned from the
        /// template when missing and placed one Bg sprite height below the previous row. Each row
        /// gets the monster's name and HP text. Each row also keeps a PebbleCD. A cooldown starts
        /// only when the entry has a reset time and the row has none running, so repeated updates
        /// do not restart a countdown. A null or empty list hides the template and leaves only
        /// child 0.
        /// </summary>
        private void DisplayPebbleList(List<PebbleState> ary)
        {
            this.m_pebbleList = ary;
            // The template is hidden first. It is shown again only if it is reused as row 0.
            this.m_nodePebble.gameObject.SetActive(false);
            int count = 0;
            UnityEngine.BoxCollider component = this.m_nodePebble.GetComponent<UnityEngine.BoxCollider>();
            float height = this.m_nodePebble.Find("Bg").GetComponent<UISprite>().height;
            if (ary != null)
            {
                for (int i = 0; i < ary.Count; i++)
                {
                    PebbleState state = ary[i];
                    Transform row = this.m_listPebble.Find(count.ToString());
                    if (row == null)
                    {
                        GameObject rowObject = UnityEngine.Object.Instantiate(this.m_nodePebble.gameObject) as GameObject;
                        row = rowObject.transform;
                        row.name = count.ToString();
                        row.parent = this.m_listPebble;
                        row.localScale = Vector3.one;
                    }
                    // Example: with first Y 0 and Bg height 40, the third row (count 2) sits at Y
                    // -80.
                    row.localPosition = new Vector3(this.m_nodePebble.localPosition.x, this.m_nodeFirstYPebble - (height * count), 0f);
                    row.gameObject.SetActive(true);
                    UILabel nameLabel = row.Find("Name").GetComponent<UILabel>();
                    // Cleared first so a row shows no stale name when the monster ID is not found.
                    nameLabel.text = string.Empty;
                    Database.Monster monster = Database.Monster.Get((int) state.m_monsterID);
                    if (monster != null)
                    {
                        nameLabel.text = monster.ShowName;
                    }
                    row.Find("Hp").GetComponent<UILabel>().text = string.Format(this.m_hpStr, state.m_curHP, state.m_maxHP);
                    PebbleCD pebbleCD = UICustomDataHolder.Get(row.gameObject).data as PebbleCD;
                    if (pebbleCD == null)
                    {
                        pebbleCD = new PebbleCD();
                        UICustomDataHolder.Get(row.gameObject).data = pebbleCD;
                    }
                    // Deadline in unscaledTime seconds. Example: reset time 30 at time 100 gives
                    // 130.
                    if ((state.m_resetTime > 0) && (pebbleCD.m_cd == 0))
                    {
                        pebbleCD.m_cd = ((int) Time.unscaledTime) + ((int) state.m_resetTime);
                    }
                    count++;
                }
            }
            // Removes surplus rows from the end but never child 0, which is the template.
            for (int j = this.m_listPebble.childCount - 1; j >= Math.Max(count, 1); j--)
            {
                UnityEngine.Object.Destroy(this.m_listPebble.GetChild(j).gameObject);
            }
        }

        /// <summary>
        /// Uses the same row reuse and cleanup as DisplayPebbleList. Rows are spaced by the
        /// template collider's height and filled with rank, name and the two counters. While
        /// building, it finds the entry whose role ID matches the local player and copies it into
        /// the separate "My" row. If no entry matches, that row keeps its earlier text.
        /// </summary>
        private void DisplayRankList(List<GuildWarRank> ary)
        {
            this.m_node.gameObject.SetActive(false);
            GuildWarRank myRank = null;
            ulong myRoleID = LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
            int count = 0;
            UnityEngine.BoxCollider collider = this.m_node.GetComponent<UnityEngine.BoxCollider>();
            if (ary != null)
            {
                for (int i = 0; i < ary.Count; i++)
                {
                    GuildWarRank rank = ary[i];
                    if (rank.m_roleID == myRoleID)
                    {
                        myRank = rank;
                    }
                    Transform row = this.m_list.Find(count.ToString());
                    if (row == null)
                    {
                        GameObject rowObject = UnityEngine.Object.Instantiate(this.m_node.gameObject) as GameObject;
                        row = rowObject.transform;
                        row.name = count.ToString();
                        row.parent = this.m_list;
                        row.localScale = Vector3.one;
                    }
                    row.localPosition = new Vector3(this.m_node.localPosition.x, this.m_nodeFirstY - ((collider.size.y * 1f) * count), 0f);
                    row.gameObject.SetActive(true);
                    row.Find("Rank").GetComponent<UILabel>().text = rank.m_rank.ToString();
                    row.Find("Name").GetComponent<UILabel>().text = rank.m_roleName;
                    row.Find("Value1").GetComponent<UILabel>().text = rank.m_killPlayer.ToString();
                    row.Find("Value2").GetComponent<UILabel>().text = rank.m_secondAttack.ToString();
                    count++;
                }
            }
            for (int j = this.m_list.childCount - 1; j >= Math.Max(count, 1); j--)
            {
                UnityEngine.Object.Destroy(this.m_list.GetChild(j).gameObject);
            }
            // The expression is true whenever this line is reached, so the My row is shown whether
            // or not the player is in the list.
            this.m_nodeMy.gameObject.SetActive(this.m_nodeMy != null);
            if (myRank != null)
            {
                this.m_nodeMy.Find("Rank").GetComponent<UILabel>().text = myRank.m_rank.ToString();
                this.m_nodeMy.Find("Name").GetComponent<UILabel>().text = myRank.m_roleName;
                this.m_nodeMy.Find("Value1").GetComponent<UILabel>().text = myRank.m_killPlayer.ToString();
                this.m_nodeMy.Find("Value2").GetComponent<UILabel>().text = myRank.m_secondAttack.ToString();
            }
        }

        /// <summary>
        /// Collapsing slides the info bar right by the template Bg width over 0.8 seconds.
        /// Expanding slides it back to x 0. The sign of the button's z rotation component flips
        /// with the state.
        /// </summary>
        private void OnButtonExpandInfo(GameObject go)
        {
            this.m_isExpandPebble = !this.m_isExpandPebble;
            Vector3 localPosition = this.m_pebbleBar.transform.localPosition;
            float width = this.m_nodePebble.Find("Bg").GetComponent<UISprite>().width;
            localPosition.x = !this.m_isExpandPebble ? width : ((float) 0);
            TweenPosition.Begin(this.m_pebbleBar.gameObject, 0.8f, localPosition);
            this.m_pebbleButton.localRotation = new Quaternion(0f, 0f, (float) (this.m_isExpandPebble ? 1 : -1), 1f);
        }

        /// <summary>
        /// Mirrors OnButtonExpandInfo in the other direction. Collapsing slides the rank bar left
        /// by its Back sprite width, and expanding returns it to x 0.
        /// </summary>
        private void OnButtonExpandRank(GameObject go)
        {
            this.m_isExpandRank = !this.m_isExpandRank;
            Vector3 localPosition = this.m_rankBar.transform.localPosition;
            float width = this.m_rankBar.Find("Back").GetComponent<UISprite>().width;
            localPosition.x = !this.m_isExpandRank ? -width : ((float) 0);
            TweenPosition.Begin(this.m_rankBar.gameObject, 0.8f, localPosition);
            this.m_rankButton.localRotation = new Quaternion(0f, 0f, (float) (this.m_isExpandRank ? -1 : 1), 1f);
        }

        /// <summary>
        /// Returns the single panel instance, creating it from its prefab when none exists.
        /// </summary>
        public static GuildBattleInfoPanel Open()
        {
            GuildBattleInfoPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<GuildBattleInfoPanel>();
            if (panel == null)
            {
                panel = Singleton<UIManager>.Instance.OpenScene<GuildBattleInfoPanel>(@"UI/Panel/GuildBattle/GuildBattleInfoPanel", false, true, true);
                // A new panel is reset with empty rank and pebble lists and a zero time, which
                // hides the timer label. The tip panel opens alongside it.
                panel.NotifyRank(null);
                panel.NotifyPebble(null);
                panel.NotifyRemainTime(0L);
                GuildBattleTipPanel.Open();
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            return panel;
        }

        /// <summary>
        /// Merges cannon states by collect ID. An existing node gets the new reset time, and an
        /// unknown ID adds a node. Cannons missing from the list are left unchanged. A deadline is
        /// set only when the reset time is positive and none is running, so an update during a
        /// countdown does not extend it.
        /// </summary>
        public void NotifyCannon(List<CannonState> ary)
        {
            if (ary != null)
            {
                for (int i = 0; i < ary.Count; i++)
                {
                    CannonState state = ary[i];
                    CannonNode node = null;
                    for (int j = 0; j < this.CannonList.Count; j++)
                    {
                        CannonNode existing = this.CannonList[j];
                        if (existing.m_collectID == state.m_collectID)
                        {
                            node = existing;
                            existing.m_resetTime = state.m_resetTime;
                            break;
                        }
                    }
                    if (node == null)
                    {
                        node = new CannonNode {
                            m_collectID = state.m_collectID,
                            m_resetTime = state.m_resetTime
                        };
                        this.CannonList.Add(node);
                    }
                    if ((node.m_resetTime > 0) && (node.m_cd == 0))
                    {
                        node.m_cd = ((int) Time.unscaledTime) + ((int) node.m_resetTime);
                    }
                }
            }
        }

        public void NotifyPebble(List<PebbleState> list)
        {
            this.DisplayPebbleList(list);
        }

        public void NotifyRank(List<GuildWarRank> list)
        {
            this.DisplayRankList(list);
        }

        /// <summary>
        /// Takes the remaining time in seconds. Zero hides the label but keeps any earlier deadline
        /// in m_curTime, so CountDown keeps updating the hidden label.
        /// </summary>
        public void NotifyRemainTime(ulong t)
        {
            this.m_timeLabel.gameObject.SetActive(t != 0L);
            if (t > 0L)
            {
                // Example: t = 600 at time 50 gives a deadline of 650.
                this.m_curTime = ((int) Time.unscaledTime) + ((int) t);
            }
        }

        /// <summary>
        /// Stops the repeating CountDown and destroys the cloned rows of both lists while keeping
        /// child 0. It then restores the UI hidden in Awake and closes the target selector and tip
        /// panels.
        /// </summary>
        protected override void OnPreDestroy()
        {
            this.CancelInvoke("CountDown");
            for (int i = this.m_list.childCount - 1; i > 0; i--)
            {
                UnityEngine.Object.Destroy(this.m_list.GetChild(i).gameObject);
            }
            for (int j = this.m_listPebble.childCount - 1; j > 0; j--)
            {
                UnityEngine.Object.Destroy(this.m_listPebble.GetChild(j).gameObject);
            }
            Singleton<UIManager>.Instance.ShowAll();
            this.SetMainPanelShow(true);
            if (Singleton<UIManager>.Instance != null)
            {
                Singleton<UIManager>.Instance.CloseScene(Singleton<UIManager>.Instance.FindUISceneByType<GuildSelectTarget>(), true);
                Singleton<UIManager>.Instance.CloseScene(Singleton<UIManager>.Instance.FindUISceneByType<GuildBattleTipPanel>(), true);
            }
        }

        /// <summary>
        /// Closes the panel if one is open, otherwise does nothing.
        /// </summary>
        public static void Close()
        {
            GuildBattleInfoPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<GuildBattleInfoPanel>();
            if (panel != null)
            {
                Singleton<UIManager>.Instance.CloseScene(panel, true);
            }
        }

        /// <summary>
        /// Shows or hides the MainPanel's MenuTwo, Left and Top groups. Does nothing when no
        /// MainPanel exists.
        /// </summary>
        private void SetMainPanelShow(bool toShow)
        {
            MainPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
            if (panel != null)
            {
                panel.transform.Find("TopRight/ActivityOffset/MenuTwo").gameObject.SetActive(toShow);
                panel.transform.Find("Left").gameObject.SetActive(toShow);
                panel.transform.Find("Top").gameObject.SetActive(toShow);
            }
        }

        /// <summary>
        /// Cannon state plus m_cd, an absolute cooldown deadline in unscaledTime seconds, where 0
        /// means no cooldown is running.
        /// </summary>
        public class CannonNode : CannonState
        {
            public int m_cd;
        }

        /// <summary>
        /// Per-row pebble cooldown, attached to the row through UICustomDataHolder. m_cd is an
        /// absolute deadline in unscaledTime seconds, 0 when none is running.
        /// </summary>
        public class PebbleCD
        {
            public int m_cd;
        }
    }
}
