/*
 * Panel for re-rolling a pet's skills. Open finds or creates the panel and passes it a pet node.
 * SetupUI reads the cost item from config, builds one CSkillUpItem row per shown skill, and
 * applies the current roll result. Locking rows raises the cost, and OnLockStateChanged recounts
 * the locks each time. The roll button sends the unlocked skill ids, and the server result arrives
 * through NotifyCast. That handler shows the previews and enables Replace. Replace sends a
 * request, and NotifyReplace rebuilds the rows from MAndPManager. Awake subscribes to the signals,
 * and OnPreDestroy unsubscribes from them.
 */
using UnityEngine;
using System.Collections.Generic;
using MountAndPet;
using Network.Messages;
using Database;
using Goods;
using Locale;
using PelnoTra;
using UICommon;

class RideablePetSkillUpPanel : UIScene
{
    Transform m_replace;
    Transform m_tryUp;

    GoodGrid m_good;
    UILabel m_costNum;
    UISprite m_costItemIcon;
    UISlider m_luckyBar;

    int m_has = 0;
    int m_costBase;
    int m_cost = 0; //消耗品
    int m_itemID;
    int m_lockNumer = 0;
    float m_maxLuck = 500;

    List<CSkillUpItem> m_items = new List<CSkillUpItem>();

    ushort m_petID = 0;

    List<PetSkillBaseInfo> m_skills = null;

    /// <summary>
    /// SetData runs on every open, so reusing the panel still refreshes it for the given pet.
    /// </summary>
    public static RideablePetSkillUpPanel Open(MAPNode data)
    {
        RideablePetSkillUpPanel scene = Singleton<Common.UIManager>.Instance.FindUISceneByType<RideablePetSkillUpPanel>();
        if (scene == null)
        {
            scene = Singleton<Common.UIManager>.Instance.OpenScene<RideablePetSkillUpPanel>("UI/Panel/MountAndPet/RideablePetSkillUpPanel", true, true, true);
        }
        else
        {
            scene.gameObject.SetActive(true);
        }
        scene.SetData(data);
        return scene;
    }

    void Awake()
    {
        // The 3D camera is closed while this panel is up and reopened in OnPreDestroy.
        Singleton<Common.UIManager>.Instance.ForceCloseCamera(Common.CameraType.ThreeD);
        Game.Sig.MountAndPet.slot_RecvPetSkillCast += NotifyCast;
        Game.Sig.MountAndPet.slot_RecvPetSkillReplace += NotifyReplace;
        Game.Sig.property.slot_AttributeChange_int += NotifyLucky;

        m_tryUp = transform.FindChild("Anchor/Try");
        m_replace = transform.FindChild("Anchor/Replace");

        m_luckyBar = transform.FindChild("Anchor/Skills/Lucky/Slider").GetComponent<UISlider>();
        m_luckyBar.gameObject.SetActive(false);

        m_costItemIcon = transform.FindChild("Anchor/Cost/Icon").GetComponent<UISprite>();
        m_costNum = transform.FindChild("Anchor/Cost/Num").GetComponent<UILabel>();

        UIEventListener.Get(transform.FindChild("Anchor/Close").gameObject).onClick += OnClose;
        UIEventListener.Get(transform.FindChild("Anchor/Cost/Bg").gameObject).onClick += OnClickItem;
        UIEventListener.Get(transform.FindChild("Anchor/SkillPool").gameObject).onClick += OnClickSkillPool;
        UIEventListener.Get(m_tryUp.gameObject).onClick += OnClickTryUp;
        UIEventListener.Get(m_replace.gameObject).onClick += OnClickReplace;

        UpdateReplaceState();
    }

    public void Start()
    {
        base.Start();
        Transform t_texture = transform.FindChild("Anchor/Texture");
        if (t_texture)
        {
            // The load finishes asynchronously, so the callback looks the panel up again instead
            // of relying on this instance still existing.
            TextureLoader.AsyncLoadTexture("Textures/UI/Mount_bak", (o) =>
            {
                Texture2D t2d = o as Texture2D;
                //检查回调时，panel是否仍然存在
                RideablePetSkillUpPanel _panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<RideablePetSkillUpPanel>();
                if (_panel)
                {
                    _panel.m_dynaUsedTextures.Add(t2d);
                    Transform t_texture1 = _panel.transform.FindChild("Anchor/Texture");
                    UITexture tx = t_texture1 == null ? null : t_texture1.GetComponent<UITexture>();
                    if (tx)
                    {
                        tx.mainTexture = t2d;
                    }
                }
                else
                {
                    // No panel is left to own the texture, so it is unloaded here instead of being
                    // added to m_dynaUsedTextures.
                    TextureLoader.UnloadTexture(ref t2d);
                }
            });
        }
    }

    protected override void OnPreDestroy()
    {
        if (Singleton<Common.UIManager>.Instance != null)
        {
            Singleton<Common.UIManager>.Instance.OpenCamera(Common.CameraType.ThreeD);
        }

        // These unsubscriptions match the three in Awake, so a destroyed panel no longer receives
        // the signals.
        Game.Sig.MountAndPet.slot_RecvPetSkillCast -= NotifyCast;
        Game.Sig.MountAndPet.slot_RecvPetSkillReplace -= NotifyReplace;
        Game.Sig.property.slot_AttributeChange_int -= NotifyLucky;
    }

