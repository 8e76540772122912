/*
 * Builds and refreshes an NGUI achievement screen with three areas: a list of achievement
 * categories, a detail list of the selected category's achievements, and a grid of badges with
 * completion percentages. Awake looks up the template objects and labels under "Offset". Start
 * then reads the points and diamonds, fills the totals, and builds the detail list, the category
 * list and the badge grid. Each row is cloned from a template just after the template's shared
 * labels are filled, so those labels serve as scratch state written before every
 * NGUITools.AddChild. Clones carry an achievement or badge id after an underscore in their name,
 * which the click handlers parse back; attribute-change signals and Reset refresh the totals, and
 * Reset and category clicks rebuild the detail list.
 */
using System;
using System.Collections.Generic;
using Common;
using Database;
using Locale;
using Network.Messages;
using UnityEngine;
using PelroTo;
using PelroTo.VFX;

public class AchievementPanel : UIScene
{
    /// <summary>
    /// Tab selectors used by SetBeginToggle; Num follows the three real entries and has no toggle
    /// of its own.
    /// </summary>
    public enum AchiToggleType
    {
        Achievement,
        NickName,
        Badge,
        Num
    }

    #region magic values
    /// <summary>
    /// Local Y of the first detail row; each later row steps down by the template background
    /// height.
    /// </summary>
    private const int DetailBeginY = 197;
    /// <summary>
    /// Local Y of the first category row; later rows step down by the category template height.
    /// </summary>
    private const int TypeBeginY = 192;
    /// <summary>
    /// Full width in pixels of the progress bar sprite, reached at 100% progress.
    /// </summary>
    private const int BarExpLength = 164;
    /// <summary>
    /// Multiplier that turns the 0..1 progress fraction into the whole-percent label.
    /// </summary>
    private const int PropertyRatio = 100;
    /// <summary>
    /// Badges placed per grid row before wrapping to the next row.
    /// </summary>
    private const int MaxBadgeRowNum = 4;
    private const float SpriteGrayColor = 100f;
    #endregion

    /// <summary>
    /// Clones of the detail row made by SetDetailList, kept so DestoryDetailList can remove them
    /// before a rebuild.
    /// </summary>
    List<GameObject> m_cacheDetailList = new List<GameObject>();
    /// <summary>
    /// Category row clones in display order; a row's index here is its category type minus one.
    /// </summary>
    List<GameObject> m_cacheTypeList = new List<GameObject>();
    /// <summary>
    /// Localized text put on the button of a fully finished achievement, loaded in Awake.
    /// </summary>
    static string DoneStr = string.Empty;
    /// <summary>
    /// Localized prefix for each badge's completion percentage, loaded in Awake.
    /// </summary>
    public static string BadgeDoneStr = string.Empty;
    private GameObject m_detailList;
    private GameObject m_detailItem;
    private GameObject m_typeItem;
    private GameObject m_typeList;
    private GameObject m_badgeItem;
    private GameObject m_badgeList;
    private GameObject m_diamondSp;
    /// <summary>
    /// Height of the detail template background, used as the vertical spacing between detail rows.
    /// </summary>
    int m_detailItemHeight;
    int m_typeHeight;
    UILabel m_detailName;
    UILabel m_detailPoint;
    UILabel m_detailDiamend;
    UILabel m_detailProcess;
    UILabel m_detailDescrip;
    UILabel m_typeName;
    UILabel m_hurt;
    UILabel m_survival;
    UILabel m_recover;
    UILabel m_badgePercent;
    UISprite m_badgeSp;
    UISprite m_badgeBgSp;
    UILabel m_badgeName;
    UISprite m_detailBarExp;
    UISprite m_rewardPercent;
    UIScrollView m_detailScrollView;
    UILabel m_totalDiamendsCount;
    UILabel m_totalPointsCount;
    int m_achiPoints;
    int m_diamends;
    /// <summary>
    /// Achievements of the current category as returned by GetOrdedSchedulesByType; while null,
    /// SetDetailList builds no rows.
    /// </summary>
    public List<AchievementManager.AchieveItem> m_achieveList;
    /// <summary>
    /// Achievement ids whose diamond effect has already played since the last Reset, so repeated
    /// clicks do not replay it.
    /// </summary>
    List<int> m_diamondEnableFlag = new List<int>();
    /// <summary>
    /// Category currently shown, counted from 1; category row i maps to type i + 1.
    /// </summary>
    int m_currentType = 1;
    /// <summary>
    /// Holds effects bound to the clicked detail row so they can be stopped on a new claim or on
    /// destroy.
    /// </summary>
    BindVFXContainer vfxCont;

