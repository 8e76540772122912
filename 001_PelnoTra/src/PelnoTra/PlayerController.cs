/*
 * Drives a player character's command controller from input each frame, with an optional freeze
 * that suspends input. Initialize connects a PlayerInput to the host's scene and to this
 * controller. Update runs that input unless frozen and counts down the freeze. It returns early
 * while a control command is pending, lets the base controller update, and then, when not frozen,
 * turns a right-click or multi-touch into a queued UseSkill command. A static id tracks the
 * selection effect, and a static property reports whether the local player is frozen.
 */
using PelnoTra.PlayerBT;
using Network.Messages;
using PelroTo;

using UnityEngine;


namespace PelnoTra
{
    public class PlayerController : QActionCmdController
    {
        public const string LevelUpVFXPath = "eternal/ef_levelup";
        public const string SelectedVFXPath_Allied = "eternal/ef_select";
        public const string SelectedVFXPath_Warring = "eternal/ef_selcet2";
        public const string RangeVFXPath = "VFX/carrier/s_10001";
        private static uint s_selectedVfxId = 0;
        /// <summary>
        /// The getter resets the id to 0 once VFXManager no longer contains that effect. The setter
        /// removes the old effect before storing the new id.
        /// </summary>
        public static uint selectedVfxId{ 
            get { 
                if (s_selectedVfxId != 0 && !Singleton<VFXManager>.Instance.Contains(s_selectedVfxId))
                    s_selectedVfxId = 0;
                return s_selectedVfxId; 
            } 
            set { 
                Singleton<VFXManager>.Instance.Remove(s_selectedVfxId);
                s_selectedVfxId = value; 
            } 
        }

        public PlayerController(Character host)
            : base(host)
        { }

        #region Freeze
        /// <summary>
        /// Seconds of freeze left; any positive value means frozen.
        /// </summary>
        float m_freezeTime = 0.0f;
        public bool isFreezed { get { return m_freezeTime > 0.0f; } }
        #endregion

        public static bool lpIsFreezed
        {
            get
            {
                Scene scene = WorldState.activeScene;
                if (scene != null)
                {
                    LocalPlayer lp = scene.GetLocalPlayer();
                    if (lp != null)
                    {
                        PlayerController impl = lp.actionCmdController as PlayerController;
                        if (impl != null)
                        {
                            return impl.isFreezed;
                        }
                    }
                }
                return false;
            }
        }
        public override void Initialize()
        {
            base.Initialize();
            if (m_host != null)
            {
                m_imp.SetTranslator(m_host);
                m_inputer = new PlayerInput();
                m_inputer.Initialize(m_host.scene);
                m_inputer.SetController(this);
            }
        }

        public override void Uninitialize()
        {
            base.Uninitialize();
            if (m_host != null)
            {
                if (m_inputer != null)
                {
                    m_inputer.Uninitialize();
                    m_inputer = null;
                }
                m_host = null;
            }
        }
        public PelnoTra.PlayerBT.Blackboard blackboard
        {
            get { return m_inputer.blackboard; }
        }
        public void ClearCtrlCmd()
        {
            m_cmd.Clear();
        }

        private void GenActionCmd()
        {
            // Clears the pending control command id before input is checked.
            m_cmd.id = 0;

            // A right mouse button press this frame, or two or more touches, queues a UseSkill
            // command with m_period 30 and a single uint payload of 0.
            if (Input.GetMouseButtonDown(1) || Input.touchCount > 1)
            {
                ActionCmd cmd = ActionCmd.New();
                cmd.SetId(ActionCmdId.UseSkill);
                cmd.m_period = 30.0f;
                using (DataWriter writer = cmd.CreateWriter())
                {
                    writer.Write<uint>(0);
                }
                QueueAction(cmd);
            }
        }

        PlayerInput m_inputer = null;
        /// <summary>
        /// Subtracting frame times from float.MaxValue leaves it unchanged, so the default freezes
        /// input until FreezeInput is called again with 0 or less.
        /// </summary>
        public void FreezeInput(float time = float.MaxValue)
        {
            m_freezeTime = time;
        }

        public override bool Update(float deltaTime)
        {
            // While frozen, input is not updated and the remaining time drops by deltaTime. For
            // example, a 0.5 s freeze with 0.2 s frames goes 0.3, 0.1, -0.1, and input resumes on
            // the fourth call.
            if (m_freezeTime <= 0)
            {
                m_inputer.Update(deltaTime);
            }
            else
            {
                m_freezeTime -= deltaTime;
            }
            // A pending control command (nonzero id) ends the frame before the base update runs.
            if (GetCmd().id != 0)
                return true;

            if (base.Update(deltaTime))
                return true;
            if (!isFreezed)
                GenActionCmd();
            return true;
        }
    }
}
