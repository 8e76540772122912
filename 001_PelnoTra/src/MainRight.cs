/*
 * Drives the hang-up (auto attack) and new-mail buttons on the right side of the main UI. Awake
 * finds the child objects, wires the click handlers and subscribes to four global Sig signals, and
 * Destroy removes exactly those four subscriptions. Level changes and accepted or completed tasks
 * recheck whether the hang-up menu is unlocked, and show or hide the button to match. A hang-up
 * mode change for the local player swaps the button's two labels. Clicking the button starts auto
 * attack through the main panel's skill pad.
 */
using Common;
using Game;
using PelnoTra;
using UnityEngine;

public class MainRight : UIScene
{
    Transform offset;

    GameObject m_hangUpBtn;
    UILabel m_hangUp;
    UILabel m_hangingUp;
    Transform m_newMail;

    void Awake()
    {

        offset = transform;

        m_hangUpBtn = offset.FindChild("Skill_6/Button").gameObject;
        m_newMail = offset.Find("NewMail");

        if (m_hangUpBtn != null)
        {
            UIEventListener.Get(m_hangUpBtn).onClick += OnClick_HangUP;
            var af = m_hangUpBtn.transform.FindChild("Label");
            // "Label" is shown while idle and "UnLabel" while auto attack runs; both start in the
            // idle state here, and ChangeHangUpShowState swaps them later.
            m_hangUp = af == null ? null : af.GetComponent<UILabel>();
            if (m_hangUp != null)
            {
                m_hangUp.gameObject.SetActive(true);
            }

            af = m_hangUpBtn.transform.FindChild("UnLabel");
            m_hangingUp = af == null ? null : af.GetComponent<UILabel>();
            if (m_hangingUp != null)
            {
                m_hangingUp.gameObject.SetActive(false);
            }

        }

        if (m_newMail != null)
        {
            UIEventListener.Get(m_newMail.gameObject).onClick += OnClick_NewMail;
        }

        Sig.scene.slot_HangUpModelChange += HangUpModelChange;
        Sig.property.slot_AttributeChange_int += OnAttributeChangeInt;

        Sig.mission.slot_AddNewCompleteTask += OnUpdateTask;
        Sig.mission.slot_AddNewAcceptTask += OnUpdateTask;
    }

    public void Destroy()
    {
        Sig.scene.slot_HangUpModelChange -= HangUpModelChange;
        Sig.property.slot_AttributeChange_int -= OnAttributeChangeInt;

        Sig.mission.slot_AddNewCompleteTask -= OnUpdateTask;
        Sig.mission.slot_AddNewAcceptTask -= OnUpdateTask;
    }

    /// <summary>
    /// The task id is ignored; any accepted or completed task only triggers a recheck of the unlock
    /// state.
    /// </summary>
    void OnUpdateTask(int id)
    {
        UpdateHangupEnable();
    }

    public void OnAttributeChangeInt(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        if (type == RolebaseAttribute.Level)
        {
            UpdateHangupEnable();
        }
    }

    void UpdateHangupEnable()
    {
        if (m_hangUpBtn)
        {
            // Visibility follows MainMenuPanel's rule for TMenuType.HangUp, so rerunning this on
            // each level or task change keeps the button in step.
            m_hangUpBtn.SetActive(MainMenuPanel.IsMenuActive(TMenuType.HangUp));
        }
    }

    void OnClick_NewMail(GameObject go)
    {
        Singleton<SinglePanelMgr>.Instance.GetMailPanel();
    }

    void HangUpModelChange(PelnoTra.Character owner)
    {
        if (owner != null && owner.IsLocalPlayer())
        {
            ChangeHangUpShowState();
        }
    }

    void ChangeHangUpShowState()
    {
        // The Background sprite only gates the update; the visible change is which label is
        // active, read from the local player's PlayerController blackboard. The button found in
        // Awake is used here without a check.
        var bg_spr = m_hangUpBtn.transform.Find("Background").GetComponent<UISprite>();
        if (bg_spr != null)
        {
            var localplayer = WorldState.activeScene.GetLocalPlayer();

            if (localplayer != null && localplayer.actionCmdController != null)
            {
                var playerController = localplayer.actionCmdController as PlayerController;
                if (playerController != null && playerController.blackboard != null)
                {
                    var blackboard = playerController.blackboard;
                    if (m_hangingUp != null)
                        m_hangingUp.gameObject.SetActive(blackboard.autoAttack);

                    if (m_hangUp != null)
                        m_hangUp.gameObject.SetActive(!blackboard.autoAttack);
                }
            }
        }
    }

    void OnClick_HangUP(GameObject go)
    {
        // The control pad belongs to MainPanel; if that scene is not open or has no pad, the click
        // does nothing.
        var mp = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
        var controlPad = mp == null ? null : mp.m_controlSkill;
        if (controlPad)
        {
            controlPad.BeginAutoAttack();
        }
    }
}
