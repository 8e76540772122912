/*
 * Drives the NPC store window. Awake finds the widgets, hooks the buttons, copies the local
 * player's Gold and BindGold into two labels and subscribes to attribute changes. ShopPropItem
 * fills the grid after SetParameters and calls ShowPropInfo whenever a cell is selected. That call
 * sets the current item, unit price and the cap m_maxNum, and the add, minus, max and drag
 * handlers keep the count m_curNum between 1 and that cap. Update repeats add or minus while a
 * button is held, and it closes the window once the player is more than maxDis from the NPC.
 * Buying opens a confirm dialog, and its Yes button sends the item id, NPC code and count.
 */
using System;
using UnityEngine;
using Network.Messages;
using Network;
using PelnoTra;
using System.Collections.Generic;
using Goods;

public class NPCShopPanel : UIScene
{
    /// <summary>
    /// Distance in world units, compared with Vector3.Distance in ChangeDistance. Beyond it the
    /// panel closes.
    /// </summary>
    private const float maxDis = 3f;
    /// <summary>
    /// npc and localPlayer start null and are filled lazily by ChangeDistance once m_npcCode is
    /// known.
    /// </summary>
    private Npc npc;
    private LocalPlayer localPlayer;

    private Transform m_offset;
    private UILabel m_npcName;        //NPC名字
    private ShopPropItem propItem;            //道具列表
    private UILabel m_coin;           //铜钱？
    /// <summary>
    /// Holds the BindGold amount: both InitializeWealth and OnWealthChange write BindGold here.
    /// SetMaxNum parses it back.
    /// </summary>
    private UILabel m_diamond;        //绑定钻石
    protected Transform buyInfor;          //购买信息区
    private UILabel m_needMoney;      //需要的花费
    private UISprite m_moneyBg;       //货币背景
    private GameObject m_buyNum;      //购买数量
    private UILabel m_buyNumLabl;
    private GameObject m_addButton;   //增加数量按钮
    private GameObject m_minusButton; //减少数量按钮
    private GameObject m_maxButton;   //最大数量按钮
    private GameObject m_buyButton;   //购买按钮
    private GameObject m_closeButton; //关闭按钮
    protected Transform showMessage;       //道具描述说明区
    private UILabel m_itemDescribe;   //物品描述
    protected UILabel m_itemName;          //道具名称
    private UISprite m_itemPic;       //道具图标
    private UISprite m_picQuality;
    private UISprite m_picQualityBg;
    private UISprite m_nameBg;
    private UILabel m_type;           //物品类型
    private UILabel m_level;          //物品等级

    private UISprite m_addButtonSpr;
    private UISprite m_minusButtonSpr;
    private UISprite m_maxButtonSpr;
    private BoxCollider m_addButtonBox;
    private BoxCollider m_minusButtonBox;
    private BoxCollider m_maxButtonBox;
    private UILabel m_maxButtonLabel;

