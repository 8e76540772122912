/*
 * Tells the player how much Yuan was lost on death, then clears the revive data's pending state.
 * DeadMoneyLost looks up the killer by code in the active scene. If that player is found, it shows
 * a system message with a confirm button and raises the open message box's panel depth by 2;
 * otherwise it shows a system prompt. One message is built for each Yuan entry in the lost-money
 * list, and none when killerName is null.
 */
using UnityEngine;

public class DeadLostLogic
{

    public DeadLostLogic()
    {
                
    }
    public void DeadMoneyLost(string killerName, uint killerCode)
    {
        bool bkiller = false;
        PelnoTra.Player play = WorldState.activeScene.Find<PelnoTra.Player>(killerCode);

        if (play!= null)
        {
            bkiller = true;
        }

        if (killerName != null)
        {

            // Each entry carries a money type and an amount, and only Yuan entries produce a
            // message.
            var ary = Singleton<GameSettingData>.Instance.playerReviveData.m_lostMoney;

            if (ary != null)
            {
                for (int i = 0; i < ary.Count; i++)
                {
                    var data = ary[i];
                    if (data.m_moneyType == (int)MoneyType.Yuan)
                    {
                        if (bkiller == true)
                        {

                            ButtonInformation button = new ButtonInformation();
                            button.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
                            button.buttonFunc = null;

                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg,
                                string.Format(Locale.TextManager.GetText_S(Locale.TextDef.Refresh_Title_6), killerName,data.m_value), button);

                            MessageBoxPanel mbp = Singleton<Common.UIManager>.Instance.FindUISceneByType<MessageBoxPanel>();
                            if (mbp != null)
                            {
                                UIPanel panel = mbp.GetComponent<UIPanel>();
                                if (panel != null)
                                {
                                    panel.depth += 2;
                                }
                            }
                            
                        }
                        else
                        {
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                                string.Format(Locale.TextManager.GetText_S(Locale.TextDef.Refresh_Title_6), killerName, data.m_value));

                        }
                    }
                }

                
            }
        }

        // Runs even when killerName is null or no entry matched.
        Singleton<GameSettingData>.Instance.playerReviveData.ClearNeedFreshData();
    }

}
