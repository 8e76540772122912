/*
 * Shows one page of guild members as a scrolling list of rows, along with the online count, a
 * resource counter and a page label. Awake wires three guild signals and the page buttons, caches
 * the labels, reads the resource cap from global setup and at once renders whatever member page
 * GuildManager already holds. Each member page or attribute update rebuilds the rows by reusing
 * children named "0", "1" and so on under List, cloning the template for missing indices and
 * destroying surplus ones. The paging buttons ask GuildManager for the neighbouring page, and
 * clicking another player's row opens their member menu.
 */
using System.Collections.Generic;
using Locale;
using Network;
using UnityEngine;
using Network.Messages;
using Common;
namespace Guild
{

    public class GuildMember : MonoBehaviour
    {

        /// <summary>
        /// Maps a member's m_roleGuildLevel to a localized text; Awake fills it with keys 1, 2, 3
        /// and 9 only.
        /// </summary>
        private Dictionary<byte, string> m_careerNameDic = new Dictionary<byte, string>();

        /// <summary>
        /// Sprite suffix per career, indexed by m_career - 1: career 1 uses "ClassIcon2" and career
        /// 4 uses "ClassIcon1", so valid careers are 1 to 5.
        /// </summary>
        private int[] m_careerIcon = new int[] { 2, 3, 4, 1, 5 };

        // generic
        private GameObject m_curSelected;

        // member list
        private Transform m_list;

        /// <summary>
        /// Template row "List/0"; because Find("0") returns it, it also serves as row 0 of every
        /// page instead of being cloned.
        /// </summary>
        private Transform m_node;

        /// <summary>
        /// Y position of the template row; row i is placed at this value minus i row heights.
        /// </summary>
        private float m_firstNodeY = 0f;

        private UILabel m_online = null;

        private UILabel m_res = null;

        private UILabel m_pageInfo = null;

        /// <summary>
        /// Resource cap from the "guild_suppliesOwn" setup entry, shown as the denominator of
        /// m_res; it stays 0 when the entry is absent.
        /// </summary>
        private int m_maxRes = 0;

        void Awake()
        {
            // message register
            Game.Sig.guild.slot_OnGuildDetailInfo += new Game.SigDef.OnGuildDetailInfo(OnGuildDetailInfo);
            Game.Sig.guild.slot_OnGuildMemberInfo += new Game.SigDef.OnGuildMemberInfo(OnGuildMemberInfo);
            Game.Sig.guild.slot_UpdateAttribute += new Game.SigDef.UpdateAttribute(OnGuildAttribute);

            UIEventListener.Get(transform.Find("PageBar/Previous").gameObject).onClick += OnPagePrevious;
            UIEventListener.Get(transform.Find("PageBar/Next").gameObject).onClick += OnPageNext;

            m_online = transform.Find("Online/Online").GetComponent<UILabel>();
            m_res = transform.Find("Res").GetComponent<UILabel>();
            m_pageInfo = transform.Find("PageBar/Label").GetComponent<UILabel>();

            // guild info node
            m_list = transform.Find("List");
            m_node = transform.Find("List/0");
            // Captured from the template as the fixed origin for laying out every row.
            m_firstNodeY = m_node.localPosition.y;
            // Hidden until a member page arrives; OnGuildMemberInfo activates it again as row 0.
            m_node.gameObject.SetActive(false);

            if (Singleton<GuildManager>.Instance.GuildMemberInfo != null)
            {
                m_online.text = Singleton<GuildManager>.Instance.GuildDetailInfo.m_onlineMemberNum.ToString();
            }
            m_pageInfo.text = "1/1";

            m_maxRes = 0;
            Database.GlobalSetup gs = Database.GlobalSetup.Get("guild_suppliesOwn");
            if(gs != null)
            {
                // Index 0 of the entry's setpara holds the cap.
                m_maxRes = gs.setpara.Get<int>(0);
            }

            // The numerator is GetMapEnterCount(5, 6); OnGuildDetailInfo rebuilds the same text
            // whenever detail info arrives.
            m_res.text = string.Format("{0}/{1}", Singleton<Daily.DailyManager>.Instance.GetMapEnterCount(5,6), m_maxRes);

            // Must be filled before the first render below, because every rendered row looks its
            // rank text up here.
            m_careerNameDic.Add(1, TextManager.GetText_S(TextDef.ClassName_Tang));
            m_careerNameDic.Add(2, TextManager.GetText_S(TextDef.ClassName_Li));
            m_careerNameDic.Add(3, TextManager.GetText_S(TextDef.ClassName_Lin));
            m_careerNameDic.Add(9, TextManager.GetText_S(TextDef.ClassName_YTk));

            // Renders the cached page so the list is filled without waiting for a signal; a null
            // page is ignored by the handler.
            OnGuildMemberInfo(Singleton<GuildManager>.Instance.GuildMemberInfo);
        }

