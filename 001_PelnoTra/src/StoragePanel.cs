/*
 * Drives a storage window with three tabs (equipment, props and gems), each pairing a bag grid
 * with a storage grid. Goods signals go to the matching ItemStorage by container type, and wealth
 * signals update the coin and bound-gold labels. The four subscriptions that GetBroadcast makes in
 * Awake are removed in OnPreDestroy. The sort button sends sort requests for the current tab's
 * storage and bag, with a five-second cooldown whose timestamp lives in BackpackInfoManager. Two
 * action buttons are configured from outside through SetButtonInfo. Once SetNpcCode has given a
 * nonzero code, every frame checks the local player's distance to that NPC and closes the panel
 * beyond three units.
 */
using UnityEngine;
using PelnoTra;
using Goods;
using Locale;

public class StoragePanel : UIScene
{
    /// <summary>
    /// World distance between player and NPC beyond which the panel closes itself.
    /// </summary>
    private const float maxDis = 3f;
    /// <summary>
    /// Looked up on demand in ChangeDistance. localPlayer is fetched only after the NPC has been
    /// found.
    /// </summary>
    private Npc npc;
    /// <summary>
    /// Zero turns the proximity check off.
    /// </summary>
    private ulong npcCode;
    private LocalPlayer localPlayer;

    //右侧功能按钮
    private ButtonInformation buttonOne;
    /// <summary>
    /// Both are set only through SetButtonInfo. The click handlers call buttonFunc directly, and
    /// each button is active only while its information is non-null.
    /// </summary>
    private ButtonInformation buttonTwo;
    private Transform buttons;
    private GameObject m_btnOne;
    private GameObject m_btnTwo;
    private UILabel m_btnOneName;
    private UILabel m_btnTwoName;
    RollMessage rollMsg;

    private ItemStorage propsBag;
    private ItemStorage propsStorage;
    private ItemStorage equipBag;
    private ItemStorage equipStorage;
    private ItemStorage gemBag;
    private ItemStorage gemStorage;

    private Transform m_offset;

    private UILabel m_diamond;
    private UILabel m_coin;

    private GameObject m_closeBtn;
    private GameObject m_sortBtn;
    private UISprite m_sortBtnSpr;
    private GameObject m_helpBtn;
    private int m_group;
    /// <summary>
    /// Time.time of the last sort for curType, read back from BackpackInfoManager.
    /// </summary>
    private float sortTime;
    /// <summary>
    /// True while the sort button is greyed out for its cooldown.
    /// </summary>
    private bool isCd;
    /// <summary>
    /// Time of the last cooldown check, used to run that check only every half second.
    /// </summary>
    private float lastUpdate;

    /// <summary>
    /// Container the sort button targets. Each tab click replaces it with that tab's storage type.
    /// </summary>
    private Goods.ContainerType curType = Goods.ContainerType.Item_Location_Equip_Storage;

