/*
 * Drives the character equipment and backpack screen. ComponentStart finds the child UI, wires the
 * tab, drag and button handlers, subscribes to the Sig.goods signals and, half a second later,
 * builds a 3D character model from the worn items. Each goods signal is routed by container type
 * to the props, equipment, gem or worn-equipment ItemStorage, and a change to worn slots 0 to 2
 * also re-dresses the model. SetButtonInfo stores the selected item and the use and sell actions
 * that the shared buttons run later. Sorting is allowed once per 5 seconds per container, and
 * DestroyBroadcast must be called to undo the subscriptions and free the model.
 */
using UnityEngine;

using System.Collections.Generic;
using Common;
using Network.Messages;
using Database;
using Game;
using Goods;
using PelnoTra;
using EquipmentDefine;

public class RoleEquipmentPanel : UIScene
{
    #region 全局变量

    private const string bgPath = "Textures/UI/playerback";
    /// <summary>
    /// World position for the character model, computed once in ComponentStart from the RolePos
    /// marker and applied when AddRole parents the model.
    /// </summary>
    private Vector3 m_modelPos = Vector3.zero;
    /// <summary>
    /// Actions run by the shared use and sell buttons; set by SetButtonInfo, and null hides the
    /// matching button.
    /// </summary>
    private ButtonInformation useButton = null;
    private ButtonInformation sellButton = null;
    // 按钮2
    private Transform buttonTwo;
    private GameObject m_useBtn = null;
    private GameObject m_sellBtn = null;
    private GameObject m_sellAllBtn = null;

    private UILabel m_useBtnName = null;
    private UILabel m_sellBtnName = null;
    // end

    private Goods.GoodsInfoBase goodsInfo;  // 当前选择的物品信息

    // 玩家装备
    private RoleSkinUI roleSkinUi = null;
    // 物品包裹
    private ItemStorage propsBag = null;
    // 装备包裹
    private ItemStorage equipBag = null;
    // 宝石包裹
    private ItemStorage gemBag = null;
    //穿戴装备
    private ItemStorage roleEquip = null;

    /// <summary>
    /// Career read from the local player's properties in AddRole and passed to RoleSkinUI to pick
    /// the model.
    /// </summary>
    private Career m_career;

    // 自动使用道具
    private AutoUseItemPanel useItemPanel;

    // 物品详情
    private RollMessage rollMsg;

    private Transform m_roleEquipment = null;
    private Transform m_playerRole = null;
    private GameObject m_playerWhirl = null;

    private Transform m_rolePackage = null;
    private Transform m_switchBtnTrs = null;

    private GameObject m_equipNew = null;
    private GameObject m_gemNew = null;
    private GameObject m_propsNew = null;

    private GameObject m_recoverButton = null;      // 求购
    private GameObject m_sortButton = null;         // 整理
    private GameObject m_useItem = null;
    private GameObject m_item = null;
    private UISprite m_sortBtnSpr = null;
    /// <summary>
    /// Time.time of the last sort for curType, reloaded from BackpackInfoManager whenever
    /// SetSortButton switches containers, so each tab keeps its own cooldown.
    /// </summary>
    private float sortTime = 0;     // 整理的时间
    /// <summary>
    /// True while the sort button is greyed out; Update clears it once 5 seconds have passed since
    /// sortTime.
    /// </summary>
    private bool isCd = false;
    private float lastIdleTime = 0;
    /// <summary>
    /// Container shown by the active tab; it picks what OnClick_Sort sorts and whether the sell-all
    /// button is shown.
    /// </summary>
    private Goods.ContainerType curType = Goods.ContainerType.Item_Location_Equip_Bag;
    /// <summary>
    /// Time of the last cooldown check in Update, which limits that check to roughly every half
    /// second.
    /// </summary>
    private float lastUpdate = 0.0f;

    private PelnoTra.RolePropertyComponent localPlayerProps
    {
        // Read again on every access, so a null here only stops AddRole from building the model.
        get
        {
            return PelnoTra.LPersistentData.props;
        }
    }

    #endregion

    #region 初始化

