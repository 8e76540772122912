/*
 * Drives the cumulative-recharge tab: remaining time, total recharged, and one reward row per
 * RechargeFirst entry with a claim button. Awake subscribes to setting signals and starts SetupUI
 * on RechargeActivityPanel.panel; SetupUI builds rows one at a time, each waiting until the local
 * player exists so rewards can be filtered by career. Claim state comes from two server settings,
 * the accumulated charge and a packed prize level whose upper 16 bits give the claimed grade, with
 * grades at or below it counting as claimed. OnPrizeLevelChanged reapplies that state to every row
 * after setup and whenever either setting changes.
 */
using UnityEngine;
using System.Collections;
using Database;

public class Recharge7Day : MonoBehaviour
{
    UILabel								m_time;
    UILabel								m_recharged;
    /// <summary>
    /// Seconds since the time label was last refreshed.
    /// </summary>
    float								m_timer;

    void Awake()
    {
        // Both handlers are removed in OnDestroy.
        Game.Sig.Setting.slot_RecvSettingInfo += OnPrizeLevelChanged;
        Game.Sig.Setting.slot_RecvSettingInfoEX += OnPrizeLevelChangedEx;

        Transform trans = transform.FindChild("Time");
        m_time = (trans != null) ? trans.GetComponent<UILabel>() : null;

        trans = transform.FindChild("Recharged");
        m_recharged = (trans != null) ? trans.GetComponent<UILabel>() : null;

        trans = transform.FindChild("Recharge");
        if (trans)
        {
            UIEventListener.Get(trans.gameObject).onClick = OnClickRecharge;
        }

        // The setup coroutine runs on the RechargeActivityPanel's MonoBehaviour rather than this
        // one.
        RechargeActivityPanel.panel.StartCoroutine(SetupUI());
    }

    void OnDestroy()
    {
        Game.Sig.Setting.slot_RecvSettingInfo -= OnPrizeLevelChanged;
        Game.Sig.Setting.slot_RecvSettingInfoEX -= OnPrizeLevelChangedEx;
    }

    // Update is called once per frame
    void Update()
    {
        // Refreshes the label about once per second; the timer resets to 0, so the fraction past
        // one second is dropped.
        m_timer += Time.deltaTime;
        if (m_timer >= 1.0f)
        {
            m_timer = 0;
            if (m_time)
            {
                m_time.text = RechargeActivityPanel.remainSec;
            }
        }
    }

    /// <summary>
    /// Fills the description, then builds or reuses one row per RechargeFirst key, waiting for each
    /// row's setup before the next, and finally applies claim state.
    /// </summary>
    IEnumerator SetupUI()
    {
        Transform trans = transform.FindChild("Desc");
        UILabel lb = (trans != null) ? trans.GetComponent<UILabel>() : null;
        if (lb)
        {
            RechargeFirst firstConfig = RechargeFirst.Get(3);
            RechargeAccumulation accumulationConfig = RechargeAccumulation.Get(4);
            // The description shows accumulation config 4 minus first config 3 in diamonds, or 0
            // if either is missing; 5000 and 3000 would give 2000.
            int diamond = (accumulationConfig != null) && (firstConfig != null) ? accumulationConfig.diamond - firstConfig.diamond : 0;
            string msg = Locale.TextManager.GetText_S((Locale.TextDef)79428);
            msg = string.Format(msg, diamond);
            lb.text = msg;
        }

        Transform rewardsTrans = transform.FindChild("Rewards/List/Grid");
        UIGrid grid = (rewardsTrans != null) ? rewardsTrans.GetComponent<UIGrid>() : null;
        Transform preTrans = (rewardsTrans != null) ? rewardsTrans.GetChild(0) : null;
        GameObject prefab = (preTrans != null) ? preTrans.gameObject : null;

        if (grid)
        {
            var keys = RechargeFirst.GetKeys();
            for (int i = 0; i < keys.Count; i++)
            {
                GameObject go = null;
                // Existing rows are reused; extra rows are cloned from child 0.
                if (i < rewardsTrans.childCount)
                {
                    go = rewardsTrans.GetChild(i).gameObject;
                }
                else
                {
                    go = NGUITools.AddChild(rewardsTrans.gameObject, prefab);
                }

                // Waiting here keeps rows in key order, and a row still waiting for the player
                // holds back all later rows.
                yield return RechargeActivityPanel.panel.StartCoroutine(SetupReward1(go, RechargeFirst.Get(keys[i])));

                UIGrid uigrid = rewardsTrans.GetComponent<UIGrid>();
                UIScrollView scroll = rewardsTrans.parent.GetComponent<UIScrollView>();
                if (uigrid)
                {
                    uigrid.repositionNow = true;
                }
                if (scroll)
                {
                    scroll.ResetPosition();
                }
            }
        }

        // Runs only after every row exists, replacing the init state in which SetButtonGet hid
        // both Get and Geted.
        OnPrizeLevelChanged();
    }

