/*
 * Lets the player edit the guild notice. Awake fills the input with the current notice when guild
 * details are loaded and keeps it as the text to compare against. Confirm rejects empty text,
 * unchanged text and text with sensitive words. Otherwise it hands the text to the callback set by
 * Open and closes.
 */
namespace Guild
{
    using Common;
    using Locale;
    using UnityEngine;

    public class ModifyNoticePanel : UIScene
    {
        private UILabel m_inputName;
        /// <summary>
        /// Text the input started with: the prefab label text, or the current notice when guild
        /// details exist. Submitting it unchanged is rejected.
        /// </summary>
        private string m_inputTips = string.Empty;
        /// <summary>
        /// Callback that receives the accepted notice. Open sets it and replaces any earlier one
        /// when the panel is reused.
        /// </summary>
        public InputNameDelegate onInputName;

        private void Awake()
        {
            UIEventListener.Get(base.transform.Find("Anchor/Offset/ButtonConfirm").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnComfirm);
            UIEventListener.Get(base.transform.Find("Anchor/Offset/ButtonCancel").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnCancel);
            base.transform.Find("Anchor/Offset/ButtonConfirm/Label").GetComponent<UILabel>().text = Singleton<TextManager>.Instance.GetTextConfirm();
            base.transform.Find("Anchor/Offset/ButtonCancel/Label").GetComponent<UILabel>().text = Singleton<TextManager>.Instance.GetTextCancel();
            this.m_inputName = base.transform.Find("Anchor/Offset/InputName/Label").GetComponent<UILabel>();
            this.m_inputTips = this.m_inputName.text;
            if (Singleton<GuildManager>.Instance.GuildDetailInfo != null)
            {
                this.m_inputTips = Singleton<GuildManager>.Instance.GuildDetailInfo.m_notice;
                this.m_inputName.text = this.m_inputTips;
                base.transform.Find("Anchor/Offset/InputName").GetComponent<UIInput>().value = this.m_inputTips;
            }
        }

        private void OnCancel(GameObject go)
        {
            Singleton<UIManager>.Instance.CloseScene(this, true);
        }

        /// <summary>
        /// Checks run in order: empty or unchanged text shows a hint, and sensitive words show a
        /// warning. Only text that passes both reaches onInputName. On a rejection the panel stays
        /// open.
        /// </summary>
        private void OnComfirm(GameObject go)
        {
            string text = this.m_inputName.text;
            if ((text.Length == 0) || (text == this.m_inputTips))
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.GuildMainPanel_SetTipsHint), null, null, 0, MsgPriority.Low, true);
            }
            else if (WordFilter.IsContainsSensitiveWord(text))
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.GuildMainPanel_SetTipsSensitiveWord), null, null, 0, MsgPriority.Low, true);
            }
            else
            {
                this.onInputName(text);
                Singleton<UIManager>.Instance.CloseScene(this, true);
            }
        }

        /// <summary>
        /// Reuses an open instance. Awake does not run again in that case, so the input keeps its
        /// current text and m_inputTips keeps its first value.
        /// </summary>
        public static ModifyNoticePanel Open(InputNameDelegate del)
        {
            ModifyNoticePanel panel = Singleton<UIManager>.Instance.FindUISceneByType<ModifyNoticePanel>();
            if (panel == null)
            {
                panel = Singleton<UIManager>.Instance.OpenScene<ModifyNoticePanel>(@"UI/Panel/Guild/ModifyNoticePanel", true, true, true);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            panel.onInputName = del;
            return panel;
        }

        /// <summary>
        /// Signature of the callback that receives the confirmed notice text.
        /// </summary>
        public delegate void InputNameDelegate(string text);
    }
}
