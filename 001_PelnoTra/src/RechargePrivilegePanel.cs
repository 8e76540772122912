/*
 * Shows purchasable privilege packages one level at a time, with a 3D model preview, reward slots
 * and a buy button. Enabling the panel resets it to level 1 and asks the server for already
 * purchased ids. That reply, or a successful buy reply, fills m_iDList and calls UpdatePanel,
 * which redraws the labels, arrows and items and starts an async model load. The left and right
 * arrows step m_curLevel between 1 and the package key count. They are ignored while
 * m_CanLoadNextModel is false, which lasts from the start of PreviewModel until OnModelLoaded
 * finishes. Buying checks VIP level and diamonds locally, then sends a request once the player
 * confirms.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;

public class RechargePrivilegePanel : UIScene
{
    private GameObject m_Buy;

    private GameObject m_btnLeft;

    private GameObject m_btnRight;

    private UILabel m_title;

    private UILabel m_txtDescription;

    private Transform m_loadModel;

    private string BasePath = "Prefab/role/";

    /// <summary>
    /// Current page, used directly as the KnightedPackage key; the arrow handlers keep it between 1
    /// and m_knighteLen.
    /// </summary>
    private int m_curLevel = -1;

    /// <summary>
    /// Number of reward slots, item_0 upward, collected in Awake; a package can show at most this
    /// many rewards.
    /// </summary>
    private int m_itemLen = 4;

    private List<Transform> m_itemlist = new List<Transform>();

    private Transform m_previewModel;

    /// <summary>
    /// Local position of the preview anchor captured in Awake; each package's ModelPosition offset
    /// is added to this base.
    /// </summary>
    private Vector3 m_modelPos = Vector3.zero;

    private UILabel m_Purchased;

    private UILabel m_Integral;

    private UILabel m_modeName;

    private UILabel m_diamondNum;

    /// <summary>
    /// UI size passed to the world-position helper in OnModelLoaded so the model is fitted to the
    /// preview card.
    /// </summary>
    private float m_cardInnerSize = 100f;

    /// <summary>
    /// Package ids the server reports as already bought; UpdatePanel hides the buy button for any
    /// id found here.
    /// </summary>
    private List<ushort> m_iDList = new List<ushort>();

    private UILabel m_btnleftText;

    private UILabel m_btnRightText;

    /// <summary>
    /// Original text of the Integral label, kept as a format template so each page can format its
    /// own Integral value into it.
    /// </summary>
    private string m_txt;

    private Network.NetMessageReg m_msgReg;

    private int m_knightedPackageLen;

    /// <summary>
    /// Count of KnightedPackage keys, which is the highest page the right arrow can reach.
    /// </summary>
    private int m_knighteLen;

    /// <summary>
    /// Navigation gate that is false while a preview model is loading, so a page change cannot
    /// start a second load.
    /// </summary>
    private bool m_CanLoadNextModel = true;

    private void Awake()
    {
        m_title = base.transform.Find("title").GetComponent<UILabel>();
        m_title.depth = 8;
        m_txtDescription = base.transform.Find("txtDescription").GetComponent<UILabel>();
        m_modeName = base.transform.Find("Preview/modeName").GetComponent<UILabel>();
        m_modeName.depth = 8;
        m_Integral = base.transform.Find("Buy/Integral").GetComponent<UILabel>();
        m_diamondNum = base.transform.Find("Buy/num").GetComponent<UILabel>();
        m_btnLeft = base.transform.Find("btnLeft").gameObject;
        m_btnRight = base.transform.Find("btnRight").gameObject;
        m_btnleftText = m_btnLeft.transform.Find("Text").GetComponent<UILabel>();
        m_btnRightText = m_btnRight.transform.Find("Text").GetComponent<UILabel>();
        m_Buy = base.transform.Find("Buy").gameObject;
        m_Purchased = base.transform.Find("Purchased").GetComponent<UILabel>();
        m_previewModel = base.transform.Find("Preview/Model");
        // Stored once so later pages offset from the authored position rather than from a position
        // an earlier page already moved.
        m_modelPos = m_previewModel.localPosition;
        m_knighteLen = Database.KnightedPackage.GetKeys().Count;
        m_txt = m_Integral.text;
        // The background is applied only while a RechargeActivityPanel is open, and the fixed
        // width and height set after ResizeUIByObj override whatever size it chose.
        TextureLoader.AsyncLoadTexture("Textures/UI/QianDao_bak", delegate (Object retObject)
        {
            RechargeActivityPanel rechargeActivityPanel = Singleton<UIManager>.Instance.FindUISceneByType<RechargeActivityPanel>();
            Texture2D texture2D = retObject as Texture2D;
            if (rechargeActivityPanel != null && texture2D != null)
            {
                UITexture background = base.transform.FindChild("BG_1").GetComponent<UITexture>();
                background.mainTexture = texture2D;
                TextureLoader.ResizeUIByObj(background, retObject);
                background.width = 732;
                background.height = 526;
            }
            // The result is added to the inherited m_dynaUsedTextures list whether or not it was
            // applied.
            m_dynaUsedTextures.Add(texture2D);
        });
        TextureLoader.AsyncLoadTexture("Textures/UI/pvpbak", delegate (Object retObject)
        {
            RechargeActivityPanel rechargeActivityPanel = Singleton<UIManager>.Instance.FindUISceneByType<RechargeActivityPanel>();
            Texture2D texture2D = retObject as Texture2D;
            if (rechargeActivityPanel != null && texture2D != null)
            {
                UITexture frame = base.transform.FindChild("Preview/Frame123").GetComponent<UITexture>();
                frame.mainTexture = texture2D;
                TextureLoader.ResizeUIByObj(frame, retObject);
                frame.width = 314;
                frame.height = 404;
            }
            m_dynaUsedTextures.Add(texture2D);
        });
        // Slots start hidden, and updateItemList shows only as many as the current package has
        // rewards.
        for (int i = 0; i < m_itemLen; i++)
        {
            Transform itemSlot = base.transform.Find("item/item_" + i);
            itemSlot.gameObject.SetActive(false);
            m_itemlist.Add(itemSlot);
        }
        UIEventListener.Get(m_btnLeft).onClick = btnLeftHandler;
        UIEventListener.Get(m_btnRight).onClick = btnRightHandler;
        UIEventListener.Get(m_Buy).onClick = btnBuyHandler;
        // Paired with CloseCamera in OnPreDestroy; the model preview renders through this 3D
        // camera.
        Singleton<UIManager>.Instance.OpenCamera(CameraType.ThreeD);
        // Both acknowledgements route to the OnNetMessage overloads, and this registration is
        // disposed in OnPreDestroy.
        m_msgReg = new Network.NetMessageReg(Network.NetMessageReg.Bind<Network.Messages.GS2U_RequesBuyIDAck>(OnNetMessage), Network.NetMessageReg.Bind<Network.Messages.GS2U_RequestForeverLimitIDAck>(OnNetMessage));
        m_knightedPackageLen = Database.KnightedPackage.GetKeys().Count;
    }

    private void SendRequestForeverLimitIDAck()
    {
        Network.Messages.U2GS_RequesForeverLimitID uRequesForeverLimitID = new Network.Messages.U2GS_RequesForeverLimitID();
        uRequesForeverLimitID.m_type = 1;
        Network.Networker.Instance.SendMessage(uRequesForeverLimitID);
    }

    /// <summary>
    /// Replaces the purchased list wholesale, and a null list from the server is treated as nothing
    /// bought.
    /// </summary>
    private void OnNetMessage(Network.Messages.GS2U_RequestForeverLimitIDAck msg)
    {
        if (msg.m_iDList == null)
        {
            m_iDList = new List<ushort>();
        }
        else
        {
            m_iDList = msg.m_iDList;
        }
        UpdatePanel();
    }

    /// <summary>
    /// A failed purchase changes nothing. On success the id is added locally, so the page shows as
    /// purchased without requesting the list again.
    /// </summary>
    private void OnNetMessage(Network.Messages.GS2U_RequesBuyIDAck msg)
    {
        if (msg.m_succ)
        {
            m_iDList.Add((ushort)msg.m_id);
            UpdatePanel();
        }
    }

    /// <summary>
    /// Called from OnEnable after Awake, so the labels and m_msgReg already exist when the request
    /// goes out. The page is drawn only when the reply arrives.
    /// </summary>
    private void InitPanel()
    {
        m_curLevel = 1;
        // A reopened panel starts with navigation unlocked, even if an earlier model load never
        // reached OnModelLoaded.
        m_CanLoadNextModel = true;
        SendRequestForeverLimitIDAck();
    }

    private void OnEnable()
    {
        InitPanel();
    }

    private void OnDisable()
    {
        m_curLevel = 1;
    }

    /// <summary>
    /// Steps back one page unless a model is loading or the page is already 1.
    /// </summary>
    private void btnLeftHandler(GameObject go)
    {
        if (m_CanLoadNextModel)
        {
            if (m_curLevel > 1)
            {
                m_curLevel--;
                UpdatePanel();
            }
        }
    }

    /// <summary>
    /// Steps forward one page unless a model is loading or the page is already m_knighteLen.
    /// </summary>
    private void btnRightHandler(GameObject go)
    {
        if (m_CanLoadNextModel)
        {
            if (m_curLevel < m_knighteLen)
            {
                m_curLevel++;
                UpdatePanel();
            }
        }
    }

    /// <summary>
    /// Checks run in order and stop at the first failure: missing package, VIP level below
    /// package.level, then diamonds below package.Diamonds, with a prompt for the last two. Only
    /// the confirm button sends the buy request and cancel has no action. The list update waits for
    /// GS2U_RequesBuyIDAck.
    /// </summary>
    private void btnBuyHandler(GameObject go)
    {
        Database.KnightedPackage knightedPackage = Database.KnightedPackage.Get(m_curLevel);
        if (knightedPackage == null)
        {
            return;
        }
        if (Singleton<VipManager>.Instance.VipLevel < knightedPackage.level)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.SystemCommon_9), null, null, 0, MsgPriority.Low, true);
            return;
        }
        if (PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond) < knightedPackage.Diamonds)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.PanelVip_5), null, null, 0, MsgPriority.Low, true);
            return;
        }
        ButtonInformation buttonInformation = new ButtonInformation();
        buttonInformation.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
        buttonInformation.buttonFunc = delegate
        {
            Network.Messages.U2GS_RequesBuyID uRequesBuyID = new Network.Messages.U2GS_RequesBuyID();
            uRequesBuyID.m_type = 1;
            uRequesBuyID.m_id = (uint)knightedPackage.id;
            Network.Networker.Instance.SendMessage(uRequesBuyID);
        };
        ButtonInformation buttonInformation2 = new ButtonInformation();
        buttonInformation2.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
        buttonInformation2.buttonFunc = null;
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Locale.TextManager.GetText_S(Locale.TextDef.PanelRankActivity_10), buttonInformation, buttonInformation2, 0, MsgPriority.Low, true);
    }

    private void OnDragModel(GameObject go, Vector2 delta)
    {
        if (m_loadModel != null)
        {
            m_loadModel.Rotate(0f, 0f, 0f - delta.x);
        }
    }

    /// <summary>
    /// Both arrows start visible and are hidden at the ends. Each arrow's text is the KnightedLevel
    /// txt of the neighbouring package's level, so on page 3 the left text comes from package 2 and
    /// the right from package 4. If the current package is missing, the labels, items and model
    /// keep their previous content.
    /// </summary>
    public void UpdatePanel()
    {
        m_btnLeft.SetActive(true);
        m_btnRight.SetActive(true);
        Database.KnightedLevel knightedLevel;
        if (m_curLevel <= 1)
        {
            m_btnLeft.SetActive(false);
        }
        else
        {
            Database.KnightedPackage knightedPackage = Database.KnightedPackage.Get(m_curLevel - 1);
            if (knightedPackage != null)
            {
                knightedLevel = Database.KnightedLevel.Get(knightedPackage.level);
                if (knightedLevel != null)
                {
                    m_btnleftText.text = knightedLevel.txt;
                }
            }
        }
        if (m_curLevel >= m_knighteLen)
        {
            m_btnRight.SetActive(false);
        }
        else
        {
            Database.KnightedPackage knightedPackage2 = Database.KnightedPackage.Get(m_curLevel + 1);
            if (knightedPackage2 != null)
            {
                knightedLevel = Database.KnightedLevel.Get(knightedPackage2.level);
                if (knightedLevel != null)
                {
                    m_btnRightText.text = knightedLevel.txt;
                }
            }
        }
        Database.KnightedPackage knightedPackage3 = Database.KnightedPackage.Get(m_curLevel);
        if (knightedPackage3 != null)
        {
            // List.Find returns the matching id, or 0 when none matches, so this test is true only
            // when a nonzero matching id is in m_iDList.
            if (m_iDList.Find((ushort _iD) => _iD == knightedPackage3.id) > 0)
            {
                m_Buy.SetActive(false);
                m_Purchased.gameObject.SetActive(true);
            }
            else
            {
                m_Buy.SetActive(true);
                m_Purchased.gameObject.SetActive(false);
            }
            m_title.text = knightedPackage3.name;
            m_modeName.text = knightedPackage3.Model_name;
            m_diamondNum.text = knightedPackage3.Diamonds.ToString();
            m_txtDescription.text = knightedPackage3.Explain;
            m_Integral.text = string.Format(m_txt, knightedPackage3.Integral);
            // Starts the async load, which locks navigation until OnModelLoaded runs.
            PreviewModel(knightedPackage3);
            updateItemList(knightedPackage3);
        }
    }

    /// <summary>
    /// Hides every slot, then fills slot i with reward i. GetItemData must have no more entries
    /// than m_itemlist, because slots are indexed directly.
    /// </summary>
    private void updateItemList(Database.KnightedPackage _curData)
    {
        int i;
        for (i = 0; i < m_itemlist.Count; i++)
        {
            m_itemlist[i].gameObject.SetActive(false);
        }
        for (i = 0; i < _curData.GetItemData.Length; i++)
        {
            Transform itemSlot = m_itemlist[i];
            itemSlot.gameObject.SetActive(true);
            Transform goodContainer = itemSlot.Find("good");
            for (int j = 0; j < goodContainer.childCount; j++)
            {
                // Object.Destroy takes effect at the end of the frame, so childCount does not
                // shrink during this loop and every old grid gets removed.
                Object.Destroy(goodContainer.GetChild(j).gameObject);
            }
            UILabel nameLabel = itemSlot.Find("text").GetComponent<UILabel>();
            Database.Item item = null;
            Database.Equipment equipment = null;
            GoodGrid goodGrid = null;
            // Ids below 30000 are looked up in the Item table and all others in the Equipment
            // table, so 29999 is read as an item and 30000 as equipment.
            bool gotItem = _curData.GetItemData[i].m_itemid < 30000;
            if (gotItem)
            {
                item = Database.Item.Get(_curData.GetItemData[i].m_itemid);
            }
            else
            {
                equipment = Database.Equipment.Get(_curData.GetItemData[i].m_itemid);
            }
            if (gotItem && item != null)
            {
                goodGrid = GoodGrid.Create(item, _curData.GetItemData[i].m_num);
            }
            else
            {
                goodGrid = GoodGrid.Create(equipment, _curData.GetItemData[i].m_num);
            }
            goodGrid.gameObject.name = _curData.GetItemData[i].m_itemid.ToString();
            // The icon sits above the quality frame and the background, which share depth 2.
            goodGrid.transform.Find("Icon").GetComponent<UISprite>().depth = 3;
            goodGrid.transform.Find("QualityBG").GetComponent<UISprite>().depth = 2;
            Transform gridBg = goodGrid.transform.Find("BG");
            gridBg.GetComponent<UISprite>().depth = 2;
            if (item != null)
            {
                nameLabel.text = item.name;
            }
            else if (equipment != null)
            {
                nameLabel.text = equipment.Name;
            }
            Transform gridTransform = goodGrid.transform;
            // Reparented into the slot and reset to the slot origin with identity rotation and
            // unit scale, on the slot's layer.
            gridTransform.parent = goodContainer;
            gridTransform.localPosition = Vector3.zero;
            gridTransform.localRotation = Quaternion.identity;
            gridTransform.localScale = Vector3.one;
            goodGrid.gameObject.layer = goodContainer.gameObject.layer;
            goodGrid.OnClick = OnClick_RewardItem;
        }
    }

    /// <summary>
    /// Opens the tips panel that matches the grid's data type. Items and equipment use their table
    /// ids, while GoodBaseInfo uses the uid of whichever of ItemInfo or EquipInfo it holds.
    /// </summary>
    private void OnClick_RewardItem(GameObject go)
    {
        if (!(go != null))
        {
            return;
        }
        GoodGrid goodGrid = go.transform.GetComponent<GoodGrid>();
        switch (goodGrid.type)
        {
            case GoodGrid.TDataType.EDType_Item:
                if (goodGrid.item != null)
                {
                    Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(goodGrid.item.id, go, false, null, null, true);
                }
                break;
            case GoodGrid.TDataType.EDType_Equipment:
                if (goodGrid.equip != null)
                {
                    Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(goodGrid.equip.id, goodGrid.param, false, go);
                }
                break;
            case GoodGrid.TDataType.EDType_GoodBaseInfo:
                {
                    Goods.GoodsInfoBase good = goodGrid.good;
                    Goods.ItemInfo itemInfo = good as Goods.ItemInfo;
                    Goods.EquipInfo equipInfo = good as Goods.EquipInfo;
                    if (itemInfo != null)
                    {
                        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(itemInfo.m_uid, go, null, null, true);
                    }
                    else if (equipInfo != null)
                    {
                        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(equipInfo.m_uid, go, null, null, true);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Fits the loaded model into the preview card. Its size is the largest mesh extent, or half
    /// the CharacterController height for characters, which also loop their idle animation. A
    /// positive data.Size divides it, so an extent of 2 with Size 0.5 gives 4. The helper then
    /// turns that size and m_cardInnerSize into a world position.
    /// </summary>
    private void OnModelLoaded(Transform trans, Database.KnightedPackage data)
    {
        if (!(trans != null))
        {
            return;
        }
        trans.parent = m_previewModel;
        Common.UnityUtils.ResetLossyScale(trans);
        float modelSize = 0f;
        MeshFilter meshFilter = trans.GetComponent<MeshFilter>();
        CharacterController characterController = null;
        if (meshFilter != null)
        {
            Vector3 extents = meshFilter.mesh.bounds.extents;
            modelSize = ((extents.x > extents.y) ? extents.x : extents.y);
            modelSize = ((modelSize > extents.z) ? modelSize : extents.z);
        }
        else if ((bool)(characterController = trans.GetComponent<CharacterController>()))
        {
            modelSize = characterController.height / 2f;
            Animation anim = trans.GetComponent<Animation>();
            if (anim != null)
            {
                anim.Play("idle");
                anim.wrapMode = WrapMode.Loop;
                anim.cullingType = AnimationCullingType.BasedOnRenderers;
            }
        }
        if (data.Size > 0f)
        {
            modelSize /= data.Size;
        }
        // The offset is applied to the saved base and not to the current position, so offsets do
        // not build up across pages.
        if (data.ModelPosition != null)
        {
            m_previewModel.localPosition = m_modelPos + new Vector3(data.ModelPosition[0], data.ModelPosition[1], data.ModelPosition[2]);
        }
        else
        {
            m_previewModel.localPosition = m_modelPos;
        }
        Vector3 _resultWorldPos = Vector3.zero;
        Camera camera3D = Singleton<UIManager>.Instance.Camera3D;
        Common.CommonHelper.UIHelps.GetTargetObjectWorldPosAdjustedByUISize(m_previewModel.gameObject, modelSize, m_cardInnerSize, Singleton<UIManager>.Instance.camera, camera3D, ref _resultWorldPos);
        // Effects render through the 3D UI camera so they appear in the preview.
        Xft.XffectComponent[] componentsInChildren = trans.GetComponentsInChildren<Xft.XffectComponent>();
        for (int i = 0; i < componentsInChildren.Length; i++)
        {
            if (componentsInChildren[i] != null)
            {
                componentsInChildren[i].MyCamera = camera3D;
            }
        }
        trans.position = _resultWorldPos;
        Common.UnityUtils.SetLayer(trans, PelroTo.LayerUtils.UIRole);
        Common.CommonHelper.UIHelps.SetLookAtCamera(trans, Common.CommonHelper.UIHelps.UICameraType.Camera3D);
        // Applied after SetLookAtCamera, so a configured rotation replaces the look-at
        // orientation.
        if (data.ModelRotation != null)
        {
            trans.localEulerAngles = new Vector3(data.ModelRotation[0], data.ModelRotation[1], data.ModelRotation[2]);
        }
        // Unlocks the arrow buttons; this is reached only when a model was actually delivered.
        m_CanLoadNextModel = true;
    }

    /// <summary>
    /// Unloads the previous preview before requesting the next one; model paths are relative to
    /// BasePath. The loaded instance is stored in this panel's m_loadModel and then fitted by
    /// OnModelLoaded.
    /// </summary>
    private void PreviewModel(Database.KnightedPackage data)
    {
        m_CanLoadNextModel = false;
        if (m_loadModel != null)
        {
            PelroTo.GameAssetsLoader.Unload(ref m_loadModel);
        }
        string modelPath = BasePath + data.Model_path;
        PelroTo.GameAssetsLoader.LoadModelFromFileAsync(modelPath, delegate (PelroTo.ResHolder objHandler)
        {
            RechargeActivityPanel rechargeActivityPanel = Singleton<UIManager>.Instance.FindUISceneByType<RechargeActivityPanel>();
            // The load is async, so the panel may have closed by the time it finishes. In that
            // case the freshly loaded handle is unloaded.
            RechargePrivilegePanel rechargePrivilegePanel = (!(rechargeActivityPanel == null)) ? rechargeActivityPanel.GetPrivilegePage() : null;
            if (rechargePrivilegePanel != null)
            {
                m_loadModel = (Transform)objHandler;
                OnModelLoaded(m_loadModel, data);
            }
            else
            {
                Transform loadedModel = (Transform)objHandler;
                PelroTo.GameAssetsLoader.Unload(ref loadedModel);
            }
        }, PelroTo.AssetLoadOption.InstantiatePrefab);
    }

    /// <summary>
    /// Unloads the preview, closes the 3D camera opened in Awake, and disposes the network
    /// registration so no acknowledgement reaches this panel afterwards.
    /// </summary>
    protected override void OnPreDestroy()
    {
        m_curLevel = 0;
        if (m_loadModel != null)
        {
            PelroTo.GameAssetsLoader.Unload(ref m_loadModel);
        }
        Singleton<UIManager>.Instance.CloseCamera(CameraType.ThreeD);
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
        m_iDList.Clear();
        m_iDList = null;
    }
}
