/*
 * Shows one weapon at a time as a UI scene with a rotating 3D model. Start finds the child
 * widgets, wires the button handlers and calls InitBtns. InitBtns builds one selector button per
 * weapon key and selects the first, which runs UpdateInfo. UpdateInfo looks up the table row for
 * the weapon's id and level, then fills either the not-activated view or the activated view; each
 * of those loads the model. WeaponImproveManager calls the static UpdateWeaponInfo after server
 * results, so the shown weapon refreshes in place. The 3D camera is opened in Start and closed in
 * OnPreDestroy.
 */
using Common;
using Database;
using Locale;
using UnityEngine;
using UICommon;
using PelroTo;

public class WeaponImprovePanel : UIScene
{
    const string modelBgPath = "Textures/UI/diamond_BG";
    /// <summary>
    /// Set together in UpdateInfo and read by the upgrade button handlers.
    /// </summary>
    ShenQi m_curShenQi;
    WeaponImproveManager.WeaponInfo m_curWeaponInfo;

    Transform offsetTrs;

    GameObject baseinfoObj;
    GameObject baseDescObj;
    // baseinfo
    UILabel m_nameLab;
    UILabel m_propsLab;
    UILabel m_skillNameLab;
    UILabel m_skillDescLab;

    UITexture m_modelBg;
    Transform m_model;
    Transform m_modelParent;

    // basedesc
    UILabel m_noActiveNameLab;
    UILabel m_noActiveDescLab;
    GameObject m_materialObj;
    UISprite m_materialIcon;
    UISprite m_materialBg;

    GameObject m_skillImproBtn;
    GameObject m_weaponImproBtn;

    /// <summary>
    /// World position for the model, computed from the ModelPos UI anchor in OnModelLoaded.
    /// </summary>
    Vector3 m_modelPos = Vector3.zero;
    /// <summary>
    /// Degrees per frame around local z applied in Update; each drag replaces it, so the model
    /// keeps spinning the way it was last dragged, e.g. a drag with delta.x 4 leaves -4 per frame.
    /// </summary>
    float direction = -1f;


    #region UIScene
    /// <summary>
    /// Ignored unless the panel is open and showing the same weapon id.
    /// </summary>
    public static void UpdateWeaponInfo(WeaponImproveManager.WeaponInfo info)
    {
        var panel = Game.GlobalUI.sharedInstance.TryGet<WeaponImprovePanel>(Game.GlobalUI.GroupId.Default, 0);
        if (panel != null && panel.m_curShenQi != null && panel.m_curShenQi.id == info.id)
        {
            panel.UpdateInfo(info);
        }
    }

    void Start()
    {
        Singleton<UIManager>.Instance.OpenCamera(CameraType.ThreeD);

        offsetTrs = transform.FindChild("Anchor/Offset");

        var contentTrs = offsetTrs.FindChild("Content");

        var baseinfoTrs = contentTrs.FindChild("BaseInfo");
        baseinfoObj = baseinfoTrs.gameObject;
        m_nameLab = baseinfoTrs.FindChild("Name").GetComponent<UILabel>();
        m_propsLab = baseinfoTrs.FindChild("Props/PropsValue").GetComponent<UILabel>();
        m_skillNameLab = baseinfoTrs.FindChild("Skill/SkillName").GetComponent<UILabel>();
        m_skillDescLab = baseinfoTrs.FindChild("Skill/PropsValue").GetComponent<UILabel>();
        
        var basedescTrs = contentTrs.FindChild("BaseDesc");
        baseDescObj = basedescTrs.gameObject;
        m_noActiveNameLab = basedescTrs.FindChild("Name").GetComponent<UILabel>();
        m_noActiveDescLab = basedescTrs.FindChild("Desc").GetComponent<UILabel>();
        m_materialObj = basedescTrs.FindChild("Material").gameObject; 
        m_materialIcon = basedescTrs.FindChild("Material/Item/Icon").GetComponent<UISprite>();
        m_materialBg = basedescTrs.FindChild("Material/Item/QualityBg").GetComponent<UISprite>();

        m_modelBg = contentTrs.FindChild("Model/BG").GetComponent<UITexture>();
        m_modelParent = contentTrs.FindChild("Model/Model");

        // The parent carries the rotation and the 360 scale; OnModelLoaded resets the model's own
        // scale to one under it.
        m_modelParent.localEulerAngles = new Vector3(-90f, -180f, 0f);
        m_modelParent.localScale = new Vector3(360f, 360f, 360f);

        UIEventListener.Get(contentTrs.FindChild("Model/Drag").gameObject).onDrag += OnDragModel;

        UIEventListener.Get(offsetTrs.FindChild("CloseButton").gameObject).onClick += OnClick_Close;
        UIEventListener.Get(basedescTrs.FindChild("ActiveBtn").gameObject).onClick += OnClick_ImproveWeapon;

        m_skillImproBtn = baseinfoTrs.FindChild("Buttons/SkillImpro").gameObject;
        m_weaponImproBtn = baseinfoTrs.FindChild("Buttons/WeaponImpro").gameObject;
        UIEventListener.Get(m_skillImproBtn).onClick += OnClick_ImproveSkill;
        UIEventListener.Get(m_weaponImproBtn).onClick += OnClick_ImproveWeapon;

        // Must run after every label and button above is found, because selecting the first button
        // calls UpdateInfo, which writes to them.
        InitBtns();
        InitModelBg(modelBgPath);
    }

