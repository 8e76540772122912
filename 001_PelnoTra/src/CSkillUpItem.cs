/*
 * Shows one pet skill row in the skill-upgrade list. The row has the current skill on the "Old"
 * side, an optional rolled replacement on the "New" side, and a lock toggle. Awake caches the
 * child widgets by path. Set fills the old side from a PetSkillBaseInfo and matches the lock state
 * against the shared LockPetSkill list. SetReplacement fills or hides the new side. Clicking the
 * lock flips Locked, which edits the shared list, and then raises OnStateChanged so the owner can
 * recount. Callers assign LockPetSkill before Set, and call Set before SetReplacement, because
 * SetReplacement reads the upable flag that Set computes.
 */
using UnityEngine;
using System.Collections.Generic;
using Network.Messages;
using Database;
using Goods;
using Locale;
using MountAndPet;
using PelroTo.VFX;

class CSkillUpItem : MonoBehaviour
{
    UISprite m_oldIcon;
    UISprite m_oldQuality;
    UILabel m_oldDesc;
    UILabel m_oldLv;
    UISprite m_oldLvSp;
    UILabel m_oldName;
    UILabel m_oldLock;
    UISprite m_lock;

    Transform m_newTrans;

    UISprite m_newIcon;
    UISprite m_newQuality;
    UILabel m_newDesc;
    UILabel m_newLv;
    UISprite m_newLvSp;
    UILabel m_newName;

    Transform m_replace;
    UISprite m_to;

    public delegate void StateChanged(CSkillUpItem item);

    /// <summary>
    /// Holds the ids of locked skills. The owner assigns this list, and the panel gives the same
    /// instance to every row. The Locked setter edits it in place, so each row's lock choice is
    /// visible to the others and to the owner.
    /// </summary>
    public List<ushort> LockPetSkill;

    /// <summary>
    /// Changes only through the Locked setter. That setter does nothing while there is no skill or
    /// no list, so in those cases the previous value stays.
    /// </summary>
    bool m_blocked;
    /// <summary>
    /// Stays true until Set runs. SetReplacement checks it, so the call from Awake still treats the
    /// row as upable.
    /// </summary>
    bool m_upable = true;
    int m_oriLevel;

    Skill m_ori = null;
    Skill m_new = null;

    ushort m_petid = 0;

    /// <summary>
    /// Raised only from OnClickLock, after the lock has been toggled.
    /// </summary>
    public StateChanged OnStateChanged = null;

    private BindVFXContainer m_vfxCont;

    void Awake()
    {
        Transform t = null;

        t = transform.FindChild("Old/Icon/Val");
        m_oldIcon = t == null ? null : t.GetComponent<UISprite>();
        t = transform.FindChild("Old/Icon/Quality");
        m_oldQuality = t == null ? null : t.GetComponent<UISprite>();

        t = transform.FindChild("Old/Desc");
        m_oldDesc = t == null ? null : t.GetComponent<UILabel>();
        t = transform.FindChild("Old/Name");
        m_oldName = t == null ? null : t.GetComponent<UILabel>();
        t = transform.FindChild("Old/Lv");
        m_oldLv = t == null ? null : t.GetComponent<UILabel>();
        t = transform.FindChild("Old/Lv/Sprite");
        m_oldLvSp = t == null ? null : t.GetComponent<UISprite>();
        t = transform.FindChild("Old/LockDes");
        m_oldLock = t == null ? null : t.GetComponent<UILabel>();

        m_newTrans = transform.FindChild("New");

        t = transform.FindChild("New/Icon/Val");
        m_newIcon = t == null ? null : t.GetComponent<UISprite>();
        t = transform.FindChild("New/Icon/Quality");
        m_newQuality = t == null ? null : t.GetComponent<UISprite>();
        t = transform.FindChild("New/Desc");
        m_newDesc = t == null ? null : t.GetComponent<UILabel>();
        t = transform.FindChild("New/Name");
        m_newName = t == null ? null : t.GetComponent<UILabel>();
        m_newName.color = Color.green;
        t = transform.FindChild("New/Lv");
        m_newLv = t == null ? null : t.GetComponent<UILabel>();
        t = transform.FindChild("New/Lv/Sprite");
        m_newLvSp = t == null ? null : t.GetComponent<UISprite>();

        t = transform.FindChild("To/Lock");
        m_lock = t == null ? null : t.GetComponent<UISprite>();
        if (m_lock)
        {
            UIEventListener.Get(t.gameObject).onClick = OnClickLock;
        }

        t = transform.FindChild("To/Pic");
        m_to = t == null ? null : t.GetComponent<UISprite>();

        m_replace = transform.FindChild("Replace");
        if (m_replace)
        {
            UIEventListener.Get(m_replace.gameObject).onClick = OnClickReplace;
        }

        // The null literal cannot convert to int, so this calls the Skill overload. Because
        // m_upable is still true here, m_new becomes null, and the New side and Replace button
        // start hidden.
        SetReplacement(null, 0);
    }

