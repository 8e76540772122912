/*
 * Shows and claims rewards tied to how many resource-update packages the client has installed. A
 * server message arrives through OnRecvInfo, which stores it in the static s_data, logs each
 * entry, sorts the entries by m_count, refreshes the open welfare panel's instance and notifies
 * WelfareManager. Instances render only from that shared static data, so one created before any
 * message shows nothing until OnRecvInfo runs. A Get click compares the entry's count with the
 * local package level and either sends a claim request or goes to the resource-update check.
 */
using Network;
using Network.Messages;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Welfare;
using Locale;

public class ResUpdateReward : MonoBehaviour
{
    /// <summary>
    /// Shared by the static helpers and every instance. It is null until the first OnRecvInfo, and
    /// its list is sorted in place by m_count when it is received.
    /// </summary>
    public static GS2U_GetRewardUpdateResource s_data;

    private UILabel m_current;
    private Transform m_update;
    private Transform m_curDesc;

    /// <summary>
    /// Returns true as soon as one entry has m_flag false, meaning it is still unclaimed. With no
    /// data or an empty list it returns false.
    /// </summary>
    public static bool Getable()
    {
        if (s_data != null && s_data.m_resultList != null)
        {
            for (int i = 0; i < s_data.m_resultList.Count; ++i)
            {
                RewardUpdateResource config = s_data.m_resultList[i];
                if (!config.m_flag)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the same list as Getable, but with no data or an empty list it returns true. In that
    /// case Getable is false and IsAllGeted is true at the same time.
    /// </summary>
    public static bool IsAllGeted()
    {
        bool geted = true;
        if (s_data != null && s_data.m_resultList != null)
        {
            for (int i = 0; i < s_data.m_resultList.Count; ++i)
            {
                RewardUpdateResource config = s_data.m_resultList[i];
                geted = geted && config.m_flag;
            }
        }
        return geted;
    }
    public static void OnRecvInfo(GS2U_GetRewardUpdateResource msg)
    {
        s_data = msg;
        if (s_data != null && s_data.m_resultList != null)
        {

            string log = string.Empty;
            for (int i = 0; i < msg.m_resultList.Count; ++i)
            {
                // The logged id is the position in the server's order, taken before the sort
                // below, not a field of the entry.
                log += string.Format("id:{0}, count:{1}, flag:{2};", i, msg.m_resultList[i].m_count, msg.m_resultList[i].m_flag);
            }
            ULogFile.sharedInstance.Log("UpdateResource:" + log);
            // Ascending by m_count. SetupUI fills rows in list order, so counts 2,1 are shown as
            // 1,2.
            s_data.m_resultList.Sort((a, b) => { return a.m_count > b.m_count ? 1 : (a.m_count < b.m_count ? -1 : 0); });
        }
        // Only an open welfare panel is refreshed here. Otherwise the next Awake renders s_data.
        var panel = UIManager.Instance.FindUISceneByType<WelfarePanel>();
        ResUpdateReward script = panel == null ? null : panel.resUpdateReward;
        if (script != null)
        {
            script.UpdateUI();
        }
        // Runs after every message, whether or not the panel is open.
        WelfareManager.Instance.ChangeDailyInfo(WelfareType.ResUpdate, 0);

    }


    /// <summary>
    /// Children are looked up by fixed names. A missing child leaves its field null, and SetupUI
    /// then skips that part. UpdateUI at the end renders any data that arrived earlier.
    /// </summary>
    void Awake()
    {
        
        Transform current = transform.FindChild("Cur");
        m_current = current == null ? null : current.GetComponent<UILabel>();
        m_curDesc = transform.FindChild("CurDesc");
        m_update = transform.FindChild("Update");
        if (m_update)
        {
            UIEventListener.Get(m_update.gameObject).onClick = OnClickUpdate;
        }
        UpdateUI();
    }

    void Start()
    {
        string bgPathname = "Textures/UI/QianDao_bak";
        // The callback runs later and finds the panel again instead of using this instance. With
        // no panel the texture is unloaded. With a panel it is registered through
        // AddDynaUsedTextures even if Bgbak is missing.
        TextureLoader.AsyncLoadTexture(bgPathname, (UnityEngine.Object retObject) =>
        {
            Texture2D tex = retObject as Texture2D;
            var panel = SinglePanelMgr.sharedInstance.TryWelfarePanel();
            ResUpdateReward script = panel == null ? null : panel.resUpdateReward;
            if (script != null)
            {
                Transform bg = script.transform.FindChild("Bgbak");
                UITexture texView = bg == null ? null : bg.GetComponent<UITexture>();
                if (texView != null && tex != null)
                {
                    texView.mainTexture = tex;
                }
                panel.AddDynaUsedTextures(tex);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tex);
            }
        });
    }
    void OnDestroy()
    {
    }

    public void UpdateUI()
    {
        if (s_data != null && s_data.m_resultList != null)
        {
            SetupUI();
        }
    }

    bool IsPanelExist()
    {
        var panel = UIManager.Instance.FindUISceneByType<WelfarePanel>();
        return panel != null;
    }

    /// <summary>
    /// The update button and the current-level text depend on the package level. Reward rows are
    /// then rebuilt from s_data, reusing existing grid children.
    /// </summary>
    void SetupUI()
    {
        bool can = CanUpdate();
        if (m_update)
        {
            m_update.gameObject.SetActive(can);
        }
        if (m_current)
        {
            // Level 1 selects token 0 and level 2 selects token 1. At level 0 GetDescription falls
            // back to the default text.
            m_current.text = can ? GetDescription(GetCurrentUpdated()) : TextManager.GetText_S(TextDef.ResUpdateReward_7);
        }

        // The first grid child is the template that NGUITools.AddChild clones when there are more
        // entries than rows.
        Transform parent = transform.FindChild("List/Grid");
        UIGrid grid = parent == null ? null : parent.GetComponent<UIGrid>();
        Transform child = parent == null ? null : parent.GetChild(0);
        GameObject root = child == null ? null : child.gameObject;

        if (grid)
        {
            // Every row is hidden first, so rows left over from a longer earlier list stay hidden.
            for (int i = 0; i < parent.childCount; ++i)
            {
                parent.GetChild(i).gameObject.SetActive(false);
            }
            for (int i = 0; i < s_data.m_resultList.Count; ++i)
            {
                GameObject block = null;
                if (i < parent.childCount)
                {
                    block = parent.GetChild(i).gameObject;
                }
                else
                {
                    block = NGUITools.AddChild(parent.gameObject, root);
                }
                block.SetActive(true);
                SetupRewards(block, s_data.m_resultList[i]);
            }
            // The scroll view is expected on the grid's parent.
            UIScrollView scroll = parent.parent.GetComponent<UIScrollView>();
            if (grid)
                grid.repositionNow = true;
            if (scroll)
                scroll.ResetPosition();
        }
    }

    /// <summary>
    /// Count 1 picks tokens[0] and count 2 picks tokens[1] for the ResUpdateReward_8 template. Any
    /// other value, such as 0 or 3, returns ResUpdateReward_6.
    /// </summary>
    string GetDescription(int count)
    {
        if (count >= 1 && count <= 2)
        {
            string [] tokens = { TextManager.GetText_S(TextDef.UI_APP_7), TextManager.GetText_S(TextDef.Orange) };
            string tpl = TextManager.GetText_S(TextDef.ResUpdateReward_8);
            tpl = string.Format(tpl, tokens[count - 1]);
            return tpl;
        }
        return TextManager.GetText_S(TextDef.ResUpdateReward_6);
    }
    
    /// <summary>
    /// Fills one reward row: the title for counts 1 and 2 (empty text otherwise), the Get or Geted
    /// state, and the item cells.
    /// </summary>
    void SetupRewards(GameObject go, RewardUpdateResource config)
    {
        bool geted = config.m_flag;
        if (go != null && config != null)
        {
            Transform title = go.transform.FindChild("Name");
            UILabel titleLabel = title == null ? null : title.GetComponent<UILabel>();
            if (titleLabel)
            {
                string[] tokens = { TextManager.GetText_S(TextDef.UI_APP_7), TextManager.GetText_S(TextDef.Orange) };
                if (config.m_count >0 && config.m_count < 3)
                {
                    string tpl = TextManager.GetText_S(TextDef.ResouceReward_1);
                    tpl = string.Format(tpl, tokens[config.m_count - 1]);
                    titleLabel.text = tpl;
                }
                else
                {
                    titleLabel.text = string.Empty;
                }
            }

            title = go.transform.FindChild("Get");
            UIEventListener buton = title == null ? null : UIEventListener.Get(title.gameObject);
            if (buton)
            {
                BoxCollider c = title.GetComponent<BoxCollider>();
                
                if (c)
                {
                    c.isTrigger = true;
                }
                // The entry's count is stored on the listener so OnClickGet can tell which row was
                // clicked.
                buton.parameter = config.m_count;
                buton.onClick = OnClickGet;
                // For a claimed entry the Get button is hidden and its sibling "Geted" is shown.
                // Otherwise the reverse.
                SetButtonGet(title, geted);
            }

            title = go.transform.FindChild("List/Grid");
            if (title != null && config.m_rewardList != null)
            {
                for (int idx = 0; idx < config.m_rewardList.Count; ++idx)
                {
                    // Reward cells are reused by index. Leftover cells from an earlier, longer
                    // list are hidden below.
                    SetupGrid(title, idx, config.m_rewardList[idx].m_itemid, config.m_rewardList[idx].m_number, false);
                }
                for (int idx = 0; idx < title.childCount; ++idx)
                {
                    title.GetChild(idx).gameObject.SetActive(idx < config.m_rewardList.Count);
                }
                UIGrid grid = title.GetComponent<UIGrid>();
                UIScrollView scroll = title.parent.GetComponent<UIScrollView>();
                if (grid)
                    grid.repositionNow = true;
                if (scroll)
                    scroll.ResetPosition();
            }
        }
    }

    /// <summary>
    /// Reuses the child at idx if there is one. Otherwise it creates a GoodGrid under parent with
    /// identity local transform and the parent's layer. The cell is named by the item id, and the
    /// method returns false only when parent is null.
    /// </summary>
    bool SetupGrid(Transform parent, int idx, int id, int param, bool effect)
    {
        if (parent == null)
            return false;
        Database.Item itemBase = Database.Item.Get(id);
        GoodGrid data = null;
        if (parent.childCount > idx)
        {
            
            data = parent.GetChild(idx).GetComponent<GoodGrid>();
            data.Set(itemBase, param);
            data.gameObject.name = id.ToString();
        }
        else
        {
            data = GoodGrid.Create(itemBase, param);
            data.gameObject.name = id.ToString();
            Transform tr = data.transform;
            tr.parent = parent.transform;
            tr.localPosition = Vector3.zero;
            tr.localRotation = Quaternion.identity;
            tr.localScale = Vector3.one;
            data.gameObject.layer = parent.gameObject.layer;
        }
        data.SetEffect(effect ? "UI/Skin/ItemEffect" : string.Empty);

        return true;
    }

    void SetButtonGet(Transform trans, bool isgeted)
    {
        if (trans)
        {
            trans.gameObject.SetActive(!isgeted);
            Transform geted = trans.parent.FindChild("Geted");
            if (geted)
            {
                geted.gameObject.SetActive(isgeted);
            }
        }
    }

    /// <summary>
    /// Level 99 is mapped to 3, so it counts as fully updated and hides the update button.
    /// </summary>
    bool CanUpdate()
    {
        return GetCurrentUpdated() < 3;
    }

    /// <summary>
    /// Example: pkgLevel 2 returns 2 and pkgLevel 99 returns 3. Each call writes the level to the
    /// log.
    /// </summary>
    int GetCurrentUpdated()
    {
        int pkgLevel = Singleton<LocalVersion>.Instance.pkgLevel;
        ULogFile.sharedInstance.Log("GetCurrentUpdated:" + pkgLevel);
        if (pkgLevel == 99)
        {
            return 3;
        }
        return pkgLevel;
    }


    /// <summary>
    /// An entry with count n is claimable when the local level is at least n+1. Example: count 1 at
    /// level 1 gives 2 &lt;= 1, which is false, and at level 2 it is true. Level 99 allows every
    /// count.
    /// </summary>
    bool CanGet(int resUpdateCount)
    { 
        bool can = false;
        int local = Singleton<LocalVersion>.Instance.pkgLevel;

        if (local == 99)
        {
            can = true;
        }
        else
        {
            can = (resUpdateCount + 1) <= local;
        }
            ULogFile.sharedInstance.Log(can + " CanGet: " + local);
        return can;
    }

    void OnClickGet(GameObject go)
    {
        UIEventListener p = go.GetComponent<UIEventListener>();
        if (p)
        {
            // parameter holds the m_count set in SetupRewards, narrowed to byte for the message.
            byte count = (byte)p.parameter;
            bool update = CanGet( count);

            if (update)
            {
                U2GS_GetUpdateReward msg = new U2GS_GetUpdateReward();
                msg.m_count = count;
                Networker.Instance.SendMessage(msg);
            }
            else
            {
                // When the entry is not yet claimable, the click goes to the update flow instead
                // of sending a claim.
                OnClickUpdate(go);
            }
        }
    }

    void OnClickUpdate(GameObject go)
    {

        // The next-resource check starts only when this setting is false. When it is true the
        // click does nothing here.
        bool enableServerSwitch = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(EnumGameSetting.LocalResUpdateImmediately_2);
        if (!enableServerSwitch)
        {
            ResourcePatch.checkWhetherCanUpdateToNextRes(go);
        }
    }

}