    public void ComponentStart()
    {
        // Object
        m_roleEquipment = gameObject.transform.FindChild("Pack_Content/RoleEquipment");
        //装备List
        roleEquip = m_roleEquipment.FindChild("Equipment").GetComponent<ItemStorage>();
        // Parent of the character model; AddRole attaches the model root here and SetModelActive
        // toggles it.
        m_playerRole = m_roleEquipment.FindChild("Player/Role");
        // Drag surface whose horizontal drag rotates the model in OnDrag_whirl.
        m_playerWhirl = m_roleEquipment.FindChild("Player/Whirl").gameObject;
        m_useItem = m_roleEquipment.FindChild("AutoUseItem").gameObject;

        m_rolePackage = gameObject.transform.FindChild("Pack_Content/RolePackage");
        //装备List
        equipBag = m_rolePackage.FindChild("EquipPackage/Panel/Sprite").GetComponent<ItemStorage>();
        //道具List
        propsBag = m_rolePackage.FindChild("PropsPackage/Panel/Sprite").GetComponent<ItemStorage>();
        //宝石List
        gemBag = m_rolePackage.FindChild("GemPackage/Panel/Sprite").GetComponent<ItemStorage>();
        m_switchBtnTrs = m_rolePackage.FindChild("SwitchButton");

        m_gemNew = m_switchBtnTrs.FindChild("Gem/New").gameObject;
        m_equipNew = m_switchBtnTrs.FindChild("Equipment/New").gameObject;
        m_propsNew = m_switchBtnTrs.FindChild("Props/New").gameObject;

        buttonTwo = m_rolePackage.FindChild("ButtonTwo");
        m_sellBtn = buttonTwo.FindChild("SellOne").gameObject;
        m_sellAllBtn = buttonTwo.FindChild("SellAll").gameObject;
        m_useBtn = buttonTwo.FindChild("Use").gameObject;

        m_sellBtnName = buttonTwo.FindChild("SellOne/Name").GetComponent<UILabel>();
        m_useBtnName = buttonTwo.FindChild("Use/Name").GetComponent<UILabel>();

        rollMsg = m_rolePackage.FindChild("ShowInfo").GetComponent<RollMessage>();
        
        // 设置人物位置
        m_playerRole.localScale = new Vector3(360, 360, 360);

        Transform goRolePos = m_roleEquipment.FindChild("Player/RolePos");

        // Converts the RolePos marker from the UI camera into the 3D camera's space, keeping the
        // marker's local z, so the model lines up with the 2D layout.
        Common.CommonHelper.UIHelps.GetGameObjectPositionFromUICameraToTagCamera(goRolePos.gameObject,
            Singleton<UIManager>.Instance.camera, Singleton<UIManager>.Instance.Camera3D, ref m_modelPos, goRolePos.localPosition.z);

        // 标签按钮事件
        UIEventListener.Get(m_switchBtnTrs.FindChild("Gem").gameObject).onClick = (GameObject _go) => { SetSortButton(Goods.ContainerType.Item_Location_Gem_Bag); };
        // Each tab goes through SetSortButton, which updates curType, the sort cooldown look and
        // the sell-all button together.
        UIEventListener.Get(m_switchBtnTrs.FindChild("Equipment").gameObject).onClick = (GameObject _go) => { SetSortButton(Goods.ContainerType.Item_Location_Equip_Bag); };
        UIEventListener.Get(m_switchBtnTrs.FindChild("Props").gameObject).onClick = (GameObject _go) => { SetSortButton(Goods.ContainerType.Item_Location_Bag); };

        UIEventListener.Get(m_playerWhirl).onDrag += OnDrag_whirl;

        // The calls below depend on this order: SetBagStyle assigns m_sortBtnSpr, which the tab
        // handlers and Update use, and SetButtonInfo(null, ...) starts with no selection and both
        // action buttons hidden.
        InitBgPic();

        SetPrompt();

        SetBagStyle();

        GetBroadcast();

        SetButtonInfo(null, null, null);

        Singleton<BackpackInfoManager>.Instance.SetBagFalse();

        // The model is built after a 0.5 second delay. Until then roleSkinUi is null, which the
        // drag, re-dress and Update code all check for.
        System.Action call = () =>
            {
                AddRole();
            };
        Root.PostCall(call, 0.5f);
    }

