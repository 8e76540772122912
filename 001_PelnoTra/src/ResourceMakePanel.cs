/*
 * MakeResTemp is the shared base of the crafting panels. Awake finds the detail area, builds six
 * material slots and two money slots, lets the subclass fill the recipe list through InitItemList,
 * loads the background texture and wires the make button. Selecting a recipe runs UpdateDetail,
 * which shows the product, clears the slots and refills them from the recipe's cost entries. A
 * negative cost id means money, an id below 30000 an item, and any other id equipment. Equipment
 * costs reserve specific bag pieces by uid in m_equpmentUIDList, which is sent with the
 * U2GS_EqupmentCombin request. ResourceMakeManager handles the server's reply and holds the static
 * shortage check used by the list markers and the make button.
 */
using Common;
using Database;
using Goods;
using Locale;
using Network;
using Network.Messages;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MakeResTemp : UIScene
{
    /// <summary>
    /// Loaded asynchronously by InitBgPic into the Detail/BgTexture widget.
    /// </summary>
    protected string m_BGTexturePath = "Textures/UI/wing_panel";

    /// <summary>
    /// The product icon built by SetTargetInfo; it is destroyed and rebuilt on every selection.
    /// </summary>
    protected GameObject curTargetObj = null;
    protected GameObject targetParentObj = null;
    protected Transform m_itemListParent = null;
    /// <summary>
    /// The selected recipe. It stays null until the subclass list calls UpdateDetail, and until
    /// then the make button does nothing.
    /// </summary>
    protected ItemTinker curInfo = null;
    protected Transform detailTrs = null;
    /// <summary>
    /// Bag uids of the equipment pieces committed as materials. UpdateDetail clears it,
    /// SetEquipInfo adds to it and the replace callback removes from it, so no piece fills two
    /// slots.
    /// </summary>
    protected List<ulong> m_equpmentUIDList = new List<ulong>();

    /// <summary>
    /// Slot counts are fixed here: a recipe with more than two money costs or more than six
    /// material costs shows only the first ones that fit.
    /// </summary>
    protected MoneyShowInfo[] moneyShowInfo = new MoneyShowInfo[2];
    protected MaterialShowInfo[] materialShowInfo = new MaterialShowInfo[6];

    void Awake()
    {
        detailTrs = transform.FindChild("Detail");
        targetParentObj = detailTrs.FindChild("TargetItem").gameObject;
        // Order matters: InitShowInfo must run before InitItemList, because the subclass's first
        // row calls UpdateDetail, which clears and fills these slots.
        InitShowInfo();
        InitItemList();
        InitBgPic();

        // The make button rechecks for shortages at click time instead of relying on the list
        // marker. On a shortage, it shows a prompt and calls ItemJumpPanel.ItemJump for the first
        // missing id, naming this panel to be closed.
        UIEventListener.Get(detailTrs.FindChild("MakeButton").gameObject).onClick = (GameObject _go) =>
            {
                if (curInfo != null)
                {
                    List<int> noEnoughIds = null;
                    ResourceMakeManager.GetNoEnoughMaterialId(curInfo.NeedItem, out noEnoughIds);
                    if (noEnoughIds != null && noEnoughIds.Count > 0)
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.Text456572));
                        Common.UIPanelName[] closePanels = { Common.UIPanelName.ResourceMakePanel };
                        ItemJumpPanel.ItemJump(noEnoughIds[0], closePanels);
                    }
                    else
                    {
                        // The request carries the recipe id and the uids of the reserved equipment
                        // pieces.
                        U2GS_EqupmentCombin sendMsg = new U2GS_EqupmentCombin();
                        sendMsg.m_combinID = (uint)curInfo.id;
                        sendMsg.m_equpmentUIDList = m_equpmentUIDList;
                        Networker.Instance.SendMessage(sendMsg);
                    }
                }
            };
    }

    void InitBgPic()
    {
        // tPanel holds this panel for the callback. Destroyed Unity objects compare equal to null,
        // so if the panel closes before loading finishes, the callback unloads the texture instead
        // of using it.
        MakeResTemp tPanel = this;
        TextureLoader.AsyncLoadTexture(m_BGTexturePath, retObject =>
        {
            Texture2D tex = retObject as Texture2D;
            if (tPanel != null)
            {
                UITexture bgTex = detailTrs.FindChild("BgTexture").GetComponent<UITexture>();
                if (bgTex != null && tex != null)
                {
                    bgTex.mainTexture = tex;
                }
                // The texture is listed in m_dynaUsedTextures whether or not the widget was found.
                m_dynaUsedTextures.Add(tex);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tex);
            }
            tPanel = null;
        }
        );
    }

    protected void InitShowInfo()
    {
        Transform materialTrs = detailTrs.FindChild("NeedMaterial");
        for (int i = 0; i < materialShowInfo.Length; i++)
        {
            // Slots are child transforms named "0" to "5" under NeedMaterial and "0" and "1" under
            // NeedMoney.
            materialShowInfo[i] = new MaterialShowInfo(materialTrs.FindChild(i.ToString()));
        }

        Transform moneyTrs = detailTrs.FindChild("NeedMoney");
        for (int i = 0; i < moneyShowInfo.Length; i++)
        {
            moneyShowInfo[i] = new MoneyShowInfo(moneyTrs.FindChild(i.ToString()));
            // A money slot's click shows tips for the Database.Item that SetMoneyInfo stores as
            // the listener parameter; if no Item is stored, the click does nothing.
            UIEventListener.Get(moneyShowInfo[i].trs.gameObject).onClick = (GameObject _go) =>
                {
                    if (_go != null)
                    {
                        UIEventListener data = UIEventListener.Get(_go);
                        Database.Item info = data.parameter as Database.Item;
                        if (info != null)
                        {
                            UICommon.BaseTips.Instance.TipsPanelShow(info, _go, true, null, null, true);
                        }
                    }
                };
        }
    }

    protected virtual void InitItemList()
    {
    }

    protected void UpdateDetail(GameObject go)
    {
        if (go != null)
        {
            UIEventListener data = UIEventListener.Get(go);
            // Reads the ItemTinker that InitItemList stored on the row's listener. Any other
            // parameter becomes null, and the overload below returns at once.
            UpdateDetail(data.parameter as ItemTinker);
        }
    }

    protected void UpdateDetail(ItemTinker info)
    {
        if (info == null)
        {
            return;
        }
        curInfo = info;
        SetTargetInfo(info.itemid, info.Quality);
        // Old icons and reserved uids are dropped before refilling, so switching recipes starts
        // from empty slots.
        ClearAllMaterial();
        m_equpmentUIDList.Clear();
        int curItemNum = 0;
        int curMoneyNum = 0;
        if (curInfo.NeedItem != null)
        {
            for (int i = 0; i < curInfo.NeedItem.Length; i++)
            {
                Materialcost co = curInfo.NeedItem[i];
                if(co == null)
                {
                    continue;
                }

                // Money costs use negative ids. Inside these branches, curInfo is a local that
                // names the display slot, not the selected recipe field.
                if (co.id < 0) // money
                {
                    // Counters advance only when a slot was filled. Example: a third money cost
                    // finds curMoneyNum at 2, gets a null slot, SetMoneyInfo returns false, and
                    // the cost is not shown.
                    MoneyShowInfo curInfo = curMoneyNum >= moneyShowInfo.Length ? null : moneyShowInfo[curMoneyNum];
                    if (SetMoneyInfo(curInfo, co))
                    {
                        curMoneyNum += 1;
                    }
                }
                else
                {
                    MaterialShowInfo curInfo = curItemNum >= materialShowInfo.Length ? null : materialShowInfo[curItemNum];
                    // Items and equipment share the six material slots and the same counter.
                    if (co.id < 30000)  //item
                    {
                        if (SetItemInfo(curInfo, co))
                        {
                            curItemNum += 1;
                        }
                    }
                    else // equip
                    {
                        if (SetEquipInfo(curInfo, co, null))
                        {
                            curItemNum += 1;
                        }
                    }
                }
            }
        }
    }

    protected bool SetTargetInfo(int itemId, int quality)
    {
        bool ret = false;
        if (curTargetObj != null)
        {
            // DestroyImmediate removes the old product icon at once, before a new one is built
            // under the same parent.
            UnityEngine.Object.DestroyImmediate(curTargetObj);
            curTargetObj = null;
        }

        Goods.EquipInfo equip = null;
        if (itemId < 30000)
        {
            curTargetObj = ItemSet.SetItem(targetParentObj, itemId, 1, true, false);
        }
        else
        {
            // An equipment product is built as a display EquipInfo from the recipe's id and
            // quality.
            equip = UICommon.EquipProduced.ProduceEquip(itemId, quality, true);
            curTargetObj = ItemSet.SetEquip(targetParentObj, equip, false, false);
        }

        if (curTargetObj != null)
        {
            // A 100 by 100 collider lets the icon receive clicks. itemId and equip are captured so
            // the tip matches this product.
            curTargetObj.AddComponent<BoxCollider>().size = new Vector3(100,100,0);
            UIEventListener.Get(curTargetObj).onClick = (GameObject _go) =>
                {
                    if (itemId < 30000)
                    {
                        UICommon.BaseTips.Instance.TipsPanelShow(itemId, curTargetObj, true, null, null, true);
                    }
                    else
                    {
                        UICommon.BaseTips.Instance.TipsPanelShow(equip, curTargetObj, null, null);
                    }
                };
            ret = true;
        }
        return ret;
    }

    protected bool SetMoneyInfo(MoneyShowInfo showInfo, Materialcost material)
    {
        bool ret = false;
        if (showInfo != null && material != null)
        {
            // The wealth type is the negated cost id, so a cost id of -3 becomes wealth type 3.
            // That type is then mapped to an item for the icon and the tip.
            int itemId = ItemSet.GetWealthyItemId((WealthType)(-material.id));
            Item item = Item.Get(itemId);
            if (item != null)
            {
                showInfo.trs.localScale = Vector3.one;
                UIResourPath.SetAllIcon(ResourceType.Item, showInfo.iconSpr, item.iconPath.ToString());
                UIEventListener.Get(showInfo.trs.gameObject).parameter = item;
                
                UILabelTool.SetMaterial(showInfo.numLab, (WealthType)(-material.id), material.needNum);
                ret = true;
            }
        }
        return ret;
    }

    protected bool SetItemInfo(MaterialShowInfo showInfo, Materialcost material)
    {
        bool ret = false;
        if (showInfo != null && material != null)
        {
            // If the item icon cannot be built, the method returns false without changing the
            // slot, and UpdateDetail reuses the slot for the next cost.
            var itemObj = ItemSet.SetItem(showInfo.obj, material.id, 1, true, false);
            if (itemObj != null)
            {
                showInfo.itemObj = itemObj;
                var numLabel = ItemManagement.GetItemNum(showInfo.itemObj.transform);
                if (numLabel != null)
                {
                    numLabel.enabled = true;
                }
                showInfo.getBtnLab.text = TextManager.GetText_S(TextDef.Text151207);
                bool isNoEnough = UILabelTool.SetMaterial(numLabel, material.id, material.needNum);
                // The get button appears only when SetMaterial reports the item as short; pressing
                // it calls ItemJumpPanel.ItemJump for the item, naming this panel to be closed.
                showInfo.getBtnTrs.localScale = isNoEnough ? Vector3.one : Vector3.zero;
                UIEventListener.Get(showInfo.getBtnTrs.gameObject).onClick = (GameObject _go) =>
                    {
                        Common.UIPanelName[] closePanels = { Common.UIPanelName.ResourceMakePanel };
                        ItemJumpPanel.ItemJump(material.id, closePanels);
                    };

                itemObj.AddComponent<BoxCollider>().size = new Vector3(100,100,0);
                UIEventListener.Get(itemObj).onClick = (GameObject _go) =>
                    {
                        UICommon.BaseTips.Instance.TipsPanelShow(material.id, itemObj, true, null, null, true);
                    };
                ret = true;
            }
        }
        return ret;
    }

    protected bool SetEquipInfo(MaterialShowInfo showInfo, Materialcost material, EquipInfo equip)
    {
        bool ret = false;
        if (showInfo != null && material != null)
        {
            // With no equip given, the last unreserved bag piece of that id is taken. A piece
            // found this way, or passed in, is reserved by uid so that later slots with the same
            // id pick a different one.
            if (equip == null)
            {
                equip = GetEquipInBag(material.id);
            }

            bool isInBag = true;
            if (equip == null)
            {
                // With no free piece, a display equipment is shown and nothing is reserved; the
                // button below then offers ItemJump instead of replacement.
                equip = UICommon.EquipProduced.ProduceEquip(material.id, -1, true);
                isInBag = false;
            }
            else if(!m_equpmentUIDList.Contains(equip.m_uid))
            {
                m_equpmentUIDList.Add(equip.m_uid);
            }

            GameObject itemObj = ItemSet.SetEquip(showInfo.obj, equip);
            if (itemObj != null)
            {
                showInfo.itemObj = itemObj;
                
                showInfo.getBtnTrs.localScale = Vector3.one;
                if (isInBag)
                {
                    showInfo.getBtnLab.text = TextManager.GetText_S(TextDef.Text269581);
                    // Replace flow: the selection panel lists unreserved bag pieces of this id.
                    // When one is chosen, the callback destroys this slot's icon, releases the old
                    // uid and calls SetEquipInfo again with the choice, which reserves it and
                    // rebuilds the slot.
                    UIEventListener.Get(showInfo.getBtnTrs.gameObject).onClick = (GameObject _go) =>
                    {
                        EquipInfoDel del = (info) => 
                        {
                            if (showInfo.itemObj != null)
                            {
                                UnityEngine.Object.DestroyImmediate(showInfo.itemObj);
                                showInfo.itemObj = null;
                            }
                            if (m_equpmentUIDList.Contains(equip.m_uid))
                            {
                                m_equpmentUIDList.Remove(equip.m_uid);
                            }
                            SetEquipInfo(showInfo, material, info);
                        };

                        Singleton<SinglePanelMgr>.Instance.EquipSelectpanel(del, SelectType.OtherEquips, GetCanReplaceEquip(material.id));
                    };
                }
                else
                {
                    showInfo.getBtnLab.text = TextManager.GetText_S(TextDef.Text151207);
                    UIEventListener.Get(showInfo.getBtnTrs.gameObject).onClick = (GameObject _go) =>
                    {
                        Common.UIPanelName[] closePanels = { Common.UIPanelName.ResourceMakePanel };
                        ItemJumpPanel.ItemJump(material.id, closePanels);
                    };
                }

                itemObj.AddComponent<BoxCollider>().size = new Vector3(100, 100, 0);
                UIEventListener.Get(itemObj).onClick = (GameObject _go) =>
                {
                    // The tip shows whichever EquipInfo this call ended with, either a bag piece
                    // or a display one.
                    UICommon.BaseTips.Instance.TipsPanelShow(equip, itemObj, null, null);
                };
                ret = true;
            }
        }
        return ret;
    }

    protected EquipInfo GetEquipInBag(int id)
    {
        EquipInfo ret = null;
        List<Goods.EquipInfo> infos = Goods.BackpackInfoManager.Instance.GetEquipListById((int)id);
        // Every unreserved match overwrites ret, so the last one in the bag list wins. Null means
        // every piece of that id is reserved or none exist.
        for (int i = 0; i < infos.Count; i++)
        {
            if (infos[i] != null && !m_equpmentUIDList.Contains(infos[i].m_uid))
            {
                ret = infos[i];
            }
        }
        return ret;
    }

    protected List<EquipInfo> GetCanReplaceEquip(int id)
    {
        // Unlike GetEquipInBag, this returns all unreserved matches. The piece already shown in
        // the slot is reserved, so it is left out.
        List<EquipInfo> ret = new List<EquipInfo>();
        List<Goods.EquipInfo> infos = Goods.BackpackInfoManager.Instance.GetEquipListById((int)id);
        for (int i = 0; i < infos.Count; i++)
        {
            if (infos[i] != null && !m_equpmentUIDList.Contains(infos[i].m_uid))
            {
                ret.Add(infos[i]);
            }
        }
        return ret;
    }

    protected void ClearAllMaterial()
    {
        for (int i = 0; i < materialShowInfo.Length; i++)
        {
            // Each material slot's icon is destroyed and its get button hidden. Money slots are
            // hidden by zero scale until SetMoneyInfo shows them again.
            if(materialShowInfo[i].itemObj != null)
            {
                UnityEngine.Object.DestroyImmediate(materialShowInfo[i].itemObj);
                materialShowInfo[i].itemObj = null;
            }
            materialShowInfo[i].getBtnTrs.localScale = Vector3.zero;
        }

        for (int i = 0; i < moneyShowInfo.Length; i++)
        {
            moneyShowInfo[i].trs.localScale = Vector3.zero;
        }
    }

    public void UpdateAllItemPrompt()
    {
        if(m_itemListParent != null)
        {
            List<int> noEnoughIds = null;
            // Rows are matched back to recipes by parsing the child name set in InitItemList. The
            // hidden template is named "Item", fails TryParse and is skipped.
            for (int i = 0; i < m_itemListParent.childCount; i++)
            {
                Transform curTrans = m_itemListParent.GetChild(i);
                if (curTrans != null)
                {
                    int id = 0;
                    Transform canMakeTrans = curTrans.FindChild("CanMake");
                    if(canMakeTrans != null && int.TryParse(curTrans.name, out id))
                    {
                        ItemTinker info = ItemTinker.Get(id);
                        if(info != null)
                        {
                            // Same rule as the initial list: CanMake is shown only when no
                            // material is short.
                            if (ResourceMakeManager.GetNoEnoughMaterialId(info.NeedItem, out noEnoughIds))
                            {
                                canMakeTrans.localScale = Vector3.one;
                            }
                            else
                            {
                                canMakeTrans.localScale = Vector3.zero;
                            }
                        }
                    }
                }
            }
        }
    }

    public void UpdatePrompt(ItemTinker info)
    {
        // Only the recipe shown in the detail area is refreshed; an update for any other recipe
        // leaves the view unchanged.
        if (info != null && curInfo != null && info.id == curInfo.id)
        {
            UpdateDetail(info);
        }
    }

    /// <summary>
    /// One material slot: obj is the parent for the built icon and itemObj is the current icon or
    /// null. getBtnTrs and getBtnLab form the button under it, which either jumps or replaces.
    /// </summary>
    protected class MaterialShowInfo
    {
        public GameObject obj;
        public Transform getBtnTrs;
        public UILabel getBtnLab;
        public GameObject itemObj;

        public MaterialShowInfo(Transform trs)
        {
            obj = trs.gameObject;
            getBtnTrs = trs.FindChild("GetBtn");
            getBtnLab = getBtnTrs.FindChild("Name").GetComponent<UILabel>();
        }
    }

    /// <summary>
    /// One money slot, shown or hidden by the scale of trs, with Num and Icon children for the
    /// amount and the currency icon.
    /// </summary>
    protected class MoneyShowInfo
    {
        public Transform trs;
        public UILabel numLab;
        public UISprite iconSpr;

        public MoneyShowInfo(Transform trs)
        {
            this.trs = trs;
            this.numLab = trs.FindChild("Num").GetComponent<UILabel>();
            this.iconSpr = trs.FindChild("Icon").GetComponent<UISprite>();
        }
    }
}

