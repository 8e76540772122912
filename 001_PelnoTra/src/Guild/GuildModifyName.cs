/*
 * Renames the guild from a popup: confirm checks the typed name, sends U2GS_ChangeGuildName and
 * closes, while cancel just closes. The label's initial text counts as a placeholder, so an
 * untouched field is treated as empty.
 */
using Common;
using Network.Messages;
using Locale;
namespace Guild
{
    public class GuildModifyName : UIScene
    {
        UILabel m_inputName;
        /// <summary>
        /// Text the label holds at Awake, kept so an unchanged placeholder can be detected.
        /// </summary>
        string m_inputTips = string.Empty;

        public static GuildModifyName Open()
        {

            GuildModifyName panel = Singleton<UIManager>.Instance.FindUISceneByType<GuildModifyName>();
            if (panel == null)
                panel = Singleton<UIManager>.Instance.OpenScene<GuildModifyName>(@"UI/Panel/Guild/GuildModifyName", true, true, true);
            else
                panel.gameObject.SetActive(true);
            return panel;
        }

        void Awake()
        {
            UIEventListener.Get(transform.Find("Anchor/Offset/ButtonConfirm").gameObject).onClick += OnComfirm;
            UIEventListener.Get(transform.Find("Anchor/Offset/ButtonCancel").gameObject).onClick += OnCancel;
            m_inputName = transform.Find("Anchor/Offset/InputName/Label").GetComponent<UILabel>();
            m_inputTips = m_inputName.text;
        }

        // event function
        private void OnComfirm(UnityEngine.GameObject go)
        {
            string gName = m_inputName.text;

            // An empty or placeholder name shows a save prompt and keeps the panel open.
            if (gName.Length == 0 || gName == m_inputTips)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.Global_Guild_SaveTips), null, null, 0, MsgPriority.Low, true);
                return;
            }
            // A name containing filtered words is refused with a prompt before anything is sent.
            if (WordFilter.IsContainsSensitiveWord(gName))
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.Global_GuildSensitiveWord), null, null, 0, MsgPriority.Low, true);
                return;
            }

            // send message
            U2GS_ChangeGuildName msg = new U2GS_ChangeGuildName();
            msg.m_newGuildName = gName;
            Network.Networker.Instance.SendMessage(msg);

            // Closes right after sending, without waiting for a server reply.
            OnCancel(null);
        }

        private void OnCancel(UnityEngine.GameObject go)
        {
            Singleton<Common.UIManager>.Instance.CloseScene(this, true);
        }
    }
}
