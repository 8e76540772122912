/*
 * Shows a dialog for typing a new guild name and passes an accepted name to a delegate supplied by
 * the caller. Open reuses an existing instance or loads the prefab, then stores the delegate.
 * Awake wires the confirm and cancel buttons, localises their labels, remembers the input label's
 * starting text and shows the creation cost. Confirm rejects a name that is empty, still equal to
 * that starting text, or flagged by the word filter, and shows a prompt in each case. Otherwise it
 * calls onInputName and closes the scene.
 */
using UnityEngine;

namespace Guild
{
    public class CreateGuildPanel : UIScene
    {
        UILabel m_inputName;
        string m_inputTips = string.Empty;

        public delegate void InputNameDelegate(string text);
        public InputNameDelegate onInputName;

        void Awake()
        {
            //event register
            UIEventListener.Get(transform.Find("Anchor/Offset/ButtonConfirm").gameObject).onClick = OnComfirm;
            UIEventListener.Get(transform.Find("Anchor/Offset/ButtonCancel").gameObject).onClick = OnCancel;
            //text set
            transform.Find("Anchor/Offset/ButtonConfirm/Label").GetComponent<UILabel>().text = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            transform.Find("Anchor/Offset/ButtonCancel/Label").GetComponent<UILabel>().text = Singleton<Locale.TextManager>.Instance.GetTextCancel();

            m_inputName = transform.Find("Anchor/Offset/InputName/Label").GetComponent<UILabel>();
            // The label's starting text is kept so that an untouched input can be told apart from
            // a typed name.
            m_inputTips = m_inputName.text;

            // 10000 is used when there is no guild_createCost setup row; otherwise the row's first
            // parameter is read as an int.
            int createCost = 10000;
            Database.GlobalSetup cost = Database.GlobalSetup.Get("guild_createCost");
            if (cost != null)
            {
                createCost = cost.setpara.Get<int>(0);
            }
            // The cost is substituted into the localised tip's format string.
            transform.Find("Anchor/Offset/CostTips").GetComponent<UILabel>().text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.GuildCreate_CostTips), createCost);
        }

        public static CreateGuildPanel Open(InputNameDelegate del)
        {
            CreateGuildPanel panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<CreateGuildPanel>();
            if (panel == null)
            {
                panel = Singleton<Common.UIManager>.Instance.OpenScene<CreateGuildPanel>("UI/Panel/Guild/CreateGuildPanel");
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            // The delegate is replaced on every Open, so a reused panel reports to the latest
            // caller.
            panel.onInputName = del;
            return panel;
        }

        void OnComfirm(GameObject go)
        {
            string name = m_inputName.text;
            // A name equal to the starting text means nothing was typed.
            if (name.Length == 0 || name == m_inputTips)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.Guild_InputNameVoid));
                return;
            }
            if (WordFilter.IsContainsSensitiveWord(name))
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.Guild_ContainsSensitiveWord));
                return;
            }
            // The callback runs before the scene is closed.
            onInputName(name);
            Singleton<Common.UIManager>.Instance.CloseScene(this);
        }

        void OnCancel(GameObject go)
        {
            Singleton<Common.UIManager>.Instance.CloseScene(this);
        }
    }
}
