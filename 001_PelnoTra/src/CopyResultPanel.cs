/*
 * Shows the end-of-instance result screen: time taken, rewards, a rank or score, per-player damage
 * and dropped items. It then counts down and sends the leave request. SetCopyResult fills the
 * screen from the server result and records curTime, which both the 3-second reveal delay and the
 * leave countdown measure from. SetPlayerHurt fills the damage rows separately. Update runs the
 * reveal, the countdown and the sun rotation every frame. The panel closes on leaving, on
 * countdown expiry or on a map change, and OnPreDestroy removes the map-change subscription made
 * in Awake.
 */
using UnityEngine;
using System.Collections;
using System;
using Game;
using PelnoTra;
using Common;
using Daily;

/// <summary>
/// 副本结果界面
/// </summary>
public class CopyResultPanel : UIScene
{
    /// <summary>
    /// 物品列数
    /// </summary>
    private const int lineNum = 5;
    /// <summary>
    /// 结果界面出现等待时间
    /// </summary>
    private const float waitTime = 3f;
    /// <summary>
    /// 太阳旋转速度
    /// </summary>
    private const float sunSpeed = 20f;
    /// <summary>
    /// 显示物品最少个数
    /// </summary>
    private const int itemMinCount = 15;
    /// <summary>
    /// 上次副本ID
    /// </summary>
    private ushort curMapId;
    /// <summary>
    /// 物品清除组
    /// </summary>
    private GameObject[] m_items;
    /// <summary>
    /// 偏移trs
    /// </summary>
    private Transform offsetTrs;

    /// <summary>
    /// 离开提示
    /// </summary>
    private UILabel m_leavePrompt;
    /// <summary>
    /// 奖励经验
    /// </summary>
    private UILabel m_exp;
    /// <summary>
    /// 奖励绑定铜币
    /// </summary>
    private UILabel m_gold;
    /// <summary>
    /// 副本评分
    /// </summary>
    private UISprite m_scorePic;
    /// <summary>
    ///限时副本的评分
    /// </summary>
    private UILabel m_Score1;
    /// <summary>
    /// 副本时间
    /// </summary>
    private UILabel m_time;
    /// <summary>
    /// 太阳trs
    /// </summary>
    private Transform m_sunOne;
    /// <summary>
    /// Turns at the same speed as m_sunOne but in the opposite direction.
    /// </summary>
    private Transform m_sunTwo;
    /// <summary>
    /// 离开副本时间
    /// </summary>
    private int leaveTime = 10;

    /// <summary>
    /// 当前时间
    /// </summary>
    private float curTime;
    /// <summary>
    /// 是否开启
    /// </summary>
    private bool isOpen;

    /// <summary>
    /// 玩家输出
    /// </summary>
    private Transform hurtParentTrs;
    /// <summary>
    /// 输出评分的文本
    /// </summary>
    private string m_scoreStr = string.Empty;

    /// <summary>
    /// The next damage slot for a teammate; slot 0 is kept for the local player. Because this is a
    /// field, slots keep advancing across calls.
    /// </summary>
    private int setHurtNum = 1;		// 设置显示的玩家伤害

    public CopyResultPanel()
    {
    }

    void Awake()
    {
        offsetTrs = transform.FindChild("Anchor/Offset");

        m_leavePrompt = offsetTrs.FindChild("LeavePrompt").GetComponent<UILabel>();

        Transform past = offsetTrs.FindChild("Past");
        m_exp = past.FindChild("Exp").GetComponent<UILabel>();
        m_gold = past.FindChild("Gold").GetComponent<UILabel>();
        m_scorePic = past.FindChild("Score").GetComponent<UISprite>();
        m_Score1 = past.FindChild("Score1").GetComponent<UILabel>();
        // The label's design-time text is kept as the format string for the time-limit score,
        // before the label is hidden.
        m_scoreStr = m_Score1.text;
        m_Score1.gameObject.SetActive(false);
        m_time = past.FindChild("Time").GetComponent<UILabel>();
        m_sunOne = past.FindChild("Score/Sun0");
        m_sunTwo = past.FindChild("Score/Sun1");

        hurtParentTrs = offsetTrs.FindChild("TotalHurt");

        UIEventListener.Get(m_leavePrompt.gameObject).onClick += LeaveCopyMap;
        UIEventListener.Get(offsetTrs.FindChild("OnceAgain").gameObject).onClick += OnceAgain;

        Sig.scene.slot_ChangeMap += MapChanged;

        // The content starts hidden, because isOpen is false until OpenPanel passes its delay.
        offsetTrs.gameObject.SetActive(isOpen);
    }