    void Awake()
    {
        // The localized strings are cached here because SetDetailList and SetBadgeList read them
        // while building rows.
        DoneStr = TextManager.GetText_S(TextDef.AchievementPanel_Done);
        BadgeDoneStr = TextManager.GetText_S(TextDef.BadgeObjectPanel_Done);
        Transform offsetTransform = transform.FindChild("Offset");
        m_detailList = offsetTransform.transform.FindChild("AchievePanel/DetailList").gameObject;
        m_detailScrollView = m_detailList.GetComponent<UIScrollView>();
        m_typeList = offsetTransform.transform.FindChild("AchievePanel/TypeList").gameObject;
        this.m_diamondSp = offsetTransform.transform.FindChild("AchievePanel/Labels/DiamdSp").gameObject;
        this.m_badgeList = offsetTransform.transform.FindChild("BadgePanel/BadgeList").gameObject;
        // The detail, category and badge items are templates: the label and sprite references
        // taken from them below are rewritten before each clone, so every clone copies the values
        // current at that moment.
        m_detailItem = offsetTransform.transform.FindChild("DetailItem").gameObject;
        Transform itemC = m_detailItem.transform;
        m_detailName        = NGUITools.FindChildComponent<UILabel>(itemC, "AchieveName");
        m_detailProcess     = NGUITools.FindChildComponent<UILabel>(itemC, "AchieveName/Bar/Label");
        m_detailDiamend     = NGUITools.FindChildComponent<UILabel>(itemC, "DiamdFrame/Label");
        m_detailPoint       = NGUITools.FindChildComponent<UILabel>(itemC, "PointFrame/Label");
        m_rewardPercent     = NGUITools.FindChildComponent<UISprite>(itemC, "PointFrame/Percent");
        m_detailDescrip     = NGUITools.FindChildComponent<UILabel>(itemC, "Description");
        m_detailBarExp = NGUITools.FindChildComponent<UISprite>(itemC, "AchieveName/Bar/Sprite");
        m_detailItemHeight = m_detailItem.transform.FindChild("Bg").GetComponent<UISprite>().height;
        m_typeItem = offsetTransform.transform.FindChild("TypeItem").gameObject;
        m_typeName = m_typeItem.transform.FindChild("TypeName").GetComponent<UILabel>();
        m_typeHeight = m_typeItem.transform.FindChild("Bg").GetComponent<UISprite>().height;
        m_badgeItem = offsetTransform.FindChild("BadgeItem").gameObject;
        m_badgeName = m_badgeItem.transform.FindChild("Name").GetComponent<UILabel>();
        m_badgePercent = m_badgeItem.transform.FindChild("Percent").GetComponent<UILabel>();
        m_badgeSp = m_badgeItem.transform.FindChild("Badge").GetComponent<UISprite>();
        m_badgeBgSp = m_badgeItem.transform.FindChild("BadgeBg").GetComponent<UISprite>();
        m_totalDiamendsCount = offsetTransform.transform.FindChild("AchievePanel/Labels/GetDiamdNum").GetComponent<UILabel>();
        m_totalPointsCount = offsetTransform.transform.FindChild("AchievePanel/Labels/AchieveNum").GetComponent<UILabel>();
        Transform propertyT = offsetTransform.FindChild("AchievePanel/AchieveProperty");
        m_hurt = propertyT.FindChild("Hurt/From").GetComponent<UILabel>();
        m_survival = propertyT.FindChild("Survival/From").GetComponent<UILabel>();
        m_recover = propertyT.FindChild("Recover/From").GetComponent<UILabel>();
        // The close button asks UIManager to close this scene.
        UIEventListener.Get(transform.FindChild("Offset/Btns/CloseBtn").gameObject).onClick += (GameObject go) =>
        {
            Singleton<UIManager>.Instance.CloseScene(this, true);
        };
        // Subscribes to attribute changes; OnPreDestroy removes the same handler.
        Game.Sig.property.slot_AttributeChange_int += OnPointsChanged;

        vfxCont = new BindVFXContainer();
    }