	void Awake()
	{
        //Find child.
	    m_offset = gameObject.transform.FindChild("Anchor/Offset");

        //Props.
        propsBag = m_offset.FindChild("SwitchPackage/Props/Package/Panel/Items").GetComponent<ItemStorage>();
        propsStorage = m_offset.FindChild("SwitchPackage/Props/Storage/Panel/Items").GetComponent<ItemStorage>();

        //Equip.
        equipBag = m_offset.FindChild("SwitchPackage/Equipment/Package/Panel/Items").GetComponent<ItemStorage>();
        equipStorage = m_offset.FindChild("SwitchPackage/Equipment/Storage/Panel/Items").GetComponent<ItemStorage>();

        //宝石
        gemBag = m_offset.FindChild("SwitchPackage/Gem/Package/Panel/Items").GetComponent<ItemStorage>();
        gemStorage = m_offset.FindChild("SwitchPackage/Gem/Storage/Panel/Items").GetComponent<ItemStorage>();

        //Money.
        m_diamond = m_offset.FindChild("Wealth/Diamond").GetComponent<UILabel>();
        m_coin = m_offset.FindChild("Wealth/Coin").GetComponent<UILabel>();

        //按钮
        m_closeBtn = m_offset.FindChild("CloseButton").gameObject;
        m_helpBtn = m_offset.FindChild("QuestionButton").gameObject;
        m_group = m_offset.FindChild("SwitchButton/EquipButton").GetComponent<UIToggle>().group;

        //功能按钮
        rollMsg = m_offset.FindChild("ShowInfo").GetComponent<RollMessage>();
        buttons = m_offset.FindChild("Button");
        m_btnOne = buttons.FindChild("One").gameObject;
        m_btnOneName = buttons.FindChild("One" + "/Name").GetComponent<UILabel>();

        m_btnTwo = buttons.FindChild("Two").gameObject;
        m_btnTwoName = buttons.FindChild("Two" + "/Name").GetComponent<UILabel>();

        m_sortBtn = buttons.FindChild("Sort").gameObject;
        m_sortBtnSpr = m_sortBtn.GetComponent<UISprite>();

        //页签选择
        UIEventListener.Get(m_offset.FindChild("SwitchButton/EquipButton").gameObject).onClick = delegate(GameObject _go)
        {
            SetSortButton(Goods.ContainerType.Item_Location_Equip_Storage);
        };
        UIEventListener.Get(m_offset.FindChild("SwitchButton/PropsButton").gameObject).onClick = delegate(GameObject _go)
        {
            SetSortButton(Goods.ContainerType.Item_Location_Storage);
        };
        UIEventListener.Get(m_offset.FindChild("SwitchButton/GemButton").gameObject).onClick = delegate(GameObject _go)
        {
            SetSortButton(Goods.ContainerType.Item_Location_Gem_Storage);
        };
        //关闭方法
        UIEventListener.Get(m_closeBtn).onClick += OnClick_Close;
        UIEventListener.Get(m_sortBtn).onClick += OnClick_Sort;
        UIEventListener.Get(m_helpBtn).onClick += OnClick_Help;
        // buttonFunc is called without a null check. This relies on SetButtonInfo keeping the
        // button hidden whenever its information is null.
        UIEventListener.Get(m_btnOne).onClick = delegate(GameObject _go) 
        { 
            buttonOne.buttonFunc(); 
        };
        UIEventListener.Get(m_btnTwo).onClick = delegate(GameObject _go)
        { 
            buttonTwo.buttonFunc(); 
        };

        // Subscribes to signals, fills the wealth labels, then starts with both action buttons
        // hidden and no item info.
        GetBroadcast();
        InitializeWealth();
        SetButtonInfo(null);
	}

    #region Public

    public void SetNpcCode(ulong npcCode)
    {
        this.npcCode = npcCode;
    }

    /// <summary>
    /// A null button info hides that button and clears its label. The item goes to the RollMessage
    /// display.
    /// </summary>
    public void SetButtonInfo(Goods.GoodsInfoBase item, ButtonInformation one = null, ButtonInformation two = null)
    {
        buttonOne = one;
        buttonTwo = two;

        m_btnOneName.text = (null != buttonOne) ? buttonOne.buttonName : null;
        m_btnTwoName.text = (null != buttonTwo) ? buttonTwo.buttonName : null;

        m_btnOne.SetActive(null != buttonOne);
        m_btnTwo.SetActive(null != buttonTwo);

        rollMsg.SetShowInfo(item);
    }

    #endregion

    void Update()
    {
        float curTime = Time.time;
        // The cooldown check runs twice a second. After a sort at t=10, a check at 15.0 leaves the
        // button grey (5.0 is not > 5), and one at 15.5 turns it white.
        if (curTime - lastUpdate > 0.5)
        {
            lastUpdate = curTime;
            if (curTime - sortTime > 5 && isCd == true)
            {
                isCd = false;
                m_sortBtnSpr.color = Color.white;
            }
        }
        // Runs every frame, unthrottled.
        ChangeDistance();
    }