    protected LookInfoItem m_curItem;
    /// <summary>
    /// The selected item's maxAmount from the item table. It is kept so that OnWealthChange can
    /// recompute the cap without the database row.
    /// </summary>
    private int itemMaxCount;
    private ulong m_npcCode;
    /// <summary>
    /// Upper bound for m_curNum. After SetMaxNum it is at least 1, and equipment always gets 1.
    /// </summary>
    protected int m_maxNum;
    protected int m_curNum;
    /// <summary>
    /// Unit price from the server entry. The cost shown is m_curNum * m_price.
    /// </summary>
    protected uint m_price;
    /// <summary>
    /// Time of the last press or release on add or minus. ChangeBuyNum measures how long the button
    /// has been held from this value.
    /// </summary>
    private float curTime;
    /// <summary>
    /// Time of the last auto-repeat step. It spaces the steps 0.1 s apart, then about one step per
    /// frame.
    /// </summary>
    private float chanegTime;
    protected bool addIsPress, minusIsPress;
    /// <summary>
    /// Starts true so that the first HideBtn call with a cap of 1 actually greys the buttons. With
    /// a cap above 1, that first call changes nothing and the prefab look stays.
    /// </summary>
    private bool isShowBtn = true;
    /// <summary>
    /// 初始化
    /// </summary>
    protected void Awake()
    {
        // The child paths are fixed by the prefab. FindChild gives null for a missing path, and
        // the following .gameObject or GetComponent call then throws.
        m_offset = transform.FindChild("Anchor/Offset");
        m_closeButton = m_offset.FindChild("CloseButton").gameObject;
        propItem = m_offset.FindChild("Package/Panel/Sprite").GetComponent<ShopPropItem>();
        m_npcName = m_offset.FindChild("Background/NPCName").GetComponent<UILabel>();
        m_coin = m_offset.FindChild("Money/Coin").GetComponent<UILabel>();
        m_diamond = m_offset.FindChild("Money/Diamond").GetComponent<UILabel>();
        buyInfor = m_offset.FindChild("BuyInfo");
        m_addButton = buyInfor.FindChild("AddButton").gameObject;
        m_buyButton = buyInfor.FindChild("BuyButton").gameObject;
        m_minusButton = buyInfor.FindChild("MinusButton").gameObject;
        m_maxButton = buyInfor.FindChild("MaxButton").gameObject;
        m_buyNum = buyInfor.FindChild("BuyNum").gameObject;
        m_buyNumLabl = m_buyNum.transform.GetComponent<UILabel>();
        m_needMoney = buyInfor.FindChild("NeedMoney").GetComponent<UILabel>();
        m_moneyBg = m_needMoney.transform.FindChild("BG").GetComponent<UISprite>(); 
        showMessage = m_offset.FindChild("ShowMessage");
        m_itemDescribe = showMessage.FindChild("Describe").GetComponent<UILabel>();
        m_itemName = showMessage.FindChild("Name").GetComponent<UILabel>();
        m_nameBg = showMessage.FindChild("Name/BG").GetComponent<UISprite>();
        m_itemPic = showMessage.FindChild("Picture").GetComponent<UISprite>();
        m_picQuality = showMessage.FindChild("Picture/Quality").GetComponent<UISprite>();
        m_picQualityBg = showMessage.FindChild("Picture/QualityBG").GetComponent<UISprite>();

        m_type = showMessage.FindChild("Type").GetComponent<UILabel>();
        m_level = showMessage.FindChild("Level").GetComponent<UILabel>();

        m_addButtonSpr = m_addButton.GetComponent<UISprite>();
        m_minusButtonSpr = m_minusButton.GetComponent<UISprite>();
        m_maxButtonSpr = m_maxButton.GetComponent<UISprite>();

        m_addButtonBox = m_addButton.GetComponent<BoxCollider>();
        m_minusButtonBox = m_minusButton.GetComponent<BoxCollider>();
        m_maxButtonBox = m_maxButton.GetComponent<BoxCollider>();
        m_maxButtonLabel = m_maxButton.transform.FindChild("Label").GetComponent<UILabel>();

        UIEventListener.Get(m_closeButton).onClick += OnClick_Close;
        // Add and minus listen to onPress rather than onClick, because they need both the press
        // and the release to support holding.
        UIEventListener.Get(m_addButton).onPress += OnClick_Add;
        UIEventListener.Get(m_minusButton).onPress += OnClick_Minus;
        UIEventListener.Get(m_maxButton).onClick += OnClick_Max;
        UIEventListener.Get(m_buyButton).onClick += OnClick_Buy;
        UIEventListener.Get(m_buyNum).onDrag += OnDrag_BuyNum;

        // Gives the grid a back reference so that selecting a cell can call ShowPropInfo on this
        // panel.
        propItem.SetNPCShopPanel = this;

        // At this point no item is chosen, so m_curNum and m_price are still 0 and both labels
        // show 0.
        ShowMoneyNum();

        // The wealth labels must be filled before any item is selected, because SetMaxNum reads
        // the player's wealth from these label texts.
        InitializeWealth();

        GetBroadcast();

        SetName();
    }