    void Start()
    {
        // IniAchieveInfo fills the fields that SetAchieveInfo formats, so it has to run first.
        IniAchieveInfo();
        SetAchieveInfo();
        SetDetailList();
        SetTypeList();

        SetBadgeInfo();
        SetBadgeList();
    }

    private void SetBadgeInfo()
    {
        Transform badgeInfoLabel = transform.FindChild("Offset/BadgePanel");
        int totalCount = Singleton<AchievementManager>.Instance.BadgesTotalCount;
        int currentcount = Singleton<AchievementManager>.Instance.BadgesCurrentCount;
        badgeInfoLabel.FindChild("ObjectNum").GetComponent<UILabel>().text = currentcount.ToString();
        // Rounds up: 5 of 12 badges gives 41.67, shown as 42 %. With a total of zero the float
        // division gives a non-finite value.
        float percent = Mathf.Ceil((float)currentcount / totalCount * 100f);
        badgeInfoLabel.FindChild("TotalPercent").GetComponent<UILabel>().text = StringUtils.CombineString(percent.ToString(), " %");
    }

    //显示徽章
    private void SetBadgeList()
    {
        List<AchievementManager.BadgeItem> badgeItemList = Singleton<AchievementManager>.Instance.GetAllBadgeItems();
        int currentRowNum = 0;
        int currentcolumnNum = 0;
        // One clone per badge in the order GetAllBadgeItems returns them.
        for (int i = 0; i < badgeItemList.Count; i++)
        {
            int totalCount = badgeItemList[i].m_badgeInfo.GetItems().Count;
            List<uint> ownedItemList = null;
            // A badge the player owns nothing of has no entry in m_dicBadge, so ownedCount stays
            // 0.
            Singleton<AchievementManager>.Instance.m_dicBadge.TryGetValue(badgeItemList[i].m_badgeInfo.id, out ownedItemList);
            int ownedCount = 0;
            if (ownedItemList != null)
            {
                ownedCount = ownedItemList.Count;
            }
            float percent = (float)ownedCount / totalCount;
            m_badgePercent.text = StringUtils.CombineString(BadgeDoneStr, Mathf.Ceil(percent * 100f).ToString(), " %");
            m_badgeName.text = badgeItemList[i].m_badgeInfo.describe;
            m_badgeSp.spriteName = badgeItemList[i].m_badgeInfo.pic;
            m_badgeSp.MakePixelPerfect();
            m_badgeBgSp.spriteName = badgeItemList[i].m_badgeInfo.pic;
            m_badgeBgSp.MakePixelPerfect();
            // The background copy is filled by the missing fraction: 3 of 4 items owned gives 1 -
            // 0.75 = 0.25.
            m_badgeBgSp.fillAmount = Mathf.Clamp01(1.0f - percent);
            GameObject go = NGUITools.AddChild(m_badgeList, m_badgeItem);
            // currentRowNum holds the column and currentcolumnNum the row: index 5 gives column 1
            // and row 1, so x = -305 + 203 = -102 and y = 101 - 202 = -101.
            currentRowNum = i % (MaxBadgeRowNum/*4*/);
            currentcolumnNum = i/4;//5/4=1 第二行
            go.transform.localPosition = new Vector3(-305 + currentRowNum * 203, 101 + currentcolumnNum * -202, 0);
            // The name BadgeItem_<id> lets OnClickBadge read the id from the part after the
            // underscore.
            go.name = StringUtils.CombineString("BadgeItem_", badgeItemList[i].m_badgeInfo.id.ToString());
            UIEventListener.Get(go).onClick += this.OnClickBadge;
        }
    }