    void NotifyLucky(Character owner, RolebaseAttribute attr, int value, bool relativeValue)
    {
        if (attr == RolebaseAttribute.PriProp_PetSkillLucky && owner != null && owner.IsLocal())
        {
            UpdateLucky();
        }
    }

    /// <summary>
    /// Fills the previews and plays their effect. It then recounts the locks and updates the
    /// Replace button from the stored cast result.
    /// </summary>
    void NotifyCast(GS2U_PetSkillCastResult msg)
    {
        UpdateReplacement(msg, true);
        OnLockStateChanged(null);
        UpdateReplaceState();
    }

    void NotifyReplace(PetSkillReplace msg)
    {
        // Rebuilds the rows from the manager's current pet node rather than from the message. The
        // lock list is taken from the same node.
        MAPNode node = Singleton<MAndPManager>.Instance.GetInfoByID(m_petID);
        m_skills = node == null ? null : node.SkillList;
        UpdateSkills(m_skills, node == null ? null : node.LockPetSkill);
        UpdateReplaceState();
        OnLockStateChanged(null);
    }

    void SetData(MAPNode data)
    {
        m_petID = data == null ? (ushort)0 : data.ID;

        SetupUI(data == null ? null : data.SkillList, data == null ? null : data.LockPetSkill);
    }

    /// <summary>
    /// If a config entry is missing, the previous values stay. m_itemID then keeps 0 or its last
    /// value, and m_maxLuck keeps 500.
    /// </summary>
    void SetupUI(List<PetSkillBaseInfo> skills, List<ushort> lockAry)
    {
        m_skills = skills;

        Database.GlobalSetup gs = GlobalSetup.Get("pet_skill");
        if (gs != null)
        {
            m_itemID = gs.setpara.Get<int>(0);
            m_costBase = gs.setpara.Get<int>(1);
        }

        GlobalSetup gs1 = GlobalSetup.Get("petskillroll");
        if (gs1 != null)
        {
            m_maxLuck = gs1.setpara.Get<float>(0);
        }

        Item item = Item.Get(m_itemID);
        if (item != null)
        {
            UIResourPath.SetAllIcon(ResourceType.Item, m_costItemIcon, item.iconPath.ToString());
        }

        UpdateSkills(m_skills, lockAry);
        // Passing false shows any pending cast result without replaying the effect.
        UpdateReplacement(Singleton<MAndPManager>.Instance.PetSkillCastResult, false);
        OnLockStateChanged(null);
        UpdateLucky();

    }

    /// <summary>
    /// Only upable rows are counted. The roll button is enabled only when at least one upable row
    /// is unlocked.
    /// </summary>
    void OnLockStateChanged(CSkillUpItem item)
    {
        int unlocked = 0;
        m_lockNumer = 0;
        foreach (CSkillUpItem i in m_items)
        {
            if (i.upable == false) continue;
            if (i.Locked)
            {
                m_lockNumer++;
            }
            else
            {
                unlocked++;
            }
        }
        if (m_tryUp)
        {
            bool yes = unlocked > 0;

            UISprite sp = m_tryUp.GetComponent<UISprite>();
            if (sp)
            {
                sp.color = yes ? Color.white : Color.gray;
            }
            UIButtonColor bc = m_tryUp.GetComponent<UIButtonColor>();
            if (bc)
            {
                // Disables UIButtonColor so it does not override the grey or white tint set above.
                // The BoxCollider then controls whether the button is clickable.
                bc.enabled = false;
            }
            BoxCollider bx = m_tryUp.GetComponent<BoxCollider>();
            if (bx)
            {
                bx.enabled = yes;
            }
        }
        UpdateCost();
    }

    void UpdateReplaceState()
    {
        if (m_replace)
        {
            GS2U_PetSkillCastResult result = Singleton<MAndPManager>.Instance.PetSkillCastResult;
            // Replace is usable only when the manager holds a cast result with at least one skill
            // entry.
            bool can = result != null && result.m_skillList.Count > 0;
            UISprite sp = m_replace.GetComponent<UISprite>();
            if (sp)
            {
                sp.color = can ? Color.white : Color.gray;
            }
            UIButtonColor bc = m_replace.GetComponent<UIButtonColor>();
            if (bc)
            {
                bc.enabled = false;
            }
            BoxCollider bx = m_replace.GetComponent<BoxCollider>();
            if (bx)
            {
                bx.enabled = can;
            }
        }
    }

    void UpdateCost()
    {
        // With no locks the cost is 1. Otherwise it is 2 to the power of the lock count, times
        // m_costBase. For example, 2 locks with a base of 3 cost 4 × 3 = 12.
        m_cost = m_lockNumer == 0 ? 1 : (int)System.Math.Pow(2, m_lockNumer) * m_costBase;
        int has = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(m_itemID);
        if (m_costNum)
        {
            UILabelTool.SetMaterial(m_costNum, m_itemID, m_cost);
        }
        // m_has is refreshed only here, so OnClickTryUp compares against the bag count from the
        // last recount.
        m_has = has;
    }