    void Update()
    {
        OpenPanel();
        LeaveTime(Time.time);
        ChangeSun(Time.deltaTime);
    }

    private void OpenPanel()
    {
        // Reveals the content once, waitTime seconds after curTime.
        if (!isOpen && Time.time - curTime > waitTime)
        {
            isOpen = true;
            offsetTrs.gameObject.SetActive(isOpen);
        }
    }

    protected override void OnPreDestroy()
    {
       Sig.scene.slot_ChangeMap -= MapChanged;
    }

    /// <summary>
    /// 设置副本结果界面
    /// </summary>
    /// <param name="result">副本结果</param>
    public void SetCopyResult(Network.Messages.GS2U_CopyMapResult result)
    {
        if (result == null)
        {
            return;
        }

        var mapSet = Database.Mapsetting.Get(result.m_copyMapID);
        curMapId = result.m_copyMapID;

        if (mapSet != null)
        {
            // Without map settings, the countdown keeps its default of 10 seconds.
            leaveTime = mapSet.finish_time;
        }

        SetResultInfo(result);
        // Drop slots are built over several frames by the coroutine, so they can still be
        // appearing when this method returns.
        StartCoroutine(SetDropItemIEnumerator(result.m_dropItems));
        // Emitted even when mapSet is null.
        Sig.scene.emit_CopyMapResult(mapSet);
        // Starts the clock for both the reveal delay and the leave countdown.
        curTime = Time.time;

        StartAnimtion();
    }

    /// <summary>
    /// 开始结束界面动画
    /// </summary>
    private void StartAnimtion()
    {
        float timeCtrl = 0.3f;
        float dis = 500f;
        Transform totalHurt = transform.FindChild("Anchor/Offset/TotalHurt");
        Transform items = transform.FindChild("Anchor/Offset/Items");
        Transform title = transform.FindChild("Anchor/Offset/Title");
        Transform time = transform.FindChild("Anchor/Offset/Past/Time");
        Transform exp = transform.FindChild("Anchor/Offset/Past/Exp");
        Transform gold = transform.FindChild("Anchor/Offset/Past/Gold");
        Transform score = transform.FindChild("Anchor/Offset/Past/Score");
        Transform[] transArray = new Transform[] { totalHurt, items, title, time, exp, gold };
        // Total hurt starts 500 units to the left of its place. The other five start 500 to the
        // right, and all tween back over 0.3 seconds.
        float[] disArray = new float[] { - dis, dis, dis, dis, dis, dis};

        for (int i = 0; i < transArray.Length; i++)
        {
            Vector3 originalPos = transArray[i].localPosition;
            Vector3 startPos = originalPos;
            startPos.x += disArray[i];
            transArray[i].localPosition = startPos;
            TweenPosition tp = TweenPosition.Begin(transArray[i].gameObject, timeCtrl, originalPos);
            tp.PlayForward();

            // The score badge is set up only once, alongside the first tween. It starts enlarged
            // 2.5 times and fully transparent.
            if (i == 0 && score != null)
            {
                score.localScale = new Vector3(2.5f, 2.5f, 1f);
                UISprite[] sprs = score.GetComponentsInChildren<UISprite>(true);
                for (int j = 0; j < sprs.Length; j++)
                {
                    sprs[j].alpha = 0f;
                }

                // After the damage block slides in, the badge fades in and shrinks to normal size.
                tp.onFinished.Add(new EventDelegate(delegate()
                {
                    for (int j = 0; j < sprs.Length; j++)
                    {
                        TweenAlpha.Begin(sprs[j].gameObject, timeCtrl, 1f);
                    }

                    TweenScale.Begin(score.gameObject, timeCtrl, Vector3.one);
                }));
            }
        }
    }

