/*
 * Drives the panel for a levelled, time-limited card bought with diamonds. It reads the card's
 * begin time, end time and a packed level/progress word from GameSettingData, then shows the
 * level, progress, remaining days and per-day rewards, and switches between a Buy and a Get
 * button. Awake wires the buttons and subscribes to setting signals. The plain signal reruns
 * OnLevelChanged, and the extended one reruns the full SetupUI for four card settings. The static
 * RewardGetable and ShowVFX answer without an instance whether a reward is still owed. Clicks send
 * network messages and open confirmation panels, and Update spins a 3D model and drains the
 * purchase cooldown.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// 新月卡
/// </summary>
public class RechargeMonthCard : UIScene
{
    /// <summary>
    /// Background texture path, loaded asynchronously by InitBgPic.
    /// </summary>
    const string textureName = "Textures/UI/QianDao_bak";

    /// <summary>
    /// Id of the Cost record used for the purchase, and also sent as the cost id when that record
    /// is missing.
    /// </summary>
    const int KMonthCardCostID = 1;
    /// <summary>
    /// 86400 seconds, used to turn server time spans into whole days by integer division.
    /// </summary>
    const int KSecPerDay = 24 * 60 * 60;
    /// <summary>
    /// Purchase cooldown in seconds, counted down in Update with Time.deltaTime.
    /// </summary>
    const float KBuyCD = 10;

    UILabel m_time;

    int m_level = 1;
    /// <summary>
    /// Low 16 bits of the packed level/progress setting.
    /// </summary>
    int m_process;      // 累计进度
    /// <summary>
    /// Derived in SetupLevel from the remaining days, and 0 once no whole day remains.
    /// </summary>
    int m_day = 1;      // 当前天数

    uint m_startTime;   // 起始时间
    uint m_endTime;     // 截止时间
    /// <summary>
    /// Starts at 30 and is only ever raised, to m_process, so the progress bar divides by at least
    /// 30.
    /// </summary>
    int m_daysPerLevel = 30;    // 每档持续天数

    float m_cdTimer;
    Transform m_buy;
    Transform m_get;
    Transform m_eff;
    UISprite m_cd;

    /// <summary>
    /// Accumulated Y angle for the spinning effect model.
    /// </summary>
    float m_ry;

    public static void TipsEndTime(int remainday)
    {
    }

    public static bool ShowVFX()
    {
        // The setting packs the level in the high 16 bits and the progress in the low 16 bits,
        // e.g. 0x0002000F gives level 2, progress 15.
        uint val;
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((UInt16)GameSettingData.GameSettingType.PlayerVarReadOnly_ChargeCardLevelAndGetPrizeDay, out val);

        int level = (((int)val) >> 16) & 65535;
        // Level 0 means no card is held, so the effect is shown to invite a purchase; otherwise it
        // is shown only while a reward can be claimed.
        if (level == 0)
        {
            return true;
        }

        return RewardGetable();
    }

    public static bool RewardGetable() // 是否可领取
    {
        bool tmp = false;
        uint startTime;
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((UInt16)GameSettingData.GameSettingType.PlayerVarReadOnly_ChargeCardBeginTime, out startTime);

        uint endTime;
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((UInt16)GameSettingData.GameSettingType.PlayerVarReadOnly_ChargeCardEndTime, out endTime);

        uint val;
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((UInt16)GameSettingData.GameSettingType.PlayerVarReadOnly_ChargeCardLevelAndGetPrizeDay, out val);

        int level = (((int)val) >> 16) & 65535;
        int process = ((int)val) & 65535;
        // Without a card there is nothing to claim.
        if (level == 0)
        {
            return false;
        }

        uint curTime = (uint)(GameTime.GetCurTime);
        // Total whole days in the card period, e.g. a span of 2,592,000 s gives 30.
        uint remainday = (uint)((endTime - startTime) / KSecPerDay);
        // After expiry, a reward is owed only if fewer days were claimed than the period holds.
        if (curTime > endTime)
        {
            tmp = process < (long)remainday;
        }
        else
        {
            // Whole days still ahead are days that cannot have been claimed yet, so claimed plus
            // future days below the total means a past day is unclaimed. E.g. total 30, 19.5 days
            // left gives 19; with progress 10 the sum is 29 < 30, so true, and with progress 11 it
            // is 30, so false.
            uint dayTest = (UInt32)((endTime - curTime) / KSecPerDay);
            tmp = (process + (long)dayTest) < (long)remainday;
        }

        return tmp;
    }

    void Awake()
    {
        // Opens the 3D camera that the effect model renders into; OnPreDestroy closes it and
        // removes both signal handlers added here.
        Singleton<Common.UIManager>.Instance.OpenCamera(Common.CameraType.ThreeD);
        Game.Sig.Setting.slot_RecvSettingInfo += OnLevelChanged;
        Game.Sig.Setting.slot_RecvSettingInfoEX += OnLevelChangedEx;
        m_buy = transform.FindChild("Buy");
        m_get = transform.FindChild("Rewards/Get");
        if (m_buy)
        {
            Transform trans = m_buy.FindChild("CD");
            m_cd = trans == null ? null : trans.GetComponent<UISprite>();
            // SetButton sees m_buy as always enabled, so this only sets its normal look.
            UIEventListener.Get(m_buy.gameObject).onClick = OnClickBuy;
            SetButton(m_buy);
        }

        if (m_get)
        {
            UIEventListener.Get(m_get.gameObject).onClick = OnClickGet;
            // The Get button is enabled, grayed or hidden from RewardGetable at this point, before
            // any level data is read into fields.
            SetButton(m_get);
        }

        Transform timeTran = transform.FindChild("Time");
        m_time = timeTran == null ? null : timeTran.GetComponent<UILabel>();

        timeTran = transform.FindChild("Scroll/Desc");
        UILabel descLabel = timeTran == null ? null : timeTran.GetComponent<UILabel>();
        if (descLabel)
        {
            string textKey = Locale.TextManager.GetText_S((Locale.TextDef)387684);
            descLabel.text = textKey;
        }

        // 特殊更新endtime, 因为这个endtime是服务器倒退24h的
        OnLevelChangedEx(GameSettingData.GameSettingType.PlayerVarReadOnly_ChargeCardEndTime);

        // Runs after SetupUI, so the panel's data is filled before the background and effect model
        // are loaded.
        InitBgPic();
    }
    

    protected override void OnPreDestroy()
    {
        // Guarded because the manager singleton may already be gone when the panel is destroyed at
        // shutdown.
        if (Singleton<Common.UIManager>.Instance != null)
        {
            Singleton<Common.UIManager>.Instance.CloseCamera(Common.CameraType.ThreeD);
        }
        Game.Sig.Setting.slot_RecvSettingInfo -= OnLevelChanged;
        Game.Sig.Setting.slot_RecvSettingInfoEX -= OnLevelChangedEx;
    }

    void SetupUI()
    {
        // Order matters: OnLevelChanged sets m_level and m_daysPerLevel and, through SetupLevel,
        // m_day, all of which SetupReward reads.
        OnLevelChanged();
        SetupReward();
    }

    void InitBgPic()
    {
        // The callback may run later, so it re-checks that the welfare panel still exposes a month
        // card before using the texture.
        TextureLoader.AsyncLoadTexture(textureName, (retObject) =>
        {
            var scene = Singleton<Common.UIManager>.Instance.FindUISceneByType<Welfare.WelfarePanel>();
            var card = scene == null ? null : scene.monthCard;

            Texture2D texture = retObject as Texture2D;
            if (card != null)
            {
                // 贴图
                UITexture uiTexture = base.transform.FindChild("TextureBg").GetComponent<UITexture>();
                if (uiTexture != null && texture != null)
                    uiTexture.mainTexture = texture;

                // The texture is kept in m_dynaUsedTextures once the card panel exists; in the
                // other branch it is unloaded straight away.
                m_dynaUsedTextures.Add(texture);
            }
            else
            {
                //texture为空也没关系，unload内部会处理
                TextureLoader.UnloadTexture(ref texture);
            }
        });
        
        Transform eff = base.transform.FindChild("Info/Anim");
        if (eff != null)
        {
            var asset = PelroTo.GameAssetsLoader.LoadModelFromFile("Prefab/card/sc_object_78");
            if (asset)
            {
                var go = asset.go;
                // The x and y are screen offsets, and z is passed as the depth at which the helper
                // places the model in front of the 3D camera.
                var offset = new Vector3(500f, -300f, 7000);
                Common.CommonHelper.UIHelps.GetGameObjectPositionFromUICameraToTagCamera(
                    eff.gameObject, Singleton<Common.UIManager>.Instance.camera, Singleton<Common.UIManager>.Instance.Camera3D, 
                    ref offset, offset.z);

                // The model and every child must be on the UIRole layer for the 3D UI camera to
                // draw the whole hierarchy.
                ModifyModelLayer(go.transform, LayerMask.NameToLayer("UIRole"));
                go.name = "effect";
                go.transform.parent = eff;
                go.transform.localPosition = offset;
                go.transform.localScale = new Vector3(1, 1, 1);
                go.transform.localRotation = Quaternion.identity;
                // Stored so Update can spin it; m_eff stays null when the anchor or prefab is
                // missing, and Update then skips the rotation.
                m_eff = go.transform;
            }
        }
    }

    /// <summary>
    /// Depth-first recursion that sets the layer of the transform and all its descendants; a null
    /// transform ends that branch.
    /// </summary>
    void ModifyModelLayer(Transform trans, int layer)
    {
        if (trans != null)
        {
            trans.gameObject.layer = layer;

            for (int i = 0; i < trans.childCount; i++)
            {
                ModifyModelLayer(trans.GetChild(i), layer);
            }
        }
    }

    void OnLevelChangedEx(GameSettingData.GameSettingType type)
    {
        // Only the three card settings and the welfare-hide flag trigger a refresh; every other
        // setting type is ignored.
        if (type == GameSettingData.GameSettingType.PlayerVarReadOnly_ChargeCardLevelAndGetPrizeDay ||
            type == GameSettingData.GameSettingType.PlayerVarReadOnly_ChargeCardBeginTime ||
            type == GameSettingData.GameSettingType.PlayerVarReadOnly_ChargeCardEndTime ||
            type == GameSettingData.GameSettingType.GlobalBitVarReadOnly_Hide_MonWelfare)
        {
            Common.ULogFile.sharedInstance.Log("RMC_OnLevelChangedEx " + type);
            // Refreshes the welfare daily info for the month card before the panel is redrawn.
            Singleton<Welfare.WelfareManager>.Instance.ChangeDailyInfo(Welfare.WelfareType.MonthCard, 0);
            SetupUI();
        }
    }

    void OnLevelChanged()
    {
        uint val = 0u;
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((UInt16)GameSettingData.GameSettingType.PlayerVarReadOnly_ChargeCardBeginTime, out m_startTime);
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((UInt16)GameSettingData.GameSettingType.PlayerVarReadOnly_ChargeCardEndTime, out m_endTime);
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((UInt16)GameSettingData.GameSettingType.PlayerVarReadOnly_ChargeCardLevelAndGetPrizeDay, out val);

        // Same unpacking as RewardGetable: high word is level, low word is progress.
        m_level = (((int)val) >> 16) & 65535;
        m_process = ((int)val) & 65535;
        SetupLevel();
    }

    void SetupLevel()
    {
        // Progress can exceed 30 days, so the per-level length is raised to match and the bar
        // never shows more than 100%.
        if (m_process >
            m_daysPerLevel) // 有30:01天的情况
            m_daysPerLevel = m_process;

        Transform tran = transform.FindChild("Level/LVFrom");
        UILabel now = tran == null ? null : tran.GetComponent<UILabel>();
        if (now)
        {
            now.text = "Lv." + m_level;
        }

        tran = transform.FindChild("Level/LVTo");
        UILabel next = tran == null ? null : tran.GetComponent<UILabel>();
        if (next)
        {
            next.text = "Lv." + (m_level + 1);
        }

        tran = transform.FindChild("Level/Progress/Val");
        UILabel val = tran == null ? null : tran.GetComponent<UILabel>();
        if (val)
        {
            val.text = m_process + "/" + m_daysPerLevel;
        }

        tran = transform.FindChild("Level/Progress/Bar");
        UISprite bar = tran == null ? null : tran.GetComponent<UISprite>();
        if (bar)
        {
            // E.g. 15 of 30 gives 0.5.
            bar.fillAmount = (float)m_process / m_daysPerLevel;
        }
        
        tran = transform.FindChild("Time");
        UILabel time = tran == null ? null : tran.GetComponent<UILabel>();
        int curTime = (int)GameTime.GetCurTime;
        int remainday = (int)((int)m_endTime - curTime);
        // Clamps to 0 so an end time already passed on the client does not give negative days.
        remainday = remainday < 0 ? 0 : remainday;   // 有不会刷新界面的延迟
        remainday = remainday / KSecPerDay;
        if (remainday > 0)
        {
            // Counts the current day inside the level from the days left. With 30 days per level,
            // 25 days left gives day 5, 30 left gives day 30, and 45 left gives day 15.
            m_day = m_daysPerLevel - remainday % m_daysPerLevel;
        }
        else
        {
            m_day = 0;
        }
        Common.ULogFile.sharedInstance.Log("cur = " + curTime + " endTime = " + m_endTime + " remainday = " + remainday +
           " remainHour = " + (int)((m_endTime - m_startTime) % (24 * 3600) / 3600));
        if (time)
        {
            string text = string.Empty;
            // An active card with no whole day left gets its own message; otherwise the remaining
            // day count is formatted into the text.
            if (remainday == 0 && m_level > 0)
            {
                text = Locale.TextManager.GetText_S((Locale.TextDef)509401);
            }
            else
            {
                text = Locale.TextManager.GetText_S((Locale.TextDef)370868);
                text = string.Format(text, remainday);
            }

            // The time label is hidden entirely when no card is held.
            time.gameObject.SetActive(m_level > 0);
            time.text = text;
        }

        //领取还是买
        bool buy = m_level == 0 || (m_process == m_daysPerLevel && !RewardGetable());
        m_get.gameObject.SetActive(!buy);
        // SetButton below runs afterwards and decides the final state of Get and Geted from
        // RewardGetable.
        m_get.parent.FindChild("Geted").gameObject.SetActive(!buy);
        m_buy.gameObject.SetActive(buy);

        foreach (Transform trans in new Transform[] { m_get, m_buy })
        {
            tran = trans;
            SetButton(tran, m_daysPerLevel, remainday);
        }
    }

    /// <summary>
    /// The days and remainday arguments are accepted but not read here.
    /// </summary>
    void SetButton(Transform trans, int days = 0, int remainday = 0)
    {
        if (trans)
        {
            bool canget = false; // 领取
            if (trans == m_buy)
            {
                // Buy is always clickable; only Get depends on whether a reward is owed.
                canget = true;
            }
            else
            {
                canget = RewardGetable();
            }

            UIButtonColor btn = trans.GetComponent<UIButtonColor>();
            if (btn)
            {
                btn.enabled = canget;
            }

            BoxCollider box = trans.GetComponent<BoxCollider>();
            if (box)
            {
                box.enabled = canget;
            }

            UISprite spr = trans.GetComponent<UISprite>();
            if (spr)
            {
                // Disabled buttons get both their color tint and their collider switched off and
                // are drawn gray, so they look and act inactive.
                spr.color = !canget ? Color.gray : Color.white;
            }

            UILabel lbl = trans.FindChild("Text").GetComponent<UILabel>();
            if (lbl)
            {
                lbl.color = !canget ? Color.gray : Color.white;
            }

            if (m_get == trans)
            {
                // Geted replaces Get once nothing is claimable, but only while a card is held.
                bool has = !canget && m_level > 0;
                trans.gameObject.SetActive(canget);
                Transform tt = trans.parent.FindChild("Geted");
                if (tt)
                {
                    tt.gameObject.SetActive(has);
                }
            }
        }
    }

    void SetupReward()
    {
        // With no card, level 1's config is used so the rewards can be previewed before buying.
        Database.MonthCard card = Database.MonthCard.Get(m_level != 0 ? m_level : 1);
        if (card != null)
        {
            int total = 0;
            // 第一天
            Transform tran = transform.FindChild("Info/FirstDay/Desc");
            UILabel lbl = tran == null ? null : tran.GetComponent<UILabel>();
            Database.MonthCard.Reward[] rewards = card.GetReward(1);
            Database.Item item = Database.Item.Get(rewards[0].id);
            if (lbl != null && item != null)
            {
                // Day 1 value is the first reward item's useParam2 times its reward param.
                int val = (int)(item.useParam2 * (rewards[0].param));
                total += val;
                lbl.text = val + " " + Locale.TextManager.GetText_S((Locale.TextDef)439601);
            }

            // 第其他天
            tran = transform.FindChild("Info/OtherDay/Desc");
            lbl = tran == null ? null : tran.GetComponent<UILabel>();
            rewards = card.GetReward(2);
            item = Database.Item.Get(rewards[0].id);
            if (lbl != null && item != null)
            {
                int val = (int)(item.useParam2 * (rewards[0].param));
                lbl.text = val + " " + Locale.TextManager.GetText_S((Locale.TextDef)439601);

                // Total equals day 1 plus day 2's value for each remaining day. E.g. 300 + 100 ×
                // 29 = 3200 when the level has 30 days. A part is left out of the total when its
                // label or item is missing.
                total += val * (m_daysPerLevel - 1);
            }

            // 30天合计
            tran = transform.FindChild("Info/Total/Desc");
            lbl = tran == null ? null : tran.GetComponent<UILabel>();
            if (lbl != null)
            {
                lbl.text = string.Format(Locale.TextManager.GetText_S((Locale.TextDef)443387), total);
            }

            // 每日领取的物品
            int day = (m_level <= 0 || m_day != 0) ? m_day : m_daysPerLevel;
            Database.MonthCard.Reward[] dailyRewards = card.GetReward(day);
            Transform rewardGrid = transform.FindChild("Rewards/List/Grid");
            int index = 0;
            var scene = WorldState.activeScene;
            var player = scene.GetLocalPlayer();
            int career = (int)player.GetProp_Career();
            if (rewardGrid != null && dailyRewards != null)
            {
                for (int i = 0; i < dailyRewards.Length; ++i)
                {
                    // Career 0 marks a reward for every career; rewards for other careers are
                    // skipped without using a grid slot.
                    if (dailyRewards[i].carrer != 0 && dailyRewards[i].carrer != career)
                        continue;
                    Database.Item rewardItem = null;
                    Database.Equipment equip = null;

                    // Ids below 30000 are looked up in the Item table, and higher ids in the
                    // Equipment table.
                    bool isItem = dailyRewards[i].id < 30000;
                    if (isItem)
                    {
                        rewardItem = Database.Item.Get(dailyRewards[i].id);
                    }
                    else
                    {
                        equip = Database.Equipment.Get(dailyRewards[i].id);
                    }

                    GoodGrid good = null;
                    // Existing grid children are reused by position, and new cells are created
                    // only when there are more rewards than children.
                    if (rewardGrid.childCount > index)
                    {
                        good = rewardGrid.GetChild(index).GetComponent<GoodGrid>();
                        if (isItem)
                        {
                            good.Set(rewardItem, (dailyRewards[i].param));
                        }
                        else
                        {
                            good.Set(equip, (dailyRewards[i].param));
                        }

                        good.gameObject.name = dailyRewards[i].id.ToString();
                    }
                    else
                    {
                        if (isItem)
                        {
                            good = GoodGrid.Create(rewardItem, (dailyRewards[i].param));
                        }
                        else
                        {
                            good = GoodGrid.Create(equip, (dailyRewards[i].param));
                        }
                        
                        good.gameObject.name = dailyRewards[i].id.ToString();
                        var goodTrans = good.transform;
                        // A new cell gets its local transform reset and the grid's layer so it
                        // lines up and renders with the other cells.
                        goodTrans.parent = rewardGrid.transform;
                        goodTrans.localPosition = Vector3.zero;
                        goodTrans.localRotation = Quaternion.identity;
                        goodTrans.localScale = Vector3.one;
                        good.gameObject.layer = rewardGrid.gameObject.layer;
                    }

                    good.SetEffect("VFX/ui/g_37");
                    ++index;
                }
            }

            // This runs even when rewardGrid is null, unlike the loop above it.
            UIGrid grid = rewardGrid.GetComponent<UIGrid>();
            UIScrollView scrollview = rewardGrid.parent.GetComponent<UIScrollView>();
            if (grid)
            {
                // Asks the UIGrid to lay out the new cells, then returns the scroll view to its
                // start.
                grid.repositionNow = true;
            }

            if (scrollview)
            {
                scrollview.ResetPosition();
            }

        }
    }

    void OnClickGet(GameObject go)
    {
        var message = new Network.Messages.U2GS_MonthCardGettingEvent();
        // Sends the claim request at once, whatever the outcome of the check below.
        message.m_type = 3;
        Network.Networker.Instance.SendMessage(message);

        int time = (int)m_endTime - (int)GameTime.GetCurTime;
        // With under a day left and no current day, a purchase prompt is also shown.
        if (time < KSecPerDay && m_day == 0)
        {
            ButtonInformation nok = new ButtonInformation();
            ButtonInformation ok = new ButtonInformation();
            ok.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();

            nok.buttonName = Locale.TextManager.GetText_S((Locale.TextDef)517788);
            // This button, despite its name, carries the purchase; the one named ok is the cancel
            // button.
            nok.buttonDelegate = o =>
            {
                var card = Database.Cost.Get(KMonthCardCostID);
                Network.Messages.U2GS_Buy4System msg = new Network.Messages.U2GS_Buy4System();
                // Falls back to the constant id when the Cost record is missing.
                msg.m_costID = (uint)(card != null ? card.id : KMonthCardCostID);
                msg.m_number = 1;
                Network.Networker.Instance.SendMessage(msg);
            };

            string text = Locale.TextManager.GetText_S((Locale.TextDef)274481); 

            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, nok, ok, 0, MsgPriority.Low, true);
        }
    }
    void OnClickBuy(GameObject go)
    {
        Common.ULogFile.sharedInstance.Log("RMC_OnClickBuy ");
        // Ignores clicks while the purchase cooldown is still running.
        if (m_cdTimer > 0)
        {
            return;
        }

        var scene = WorldState.activeScene;
        var player = scene.GetLocalPlayer();
        var card = Database.Cost.Get(KMonthCardCostID);
        // With no Cost record the cost is 0, so the enough-diamonds branch is taken.
        int diamond = card != null ? card.diamond : 0;
        int price = player.props.GetBaseProp<int>(RolebaseAttribute.Diamond);

        ButtonInformation button = new ButtonInformation();
        ButtonInformation cancel = new ButtonInformation();
        cancel.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();


        string text = string.Empty;
        // E.g. cost 300 with 250 diamonds fails the check, so the dialog offers the recharge panel
        // instead of a purchase.
        if (diamond <= price)
        {
            // 金额足够的提示
            button.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();

            button.buttonDelegate = o =>
            {
                // The cooldown starts only when the purchase is confirmed, not when the dialog
                // opens.
                m_cdTimer = KBuyCD;
                Network.Messages.U2GS_Buy4System msg = new Network.Messages.U2GS_Buy4System();
                msg.m_costID = (uint)(card != null ? card.id : KMonthCardCostID);
                msg.m_number = 1;
                Network.Networker.Instance.SendMessage(msg);

                Common.ULogFile.sharedInstance.Log("RMC_U2GS_Buy4System ");
            };

            // 会花费XX钻石购买
            text = Locale.TextManager.GetText_S((Locale.TextDef)6548);
            text = string.Format(text, diamond);
        }
        else
        {
            // 金额不够的提示
            button.buttonName = Locale.TextManager.GetText_S((Locale.TextDef)158420);
            button.buttonDelegate = o =>
            {
                RechargePanel.Open();
            };

            // 钻石不足
            text = Locale.TextManager.GetText_S((Locale.TextDef)319497);
            text = string.Format(text, diamond);
        }

        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, button, cancel, 0, MsgPriority.Low, true);

    }

    void Update()
    {
        if (m_eff != null)
        {
            // Spins the model at 20 degrees per second around Y; Quaternion.Euler accepts the
            // angle as it keeps growing.
            m_ry += Time.deltaTime * 20.0f;
            m_eff.localRotation = Quaternion.Euler(new Vector3(0, m_ry, 0));
        }

        if (m_cd != null && m_cdTimer > 0)
        {
            m_cdTimer -= Time.deltaTime;
            if (m_cdTimer <= 0)
            {
                m_cd.fillAmount = 0;
            }
            else
            {
                // The CD sprite shows the remaining share of the cooldown, e.g. 4 s left gives
                // 0.4.
                float cent = m_cdTimer / KBuyCD;
                m_cd.fillAmount = cent;
            }
        }
    }
}