    /// <summary>
    /// 属性监听
    /// </summary>
    /// <param name="relativeValue">是否相对值</param>
    private void OnPointsChanged(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        // Only the local player's changes count; the total is re-read from the base props instead
        // of using value, so relative and absolute changes end in the same figure.
        if (null != character && character.IsLocalPlayer())
        {
            m_achiPoints = character.props.GetBaseProp<int>(RolebaseAttribute.PriProp_Achieve);
            SetAchieveInfo();
        }
    }

    void IniAchieveInfo()
    {
        PelnoTra.Scene scene = WorldState.activeScene;
        // With no active scene the fields keep their current values, which are zero on first use.
        if (null != scene)
        {
            PelnoTra.LocalPlayer player = scene.GetLocalPlayer();
            m_achiPoints = player.props.GetBaseProp<int>(RolebaseAttribute.PriProp_Achieve);
            m_diamends = Singleton<AchievementManager>.Instance.m_diamends;
        }
    }

    void SetAchieveInfo()
    {
        m_totalDiamendsCount.text = StringUtils.CombineString(m_diamends.ToString(), "/ ", Database.Achievement.TotalDiamend.ToString());
        m_totalPointsCount.text = StringUtils.CombineString(m_achiPoints.ToString(), "/ ", Database.Achievement.TotalPoints.ToString());
        // Each 100 achievement points show as 1 %: 250 points gives 2.5 %, and the same figure
        // goes to all three property labels.
        float achieveProperty = (float)m_achiPoints / 100;
        m_hurt.text = StringUtils.CombineString(achieveProperty.ToString(), " %");
        m_survival.text = StringUtils.CombineString(achieveProperty.ToString(), " %");
        m_recover.text = StringUtils.CombineString(achieveProperty.ToString(), " %");
    }

    /// <summary>
    /// Refreshes from AchievementManager after a claim: the totals, the category hints, then a
    /// rebuild of the current category's rows; clearing m_diamondEnableFlag lets the diamond effect
    /// play again.
    /// </summary>
    public void Reset()
    {
        m_diamends = Singleton<AchievementManager>.Instance.m_diamends;
        m_achiPoints = Singleton<AchievementManager>.Instance.m_achievePoints;
        SetAchieveInfo();
        ResetCanRequestLogo();
        m_achieveList = Singleton<AchievementManager>.Instance.GetOrdedSchedulesByType(m_currentType);
        DestoryDetailList();
        SetDetailList();
        m_diamondEnableFlag.Clear();
    }

    void DestoryDetailList()
    {
        for (int i = 0; i < m_cacheDetailList.Count; i++)
        {
            // Destroy takes effect only after the current frame, so each row is detached and
            // disabled first to drop it from the list right away.
            m_cacheDetailList[i].transform.parent = null;
            m_cacheDetailList[i].SetActive(false);
            GameObject.Destroy(m_cacheDetailList[i]);
        }
        m_cacheDetailList.Clear();
    }