    void Update()
    {
        if (m_model != null)
            m_model.transform.Rotate(0, 0, direction);
    }

    protected override void OnPreDestroy()
    {
        Singleton<UIManager>.Instance.CloseCamera(CameraType.ThreeD);
    }
    #endregion

    #region InitUI
    /// <summary>
    /// Each button is named with its weapon key so OnClick_ChangeBtn can parse the id back. Buttons
    /// are stacked 75 units apart downward. The template's label is set before each copy so the
    /// copy carries that name.
    /// </summary>
    void InitBtns()
    {
        var parentObj = offsetTrs.FindChild("ChangeButton").gameObject;
        var cloneObj = offsetTrs.FindChild("ChangeButton/Clone").gameObject;
        var cloneLabel = cloneObj.transform.FindChild("Label").GetComponent<UILabel>();

        var keys = ShenQi.GetKeys(true);
        var iniPos = Vector3.zero;
        bool isInitState = true;
        for (int i = 0; i < keys.Count; ++i)
        {
            // Uses the level-0 row for the name; keys without one get no button.
            var info = ShenQi.GetByIdAndLevel(keys[i], 0);
            if (info == null) continue;
            cloneLabel.text = info.Name;
            var tBtn = NGUITools.AddChild(parentObj, cloneObj);
            if (tBtn != null)
            {
                tBtn.name = keys[i].ToString();
                tBtn.transform.localPosition = iniPos;
                iniPos.y -= 75;
                UIEventListener.Get(tBtn.gameObject).onClick += OnClick_ChangeBtn;

                // Only the first created button starts toggled on and is shown at once.
                if (isInitState)
                {
                    isInitState = false;
                    tBtn.GetComponent<UIToggle>().startsActive = true;
                    OnClick_ChangeBtn(tBtn);
                }
            }
        }
        // The template is hidden only after all copies have been made from it.
        cloneObj.SetActive(false);
    }

    void UpdateInfo(WeaponImproveManager.WeaponInfo info)
    {
        if (info == null)
            return;

        var data = ShenQi.GetByIdAndLevel(info.id, info.weaponLv);
        // Without a row, nothing changes and both current fields keep the previous weapon.
        if (data == null)
            return;

        m_curShenQi = data;
        m_curWeaponInfo = info;

        // Level 0 or below shows the activation view instead of stats.
        if (info.weaponLv <= 0)
        {
            SetNoActiveInfo(data);
        }
        else
        {
            SetActiveInfo(data, info, info.skillLv);
        }

        WeaponUpPanel.Update(info, data);
    }

    void SetActiveInfo(ShenQi info, WeaponImproveManager.WeaponInfo weaponInfo, int skillLv)
    {
        SetObjActive(true);

        m_nameLab.text = info.Name + "     LV " + info.Level;      
        // Properties are chosen for the local player's career, read from ItemCheck.GetCareer.
        m_propsLab.text = GetWeaponProps(WeaponImproveManager.GetAttributeByCareer(info, (Career)ItemCheck.GetCareer));

        var skillInfo = Skill.Get(info.SkillId);
        if (skillInfo != null)
        {
            m_skillNameLab.text = skillInfo.SkillName + "     LV " + skillLv;
            m_skillDescLab.text = SkillPanelLogic.NewReplaceString(skillInfo.SkillInfo, skillInfo.SkillData, skillLv);
        }
        else
        {
            m_skillNameLab.text = string.Empty;
            m_skillDescLab.text = string.Empty;
        }

        // Each upgrade button is shown only if a next-level row exists, e.g. at weapon level 3
        // with no level 4 row the weapon button is hidden.
        var upWeaponInfo = ShenQi.GetByIdAndLevel(info.id, info.Level + 1);
        m_weaponImproBtn.SetActive(upWeaponInfo != null);

        var upSkillInfo = SkillUp.GetByIdAndLevel(info.SkillId, weaponInfo.skillLv + 1);
        m_skillImproBtn.SetActive(upSkillInfo != null);

        UpdateModel(info.ModelPath);
    }

