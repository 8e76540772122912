/*
 * Builds a two-column equipment exchange screen. The left column holds groups chosen from the
 * player's career and level, and the right column holds the items of the selected group. OnStart
 * finds the containers and wires the buttons and the panel-closed signal, then builds the group
 * rows; creating the row at index 0 selects it, which fills the item rows. Item rows are reused
 * across group switches, and surplus rows are deactivated rather than destroyed. Each row's button
 * stores the id of the first missing cost, so a click either opens a panel that supplies that cost
 * or asks for confirmation and sends an exchange message. UpdateExchanged and OnClosePanel redraw
 * rows afterwards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Locale;
using PelnoTra;

/// <summary>
/// 佣兵兑换主界面
/// </summary>
public class FixedEquipExchangePanel : UIScene
{
    private static  UIEventListener.VoidDelegate any;

    private Transform m_closeBtn = null;
    private Transform m_questionBtn = null;
    /// <summary>
    /// Parent of the group rows; each child's UICustomDataHolder data is its Database.sourceshop,
    /// which EquipGroupNumChange reads back.
    /// </summary>
    private Transform m_equipLevelList = null;
    //兑换界面的排版都是从从第一个开始，所以下移的时候应该使向下移动这个偏移量。
    private Vector3 m_levelHeight = new Vector3(0f, 85f, 0f);
    /// <summary>
    /// Vertical spacing of item rows: row i sits at m_itemStartPos - i * 125 on y, so index 2 is at
    /// y = -250.
    /// </summary>
    private Vector3 m_itemHeight = new Vector3(0f, 125f, 0f);
    /// <summary>
    /// Parent of the item rows. Rows beyond the current group's count stay as deactivated children
    /// and are still visited by EquipItemChangeState.
    /// </summary>
    private Transform m_equipItemList = null;
    private Vector3 m_levelStartPos = Vector3.zero;
    private Vector3 m_itemStartPos = Vector3.zero;

    /// <summary>
    /// Name of the panel opened by OpenDirectPanel. It stays empty until then, so OnClosePanel
    /// ignores closes before the first redirect; it is never cleared afterwards.
    /// </summary>
    private string m_panelName = string.Empty;
    #region unity_callback

    protected override void OnStart()
    {
        Transform tOffset = NGUITools.FindChild(transform, "Anchor/Offset");
        m_closeBtn = NGUITools.FindChild(tOffset, "Close_Button");
        m_questionBtn = NGUITools.FindChild(tOffset, "Question_Button");
        m_equipLevelList = NGUITools.FindChild(tOffset, "EquipOfLevel/Panel/List");
        m_equipItemList = NGUITools.FindChild(tOffset, "EquipItem/Panel/List");

        UIEventListener.Get(m_closeBtn.gameObject).onClick += OnClick_Close;
        UIEventListener.Get(m_questionBtn.gameObject).onClick += OnClick_Question;
        // Removed again in OnPreDestroy so the signal does not call into a destroyed panel.
        Game.Sig.scene.slot_ClosePanel += OnClosePanel;

        // Runs last because rows are parented to m_equipLevelList, and the first row's selection
        // fills m_equipItemList; both must be found by this point.
        LoadEquipLevelList();
    }

    protected override void OnPreDestroy()
    {
        Game.Sig.scene.slot_ClosePanel -= OnClosePanel;
    }

    #endregion

    #region private

    private void OnClosePanel(string panelName)
    {
        // Reacts only to the closing of the panel this one opened, then shows itself again. It
        // redraws every item row because the player may have gained materials meanwhile.
        if (m_panelName == panelName)
        {
            gameObject.SetActive(true);
            EquipItemChangeState();
        }
    }

    private void FillString()
    {
        // Sets the title label from the localized text table.
        NGUITools.FindChildComponent<UILabel>(transform, "Anchor/Offset/BG/Title").text = TextManager.GetText_S(Locale.TextDef.FEP_DesTitle);
    }

    private void OnClick_Close(GameObject go)
    {
        // Closes through UIManager instead of deactivating, unlike OpenDirectPanel, which only
        // hides this panel.
        CloseSelf();
    }

    private void OnClick_Question(GameObject go)
    {

    }

    #endregion

    #region about left part

    public void LoadEquipLevelList()
    {
        // Does nothing when the persistent role properties or the group list are null.
        RolePropertyComponent lpProps = LPersistentData.props;
        if (lpProps != null)
        {
            Career lpCareer = (Career)lpProps.GetBaseProp<int>(RolebaseAttribute.Career);
            int lpLevel = lpProps.GetBaseProp<int>(RolebaseAttribute.Level);
            int careerId = 0;
            List<Database.sourceshop> shops = Database.sourceshop.GetCareerEquip((int)lpCareer, lpLevel, out careerId);
            if (shops != null)
            {
                // Goes from last to first, so the row at index 0 is created last, and its
                // auto-selection is the final list load. Because each new parent assignment
                // appends the child, the hierarchy order ends up reversed: with 3 groups, child 0
                // is group index 2.
                for (int i = shops.Count - 1; i >= 0; i--)
                {
                    GameObject tItem = LoadEquipLevelRes();
                    if (tItem != null)
                    {
                        InitEquipLevel(tItem, shops[i], i);
                    }
                }
            }
        }
    }

    GameObject LoadEquipLevelRes()
    {
        // Loads the group-row prefab synchronously and instantiates it; returns null when the
        // asset cannot be loaded.
        GameObject item = null;
        UnityEngine.Object res = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/FixedEquipExchange/EquipLevel", null);
        if (res != null)
        {
            item = Instantiate(res) as GameObject;
        }
        return item;
    }

    void InitEquipLevel(GameObject go, Database.sourceshop shop, int index)
    {
        if (go != null && shop != null)
        {
            go.transform.parent = m_equipLevelList;
            // Setting transform.parent keeps the world transform, so local rotation, scale and
            // position are reset for the row to sit in the list's space.
            go.transform.localEulerAngles = Vector3.zero;
            go.transform.localScale = Vector3.one;
            // For example, index 3 gives (0, -255, 0) relative to m_levelStartPos.
            go.transform.localPosition = m_levelStartPos - index * m_levelHeight;
            go.transform.name = shop.Sub_Groupid.ToString();
            // The stored shop is what OnClick_SelectGroup and EquipGroupNumChange read back from
            // the row.
            Common.UICustomDataHolder.Get(go).data = shop;
            UIEventListener.Get(go).onClick += OnClick_SelectGroup;
            SetGroupData(go.transform, shop);
            if (index == 0)
            {
                // Selects the first group right away, so the right column is filled without a
                // click.
                OnClick_SelectGroup(go);
            }
        } 
    }

    /// <summary>
    /// 佣兵组设置
    /// </summary>
    void SetGroupData(Transform trans,Database.sourceshop shop)
    {
        if(trans != null && shop != null)
        {
            // Label reads "name(done/total)": done comes from the exchange logic for groupid and
            // Sub_Groupid, total is the item count of the sub-group; 2 done out of 5 shows
            // "name(2/5)".
            NGUITools.FindChildComponent<UILabel>(trans, "NameAndProccess").text = 
                string.Format("{0}({1}/{2})", shop.name,
                Singleton<PanelLogicManager>.Instance.fixedEquipExchangeLogic.GetGroupExChangeNum(shop.groupid,shop.Sub_Groupid), //已经兑换的次数
                Database.sourceshop.GetGroupEquip(shop.Sub_Groupid).Count); //最大可兑换的次数;
        }
    }

    int SortItem(Database.sourceshop a, Database.sourceshop b)
    {
        if(a != null && b != null)
        {
            // Ascending by ordernum; a pair with a null entry compares as equal.
            return a.ordernum - b.ordernum;
        }
        return 0;
    }

    void OnClick_SelectGroup(GameObject go)
    {
        // Marks the clicked row's toggle on, also when called directly from InitEquipLevel.
        go.transform.GetComponent<UIToggle>().value = true;
        Database.sourceshop shop = Common.UICustomDataHolder.Get(go).data as Database.sourceshop;
        if (shop != null)
        {
            LoadEquipItemList(shop.Sub_Groupid);
        }
    }
    #endregion

    #region about right part

    void LoadEquipItemList(int groupId)
    {
        // Scrolls back to the start so a newly chosen group is seen from its first row.
        ResetScrollPanelPos();
        RolePropertyComponent lpProps = LPersistentData.props;
        if (lpProps != null)
        {
            int lpLevel = lpProps.GetBaseProp<int>(RolebaseAttribute.Level);
            List<Database.sourceshop> shops = Database.sourceshop.GetGroupEquip(groupId);
            // The sorted order decides each item's row index and position.
            shops.Sort(SortItem);
            int currentChildCount = m_equipItemList.childCount;
            int groudEquipCount = 0;
            if (shops != null)
            {
                groudEquipCount = shops.Count;
            }
            // Count of surplus rows: with 5 existing children and 3 items this is 2, and children
            // 3 and 4 are hidden; with 7 items it is 0 and two new rows are created at index 5 and
            // 6.
            int differentVal = currentChildCount <= groudEquipCount ? 0 : currentChildCount - groudEquipCount;
            for (int i = 0; i < groudEquipCount; i++)
            {
                GameObject se = null;
                if (i < currentChildCount)
                {
                    // A reused row keeps the position and the button listener from its creation,
                    // so only its data is refreshed; adding the listener again would make one
                    // click fire twice.
                    se = m_equipItemList.GetChild(i).gameObject;
                    se.SetActive(true);
                    ReLoadEquipItem(se, shops[i], lpLevel);
                }
                else
                {
                    se = LoadEquipItemRes();
                    InitEquipItem(se, shops[i], i, lpLevel);
                }

            }
            if (differentVal > 0)
            {
                for (int i = groudEquipCount; i < currentChildCount; i++)
                {
                    // Hidden rows keep their old shop data.
                    m_equipItemList.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
       
    }

    void ResetScrollPanelPos()
    {
        // The scroll view is expected on the list's parent; if it has none, nothing is reset.
        Transform scrollPanel = m_equipItemList.parent;
        UIScrollView scroll = scrollPanel.GetComponent<UIScrollView>();
        if (scroll != null)
        {
            scroll.SetDragAmount(0f, 0f, false);
        }
    }

    GameObject LoadEquipItemRes()
    {
        GameObject item = null;
        // Same load pattern as LoadEquipLevelRes, using the item-row prefab.
        UnityEngine.Object res = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/FixedEquipExchange/EquipItem", null);
        if (res != null)
        {
            item = Instantiate(res) as GameObject;
        }
        return item;
    }

    void InitEquipItem(GameObject go, Database.sourceshop shop, int index, int lpLevel)
    {
        if(go != null && shop != null)
        {
            Transform trans = go.transform;
            trans.parent = m_equipItemList;
            trans.localEulerAngles = Vector3.zero;
            trans.localScale = Vector3.one;
            // Same layout rule as the group rows, with 125 as the step.
            trans.localPosition = m_itemStartPos - index * m_itemHeight;
            // Named by shop id; the shop itself is kept in the data holder for later redraws and
            // for OnClick_GetEquip.
            trans.name = shop.id.ToString();
            Common.UICustomDataHolder.Get(go).data = shop;
            SetEquipItemData(go, shop, lpLevel);
            // The button listener is attached only here, when a row is first created.
            AddListenToGetItemBtn(go);
        }
    }

    void ReLoadEquipItem(GameObject go, Database.sourceshop shop, int lpLevel)
    {
        if (go != null && shop != null)
        {
            // Keeps the existing position and listener; only the name, stored data and visuals
            // change.
            go.transform.name = shop.id.ToString();
            Common.UICustomDataHolder.Get(go).data = shop;
            SetEquipItemData(go, shop, lpLevel);
        }
    }

    void SetEquipItemData(GameObject go, Database.sourceshop shop, int lpLevel)
    {
        if (go != null && shop != null)
        {
            Transform trans = go.transform;
            Database.Equipment e = Database.Equipment.Get(shop.itemid);
            // If the equipment record is missing, the row keeps whatever it showed before.
            if (e != null)
            {
                SetItemIcon(trans.Find("IconPoint"), shop);
                NGUITools.FindChildComponent<UILabel>(trans, "Info/Name").text = e.Name;
                // For example, a level-30 player and shop.level 35 give false: red text, the other
                // format string and a disabled button further down.
                bool levelIsEnough = (lpLevel >= shop.level);
                UILabel levelLabel = NGUITools.FindChildComponent<UILabel>(trans, "Info/Level");
                levelLabel.color = levelIsEnough ? Color.black : Color.red;
                levelLabel.text = string.Format(levelIsEnough ? TextManager.GetText_S(Locale.TextDef.EQUIP_LIMIT_LEVEL) : TextManager.GetText_S(Locale.TextDef.JJCClassReq), shop.level);
                // The combat value is truncated to an int before formatting.
                NGUITools.FindChildComponent<UILabel>(trans, "Info/Combat").text = string.Format(TextManager.GetText_S(Locale.TextDef.ShopRes_Fighting), (int)ForceCalculator.GetEquipForce(shop.itemid, shop.Quality,true));
                //get Button
                Transform btnTrans = NGUITools.FindChild(trans, "BtnPoint/Button");
                Transform ahaveTrans = NGUITools.FindChild(trans, "BtnPoint/AlreadyHave");//可兑换总数为0时显示

                Transform need1 = NGUITools.FindChild(trans, "Info/Need1");
                Transform need2 = NGUITools.FindChild(trans, "Info/Need2");

                // When no exchanges are left, the button is hidden and the "already got" label
                // shown; costs are still drawn, and the button's stored shortage id is left
                // untouched.
                if (!Singleton<PanelLogicManager>.Instance.fixedEquipExchangeLogic.EquipHaveExChangeTimes(shop.id))
                {
                    EquipItemExChangedDesc(trans);
                    SetNeeds(trans, shop.payItem);
                    return;
                }
                ahaveTrans.gameObject.SetActive(false);
                btnTrans.gameObject.SetActive(true);
                UILabel btnLabel = NGUITools.FindChildComponent<UILabel>(btnTrans, "Desc");
                int noEnoughItem = 0;
                noEnoughItem = SetNeeds(trans, shop.payItem);
                // The sign of the returned id picks the text: negative ids are wealth types (see
                // SetNeeds), positive ids are items, and 0 means every cost is met.
                if (noEnoughItem != 0)
                {
                    if (noEnoughItem < 0)
                    {
                        btnLabel.text = TextManager.GetText_S(Locale.TextDef.ARENACHEST_LackLevel);
                    }
                    else
                    {
                        btnLabel.text = TextManager.GetText_S(Locale.TextDef.Mission_LackResource);
                    }
                }
                else
                {
                    btnLabel.text = TextManager.GetText_S(Locale.TextDef.Battle_Exchange);
                }
                if (!levelIsEnough)
                {
                    // Disabling the collider stops clicks, so OnClick_GetEquip never runs for a
                    // row whose shortage id was not stored in this pass.
                    btnTrans.GetComponent<BoxCollider>().enabled = false;
                    NGUITools.FindChildComponent<UISprite>(btnTrans, "Background").color = Color.gray;
                    btnLabel.text = TextManager.GetText_S(Locale.TextDef.Ranking_LevelLimit);
                }
                else
                {
                    btnTrans.GetComponent<BoxCollider>().enabled = true;
                    NGUITools.FindChildComponent<UISprite>(btnTrans, "Background").color = Color.white;
                    // OnClick_GetEquip casts this value back to int, so it must be set before the
                    // button can be clicked.
                    Common.UICustomDataHolder.Get(btnTrans.gameObject).data = noEnoughItem;
                }
            }
        }
    }

    void AddListenToGetItemBtn(GameObject itemGo)
    {
        if (itemGo != null)
        {
            // The listener sits on BtnPoint/Button, which is why OnClick_GetEquip climbs two
            // parents to reach the row's data.
            UIEventListener.Get(itemGo.transform.Find("BtnPoint/Button").gameObject).onClick += OnClick_GetEquip;
        }
    }

    /// <summary>
    /// 对消耗进行设置
    /// </summary>
    /// <returns>如果有材料不足的情况，返回不足的消耗类型Id</returns>
    int SetNeeds(Transform trans, Common.DataTable dataTable)
    {
        // Fills at most two cost slots from pairs of (id, count). The first valid pair goes to
        // Need1; the second switches the icon and label variables to Need2's widgets and shows
        // Need2. It returns the id of the first cost that UILabelTool.SetMaterial marks as short
        // (a true return), or 0. Example: entries (-3, 100) and (7, 2) put the wealth-type-3 icon
        // in Need1 and item 7 in Need2; if only item 7 is short, the result is 7.
        int noEnoughType = 0;
        bool needCreat = false;
        bool needTwoCount = false;
        Transform need1Trans = NGUITools.FindChild(trans, "Info/Need1");
        Transform need2Trans = NGUITools.FindChild(trans, "Info/Need2");
        Transform need1Icon = NGUITools.FindChild(need1Trans, "Icon");
        Transform need2Icon = NGUITools.FindChild(need2Trans, "Icon");
        UILabel need1Num = NGUITools.FindChildComponent<UILabel>(need1Trans, "Num");
        UILabel need2Num = NGUITools.FindChildComponent<UILabel>(need2Trans, "Num");
        // 即使只有没有材料或者有两项，都显示一个消耗；所以其中一个不存在的话，应该隐藏；并且记录至少有两项，以便隐藏；
        if (dataTable.GetArrayCount() != 0)
        {
            for (int i = 0; i < dataTable.GetArrayCount(); i++)
            {
                int tId = 0;
                int tNum = 0;
                Common.DataTable oneDic = null;
                if (dataTable.TryGet<Common.DataTable>(i, out oneDic))
                {
                    bool r1 = oneDic.TryGet<int>(0, out tId);
                    bool r2 = oneDic.TryGet<int>(1, out tNum);
                    if (r1 && r2)
                    {
                        if (needTwoCount)
                        {
                            needCreat = true;
                            // From here on, icon and count writes land on the Need2 widgets; a
                            // third pair would overwrite Need2.
                            need1Icon = need2Icon; //需要直接赋值到物品icon
                            need1Num = need2Num;   //需要直接赋值到材料数目
                            need2Trans.gameObject.SetActive(true);
                        }
                        else
                        {
                            need1Trans.gameObject.SetActive(true);
                            needTwoCount = true;
                        }
                        // Negative ids are wealth types and are mapped to an item id only for the
                        // icon; SetMaterial still receives the signed id.
                        SetItemNeedsIcon(need1Icon, tId >= 0 ? tId : ItemSet.GetWealthyItemId((WealthType)Math.Abs(tId)));
                        if (UILabelTool.SetMaterial(need1Num, tId, tNum))
                        {
                            // Keeps only the first shortage, so a later one cannot replace it.
                            if (noEnoughType == 0)
                            {
                                noEnoughType = tId;
                            }
                        }
                    }
                }
            }
        }
        // A slot that got no valid pair is hidden, so a reused row does not show an old cost.
        if (!needTwoCount)
        {
            need1Trans.gameObject.SetActive(false);
        }
        if (!needCreat)
        {
            need2Trans.gameObject.SetActive(false);
        }
        return noEnoughType;
    }

    #endregion

    #region about getButton callback  
    void OnClick_GetEquip(GameObject go)//go->Buttom
    {
        // go is the Button; its stored value is the shortage id set in SetEquipItemData. The row
        // holding the shop is Button, then BtnPoint, then the row.
        int noEnoughType = (int)Common.UICustomDataHolder.Get(go).data;
        Database.sourceshop shop = Common.UICustomDataHolder.Get(go.transform.parent.parent.gameObject).data as Database.sourceshop;
        if (shop != null)
        {
            if (noEnoughType != 0)
            {
                // material_ui entries are triples (confId, panelType, id). The first whose confId
                // equals the shortage id opens its panel; with no match, the click does nothing.
                Common.DataTable material_uis = shop.material_ui;
                if (material_uis != null && material_uis.GetArrayCount() > 0)
                {
                    for (int i = 0; i < material_uis.GetArrayCount(); i++)
                    {
                        Common.DataTable tempDic = null;
                        if (material_uis.TryGet<Common.DataTable>(i, out tempDic))
                        {
                            int confId = 0; int panelType = 0; int id = 0;
                            if (tempDic.TryGet<int>(0, out confId) && tempDic.TryGet<int>(1, out panelType) &&
                                tempDic.TryGet<int>(2, out id))
                            {
                                if (confId == noEnoughType)
                                {
                                    OpenDirectPanel(panelType,id);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // No shortage, so the exchange is confirmed before anything is sent.
                ConfirmToExchange(shop);
            }
        }
    }

    /// <summary>
    /// 从ConfTable打开指定面板
    /// </summary>
    /// <param name="panelType">面板类型</param>
    /// <param name="selectId">特定type面板下指对应面板id</param>
    public void OpenDirectPanel(int panelType,int selectId)
    {
        // Acts only when the menu type is active; otherwise this panel stays visible and
        // m_panelName is unchanged.
        TMenuType mType = (TMenuType)panelType;
        if (MainMenuPanel.IsMenuActive(mType))
        {
            if (mType == TMenuType.Copy)
            {
                CopyPanel.Open(selectId);
            }
            else if (mType == TMenuType.Daily)
            {
                Daily.DailyPanel dailyPanel = Singleton<SinglePanelMgr>.Instance.DailyPanel;
                if(dailyPanel != null)
                {
                    dailyPanel.OpenByConfId(selectId);
                }
            }
            // Remembers which panel was opened and hides this one; OnClosePanel shows it again
            // when a close signal with that name arrives.
            m_panelName = MainMenuPanel.GetPanelNameByType(mType).ToString();
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 关闭当前界面|Careful!
    /// </summary>
    void CloseSelf()
    {
        // Closes this scene through the UI manager.
        Singleton<Common.UIManager>.Instance.CloseScene(this, true);
    }



    void ConfirmToExchange(Database.sourceshop shop)
    {
        if (shop != null)
        {
            // The cancel button has no action and just dismisses the dialog.
            ButtonInformation leftButton = new ButtonInformation();
            leftButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
            leftButton.buttonFunc = null;

            ButtonInformation rightButton = new ButtonInformation();
            rightButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            // The lambda captures shop, so the confirm button sends the id of the row that was
            // clicked.
            rightButton.buttonDelegate = (go) =>
            {
                // send message
                Network.Messages.U2GS_ResourceExchange msg = new Network.Messages.U2GS_ResourceExchange();
                msg.m_id = (uint)shop.id;
                // Each confirmation asks the server for a single exchange.
                msg.m_itemCount = 1;
                Network.Networker.Instance.SendMessage(msg);
            };

            string need1Name = null; int need1Num = 0;
            string need2Name = null; int need2Num = 0;
            NeedsDesc(shop.payItem, ref need1Name, ref need1Num, ref need2Name, ref need2Num);
            Database.Equipment equip = Database.Equipment.Get(shop.itemid);
            if (equip != null)
            {
                // A second cost selects the five-argument FEP_Note; otherwise FEP_Note_1 takes
                // (count, name, equipment name). The dialog is shown only when the equipment
                // record exists.
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg,
                    need2Name != null ? string.Format(TextManager.GetText_S(Locale.TextDef.FEP_Note), need1Num, need1Name, need2Num, need2Name, equip.Name) :
                    string.Format(TextManager.GetText_S(Locale.TextDef.FEP_Note_1), need1Num, need1Name, equip.Name)
                    , rightButton, leftButton, 0, MsgPriority.Low, true);
            }
        }
    }

    /// <summary>
    /// 消耗描述
    /// </summary>
    void NeedsDesc(Common.DataTable dataTable, ref string need1Name, ref int need1Num, ref string need2Name, ref int need2Num)
    {
        // Fills the first name and count, then the second. The slot is chosen by need1Name being
        // null, so if the first lookup returns null, the next entry also lands in the first slot.
        if (dataTable.GetArrayCount() != 0)
        {
            for (int i = 0; i < dataTable.GetArrayCount(); i++)
            {
                Common.DataTable oneDic = null;
                if (dataTable.TryGet<Common.DataTable>(i, out oneDic))
                {
                    int tId = 0;
                    int tNum = 0;
                    bool r1 = oneDic.TryGet<int>(0, out tId);
                    bool r2 = oneDic.TryGet<int>(1, out tNum);
                    if (r1 && r2)
                    {
                        // A negative id marks a wealth type, and its absolute value is what gets
                        // looked up: -5 becomes money type 5.
                        bool isMoneyType = tId >= 0 ? false : true;
                        tId = Math.Abs(tId);
                        if (need1Name == null)
                        {
                            need1Name = GetConfNeedName(tId, isMoneyType);
                            need1Num = tNum;
                        }
                        else
                        {
                            need2Name = GetConfNeedName(tId, isMoneyType);
                            need2Num = tNum;
                        }
                    }
                }
            }
        }
    }

    string GetConfNeedName(int id, bool isMoneyType)
    {
        // Returns null when the item record does not exist.
        string temp = null;
        if (isMoneyType)
        {
            temp = RoleDefine.GetNameOfWealthyType(id);
        }
        else
        {
            Database.Item item = Database.Item.Get(id);
            if (item != null)
            {
                temp = item.name;
            }
        }
        return temp;
    }

    #endregion

    #region 客户端创建Icon
    void SetItemIcon(Transform parentTrans, Database.sourceshop shop)
    {
        if (parentTrans != null && shop != null)
        {
            // Old icons are removed first so a reused row shows only the current equipment.
            ClearBeforeChildTrans(parentTrans);
            GameObject templteGo = ItemSet.SetEquip(parentTrans.gameObject, shop.itemid, true, true, shop.Quality, false);
            if (templteGo != null)
            {
                // The collider makes the icon clickable; the name holds the item id, which the
                // click handler parses back to open the tip.
                templteGo.AddComponent<BoxCollider>().size = new Vector3(100, 100, 0);
                templteGo.transform.localPosition = Vector3.zero;
                templteGo.transform.name = shop.itemid.ToString();
                templteGo.transform.localScale = new Vector3(1f, 1f, 1f);
                // Lets a drag that starts on the icon still scroll the list.
                Common.UnityUtils.RequireComponent<UIDragScrollView>(templteGo);
                // Uses assignment, not +=, so a rebuilt icon has exactly one handler.
                UIEventListener.Get(templteGo).onClick = (_go) => //传递Equip物体；
                {
                    if (_go != null)
                    {
                        int tempId = -1;
                        if (int.TryParse(_go.name, out tempId))
                        {
                            Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(tempId, shop.Quality, true, _go);
                        }
                    }
                };
            }
        }
    }

    void SetItemNeedsIcon(Transform parentTrans, int itemId)
    {
        if (parentTrans != null)
        {
            ClearBeforeChildTrans(parentTrans);
            GameObject templteGo = ItemSet.SetItem(parentTrans.gameObject, itemId, 1, false, false);
            if (templteGo != null)
            {
                templteGo.AddComponent<BoxCollider>().size = new Vector3(100, 100, 0);
                templteGo.transform.localPosition = Vector3.zero;
                templteGo.transform.name = itemId.ToString();
                // The same icon setup as SetItemIcon, at half scale, showing the item tip instead
                // of the equipment tip.
                templteGo.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                Common.UnityUtils.RequireComponent<UIDragScrollView>(templteGo);
                UIEventListener.Get(templteGo).onClick = (_go) =>
                {
                    if (_go != null)
                    {
                        int tempId = -1;
                        if (int.TryParse(_go.name, out tempId))
                        {
                            Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(tempId, _go, false, null, null, true);
                        }
                    }
                };
            }
        }
    }

    void ClearBeforeChildTrans(Transform parentTrans)
    {
        // Walks backwards because detaching a child shifts the indices of the ones after it.
        for (int i = parentTrans.childCount - 1; i >= 0; i--)
        {
            Transform _trans = parentTrans.GetChild(i);
            // Detached before Destroy because Destroy runs at the end of the frame; otherwise the
            // old icon would still count as a child next to the new one.
            _trans.parent = null;
            Destroy(_trans.gameObject);
        }
    }

    #endregion

    #region 兑换成功后

    public void UpdateExchanged(int shopId)
    {
        // Redraws all item rows and then the count label of the exchanged item's group.
        EquipItemChangeState();
        Database.sourceshop shop = Database.sourceshop.Get(shopId);
        if(shop != null)
        {
            EquipGroupNumChange(shop.Sub_Groupid);
        }
    }

    void EquipItemChangeState()
    {
        RolePropertyComponent lpProps = LPersistentData.props;
        if (lpProps != null)
        {
            int lpLevel = lpProps.GetBaseProp<int>(RolebaseAttribute.Level);
            // Visits hidden rows too, redrawing them from the shop data they still hold.
            for (int i = 0; i < m_equipItemList.childCount; i++)
            {
                Transform tChild = m_equipItemList.GetChild(i);
                Database.sourceshop shop = Common.UICustomDataHolder.Get(tChild.gameObject).data as Database.sourceshop;
                SetEquipItemData(tChild.gameObject, shop, lpLevel);
            }
        }
    }

    void EquipGroupNumChange(int subGroudId)
    {
        // Matches by the stored shop's Sub_Groupid and updates only the first matching row.
        for (int i = 0; i < m_equipLevelList.childCount; i++)
        {
            Transform tChild = m_equipLevelList.GetChild(i);
            Database.sourceshop shop = Common.UICustomDataHolder.Get(tChild.gameObject).data as Database.sourceshop;
            if(shop != null && shop.Sub_Groupid == subGroudId)
            {
                SetGroupData(tChild, shop);
                break;
            }
        }
    }

    //设置不能兑换描述
    void EquipItemExChangedDesc(Transform child)
    {
        Transform btnTrans = NGUITools.FindChild(child, "BtnPoint/Button");
        Transform ahaveTrans = NGUITools.FindChild(child, "BtnPoint/AlreadyHave");//可兑换总数为0时显示
        // Replaces the button with the AlreadyHave label, which shows localized text in this
        // state.
        btnTrans.gameObject.SetActive(false);
        ahaveTrans.GetComponent<UILabel>().text = TextManager.GetText_S(Locale.TextDef.FixColor_GetAlready);
        ahaveTrans.gameObject.SetActive(true);
    }
    #endregion
}