    public void SetButtonInfo(Goods.GoodsInfoBase item, ButtonInformation useBtn = null, ButtonInformation sellBtn = null)
    {
        // The selected item is kept so that ChangeSellBtn can tell whether a lock change concerns
        // the item now on show.
        goodsInfo = item;

        // 使用
        useButton = useBtn;
        // 出售
        sellButton = sellBtn;

        // 使用按钮
        if (useButton != null)
        {
            m_useBtn.SetActive(true);

            m_useBtnName.text = useButton.buttonName;
        }
        else
        {
            m_useBtn.SetActive(false);
        }

        // 出售按钮
        if (sellButton != null)
        {
            m_sellBtn.SetActive(true);

            m_sellBtnName.text = sellButton.buttonName;
        }
        else
        {
            m_sellBtn.SetActive(false);
        }

        // Also refreshes the detail text; a null item is passed to it when the selection is
        // cleared in ComponentStart.
        rollMsg.SetShowInfo(item);
    }


    /// <summary>
    /// 如果装备 则出售按钮变(不能出售)
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="isLock"></param>
    public void ChangeSellBtn(ulong uid,bool isLock)
    {
        // Ignored unless the uid matches the selected item. For the matching item, isLock true
        // hides the sell button and false shows it again.
        if (goodsInfo != null && uid == goodsInfo.m_uid)
            m_sellBtn.SetActive(!isLock);
    }
    // 加载背景图
    private void InitBgPic()
    {
        RoleEquipmentPanel This = this;

        // The texture loads asynchronously, so the callback tests the captured reference before it
        // touches the panel.
        TextureLoader.AsyncLoadTexture(bgPath, (UnityEngine.Object retObject) =>
        {
            //the panel has destroy before the texture load from ab
            Texture2D tex = retObject as Texture2D;
            if (null != This)
            {
                UITexture texture = m_roleEquipment.FindChild("Player/BG").GetComponent<UITexture>();
                if (null != texture && null != tex)
                {
                    texture.mainTexture = tex;
                }

                // Recorded in m_dynaUsedTextures only on the panel path; otherwise the else branch
                // unloads the loaded texture.
                this.m_dynaUsedTextures.Add(tex);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tex);
            }

            This = null;
        });
    }

    #endregion

    #region 数据处理

    // 监听广播
    void GetBroadcast()
    {
        // These handlers keep the panel reachable from the shared signals, so every one added here
        // must be removed in DestroyBroadcast.
        Sig.goods.slot_GoodsUpdateAll += OnGoodsUpdateAll;
        Sig.goods.slot_GoodsUpdateOne += OnGoodsUpdateOne;
        Sig.goods.slot_BagPrompt += OnGoodsPrompt;
        Sig.goods.slot_AddBagSlot += OnAddBagSlot;
        Sig.goods.slot_ItemCD += OnItemCd;
    }

    // 销毁广播
    public void DestroyBroadcast()
    {
        Sig.goods.slot_GoodsUpdateAll -= OnGoodsUpdateAll;
        Sig.goods.slot_GoodsUpdateOne -= OnGoodsUpdateOne;
        Sig.goods.slot_BagPrompt -= OnGoodsPrompt;
        Sig.goods.slot_AddBagSlot -= OnAddBagSlot;
        Sig.goods.slot_ItemCD -= OnItemCd;

        // The model only exists if AddRole ran with player properties present, hence the null
        // check.
        if (roleSkinUi != null)
        {
            roleSkinUi.Destroy();
        }
    }

    // 回购栏状态
    void OnClick_Recover(GameObject go)
    {
        RecoverPanel recover = Singleton<SinglePanelMgr>.Instance.RecoverPanel;
    }

    //整理按钮状态
    void OnClick_Sort(GameObject go)
    {
        // Ignores clicks within 5 seconds of this container's last sort. Example: sorted at t=100,
        // a click at t=103 does nothing, and a click at t=106 sends a new sort.
        if (Time.time - sortTime > 5f)
        {
            // The time is stored first so that SetSortButton reads it back, sets sortTime to now
            // and greys the button.
            Singleton<BackpackInfoManager>.Instance.SetBagSortTime(curType, Time.time);

            SetSortButton(curType);

            U2GS_SortItem sortMessage = new U2GS_SortItem();
            sortMessage.m_type = (byte)curType;

            Network.Networker.Instance.SendMessage(sortMessage);

            EventSound.play(EventSound.TEvent.OpenBag, false);
        }
    }

    /// <summary>
    /// 包裹或装备改变时
    /// </summary>
    /// <param name="bagType"></param>
    /// <param name="sortId"></param>
    private void OnGoodsUpdateOne(byte bagType, byte sortId)
    {
        // Container types with no case here are ignored.
        switch ((Goods.ContainerType)bagType)
        {
            case Goods.ContainerType.Item_Location_Bag:
                propsBag.UpdateOne(sortId);
                break;
            case Goods.ContainerType.Item_Location_Equip_Bag:
                equipBag.UpdateOne(sortId);
                break;
            case Goods.ContainerType.Item_Location_Gem_Bag:
                gemBag.UpdateOne(sortId);
                break;
            // A worn-slot change updates the worn grid, refreshes the marker for that index in the
            // equipment bag, and re-dresses the model.
            case Goods.ContainerType.Item_Location_Dress:
                //穿戴装备
                roleEquip.UpdateOne(sortId);
                //背包状态
                equipBag.UpdateForceSign(sortId);
                // 玩家模型
                ChangeRoleModel(sortId);
                break;
        }
    }

    /// <summary>
    /// 刷新整个包裹
    /// </summary>
    /// <param name="bagType"></param>
    private void OnGoodsUpdateAll(byte bagType)
    {
        // Only the three bag grids are refreshed in full here; worn equipment is updated one slot
        // at a time through OnGoodsUpdateOne.
        switch ((Goods.ContainerType)bagType)
        {
            case Goods.ContainerType.Item_Location_Bag:
                propsBag.UpdateAll();
                break;
            case Goods.ContainerType.Item_Location_Equip_Bag:
                equipBag.UpdateAll();
                break;
            case Goods.ContainerType.Item_Location_Gem_Bag:
                gemBag.UpdateAll();
                break;
        }
    }

    /// <summary>
    /// 物品CD时间
    /// </summary>
    /// <param name="bagType"></param>
    /// <param name="itemType"></param>
    private void OnItemCd(byte bagType, ushort itemType)
    {
        // Only the props bag handles cooldowns. Every bag item whose cdGroup equals the given
        // value gets the cooldown on its own slot index, so one signal can start several slots.
        switch ((Goods.ContainerType)bagType)
        {
            case Goods.ContainerType.Item_Location_Bag:
                List<GoodsInfoBase> goodsList = Singleton<BackpackInfoManager>.Instance.GetBaseInfo(ContainerType.Item_Location_Bag);
                for (int i = 0; i < goodsList.Count; i++)
                {
                    Item item = Item.Get((int)goodsList[i].m_id);
                    if (item != null && item.cdGroup == itemType)
                    {
                        propsBag.SetItemCD(itemType, goodsList[i].m_index);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// new提示
    /// </summary>
    private void SetPrompt()
    {
        // Sets the starting state of the three New markers; OnGoodsPrompt changes them later.
        m_propsNew.SetActive(Singleton<BackpackInfoManager>.Instance.GoodsIsNew(ContainerType.Item_Location_Bag, 0, true));
        m_equipNew.SetActive(Singleton<BackpackInfoManager>.Instance.GoodsIsNew(ContainerType.Item_Location_Equip_Bag, 0, true));
        m_gemNew.SetActive(Singleton<BackpackInfoManager>.Instance.GoodsIsNew(ContainerType.Item_Location_Gem_Bag, 0, true));
    }

    /// <summary>
    /// new提示
    /// </summary>
    /// <param name="type"></param>
    /// <param name="isPrompt"></param>
    private void OnGoodsPrompt(byte type, bool isPrompt)
    {
        switch ((Goods.ContainerType)type)
        {
            case Goods.ContainerType.Item_Location_Bag:
                m_propsNew.SetActive(isPrompt);
                break;
            case Goods.ContainerType.Item_Location_Equip_Bag:
                m_equipNew.SetActive(isPrompt);
                break;
            case Goods.ContainerType.Item_Location_Gem_Bag:
                m_gemNew.SetActive(isPrompt);
                break;
        }
    }

    /// <summary>
    /// 增加格子
    /// </summary>
    /// <param name="bagType"></param>
    /// <param name="openNum"></param>
    private void OnAddBagSlot(byte bagType, byte openNum)
    {
        switch ((Goods.ContainerType)bagType)
        {
            case Goods.ContainerType.Item_Location_Bag:
                // The number of newly opened slots is passed straight to the grid of the matching
                // container; other types are ignored.
                propsBag.AddLable(openNum);
                break;
            case Goods.ContainerType.Item_Location_Equip_Bag:
                equipBag.AddLable(openNum);
                break;
            case Goods.ContainerType.Item_Location_Gem_Bag:
                gemBag.AddLable(openNum);
                break;
        }
    }

    // 按钮文字
    void SetName()
    {
        m_recoverButton.transform.FindChild("Name").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.W_Recover);
        m_sortButton.transform.FindChild("Name").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.UI_AllSort);

        m_rolePackage.FindChild("SwitchButton/Props/Name").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.UI_Item);
        m_rolePackage.FindChild("SwitchButton/Equipment/Name").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.UI_EquipGem);
    }

    /// <summary>
    /// 设置使用栏的道具
    /// </summary>
    private void SetUseItem()
    {
        // Does nothing when the manager reports no auto-use item; otherwise the shown count is the
        // total of that item id in the bag.
        GoodsInfoBase info = Singleton<BackpackInfoManager>.Instance.GetUseItemInfo();

        if (info != null)
        {
            uint count = (uint)Singleton<BackpackInfoManager>.Instance.GetItemCountInBag((int)info.m_id);
            Item item = Item.Get((int)info.m_id);

            SetUseItem(item, count);
        }
    }

    public void SetUseItem(Item item, uint count)
    {
        // The previous icon is destroyed first so that only one item icon stays under the auto-use
        // slot.
        if (m_item != null)
        {
            GameObject.Destroy(m_item);
        }

        m_item = ItemSet.SetItem(m_useItem, item, count);
    }

    //增加角色
    void AddRole()
    {
        PelnoTra.RolePropertyComponent props = localPlayerProps;

        if (props == null)
        {
            return;
        }

        // One entry per worn slot 0 to 2; an empty slot keeps the default 0 in the array.
        int[] arr = new int[3];

        m_career = (Career)props.GetBaseProp<int>(RolebaseAttribute.Career);
        // 获取穿戴装备
        Dictionary<byte, GoodsInfoBase> baseInfo = Singleton<BackpackInfoManager>.Instance.GetBackpackInfoByType(ContainerType.Item_Location_Dress).m_goodsOfIndex;

        if (baseInfo != null)
        {
            // Example: slots 0 and 2 are filled with ids 501 and 702 and slot 1 is empty, so
            // RoleSkinUI gets (501, 0, 702).
            for (byte i = 0; i <= 2; i++)
            {
                GoodsInfoBase info = Singleton<BackpackInfoManager>.Instance.GetGoodsByIndex(ContainerType.Item_Location_Dress, i);

                if (info != null)
                {
                    arr[i] = (int)info.m_id;
                }
            }
        }
        // 穿装备
        roleSkinUi = new RoleSkinUI(m_career, arr[0], arr[1], arr[2]);
        roleSkinUi.SetWingModelId(LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.EquipWingModelID));
        roleSkinUi.SetEnhanceLevel(props.minEnhanceLevel);
        // The model is attached under m_playerRole, reset, moved to m_modelPos and hidden; Update
        // shows it once roleSkinUi.Update() returns true.
        if (roleSkinUi.root != null)
        {
            roleSkinUi.root.parent = m_playerRole;
            Common.UnityUtils.Reset(roleSkinUi.root);
            roleSkinUi.root.position = m_modelPos;
            roleSkinUi.root.gameObject.SetActive(false);
        }
    }

    //更换装备同步
    void ChangeRoleModel(byte sortId)
    {
        // Only worn indices 0 to 2 change the model; higher slots and a model that has not been
        // built yet are ignored.
        if (sortId > 2 || roleSkinUi == null)
        {
            return;
        }

        GoodsInfoBase info = Singleton<BackpackInfoManager>.Instance.GetGoodsByIndex(ContainerType.Item_Location_Dress, sortId);

        if (info != null)
        {
            roleSkinUi.Equip((int)info.m_id, null);
        }
        else
        {
            // An empty slot removes its part, with the slot index cast straight to EquipmentType,
            // so index 1 unequips (EquipmentType)1.
            roleSkinUi.UnEquip((EquipmentType)sortId);
        }
    }

    /// <summary>
    /// 拖动模型
    /// </summary>
    /// <param name="go"></param>
    /// <param name="m"></param>
    void OnDrag_whirl(GameObject go, Vector2 m)
    {
        if (roleSkinUi != null && roleSkinUi.root != null)
        {
            // Turns the model about its Y axis by the negated horizontal drag delta, so a 10 unit
            // drag gives a -10 degree turn.
            roleSkinUi.root.transform.Rotate(0, -m.x, 0);
        }
    }

    /// <summary>
    /// 设置包裹样式
    /// </summary>
    private void SetBagStyle()
    {
        // bagStyle chooses between two layouts. True uses the Button group with the auto-use slot.
        // False uses ButtonTwo with use, sell and sell-all, plus the BagTag shortcuts.
        if (BackpackInfoManager.bagStyle)
        {
            m_recoverButton = m_rolePackage.FindChild("Button/RecoverButton").gameObject;
            m_sortButton = m_rolePackage.FindChild("Button/SortButton").gameObject;
            m_sortBtnSpr = m_sortButton.GetComponent<UISprite>();

            SetUseItem();

            UIEventListener.Get(m_useItem.gameObject).onClick = (GameObject _go) =>
                {
                    useItemPanel = Singleton<SinglePanelMgr>.Instance.autoUseItemPanel;
                    // Gives the auto-use panel this screen, so a choice made there can come back
                    // through SetUseItem(Item, uint).
                    useItemPanel.roleEquip = this;
                };
        }
        else
        {
            m_recoverButton = m_roleEquipment.FindChild("BagTag/Recover").gameObject;
            m_sortButton = buttonTwo.FindChild("Sort").gameObject;
            m_sortBtnSpr = m_sortButton.GetComponent<UISprite>();

            UIEventListener.Get(m_sellAllBtn).onClick = (GameObject _go) =>
                {
                    // Sell-all only works on the equipment tab, and SetSortButton hides the button
                    // on the other tabs.
                    if (curType == Goods.ContainerType.Item_Location_Equip_Bag)
                    {
                        ButtonInformation sureButton = new ButtonInformation();
                        ButtonInformation noButton = new ButtonInformation();

                        sureButton.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.XXQRBTN);
                        // The sell-all message is sent only if the player confirms; cancel runs no
                        // action.
                        sureButton.buttonFunc = delegate()
                        {
                            //发送
                            U2GS_SellAllEquip sell = new U2GS_SellAllEquip();
                            Network.Networker.Instance.SendMessage(sell);
                            EventSound.play(EventSound.TEvent.Sold, false);
                        };

                        noButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();

                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg,
                                                        Locale.TextManager.GetText_S(Locale.TextDef.MSGNE),
                                                        sureButton,
                                                        noButton);
                    }
                };

            UIEventListener.Get(m_sellBtn).onClick = (GameObject _go) =>
            {
                if (sellButton != null)
                {
                    // Runs whatever action SetButtonInfo stored last, so the button always acts on
                    // the current selection.
                    sellButton.buttonFunc();
                }
            };

            UIEventListener.Get(m_useBtn).onClick = (GameObject _go) =>
            {
                if (useButton != null)
                {
                    useButton.buttonFunc();
                }
            };

            UIEventListener.Get(m_roleEquipment.FindChild("BagTag/UseItem").gameObject).onClick = (GameObject _go) =>
                {
                    useItemPanel = Singleton<SinglePanelMgr>.Instance.autoUseItemPanel;
                };

            UIEventListener.Get(m_roleEquipment.FindChild("BagTag/Resolve").gameObject).onClick = (GameObject _go) =>
                {
                    ResolvePanel resovlePanel = Singleton<SinglePanelMgr>.Instance.ResolvePanel;
                };

            UIEventListener.Get(m_roleEquipment.FindChild("BagTag/FashionDres").gameObject).onClick = (GameObject _go) =>
                {
                    // The equipment view is hidden while fashion is open; QuitFashion shows it
                    // again.
                    m_roleEquipment.gameObject.SetActive(false);

                    Fashion.FashionPanel.Open();
                };
        }

        // Shows the controls for the chosen layout and hides the other set.
        m_useItem.SetActive(BackpackInfoManager.bagStyle);

        buttonTwo.gameObject.SetActive(!BackpackInfoManager.bagStyle);

        m_rolePackage.FindChild("Button").gameObject.SetActive(BackpackInfoManager.bagStyle);
        m_roleEquipment.FindChild("BagTag").gameObject.SetActive(!BackpackInfoManager.bagStyle);

        // Sort and recover are wired after the branch because each branch assigns these two
        // buttons differently.
        UIEventListener.Get(m_sortButton).onClick += OnClick_Sort;
        UIEventListener.Get(m_recoverButton).onClick += OnClick_Recover;

        // Puts the sort button and sell-all state in line with the starting container; it needs
        // m_sortBtnSpr from the branch above.
        SetSortButton(curType);
    }

    // 整理按钮
    void SetSortButton(Goods.ContainerType type)
    {
        curType = type;
        // Example: the equipment bag was last sorted at t=40 and the tab is opened at t=43, so the
        // button turns grey and isCd is set.
        sortTime = Singleton<Goods.BackpackInfoManager>.Instance.GetBagSortTime(curType);

        if (Time.time - sortTime > 5f)
        {
            isCd = false;
            m_sortBtnSpr.color = Color.white;
        }
        else
        {
            isCd = true;
            m_sortBtnSpr.color = Color.grey;
        }

        m_sellAllBtn.SetActive(type == Goods.ContainerType.Item_Location_Equip_Bag);
    }

    public void QuitFashion()
    {
        m_roleEquipment.gameObject.SetActive(true);
    }
    #endregion

    // 更新
    void Update()
    {
        // The cooldown check runs roughly every half second, so the button may turn white up to
        // about 0.5 seconds after the 5 second limit.
        float time = Time.time;

        if (time - lastUpdate > 0.5f)
        {
            lastUpdate = time;

            if (time - sortTime > 5f && isCd)
            {
                isCd = false;
                m_sortBtnSpr.color = Color.white;
            }
        }

        // Each frame that roleSkinUi.Update() returns true, the model is shown and made to loop
        // its idle clip, which restarts only if idle is not already playing.
        if (roleSkinUi != null && roleSkinUi.Update() && null != roleSkinUi.root)
        {
            roleSkinUi.UpdateAnimation();

            roleSkinUi.root.gameObject.SetActive(true);

            Animation anim = roleSkinUi.root.GetComponent<Animation>();

            if (null != anim && !anim.IsPlaying("idle"))
            {
                anim.Play("idle");
                anim["idle"].wrapMode = WrapMode.Loop;
            }
        }
    }

	#region 子组件
	public GameObject GetGameobjectById(Goods.ContainerType type, byte index)
	{
		// Maps a container type to its grid. Worn equipment and any other type give null.
		switch(type)
		{
		case Goods.ContainerType.Item_Location_Bag:
			return propsBag.FindObjByIndex(index);
		case Goods.ContainerType.Item_Location_Equip_Bag:
			return equipBag.FindObjByIndex(index);
		case Goods.ContainerType.Item_Location_Gem_Bag:
			return gemBag.FindObjByIndex(index);
		default:
			return null;
		}
	}
	#endregion

	/// <summary>
	/// 显示或隐藏角色模型
	/// </summary>
	/// <param name="isActive">If set to <c>true</c> is active.</param>
	public void SetModelActive(bool isActive)
	{
		m_playerRole.gameObject.SetActive(isActive);
	}
}
