/*
 * Shows a pet's name, level, collection count, rebirth text, power, stars, base attributes,
 * equipment, skills and a rotatable 3D model. ComponentStart hides the star row and starts the
 * background load, then, only when active with pet info, calls InitPetInfo. InitPetInfo fills the
 * labels and, if the pet id is in Database.Pet, builds attributes, model and skill icons. Update
 * polls the model skin each frame and, once it reports ready, shows the model and loops its idle
 * animation. Destroy releases the skin, and SetModelActive needs AddModel to have run first.
 */
using PelnoTra;
using UnityEngine;
using System.Collections.Generic;
using Network;
using Locale;
using Database;
using Network.Messages;
using PelroTo;
using MountAndPet;
using Common;
using CommonHelper = Common.CommonHelper;
using Common.CommonHelper;

public class RPPet : UIScene
{
	private int spacing = 350;
	private int padding = 90;
    private const string msr_npcBGTexturePath = "Textures/UI/rank_panel";
    UnityEngine.Transform m_modelParent;
    Vector3 m_modelPos = Vector3.zero;
    /// <summary>
    /// Display type per base attribute slot: slot 1 uses 3, slot 6 uses 1, the rest 0; values from
    /// index 7 on are not written.
    /// </summary>
    int[] infoShowType = { 0, 3, 0, 0, 0, 0, 1 };
    PetSkin roleSkinUi;

    public void ComponentStart(bool isActive, LookPetInfo info, int level)
    {
        // Stays hidden until AddStarts turns it on, so a pet without info shows no stars.
        transform.FindChild("Star").gameObject.SetActive(false);
        InitBgPic();

        if (isActive)
        {
            if (null == info) return;
            InitPetInfo(info, level);
        }
    }

    void Update()
    {
        // roleSkinUi.Update() runs every frame; only when it returns true and root exists is the
        // model made visible and idle started, set to loop, if not already playing.
        if (roleSkinUi != null && roleSkinUi.Update() && roleSkinUi.root != null)
        {
            roleSkinUi.root.gameObject.SetActive(true);
            Animation anim = roleSkinUi.root.GetComponent<Animation>();
            if (null != anim && !anim.IsPlaying("idle"))
            {
                anim.Play("idle");
                anim.animation["idle"].wrapMode = WrapMode.Loop;
            }
        }
    }