    private void SetSortButton(Goods.ContainerType type)
    {
        curType = type;
        // The time is stored per container, so the cooldown survives tab switches and reopening
        // the panel.
        sortTime = Singleton<Goods.BackpackInfoManager>.Instance.GetBagSortTime(curType);
        if (Time.time - sortTime > 5)
        {
            isCd = false;
            m_sortBtnSpr.color = Color.white;
        }
        else
        {
            isCd = true;
            m_sortBtnSpr.color = Color.grey;
        }
    }

    private void GetBroadcast()
    {
        // Each subscription here has a matching removal in OnPreDestroy.
        Game.Sig.goods.slot_GoodsUpdateAll += this.OnGoodsUpdateAll;
        Game.Sig.goods.slot_GoodsUpdateOne += this.OnGoodsUpdateOne;
        Game.Sig.goods.slot_AddBagSlot += this.OnAddBagSlot;

        Game.Sig.property.slot_AttributeChange_int += this.OnWealthChange;
    }

    protected override void OnPreDestroy()
    {
        Game.Sig.goods.slot_GoodsUpdateAll -= this.OnGoodsUpdateAll;
        Game.Sig.goods.slot_GoodsUpdateOne -= this.OnGoodsUpdateOne;
        Game.Sig.goods.slot_AddBagSlot -= this.OnAddBagSlot;

        Game.Sig.property.slot_AttributeChange_int -= this.OnWealthChange;
    }

    #region On Sig method

    /// <summary>
    /// 背包物品更新.
    /// </summary>
    /// <param name="bagType"></param>
    /// <param name="index"></param>
    private void OnGoodsUpdateOne(byte bagType, byte index)
    {
        // Bag and storage types of all three tabs are routed. Any other container value is
        // ignored.
        switch((Goods.ContainerType)bagType)
        {
            case ContainerType.Item_Location_Backpack:
                propsBag.UpdateOne(index);
                break;
            case ContainerType.Item_Location_Storage:
                propsStorage.UpdateOne(index);
                break;
            case ContainerType.Item_Location_Equip_Backpack:
                equipBag.UpdateOne(index);
                break;
            case ContainerType.Item_Location_Equip_Storage:
                equipStorage.UpdateOne(index);
                break;
            case ContainerType.Item_Location_Gem_Backpack:
                gemBag.UpdateOne(index);
                break;
            case ContainerType.Item_Location_Gem_Storage:
                gemStorage.UpdateOne(index);
                break;
        }
    }


    /// <summary>
    /// 背包物品全部更新.
    /// </summary>
    /// <param name="bagType"></param>
    private void OnGoodsUpdateAll(byte bagType)
    {
        switch ((Goods.ContainerType)bagType)
        {
            case ContainerType.Item_Location_Backpack:
                propsBag.UpdateAll();
                break;
            case ContainerType.Item_Location_Storage:
                propsStorage.UpdateAll();
                break;
            case ContainerType.Item_Location_Equip_Backpack:
                equipBag.UpdateAll();
                break;
            case ContainerType.Item_Location_Equip_Storage:
                equipStorage.UpdateAll();
                break;
            case ContainerType.Item_Location_Gem_Backpack:
                gemBag.UpdateAll();
                break;
            case ContainerType.Item_Location_Gem_Storage:
                gemStorage.UpdateAll();
                break;
        }
    }


    //扩展背包
    private void OnAddBagSlot(byte bagType, byte openNum)
    {
        // Passes the number of newly opened slots to the matching grid's AddLable.
        switch ((Goods.ContainerType)bagType)
        {
            case ContainerType.Item_Location_Backpack:
                propsBag.AddLable(openNum);
                break;
            case ContainerType.Item_Location_Storage:
                propsStorage.AddLable(openNum);
                break;
            case ContainerType.Item_Location_Equip_Backpack:
                equipBag.AddLable(openNum);
                break;
            case ContainerType.Item_Location_Equip_Storage:
                equipStorage.AddLable(openNum);
                break;
            case ContainerType.Item_Location_Gem_Backpack:
                gemBag.AddLable(openNum);
                break;
            case ContainerType.Item_Location_Gem_Storage:
                gemStorage.AddLable(openNum);
                break;
        }
    }

