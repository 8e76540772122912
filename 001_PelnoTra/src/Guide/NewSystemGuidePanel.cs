/*
 * Pops up a notice for a newly opened main-menu system or an unlocked skill: content comes from
 * MenuId in Start or from a skill id in WriteSkillTipContent, scales in over half a second, and
 * closes on a click or after three seconds. Closing reverses the scale and adds a move toward the
 * main panel's Head, then DelayClose closes the scene and sets GuidePanelLogic.guildPanelClose so
 * the next queued notice can open. Start clears that flag, so one notice shows at a time.
 */
using System;
using System.Collections;
using Common;
using Game;
using UnityEngine;
using Database;
using Locale;

namespace Guide
{
    /// <summary>
    /// 主界面图标提示框
    /// </summary>
    public class NewSystemGuidePanel : UIScene
    {
        private GameObject m_collider = null;
        private TweenScale m_tScale;
        private TweenPosition m_tPosition;
        private const float TweenDuration = 0.5f;
        private const float NoClickDelayTime = 3;
        private UISprite m_iconSp;
        private UILabel m_iconLb;
        private UILabel m_systemLb;
        private const string IconStrPre = "MenuIcon_";
        /// <summary>
        /// Set by a click so NoClickClose does not start a second close.
        /// </summary>
        private bool m_isClosing = false;
        private int menuId;
        private Transform m_anchor;
        /// <summary>
        /// Update holds the Anchor at this z every frame.
        /// </summary>
        private const float m_anchorZ = -10;

        public int MenuId
        {
            get { return menuId; }
            set { menuId = value; }
        }

        /// <summary>
        /// Skill notices reuse the menu widgets: the name label is emptied, the icon is scaled to
        /// 0.8 and the text is the SkillUnLock format filled with the skill name; an unknown skill
        /// id shows nothing and schedules no close.
        /// </summary>
        public void WriteSkillTipContent(uint skillId)
        {
            var skillInfo = Singleton<SkillManager>.Instance.GetSkillProto(skillId);
            if (skillInfo != null)
            {
                var btn = transform.FindChild("Anchor/Offset/Menu");
                m_collider = btn.gameObject;
                m_iconLb = btn.FindChild("Label").GetComponent<UILabel>();
                m_iconLb.text = String.Empty;
                m_iconSp = btn.FindChild("Icon").GetComponent<UISprite>();
                m_iconSp.transform.localScale = new Vector3(0.8f, 0.8f,0f);
                UIResourPath.SetAllIcon(ResourceType.Skill, m_iconSp, skillInfo.m_skillIcon);
                var systemMsg = transform.FindChild("Anchor/Offset/SystemStr");
                m_systemLb = systemMsg.GetComponent<UILabel>();
                m_systemLb.text = StringUtils.CombineString(String.Format(TextManager.GetText_S(TextDef.SkillUnLock), skillInfo.m_skillName));
                UIEventListener.Get(m_collider).onClick += (GameObject go) =>
                {
                    PlayTweenEnd();
                    Root.coro.StartCoroutine(DelayClose());
                    m_isClosing = true;
                };
                PlayTweenBegin();
                Root.coro.StartCoroutine(NoClickClose());
            }
        }
        // Use this for initialization
        void Start()
        {
            // MenuId must be set before this runs, as GuidePanelLogic.Tick does right after
            // getting the panel; an id with no MainMenu row leaves the notice without content,
            // tween or timed close.
            m_anchor = transform.Find("Anchor");
            Singleton<PanelLogicManager>.Instance.guidePanelLogic.guildPanelClose = false;
            var btn = transform.FindChild("Anchor/Offset/Menu");
            m_collider = btn.gameObject;
            var MenuData = Database.MainMenu.Get(menuId);
            if (MenuData != null)
            {
                m_iconLb = btn.FindChild("Label").GetComponent<UILabel>();
                m_iconLb.text = MenuData.Name;
                m_iconSp = btn.FindChild("Icon").GetComponent<UISprite>();
                UIResourPath.SetAllSprite(ResourceType.MainMenu, m_iconSp, StringUtils.CombineString(IconStrPre, MenuData.icon.ToString()));
                var systemMsg = transform.FindChild("Anchor/Offset/SystemStr");
                m_systemLb = systemMsg.GetComponent<UILabel>();
                m_systemLb.text = String.Format(TextManager.GetText_S(TextDef.MainMenuOpen), MenuData.Name); ;

                // Click and timeout both run PlayTweenEnd then DelayClose; m_isClosing makes the
                // timeout do nothing when a click came first.
                UIEventListener.Get(m_collider).onClick += (GameObject go) =>
                                                          {
                                                              PlayTweenEnd();
                                                              Root.coro.StartCoroutine(DelayClose());
                                                              m_isClosing = true;

                                                          };
                PlayTweenBegin();
                Root.coro.StartCoroutine(NoClickClose());
            }

        }