    /// <summary>
    /// Writes one achievement into the detail template's labels; SetDetailList clones the template
    /// right after.
    /// </summary>
    void SetItemExample(AchievementManager.AchieveItem aItem)
    {
        m_detailName.text = aItem.m_name;
        m_detailDiamend.text = aItem.m_diamend.ToString();
        m_detailPoint.text = aItem.m_point.ToString();
        m_detailDescrip.text = aItem.m_description;
        // The reward marker fills by claimed steps over total steps: 2 of 5 gives 0.4.
        float rewId = Mathf.Clamp01((float)aItem.RewardStep / aItem.m_totalStep);
        m_rewardPercent.fillAmount = rewId;
        float expPercentage = 0f;
        // When the completed stage is ahead of the rewarded stage, an unclaimed stage is waiting
        // and the bar shows full.
        if (aItem.m_schedule.m_scheduleRewardID < aItem.m_schedule.m_scheduleCompleteID)
        {
            expPercentage = 1.0f;
        }
        else
        {
            // Otherwise the bar shows CompleteNum / TargetNum: 30 / 120 gives 0.25, a 41-pixel bar
            // and 25%.
            expPercentage = (float)aItem.CompleteNum / aItem.TargetNum;
        }
        expPercentage = expPercentage >= 0f ? expPercentage : 1f;//当前为-1，最高阶段
        expPercentage = Mathf.Clamp01(expPercentage);
        // The cast truncates: 0.333 gives 54 pixels, and Floor gives a label of 33%.
        m_detailBarExp.width = (int)(expPercentage * BarExpLength);
        m_detailProcess.text = StringUtils.CombineString(Mathf.Floor(expPercentage * PropertyRatio).ToString(), "%");
    }