/// <summary>
/// 素材管理
/// </summary>
public class ResourceMakeManager : Singleton<ResourceMakeManager>
{
    // 网络消息管理
    Network.NetMessageReg m_msgReg = null;

    /// <summary>
    /// 初期化数据
    /// </summary>
    public override void Initialize()
    {
        // Only the equipment combine acknowledgement is bound, and Uninitialize disposes this
        // registration.
        m_msgReg = new Network.NetMessageReg(
            Network.NetMessageReg.Bind<GS2U_EqupmentCombinAck>(OnNetMessage)
            );
    }

    /// <summary>
    /// 析构数据
    /// </summary>
    public override void Uninitialize()
    {
        // 网络消息管理
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
        UninitializeData();
    }

    /// <summary>
    /// 析构数据
    /// </summary>
    public void UninitializeData()
    {
        ClearInfo();
    }

    /// <summary>
    /// 合成装备播放特效和声音
    /// </summary>
    void OnNetMessage(GS2U_EqupmentCombinAck msg)
    {
        // The effect and sound play only on a successful reply. The open ResourceMakePanel then
        // receives the recipe id through its UpdatePrompt(int).
        if(msg != null && msg.m_success)
        {
            PelroTo.VFXManager.Instance.PlayAt("ui/g_21", new Vector3(0, 0, 0),
            PelroTo.LayerUtils.UITop);
            EventSound.play(EventSound.TEvent.EquipImprove);
            ResourceMakePanel panel = UIManager.Instance.FindUISceneByType<ResourceMakePanel>();
            if(panel != null)
            {
                panel.UpdatePrompt((int)msg.m_combinID);
            }
        }
    }

