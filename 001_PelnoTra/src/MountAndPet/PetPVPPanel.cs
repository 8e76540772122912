/*
 * Drives the pet PVP territory screen: a map of city nodes, four income-time labels, and a
 * slide-up bar with the player's capture count, points, sack count, battle reports and rank list.
 * Awake looks up widgets, reads limits from GlobalSetup, subscribes display methods to game
 * signals and sends a battle info request. OnPreDestroy removes the same subscriptions and cancels
 * any pending panel refresh. The city, report and rank lists share one pattern: child "0" is a
 * hidden template, rows are found or cloned by index name, and for reports and ranks the rows past
 * the new count are destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MountAndPet
{
    public class PetPVPPanel : UIScene
    {
        /// <summary>
        /// Parent of the city nodes; its child named "0" is the template that DisplayCityAll
        /// clones.
        /// </summary>
        Transform m_cityList = null;
        Transform m_cityNode = null;
        GameObject m_citySelected = null;

        /// <summary>
        /// Read from the petpvp_pro setting; a city shows its protect marker while server time
        /// minus its CityTime is below this value, and it stays 0, so no marker, when the setting
        /// is missing.
        /// </summary>
        ulong m_protectTime = 0;

        /// <summary>
        /// Cooldown passed to OperateCD when the refresh button is pressed; the float-to-ulong cast
        /// in Awake drops any fraction, so 2.5 becomes 2.
        /// </summary>
        float m_updateCD = 0f;

        /// <summary>
        /// One label per income slot, filled from Time/1 to Time/4 and indexed by DisplayIncomeTime
        /// in the order of the manager's IncomeTime array.
        /// </summary>
        UILabel[] m_cityTime = new UILabel[4];

        #region mybar

        UILabel m_captureNum = null;
        UILabel m_point = null;
        UILabel m_sack = null;
        /// <summary>
        /// The sack label's designer text, saved before the label is cleared, then used by
        /// DisplaySack as the format string with the count as {0}.
        /// </summary>
        string m_sackStrText = string.Empty;

        Transform m_reportList = null;
        Transform m_reportNode = null;
        /// <summary>
        /// Local Y of the template report row; DisplayReport stacks rows downward from it.
        /// </summary>
        float m_reportFirstY = 0f;

        Transform m_rankList = null;
        Transform m_rankNode = null;
        float m_rankFirstY = 0f;
        /// <summary>
        /// Upper bound on shown rank rows from petpvp_rank; if the setting is missing it stays 0
        /// and no rows are shown.
        /// </summary>
        int m_rankMaxCount = 0;

        UISprite m_buttonChange = null;
        Transform m_myInfoBar = null;
        UISprite m_back = null;
        /// <summary>
        /// Collapsed Y of the bar, captured in Awake; m_infoBarDestY is the fixed expanded Y that
        /// the tween moves to.
        /// </summary>
        float m_infoBarDefaultY = 0f;
        float m_infoBarDestY = 15f;
        float m_buttonChangeY = 0f;

        /// <summary>
        /// Whether the bar is expanded; only OnButtonChange flips it.
        /// </summary>
        bool m_isExpand = false;

        /// <summary>
        /// Collider size of the collapsed bar, restored when the bar collapses after the collider
        /// was enlarged.
        /// </summary>
        Vector3 m_boxSize = Vector3.zero;
        #endregion

        void Awake()
        {
            m_cityList = transform.Find("Map/List");
            // The template also serves as the first entry, because DisplayCityAll finds it by the
            // name "0".
            m_cityNode = m_cityList.Find("0");
            m_cityNode.gameObject.SetActive(false);

            UIEventListener.Get(transform.Find("DetailPanel/ButtonUpdate").gameObject).onClick += OnButtonUpdate;
            Game.Sig.MountAndPet.slot_NoticeCityList += DisplayCityAll;
            Game.Sig.MountAndPet.slot_NoticeCityOne += UpdateCityOne;
            Game.Sig.PetRoundBattle.slot_PetBattleSceneQuit += PetBattleSceneQuit;

            Database.GlobalSetup set = Database.GlobalSetup.Get("petpvp_pro");
            if (set != null)
            {
                m_protectTime = (ulong)set.setpara.Get<int>(0);
            }

            Database.GlobalSetup set1 = Database.GlobalSetup.Get("petpvp_refresh");
            if (set1 != null)
            {
                m_updateCD = (float)(ulong)set1.setpara.Get<float>(0);
            }

            // Requests battle info when the panel opens; OnButtonUpdate sends the same message
            // later under a cooldown.
            Network.Messages.U2GS_PvpBattleInfo infoMessage = new Network.Messages.U2GS_PvpBattleInfo();
            Network.Networker.Instance.SendMessage(infoMessage);

            m_captureNum = transform.Find("DetailPanel/Bar/MyInfo/MyCapture").GetComponent<UILabel>();
            m_captureNum.text = string.Empty;
            m_point = transform.Find("DetailPanel/Bar/MyInfo/Point").GetComponent<UILabel>();
            m_point.text = string.Empty;
            m_sack = transform.Find("DetailPanel/Bar/MyInfo/Number").GetComponent<UILabel>();
            m_sackStrText = m_sack.text;
            m_sack.text = string.Empty;
            UIEventListener.Get(transform.Find("DetailPanel/Bar/MyInfo/ButtonBuy").gameObject).onClick += OnBuy;
            Game.Sig.MountAndPet.slot_NoticeSackNum += DisplaySack;

            m_reportList = transform.Find("DetailPanel/Bar/ListBattle/List");
            m_reportNode = m_reportList.Find("0");
            m_reportNode.gameObject.SetActive(false);
            m_reportFirstY = m_reportNode.localPosition.y;
            Game.Sig.MountAndPet.slot_NoticeBattleReport += DisplayReport;

            m_rankList = transform.Find("DetailPanel/Bar/ListRank/List");
            m_rankNode = m_rankList.Find("0");
            m_rankNode.gameObject.SetActive(false);
            m_rankFirstY = m_reportNode.localPosition.y;
            Game.Sig.Rank.slot_OnRecvRankInfo += OnRecvRankInfo;

            Database.GlobalSetup set2 = Database.GlobalSetup.Get("petpvp_rank");
            if (set2 != null)
            {
                m_rankMaxCount = set2.setpara.Get<int>(0);
            }

            // Fills the rank list from RankPanel's data for type 11; DisplayRank ignores a null
            // result.
            DisplayRank(RankPanel.GetDatas(11));

            for (int i = 1; i <= 4; ++i)
            {
                // Loop index 1..4 matches the child names Time/1 to Time/4, stored at slots 0..3.
                m_cityTime[i - 1] = transform.Find(string.Format("Time/{0}/Value", i)).GetComponent<UILabel>();
                m_cityTime[i - 1].text = string.Empty;
            }

            m_myInfoBar = transform.Find("DetailPanel/Bar");
            m_back = transform.Find("DetailPanel/Bar").GetComponent<UISprite>();
            m_infoBarDefaultY = m_myInfoBar.localPosition.y;
            m_buttonChange = transform.Find("DetailPanel/Bar/ButtonExpansion").GetComponent<UISprite>();
            m_buttonChangeY = m_buttonChange.transform.localRotation.y;
            m_boxSize = m_myInfoBar.GetComponent<BoxCollider>().size;
            UIEventListener.Get(transform.Find("DetailPanel/Bar/ButtonExpansion").gameObject).onClick += OnButtonChange;
            // The bar itself is clickable too, and OnScreenClose toggles it or closes it depending
            // on where the touch lands.
            UIEventListener.Get(m_myInfoBar.gameObject).onClick += OnScreenClose;

            UIResourPath.SetAllIcon(ResourceType.Item, m_myInfoBar.Find("MyInfo/Icon").GetComponent<UISprite>(), "522");
            MainPrompt.SetPrompt(TMenuType.PetPVE, false);
        }

        protected override void OnPreDestroy()
        {
            Game.Sig.MountAndPet.slot_NoticeCityList -= DisplayCityAll;
            Game.Sig.MountAndPet.slot_NoticeCityOne -= UpdateCityOne;
            Game.Sig.PetRoundBattle.slot_PetBattleSceneQuit -= PetBattleSceneQuit;
            Game.Sig.MountAndPet.slot_NoticeSackNum -= DisplaySack;
            Game.Sig.MountAndPet.slot_NoticeBattleReport -= DisplayReport;
            Game.Sig.Rank.slot_OnRecvRankInfo -= OnRecvRankInfo;

            // Destroys city children from the end and stops before index 1, so the first two
            // children stay.
            for (int i = m_cityList.childCount - 1; i > 1; --i)
            {
                UnityEngine.Object.Destroy(m_cityList.GetChild(i).gameObject);
            }

            // Destroys report rows down to index 1 and keeps the template at index 0.
            for (int i = m_reportList.childCount - 1; i > 0; --i)
            {
                UnityEngine.Object.Destroy(m_reportList.GetChild(i).gameObject);
            }

            // Drops a refresh still pending from OnButtonChange so that it does not run after the
            // panel is torn down.
            CancelInvoke("SetDirtyPanel");
        }

        void Start()
        {
            base.Start();
            TextureLoader.AsyncLoadTexture("Textures/UI/map_territory", (UnityEngine.Object retObject) =>
            {
                Texture2D tex = retObject as Texture2D;
                if (tex != null)
                {
                    // The load is asynchronous, so the panel may be gone when the callback runs;
                    // Unity's overloaded null check on this detects a destroyed component, and in
                    // that case the texture is unloaded at once instead of being kept.
                    if (m_dynaUsedTextures != null && this != null && transform != null)
                    {
                        // Cache the loaded texture so it can be unloaded later.
                        m_dynaUsedTextures.Add(tex);
                        Transform contentRoot = transform.FindChild("Map/List/Texture");
                        if (contentRoot != null)
                        {
                            UITexture uiTexture = contentRoot.GetComponent<UITexture>();
                            if (uiTexture != null)
                            {
                                uiTexture.mainTexture = tex;
                            }
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref tex);
                    }
                }
            });
        }

        void DisplayCityAll(List<CityInfo> ary)
        {
            // Hides the template first; it is shown again when it is reused as entry 0.
            m_cityNode.gameObject.SetActive(false);
            int count = 0;
            for (int i = 0; i < ary.Count; ++i)
            {
                CityInfo info = ary[i];
                // Nodes are matched by name, so entry n reuses child "n" and only missing ones are
                // cloned from the template.
                Transform child = m_cityList.Find(count.ToString());
                if (child == null)
                {
                    GameObject go = UnityEngine.Object.Instantiate(m_cityNode.gameObject) as GameObject;
                    child = go.transform;
                    child.name = count.ToString();
                    child.parent = m_cityList;
                    child.localScale = Vector3.one;
                }
                child.localPosition = info.Postion;
                // Stores the node index in the CityInfo so UpdateCityOne can later find the same
                // node by name.
                info.Index = count;
                child.gameObject.SetActive(true);
                DisplayCityOne(info, child);

                Common.UICustomDataHolder.Get(child.gameObject).data = info;
                // Assigned with = rather than +=, so reusing a node across refreshes does not
                // stack handlers.
                UIEventListener.Get(child.gameObject).onClick = OnCitySelected;

                // These totals are rewritten on each pass and stay untouched when the list is
                // empty.
                m_captureNum.text = Singleton<PetActivityManager>.Instance.CaptureCityCount.ToString();
                m_point.text = Singleton<PetActivityManager>.Instance.Point.ToString();
                ++count;
            }

            DisplayIncomeTime();
        }

        void DisplayCityOne(CityInfo info, Transform node)
        {
            UISprite sprite = node.GetComponent<UISprite>();
            sprite.spriteName = info.Icon;
            sprite.MakePixelPerfect();

            node.Find("Level/Value").GetComponent<UILabel>().text = info.Level.ToString();
            // The owner block shows for any nonzero RoleID, but the detail below runs only for
            // positive ones.
            node.Find("Other").gameObject.SetActive(info.RoleID != 0);
            if (info.RoleID > 0)
            {
                ulong roleid = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
                Transform flag = node.Find("Other/Flag");
                // The flag marks cities owned by the local player, compared against the persisted
                // RoleID.
                flag.gameObject.SetActive(roleid == info.RoleID);
                flag.GetComponent<Animation>().Stop();
                // Protected while the time since capture is below m_protectTime; for example, a
                // city captured at 1000 with a limit of 300 stays protected until 1300.
                node.Find("Other/Protect").gameObject.SetActive((GameTime.GetCurServeTime - info.CityTime) < m_protectTime);
                node.Find("Other/Name").GetComponent<UILabel>().text = info.RoleName;
                UISprite progress = node.Find("Other/Slider/Front").GetComponent<UISprite>();
                // HP as a 0-1 fill, for example 300 of 1200 gives 0.25.
                progress.fillAmount = (float)info.CityHp / (float)info.CityMax;
            }
        }

        void UpdateCityOne(CityInfo info)
        {
            // Relies on the Index set by DisplayCityAll; a city not yet laid out is skipped, but
            // the capture count still updates.
            Transform child = m_cityList.Find(info.Index.ToString());
            if (child != null)
            {
                DisplayCityOne(info, child);
            }

            m_captureNum.text = Singleton<PetActivityManager>.Instance.CaptureCityCount.ToString();
        }

        void OnCitySelected(GameObject go)
        {
            CityInfo info = null;
            if (go != null)
            {
                // The CityInfo was attached in DisplayCityAll; a node without one opens nothing.
                info = Common.UICustomDataHolder.Get(go).data as CityInfo;
                if (info != null)
                {
                    PetPVPBattlePanel.Open(info);
                }
            }
        }

        void OnButtonUpdate(GameObject go)
        {
            // OperateCD decides whether the cooldown allows a new request; when it refuses,
            // nothing is sent.
            if (!OperateCD.OpCdHandle(0, true, m_updateCD))
            {
                return;
            }

            Network.Messages.U2GS_PvpBattleInfo infoMessage = new Network.Messages.U2GS_PvpBattleInfo();
            Network.Networker.Instance.SendMessage(infoMessage);
        }

        void PetBattleSceneQuit()
        {
        }

        void DisplaySack(int num)
        {
			m_sack.text = string.Format(m_sackStrText, num);
        }

        void OnBuy(GameObject go)
        {
            // The daily count from GetMapEnterCount selects which price entry is used.
            int count = Singleton<Daily.DailyManager>.Instance.GetMapEnterCount(0, 34);
            Database.GlobalSetup set = Database.GlobalSetup.Get("petpvp_money");
            if (set != null && set.setpara != null)
            {
                // Clamps to the last price entry once the count reaches the table size; with 3
                // entries, a count of 1 uses entry 1 and a count of 5 uses entry 2.
                int buySetIndex = set.setpara.GetArrayCount() <= count ? set.setpara.GetArrayCount() - 1 : count;
                Common.DataTable perCostData = set.setpara.GetTable(buySetIndex);
                // Each entry must hold exactly two values, a currency type at 0 and the amount at
                // 1; any other shape shows no dialog.
                if (perCostData != null && perCostData.GetArrayCount() == 2)
                {
                    ButtonInformation comfirmBtn = new ButtonInformation();
                    comfirmBtn.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
                    // Only confirm sends the request; cancel has no handler.
                    comfirmBtn.buttonFunc = ComfirmBuyHandle;
                    ButtonInformation cancelBtn = new ButtonInformation();
                    cancelBtn.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
                    cancelBtn.buttonFunc = null;
                    // Type 2 selects the BangQuan cost text and any other type the diamond text,
                    // with the amount as the format argument.
                    string info = string.Format(perCostData.GetInteger(0) == 2 ? Locale.TextManager.GetText_S(Locale.TextDef.TextCostBangQuanToBuySackNum) : Locale.TextManager.GetText_S(Locale.TextDef.TextCostDiamondToBuySackNum), perCostData.GetInteger(1));
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, info, comfirmBtn, cancelBtn, 0, MsgPriority.Low, true);
                }
            }
        }

        void ComfirmBuyHandle()
        {
            Network.Messages.U2GS_BuyReel msg = new Network.Messages.U2GS_BuyReel();
            Network.Networker.Instance.SendMessage(msg);
        }

        void DisplayReport(List<Network.Messages.PvpBattleReportInfo> ary)
        {
            float firstY = m_reportFirstY;
            m_reportNode.gameObject.SetActive(false);
            int count = 0;
            for (int i = 0; i < ary.Count; ++i)
            {
                Network.Messages.PvpBattleReportInfo info = ary[i];
                CityInfo city = Singleton<PetActivityManager>.Instance.GetCityInfoByID(info.m_cityID);
                // Reports for unknown cities are skipped without using a row index, so the rows
                // stay contiguous.
                if (city == null) continue;
                Transform child = m_reportList.Find(count.ToString());
                if (child == null)
                {
                    GameObject go = UnityEngine.Object.Instantiate(m_reportNode.gameObject) as GameObject;
                    child = go.transform;
                    child.name = count.ToString();
                    child.parent = m_reportList;
                    child.localScale = Vector3.one;
                }
                // Rows are placed at a running Y rather than at fixed spacing, because each
                // label's height depends on its text.
                child.localPosition = new Vector3(m_reportNode.localPosition.x, firstY, 0f);
                child.gameObject.SetActive(true);
                DateTime time = GameTime.GetYouWantTime(info.m_time);
                string timeStr = GameTime.GetTimeMDHM(time);
                UILabel label = child.GetComponent<UILabel>();
                // Types 1 and 6 share the capture text, 3 and 5 include the other role's name, and
                // any unknown type leaves the row blank.
                switch (info.m_type)
                {
                    case 1:
                        label.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.TextCaptureCity), timeStr, city.Name, city.Level);
                        break;
                    case 2:
                        string itemName = string.Empty;
                        CityInfo roleCity = Singleton<PetActivityManager>.Instance.GetCityInfoByID(info.m_cityID);
                        if (roleCity != null)
                        {
                            // Reward IDs below 12 are named through RoleDefine's wealth types;
                            // higher IDs are looked up in the item table, and an unknown item
                            // leaves the name empty.
                            if (roleCity.RewardOne.ID < 12)
                            {
                                itemName = RoleDefine.GetNameOfWealthyType(roleCity.RewardOne.ID);
                            }
                            else
                            {
                                Database.Item itemInfo = Database.Item.Get(roleCity.RewardOne.ID);
                                if (itemInfo != null)
                                {
                                    itemName = itemInfo.name;
                                }
                            }
                        }
                        label.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.TextBattleWin), timeStr, city.Name, city.Level, itemName);
                        break;
                    case 3:
                        label.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.TextBattleWinRecapture), timeStr, info.m_roleName, city.Name, city.Level);
                        break;
                    case 4:
                        label.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.TextBattleLose), timeStr, city.Name, city.Level);
                        break;
                    case 5:
                        label.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.TextBattleLoseRecapture), timeStr, info.m_roleName, city.Name, city.Level);
                        break;
                    case 6:
                        label.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.TextCaptureCity), timeStr, city.Name, city.Level);
                        break;
                    default:
                        label.text = string.Empty;
                        break;
                }
                // Adds 10 to the label height as spacing, then moves the next row down by that
                // height; a 30-high label puts the next row 40 lower.
                label.height += 10;
                firstY -= label.height;
                count++;
            }

            // Removes rows left over from a longer previous list but never index 0, so the hidden
            // template survives an empty report list.
            for (int i = m_reportList.childCount - 1; i >= Math.Max(count, 1); --i)
            {
                UnityEngine.Object.Destroy(m_reportList.GetChild(i).gameObject);
            }
            UIScrollView view = m_reportList.GetComponent<UIScrollView>();
            // Scrolls back to the start after the content changes.
            view.ResetPosition();
        }

        void DisplayRank(List<Network.Messages.RankInfo> ary)
        {
            if (ary == null) return;
            m_rankNode.gameObject.SetActive(false);
            int count = 0;
            BoxCollider box = m_rankNode.GetComponent<BoxCollider>();
            // Stops at whichever is smaller, the data length or m_rankMaxCount.
            for (int i = 0; i < ary.Count && i < m_rankMaxCount; ++i)
            {
                Network.Messages.RankInfo info = ary[i];
                Transform child = m_rankList.Find(count.ToString());
                if (child == null)
                {
                    GameObject go = UnityEngine.Object.Instantiate(m_rankNode.gameObject) as GameObject;
                    child = go.transform;
                    child.name = count.ToString();
                    child.parent = m_rankList;
                    child.localScale = Vector3.one;
                }
                // Rows are spaced by the template collider height; with a height of 40, row 2 sits
                // 80 below the first.
                child.localPosition = new Vector3(0f, m_rankFirstY - count * box.size.y, 0f);
                child.gameObject.SetActive(true);
                UILabel labelRank = child.Find("Rank").GetComponent<UILabel>();
                UILabel labelName = child.Find("Name").GetComponent<UILabel>();
                UILabel labelValue = child.Find("Value").GetComponent<UILabel>();
                labelRank.text = info.m_rankSort.ToString();
                labelName.text = info.m_name;
                labelValue.text = info.m_rankValue1.ToString();
                count++;
            }
            // Same trimming as the report list: rows past the new count are destroyed, and the
            // template at index 0 is kept.
            for (int i = m_rankList.childCount - 1; i >= Math.Max(count, 1); --i)
            {
                UnityEngine.Object.Destroy(m_rankList.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// The rank type argument is ignored, so any rank update redraws from type 11 data.
        /// </summary>
        void OnRecvRankInfo(byte type)
        {
            DisplayRank(RankPanel.GetDatas(11));
        }

        void OnButtonChange(GameObject go)
        {
            m_isExpand = !m_isExpand;
            // Tweens over 0.2 seconds to the expanded or default Y, depending on the new state.
            TweenPosition tween = TweenPosition.Begin(m_myInfoBar.gameObject, 0.2f, new Vector3(m_myInfoBar.localPosition.x, m_isExpand == false ? m_infoBarDefaultY : m_infoBarDestY, 0f));
            tween.style = UITweener.Style.Once;
            BoxCollider collider = m_myInfoBar.GetComponent<BoxCollider>();
            // When expanded, the collider grows to 1200 by 2000 so taps outside the visible bar
            // still reach OnScreenClose.
            collider.size = m_isExpand == false ? m_boxSize : new Vector3(1200, 2000, 0);
            m_buttonChange.transform.localRotation = new Quaternion(0f, 0f, m_isExpand == false ? -180 : 0, 0f);
            if (m_isExpand == true)
            {
                CancelInvoke("SetDirtyPanel");
                // Refreshes the panels after 0.5 seconds, once the 0.2-second tween has ended;
                // cancelling first keeps a single pending call when the bar is toggled quickly.
                Invoke("SetDirtyPanel", 0.5f);
            }
        }

        void SetDirtyPanel()
        {
            // Invalidates and refreshes the parent panel and both list panels, then resets the
            // rank list's scroll view.
            UIPanel parentPanel = m_myInfoBar.parent.GetComponent<UIPanel>();
            parentPanel.Invalidate(true);
            parentPanel.SetDirty();
            parentPanel.Refresh();
            UIPanel reportlistPanel = m_reportList.GetComponent<UIPanel>();
            reportlistPanel.Invalidate(true);
            reportlistPanel.SetDirty();
            reportlistPanel.Refresh();
            UIPanel ranklistPanel = m_rankList.GetComponent<UIPanel>();
            ranklistPanel.Invalidate(true);
            ranklistPanel.SetDirty();
            ranklistPanel.Refresh();
            UIScrollView view = m_rankList.GetComponent<UIScrollView>();
            view.ResetPosition();
        }

        void OnScreenClose(GameObject go)
        {
            if (m_isExpand == true)
            {
                // Converts the touch to an offset from the background's screen centre, scaled to
                // UI units.
                Vector3 localPos = UICamera.currentTouch.pos;
                localPos -= UICamera.currentTouch.pressedCam.WorldToScreenPoint(m_back.transform.position);
                localPos *= UIRoot.GetPixelSizeAdjustment(this.gameObject);

                // Collapses only when the touch lies outside the background rectangle; with a
                // width of 600, an x offset of 350 doubles to 700 and closes the bar.
                if (Math.Abs(localPos.x) * 2f > m_back.width || Math.Abs(localPos.y) * 2f > m_back.height)
                {
                    OnButtonChange(null);
                }
            }
            else
            {
                // While collapsed, any click on the bar expands it.
                OnButtonChange(null);
            }
        }

        void DisplayIncomeTime()
        {
            // Writes one label per IncomeTime entry, in order.
            int[] timeArray = Singleton<PetActivityManager>.Instance.IncomeTime;
            for (int i = 0, imax = timeArray.Length; i < imax; ++i)
            {
                m_cityTime[i].text = GetIncomeTimeStr((uint)timeArray[i]);
            }
        }

        public static string GetIncomeTimeStr(uint during)
        {
            // The argument is unsigned, so this catches only a zero interval, which shows no time.
            if (during <= 0)
            {
                return string.Empty;
            }

            uint startTime = Singleton<PetActivityManager>.Instance.PVPStartTime;
            uint endTime = Singleton<PetActivityManager>.Instance.PVPEndTime;

            DateTime dt = GameTime.beginAt.AddSeconds(GameTime.GetCurTime);
            // Current time of day in seconds, to the minute, for comparison with the session start
            // and end.
            uint curTime = (uint)(dt.Hour * 3600 + dt.Minute * 60); ;
            // When the end time passes into the next day and now is before the start, the current
            // time is shifted by a day to share its scale.
            if (endTime / GameDefine_Global.ONE_DAY_SECONDS > 0 && curTime < startTime)
            {
                curTime += GameDefine_Global.ONE_DAY_SECONDS;
            }
            // Steps from the start by the interval until it passes now; with start 36000, interval
            // 7200 and now 40000, it stops at 43200.
            uint count = startTime;
            while (true)
            {
                count += during;
                if (count > curTime)
                {
                    break;
                }
            }

            // Past the session end, the shown time falls back to the first interval after the
            // start.
            if (count > endTime)
            {
                count = startTime + during;
            }
            // Wraps a time past midnight back into the day, then formats hours and minutes with
            // two digits each.
            count = count % GameDefine_Global.ONE_DAY_SECONDS;
            uint hour = count / GameDefine_Global.ONE_HOUR_SECONDS;
            count = count % GameDefine_Global.ONE_HOUR_SECONDS;
            return string.Format("{0:D2}:{1:D2}", hour, count / GameDefine_Global.ONE_MIN_SECONDS);
        }
    }
}
