/*
 * Shows a pet-granting item in a popup, with its name, type, level, description and price, plus a
 * rotatable 3D model of the pet named by the item's useParam1. Open reuses an existing instance or
 * creates one, then stores the item and pet id. It refreshes immediately only if Start has already
 * run; otherwise Start does the first refresh. Each refresh unloads the old model, loads the new
 * one synchronously and rewrites the labels. Closing from the background or the close button ends
 * in OnPreDestroy, which unloads the model and closes the 3D camera.
 */
using Common;
using Database;
using Goods;
using System;
using UnityEngine;

public class RechargeShowPetPanel : UIScene
{
    private const float space = 10f;

    private Transform m_loadModel;

    private Transform m_previewModel;

    private int m_petId;

    public RechargeShowPetPanel m_panel;

    private Transform m_offset;

    private Transform topTrans;

    private GameObject m_baseAttribute;

    private UILabel m_baseText;

    private UILabel m_type;

    private UILabel m_level;

    private Transform m_money;

    private GameObject m_picture;

    private UILabel m_name;

    private UISprite m_nameBg;

    private Item m_item;

    private ItemTipsModel m_itemModel;

    private Transform m_useNum;

    private UILabel m_numLabel;

    private GameObject m_Icon;

    private float y;

    /// <summary>
    /// Set after Start's first RefreshShow, and tells Open whether it has to refresh the panel
    /// itself.
    /// </summary>
    private bool m_started;

    /// <summary>
    /// The item is read again from the Item table by id, so the stored data is the table entry
    /// rather than the caller's object.
    /// </summary>
    public static RechargeShowPetPanel Open(Item item)
    {
        RechargeShowPetPanel rechargeShowPetPanel = Singleton<UIManager>.Instance.FindUISceneByType<RechargeShowPetPanel>();
        if (rechargeShowPetPanel == null)
        {
            rechargeShowPetPanel = Singleton<UIManager>.Instance.OpenScene<RechargeShowPetPanel>("UI/Panel/RechargeActivity/RechargeShowPetPanel", true, true, true);
        }
        else
        {
            rechargeShowPetPanel.gameObject.SetActive(true);
        }
        Item item2 = (rechargeShowPetPanel.m_item = Item.Get(item.id));
        rechargeShowPetPanel.m_petId = rechargeShowPetPanel.m_item.useParam1;
        rechargeShowPetPanel.m_panel = rechargeShowPetPanel;
        if (rechargeShowPetPanel.m_started)
        {
            rechargeShowPetPanel.RefreshShow();
        }
        return rechargeShowPetPanel;
    }

    private void Awake()
    {
        m_offset = base.gameObject.transform.FindChild("Anchor/Offset");
        topTrans = m_offset.FindChild("Top");
        m_baseAttribute = topTrans.FindChild("BaseAttribute").gameObject;
        m_baseText = m_baseAttribute.transform.FindChild("Text").GetComponent<UILabel>();
        m_level = topTrans.FindChild("Level").GetComponent<UILabel>();
        m_money = m_offset.FindChild("Money");
        m_picture = topTrans.FindChild("ItemPic").gameObject;
        m_name = topTrans.FindChild("Name").GetComponent<UILabel>();
        m_nameBg = topTrans.FindChild("Name/BG").GetComponent<UISprite>();
        m_type = topTrans.FindChild("Type").GetComponent<UILabel>();
        // A click anywhere on the panel's own background closes it, the same as the close button.
        UIEventListener.Get(base.gameObject).onClick = delegate
        {
            Singleton<UIManager>.Instance.CloseScene(this);
        };
        UIEventListener.Get(base.transform.Find("Anchor/Offset/Top/ButtonClose").gameObject).onClick = OnClose;
        UIEventListener.Get(base.transform.Find("Anchor/Preview/Frame").gameObject).onDrag = OnDragModel;
        m_previewModel = base.transform.Find("Anchor/Preview/Model");
    }

    private void Start()
    {
        Singleton<UIManager>.Instance.OpenCamera(CameraType.ThreeD);
        RefreshShow();
        m_started = true;
        // If the panel is gone when the texture arrives, the texture is unloaded. Otherwise it
        // goes to AddDynaUsedTextures even when the frame was not found.
        TextureLoader.AsyncLoadTexture("Textures/UI/rank_panel", delegate (UnityEngine.Object retObject)
        {
            Texture2D texture2D = retObject as Texture2D;
            RechargeShowPetPanel rechargeShowPetPanel = Singleton<UIManager>.Instance.FindUISceneByType<RechargeShowPetPanel>();
            if (rechargeShowPetPanel != null)
            {
                Transform frame = rechargeShowPetPanel.transform.FindChild("Anchor/Preview/Frame");
                UITexture uITexture = (!(frame == null)) ? frame.GetComponent<UITexture>() : null;
                if (uITexture != null && texture2D != null)
                {
                    uITexture.mainTexture = texture2D;
                }
                rechargeShowPetPanel.AddDynaUsedTextures(texture2D);
            }
            else
            {
                TextureLoader.UnloadTexture(ref texture2D);
            }
        });
    }

    private void OnClose(GameObject go)
    {
        Singleton<UIManager>.Instance.CloseScene(this);
    }