    protected void Update()
    {
        // Both calls run every frame. Each does nothing unless its pressed flag is set.
        ChangeBuyNum(addIsPress, true);
        ChangeBuyNum(minusIsPress, false);

        ChangeDistance();
    }

    /// <summary>
    /// 设置名字
    /// </summary>
    protected void SetName()
    {
        // Writes to the same label as m_npcName, using fixed localized storekeeper text rather
        // than a per-NPC name.
        m_offset.FindChild("Background/NPCName").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.SYS_STOREKEEPER);
        m_buyButton.transform.FindChild("Name").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.SYS_YES);
    }

    /// <summary>
    /// 获取显示内容
    /// </summary>
    protected void GetBroadcast()
    {
        // Paired with the removal in OnPreDestroy. Without it, the signal would keep calling into
        // a destroyed panel.
        Game.Sig.property.slot_AttributeChange_int += OnWealthChange;
    }

    protected override void OnPreDestroy()
    {
        Game.Sig.property.slot_AttributeChange_int -= OnWealthChange;
    }

    /// <summary>
    /// 设置商店参数
    /// </summary>
    /// <param name="npcId">用于查表的Npc编号</param>
    /// <param name="npcCode">用于联系Npc的编号</param>
    /// <param name="itemList">发送过来的道具信息列表</param>
    public void SetParameters(uint npcId, ulong npcCode, List<LookInfoItem> itemList)
    {
        // m_npcCode becomes the target of buy requests. Once it is non-zero, ChangeDistance can
        // look the NPC up in the scene.
        propItem.Initialize(itemList);
        m_npcCode = npcCode;
    }

    /// <summary>
    /// 增加按钮
    /// </summary>
    protected void OnClick_Add(GameObject go, bool isPressed)
    {
        if (m_curItem != null)
        {
            // Pressing stamps the hold start that ChangeBuyNum measures from. The release stamps
            // it again before the check below.
            curTime = Time.time;
            addIsPress = isPressed;
            if (!isPressed)
            {
                if (Time.time - curTime <= 0.5f)
                {
                    // A single step on release, capped at m_maxNum.
                    m_curNum++;
                    m_curNum = m_curNum <= m_maxNum ? m_curNum : m_maxNum;
                    ShowMoneyNum();
                }
            }
        }
    }

    /// <summary>
    /// 减少按钮
    /// </summary>
    protected void OnClick_Minus(GameObject go, bool isPressed)
    {
        if (m_curItem != null)
        {
            curTime = Time.time;
            minusIsPress = isPressed;
            if (!isPressed)
            {
                if (Time.time - curTime <= 0.5f)
                {
                    // Same single step downwards, with the count never going below 1.
                    m_curNum--;
                    m_curNum = m_curNum >= 1 ? m_curNum : 1;
                    ShowMoneyNum();
                }
            }
        }
    }

    /// <summary>
    /// 最大按钮
    /// </summary>
    protected void OnClick_Max(GameObject go)
    {
        if (m_curItem != null)
        {
            // Jumps straight to the cap computed by SetMaxNum or set for equipment.
            m_curNum = m_maxNum;
            ShowMoneyNum();
        }
    }

    /// <summary>
    /// 拖动购买数量
    /// </summary>
    protected void OnDrag_BuyNum(GameObject go, Vector2 num)
    {
        if (m_curItem != null)
        {
            // The drag's horizontal delta is added to the count directly. For example, a count of
            // 3, a delta x of 7 and a cap of 5 give 10, which clamps to 5. A large negative delta
            // clamps to 1.
            m_curNum += (int)num.x;
            m_curNum = m_curNum <= m_maxNum ? m_curNum : m_maxNum;
            m_curNum = m_curNum >= 1 ? m_curNum : 1;
            ShowMoneyNum();
        }
    }

    /// <summary>
    /// 显示需要的钱币
    /// </summary>
    protected void ShowMoneyNum()
    {
        m_buyNumLabl.text = Convert.ToString(m_curNum);
        // int times uint is evaluated as long in C#, so the product is computed without 32-bit
        // overflow. For example, a count of 3 at a price of 150 shows 450.
        m_needMoney.text = Convert.ToString(m_curNum * m_price);
    }

    /// <summary>
    /// 显示道具信息
    /// </summary>
    /// <param name="info"></param>
    public void ShowPropInfo(LookInfoItem info)
    {
        if (info == null)
            return;
        m_curItem = info;
        // Both tables are queried with the same id. The item row wins, and the equipment row is
        // used only when there is no item row.
        Database.Item itemObj = Database.Item.Get((int)info.m_itemid);
        Database.Equipment equipment = Database.Equipment.Get((int)info.m_itemid);
        Color color = GoodsValue.GetColor(info.m_quality);
        if (itemObj != null)
        {
            UIResourPath.SetAllIcon(ResourceType.Item, m_itemPic, itemObj.iconPath.ToString());
            m_itemName.text = itemObj.name;
            itemMaxCount = itemObj.maxAmount;
            WordwrapUtil.WrappedUILabel(m_itemDescribe, itemObj.desc);
            // Runs before m_price is set below, so it reads the price and currency type straight
            // from the entry.
            SetMaxNum(itemMaxCount,m_curItem.m_type,m_curItem.m_value);

            m_type.text = GoodsValue.GetItemType(itemObj.itemType);
            if (itemObj.itemType == (int)ItemTypeDefine.Gem)
            {
                Database.Gemproperty gempro = Database.Gemproperty.Get(itemObj.useParam1);
            }
        }
        else if (equipment != null)
        {
            UIResourPath.SetAllIcon(ResourceType.Equip, m_itemPic, equipment.Icon.ToString());
            m_itemName.text = equipment.Name;
            m_itemDescribe.text = Locale.TextManager.GetText_S(Locale.TextDef.SYS_UNKNOWN_INFO);
            // Equipment is limited to one per purchase and gets no wealth check.
            m_maxNum = 1;
            m_type.text = GoodsValue.GetEquipType(equipment.Class, equipment.Type);
        }
        else
        {
            // An id found in neither table returns here with m_curItem already replaced, while the
            // labels and the price still belong to the previous selection.
            return;
        }
        m_nameBg.color = color;
        // Every new selection resets the count to 1, and then refreshes the buttons and the cost
        // in that order.
        m_curNum = 1;
        m_price = info.m_value;
        m_level.text = info.m_useLevel.ToString();
        UIResourPath.SetAllSprite(ResourceType.Public, m_moneyBg, UIResourPath.GetMoneyIcon(info.m_type));
        UIResourPath.GetQualityGrid(m_picQuality, info.m_quality);
        UIResourPath.GetQualityBgGrid(m_picQualityBg, info.m_quality);
        // Must come after m_maxNum is set, because it enables or greys the buttons based on that
        // value.
        HideBtn();
        ShowMoneyNum();
    }

    /// <summary>
    /// 最大购买个数
    /// </summary>
    protected virtual void SetMaxNum(int itemNum, byte type, uint value)
    {
        // Starts from the item's stack limit, and then lowers it to what the wealth allows.
        m_maxNum = itemNum;
        ulong temp = 0;
        ulong wealth = 0;
        switch (NPCShop.GetNpcWealthy(type))
        {
            // A Gold price counts only the Gold label.
            case RolebaseAttribute.Gold:
                if (ulong.TryParse(m_coin.text, out temp))
                {
                    wealth += temp;
                }
                break;
            // A BindGold price may be paid from BindGold plus Gold, so both labels are summed.
            // Labels that fail to parse add nothing.
            case RolebaseAttribute.BindGold:
                if (ulong.TryParse(m_diamond.text, out temp))
                {
                    wealth += temp;
                }

                if (ulong.TryParse(m_coin.text, out temp))
                {
                    wealth += temp;
                }

                break;
        }
        // Affordable count by integer division. For example, Gold 350 at a price of 50 gives 7,
        // and with a stack limit of 20 the cap becomes 7.
        temp = wealth / value;
        m_maxNum = temp<=(uint)m_maxNum?(int)temp:m_maxNum;
        // The cap never drops below 1, so one unit can always be selected whatever the wealth.
        m_maxNum = m_maxNum <= 1 ? 1 : m_maxNum;
    }

    /// <summary>
    /// 设置数值
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    protected void SetPropertyInfo(int key, float value,int calcType, bool isSkill = false)
    {
        // A key of 0 means there is no property to show.
        if (key == 0)
            return;

        if (isSkill)
        {
            Database.Skill skill = Database.Skill.Get(key);
            if (skill != null)
            {
                string skillDesc = SkillPanelLogic.ReplaceString(skill.SkillInfo);
                // Appends to the current description, so each call adds another line below the
                // text already there.
                m_itemDescribe.text = m_itemDescribe.text + "\n" + skillDesc;
            }
        }
        else
        {
            Database.BattlePropInfo info = Database.BattlePropInfo.Get(key);
            if (info != null)
            {
                string name = info.desc;
                // Values are shown as a percentage unless calcType is PCT_POINT.
                bool isPercent = (calcType == (int)PropertyCalcType.PCT_POINT ? false : true);
                string num = UIData.GetAttributrInfo(info.display, value, isPercent);
                m_itemDescribe.text = m_itemDescribe.text + "\n" + name + "   +("+num+")";
            }
        }


    }

    /// <summary>
    /// 隐藏按钮显示
    /// </summary>
    protected void HideBtn()
    {
        // The count buttons are usable only when more than one unit can be bought. Otherwise they
        // are tinted 0.5 grey and their colliders are switched off.
        bool isShow = false;
        Color color;
        color = new Color(0.5f, 0.5f, 0.5f);
        if (m_maxNum > 1)
        {
            color = new Color(1, 1, 1);
            isShow = true;
        }

        // The widgets are touched only when the enabled state flips.
        if (isShow != isShowBtn)
        {
            isShowBtn = isShow;
            m_addButtonSpr.color = color;
            m_minusButtonSpr.color = color;
            m_maxButtonSpr.color = color;
            m_addButtonBox.enabled = isShowBtn;
            m_minusButtonBox.enabled = isShowBtn;
            m_maxButtonBox.enabled = isShowBtn;
            m_maxButtonLabel.color = color;
        }



    }

    /// <summary>
    /// 确认购买按钮
    /// </summary>
    protected virtual void OnClick_Buy(GameObject go)
    {
        if (m_curItem != null)
        {
            // Only the confirm button gets a callback. Cancel just closes the dialog.
            ButtonInformation confirm = new ButtonInformation();
            ButtonInformation cancel = new ButtonInformation();
            confirm.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.SYS_YES);
            confirm.buttonFunc = SureButton;
            cancel.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
            // The format string receives the count, the item name and the total cost, in that
            // order.
            string text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.BUYSELLPROP_SELLPROP), m_curNum, m_itemName.text, m_curNum * m_price);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, confirm, cancel, 0, MsgPriority.Low, true);
        }
    }


    /// <summary>
    /// 确认购买
    /// </summary>
    protected virtual void SureButton()
    {
        U2GS_BuyItemAtNpcStoreRequest itemReq = new U2GS_BuyItemAtNpcStoreRequest();
        itemReq.m_itemid = m_curItem.m_itemid;
        itemReq.m_npccode = m_npcCode;
        // The count is narrowed to ushort for the message field.
        itemReq.m_number = (ushort)m_curNum;
        Networker.Instance.SendMessage(itemReq);
        EventSound.play(EventSound.TEvent.Buy, false);
        // The count is reset as soon as the request is sent, without waiting for a reply. The
        // wealth labels change only when an attribute signal arrives.
        m_curNum = 1;
        ShowMoneyNum();
    }

    /// <summary>
    /// 财富改变
    /// </summary>
    protected void OnWealthChange(Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        // Signals for other characters are ignored.
        if (character != null && character.IsLocalPlayer())
        {
            if (type == RolebaseAttribute.Gold)
            {
                m_coin.text = ((uint)value).ToString();
            }
            else if (type == RolebaseAttribute.BindGold)
            {
                m_diamond.text = ((uint)value).ToString();
            }
            // Any local attribute change recomputes the cap. m_curNum is not re-clamped here; the
            // next add, max or drag step applies the new cap.
            if (m_curItem != null)
                SetMaxNum(itemMaxCount, m_curItem.m_type, m_curItem.m_value);
        }
    }

    /// <summary>
    /// 设置玩家财富
    /// </summary>
    protected void InitializeWealth()
    {
        // If there is no scene or player yet, the labels keep their prefab text. If that text does
        // not parse, SetMaxNum counts it as 0.
        Scene activeScene = WorldState.activeScene;
        if (activeScene != null)
        {
            Character localPlayer = activeScene.GetLocalPlayer();
            if (localPlayer != null && localPlayer.props != null)
            {
                m_coin.text = ((uint)localPlayer.props.GetBaseProp<int>(RolebaseAttribute.Gold)).ToString();
                m_diamond.text = ((uint)localPlayer.props.GetBaseProp<int>(RolebaseAttribute.BindGold)).ToString();
            }
        }
    }

    /// <summary>
    /// 点击关闭按钮
    /// </summary>
    protected void OnClick_Close(GameObject go)
    {
        // Also called by ChangeDistance with null, because the GameObject argument is not used.
        Singleton<Common.UIManager>.Instance.CloseScene(this, true);
    }

    /// <summary>
    /// 改变购买数量
    /// </summary>
    protected void ChangeBuyNum(bool isPress, bool isAdd)
    {
        if (isPress)
        {
            // Held for 0.5 to 1.5 s, the count repeats one step every 0.1 s. For example, with a
            // press at t=2.0, repeats come at about 2.6, 2.7 and onwards until 3.5.
            if (Time.time - curTime > 0.5f && Time.time - curTime <= 1.5f)
            {
                if (Time.time - chanegTime > 0.1f)
                {
                    if (isAdd)
                    {
                        m_curNum++;
                        m_curNum = m_curNum <= m_maxNum ? m_curNum : m_maxNum;
                    }
                    else
                    {
                        m_curNum--;
                        m_curNum = m_curNum >= 1 ? m_curNum : 1;
                    }
                    ShowMoneyNum();
                    chanegTime = Time.time;
                }
            }
        }

        if (isPress)
        {
            // Held for more than 1.5 s, a step is taken whenever more than 0.01 s has passed. At
            // normal frame rates that is about one step per frame.
            if (Time.time - curTime > 1.5f)
            {
                if (Time.time - chanegTime > 0.01f)
                {
                    if (isAdd)
                    {
                        m_curNum++;
                        m_curNum = m_curNum <= m_maxNum ? m_curNum : m_maxNum;
                    }
                    else
                    {
                        m_curNum--;
                        m_curNum = m_curNum >= 1 ? m_curNum : 1;
                    }
                    ShowMoneyNum();
                    chanegTime = Time.time;
                }
            }
        }
    }

    /// <summary>
    /// 切换界面
    /// </summary>
    protected void ChangeDistance()
    {
        if (npc != null && localPlayer != null)
        {
            // While both cached objects exist, the window closes once the player is more than
            // maxDis units from the NPC.
            if (Vector3.Distance(npc.position, localPlayer.position) > maxDis)
            {
                OnClick_Close(null);
            }
        }
        else
        {
            // Until SetParameters gives a code, there is nothing to look up.
            if (m_npcCode == 0)
                return;
            if (WorldState.activeScene != null)
            {
                // If the lookup returns null, the else branch runs again next frame and retries
                // until both objects are found.
                npc = WorldState.activeScene.Find<Npc>(m_npcCode);
                localPlayer = WorldState.activeScene.GetLocalPlayer();
            }
        }
    }
}