    /// <summary>
    /// 点击称号标识领取
    /// </summary>
    void OnClickAcquireFlag(GameObject go)
    {
        int congratuationId = 0;
        // The flag's parent is the detail row named <template>_<id>, so the second part is the
        // achievement id; TryParse leaves 0 when that part is not a number.
        int.TryParse(go.transform.parent.name.Split('_')[1], out congratuationId);
        AchieveSchedule schedule = null;
        Singleton<AchievementManager>.Instance.DicSchedule.TryGetValue(congratuationId, out schedule);
        if (schedule != null)
        {
            //获得称号，且需要提示
            Database.Achievement achievementObj = Database.Achievement.Get(congratuationId);
            var titleObj = Database.TitleSystem.Get(achievementObj.GetTitleIndex());//当前已获得称号
            int cuttentStepIndex = achievementObj.GetTitleStepIndex() + 1;//当前已领取称号的下一个阶段的称号所在index
            if (schedule.m_scheduleRewardID < cuttentStepIndex)//如果已经激活，显示提示信息
            {
                int messageIndex = achievementObj.GetTitleStepIndex();
                // Shows the stage description and the title's name as a low-priority system
                // message.
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg,
                    StringUtils.CombineString(achievementObj.Getdescription(messageIndex), "，" + TextManager.GetText_S(TextDef.AchievementPanel_NewTitle) + "：\n", "\"", titleObj.title, "\""),
                    null,
                    null,
                    0,
                    MsgPriority.Low,
                    true);
            }
        }
    }

    void SetDetailList()
    {
        // Rows are built in list order, each placed one template height below the last: row 2 sits
        // at y = 197 - 2 * height.
        if (m_achieveList != null)
        {
            AchievementManager.AchieveItem item = null;
            for (int i = 0; i < m_achieveList.Count; i++)
            {
                item = m_achieveList[i];
                this.SetItemExample(item);
                GameObject go = NGUITools.AddChild(this.m_detailList, this.m_detailItem);
                go.transform.localPosition = new Vector3(13, DetailBeginY - m_detailItemHeight * i);
                // Appending _<id> lets OnClickGetAchievementButton and OnClickAcquireFlag parse
                // the id back.
                go.name = StringUtils.CombineString(go.name, "_", m_achieveList[i].Id.ToString());
                GameObject getButton = go.transform.FindChild("Button").gameObject;
                var titleStar = go.transform.FindChild("AcquireFlag").gameObject;
                var achievmentBg = go.transform.Find("AchievmentBg").gameObject;
                achievmentBg.SetActive(false);
                // The title listener is attached to every row, even when SetTitleState later hides
                // the star.
                UIEventListener.Get(titleStar).onClick += OnClickAcquireFlag;
                if (item.CompleteID > item.RewardStep)//可领取状态
                {
                    achievmentBg.SetActive(true);
                    // The whole row becomes the claim target, not just its button.
                    UIEventListener.Get(go).onClick += this.OnClickGetAchievementButton;
                    getButton.SetActive(true);
                }
                else if (item.CompleteID == item.RewardStep && item.TargetNum == -1)//任务已全部完成
                {
                    UILabel allReceivedLabel = getButton.GetComponent<UILabel>();
                    allReceivedLabel.text = DoneStr;
                    GameObject.Destroy(getButton.GetComponent<BoxCollider>());
                    getButton.SetActive(true);
                }
                else
                {
                    getButton.SetActive(false);//不可领取状态
                    achievmentBg.SetActive(false);
                }
                SetTitleState(titleStar, item);
                m_cacheDetailList.Add(go);
            }
        }
    }

    /// <summary>
    /// Compares rewarded steps with the step that unlocks the title. Before that step the star is
    /// gray (100/256, about 0.39), at it the star is white, and past it the star is hidden.
    /// Achievements without a title hide the star too, and a missing database entry leaves the star
    /// as cloned.
    /// </summary>
    void SetTitleState(GameObject titleStar, AchievementManager.AchieveItem item)
    {
        var schedule = Database.Achievement.Get(item.Id);
        var usp = titleStar.GetComponent<UISprite>();
        if (schedule != null)
        {
            int titleIndex = schedule.GetTitleStepIndex();
            if (titleIndex != -1)
            {
                if (item.RewardStep < titleIndex)
                {
                    usp.color = new Color(100f / 256, 100f / 256, 100f / 256, 1f);
                }
                else if (item.RewardStep == titleIndex)
                {
                    usp.color = new Color(1f, 1f, 1f, 1f);
                }
                else
                {
                    titleStar.SetActive(false);
                }
            }
            else
            {
                titleStar.SetActive(false);
            }
        }
    }

    /// <summary>
    /// AchievementPanel打开时显示的请求状态；打开，触发AchievementPanel.Reset(),获取所有成就项，检查请求状态
    /// </summary>
    void ResetCanRequestLogo()
    {
        // Sets each category row's Hint from CheckCanRequest with the row index, the same check
        // SetTypeList runs when building the rows.
        for (int i = 0; i < m_cacheTypeList.Count; i++)
        {
            GameObject canRequestLogo = m_cacheTypeList[i].transform.FindChild("Hint").gameObject;
            if (Singleton<AchievementManager>.Instance.CheckCanRequest(i))
            {
                canRequestLogo.SetActive(true);
            }
            else
            {
                canRequestLogo.SetActive(false);
            }
        }
    }

    void SetTypeList()
    {
        // One row per name in m_typeNames, each cloned after its name is written into the template
        // and spaced by the template height from y = 192.
        string[] typeLable = Singleton<AchievementManager>.Instance.m_typeNames;
        for (int i = 0; i < typeLable.Length; i++)
        {
            m_typeName.text = typeLable[i];
            GameObject go = NGUITools.AddChild(m_typeList, m_typeItem);
            go.transform.localPosition = new Vector3(0, TypeBeginY - m_typeHeight * i);
            m_cacheTypeList.Add(go);
            UIEventListener.Get(go).onClick += OnClickTypeItem;
            GameObject canRequestLogo = go.transform.FindChild("Hint").gameObject;
            if (Singleton<AchievementManager>.Instance.CheckCanRequest(i))
            {
                canRequestLogo.SetActive(true);
            }
            else
            {
                canRequestLogo.SetActive(false);
            }
            // Only the first category starts selected, matching the initial m_currentType of 1.
            if (i == 0)
            {
                UIToggle toggle = go.GetComponent<UIToggle>();
                toggle.startsActive = true;
            }
        }
    }

    void OnClickTypeItem(GameObject go)
    {
        // The row's position in m_cacheTypeList identifies the category; an object not in the list
        // gives -1 and the click is ignored.
        int index = m_cacheTypeList.FindIndex((GameObject t) => { return t == go; });
        if (index != -1)
        {
            // Row i shows type i + 1, so the third row loads type 3.
            this.m_achieveList = Singleton<AchievementManager>.Instance.GetOrdedSchedulesByType(index + 1);
            m_currentType = index + 1;
            // The scroll position is reset before the rows are replaced, so the new list starts at
            // the top.
            m_detailScrollView.ResetPosition();
            DestoryDetailList();
            SetDetailList();
        }
    }

    //请求领取框内的成就
    void OnClickGetAchievementButton(GameObject go)
    {
        // The row name ends in _<id>; only the text after the first underscore is read.
        string[] str = go.name.Split('_');
        int achvInstanceId = 0;
        int.TryParse(str[1], out achvInstanceId);

        vfxCont.Bind(go.transform);

        // The diamond effect plays once per achievement until Reset clears the flags, while the
        // reward request below is sent on every click.
        if (!this.m_diamondEnableFlag.Contains(achvInstanceId))
        {
            vfxCont.StopAll();
            Transform diamond = go.transform.Find("Button");
            Singleton<VFXManager>.Instance.PlayAt("ui/g_29_1",
                                      diamond.position,
                                      LayerMask.NameToLayer("AresUI"),
                                      null, 1.0f, false, true);
            this.m_diamondEnableFlag.Add(achvInstanceId);
            // Adds ten DiamondMoveCurve components, each flying one copied diamond to the total
            // diamond sprite along its own random path.
            for (int i = 0; i < 10; ++i)
            {
                DiamondMoveCurve tmpDMC = go.AddComponent<DiamondMoveCurve>();
                tmpDMC.m_endObj = this.m_diamondSp;
                tmpDMC.Begin();
            }
        }

        // The same id is parsed again and sent to AchievementManager; TryParse leaves 0 when it is
        // not a number.
        string[] tempStr = go.transform.name.Split('_');
        if (tempStr != null && tempStr.Length > 1)
        {
            int totalCount = 0;
            int.TryParse(tempStr[1], out totalCount);
            Singleton<AchievementManager>.Instance.RequestAchieveValue(totalCount);
        }
    }

    void OnClickBadge(GameObject go)
    {
        // Takes the badge id from BadgeItem_<id>, defaulting to 0; BadgeObjectPanel reads
        // m_badgeId in its Start, so the id has to be set before that panel starts.
        string[] tempStr = go.name.Split('_');
        int badgeId = 0;
        if (tempStr != null && tempStr.Length > 1)
        {
            int.TryParse(tempStr[1], out badgeId);
        }

        BadgeObjectPanel badgeObjPanel = Singleton<SinglePanelMgr>.Instance.BadgeObjectPanel;
        badgeObjPanel.m_badgeId = badgeId;
    }

    /// <summary>
    /// Sets startsActive on the chosen tab's toggle and clears it on the other two; passing Num
    /// matches none and leaves all three off.
    /// </summary>
    public void SetBeginToggle(AchiToggleType achiType)
    {
        Transform toggleParent = transform.FindChild("Offset/Toggles");
        Dictionary<int, UIToggle> dic = new Dictionary<int, UIToggle>();
        dic.Add((int)AchiToggleType.Achievement, toggleParent.FindChild("AchieveTog").GetComponent<UIToggle>());
        dic.Add((int)AchiToggleType.NickName, toggleParent.FindChild("NicknameTog").GetComponent<UIToggle>());
        dic.Add((int)AchiToggleType.Badge, toggleParent.FindChild("BadgeTog").GetComponent<UIToggle>());
        foreach (var item in dic)
        {
            if (item.Key == (int)achiType)
            {
                item.Value.startsActive = true;
            }
            else
            {
                item.Value.startsActive = false;
            }
        }
    }

    protected override void OnPreDestroy()
    {
        // Removes the handler added in Awake so the signal stops calling into this panel, and
        // stops any effects still bound to a clicked row.
        Game.Sig.property.slot_AttributeChange_int -= OnPointsChanged;
        vfxCont.StopAll();
    }
}