    /// <summary>
    /// 设置 玩家伤害
    /// </summary>
    /// <param name="info">伤害统计</param>
    public void SetPlayerHurt(Network.Messages.GS2U_CopyMapStatHurtList info)
    {
        RolePropertyComponent player = LPersistentData.props;
        if (info != null && info.m_statList != null && player != null)
        {
            UInt64 roleId = player.GetBaseProp<UInt64>(RolebaseAttribute.RoleID);

            TeamManager.TeamInfo teamInfo = Singleton<TeamManager>.Instance.m_teamInfo;

            for (int i = 0; i < info.m_statList.Count; ++i)
            {
                Network.Messages.CopyMapStatHurt hurt = info.m_statList[i];

                // The local player always fills slot 0.
                if (hurt.m_roleID == roleId)
                {
                    SetHurtInfo(player.GetBaseProp<string>(RolebaseAttribute.Name), hurt.m_playerHurt, hurt.m_petHurt, 0);
                }
				else if( teamInfo != null )
				{
					TeamManager.TeamMember member = teamInfo.GetMember(hurt.m_roleID);
					if( member != null )
					{
						// Teammates fill slots 1 and up in list order. Entries that are neither
						// the local player nor a team member are skipped and use no slot.
						SetHurtInfo(member.m_playerName, hurt.m_playerHurt, hurt.m_petHurt, setHurtNum);
						setHurtNum++;
					}
				}
            }
        }
    }

    private void SetHurtInfo(string playerName, ulong hurt, uint beHurt, int index)
    {
        // Slots are children named "0", "1" and so on. An index with no matching child is ignored.
        Transform p = hurtParentTrs.FindChild(index.ToString());
        if (p != null)
        {
            p.FindChild("playerName").GetComponent<UILabel>().text = playerName;
            p.FindChild("Hurt/Value").GetComponent<UILabel>().text = UIData.GetStrNum(hurt, 6);
            // The third argument, which callers pass as pet damage, goes into the BeHurt label.
            p.FindChild("BeHurt/Value").GetComponent<UILabel>().text = UIData.GetStrNum(beHurt, 6);
        }
    }