    void OnDestroy()
    {
        // Stops any effect started by PlayVFX so it does not outlive the row.
        if (m_vfxCont != null)
        {
            m_vfxCont.StopAll();
            m_vfxCont = null;
        }
    }

    public bool Locked
    {
        get
        {
            return m_blocked;
        }
        // Has an effect only when a skill is set and LockPetSkill is assigned. Otherwise both the
        // flag and the sprite keep their old state.
        set
        {
            if (m_ori != null)
            {
                if (LockPetSkill != null)
                {
                    m_blocked = value;
                    if (m_lock)
                    {
                        m_lock.spriteName = m_blocked ? "Mail_Lock" : "Mail_unLock";
                    }
                    // Removing before adding means that locking an already locked skill does not
                    // add its id a second time. Unlocking leaves the id out.
                    LockPetSkill.Remove((ushort)m_ori.id);
                    if (m_blocked)
                    {
                        LockPetSkill.Add((ushort)m_ori.id);
                    }
                }
            }
        }
    }

    public bool upable
    {
        get { return m_upable; }
    }

    public int skillID
    {
        get { return m_ori == null ? 0 : m_ori.id; }
    }

    public void Set(PetSkillBaseInfo ori, ushort petid)
    {
        m_petid = petid;

        // A missing info counts as not upable. Otherwise the row is upable only when the unlock
        // flag is nonzero.
        m_upable = ori == null ? false : ori.m_petSkillIsUnlock != 0;

        m_ori = ori == null ? null : Skill.Get((int)ori.m_petSkillId);
        m_oriLevel = ori == null ? 1 : ori.m_petSkillLv;

        if (m_oldQuality)
        {
            int _quality = 0;
            PetSkill item = PetSkill.Get(this.skillID);
            if (item != null)
            {
                _quality = item.Quality;
            }

            m_oldQuality.color = GoodsValue.GetColor(_quality);
        }

        if (m_oldIcon)
        {
            m_oldIcon.color = m_upable ? Color.white : Color.gray;
            UIResourPath.SetAllIcon(ResourceType.Skill, m_oldIcon, m_ori == null ? string.Empty : m_ori.SkillIcon.ToString());
        }

        if (m_oldDesc)
        {
            m_oldDesc.color = m_upable ? Color.white : Color.gray;
            if (m_ori != null)
            {
                // ori cannot be null here, because m_ori is only non-null when ori was given.
                m_oldDesc.text = SkillPanelLogic.NewReplaceString(m_ori.SkillInfo, m_ori.SkillData, ori.m_petSkillLv, 0);
            }
            else
            {
                m_oldDesc.text = string.Empty;
            }
        }

        if (m_oldName)
        {
            m_oldName.color = m_upable ? Color.green : Color.gray;
            m_oldName.text = m_ori == null ? string.Empty : m_ori.SkillName;
        }

        if (m_oldLv)
        {
            m_oldLv.color = m_upable ? Color.yellow : Color.gray;
            m_oldLv.text = ori == null ? "1" : ori.m_petSkillLv.ToString();
            m_oldLvSp.color = m_upable ? Color.yellow : Color.gray;
        }

        if (m_oldLock)
        {
            m_oldLock.gameObject.SetActive(ori != null && ori.m_petSkillIsUnlock == 0);
            // Shows the slot index first, or 1 when there is no info. If the release-level lookup
            // below succeeds, it overwrites this text.
            m_oldLock.text = string.Format(TextManager.GetText_S(TextDef.pet_starLevel_releaseLevel), ori == null ? (byte)1 : ori.m_petSkillIndex);

            int index = 0;
            if (ori != null && MAndPInfoBasePanel.GetPetSkillReleaseLevel(m_petid, ori.m_petSkillIndex, ref index))
            {
                // Shows half of the looked-up level. For example, an index of 6 is shown as 3.
                m_oldLock.text = string.Format(TextManager.GetText_S(TextDef.pet_starLevel_releaseLevel), index / 2);
            }
        }

        // An upable row is locked only if its skill id is already in the shared list. A non-upable
        // row is forced locked, and through the setter its id is also added to that list.
        if (m_upable)
        {
            bool locked = false;
            if (ori != null)
            {
                if (LockPetSkill != null)
                {
                    for (int i = 0; i < LockPetSkill.Count; i++)
                    {
                        if (LockPetSkill[i] == ori.m_petSkillId)
                        {
                            locked = true;
                            break;
                        }
                    }
                }
            }
            this.Locked = locked;
        }
        else
        {
            this.Locked = true;
        }

        if (m_lock)
        {
            m_lock.color = m_upable ? Color.white : Color.gray;
        }

        if (m_to)
        {
            m_to.color = m_upable ? Color.white : Color.gray;
        }
    }

