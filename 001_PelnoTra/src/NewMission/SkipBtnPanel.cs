/*
 * Shows a skip button with a localized label that SetButtonName can replace. Update calls
 * UpdateFunc each frame when it is set. A click restores the UI, runs ActBeforeClose, and closes
 * OwnerPanel and then this scene.
 */
using System;
using Common;
using Locale;
using UnityEngine;

namespace NewMission
{
    public class SkipBtnPanel:UIScene
    {
        private UILabel m_btnNameLab;
        private GameObject m_skipBtn;

        /// <summary>
        /// The scene closed along with this one on a skip click; it should be set before that
        /// click.
        /// </summary>
        private UIScene m_ownerPanel;

        public UIScene OwnerPanel { get { return m_ownerPanel; } set { m_ownerPanel = value; } }

        private Action m_actBeforeClose;

        /// <summary>
        /// Runs on a skip click, before either scene closes.
        /// </summary>
        public Action ActBeforeClose { get { return m_actBeforeClose; } set { m_actBeforeClose = value; } }

        private Action m_updateFunc;

        public Action UpdateFunc { get { return m_updateFunc; } set { m_updateFunc = value; } }

        void Awake()
        {
            m_skipBtn = transform.FindChild("Anchor/Offset/Btn").gameObject;
            m_btnNameLab = transform.FindChild("Anchor/Offset/Btn/Label").GetComponent<UILabel>();
            m_btnNameLab.text = TextManager.GetText_S(TextDef.EndDialog_Skip);
            UIEventListener.Get(m_skipBtn).onClick += OnClickSkip;
        }

        void Update()
        {
            if (m_updateFunc != null)
            {
                m_updateFunc();
            }
        }

        public void SetButtonName(string str)
        {
            m_btnNameLab.text = str;
        }

        void OnClickSkip(GameObject go)
        {
            Singleton<UIManager>.Instance.ShowAll();
            if (m_actBeforeClose != null)
            {
                m_actBeforeClose();
            }
            // Cleared after running, so the same action cannot fire a second time.
            m_actBeforeClose = null;
            Singleton<UIManager>.Instance.CloseScene(m_ownerPanel, true);
            Singleton<UIManager>.Instance.CloseScene(this, true);
        }
    }
}