    //钱更新
    private void OnWealthChange(Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        // Only the local player counts. Gold goes to the coin label, and BindGold goes to the
        // m_diamond label.
        if (character != null && character.IsLocalPlayer())
        {
            switch (type)
            {
                //金钱.
                case RolebaseAttribute.Gold:
                    m_coin.text = ((uint)value).ToString();
                    break;
                case RolebaseAttribute.BindGold:
                    m_diamond.text = ((uint)value).ToString();
                    break;
            }
        }
    }
    #endregion

    private void InitializeWealth()
    {
        // With no active scene or local player yet, the labels keep their prefab text until the
        // first wealth signal.
        var activeScene = WorldState.activeScene;
        if (null != activeScene)
        {
            var localPlayer = activeScene.GetLocalPlayer();
            //set Wealth.
            if (null != localPlayer && (null != localPlayer.props))
            {
                m_coin.text = ((uint)localPlayer.props.GetBaseProp<int>(RolebaseAttribute.Gold)).ToString();
                m_diamond.text = ((uint)localPlayer.props.GetBaseProp<int>(RolebaseAttribute.BindGold)).ToString();
            }
        }
    }

    //help按钮方法
    private void OnClick_Help(GameObject go)
    {

    }

    //整理方法
    private void OnClick_Sort(GameObject go)
    {
        // Clicks during the cooldown are ignored. Storing the time before SetSortButton is what
        // greys the button.
        if (Time.time - sortTime > 5)
        {
            Singleton<Goods.BackpackInfoManager>.Instance.SetBagSortTime(curType, Time.time);
            SetSortButton(curType);

            Network.Messages.U2GS_SortItem msg = new Network.Messages.U2GS_SortItem();
            // The first request sorts the current storage. The same message then gets the matching
            // bag type, so both sides of the tab are sorted.
            msg.m_type = (byte)curType;
            Network.Networker.Instance.SendMessage(msg);
            switch (curType)
            {
                case Goods.ContainerType.Item_Location_Equip_Storage:
                    msg.m_type = (byte)Goods.ContainerType.Item_Location_Equip_Backpack;
                    break;
                case Goods.ContainerType.Item_Location_Storage:
                    msg.m_type = (byte)Goods.ContainerType.Item_Location_Backpack;
                    break;
                case Goods.ContainerType.Item_Location_Gem_Storage:
                    msg.m_type = (byte)Goods.ContainerType.Item_Location_Gem_Backpack;                 
                    break;
                // A container outside the three storage types gets only the first request.
                default:
                    return;
            }
            Network.Networker.Instance.SendMessage(msg);
        }
    }

    void ChangeDistance()
    {
        // A zero code means the panel was not tied to an NPC, so it never closes on its own.
        if (npcCode == 0) 
        {
            return;
        }

        if (null != npc && null != localPlayer)
        {
            // Once both references are found, the distance is tested every frame.
            if (Vector3.Distance(npc.position,localPlayer.position) > maxDis)
            {
                // Closes through the same path as the close button.
                OnClick_Close(null);
            }
        }
        else
        {
            Scene activeScene = WorldState.activeScene;
            if (null != activeScene)
            {
                // The lookup is retried every frame until the NPC is found in the active scene.
                npc = activeScene.Find<Npc>(npcCode);

                if (null != npc)
                {
                    localPlayer = activeScene.GetLocalPlayer();
                }
            }
        }
    }

    private void OnClick_Close(GameObject go)
    {
        Common.UIManager.Instance.CloseScene(this);
    }
}