        void OnDestroy()
        {
            m_careerNameDic.Clear();

            // Stops at index 1 so the template row at index 0 is kept; Destroy takes effect at the
            // end of the frame.
            for (int i = m_list.childCount - 1; i > 0; --i)
            {
                UnityEngine.Object.Destroy(m_list.GetChild(i).gameObject);
            }
            // remove message register
            Game.Sig.guild.slot_OnGuildDetailInfo -= new Game.SigDef.OnGuildDetailInfo(OnGuildDetailInfo);
            Game.Sig.guild.slot_OnGuildMemberInfo -= new Game.SigDef.OnGuildMemberInfo(OnGuildMemberInfo);
            Game.Sig.guild.slot_UpdateAttribute -= new Game.SigDef.UpdateAttribute(OnGuildAttribute);
        }

        // slot function
        private void OnGuildDetailInfo(GS2U_OpenGuildForm info)
        {
            if (info == null)
            {
                return;
            }
            m_online.text = info.m_onlineMemberNum.ToString();
            m_res.text = string.Format("{0}/{1}", Singleton<Daily.DailyManager>.Instance.GetMapEnterCount(5,6), m_maxRes);
        }

        // notify member mgr
        private void OnGuildMemberInfo(GS2U_RequestLookMemberList info)
        {
            // A null page or member list returns early and leaves the current rows as they are.
            if (info == null || info.m_memberList == null)
            {
                return;
            }
            // input member info
            m_pageInfo.text = info.m_nowPage.ToString() + "/" + info.m_maxPage.ToString();

            // deactive first row
            m_node.gameObject.SetActive(false);
            // access box collider

            BoxCollider bc = m_node.GetComponent<BoxCollider>();
            // Row i is found by its name i, so rows from the previous page are overwritten in
            // place and only missing indices are cloned from the template.
            for (int i = 0; i < info.m_memberList.Count; ++i)
            {
                // find item
                Transform item = m_list.Find(i.ToString());
                // create new item if null
                if (item == null)
                {
                    // The clone is named, parented to the list, reset to unit scale and given the
                    // list's layer so it renders with the other rows.
                    GameObject go = (GameObject)GameObject.Instantiate(m_node.gameObject);
                    item = go.transform;
                    item.name = i.ToString();
                    item.parent = m_list;
                    item.localScale = Vector3.one;
                    item.gameObject.layer = m_list.gameObject.layer;
                }
                // layout item
                item.localPosition = new Vector3(m_node.localPosition.x, m_firstNodeY - bc.size.y * i);
                item.gameObject.SetActive(true);

                // input item info
                GuildMemberInfo localMemberInfo = info.m_memberList[i];

                // save data to item
                Common.UICustomDataHolder.Get(item.gameObject).data = localMemberInfo;
                // select event
                UIEventListener.Get(item.gameObject).onClick = OnSelected;
                // background (online or offline)
                UISprite bg = item.GetComponent<UISprite>();
                // A zero m_roleCode draws the row gray; any other code draws it white.
                bg.color = localMemberInfo.m_roleCode != 0 ? Color.white : Color.gray;
                // name
                UILabel name = item.Find("Name").GetComponent<UILabel>();
                name.text = localMemberInfo.m_roleName;
                // level
                UILabel level = item.Find("Level").GetComponent<UILabel>();
                level.text = localMemberInfo.m_level.ToString();
                // job
                UILabel job = item.Find("Job").GetComponent<UILabel>();
                // Throws if m_roleGuildLevel is not one of the keys added in Awake: 1, 2, 3 or 9.
                job.text = m_careerNameDic[localMemberInfo.m_roleGuildLevel];
                // apply
                UILabel apply = item.Find("Apply").GetComponent<UILabel>();
                apply.text = localMemberInfo.m_contribute.ToString();
                // career
                UISprite career = item.Find("CareerIcon").GetComponent<UISprite>();
                // Throws for an m_career outside 1 to 5; for example, career 3 gives "ClassIcon4".
                career.spriteName = "ClassIcon" + m_careerIcon[localMemberInfo.m_career - 1].ToString();
                // selected gesture
                item.Find("Selected").gameObject.SetActive(false);
                // battle power
                UILabel battle = item.Find("Battle").GetComponent<UILabel>();
                battle.text = localMemberInfo.m_combatNum.ToString();
                // time
                UILabel time = item.Find("Time").GetComponent<UILabel>();
                // An offline time of zero or less reads as online; any other value is formatted by
                // GameTime.
                time.text = localMemberInfo.m_offlineTime <= 0 ?
                    TextManager.GetText_S(TextDef.Global_Column_Online) :
                    GameTime.GetTimeDescrip(localMemberInfo.m_offlineTime);
                // vip
                UILabel vip = item.Find("Vip").GetComponent<UILabel>();
                vip.text = localMemberInfo.m_vipLevel <= 0 ? string.Empty :
                    string.Format("Vip.{0}", localMemberInfo.m_vipLevel);
            }
            // remove left item
            int j = m_list.childCount - 1;
            // Keeps at least one child so the template survives an empty page; with 5 children and
            // 3 members, indices 4 and 3 are destroyed.
            int k = System.Math.Max(info.m_memberList.Count, 1); 
            while (j >= k)
            {
                UnityEngine.Object.Destroy(m_list.GetChild(j).gameObject);
                j--;
            }
            // reset list panel
            UIScrollView sv = m_list.GetComponent<UIScrollView>();
            // Returns the scroll view to its start after the rows change.
            sv.ResetPosition();
        }