    void UpdateLucky()
    {
    }

    void UpdateSkills(List<PetSkillBaseInfo> skills, List<ushort> lockAry)
    {
        m_items.Clear();
        Transform t_Skills = transform.FindChild("Anchor/Skills/List/Grid");

        UIGrid skillGrid = t_Skills == null ? null : t_Skills.GetComponent<UIGrid>();
        // The grid's first child is the row template. It is reused as the first row and cloned
        // when more rows are needed.
        Transform t_skillPrep = t_Skills == null ? null : t_Skills.GetChild(0);
        GameObject skillPrep = t_skillPrep == null ? null : t_skillPrep.gameObject;

        if (skillGrid != null)
        {
            int childIdx = 0;
            for (int i = 0; skills != null && i < skills.Count; i++)
            {
                if (skills[i].m_petSkillType != 1) continue; // 不显示休闲技能
                GameObject skillGo = null;
                // Existing children are reused in order, so a CSkillUpItem already on a child is
                // kept and re-set rather than duplicated.
                if (childIdx < t_Skills.childCount)
                {
                    skillGo = t_Skills.GetChild(childIdx).gameObject;
                }
                else
                {
                    skillGo = NGUITools.AddChild(t_Skills.gameObject, skillPrep);
                }
                skillGo.SetActive(true);
                skillGo.name = skills[i].m_petSkillIsUnlock.ToString();
                CSkillUpItem item = NGUITools.AddMissingComponent<CSkillUpItem>(skillGo);
                m_items.Add(item);
                // The lock list must be assigned before Set, because Set reads it to decide each
                // row's lock state.
                item.LockPetSkill = lockAry;
                item.OnStateChanged = OnLockStateChanged;
                item.Set(skills[i], m_petID);
                // Clears any old preview. UpdateReplacement reapplies the current result
                // afterwards.
                item.SetReplacement(null, 0);
                childIdx++;
            }
            // Hides children left over from a previous, longer skill list.
            for (; childIdx < t_Skills.childCount; childIdx++)
            {
                t_Skills.GetChild(childIdx).gameObject.SetActive(false);
            }


            UIGrid grid = t_Skills.GetComponent<UIGrid>();
            UIScrollView sv = t_Skills.parent.GetComponent<UIScrollView>();
            if (grid)
            {
                grid.repositionNow = true;
            }
            if (sv)
            {
                sv.ResetPosition();
            }
        }
    }

    /// <summary>
    /// Every preview is cleared first. Each entry in the result is then matched to the first row
    /// whose current skill id equals its old id, and unmatched rows stay cleared. A null msg
    /// changes nothing.
    /// </summary>
    void UpdateReplacement(GS2U_PetSkillCastResult msg, bool isFirst)
    {
        if (msg != null)
        {
            foreach (CSkillUpItem item in m_items)
            {
                item.SetReplacement(null, 0);
            }
            for (int i = 0; i < msg.m_skillList.Count; i++)
            {
                foreach (CSkillUpItem item in m_items)
                {
                    if (item.skillID == msg.m_skillList[i].m_oldSkillID)
                    {
                        item.SetReplacement((int)msg.m_skillList[i].m_newSkillID, msg.m_skillList[i].m_newSkillLevel);
                        if (isFirst)
                        {
                            item.PlayVFX();
                        }
                        break;
                    }
                }
            }
        }
    }

    void OnClose(GameObject go)
    {
        Common.UIManager.sharedInstance.CloseScene(this, true);
    }

    void OnClickSkillPool(GameObject go)
    {
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S((TextDef)484636), null, null, 0, MsgPriority.Low, true);
    }

    void OnClickTryUp(GameObject go)
    {
        // When the bag has fewer items than the cost, the player is sent to the item source panel
        // instead of sending a request.
        if( m_cost > m_has )
        {
            ItemJumpPanel.ItemJump( m_itemID,new Common.UIPanelName[]{ Common.UIPanelName.RideablePetSkillUpPanel , Common.UIPanelName.MAndPPanel });
        }
        else
        {
            U2GS_PetSkillCast req = new U2GS_PetSkillCast();
            req.m_petID = m_petID;
            // Sends the ids of rows that are not locked. Non-upable rows were forced locked in
            // Set, so they are left out.
            req.m_skillIDs = new List<ushort>();
            foreach (CSkillUpItem item in m_items)
            {
                if (item.Locked == false)
                {
                    req.m_skillIDs.Add((ushort)item.skillID);
                }
            }
            Network.Networker.Instance.SendMessage(req);
        }

    }

    void OnClickReplace(GameObject go)
    {
        ReplaceHandle();
    }

    void ReplaceHandle()
    {
        // Only the pet id is sent. The result comes back through NotifyReplace.
        PetSkillReplace req = new PetSkillReplace();
        req.m_petID = m_petID;

        Network.Networker.Instance.SendMessage(req);
    }

    void OnClickItem(GameObject go)
    {
        Singleton<BaseTips>.Instance.TipsPanelShow(m_itemID, go, false, null, null, true);
    }
}