    void InitBgPic()
    {
        var tPanel = this;
        TextureLoader.AsyncLoadTexture(msr_npcBGTexturePath, (UnityEngine.Object retObject) =>
        {
            var tex = retObject as Texture2D;
            if (tPanel != null)
            {
                UITexture bg = transform.FindChild("RoleEquipment/BG").GetComponent<UITexture>();
                if (bg != null && tex != null)
                    bg.mainTexture = tex;

                m_dynaUsedTextures.Add(tex);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tex);
            }
            tPanel = null;
        });
    }

    void InitPetInfo(LookPetInfo info, int level)
    {
        transform.FindChild("RoleName/Name").GetComponent<UILabel>().text = ServerStrings.Localize(info.m_petname);
        transform.FindChild("RoleName/Level").GetComponent<UILabel>().text = level.ToString();
        transform.FindChild("HaveInfo/HaveNum").GetComponent<UILabel>().text = info.m_petColNum.ToString();


        transform.FindChild("BornTimes").GetComponent<UILabel>().text = MAndPInfoPanel.GetRebornDes(info.m_petRaw);

        transform.FindChild("BattleValue").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.common_FightingForce) + "：{0}", info.m_petForce);
        AddStarts(info.m_petStar);

        Database.Pet petInfo = Database.Pet.Get(info.m_petID);
        if (null != petInfo)
        {
            // When the pet id isn't in the table none of these four run and only equipment is
            // filled.
            InitPetProps(info.m_petPropValues, petInfo.MountSpeed);
            AddModel(petInfo, info.m_petRaw);
            // Talent skills are appended to the same list before InitSkll so they are shown
            // alongside the pet's own skills.
            AddTalentSkill(petInfo, info.m_petSkill);
            InitSkll(info.m_petSkill);
        }
        AddEquipment(info.m_equalInfo);
    }

    void InitPetProps(List<float> props, float mountSpeed)
    {
        if (null != props)
        {
            // Mount speed is appended to the caller's list itself as the last value; with six
            // incoming values it lands in slot 6 and uses display type 1.
            props.Add(mountSpeed);
            Transform offsetTrs = transform.FindChild("BaseAttribute/Offset");
            for (int i = 0; i < props.Count; i++)
            {
                // Value i goes to the child named i under Offset; a missing child is skipped.
                Transform propTrs = offsetTrs.FindChild(i.ToString());
                if (null != propTrs && i < infoShowType.Length)
                    propTrs.GetComponent<UILabel>().text = UIData.GetAttributrInfo(infoShowType[i], props[i]);
            }
        }
    }

    void AddEquipment(List<LookPetEquipInfo> info)
    {
        if (null != info)
        {
            Transform equipmentTrs = transform.FindChild("RoleEquipment/Equipment");
            for (int i = 0; i < info.Count; i++)
            {
                PetEquipment equipDb = PetEquipment.Get(info[i].m_equipID);
                if (null != equipDb)
                {
                    // The item goes into the slot child whose name equals its Parts value; items
                    // whose part has no slot are skipped.
                    Transform trs = equipmentTrs.FindChild(equipDb.Parts.ToString());
                    if (null != trs)
                    {
                        UIEventListener.Get(trs.gameObject).onClick += OnClick_Cur;
                        UIResourPath.SetAllIcon(ResourceType.Item, trs.FindChild("Icon").GetComponent<UISprite>(), equipDb.Icon.ToString());
                        UIResourPath.GetQualityBgGrid(trs.FindChild("Quality").GetComponent<UISprite>(), equipDb.quality);
                        trs.FindChild("Level/Label").GetComponent<UILabel>().text = info[i].m_equipLv.ToString();
                    }
                }
            }
        }
    }

    void AddModel(Database.Pet petDb, int reBorn)
    {
        Transform trs = transform.FindChild("RoleEquipment/RolePos");
        // Converts RolePos's UI position into the 3D camera's space and stores it in m_modelPos,
        // so the model appears over that UI point.
        CommonHelper.UIHelps.GetGameObjectPositionFromUICameraToTagCamera(trs.gameObject, Singleton<UIManager>.Instance.camera, Singleton<UIManager>.Instance.Camera3D, ref m_modelPos, trs.localPosition.z);
        m_modelParent = transform.FindChild("RoleEquipment/Role");

        roleSkinUi = new PetSkinUI(petDb.id);
        if (roleSkinUi != null && roleSkinUi.root != null)
        {
            Transform root = roleSkinUi.root;
            root.parent = m_modelParent;
            root.position = m_modelPos;
            // Uniform scale from the pet table and a fixed -140 degree yaw, then the UI role layer
            // for rendering.
            root.localScale = new Vector3(petDb.UIModelScale, petDb.UIModelScale, petDb.UIModelScale);
            root.localRotation = Quaternion.Euler(0, -140, 0);
            NGUITools.SetLayer(root.gameObject, LayerUtils.UIRole);

            MAndPInfoBasePanel.ResetMaterials(root);
            roleSkinUi.SetEquipData(1, reBorn);
        }

        // Dragging on Whirl turns the model about its y axis by the negated horizontal drag delta.
        UIEventListener.Get(transform.FindChild("RoleEquipment/Whirl").gameObject).onDrag = new UIEventListener.VectorDelegate((go, m) =>
        {
            if (roleSkinUi != null && roleSkinUi.root != null)
                roleSkinUi.root.Rotate(0, -m.x, 0);
        });
    }

    /// <summary>
    /// Appends each nonzero id from TalentSkill2 as a level-1 skill. When skills is null the new
    /// list stays local, so InitSkll then receives null and shows no skills.
    /// </summary>
    void AddTalentSkill(Database.Pet petInfo, List<LookPetSkill> skills)
    {
        if (skills == null)
        {
            skills = new List<LookPetSkill>();
        }
        if (petInfo != null && petInfo.TalentSkill2 != null)
        {
            for (int i = 0, count = petInfo.TalentSkill2.GetArrayCount(); i < count; ++i )
            {
                ushort id = (ushort)(petInfo.TalentSkill2.GetInteger(i));
                if (id > 0)
                {
                    LookPetSkill skill = new LookPetSkill();
                    skill.m_petSkillId = id;
                    skill.m_petSkillType = 0;   // 设置技能为天赋
                    skill.m_petSkillLv = 1;
                    skills.Add(skill);
                }
            }
        }
    }

    void InitSkll(List<LookPetSkill> skills)
    {
        if (skills != null)
        {
            GameObject listObj = transform.FindChild("Skill/Skills").gameObject;
            GameObject cloneObj = transform.FindChild("Skill/Clone").gameObject;
            UISprite icon = cloneObj.GetComponent<UISprite>();
            cloneObj.SetActive(true);
            int i = 0;
            // Sorts ascending by m_petSkillType, so lower types come first; i counts placed icons,
            // 80 units apart, while j walks the list.
            skills.Sort((LookPetSkill a, LookPetSkill b) => { return a.m_petSkillType - b.m_petSkillType; });
            for (int j = 0; j < skills.Count; j++)
            {
                Database.Skill SkillDb = Database.Skill.Get(skills[j].m_petSkillId);
                if (null != SkillDb)
                {
                    UIResourPath.SetAllIcon(ResourceType.Skill, icon, SkillDb.SkillIcon.ToString());
                    GameObject obj = NGUITools.AddChild(listObj, cloneObj);
                    obj.transform.localPosition = new Vector3(80 * i, 0, 0);

                    UIEventListener listenr = UIEventListener.Get(obj);
                    listenr.parameter = skills[j];
                    listenr.onClick = (_go) =>
                    {
                        UIEventListener clickedListener = _go.GetComponent<UIEventListener>();
                        LookPetSkill skill = clickedListener.parameter as LookPetSkill;
                        // clickedListener is read before it is checked for null.
                        if (clickedListener != null && skill != null)
                        {
                            SkillDetailPanel.Open(skill.m_petSkillId, "Lv" + skill.m_petSkillLv, obj, skill.m_petSkillLv);
                        }
                    };
                    i++;
                }
            }

            // The scroll view is reset after the icons are added so the list starts at its
            // beginning.
            listObj.GetComponent<UIScrollView>().ResetPosition();
            cloneObj.SetActive(false);
        }
    }

    void AddStarts(int num)
    {
        transform.FindChild("Star").gameObject.SetActive(true);
        Transform trs = transform.FindChild("Star");
        MAndPInfoPanel.SetStartUpInfo(num, trs);       
    }

    void OnClick_Cur(GameObject go)
    {

    }

    /// <summary>
    /// m_modelParent is set only by AddModel.
    /// </summary>
    public void SetModelActive(bool isActive)
    {
        m_modelParent.gameObject.SetActive(isActive);       
    }

    /// <summary>
    /// Releases the pet skin when one was created.
    /// </summary>
    public void Destroy()
    {
        if (roleSkinUi != null)
        {
            roleSkinUi.Destroy();
        }
    }
}