    /// <summary>
    /// Shows the first required item of the level+1 row as the activation cost. The material block
    /// is hidden when there is none. The click handler is assigned rather than added, so repeated
    /// calls replace it instead of stacking.
    /// </summary>
    void SetNoActiveInfo(ShenQi info)
    {
        SetObjActive(false);

        m_noActiveNameLab.text = info.Name;
        m_noActiveDescLab.text = info.BaseDesc;

        bool isShowMaterial = false;
        var upInfo = ShenQi.GetByIdAndLevel(info.id, info.Level + 1); // 激活武器信息
        if (upInfo.NeedItem != null && upInfo.NeedItem.Length > 0)
        {
            var iteInfo = Item.Get(upInfo.NeedItem[0].id);
            if (iteInfo != null)
            {
                UIResourPath.SetAllIcon(ResourceType.Item, m_materialIcon, iteInfo.iconPath.ToString());
                UIResourPath.GetQualityBgGrid(m_materialBg, iteInfo.quality);
                UIEventListener.Get(m_materialIcon.gameObject).onClick = (GameObject _go) =>
                {
                    Singleton<BaseTips>.Instance.TipsPanelShow(iteInfo.id, _go);
                };
                isShowMaterial = true;
            }
        }
        m_materialObj.SetActive(isShowMaterial);

        UpdateModel(info.ModelPath);
    }

    /// <summary>
    /// True shows the stats block, false shows the activation block, null hides both.
    /// </summary>
    void SetObjActive(bool? isActive)
    {
        baseinfoObj.SetActive(isActive.HasValue && isActive.Value);
        baseDescObj.SetActive(isActive.HasValue && !isActive.Value);
    }
    