    /// <summary>
    /// 离开副本倒计时
    /// </summary>
    /// <param name="time">当前时间</param>
    private void LeaveTime(float time)
    {
        // The remaining seconds are truncated toward zero. For example, curTime 100, leaveTime 10
        // and now 105.6 give 4.4, so "4" is shown. At 0 or below the player leaves.
        int leaveTm = (int)(curTime + leaveTime - time);
        if (leaveTm <= 0)
        {
            LeaveCopyMap(null);
        }
        else
        {
            m_leavePrompt.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.KUI_COPY_LEAVETIME), leaveTm.ToString());
        }
    }

    /// <summary>
    /// 旋转太阳
    /// </summary>
    /// <param name="time">帧间隔时间</param>
    private void ChangeSun(float time)
    {
        // Each sun turns sunSpeed degrees per second, independent of frame rate.
        m_sunOne.transform.localEulerAngles += new Vector3(0f, 0f, time * sunSpeed);
        m_sunTwo.transform.localEulerAngles -= new Vector3(0f, 0f, time * sunSpeed);
    }

	/// <summary>
	/// 设置副本评分
	/// </summary>
	/// <param name="result">副本结果</param>
	private void SetResultInfo(Network.Messages.GS2U_CopyMapResult result)
    {
		m_time.text = result.m_second.ToString ();
		m_gold.text = result.m_goldReward.ToString ();
		m_exp.text = result.m_expReward.ToString ();
        Database.CopyReward cr = Database.CopyReward.Get(result.m_copyMapID);

        m_Score1.gameObject.SetActive(false);
        m_scorePic.gameObject.SetActive(true);
        // Without map settings, the time, gold and experience are shown but the score sprite keeps
        // its current name.
        if (Database.Mapsetting.Get(result.m_copyMapID) != null)
        {
            if (Database.Mapsetting.Get(result.m_copyMapID).subtype == (int)CopyMapInstanceType.CMIT_TIMELIMIT)
            {
                // A time-limit map shows a numeric score instead of the rank sprite, but only when
                // the palace point count is nonzero.
                if (PalacePanel.m_pointNum != 0)
                {
                    m_scorePic.gameObject.SetActive(false);
                    m_Score1.gameObject.SetActive(true);

                    // When the goddess HP is not above zero, one point is taken off the shown
                    // score.
                    if (PalacePanel.GetgoddessHP() > 0)
                    {
                        m_Score1.text = string.Format(m_scoreStr, PalacePanel.m_pointNum);
                    }
                    else
                    {
                        m_Score1.text = string.Format(m_scoreStr, PalacePanel.m_pointNum-1);
                    }
                }
            }
            else if (cr != null)
            {
                string name = null;

                // The thresholds are checked in order, and the first one met wins. For example,
                // with time_1 60, time_2 120 and a 90-second clear, the rank is "rank_2". Anything
                // over time_4 gets "rank_5".
                if (result.m_second <= cr.time_1)
                {
                    name = "rank_1";
                }
                else if (result.m_second <= cr.time_2)
                {
                    name = "rank_2";
                }
                else if (result.m_second <= cr.time_3)
                {
                    name = "rank_3";
                }
                else if (result.m_second <= cr.time_4)
                {
                    name = "rank_4";
                }
                else
                {
                    name = "rank_5";
                }

                this.m_scorePic.spriteName = name;
            }
        }
    }

    /// <summary>
    /// 设置掉落物品相关
    /// </summary>
    /// <param name="dropItems">掉落物品</param>
    private IEnumerator SetDropItemIEnumerator(System.Collections.Generic.List<Network.Messages.CopyMapDropItem> dropItems)
    {
        GameObject m_itemParent = offsetTrs.FindChild("Items/DropItem").gameObject;
        // At least 15 slots are made, and larger counts are rounded up to full rows of 5. For
        // example, 17 drops give ceil(3.4) * 5 = 20 slots, while 12 or null give 15.
        int itemCount = dropItems == null ? itemMinCount : (itemMinCount > dropItems.Count ? itemMinCount : (int)Math.Ceiling((float)dropItems.Count / (float)lineNum) * lineNum);
        GameObject cloneObj = offsetTrs.FindChild("Items/DropItem/Clone").gameObject;
        m_items = new GameObject[itemCount];
        for (int i = 0; i < itemCount; i++)
        {
            m_items[i] = NGUITools.AddChild(m_itemParent, cloneObj);
            if (m_items[i] != null)
            {
                // The grid has 5 columns at 95 units apart, and rows go down 100 units each.
                m_items[i].transform.localPosition = new Vector3((float)((i % lineNum) * 95), (float)(-(i / lineNum) * 100), 0);
            }

            if (dropItems != null && i < dropItems.Count)
            {
                Network.Messages.CopyMapDropItem temp = dropItems[i];
                if (temp != null)
                {
                    // If an item cannot be shown as an ordinary item, it is shown as equipment
                    // with its quality.
                    if (ItemSet.SetItem(m_items[i], (int)temp.m_itemID, (uint)temp.m_number, temp.m_isBind) == null)
                    {
                        ItemSet.SetEquip(m_items[i], (int)temp.m_itemID, false, temp.m_isBind, (int)temp.m_quality);
                    }
                }
            }

            // One slot is created per frame.
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// 离开副本按钮响应
    /// </summary>
    /// <param name="go">离开副本按钮</param>
    private void LeaveCopyMap(GameObject go)
    {
        // The panel closes first, even when no leave request is sent.
        ClosePanel();
        Scene scene = WorldState.activeScene;
        if (scene != null)
        {
            LocalPlayer zhuJiao = scene.GetLocalPlayer();
            // A dead local player sends no leave request.
            if (zhuJiao != null && zhuJiao.IsDead())
            {
                return;
            }
        }
        Network.Messages.U2GS_LeaveCopyMap leaveCopCopyMap = new Network.Messages.U2GS_LeaveCopyMap();
        Network.Networker.Instance.SendMessage(leaveCopCopyMap);
    }

    /// <summary>
    /// 再来一次按钮响应
    /// </summary>
    /// <param name="go">再来一次按钮</param>
    private void OnceAgain(GameObject go)
    {
        Network.Messages.U2GS_GoonCopyMap onceAgain = new Network.Messages.U2GS_GoonCopyMap();
        // Asks to restart the instance last set by SetCopyResult.
        onceAgain.m_mapID = curMapId;
        Network.Networker.Instance.SendMessage(onceAgain);
    }

    /// <summary>
    /// 换地图时
    /// </summary>
    /// <param name="mapInfo">地图信息</param>
    private void MapChanged(Database.Mapsetting mapInfo)
    {
        ClosePanel();
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    private void ClosePanel()
    {
        Singleton<UIManager>.Instance.CloseScene(this);
    }
}