    /// <summary>
    /// 析构信息
    /// </summary>
    void ClearInfo()
    {

    }

    /// <summary>
    /// Returns true when nothing is short. noEnoughId is always a new list, which stays empty for a
    /// null or fully met cost array. Money and item entries are checked one at a time against the
    /// bag. Equipment entries are deferred and grouped by id, with each entry counting as one piece
    /// regardless of its needNum, then compared with the number of such pieces in the bag.
    /// </summary>
    public static bool GetNoEnoughMaterialId(Materialcost[] cost, out List<int> noEnoughId)
    {
        bool ret = true;
        noEnoughId = new List<int>();
        long ownedCount = 0;

        List<Materialcost> equipCosts = new List<Materialcost>();
        Materialcost equipCo = null;
        if (cost != null)
        {
            for (int i = 0; i < cost.Length; i++) 
            {
                if(cost[i] == null)
                {
                    continue;
                }

                if (cost[i].id < 0)
                {
                    // Money is counted by wealth type, the negated id, using different arguments
                    // than the item count below.
                    ownedCount = Goods.BackpackInfoManager.GetItemNum(1, -cost[i].id, true);
                }
                else if (cost[i].id < 30000)
                {
                    ownedCount = Goods.BackpackInfoManager.GetItemNum(0, cost[i].id, false);
                }
                else
                {
                    // Example: costs {-1 need 500, 30010, 30010} form one group, 30010 needing 2.
                    // With only one such piece in the bag, 30010 is added to noEnoughId and the
                    // result is false.
                    equipCo = equipCosts.Find(t => { return t.id == cost[i].id; });
                    if (equipCo == null)
                    {
                        equipCo = new Materialcost();
                        equipCo.id = cost[i].id;
                        equipCo.needNum = 1;
                        equipCosts.Add(equipCo);
                    }
                    else
                    {
                        equipCo.needNum += 1;
                    }
                    continue;
                }

                if (ownedCount < cost[i].needNum)
                {
                    noEnoughId.Add(cost[i].id);
                    ret = false;
                }
            }
        }

        for (int i = 0; i < equipCosts.Count; i++)
        {
            ownedCount = Goods.BackpackInfoManager.Instance.GetEquipListById(equipCosts[i].id).Count;
            if (ownedCount < equipCosts[i].needNum)
            {
                noEnoughId.Add(equipCosts[i].id);
                ret = false;
            }
        }
        return ret;
    }
}
