/*
 * Shows the VIP power list inside the character screen: a grid of icons for every power known to
 * VipManager, plus a detail panel for the selected one. Awake finds the widgets, reads which
 * powers the player's current VIP level grants and at what level, builds the grid, and fills the
 * level header with the player's reputation. Each grid item stores its power id and level in its
 * object name, and the click handler parses that name back to fill the detail panel and move the
 * selection marker.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Database;
using Locale;

public class VipLevelPanel : MonoBehaviour
{
    private UIButton m_receiveButton;

    private GameObject m_tipsPanel;
    private GameObject m_gridItem_Copy;
    private GameObject m_selectTag;

    private UISprite m_itemIcon;
    private UISprite m_itemMask;
    private UISprite m_tipsIcon;

    private UILabel m_levelName;
    private UILabel m_currentNum;
    private UILabel m_levelUpNum;
    private UILabel m_tipsName;
    private UILabel m_tipsLevel;
    private UILabel m_tipsDescription;
    private UILabel m_tipsEffect;
    private UILabel m_tipsLevelRequire;

    private UIGrid m_grid;

    /// <summary>
    /// Maps power id to the level granted at the player's current VIP level; powers missing from it
    /// are shown as locked. It is filled once in Awake.
    /// </summary>
    private Dictionary<int, int> m_currentPowerLevel;

    void Awake()
    {
        // Initialize must come first because the later calls write to the widgets it looks up, and
        // m_currentPowerLevel must be set before InitVipPowerInfo reads it.
        Initialize();

        m_currentPowerLevel = Singleton<VipManager>.Instance.GetPowerLevel(Singleton<VipManager>.Instance.VipLevel);
        int userReputation = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_Reputation);
        
        InitVipPowerInfo();
        UpdateLevelInfo(userReputation);
    }

    private void Initialize()
    {
        //界面标签
        m_levelName = this.gameObject.transform.FindChild("VIP_Content/LevelInfo/LevelName").GetComponent<UILabel>();
        m_currentNum = this.gameObject.transform.FindChild("VIP_Content/LevelInfo/CurrentNum").GetComponent<UILabel>();
        m_levelUpNum = this.gameObject.transform.FindChild("VIP_Content/LevelInfo/LevelUpNum").GetComponent<UILabel>();
        
        //接收按钮
        m_receiveButton = this.gameObject.transform.FindChild("VIP_Content/Receive_Button").GetComponent<UIButton>();

        //面板对象
        m_tipsPanel = transform.FindChild("VIP_Content/TipsPanel/CurrentLevel").gameObject;
        m_gridItem_Copy = transform.FindChild("VIP_Content/LevelProperty/ScrollView/Grid/Item_Copy").gameObject;
        m_selectTag = transform.FindChild("VIP_Content/LevelProperty/ScrollView/Anchor/SelectTag").gameObject;

        m_itemIcon = transform.FindChild("VIP_Content/LevelProperty/ScrollView/Grid/Item_Copy/Icon").GetComponent<UISprite>();
        m_itemMask = transform.FindChild("VIP_Content/LevelProperty/ScrollView/Grid/Item_Copy/Mask").GetComponent<UISprite>();
        m_tipsIcon = transform.FindChild("VIP_Content/TipsPanel/CurrentLevel/Icon").GetComponent<UISprite>();

        m_tipsName = transform.FindChild("VIP_Content/TipsPanel/CurrentLevel/Name").GetComponent<UILabel>();
        m_tipsLevel = transform.FindChild("VIP_Content/TipsPanel/CurrentLevel/Level").GetComponent<UILabel>();
        m_tipsDescription = transform.FindChild("VIP_Content/TipsPanel/CurrentLevel/Description").GetComponent<UILabel>();
        m_tipsEffect = transform.FindChild("VIP_Content/TipsPanel/CurrentLevel/Effect").GetComponent<UILabel>();
        m_tipsLevelRequire = transform.FindChild("VIP_Content/TipsPanel/CurrentLevel/LevelRequire").GetComponent<UILabel>();
        
        m_grid = transform.FindChild("VIP_Content/LevelProperty/ScrollView/Grid").GetComponent<UIGrid>();

        //方法绑定
        UIEventListener.Get(m_receiveButton.gameObject).onClick += OnClickReceive;
    }

    //初始化VIP属性Icon列表
    private void InitVipPowerInfo()
    {
        Dictionary<int, Dictionary<int, VipPower>> allPowerLevelInfo = Singleton<VipManager>.Instance.m_powerInfoStore;
        int index = 0;
        GameObject firstObj = null;
        if (allPowerLevelInfo != null)
        {
            foreach (var powerInfo in allPowerLevelInfo)
            {
                bool isAvailable = m_currentPowerLevel.ContainsKey(powerInfo.Key);

                // Locked powers fall back to level 1 so the grid still has an icon and a level to
                // show for them.
                int actionLevel = 1;
                if(isAvailable)
                {
                    actionLevel = m_currentPowerLevel[powerInfo.Key];
                }

                // The sprite is set on the template's Icon before cloning, so each new item copies
                // it; the template itself is changed on every pass.
                m_itemIcon.spriteName = Singleton<VipManager>.Instance.GetPower(powerInfo.Key, actionLevel).icon;

                GameObject itemObj = AddRightIconToGrid(m_gridItem_Copy);
                // For example power 5 at level 2 gives item_5_2, which OnClickIcon later splits on
                // underscores to recover 5 and 2.
                itemObj.name = string.Format("item_{0}_{1}", powerInfo.Key, actionLevel);

                itemObj.transform.FindChild("Mask").gameObject.SetActive(!isAvailable);

                // Only the first item created is kept, and selecting it after the loop fills the
                // detail panel with that power.
                if (index == 0)
                {
                    firstObj = itemObj;
                    index++;
                }

            }

            OnClickIcon(firstObj);
        }
    }

    //更新VIP等级信息
    private void UpdateLevelInfo(int current)
    {
        VipLevelInfo tempInfo = Singleton<VipManager>.Instance.GetCurrentLevelInfo();

        m_levelName.text = tempInfo.txt;
        m_currentNum.text = current.ToString();
        m_levelUpNum.text = tempInfo.levelUpExp.ToString();
    }

    //接收按钮
    private void OnClickReceive(GameObject go)
    {
        VipPanel.Open();
    }

    //点击Icon
    private void OnClickIcon(GameObject go)
    {
        string[] key = go.name.Split(new char[] { '_' });
        // Names that do not split into exactly three parts skip the details but still move the
        // tag; a part that is not an integer returns early and leaves the selection tag where it
        // was.
        if (key.Length == 3)
        {
            int powerID = 0;
            int powerLevel = 0;

            if(!int.TryParse(key[1], out powerID))
            {
                return;
            }

            if (!int.TryParse(key[2], out powerLevel))
            {
                return;
            }

            ShowPowerInfo(powerID, powerLevel);
        }

        m_selectTag.SetActive(true);
        m_selectTag.transform.localPosition = go.transform.localPosition;
    }

    //显示VIP属性明细
    private void ShowPowerInfo(int id, int level)
    {
        VipPower tempPower = Singleton<VipManager>.Instance.GetPower(id, level);
        if (tempPower != null)
        {
            // For a granted power the footer shows the VIP level that unlocks the next power
            // level, or the max text if there is none; for a locked power it shows the VIP level
            // that first grants the shown level.
            bool isAvailable = m_currentPowerLevel.ContainsKey(id);

            m_tipsIcon.spriteName = tempPower.icon;
            m_tipsName.text = tempPower.name;
            m_tipsLevel.text = level.ToString();
            m_tipsDescription.text = tempPower.khd;
            m_tipsEffect.text = tempPower.txt;

            //当前等级属性价值
            if(isAvailable)
            {
                //下级属性信息
                VipPower nextInfo = Singleton<VipManager>.Instance.GetPower(id, level + 1);
                if (nextInfo != null)
                {
                    m_tipsLevelRequire.text = string.Format(TextManager.GetText_S(TextDef.VIP_UNLOCK_TIP), Singleton<VipManager>.Instance.FindLevelByPower(id, level + 1));
                }
                else
                {
                    m_tipsLevelRequire.text = TextManager.GetText_S(TextDef.VIP_MAX_LEVEL);
                }
            }
            //未达到属性价值
            else
            {
                m_tipsLevelRequire.text = string.Format(TextManager.GetText_S(TextDef.VIP_REACH_TIP), Singleton<VipManager>.Instance.FindLevelByPower(id, level));
            }
        }
    }

    //封装添加至Grid
    private GameObject AddRightIconToGrid(GameObject go)
    {
        GameObject itemObj = NGUITools.AddChild(m_grid.gameObject, go);
        // Each clone gets its own click handler and is activated, so it is visible whatever the
        // template's active state.
        UIEventListener.Get(itemObj).onClick += OnClickIcon;

        itemObj.SetActive(true);

        return itemObj;
    }
}
