/*
 * Shows two short-lived popups, one for a new achievement and one for badge progress.
 * NewAchievementPanel fills its labels from an achievement item assigned before Start. It closes
 * itself about three seconds later, or when its background is clicked, which also opens the
 * achievement panel. NewBadgeItemPanel shows a badge's completion percentage and waits five
 * seconds. It then flies toward the main panel's achievement icon while shrinking and closes when
 * the tween ends; clicking it first instead opens the achievement panel on the badge tab.
 */
using System.Collections.Generic;
using Database;
using UnityEngine;

public class NewAchievementPanel : UIScene
{
    const int DelayCloseTime = 3;
    private float m_time = 0f;
    
    /// <summary>
    /// Must be assigned by whoever opens the popup before Start runs; if it stays null the labels
    /// keep their prefab text.
    /// </summary>
    public AchievementManager.AchieveItem m_achi = null;

    void Awake()
    {
        Transform offset = this.transform.FindChild("Anchor/Offset");
        UIEventListener.Get(offset.FindChild("Bg").gameObject).onClick += (GameObject go) =>
        {
            Singleton<AchievementManager>.Instance.OpenAchievePanel();
            Singleton<Common.UIManager>.Instance.CloseScene(this, true);
        };
    }

    void Start()
    {
        if (m_achi != null)
        {
            this.transform.FindChild("Anchor/Offset/Menu/Point").GetComponent<UILabel>().text = m_achi.m_point.ToString();
            this.transform.FindChild("Anchor/Offset/GrowStr").GetComponent<UILabel>().text = m_achi.m_diamend.ToString();
            this.transform.FindChild("Anchor/Offset/SystemStr").GetComponent<UILabel>().text = m_achi.m_name;
        }
    }

    void Update()
    {
        // Frame time accumulates until more than DelayCloseTime seconds have passed, then the
        // scene asks the UI manager to close it.
        m_time += Time.deltaTime;
        if (m_time > DelayCloseTime)
        {
            Singleton<Common.UIManager>.Instance.CloseScene(this, true);
        }
    }
}

public class NewBadgeItemPanel : UIScene
{
    const int DisplayTime = 5;
    const float TweenDuration = 0.5f;

    /// <summary>
    /// Id looked up in the Achievecollection table; it must be set before Start runs.
    /// </summary>
    public int m_badgeId;

    private UILabel m_badgePercent;
    private UILabel m_badgeName;
    private UISprite m_badgeSp;
    private UISprite m_badgeBgSp;
    
    void Start()
    {
        Transform offset = this.transform.FindChild("Offset");
        Transform badgeTrans = offset.transform.FindChild("BadgeItem");

        m_badgePercent = badgeTrans.transform.FindChild("Percent").GetComponent<UILabel>();
        m_badgeName = badgeTrans.transform.FindChild("Name").GetComponent<UILabel>();
        m_badgeSp = badgeTrans.transform.FindChild("Badge").GetComponent<UISprite>();
        m_badgeBgSp = badgeTrans.transform.FindChild("BadgeBg").GetComponent<UISprite>();

        Achievecollection badgeAchi = Achievecollection.Get(m_badgeId);
        AchievementManager.BadgeItem badgeData = new AchievementManager.BadgeItem(badgeAchi);

        int badgeItemNum = badgeData.m_badgeInfo.GetItems().Count;
        List<uint> achiDone;
        // A badge with no entry in m_dicBadge leaves achiDone null and counts as zero items done.
        Singleton<AchievementManager>.Instance.m_dicBadge.TryGetValue(badgeData.m_badgeInfo.id, out achiDone);

        int doneNum = 0;
        if (achiDone != null)
        {
            doneNum = achiDone.Count;
        }
        // Example: 3 of 8 items done gives 0.375, shown as 38 % after Ceil(37.5), and the
        // background fill becomes 1 - 0.375 = 0.625.
        float percent = (float)doneNum / (float)badgeItemNum;
        m_badgePercent.text = Common.StringUtils.CombineString(new string[] { AchievementPanel.BadgeDoneStr, Mathf.Ceil(percent * 100).ToString(), " %" });

        m_badgeName.text = badgeData.m_badgeInfo.describe;
        m_badgeSp.spriteName = badgeData.m_badgeInfo.pic;
        m_badgeSp.MakePixelPerfect();
        m_badgeBgSp.spriteName = badgeData.m_badgeInfo.pic;
        m_badgeBgSp.MakePixelPerfect();
        m_badgeBgSp.fillAmount = Mathf.Clamp01(1 - percent);

        // The coroutines run on Common.Root.coro rather than on this object, so they keep running
        // after the panel closes; each one checks this != null, which is false once the Unity
        // object is destroyed.
        Common.Root.coro.StartCoroutine(DelayCloseNoClick());

        UIEventListener.Get(badgeTrans.gameObject).onClick += OnClickBadge;
    }

    void PlayTween()
    {
        TweenPosition tp = base.gameObject.AddComponent<TweenPosition>();
        tp.from = this.transform.localPosition;
        MainPanel mp = Singleton<Common.UIManager>.Instance.FindUISceneByType<MainPanel>();
        // If MainPanel is not open there is no target and the badge closes without moving.
        Transform targetTrans = mp != null ? mp.TopRight.FindChild("ActivityOffset/Achievement") : null;
        if (targetTrans != null && this.transform != null)
        {
            // The target is turned into the parent's local space, the same space as from.
            Transform parentTrans = this.transform.parent;
            tp.to = parentTrans != null ? parentTrans.InverseTransformPoint(targetTrans.position) : targetTrans.position;
            tp.duration = TweenDuration;
            tp.PlayForward();

            // The scale shrinks to a tenth over the same TweenDuration that DelayCloseAfterTween
            // waits, so the close happens as both tweens finish.
            TweenScale ts = base.gameObject.AddComponent<TweenScale>();
            ts.to = new Vector3(0.1f, 0.1f, 0.1f);
            ts.duration = TweenDuration;
            ts.PlayForward();
        }
    }

    System.Collections.IEnumerator DelayCloseNoClick()
    {
        yield return new WaitForSeconds(DisplayTime);
        if (this != null)
        {
            PlayTween();
            Common.Root.coro.StartCoroutine(DelayCloseAfterTween());
        }
    }

    System.Collections.IEnumerator DelayCloseAfterTween()
    {
        yield return new WaitForSeconds(TweenDuration);
        if (this != null)
        {
            Singleton<Common.UIManager>.Instance.CloseScene(this, true);
        }
    }

    void OnClickBadge(GameObject go)
    {
        // Loads the ordered type-1 schedules into the shared achievement panel and sets it to
        // start on the Badge tab, then closes this popup; the pending coroutines later find it
        // destroyed and do nothing.
        AchievementPanel wnd = Singleton<SinglePanelMgr>.Instance.AchievementPanel;

        wnd.m_achieveList = Singleton<AchievementManager>.Instance.GetOrdedSchedulesByType(1);

        wnd.SetBeginToggle(AchievementPanel.AchiToggleType.Badge);
        Singleton<Common.UIManager>.Instance.CloseScene(this, true);
    }
}
