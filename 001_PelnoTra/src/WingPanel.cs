/*
 * Runs a wing upgrade screen. On start it finds its widgets, reads the player's wing level and
 * experience, and draws a ring of twelve slots. Earlier slots are lit, the current slot fills with
 * experience, and connector bars animate from slot to slot. The player picks an item from a grid
 * of items allowed at the current level; clicking the add button or holding an item sends a
 * U2GS_WingRise message once level, money and item checks pass. UpdateLevel redraws the ring,
 * skill and property lists, cost, model and item grid, while Update runs the connector animation
 * and repeats the held use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Network;
using Network.Messages;
using Common;
using Common.CommonHelper;
using Goods;
using PelnoTra;
using Locale;
using PelroTo;

public class WingPanel : UIScene
{
    /// <summary>
    /// Clip name played in a loop on the loaded wing model, but only if the model's Animation
    /// component has a clip with this name.
    /// </summary>
    private const string m_wingModelAniName = "run";

    //总共十二级
    public  const int m_ringLevelMax = 12;

    //连接图经验动画时间
    private const float m_fillConnectingTime = 0.5f;
    /// <summary>
    /// Sentinel for m_fillConnectingTimeMark meaning no connector animation is running; Update
    /// compares against it exactly, so it must lie outside the 0 to 0.5 range the countdown passes
    /// through.
    /// </summary>
    private const float m_fillConnectingUnAbleTime = -100f;
    //升级或者提升阶级触发的贴图信息
    private const string slotStr = "level{0}_slot/{1}";
    /// <summary>
    /// Together with slotStr above, builds ring child paths: {0} is a ring slot 1..12 and {1} is
    /// one of the child names below.
    /// </summary>
    private const string connctingStr = "exp_slot{0}/{1}";

    /// <summary>
    /// Child names put into slotStr and connctingStr: slotPath is the slot's fill sprite, iconPath
    /// its icon and expPath the connector bar.
    /// </summary>
    private const string slotPath = "level_exp";
    private const string iconPath = "icon";
    private const string expPath = "exp_slot";

    //添加道具界面
    private const string propPath = "UI/Panel/wing/PropItem";
    /// <summary>
    /// Prefab paths loaded synchronously through ResourcesManager each time a list row or pop-up is
    /// built.
    /// </summary>
    private const string skillPath = "UI/Panel/wing/SkillItem";
    private const string itemSelectPanelPath = "UI/Panel/wing/ItemSelectPanel";
    private const string moreSkillPanelPath = "UI/Panel/wing/SeeMoreSkillPanel";

    /// <summary>
    /// Sprite name format for the current and next level icons, filled with a ring position 1..12.
    /// </summary>
    private const string startSignPath = "xingzuo{0}";
    /// <summary>
    /// The level effect is played on each lit slot and its id recorded; the stage effect is played
    /// on the wing model anchor.
    /// </summary>
    private const string levelEffectPath = "ui/g_32";
    private const string stageEffectPath = "ui/g_33";

    //财富类型
    private const int wealthType = -2;

    //翅膀Item使用数量
    private const int needItemNum = 1;

    private const int skillNowWidth = 217;
    /// <summary>
    /// Description label width set on rows of the see-more skill pop-up.
    /// </summary>
    private const int skillShowWidth = 273;

    private Transform m_wingRing;
    private UILabel m_nowDetailedExp;
    private UISprite m_nowDetailedExpProgress;

    //消耗当前等级 指向的未来等级
    private UISprite m_levelNowIcon;
    private UISprite m_levelNextIcon;
    private UILabel m_levelUpMoney;
    //经验变化显示
    private UILabel m_expChange;
    private Transform m_right;

    private UILabel m_powerLabel;

    //添加的道具的位置
    private Transform m_addItemPoint;

    //弹射经验槽
    private UISprite m_fillLevelSprite;

    //连接条
    private UISprite m_connectingSprite;

    //技能技能显示位置
    private Transform m_skillPanelPoint;

    private Transform m_skillList;

    private Transform m_propList;

    private Transform m_itemList;

    private Transform m_wingModel;

    private Transform m_wingModelPoint;

    /// <summary>
    /// Model id of the wing currently shown; 0 means none is loaded, so the first UpdateWingModel
    /// call always loads one.
    /// </summary>
    private int m_wingModelIndex = 0;

    /// <summary>
    /// Set to true only in WingMaxDisplay; once set, UpdateExp returns at once and AddExp shows the
    /// max prompt instead of sending.
    /// </summary>
    private bool m_isMax = false;

    //3DUI界面显示的翅膀坐标
    private Vector3 m_wingModelPos = Vector3.zero;
    /// <summary>
    /// m_wingModelPos is filled by WingPos with the anchor position seen from the 3D camera; the
    /// angles are a fixed pose for the model.
    /// </summary>
    private Vector3 m_wingModelAngles = new Vector3(-0.82f, 85.9f, -101.5f);
    /// <summary>
    /// End offset and end scale of the tween on the floating experience change label.
    /// </summary>
    private Vector3 m_expChangeToPos = new Vector3(0f, 60f, 0f);
    private Vector3 m_expChangeToScale = new Vector3(2.5f, 2.5f, 2.5f);

    /// <summary>
    /// Skill rows start at x -141 and step down by the y of m_skillDisPos only; row 2 sits at y 0 -
    /// 100 * 2 = -200.
    /// </summary>
    private Vector3 m_skillInitPos = new Vector3(-141f, 0, 0);
    private Vector3 m_skillDisPos = new Vector3(0, 100f, 0);

    /// <summary>
    /// Property rows start at y -26 and step down 45 each; row 3 sits at -26 - 45 * 3 = -161.
    /// </summary>
    private Vector3 m_propInitPos = new Vector3(0, -26f, 0);
    private Vector3 m_propDisPos = new Vector3(0, 45f, 0f);

    /// <summary>
    /// Position of the see-more pop-up under the skill point, and of its first row, which later
    /// rows step down from by 100.
    /// </summary>
    private Vector3 m_moreSkillPanelPos = new Vector3(0, -216.5f, 0);
    private Vector3 m_moreSkillInitPos = new Vector3(-141f, 95f, 0);

    //选中的道具ID
    private int m_selectItemId = 0;
    /// <summary>
    /// Grid cell that currently shows the SelectBg highlight; set to null when the pop-up closes,
    /// since its cells are destroyed with it.
    /// </summary>
    private GameObject m_selectItemGo = null;

    /// <summary>
    /// Hold-to-use state: the flag is set on press and cleared on release, and the interval
    /// countdown restarts at 0.3 seconds after each use.
    /// </summary>
    private bool m_isPressToUse = false;
    private const float m_pressUseIntervalConst = 0.3f;
    private float m_pressUseIntervalMark = 0;
    /// <summary>
    /// Starts at the sentinel so no connector fill runs until UpdateConnecting arms the countdown.
    /// </summary>
    private float m_fillConnectingTimeMark = m_fillConnectingUnAbleTime;

    /// <summary>
    /// Created on first use by PlayStageVFX or PlayLevelVFX and stopped in OnPreDestroy;
    /// m_levelEffectIds holds the ids of slot effects so ClearLevelVFX can stop them.
    /// </summary>
    private PelroTo.VFX.BindVFXContainer m_vfxCont = null;
    private List<uint> m_levelEffectIds = new List<uint>();

    private static UIEventListener.VoidDelegate bot;

    /// <summary>
    /// Widget lookups use fixed hierarchy paths under Anchor/Offset and must finish before
    /// InitData, which writes to the found widgets and loads the model at m_wingModelPoint.
    /// </summary>
    protected override void OnStart()
    {
        Transform offset = NGUITools.FindChild(base.transform, "Anchor/Offset");

        Transform expRoot = NGUITools.FindChild(offset, "Left/Exp");
        m_wingModelPoint = NGUITools.FindChild(offset, "Left/WingModel");

        m_nowDetailedExp = NGUITools.FindChildComponent<UILabel>(expRoot, "ExpDislay/ExpDesc");
        m_nowDetailedExpProgress = NGUITools.FindChildComponent<UISprite>(expRoot, "ExpDislay/ExpProgress");
        m_expChange = NGUITools.FindChildComponent<UILabel>(expRoot, "Level_next/DisPlay");
        m_levelNowIcon = NGUITools.FindChildComponent<UISprite>(expRoot, "Level_now/Icon");
        m_levelNextIcon = NGUITools.FindChildComponent<UISprite>(expRoot, "Level_next/Icon");
        m_wingRing = NGUITools.FindChild(offset, "Left/WingRing");

        m_right = NGUITools.FindChild(offset, "Right");
        m_skillPanelPoint = NGUITools.FindChild(m_right, "SkillPoint");
        m_skillList = NGUITools.FindChild(m_skillPanelPoint, "SkillList");
        m_propList = NGUITools.FindChild(m_right, "PropList/Panel");
        m_itemList = NGUITools.FindChild(m_right, "ItemAdd/ListPoint");
        m_powerLabel = NGUITools.FindChildComponent<UILabel>(offset, "Left/WingPower");
        m_levelUpMoney = NGUITools.FindChildComponent<UILabel>(m_right, "MoneyCost/Num");

        m_addItemPoint = NGUITools.FindChild(m_right, "ItemAdd/PanelPoint");

        UIEventListener.Get(NGUITools.FindChild(m_right, "ItemAdd/Button").gameObject).onClick += OnClick_AddItem;
        UIEventListener.Get(NGUITools.FindChild(m_right, "ExpAdd/Button").gameObject).onClick += OnClick_AddExp;
        UIEventListener.Get(NGUITools.FindChild(m_right, "SkillPoint/SeeMore").gameObject).onClick += OnClick_SeeMoreSkill;
        // The close button removes this scene through UIManager, which leads to OnPreDestroy
        // closing the 3D camera and effects.
        UIEventListener.Get(NGUITools.FindChild(offset, "Close_Button").gameObject).onClick +=
        delegate(GameObject go)
        {
            Singleton<UIManager>.Instance.CloseScene(this, true);
        };

        InitData();
        LoadTexture();

        // The 3D camera stays open for the whole life of the panel and is closed again in
        // OnPreDestroy.
        Singleton<UIManager>.Instance.OpenCamera(Common.CameraType.ThreeD);

        // 填充字符串
        FillStr();
    }

    /// <summary>
    /// Sets the localized static texts: the title, the see-more caption and the cost caption.
    /// </summary>
    private void FillStr()
    {
        Transform offset = NGUITools.FindChild(base.transform, "Anchor/Offset");
        UILabel label_tit = NGUITools.FindChildComponent<UILabel>(offset, "Tittle");
        label_tit.text = TextManager.GetText_S(TextDef.WingPanel_Title);
        UILabel label_skill = NGUITools.FindChildComponent<UILabel>(offset, "Right/SkillPoint/SeeMore/Desc");
        label_skill.text = TextManager.GetText_S(TextDef.WingPanel_SeeMoreSkill);
        UILabel label_cost = NGUITools.FindChildComponent<UILabel>(offset, "Right/MoneyCost/Desc");
        label_cost.text = TextManager.GetText_S(TextDef.WingPanel_MoneyCost);
    }

    /// <summary>
    /// Undoes OnStart's camera request and stops every effect held by the container, then drops it.
    /// </summary>
    protected override void OnPreDestroy()
    {
        Singleton<UIManager>.Instance.CloseCamera(Common.CameraType.ThreeD);
        if (m_vfxCont != null)
        {
            m_vfxCont.StopAll();
            m_vfxCont = null;
        }
    }

    /// <summary>
    /// Maps an absolute wing level to a ring slot 1..12. Level 14 gives 14 % 12 = 2; level 24 gives
    /// 0, which becomes 12; a level whose row has exp -1 is forced to 12 so the full ring shows.
    /// </summary>
    private int GetDisLevel(int nowLevel)
    {
        int disLevel = nowLevel % m_ringLevelMax;

        Database.Wing wing = Database.Wing.Get(nowLevel);
        if (disLevel == 0 || (wing != null && wing.exp == -1))
        {
            disLevel = m_ringLevelMax;
        }

        return disLevel;
    }

    /// <summary>
    /// The load is async; the callback checks whether SinglePanelMgr still returns a wing panel. If
    /// it does, the background gets the texture and the texture is passed to AddDynaUsedTextures on
    /// that panel; if not, it is unloaded at once.
    /// </summary>
    private void LoadTexture()
    {
        string path = "Textures/UI/diamond_BG";
        TextureLoader.AsyncLoadTexture(path, delegate(UnityEngine.Object retObject)
        {
            Texture2D texture = retObject as Texture2D;
            WingPanel wingPanel = Singleton<SinglePanelMgr>.Instance.TryGetWingPanel();
            if (wingPanel != null)
            {
                UITexture BgTexture = NGUITools.FindChildComponent<UITexture>(base.transform, "Anchor/Offset/Background/Textbak");
                if (BgTexture != null && texture != null)
                    BgTexture.mainTexture = texture;
                wingPanel.AddDynaUsedTextures(texture);
            }
            else
                TextureLoader.UnloadTexture(ref texture);
        });
    }

    //技能列表 展开更多技能
    private void OnClick_SeeMoreSkill(GameObject go)
    {
        // Each click builds a new pop-up under the skill point. Its Mask closes it by destroying
        // the mask's parent; detaching first takes it out of the hierarchy at once, since Unity's
        // Destroy only takes effect at the end of the frame.
        GameObject panelGo = null;
        UnityEngine.Object prefab = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>(moreSkillPanelPath);
        if (prefab != null)
        {
            panelGo = UnityEngine.Object.Instantiate(prefab) as GameObject;
            Transform panelTran = panelGo.transform;
            panelTran.parent = this.m_skillPanelPoint;
            panelTran.localPosition = m_moreSkillPanelPos;
            panelTran.localScale = Vector3.one;

            //遮罩按钮绑事件   
            UIEventListener.Get(NGUITools.FindChild(panelTran, "Mask").gameObject).onClick = delegate(GameObject btn)
            {
                Transform t = btn.transform.parent;
                t.parent = null;
                UnityEngine.Object.Destroy(t.gameObject);
            };

            InitMoreSkillList(NGUITools.FindChild(panelTran, "Panel"));
        }
    }

    /// <summary>
    /// Gathers every distinct skill id over all Wing rows in key order, keeping first-seen order,
    /// then stacks one row per id in the pop-up.
    /// </summary>
    private void InitMoreSkillList(Transform parent)
    {
        //收集所有等级技能ID，不重复添加
        List<int> allSkillList = new List<int>();
        var keys = Database.Wing.GetKeys();
        
        for (int i = 0; i < keys.Count; i++)
        {
            Database.Wing wing = Database.Wing.Get(keys[i]);
            int skillId = 0;
            // A missing Wing row skips the inner loop, and an index whose TryGet fails adds
            // nothing.
            for (int j = 0; wing != null && j < wing.skillIds.GetArrayCount(); j++)
            {
                if (wing.skillIds.TryGet<int>(j, out skillId) && !allSkillList.Contains(skillId))
                {
                    allSkillList.Add(skillId);
                }
            }
        }

        for (int i = 0; i < allSkillList.Count; i++)
        {
            int skillID = allSkillList[i];
            GameObject item = null;
            UnityEngine.Object prefab = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>(skillPath);
            if (prefab != null)
            {
                item = UnityEngine.Object.Instantiate(prefab) as GameObject;
                Transform itemTran = item.transform;
                itemTran.parent = parent;

                // Row i is placed 100 units lower per index; i = 2 gives y 95 - 200 = -105.
                itemTran.localPosition = m_moreSkillInitPos - new Vector3(0, (float)m_skillDisPos.y * i, 0);
                itemTran.localScale = Vector3.one;

                NGUITools.FindChildComponent<UILabel>(itemTran, "Desc").width = skillShowWidth;

                InitSkillItem(item, skillID);
            }
        }
    }

    //添加道具
    private void OnClick_AddItem(GameObject go)
    {
        // Opens the item selection pop-up at a fixed spot under the right panel; both its
        // background and its Button close it. The chosen-item display also binds this handler, so
        // clicking it reopens the pop-up.
        GameObject panelGo = null;
        UnityEngine.Object prefab = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>(itemSelectPanelPath);
        if (prefab != null)
        {
            panelGo = UnityEngine.Object.Instantiate(prefab) as GameObject;
            Transform panelTran = panelGo.transform;
            panelTran.parent = this.m_right;
            panelTran.localPosition = new Vector3(237.6f, -50.3f, 0);
            panelTran.localScale = Vector3.one;

            //遮罩按钮绑事件
            UIEventListener.Get(NGUITools.FindChild(panelTran, "Bg").gameObject).onClick = OnClick_CloseSelectPanel;
            UIEventListener.Get(NGUITools.FindChild(panelTran, "Button").gameObject).onClick = OnClick_CloseSelectPanel;

            // A null exclusion list makes InitItemList add a cell for every item the current level
            // accepts.
            InitItemList(NGUITools.FindChild(panelTran, "Panel").gameObject, null);
        }
    }

    //关闭物品选择界面
    private void OnClick_CloseSelectPanel(GameObject go)
    {
        //设置当前选中的ID
        m_selectItemGo = null;
        UnityEngine.Object.Destroy(go.transform.parent.gameObject);
        SetSelectedItemToShow();
    }

    //选中给出的物品在选择界面上操作
    private void SetSelectedItemToShow()
    {
        // Clears the old display by walking children backward, because detaching a child shifts
        // the indices of those after it, then shows m_selectItemId with its bag count; if
        // ItemSet.SetItem returns null nothing more is set up.
        if (m_addItemPoint.childCount > 0)
        {
            for (int i = m_addItemPoint.childCount - 1; i >= 0; i--)
            {
                Transform goShow = m_addItemPoint.GetChild(i);
                goShow.parent = null;
                UnityEngine.Object.Destroy(goShow.gameObject);
            }
        }
        
        uint count = (uint)Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(m_selectItemId);
        GameObject item = ItemSet.SetItem(m_addItemPoint.gameObject, m_selectItemId, count);
        if (item != null)
        {
            // The 100 by 100 collider lets the shown item receive clicks, matching the collider
            // given to grid cells.
            item.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 0f);
            UnityUtils.RequireComponent<UIDragScrollView>(item);
            item.transform.localPosition = Vector3.zero;
            item.name = m_selectItemId.ToString();

            VisualWhenItemZeroOrOne(count, item.transform);
            UIEventListener.Get(item).onClick = OnClick_AddItem;
        }
    }

    //更新正在选中的物品数量
    public void UpdateSelectItemNum()
    {
        if (m_itemList.childCount > 0)
        {
            for (int i = 0; i < m_itemList.childCount; i++)
            {
                Transform tran = m_itemList.GetChild(i);
                Transform temItem = NGUITools.FindChild(tran, "Item");
                int itemId = (int)UICustomDataHolder.Get(temItem.gameObject).data;
                uint count = (uint)Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(itemId);
                VisualWhenItemZeroOrOne(count, tran);
                NGUITools.FindChildComponent<UILabel>(tran, "Item/Num").text = count.ToString();
            }
        }
    }

    //道具列表加载
    private void InitItemList(GameObject parent, List<int> existItemIdList)
    {
        bool hasItem = false;

        int nowLevel = Singleton<PanelLogicManager>.Instance.wingPanelLogic.nowLevel;
        Database.Wing wing = Database.Wing.Get(nowLevel);
        if (wing != null && wing.useItem != null)
        {
            int itemId = 0;
            for (int i = 0; i < wing.useItem.GetArrayCount(); i++)
            {
                if (wing.useItem.TryGet<int>(i, out itemId))
                {
                    //判断此道具是否已经被拖入
                    if (existItemIdList != null && existItemIdList.Contains(itemId))
                    {
                        continue;
                    }

                    hasItem = true;

                    GameObject bgGo = ItemSet.SetItemBg(parent, -1, 0, 0, ItemSet.LockState.NoLock);
                    // The cell background is named with the item id because UpdateUseItemList
                    // reads it back with int.TryParse to decide what to keep.
                    bgGo.name = itemId.ToString();
                    uint count = (uint)Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(itemId);
                    GameObject temItem = ItemSet.SetItem(bgGo, itemId, count);
                    if (temItem != null)
                    {
                        temItem.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 0f);
                        UnityUtils.RequireComponent<UIDragScrollView>(temItem);
                        temItem.name = "Item";
                        // The id is stored on the icon so the press handler and
                        // UpdateSelectItemNum can read it back without parsing names.
                        UICustomDataHolder.Get(temItem).data = itemId;

                        // When the grid is rebuilt, the item chosen before gets its highlight
                        // back.
                        if (m_selectItemId == itemId)
                        {
                            OnSelectState(temItem);
                        }

                        VisualWhenItemZeroOrOne(count, temItem.transform);

                        UIEventListener.Get(temItem).onPress = delegate(GameObject _go, bool isPress)
                        {
                            if (isPress)
                            {
                                if (_go != null)
                                {
                                    SelectItemToAddExp((int)UICustomDataHolder.Get(_go).data);
                                    OnSelectState(_go);

                                    m_isPressToUse = true;
                                    // The first repeat comes only after a full interval, so a
                                    // short tap uses one item.
                                    m_pressUseIntervalMark = m_pressUseIntervalConst;
                                }
                            }
                            else
                            {
                                m_isPressToUse = false;
                            }
                        };
                    }
                }
            }
        }

        // Layout is redone only when at least one new cell was added, but it then places every
        // child of the parent.
        if (hasItem)
        {
            ReSortItems(parent);
        }
    }

    /// <summary>
    /// Lays children out in a grid four wide with 98-unit spacing, rows going up in y; child 5
    /// gives i % 4 = 1 and i / 4 = 1, so it sits at (98, 98).
    /// </summary>
    private void ReSortItems(GameObject parent)
    {
        if (parent != null)
        {
            Transform temPanel = parent.transform;
            int count = temPanel.childCount;
            for (int i = 0; i < count; i++)
            {
                Transform temItemBg = temPanel.GetChild(i);

                temItemBg.localPosition = new Vector3((98 * (i % 4)), 98 * (i / 4), 0);
            }
        }
    }

    //选择了道具
    private bool SelectItemToAddExp(int itemId)
    {
        if (itemId != 0)
        {
            this.m_selectItemId = itemId;
            return AddExp();
        }

        return false;
    }

    /// <summary>
    /// Acts only for counts 0 and 1; larger counts keep the label as ItemSet.SetItem left it. The
    /// label is searched as "Item/Num" for grid cells and as "Num" for a bare item.
    /// </summary>
    private void VisualWhenItemZeroOrOne(uint num, Transform temp)
    {
        if (temp != null)
        {
            if (num == 0 || num == 1)
            {
                UILabel numLabel = null;
                numLabel = NGUITools.FindChildComponent<UILabel>(temp.transform, "Item/Num");
                if (numLabel == null)
                {
                    numLabel = NGUITools.FindChildComponent<UILabel>(temp.transform, "Num");
                }

                //设置状态一直为显示个数，无论物品个数是否大于1
                numLabel.enabled = true;
                numLabel.text = num.ToString();
            }
        }
    }

    //选中转态
    private void OnSelectState(GameObject item)
    {
        if (item != null && item != this.m_selectItemGo)
        {
            if (this.m_selectItemGo != null)
            {
                GameObject oldSelectBg = NGUITools.FindChild(m_selectItemGo.transform.parent, "SelectBg").gameObject;
                if (oldSelectBg != null)
                {
                    oldSelectBg.gameObject.SetActive(false);
                }
            }

            GameObject newSelectBg = NGUITools.FindChild(item.transform.parent, "SelectBg").gameObject;
            if (newSelectBg != null)
            {
                newSelectBg.gameObject.SetActive(true);
            }

            this.m_selectItemGo = item;
        }
    }

    //主界面增加经验按钮
    private void OnClick_AddExp(GameObject go)
    {
        AddExp();
    }

    /// <summary>
    /// Checks run in order: max level, current Wing row, a chosen item, the item row and the
    /// player's level against the item level, money for the cost, then one of the item in the bag.
    /// Only when all pass is the message sent; the return value stops hold-to-use in UpdatePressUse
    /// when nothing was sent.
    /// </summary>
    private bool AddExp()
    {
        bool toSend = false;

        if (m_isMax)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.WingPanel_LevelMax), null);
            return toSend;
        }

        Database.Wing wing = Database.Wing.Get(Singleton<PanelLogicManager>.Instance.wingPanelLogic.nowLevel);
        if (wing != null)
        {
            //判断选中道具ID是否存在
            if (m_selectItemId == 0)
            {
                ButtonInformation btn = new ButtonInformation();
                btn.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                string str = TextManager.GetText_S(TextDef.WingPanel_NoItemSelected);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, str, btn);
                return toSend;
            }

            Database.Item itemData = Database.Item.Get(m_selectItemId);
            if (itemData != null)
            {
                //等级不足 
                if (itemData.level > LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level))
                {
                    ButtonInformation btn = new ButtonInformation();
                    btn.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                    string str = TextManager.GetText_S(TextDef.WingPanel_ItemLevelLimit);
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, str, btn);
                    return toSend;
                }
            }
            else
            {
                ButtonInformation btn = new ButtonInformation();
                btn.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                string str = TextManager.GetText_S(TextDef.WingPanel_ItemNotExist);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, str, btn);
                return toSend;
            }

            // A true result from CheckItemAndJump ends the attempt without sending; money is
            // checked against the current level's cast_money before the item count.
            if (ItemJumpPanel.CheckItemAndJump(wealthType, wing.cast_money, UIPanelName.WingPanel))
            {
                return toSend;
            }

            //是否可以使用增加翅膀翅膀
            else if (ItemJumpPanel.CheckItemAndJump(m_selectItemId, needItemNum, UIPanelName.WingPanel))
            {
                return toSend;
            }
            else//可以使用
            {
                // Only the chosen item id goes in the message.
                U2GS_WingRise send = new U2GS_WingRise();
                send.m_itemID = (uint)m_selectItemId;
                Networker.Instance.SendMessage(send);
                toSend = true;
            }
        }

        return toSend;
    }

    /// <summary>
    /// Reads the skill id stored by InitSkillItem on the clicked row and opens the skill detail
    /// panel for it.
    /// </summary>
    private void OnClick_SkillTip(GameObject go)
    {
        int skillId = (int)UICustomDataHolder.Get(go).data;
        SkillDetailPanel.Open(skillId, TextManager.GetText_S(TextDef.Help_Skill), go, 0);
    }

    /// <summary>
    /// WingPos runs first so the model position is ready when UpdateLevel loads the model. InitAll
    /// draws the ring and experience, then UpdateLevel with isInit true skips the step animation
    /// but fills the lists, cost, model and item grid.
    /// </summary>
    private void InitData()
    {
        WingPos();

        int level = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.WingLevel);
        InitAll(level);
        UpdateLevel(level, true);
    }

    /// <summary>
    /// Converts the UI model anchor into a position for the 3D camera, using the anchor's local z
    /// as depth, and writes it into m_wingModelPos.
    /// </summary>
    private void WingPos()
    {
        UIHelps.GetGameObjectPositionFromUICameraToTagCamera
        (
            m_wingModelPoint.gameObject,
            Singleton<UIManager>.Instance.camera,
            Singleton<UIManager>.Instance.Camera3D,
            ref m_wingModelPos,
            m_wingModelPoint.localPosition.z
        );
    }

    /// <summary>
    /// Stops recorded slot effects, redraws the ring from scratch, sets the level icons and an
    /// experience text for the level, then shows the stored experience.
    /// </summary>
    private void InitAll(int level)
    {
        ClearLevelVFX();
        InitFillWingRing(level);

        int nowExp = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_WingExp);

        UpdateLevelDetail(GetDisLevel(level), level);

        UpdateExp(nowExp, level);
    }

    /// <summary>
    /// Slots below the current ring slot are lit white, filled and given an effect; the current
    /// slot and later ones are grey and empty. Level 15 gives slot 3, so slots 1 and 2 are lit. The
    /// active fill and connector then point at the current slot.
    /// </summary>
    private void InitFillWingRing(int nowLevel)
    {
        int disLevel = GetDisLevel(nowLevel);
        for (int i = 1; i <= m_ringLevelMax; i++)
        {
            UISprite icon = NGUITools.FindChildComponent<UISprite>(m_wingRing, string.Format(slotStr, i, iconPath));

            UISprite bg = NGUITools.FindChildComponent<UISprite>(m_wingRing, string.Format(slotStr, i, slotPath));
            UISprite connection = NGUITools.FindChildComponent<UISprite>(m_wingRing, string.Format(connctingStr, i, expPath));
            if (bg != null && connection != null && icon != null)
            {
                if (i < disLevel)
                {
                    icon.color = Color.white;
                    bg.fillAmount = 1f;
                    connection.fillAmount = 1f;
                    PlayLevelVFX(icon.transform);
                }
                else
                {
                    icon.color = Color.gray;
                    bg.fillAmount = 0f;
                    connection.fillAmount = 0f;
                }
            }
        }

        //当前经验填充的区域
        m_fillLevelSprite = NGUITools.FindChildComponent<UISprite>(m_wingRing, string.Format(slotStr, disLevel, slotPath));
        // Connector of the current slot; UpdateConnecting later snaps it full and picks the next
        // one to animate.
        m_connectingSprite = NGUITools.FindChildComponent<UISprite>(m_wingRing, string.Format(connctingStr, disLevel, expPath));
    }


    /// <summary>
    /// There are three paths: first build, which only refreshes; a level that lands on ring slot 1,
    /// such as going from 12 to 13, which redraws the whole ring and plays the stage effect; and
    /// any other rise, which lights one more slot and animates its connector.
    /// </summary>
    public void UpdateLevel(int nowLevel, bool isInit = false)
    {
        int disLevel = GetDisLevel(nowLevel);
        Database.Wing wing = Database.Wing.Get(nowLevel);

        if (!isInit && IsNewStage(disLevel) && !IsWingMax(wing))
        {
            InitAll(nowLevel);
            //阶段化VFX处理
            PlayStageVFX();
        }
        else if(!isInit)
        {
            UpdateConnecting(wing, disLevel);
            UpdateLevelDetail(disLevel, nowLevel);
        }
        
        UpdateStageDesc(wing);
        UpdateGetSkillList(wing);
        UpdateGetPropList(wing);
        UpdateMoney(nowLevel);
        UpdateWingModel(wing);
        UpdateUseItemList(wing);
        // At max, the fills and texts set above are replaced with the full state.
        if (IsWingMax(wing))
        {
            WingMaxDisplay(isInit);
        }

        UpdateWingPower(nowLevel);
    }

    /// <summary>
    /// Plays the stage effect once on the model anchor in the UI layer; its id is not recorded, so
    /// ClearLevelVFX does not stop it.
    /// </summary>
    private void PlayStageVFX()
    {
        if (m_wingModelPoint != null)
        {
            if (m_vfxCont == null)
            {
                m_vfxCont = new PelroTo.VFX.BindVFXContainer();
            }

            m_vfxCont.Play(stageEffectPath, false, m_wingModelPoint, null, LayerUtils.UI);
        }
    }

    /// <summary>
    /// Plays the slot effect on the given transform and records its id for ClearLevelVFX.
    /// </summary>
    private void PlayLevelVFX(Transform trans)
    {
        if (trans != null)
        {
            if (m_vfxCont == null)
            {
                m_vfxCont = new PelroTo.VFX.BindVFXContainer();
            }

            m_levelEffectIds.Add( m_vfxCont.Play(levelEffectPath, false, trans, null, LayerUtils.UI) );
        }
    }

    /// <summary>
    /// Stops every recorded slot effect before the ring is redrawn.
    /// </summary>
    private void ClearLevelVFX()
    {
        if (m_vfxCont != null)
        {
            for (int i = 0; i < m_levelEffectIds.Count; i++)
                m_vfxCont.Stop(m_levelEffectIds[i]); 
        }
    }

    /// <summary>
    /// Ends hold-to-use; called when the cell of the chosen item is removed from the grid.
    /// </summary>
    private void ReSetPress()
    {
        m_isPressToUse = false;
    }

    /// <summary>
    /// Power comes from the Battlepower row keyed by wing level; with no row the label keeps its
    /// old text.
    /// </summary>
    private void UpdateWingPower(int nowLevel)
    {
        Database.Battlepower powerData = Database.Battlepower.Get(nowLevel);
        if (powerData != null)
        {
            m_powerLabel.text = string.Format( TextManager.GetText_S(TextDef.WingPanel_Power), powerData.wingpower);
        }
    }

    /// <summary>
    /// exp -1 marks the final level; a missing row does not count as max.
    /// </summary>
    private bool IsWingMax(Database.Wing wing)
    {
        return wing != null && wing.exp == -1;
    }

    /// <summary>
    /// Slot 1 means the level has just passed a multiple of twelve, such as 13 or 25.
    /// </summary>
    private bool IsNewStage(int disLevel)
    {
        return disLevel == 1;
    }

    /// <summary>
    /// Sets m_isMax and shows full bars, "MAX" and no cost. On first build it lights the last
    /// connector and plays the slot effect; on a live rise it plays the stage effect instead.
    /// </summary>
    private void WingMaxDisplay(bool isInit)
    {
        m_isMax = true;
        this.m_fillLevelSprite.fillAmount = 1;
        this.m_nowDetailedExpProgress.fillAmount = 1;
        this.m_nowDetailedExp.text = "MAX";
        this.m_levelUpMoney.text = "-/-";

        UISprite icon = NGUITools.FindChildComponent<UISprite>(m_fillLevelSprite.transform.parent, iconPath);
        icon.color = Color.white;

        if (isInit)
        {
            UISprite connection = NGUITools.FindChildComponent<UISprite>(m_wingRing, string.Format(connctingStr, m_ringLevelMax, expPath));
            connection.fillAmount = 1f;
            PlayLevelVFX(m_fillLevelSprite.transform);
        }
        else
        {
            PlayStageVFX();
        }
    }

    /// <summary>
    /// Walks the grid backward, removing cells whose name is not a number or whose id the level no
    /// longer accepts, and collects the rest. InitItemList then adds only missing cells. If the
    /// chosen item's cell goes, hold-to-use stops, but m_selectItemId is kept.
    /// </summary>
    private void UpdateUseItemList(Database.Wing wing)
    {
        if (m_itemList != null && wing != null)
        {
            List<int> existList = new List<int>();

            for (int i = m_itemList.childCount - 1; i >= 0; i--)
            {
                Transform tem = m_itemList.GetChild(i);

                int temItemId = 0;

                if (!int.TryParse(tem.name, out temItemId) || !wing.ContainUseItem(temItemId))
                {
                    if (m_selectItemId == temItemId)
                    {
                        ReSetPress();
                    }

                    tem.parent = null;
                    UnityEngine.Object.Destroy(tem.gameObject);
                }
                else
                {
                    existList.Add(temItemId);
                }
            }

            InitItemList(m_itemList.gameObject, existList);
        }
    }

    /// <summary>
    /// Reloads only when the model id changes, unloading the old model first. The prefab is placed
    /// under the anchor's parent at scale 360, at m_wingModelPos, on the UIRole layer.
    /// m_wingModelIndex is updated before the asset check, so a missing prefab is not retried for
    /// the same id.
    /// </summary>
    private void UpdateWingModel(Database.Wing wing)
    {
        if (wing != null)
        {
            if (this.m_wingModelIndex != 0 && this.m_wingModelIndex == wing.model)
                return;

            this.m_wingModelIndex = wing.model;
            if (m_wingModel != null)
            {
                m_wingModel.parent = null;
                GameAssetsLoader.Unload(ref m_wingModel);
            }

            string wingPath = RoleLoader.EntityInfo.GetWingResourcePath( this.m_wingModelIndex );

            if (ResourcesUtils.ExistAsset(wingPath, ".prefab"))
            {
                ResHolder res = GameAssetsLoader.LoadModelFromFile(wingPath);
                if (res)
                {
                    Transform wingTrans = (Transform)res;
                    m_wingModel = wingTrans;
                    wingTrans.parent = this.m_wingModelPoint.parent;
                    wingTrans.localScale = new Vector3(360, 360, 360);
                    wingTrans.position = m_wingModelPos;
                    wingTrans.localEulerAngles = m_wingModelAngles;
                    NGUITools.SetLayer(wingTrans.gameObject, LayerUtils.UIRole);

                    //播放权播动画
                    Animation ani = wingTrans.GetComponent<Animation>();
                    if (ani != null && ani.GetClip(m_wingModelAniName) != null)
                    {
                        ani.Play(m_wingModelAniName);
                        ani.wrapMode = WrapMode.Loop;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resets the experience text to 0 over the level's need and sets the current and next icons,
    /// wrapping past 12; slot 12 gives next 13, which becomes 1.
    /// </summary>
    private void UpdateLevelDetail(int disLevel, int nowLevel)
    {
        Database.Wing wing = Database.Wing.Get(nowLevel);
        if (wing != null)
        {
            UpdateNowExp(0, wing.exp);
            m_levelNowIcon.spriteName = string.Format(startSignPath, disLevel);

            int temDisLevel = disLevel + 1;
            m_levelNextIcon.spriteName = string.Format(startSignPath, temDisLevel <= m_ringLevelMax ? temDisLevel : temDisLevel - m_ringLevelMax);
        }
    }

    private void UpdateStageDesc(Database.Wing wing)
    {
        if (wing != null)
        {
            UILabel labelDesc = NGUITools.FindChildComponent<UILabel>(base.transform, "Anchor/Offset/Left/WingLevel");
            // The label shows the row's shownumber field, not the raw level.
            labelDesc.text = string.Format(TextManager.GetText_S(TextDef.WingPanel_WingLevel), wing.shownumber);
        }
    }

    /// <summary>
    /// Reuses existing rows. With more skills than rows, it fills the existing rows and creates the
    /// rest at stepped positions; otherwise it fills the first dataCount rows and hides the others.
    /// Rows are never destroyed, and an index whose TryGet fails leaves its row untouched.
    /// </summary>
    private void UpdateGetSkillList(Database.Wing wing)
    {
        if (wing != null && wing.skillIds != null)
        {
            int dataCount = wing.skillIds.GetArrayCount();
            int listCount = m_skillList.childCount;
            int skillId = 0;

            if (dataCount > listCount)
            {
                for (int i = 0; i < dataCount; i++)
                {
                    if (wing.skillIds.TryGet<int>(i, out skillId))
                    {
                        if (i < listCount)
                        {
                            Transform tran = m_skillList.GetChild(i);
                            tran.gameObject.SetActive(true);
                            InitSkillItem(tran.gameObject, skillId);
                        }
                        else
                        {
                            GameObject item = null;
                            UnityEngine.Object prefab = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>(skillPath);
                            if (prefab != null)
                            {
                                item = UnityEngine.Object.Instantiate(prefab) as GameObject;
                                Transform itemTran = item.transform;
                                itemTran.parent = m_skillList;
                                itemTran.localPosition = m_skillInitPos - new Vector3(0, m_skillDisPos.y * i, 0);
                                itemTran.localScale = Vector3.one;

                                InitSkillItem(item, skillId);
                            }
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < listCount; i++)
                {
                    if (i < dataCount)
                    {
                        Transform tran = m_skillList.GetChild(i);
                        tran.gameObject.SetActive(true);

                        if (wing.skillIds.TryGet<int>(i, out skillId))
                        {
                            InitSkillItem(tran.gameObject, skillId);
                        }
                    }
                    else
                    {
                        m_skillList.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stores the skill id on the row for OnClick_SkillTip, then fills name, description and icon
    /// from SkillManager; an unknown skill leaves the old texts.
    /// </summary>
    private void InitSkillItem(GameObject go, int skillId)
    {
        if (go != null)
        {
            UICustomDataHolder.Get(go).data = skillId;
            Transform tran = go.transform;
            SkillProtoClient skillData = Singleton<SkillManager>.Instance.GetSkillProto((uint)skillId);
            if (skillData != null)
            {
                NGUITools.FindChildComponent<UILabel>(tran, "Name").text = skillData.m_skillName;
                NGUITools.FindChildComponent<UILabel>(tran, "Desc").text = skillData.m_skillDesc;
                UIResourPath.SetAllIcon(ResourceType.Skill, NGUITools.FindChildComponent<UISprite>(tran, "Icon/Skill_Icon"), skillData.m_skillIcon);
            }
        }
    }

    /// <summary>
    /// Same reuse pattern as the skill list, over addProperty entries that are each a DataTable.
    /// </summary>
    private void UpdateGetPropList(Database.Wing wing)
    {
        if (wing != null && wing.addProperty != null)
        {
            int dataCount = wing.addProperty.GetArrayCount();
            int listCount = m_propList.childCount;

            Common.DataTable item;
            if (dataCount > listCount)
            {
                for (int i = 0; i < dataCount; i++)
                {
                    if (wing.addProperty.TryGet<DataTable>(i, out item))
                    {
                        if (i < listCount)
                        {
                            Transform tran = m_propList.GetChild(i);
                            tran.gameObject.SetActive(true);
                            InitPropItem(tran.gameObject, item);
                        }
                        else
                        {
                            GameObject go = null;
                            UnityEngine.Object prefab = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>(propPath);
                            if (prefab != null)
                            {
                                go = UnityEngine.Object.Instantiate(prefab) as GameObject;
                                Transform goTran = go.transform;
                                goTran.parent = m_propList;
                                goTran.localPosition = m_propInitPos - new Vector3(0, m_propDisPos.y * i, 0);
                                goTran.localScale = Vector3.one;

                                InitPropItem(go, item);
                            }
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < listCount; i++)
                {
                    if (i < dataCount)
                    {
                        Transform tran = m_propList.GetChild(i);
                        tran.gameObject.SetActive(true);

                        if (wing.addProperty.TryGet(i, out item))
                        {
                            InitPropItem(tran.gameObject, item);
                        }
                    }
                    else
                    {
                        m_propList.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each entry is read as [property id, value, type]. Type 0 shows a flat value; any other type
    /// divides by 100 and shows a percent, so 250 becomes "+ 2.5%". The row is named by property
    /// id, re-parented to m_propList and given its layer.
    /// </summary>
    private void InitPropItem(GameObject go, Common.DataTable item)
    {
        int basePropId;
        int value;
        int ptype;
        if (go != null && item != null && item.TryGet<int>(0, out basePropId) && item.TryGet<int>(1, out value) && item.TryGet<int>(2, out ptype))
        {
            go.name = basePropId.ToString();
            go.transform.parent = m_propList;
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.layer = m_propList.gameObject.layer;

            Database.BattlePropInfo propInfo = Database.BattlePropInfo.Get(basePropId);
            if (propInfo != null)
            {
                NGUITools.FindChildComponent<UILabel>(go.transform, "Desc").text = propInfo.desc;
                UILabel valueLabel = NGUITools.FindChildComponent<UILabel>(go.transform, "Value");
                if (ptype == 0)
                {
                    valueLabel.text = string.Format("+ {0}", value);
                }
                else
                {
                    valueLabel.text= string.Format("+ {0}%", value/100f);
                }
            }
        }
    }

    /// <summary>
    /// Fills the previous active slot, lights its icon and plays its effect, then makes the new
    /// slot active. The old connector snaps full; the new one is slot 12's at max, slot disLevel -
    /// 1's otherwise, and unchanged for slot 1. Finally arms the 0.5-second fill in Update.
    /// </summary>
    private void UpdateConnecting(Database.Wing wing, int disLevel)
    {
        //当前连线图先设置满
        if (m_fillLevelSprite != null)
        {
            m_fillLevelSprite.fillAmount = 1f;
            PlayLevelVFX(m_fillLevelSprite.transform);

            UISprite icon = NGUITools.FindChildComponent<UISprite>(m_fillLevelSprite.transform.parent, iconPath);
            icon.color = Color.white;
        }

        //下一个需要填充的区域，即将填充的等级所需要经验填充的位置
        m_fillLevelSprite = NGUITools.FindChildComponent<UISprite>(m_wingRing, string.Format(slotStr, disLevel, slotPath));
        m_connectingSprite.fillAmount = 1f;
        //翅膀满级情况
        if (IsWingMax(wing))
        {
            m_connectingSprite = NGUITools.FindChildComponent<UISprite>(m_wingRing, string.Format(connctingStr, m_ringLevelMax, expPath));
        }
        else if (disLevel > 1)
        {
            m_connectingSprite = NGUITools.FindChildComponent<UISprite>(m_wingRing, string.Format(connctingStr, disLevel - 1, expPath));
        }

        m_fillConnectingTimeMark = m_fillConnectingTime;
    }

    /// <summary>
    /// Shows the given level's cast_money with wealth type -2, the same type AddExp checks before
    /// sending.
    /// </summary>
    public void UpdateMoney(int level)
    {

        Database.Wing wing = Database.Wing.Get(level);
        if (wing != null)
        {
            UILabelTool.SetMaterial(this.m_levelUpMoney, wealthType, wing.cast_money);
        }
    }

    /// <summary>
    /// Ignored at max; otherwise updates the text, the bar and the active slot from the level's
    /// required experience.
    /// </summary>
    public void UpdateExp(int nowExp, int winglevel)
    {
        if (m_isMax)
            return;

        Database.Wing wing = Database.Wing.Get(winglevel);

        if (wing != null)
        {
            int levelExp = wing.exp;

            UpdateNowExp(nowExp, levelExp);

            UpdeteRingExp(nowExp, levelExp);
        }
    }

    /// <summary>
    /// Signs are written with a space; -30 becomes "- 30". Both tweens are reset and replayed over
    /// 0.3 seconds, the hold-to-use interval, and the text is cleared when the scale tween
    /// finishes.
    /// </summary>
    public void ShowExpChange(int disExp)
    {
        this.m_expChange.text = disExp < 0 ? string.Format("- {0}", Math.Abs(disExp)) : string.Format("+ {0}", disExp);
        TweenPosition tweenPosition = NGUIMonoBehaviour.GetComponent<TweenPosition>(m_expChange);
        tweenPosition.ResetToBeginning();
        tweenPosition.from = Vector3.zero;
        tweenPosition.to = m_expChangeToPos;
        tweenPosition.duration = m_pressUseIntervalConst;
        tweenPosition.PlayForward();

        TweenScale tweenScale = NGUIMonoBehaviour.GetComponent<TweenScale>(m_expChange);
        tweenScale.ResetToBeginning();
        tweenScale.from = Vector3.one;
        tweenScale.to = m_expChangeToScale;
        tweenScale.duration = m_pressUseIntervalConst;
        tweenScale.PlayForward();
        tweenScale.onFinished.Add(new EventDelegate(ShowExpChangeFinish));

    }

    private void ShowExpChangeFinish()
    {
        this.m_expChange.text = string.Empty;
    }

    /// <summary>
    /// The ratio is clamped to 0..1; 30 of 120 gives 0.25. At max, exp -1 gives a negative ratio
    /// and 0, but WingMaxDisplay then replaces it.
    /// </summary>
    private void UpdateNowExp(int nowExp, int levelExp)
    {
        m_nowDetailedExp.text = string.Format("{0}/{1}", nowExp, levelExp);
        m_nowDetailedExpProgress.fillAmount = Mathf.Clamp((float)nowExp / (float)levelExp, 0, 1);
    }

    /// <summary>
    /// Fills the active ring slot with the same clamped ratio as the bar.
    /// </summary>
    private void UpdeteRingExp(int nowExp, int levelExp)
    {
        if (m_fillLevelSprite != null)
        {
            m_fillLevelSprite.fillAmount = Mathf.Clamp((float)nowExp / (float)levelExp, 0, 1);
        }
    }

    /// <summary>
    /// Counts down from 0.5 and sets fill to elapsed over 0.5; after 0.2 seconds the mark is 0.3,
    /// so fill is (0.5 - 0.3) / 0.5 = 0.4. At zero or below the fill snaps to 1 and the mark
    /// returns to the sentinel; hold-to-use then runs every frame.
    /// </summary>
    void Update()
    {
        if (m_fillConnectingTimeMark != m_fillConnectingUnAbleTime)
        {
            if (m_fillConnectingTimeMark > 0)
            {
                if (m_connectingSprite != null)
                {
                    m_fillConnectingTimeMark -= Time.deltaTime;

                    m_connectingSprite.fillAmount = Mathf.Clamp((m_fillConnectingTime - m_fillConnectingTimeMark) / m_fillConnectingTime, 0, 1);
                }
            }
            else
            {
                m_connectingSprite.fillAmount = 1f;
                m_fillConnectingTimeMark = m_fillConnectingUnAbleTime;
            }
        }

        UpdatePressUse();
    }

    /// <summary>
    /// While held with an item chosen, counts down and retries when the interval ends; a failed
    /// try, such as lacking items or money, ends the hold. Holding for one second sends at press
    /// and again at about 0.3, 0.6 and 0.9 seconds.
    /// </summary>
    private void UpdatePressUse()
    {
        if (m_isPressToUse && m_selectItemId != 0)
        {
            if (m_pressUseIntervalMark > 0)
            {
                m_pressUseIntervalMark -= Time.deltaTime;
            }
            else
            {
                if(!SelectItemToAddExp(m_selectItemId))
                    m_isPressToUse = false;
                
                m_pressUseIntervalMark = m_pressUseIntervalConst;
            }
        }
    }
}