    /// <summary>
    /// Resolves the id through Skill.Get and then fills the New side like the Skill overload.
    /// </summary>
    public void SetReplacement(int skillID, ushort lv)
    {
        SetReplacement(Skill.Get(skillID), lv);
    }

    public void SetReplacement(Skill replace, ushort lv)
    {
        // Non-upable rows never show a replacement, whatever is passed in.
        m_new = m_upable ? replace : null;
        if (m_newTrans)
        {
            m_newTrans.gameObject.SetActive(m_new != null);
        }

        if (m_replace)
        {
            m_replace.gameObject.SetActive(m_new != null);
        }

        // The level label is written even when m_new is null. The label stays hidden then, because
        // its "New" parent is inactive.
        if (m_newLv)
        {
            m_newLv.color = Color.yellow;
            m_newLv.text = lv.ToString();
        }

        if (m_new != null)
        {
            if (m_newIcon)
            {
                UIResourPath.SetAllIcon(ResourceType.Skill, m_newIcon, m_new.SkillIcon.ToString());
            }

            if (m_newQuality)
            {
                int _quality = 0;
                PetSkill item = PetSkill.Get(m_new.id);
                if (item != null)
                {
                    _quality = item.Quality;
                }

                m_newQuality.color = GoodsValue.GetColor(_quality);
            }

            if (m_newDesc)
            {
                // A SkillInfo of "0" is treated as having no description text.
                m_newDesc.text = SkillPanelLogic.NewReplaceString(m_new.SkillInfo == "0" ? string.Empty : m_new.SkillInfo, m_new.SkillData, lv, 0);
            }

            if (m_newName)
            {
                m_newName.text = m_new.SkillName;
            }
        }
    }

    /// <summary>
    /// Creates the effect container the first time it is needed. It then stops any running effect
    /// and replays the effect on the New icon, so repeated calls do not stack effects.
    /// </summary>
    public void PlayVFX()
    {
        if (m_vfxCont == null)
        {
            m_vfxCont = new BindVFXContainer();
        }
        if (m_vfxCont != null)
        {
            m_vfxCont.StopAll();
        }
        m_vfxCont.Bind(m_newIcon.transform);
        m_vfxCont.Play(MAndPEquipPanel.EffectPath, true, null, null, PelroTo.LayerUtils.UITop, 1f, 1f, null, true, false);
    }

    /// <summary>
    /// Lock clicks are ignored while a replacement is shown and for rows that are not upable.
    /// Otherwise the row toggles its lock and notifies the owner.
    /// </summary>
    void OnClickLock(GameObject go)
    {
        if (m_new != null)
        {
            return;
        }

        if (m_upable == false)
        {
            return;
        }

        this.Locked = !this.Locked;

        if (OnStateChanged != null)
        {
            OnStateChanged(this);
        }

    }

    void OnClickReplace(GameObject go)
    {
    }
}