        private void OnGuildAttribute()
        {
            // Re-renders the cached page when guild attributes update.
            OnGuildMemberInfo(Singleton<GuildManager>.Instance.GuildMemberInfo);
        }

        // event function
        private void OnSelected(GameObject go)
        {
            // Only one row is highlighted at a time, so the previous highlight is turned off
            // first.
            if (m_curSelected != null)
            {
                m_curSelected.transform.Find("Selected").gameObject.SetActive(false);
            }
            m_curSelected = go;
            if (m_curSelected != null)
            {
                m_curSelected.transform.Find("Selected").gameObject.SetActive(true);
                GuildMemberInfo data = Common.UICustomDataHolder.Get(go).data as GuildMemberInfo;
                PelnoTra.Scene sc = WorldState.activeScene;
                if (sc != null)
                {
                    PelnoTra.LocalPlayer pl = sc.GetLocalPlayer();
                    if (pl != null && data != null)
                    {
                        // Clicking your own row only highlights it; any other member opens
                        // MenuMemberPanel with that row's stored data.
                        if (data.m_roleCode != pl.code)
                        {
                            MenuMemberPanel.Open(data);
                        }
                    }
                }
            }
        }

        private void OnPagePrevious(GameObject go)
        {
            GS2U_RequestLookMemberList info = Singleton<GuildManager>.Instance.GuildMemberInfo;
            if (info == null || info.m_memberList == null)
            {
                return;
            }

            // On page 1 this becomes 0, and no request is sent.
            uint pg = info.m_nowPage - 1;
            // The request is sent only when OpCdHandle(10, true, 1) returns true, which spaces out
            // page changes.
            if (pg > 0 && OperateCD.OpCdHandle(10, true, 1))
            {
                Singleton<GuildManager>.Instance.RequestMemberInfo((byte)pg);
            }
        }
        private void OnPageNext(GameObject go)
        {
            GS2U_RequestLookMemberList info = Singleton<GuildManager>.Instance.GuildMemberInfo;
            if (info == null || info.m_memberList == null)
            {
                return;
            }

            uint pg = info.m_nowPage + 1;
            // Nothing is sent when the current page is already m_maxPage.
            if (pg <= info.m_maxPage && OperateCD.OpCdHandle(10, true, 1))
            {
                Singleton<GuildManager>.Instance.RequestMemberInfo((byte)pg);
            }
        }

    }
}
