/*
 * Popup that shows a pet's description and how-to-get text from a MAPNode, and closes when a tap
 * on the Info background lands outside the sprite's bounds. Open reuses or loads the panel, stores
 * the node in m_data, then calls UpdateUI. m_data must therefore be set before UpdateUI runs.
 */
using System;
using UnityEngine;
using Common;
using Network;
using Network.Messages;
using Database;
using Locale;
using UICommon;

namespace MountAndPet
{
    public class MAndPDetailPanel : UIScene
    {
        private UILabel m_descript;
        private UILabel m_getDescript;
        private UISprite m_back;

        public MAPNode m_data;      

        public MAndPDetailPanel()
        {

        }

        public static MAndPDetailPanel Open(MAPNode info)
        {
            MAndPDetailPanel panel = UIManager.Instance.FindUISceneByType<MAndPDetailPanel>();
            if ((UnityEngine.Object)panel == (UnityEngine.Object)null)
            {
                panel = UIManager.Instance.OpenScene<MAndPDetailPanel>("UI/Panel/MountAndPet/MAndPDetailPanel", false, true, true);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            panel.m_data = info;
            panel.UpdateUI();
            return panel;
        }

        private void Awake()
        {
            m_descript = transform.Find("Info/Text").GetComponent<UILabel>();
            m_getDescript = transform.Find("Info/Des").GetComponent<UILabel>();
            m_back = transform.Find("Info").GetComponent<UISprite>();

            // Assigned with = so that repeated Awake setup cannot stack handlers.
            UIEventListener.Get(m_back.gameObject).onClick = OnScreenClose;
        }

        /// <summary>
        /// Turns the touch into an offset from the sprite's screen centre, scales it to UI units,
        /// and closes only when the offset exceeds half the sprite's width or height. For example,
        /// a sprite 400 units wide keeps taps within 200 units either side.
        /// </summary>
        private void OnScreenClose(GameObject go)
        {
            Vector3 mousePos = UICamera.currentTouch.pos;
            mousePos -= UICamera.currentTouch.pressedCam.WorldToScreenPoint(m_back.transform.position);
            mousePos *= UIRoot.GetPixelSizeAdjustment(gameObject);
            if (Math.Abs(mousePos.x) * 2 > m_back.width || Math.Abs(mousePos.y) * 2 > m_back.height)
            {
                UIManager.Instance.CloseScene(this, true);
            }
        }

        public void UpdateUI()
        {
            m_descript.text = m_data.Descrip;
            m_getDescript.text = m_data.GetDes;
        }
    }
}