    /// <summary>
    /// The old model is unloaded first, so a reused panel never shows two pets.
    /// </summary>
    private void RefreshShow()
    {
        UnloadModel();
        PreviewModel(m_petId);
        SetMes(m_item);
        SetMoneyNum(m_item);
    }

    /// <summary>
    /// A horizontal drag spins the model around its vertical axis at half speed, so a 20 pixel drag
    /// to the right turns it 10 degrees the other way.
    /// </summary>
    private void OnDragModel(GameObject go, Vector2 delta)
    {
        if (m_loadModel != null)
        {
            m_loadModel.Rotate(0f, (0f - delta.x) / 2f, 0f);
        }
    }

    /// <summary>
    /// Non-positive ids and unknown pets leave the preview empty. The load is synchronous, so the
    /// model is placed within this same call.
    /// </summary>
    private void PreviewModel(int petID)
    {
        if (petID <= 0)
        {
            return;
        }
        Pet pet = Pet.Get(petID);
        if (!(pet == null))
        {
            string mountResourcePath = PelnoTra.RoleLoader.EntityInfo.GetMountResourcePath(pet.PetModelID);
            PelroTo.ResHolder resHolder = PelroTo.GameAssetsLoader.LoadModelFromFile(mountResourcePath);
            if ((bool)resHolder)
            {
                m_loadModel = (Transform)resHolder;
                Xft.XffectComponent[] componentsInChildren = m_loadModel.GetComponentsInChildren<Xft.XffectComponent>();
                for (int i = 0; i < componentsInChildren.Length; i++)
                {
                    if (componentsInChildren[i] != null)
                    {
                        componentsInChildren[i].MyCamera = Singleton<UIManager>.Instance.Camera3D;
                    }
                }
                // Scale is 280 times the pet's UIModelScale, so 0.5 gives 140. The position and
                // the 145 degree yaw are fixed for every pet.
                float modelScale = 280f * pet.UIModelScale;
                m_loadModel.parent = m_previewModel;
                m_loadModel.localPosition = new Vector3(0f, -380f, 5000f);
                m_loadModel.localScale = new Vector3(modelScale, modelScale, modelScale);
                m_loadModel.localRotation = Quaternion.Euler(0f, 145f, 0f);
                NGUITools.SetLayer(m_loadModel.gameObject, PelroTo.LayerUtils.UIRole);
                Animation anim = m_loadModel.GetComponent<Animation>();
                if (anim != null)
                {
                    anim.wrapMode = WrapMode.Loop;
                    anim.cullingType = AnimationCullingType.BasedOnRenderers;
                    anim.Play("idle");
                }
            }
        }
    }

    /// <summary>
    /// The previous icon is destroyed immediately, so the icon made by ItemSet.SetItem is the only
    /// one under m_picture. The name and its background share the quality colour, and the type and
    /// level turn red when the class or level checks fail.
    /// </summary>
    private void SetMes(Item m)
    {
        Item item = m;
        if (item != null)
        {
            if (m_Icon != null)
            {
                UnityEngine.Object.DestroyImmediate(m_Icon);
            }
            m_name.text = item.name;
            Color color = GoodsValue.GetColor(item.quality);
            m_name.color = color;
            m_Icon = ItemSet.SetItem(m_picture, m, 1u, false, false);
            m_nameBg.color = color;
            m_type.text = GoodsValue.GetItemType(item.itemType);
            if (!ItemCheck.CheckItemCareer(item.usePlayerClass))
            {
                m_type.color = Color.red;
            }
            m_level.text = item.level.ToString();
            if (!ItemCheck.CheckLevel(item.level))
            {
                m_level.color = Color.red;
            }
            SetAttribute(item.desc, m_baseText, m_baseAttribute);
        }
    }

    /// <summary>
    /// Shows the item's price next to a BindGold money icon.
    /// </summary>
    private void SetMoneyNum(Item item)
    {
        UISprite moneyIcon = m_money.FindChild("Icon").GetComponent<UISprite>();
        UIResourPath.SetMoneyIcon(WealthType.BindGold, moneyIcon);
        UILabel priceLabel = m_money.FindChild("Value").GetComponent<UILabel>();
        priceLabel.text = item.price.ToString();
    }

    /// <summary>
    /// A null description hides the whole attribute block instead of leaving an empty label.
    /// </summary>
    private void SetAttribute(string desc, UILabel label, GameObject spriteObj)
    {
        if (desc == null)
        {
            spriteObj.SetActive(false);
            return;
        }
        WordwrapUtil.WrappedUILabel(label, desc);
    }

    protected override void OnPreDestroy()
    {
        UnloadModel();
        Singleton<UIManager>.Instance.CloseCamera(CameraType.ThreeD);
    }

    /// <summary>
    /// Sets the animation back to AlwaysAnimate, undoing PreviewModel's BasedOnRenderers, then
    /// unloads the model through the ref field.
    /// </summary>
    private void UnloadModel()
    {
        if (m_loadModel != null)
        {
            Animation anim = m_loadModel.GetComponent<Animation>();
            if (anim != null)
            {
                anim.cullingType = AnimationCullingType.AlwaysAnimate;
            }
            PelroTo.GameAssetsLoader.Unload(ref m_loadModel);
        }
    }
}