    /// <summary>
    /// Fills one reward row: the diamond threshold text, a Get button carrying the config id, and
    /// the reward grids for the player's career. It polls every 1 s for the active scene and every
    /// 2 s for the local player, so it may wait for a while.
    /// </summary>
    IEnumerator SetupReward1(GameObject go, RechargeFirst config)
    {
        if (go != null && config != null)
        {
            Transform trans = go.transform.FindChild("Text");
            UILabel lb = (trans != null) ? trans.GetComponent<UILabel>() : null;
            if (lb)
            {
                string msg = Locale.TextManager.GetText_S((Locale.TextDef)286457);
                msg = string.Format(msg, "[ffff00]" + config.diamond.ToString() + "[-]");
                lb.text = msg;
            }

            trans = go.transform.FindChild("Get");
            UIEventListener ls = (trans != null) ? UIEventListener.Get(trans.gameObject) : null;
            if (ls)
            {
                ls.parameter = config.id;
                ls.onClick = OnClickGet;
                // Init mode hides Get and Geted until OnPrizeLevelChanged supplies real values.
                SetButtonGet(trans);
            }

            var worldState = WorldState.activeScene;
            while (worldState == null)
            {
                yield return new WaitForSeconds(1.0f);
                worldState = WorldState.activeScene;
            }
            var localPlayer = worldState.GetLocalPlayer();
            while (localPlayer == null)
            {
                yield return new WaitForSeconds(2.0f);
                localPlayer = worldState.GetLocalPlayer();
            }
            int carrer = (int)localPlayer.GetProp_Career();

            trans = go.transform.FindChild("List/Grid");
            RechargeFirst.Reward[] reward = config.reward;
            int idx = 0;
            if (trans && reward != null)
            {
                for (int i = 0; i < reward.Length; i++)
                {
                    // Career 0 means any career; other values must equal the player's.
                    if (reward[i].carrer != 0 && reward[i].carrer != carrer)
                    {
                        continue;
                    }

                    Item item = null;
                    Equipment equip = null;
                    // Ids under 30000 are looked up as items and the rest as equipment.
                    bool isItem = reward[i].id < 30000;
                    if (isItem)
                    {
                        item = Item.Get(reward[i].id);
                    }
                    else
                    {
                        equip = Equipment.Get(reward[i].id);
                    }

                    GoodGrid ggd = null;
                    // idx counts only rewards kept after the career filter, so grids are reused
                    // without gaps.
                    if (trans.childCount > idx)
                    {
                        ggd = trans.GetChild(idx).GetComponent<GoodGrid>();
                        if (isItem)
                        {
                            ggd.Set(item, reward[i].param);
                        }
                        else
                        {
                            ggd.Set(equip, reward[i].param);
                        }
                        ggd.gameObject.name = reward[i].id.ToString();
                    }
                    else
                    {
                        if (isItem)
                        {
                            ggd = GoodGrid.Create(item, reward[i].param);
                        }
                        else
                        {
                            ggd = GoodGrid.Create(equip, reward[i].param);
                        }
                        ggd.gameObject.name = reward[i].id.ToString();
                        Transform gg_trans = ggd.transform;
                        gg_trans.parent = trans.transform;
                        gg_trans.localPosition = Vector3.zero;
                        gg_trans.localRotation = Quaternion.identity;
                        gg_trans.localScale = Vector3.one;
                        ggd.gameObject.layer = trans.gameObject.layer;
                    }
                    ggd.SetEffect(reward[i].effect ? "UI/Skin/ItemEffect" : string.Empty);
                    idx++;

                    // One frame passes per reward before the grid is repositioned and the scroll
                    // reset.
                    yield return new WaitForEndOfFrame();
                    UIGrid uigrid = trans.GetComponent<UIGrid>();
                    UIScrollView scroll = trans.parent.GetComponent<UIScrollView>();
                    if (uigrid)
                    {
                        uigrid.repositionNow = true;
                    }
                    if (scroll)
                    {
                        scroll.ResetPosition();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends a claim of type 1 whose grade is the config id stored on the button.
    /// </summary>
    void OnClickGet(GameObject go)
    {
        UIEventListener ls = go.GetComponent<UIEventListener>();
        if (ls)
        {
            var msg = new Network.Messages.U2GS_RechargeGettingEvent();
            msg.m_type = 1;
            msg.m_grade = (uint)(int)ls.parameter;
            Network.Networker.Instance.SendMessage(msg);
        }
    }

    /// <summary>
    /// Confirm opens RechargePanel; the confirm button is passed first and cancel second.
    /// </summary>
    void OnClickUnGeteable(GameObject go)
    {
        ButtonInformation first = new ButtonInformation();
        first.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
        ButtonInformation second = new ButtonInformation();
        second.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
        second.buttonDelegate = o =>
        {
            RechargePanel.Open();
        };
        string text = Locale.TextManager.GetText_S((Locale.TextDef)192930);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, second, first, 0, MsgPriority.Low);
    }

    /// <summary>
    /// Only changes to the accumulated charge or the prize level repaint the rows and refresh the
    /// panel's claim-all state.
    /// </summary>
    void OnPrizeLevelChangedEx(GameSettingData.GameSettingType type)
    {
        if (type == GameSettingData.GameSettingType.PlayerVarReadOnly_GetAccChargePrizeLevel
            || type == GameSettingData.GameSettingType.PlayerVarReadOnly_AccCharge)
        {
            OnPrizeLevelChanged();
            RechargeActivityPanel.RefreshGetAll();
        }
    }

    void OnPrizeLevelChanged()
    {
        uint value = 0;
        uint value1 = 0;
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict(
            (ushort)GameSettingData.GameSettingType.PlayerVarReadOnly_AccCharge, out value);

        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict(
            (ushort)GameSettingData.GameSettingType.PlayerVarReadOnly_GetAccChargePrizeLevel, out value1);
        // The upper 16 bits hold the claimed level: value1 0x00030000 gives 3.
        int prizeLevel = ((int)(value1 >> 16)) & 0xFFFF;

        if (m_recharged)
        {
            m_recharged.text = "[00ff00]" + value.ToString() + "[-]";
        }

        Transform trans = transform.FindChild("Rewards/List/Grid");
        if (trans != null)
        {
            for (int i = 0; i < trans.childCount; i++)
            {
                Transform ts = trans.GetChild(i);
                Transform tsGet = ts.FindChild("Get");
                // Claimed rows also lose the effect on every reward grid.
                bool isGeted = SetButtonGet(tsGet, prizeLevel, value, false);
                if (isGeted)
                {
                    var aa = ts.GetComponentsInChildren<GoodGrid>();
                    foreach(GoodGrid it in aa)
                    {
                        it.DisableEffect();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gets the grade from the listener parameter (0 when there is no listener) and treats grade
    /// &lt;= level as claimed, showing Geted and hiding Get. Init mode hides both. Otherwise the
    /// click claims when the config exists and its diamond need is within total, and opens the
    /// recharge prompt when it is not: with level 2, total 600 and grade 3 needing 500, the row is
    /// claimable. Returns the claimed flag.
    /// </summary>
    bool SetButtonGet(Transform trans, int level = 0, uint total = 0, bool isInit = true)
    {
        bool isGeted = false;
        if (trans)
        {
            UIEventListener ls = trans.GetComponent<UIEventListener>();
            int grade = (ls != null) ? (int)ls.parameter : 0;
            isGeted = level >= grade;
            trans.gameObject.SetActive(!isGeted && !isInit);
            Transform ts = trans.parent.FindChild("Geted");
            if (ts)
            {
                ts.gameObject.SetActive(isGeted && !isInit);
            }
            if (!isGeted && !isInit)
            {
                RechargeFirst config = RechargeFirst.Get(grade);
                bool geted = (config != null) && (grade > level) && (config.diamond <= total);
                if (geted)
                {
                    ls.onClick = OnClickGet;
                }
                else
                {
                    ls.onClick = OnClickUnGeteable;
                }
                UILabel lb = trans.FindChild("Text").GetComponent<UILabel>();
                if (lb)
                {
                    lb.text = Locale.TextManager.GetText_S(geted ? (Locale.TextDef)458416 : (Locale.TextDef)39155);
                }
            }
        }
        return isGeted;
    }

    void OnClickRecharge(GameObject go)
    {
        RechargePanel.Open();
    }
}
