/*
 * Shows a preview of the player's current transformation: a rotatable 3D model, property rows
 * comparing the current tier with the next, a skill icon and a progress bar toward the next order.
 * Setup runs once on the first OnEnable. After that, each enable rebuilds the preview only while
 * cardChange is set; the flag starts true and is set again through CardChange. A rebuild first
 * destroys the clones tracked in objs and then clones the hidden templates again. The model is
 * reloaded only when its id differs from the last one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using PelnoTra;
using Common.CommonHelper;
using Database;
using Locale;
using Network;

public class TransformView : UIScene
{
    #region Fields
    /// <summary>
    /// One property of a tier, paired with its display record; rows are sorted by that record's
    /// sequence.
    /// </summary>
    private class CardPropInfo
    {
        public int propId;
        public BattlePropInfo batInfo;
        public float value;
        public bool calcType;
    }
    #endregion

    #region Fields
    /// <summary>
    /// Guards the one-time lookup of child objects on the first enable.
    /// </summary>
    private bool isFist = true;
    /// <summary>
    /// Starts true so the first enable builds the preview; cleared after each rebuild.
    /// </summary>
    private bool cardChange = true;

    // controls
    private Transform m_roleModelParent;
    private Transform m_roleModel;

    //Attribute
    private GameObject m_propertyParent;
    private GameObject m_propertyInfo;
    private UILabel m_propertyNameLab;
    private UILabel m_propertyValueLab;

    // 技能
    private GameObject m_skillParent;
    private GameObject m_skillInfo;
    private UISprite m_skillIcon;

    //lv
    private float progressWidgh; 
    private UILabel m_progressLevel;
    private UILabel m_progressBarText;
    private UISprite m_progressBarSpr;

    /// <summary>
    /// World position for the model, filled by the UI-to-3D camera conversion in OnModelLoaded.
    /// </summary>
    private Vector3 m_modelPos = Vector3.zero;
    private Vector3 m_parentBaseScale = Vector3.one;
    private float m_modelPosBaseY;

    /// <summary>
    /// Id of the model last loaded; a repeated id skips the reload, and 0 never loads.
    /// </summary>
    private int lastModelId = default(int);
    /// <summary>
    /// Every cloned property row and skill icon, destroyed together by ClearObjs before a rebuild.
    /// </summary>
    private List<GameObject> objs = new List<GameObject>();

    private const string bgPath = "Textures/UI/diamond_BG";
    #endregion

    #region ComponentMethods
    private void InitComponent()
    {
        m_roleModelParent = transform.FindChild("Preview/Model");
        m_parentBaseScale = m_roleModelParent.localScale;
        m_modelPosBaseY = transform.FindChild("Preview/ModelPos").localPosition.y;

        m_propertyParent = transform.FindChild("Property/Proper/List").gameObject;
        m_propertyInfo = m_propertyParent.transform.FindChild("Info").gameObject;
        m_propertyNameLab = m_propertyInfo.GetComponent<UILabel>();
        m_propertyValueLab = m_propertyNameLab.transform.FindChild("Value").GetComponent<UILabel>();

        m_skillParent = transform.FindChild("Property/Skill/List").gameObject;
        m_skillInfo = m_skillParent.transform.FindChild("Info").gameObject;
        m_skillIcon = m_skillInfo.GetComponent<UISprite>();

        Transform trs = transform.FindChild("Preview/LevelPro");
        m_progressLevel = trs.FindChild("ProgLevel").GetComponent<UILabel>();
        m_progressBarText = trs.FindChild("ProgBarText").GetComponent<UILabel>();
        m_progressBarSpr = trs.FindChild("PropgBarSpr").GetComponent<UISprite>();
        // Full bar width, read once before any resizing, so every later width is a fraction of the
        // original.
        progressWidgh = m_progressBarSpr.width;        

        InitEvent();
        InitBgTexture();
    }
   

    /// <summary>
    /// All preview data come from TransformManager's current transform skill and model id at the
    /// moment of enabling.
    /// </summary>
    private void OnEnable()
    {
        if(isFist)
        {
            isFist = false;
            InitComponent();
        }

        if(cardChange)
        {
            LoadCardInfos(Singleton<TransformManager>.Instance.transformSkill);
            InitRoleModel(Singleton<TransformManager>.Instance.transformModelId);
            SetProgressBar(Singleton<TransformManager>.Instance.transformSkill);
            cardChange = false;
        }
    }

    /// <summary>
    /// Restarts the idle clip in loop mode whenever it is not playing, so after any other clip or a
    /// stop the model returns to idle on the next frame.
    /// </summary>
    private void Update()
    {
        if (m_roleModel != null)
        {
            Animation anim = m_roleModel.GetComponent<Animation>();
            if (anim != null && !anim.IsPlaying("idle"))
            {
                anim.animation["idle"].wrapMode = WrapMode.Loop;
                anim.Play("idle");
            }
        }
    }
    #endregion


    #region MemberMethods
    private void InitEvent()
    {
        // Dragging across the collider spins the model about its vertical axis by the negative
        // horizontal drag delta, in degrees.
        UIEventListener.Get(transform.FindChild("Preview/Collier").gameObject).onDrag = (GameObject go, Vector2 m) =>
        {
            if (m_roleModel != null)
            {
                m_roleModel.Rotate(0f, -m.x, 0f);
            }
        };
    }

    private void InitBgTexture()
    {
        // If the view is destroyed before the load finishes, the texture is unloaded instead of
        // assigned.
        TextureLoader.AsyncLoadTexture(bgPath, delegate(UnityEngine.Object retObject)
        {
            Texture2D retTexture = retObject as Texture2D;
            if (this != null)
            {
                UITexture uiTex = transform.FindChild("Preview/BG").GetComponent<UITexture>();
                if (uiTex != null && retTexture != null)
                {
                    uiTex.mainTexture = retTexture;
                }
                m_dynaUsedTextures.Add(retTexture);
            }
            else
            {
                TextureLoader.UnloadTexture(ref retTexture);
            }
        });
    }

    /// <summary>
    /// Always clears old clones first, so a null skill leaves both lists empty. Only the first
    /// skill entry's transformGetId becomes an icon, and properties without a display record are
    /// dropped.
    /// </summary>
    private void LoadCardInfos(TransformNewSkill skill)
    {
        ClearObjs();
        if (skill != null)
        {
            TransformNewSkill.SkillInfo skillInfo = TransformManager.GetSkillInfoIdByCarrer(skill, 0);
            if (skillInfo != null)
            {
                List<int> skillIds = new List<int>();
                skillIds.Add(skillInfo.transformGetId);

                InitSkills(skillIds);
            }

            TProperty[] props = skill.props;
            if (props != null)
            {
                List<CardPropInfo> proInfos = new List<CardPropInfo>();
                for (int i = 0; i < props.Length; i++)
                {
                    BattlePropInfo batInfo = BattlePropInfo.Get(props[i].id);
                    if (batInfo != null)
                    {
                        CardPropInfo propInfo = new CardPropInfo();
                        propInfo.propId = props[i].id;
                        propInfo.batInfo = batInfo;
                        propInfo.value = props[i].value;
                        propInfo.calcType = props[i].calcType;
                        proInfos.Add(propInfo);
                    }
                }

                InitPropertySkill(proInfos, skill);
            }
        }
    }

    private void InitPropertySkill(List<CardPropInfo> propInfos, TransformNewSkill skill)
    {
        // The template is turned on only while cloning so the rows come out active, and it is
        // hidden again at the end.
        m_propertyInfo.SetActive(true);

        // The next tier is the record with the following id; when it is missing, every row shows
        // MAX.
        TransformNewSkill nextOrderSkill = TransformNewSkill.Get(skill.id + 1);
        List<CardPropInfo> nextPropInfos = null;
        if (nextOrderSkill != null)
        {
            TProperty[] nextProps = nextOrderSkill.props;
            if (nextProps != null)
            {
                nextPropInfos = new List<CardPropInfo>();
                for (int i = 0; i < nextProps.Length; i++)
                {
                    BattlePropInfo batInfo = BattlePropInfo.Get(nextProps[i].id);
                    if (batInfo != null)
                    {
                        CardPropInfo nextPropInfo = new CardPropInfo();
                        nextPropInfo.propId = nextProps[i].id;
                        nextPropInfo.batInfo = batInfo;
                        nextPropInfo.value = nextProps[i].value;
                        nextPropInfo.calcType = nextProps[i].calcType;
                        nextPropInfos.Add(nextPropInfo);
                    }
                }
            }
        }

        int index = 0;
        // Ascending by display sequence; the difference serves as the comparison result.
        propInfos.Sort(delegate(CardPropInfo a, CardPropInfo b)
        {
            return a.batInfo.sequence - b.batInfo.sequence;
        });

        TransformNewSkill.BaseInfo careerBaseInfo = TransformManager.GetBaseInfoByCareer(skill, ItemCheck.GetCareer);
        TransformNewSkill.BaseInfo careerBaseInfo_Next = TransformManager.GetBaseInfoByCareer(nextOrderSkill, ItemCheck.GetCareer);
        
        // A header row with no value takes index 0, so the base rows start one row down.
        AddBaseProperty(TextManager.GetText_S(TextDef.String_BaseProperty), string.Empty, ref index);

        if (careerBaseInfo != null)
        {
            // Null next values make the base rows show MAX.
            float? baseProperNextValue1 = null;
            float? baseProperNextValue2 = null;
            if (careerBaseInfo_Next != null)
            {
                baseProperNextValue1 = careerBaseInfo_Next.properValue1;
                baseProperNextValue2 = careerBaseInfo_Next.properValue2;
            }

            AddBaseProperty(careerBaseInfo.properKey1, careerBaseInfo.properValue1, baseProperNextValue1, ref index);
            AddBaseProperty(careerBaseInfo.properKey2, careerBaseInfo.properValue2, baseProperNextValue2, ref index);
        }

        for (int i = 0; i < propInfos.Count; i++)
        {
            // Each value reads current -----> next, with the next part wrapped in the NGUI colour
            // tag [7fb80e]. A property absent from the next tier is formatted there as 0.
            AddBaseProperty(propInfos[i].batInfo.desc, string.Format("{0} -----> [7fb80e]{1}[-]", TransformManager.GetPropertyValue(propInfos[i].propId, propInfos[i].value, propInfos[i].batInfo.display, propInfos[i].calcType, careerBaseInfo), nextPropInfos != null ? TransformManager.GetPropertyValue(propInfos[i].propId, GetNextPropsValue(propInfos[i].propId, nextPropInfos), propInfos[i].batInfo.display, propInfos[i].calcType, careerBaseInfo) : "MAX"), ref index);
        }

        m_propertyInfo.SetActive(false);
    }

    /// <summary>
    /// Linear search by id; returns 0 when the id is not found.
    /// </summary>
    private float GetNextPropsValue(int propId, List<CardPropInfo> props)
    {
        for (int i = 0; i < props.Count; i++)
        {
            if (props[i].propId == propId)
            {
                return props[i].value;
            }
        }

        return default(float);
    }

    /// <summary>
    /// Adds no row when the property id has no display record.
    /// </summary>
    private void AddBaseProperty(int batId, float curValue, float? nextValue, ref int index)
    {
        BattlePropInfo battle = BattlePropInfo.Get(batId);
        if (battle != null)
        {
            AddBaseProperty(battle.desc, string.Format("{0} -----> [7fb80e]{1}[-]", UIData.GetAttributrInfo(battle.display, curValue), nextValue != null ? UIData.GetAttributrInfo(battle.display, (float)nextValue) : "MAX"), ref index);
        }
    }

    /// <summary>
    /// Writes the template's labels and then clones it, so each row keeps the text just set. Rows
    /// stack 35 units apart going down; index 2 sits at y -70.
    /// </summary>
    private void AddBaseProperty(string desc, string value, ref int index)
    {
        m_propertyNameLab.text = desc;
        m_propertyValueLab.text = value;
        GameObject row = NGUITools.AddChild(m_propertyParent, m_propertyInfo);
        row.transform.localPosition = new Vector3(0f, -35 * index, 0f);
        objs.Add(row);
        index++;
    }

    /// <summary>
    /// Sorted ascending, then one icon per skill found, placed 80 units apart; ids with no record
    /// are skipped without taking a slot.
    /// </summary>
    private void InitSkills(List<int> skillIds)
    {
        m_skillInfo.SetActive(true);
        int index = 0;
        skillIds.Sort(delegate(int a, int b)
        {
            return a - b;
        });

        for (int i = 0; i < skillIds.Count; i++)
        {
            Database.Skill skill = Database.Skill.Get(skillIds[i]);
            if (skill != null)
            {
                UIResourPath.SetAllIcon(ResourceType.Skill, m_skillIcon, skill.SkillIcon.ToString()); 

                GameObject skillItem = NGUITools.AddChild(m_skillParent, m_skillInfo);
                skillItem.transform.localPosition = new Vector3(80 * index, 0f, 0f);
                objs.Add(skillItem);

                UIEventListener listener = UIEventListener.Get(skillItem);
                // The id is stored on the listener, and the click reads it back from the clicked
                // object.
                listener.parameter = skillIds[i];
                listener.onClick = (GameObject _go) =>
                {
                    UIEventListener _listener = _go.GetComponent<UIEventListener>();
                    if(_listener != null)
                    {
                        SkillDetailPanel.Open((int)_listener.parameter, TextManager.GetText_S(TextDef.ButtomText_CardView), skillItem);
                    }
                };

                index++;
            }
        }
        m_skillInfo.SetActive(false);
    }
    #endregion

    #region AccessMethods
    public void CardChange()
    {
        cardChange = true;
    }
    #endregion

    #region IDisposableMethods
    public void OnDestroyThis()
    {
        UnloadModel();
    }
    #endregion

    #region Function
    /// <summary>
    /// DestroyImmediate removes the objects at once, before the rebuild clones new ones in the same
    /// call.
    /// </summary>
    private void ClearObjs()
    {
        for (int i = 0; i < objs.Count; i++)
        {
            GameObject.DestroyImmediate(objs[i]);
        }
        objs.Clear();
    }

    /// <summary>
    /// Loads the model synchronously from a career-based path and hands it to OnModelLoaded.
    /// </summary>
    private void InitRoleModel(int modelId)
    {
        if (modelId == default(int) || modelId == lastModelId)
        {
            return;
        }
        lastModelId = modelId;
        //角色カード
        string path = PelnoTra.RoleLoader.GetSubstituteResourcePath(ItemCheck.GetCareer, (uint)modelId);
        PelroTo.ResHolder resHolder = PelroTo.GameAssetsLoader.LoadModelFromFile(path);
        OnModelLoaded((Transform)resHolder, m_roleModelParent);
    }

    /// <summary>
    /// Always unloads the current model first. The new one has its effects bound to the 3D camera,
    /// is parented and reset, and gets a local scale equal to the reciprocal of its world scale at
    /// that point. It is then placed at the 3D point matching the ModelPos anchor, after
    /// SetModelSize has moved that anchor.
    /// </summary>
    private void OnModelLoaded(Transform trans, Transform parent)
    {
        UnloadModel();
        if (trans != null)
        {
            Camera camera3D = Singleton<UIManager>.Instance.Camera3D;
            Xft.XffectComponent[] componentsInChildren = trans.GetComponentsInChildren<Xft.XffectComponent>();
            for (int i = 0; i < componentsInChildren.Length; i++)
            {
                if (componentsInChildren[i] != null)
                {
                    componentsInChildren[i].MyCamera = camera3D;
                }
            }
            trans.parent = parent;
            UnityUtils.Reset(trans);
            trans.localScale = new Vector3(1f / trans.lossyScale.x, 1f / trans.lossyScale.y, 1f / trans.lossyScale.z);
            Transform trs = transform.FindChild("Preview/ModelPos");
            SetModelSize(trs);
            UIHelps.GetGameObjectPositionFromUICameraToTagCamera(trs.gameObject, Singleton<UIManager>.Instance.camera, Singleton<UIManager>.Instance.Camera3D, ref m_modelPos, trs.localPosition.z);
            trans.position = m_modelPos;
            PanelTool.ModifyPlayerLayer(trans);
            Animation anim = trans.GetComponent<Animation>();
            if (anim != null)
            {
                anim.wrapMode = WrapMode.Loop;
                anim.Play("idle");
            }
            m_roleModel = trans;
        }
    }

    /// <summary>
    /// Detaches the model before unloading it; the field ends null even when nothing was loaded.
    /// </summary>
    private void UnloadModel()
    {
        if (m_roleModel != null)
        {
            m_roleModel.parent = null;
            PelroTo.GameAssetsLoader.Unload(ref m_roleModel); 
        }
        m_roleModel = null;
    }

    /// <summary>
    /// Looks up the current career in "trans_modelscale" rows laid out as (career, scale, y
    /// offset). The scale and offset apply to the original parent scale and anchor height, so
    /// repeated calls do not compound.
    /// </summary>
    private void SetModelSize(Transform trs)
    {
        int carrer = ItemCheck.GetCareer;
        GlobalSetup gs = GlobalSetup.Get("trans_modelscale");
        // With no setup, or no row for this career, the scale and anchor height stay as the last
        // call left them.
        if (gs != null && gs.setpara != null)
        {
            for (int i = 0; i < gs.setpara.GetArrayCount(); i++)
			{
                Common.DataTable dt = gs.setpara.GetValue(i).ToTable();
                if (dt.GetValue(0).ToInteger() == carrer)
                {
                    // Scales from the original parent scale, so each model load gives the same size.
                    m_roleModelParent.localScale = m_parentBaseScale * (float)dt.GetValue(1).ToNumber();
                    trs.localPosition = new Vector3(trs.localPosition.x, m_modelPosBaseY + (float)dt.GetValue(2).ToNumber(), trs.localPosition.z); 
                    break;
                }
			}
        }
    }

    /// <summary>
    /// Shows the order as the level text, then finds the target points. Starting at the next level,
    /// it steps forward while levels keep the same order, taking CardPoint from each level visited,
    /// including the first level of a new order. Example: at Lv 3 of order 1, with Lv 4 at order 1
    /// and 50 points and Lv 5 at order 2 and 80 points, max is 80. A weight of 30 then gives
    /// "30/80" and a bar at 0.375 of full width. Zero progress hides the bar.
    /// </summary>
    private void SetProgressBar(TransformNewSkill skill)
    {
        if (skill != null)
        {
            m_progressLevel.text = skill.Equal_order.ToString();

            int afterOrder = 1;
            int afterPoint = skill.CardPoint;
            while (CheckAfterSkill(skill.Lv + afterOrder++, skill.Equal_order, ref afterPoint))
            {
            }

            int lingxing = (int)Singleton<TransformManager>.Instance.cardWeight;
            int max = afterPoint;
            m_progressBarText.text = String.Format("{0}/{1}", lingxing, max);
            float progress = lingxing / (float)max;
            
            if (progress == 0f)
            {
                m_progressBarSpr.enabled = false;
            }
            else
            {
                m_progressBarSpr.width = (int)(progress * progressWidgh);
                m_progressBarSpr.enabled = true;
            }
        }
    }

    /// <summary>
    /// Sets point and returns true only when the level exists with the given order. A missing level
    /// resets point to 0, and a different order leaves it unchanged.
    /// </summary>
    private bool CheckBeforSkill(int lv, int order, ref int point)
    {
        TransformNewSkill skill = TransformNewSkill.Get(lv);
        if (skill != null)
        {
            if (skill.Equal_order == order)
            {
                point = skill.CardPoint;
                return true;
            }
        }
        else
        {
            point = default(int);
        }

        return false;
    }

    /// <summary>
    /// Takes the level's points even when its order differs, and leaves point unchanged when the
    /// level is missing.
    /// </summary>
    private bool CheckAfterSkill(int lv, int order, ref int point)
    {
        TransformNewSkill skill = TransformNewSkill.Get(lv);
        if (skill != null)
        {
            point = skill.CardPoint;

            if (skill.Equal_order == order)
            {
                return true;
            }
        }

        return false;
    }
    #endregion
}
