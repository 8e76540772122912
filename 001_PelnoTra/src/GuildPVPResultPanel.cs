/*
 * End-of-battle result window filled from the final ranking message. LoadResult writes both
 * guilds' scores, creates one row per player under the list grid and sets the winner title. Slot
 * placement and row colours depend on the red guild ID held by GuildPVPLogic. The live score panel
 * sets that ID on the first score message, so it must be set before the ranking arrives for the
 * red guild to land in the first slot.
 */
using UnityEngine;
using Locale;
using Network.Messages;
using Common;
using System.Collections.Generic;

public class GuildPVPResultPanel : UIScene
{
    private Transform m_closeBtn;
    private Transform m_questionBtn;

    private UILabel m_guild1Name;
    private UILabel m_guild1Grades;
    private UILabel m_guild2Name;
    private UILabel m_guild2Grades;

    private UILabel m_title;

    private Transform m_list;
    private UIGrid m_grid;

    void Awake()
    {
        Transform panel = transform.Find("Anchor/Offset");
        m_title = panel.Find("BG/Title").GetComponent<UILabel>();
        m_closeBtn = panel.Find("Close_Button");
        m_questionBtn = panel.Find("Question_Button");

        m_guild1Name = panel.Find("Grades_Point/Guild1/Name").GetComponent<UILabel>();
        m_guild1Grades = panel.Find("Grades_Point/Guild1/Points").GetComponent<UILabel>();
        m_guild2Name = panel.Find("Grades_Point/Guild2/Name").GetComponent<UILabel>();
        m_guild2Grades = panel.Find("Grades_Point/Guild2/Points").GetComponent<UILabel>();

        m_list = panel.Find("Personal_Point/Panel/List");
        m_grid = m_list.GetComponent<UIGrid>();

        UIEventListener.Get(m_closeBtn.gameObject).onClick += OnClick_Close;
        UIEventListener.Get(m_questionBtn.gameObject).onClick += OnClick_Question;
    }

    private void OnClick_Close(GameObject go)
    {
        Singleton<Common.UIManager>.Instance.CloseScene(this, true);
    }

    private void OnClick_Question(GameObject go)
    {

    }

    /// <summary>
    /// Does nothing when the message is null. Each call adds rows to the list and removes none.
    /// </summary>
    public void LoadResult(GS2U_GuildBattleRank msg)
    {
        if (msg != null)
        {
            LoadGuildGrades(msg.m_guildA, msg.m_guildB);
            LoadPersonalGrades(msg.m_lists);
            LoadTitile(msg);
        }
    }

    /// <summary>
    /// Guild B is named the winner whenever guild A's ID differs from the winner ID.
    /// </summary>
    private void LoadTitile(GS2U_GuildBattleRank msg)
    {
        string win = string.Empty;
        if (msg != null)
        {
            if (msg.m_guildA.m_guildID == msg.m_win_guildID)
            {
                win = msg.m_guildA.m_guildName;
            }
            else
            {
                win = msg.m_guildB.m_guildName;
            }
        }
        m_title.text = string.Format(TextManager.GetText_S(TextDef.GuildPVPBlockTitle), win);
    }

    /// <summary>
    /// The guild whose ID equals the red guild ID goes in the first slot and the other guild in the
    /// second. If neither matches, the labels keep their previous text.
    /// </summary>
    private void LoadGuildGrades(GuildBattlePoint guild1, GuildBattlePoint guild2)
    {
        if (guild1 != null && guild1.m_guildID == Singleton<PanelLogicManager>.Instance.guildPVPLogic.redGuildID)
        {
            m_guild1Name.text = guild1.m_guildName;
            m_guild1Grades.text = guild1.m_point.ToString();
            if (guild2 != null)
            {
                m_guild2Name.text = guild2.m_guildName;
                m_guild2Grades.text = guild2.m_point.ToString();
            }
        }
        if (guild2 != null && guild2.m_guildID == Singleton<PanelLogicManager>.Instance.guildPVPLogic.redGuildID)
        {
            m_guild1Name.text = guild2.m_guildName;
            m_guild1Grades.text = guild2.m_point.ToString();
            if (guild1 != null)
            {
                m_guild2Name.text = guild1.m_guildName;
                m_guild2Grades.text = guild1.m_point.ToString();
            }
        }
    }

    /// <summary>
    /// Rows are named by their index, and repositionNow asks the grid to lay them out again.
    /// </summary>
    private void LoadPersonalGrades(List<GuildPlayerBattle> resultLists)
    {
        if (resultLists != null)
        {
            for (int idx = 0; idx < resultLists.Count; ++idx)
            {
                GameObject go = CreatePersonal(resultLists[idx]);
                go.name = idx.ToString();
            }
        }
        m_grid.repositionNow = true;
    }

    /// <summary>
    /// Loads the row prefab synchronously for each entry and returns null if the entry is null or
    /// the prefab fails to load. The background is red for players of the red guild and blue for
    /// everyone else.
    /// </summary>
    private GameObject CreatePersonal(GuildPlayerBattle result)
    {
        GameObject go = null;
        if (result != null)
        {
            Object prefab = ResourcesManager.sharedInstance.SyncLoadUIAsset<Object>("UI/Panel/GuildPVP/GuildPVPResult_Person", null);
            if (prefab != null)
            {
                go = Object.Instantiate(prefab) as GameObject;
                InitPersonal(go);
                go.transform.Find("Name").GetComponent<UILabel>().text = result.m_playerName;
                go.transform.Find("KillNum/Num").GetComponent<UILabel>().text = result.m_killplayer.ToString();
                go.transform.Find("DamageNum/Num").GetComponent<UILabel>().text = result.m_alldamage.ToString();
                if (result.m_guildID == Singleton<PanelLogicManager>.Instance.guildPVPLogic.redGuildID)
                {
                    go.transform.Find("Background").GetComponent<UISprite>().color = Color.red;
                }
                else
                {
                    go.transform.Find("Background").GetComponent<UISprite>().color = Color.blue;
                }
            }
        }
        return go;
    }

    /// <summary>
    /// Parents the row under the list and resets its local position and scale, so the grid decides
    /// where it goes.
    /// </summary>
    private void InitPersonal(GameObject go)
    {
        if (go != null)
        {
            go.transform.parent = m_list;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
        }
    }
}