        private void PlayTweenBegin()
        {
            // The Anchor z is zeroed here, but Update sets it back to -10 on the next frame.
            var anchorPosition = transform.Find("Anchor").transform.localPosition;
            transform.Find("Anchor").transform.localPosition = new Vector3(anchorPosition.x, anchorPosition.y, 0f);
            // A new TweenScale grows Anchor/Offset from 0.1 to full size in TweenDuration seconds;
            // PlayTweenEnd reverses this same tween.
            m_tScale = transform.FindChild("Anchor/Offset").gameObject.AddComponent<TweenScale>();
            m_tScale.from = new Vector3(0.1f, 0.1f, 0.1f);
            m_tScale.to = Vector3.one;
            m_tScale.duration = TweenDuration;
            m_tScale.PlayForward();
        }

        private void PlayTweenEnd()
        {
            // Without a scale tween PlayTweenBegin never ran, so there is nothing to reverse.
            if (m_tScale == null)
            {
                return;
            }
            if (this != null)
            {

                m_tScale.PlayReverse();
                var mainPanel = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
                var temp111 = mainPanel.m_roleAttribute.transform.FindChild("Head");
                // The target is the main panel's Head in this panel's local space, less the Anchor
                // offset, with z flattened to 0.
                var targetPos = this.transform.InverseTransformPoint(temp111.position) - transform.FindChild("Anchor").localPosition;
                targetPos.z = 0;
                m_tPosition = gameObject.AddComponent<TweenPosition>();
                m_tPosition.from = transform.position;
                m_tPosition.to = targetPos;
                m_tPosition.duration = TweenDuration;
            }
        }
        IEnumerator DelayClose()
        {
            // Waits TweenDuration so the reverse scale finishes; the this != null check skips a
            // panel destroyed meanwhile.
            yield return new WaitForSeconds(TweenDuration);
            if (this != null)
            {
                Singleton<UIManager>.Instance.CloseScene(this, true);
                // menuId is cleared and the flag reopened so GuidePanelLogic.Tick can show the
                // next queued notice.
                menuId = 0;
                Singleton<PanelLogicManager>.Instance.guidePanelLogic.guildPanelClose = true;
            }
        }

        IEnumerator NoClickClose()
        {
            // Example: with no click the close starts after 3 s and the scene closes 0.5 s later;
            // a click at 1 s sets m_isClosing, so this step does nothing.
            yield return new WaitForSeconds(NoClickDelayTime);
            if (!m_isClosing)
            {
                PlayTweenEnd();
                Root.coro.StartCoroutine(DelayClose());
            }
        }

        void Update()
        {
            Vector3 t_anchorPos = m_anchor.localPosition;
            if(t_anchorPos.z != m_anchorZ)
            {
                m_anchor.localPosition = new Vector3(t_anchorPos.x, t_anchorPos.y, m_anchorZ);
            }
        }
    }
}