    /// <summary>
    /// Builds one line per property with a known BattlePropInfo; unknown ids are skipped, and a
    /// null array gives an empty string.
    /// </summary>
    string GetWeaponProps(TProperty[] props)
    {
        var sb = StringUtils.newStringBuilder;
        if (props != null)
        {
            for (int i = 0; i < props.Length; ++i)
            {
                var propInfo = BattlePropInfo.Get(props[i].id);
                if (propInfo != null)
                {
                    sb.Append(propInfo.desc);
                    sb.Append("        ");
                    sb.AppendLine(UIData.GetAttributrInfo(propInfo.display, props[i].value, props[i].calcType));
                }
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// The previous model is detached and unloaded before a new one is loaded; a new one is loaded
    /// only when the prefab asset exists.
    /// </summary>
    void UpdateModel(string modelPath)
    {
        if (m_model != null)
        {
            m_model.parent = null;
            GameAssetsLoader.Unload(ref m_model);
        }
        if (ResourcesUtils.ExistAsset(modelPath, ".prefab"))
        {
            var modelHolder = GameAssetsLoader.LoadModelFromFile(modelPath);
            if (modelHolder)
            {
                m_model = modelHolder;
                OnModelLoaded(modelHolder);
            }
        }
    }

    /// <summary>
    /// Converts the ModelPos UI anchor into a position seen by the 3D camera. It points the model's
    /// effects at that camera, moves the model under the rotated parent on the UI role layer, and
    /// turns it -15 degrees.
    /// </summary>
    void OnModelLoaded(Transform trans)
    {
        if (trans != null)
        {
            var pointTrs = offsetTrs.FindChild("Content/Model/ModelPos");
            Common.CommonHelper.UIHelps.GetGameObjectPositionFromUICameraToTagCamera(pointTrs.gameObject,
                Singleton<UIManager>.Instance.camera, Singleton<UIManager>.Instance.Camera3D, ref m_modelPos, pointTrs.localPosition.z);


            var cam = Singleton<UIManager>.Instance.Camera3D;
            var xffects = trans.GetComponentsInChildren<Xft.XffectComponent>();
            for (int i = 0; i < xffects.Length; i++)
            {
                if (xffects[i] != null)
                    xffects[i].MyCamera = cam;
            }

            trans.parent = m_modelParent;
            trans.SetLayer(LayerUtils.UIRole, true);
            trans.localScale = Vector3.one;
            trans.localEulerAngles = new Vector3(0, -15, 0);
            trans.position = m_modelPos;
        }
    }

    void InitModelBg(string modelBg)
    {        
        // The callback can arrive after the panel is destroyed; the this check uses Unity's
        // destroyed-object comparison. A texture that is kept is tracked in m_dynaUsedTextures,
        // and one that is not used is unloaded.
        TextureLoader.AsyncLoadTexture(modelBg, (UnityEngine.Object retObject) =>
        {
            Texture2D texture = retObject as Texture2D;
            if (this != null && m_modelBg != null && texture != null)
            {
                m_modelBg.mainTexture = texture;
                m_dynaUsedTextures.Add(texture);
            }
            else
            {
                TextureLoader.UnloadTexture(ref texture);
            }
        });
    }
    #endregion

    #region OnClickBtn
    void OnClick_Close(GameObject go)
    {
        Singleton<UIManager>.Instance.CloseScene(this);           
    }
    /// <summary>
    /// Rotates immediately by the drag and makes that the continuous spin.
    /// </summary>
    void OnDragModel(GameObject go, Vector2 delta)
    {
        if (m_model != null)
        {
            m_model.transform.Rotate(0, 0, -delta.x);
            direction = -delta.x;
        }
    }

    /// <summary>
    /// At level 0 or below, it asks for confirmation to spend the first required item, then sends
    /// the activation request. The result comes back through the manager's level-up handler. At
    /// higher levels it opens the weapon upgrade panel instead.
    /// </summary>
    void OnClick_ImproveWeapon(GameObject go)
    {
        if (m_curShenQi == null)
            return;

        if (m_curShenQi.Level <= 0)
        {
            var nextInfo = ShenQi.GetByIdAndLevel(m_curShenQi.id, m_curShenQi.Level + 1); // 激活武器信息            
            if (nextInfo == null) return;
            // Checks the array length before reading the first required item, as the display path
            // in SetNoActiveInfo does.
            if (nextInfo.NeedItem == null || nextInfo.NeedItem.Length == 0 || nextInfo.NeedItem[0] == null) return;

            var itemInfo = Item.Get(nextInfo.NeedItem[0].id);
            if (itemInfo == null) return;

            System.Action action = () =>
                {
                    Network.Messages.U2GS_LevelUpGodWeapon msg = new Network.Messages.U2GS_LevelUpGodWeapon();
                    // The message carries the weapon id as a byte.
                    msg.m_weaponID = (byte)m_curShenQi.id;
                    Network.Networker.Instance.SendMessage(msg);
                };

            ButtonInformation confirmButton = new ButtonInformation();
            ButtonInformation cancelButton = new ButtonInformation();
            confirmButton.buttonName = TextManager.GetText_S(TextDef.ID_WEAPON_ACTIVE);
            confirmButton.buttonFunc = (EventDelegate.Callback)delegate()
            {
                action();
            };
            cancelButton.buttonName = Singleton<TextManager>.Instance.GetTextCancel();

            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, string.Format(TextManager.GetText_S(TextDef.ID_WEAPON_ACTIVECOST), nextInfo.NeedItem[0].needNum, Goods.GoodsValue.GetRGBColor(itemInfo.quality), itemInfo.name), confirmButton, cancelButton, 0, MsgPriority.Low, true);
        }
        else
        {
            WeaponUpPanel.Open(m_curWeaponInfo, m_curShenQi, WeaponUpPanel.WeaponUpType.Weapon);
        }
    }

    void OnClick_ImproveSkill(GameObject go)
    {
        WeaponUpPanel.Open(m_curWeaponInfo, m_curShenQi, WeaponUpPanel.WeaponUpType.Skill);
    }

    void OnClick_ChangeBtn(GameObject go)
    {
        // Button names are the weapon keys set in InitBtns; weapons the server has not sent get
        // blank records and show as not activated.
        var id = System.Convert.ToInt32(go.name);
        UpdateInfo(WeaponImproveManager.Instance.GetWeaponInfoById(id));
    }
    #endregion
}
