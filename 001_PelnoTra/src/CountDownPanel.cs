/*
 * Shows a duel countdown number and a result line on one UI panel, and plays a sound for each.
 * CountDownPanelLogic drives this panel. ChangeCountDownShow reads the number back from that logic
 * object and clears any result. ShowResult replaces the number with a localized lose, win or draw
 * text. Awake must find both labels under Anchor/Offset before any other method runs.
 */
using Common;
using Game;
using UnityEngine;

public class CountDownPanel : UIScene
{

    private UILabel m_numLabel;
    private UILabel m_resultLabel;

    private void Awake()
    {
        //根节点
        Transform root = this.transform.Find("Anchor/Offset");
        if (root != null)
        {
            m_numLabel = root.Find("Num").GetComponent<UILabel>();
            m_resultLabel = root.Find("Result").GetComponent<UILabel>();
        }
    }

    public void ChangeCountDownShow()
    {
        m_numLabel.gameObject.SetActive(true);
        
        //get change num
        int changeNum = Singleton<PanelLogicManager>.Instance.countDownPanelLogic.CountDownNumShow;
        // A zero count leaves the label showing its previous text.
        if (changeNum != 0)
        {
            m_numLabel.text = changeNum.ToString();
        }
        //前提是在倒计时阶段, 说明没有结果出来，所以结果要清掉. at first time
        HiddenResult();

        //5,4,3,2,1
        if (changeNum > 0 && changeNum <= 5)
        {
            // Counts 5 down to 1 map to sound IDs 19 up to 23; for example, 3 gives 23 - 3 + 1 =
            // 21.
            int soundID = 23 - changeNum + 1;
            EventSound.play((EventSound.TEvent)soundID);
        }
    }

    public void HiddenCountDownShow()
    {
        m_numLabel.gameObject.SetActive(false);
    }

    public void ShowResult(int result)
    {
        if (result == (int)DuelResultType.DuelFail)
        {
            m_resultLabel.text = Locale.TextManager.GetText_S(Locale.TextDef.duel_fail);
            EventSound.play(EventSound.TEvent.CombatLose, false);
        }
        else if (result == (int)DuelResultType.DuelSuccess)
        {
            m_resultLabel.text = Locale.TextManager.GetText_S(Locale.TextDef.duel_success);
            EventSound.play(EventSound.TEvent.CombatSccess, false);
        }
        else if (result == (int)DuelResultType.CountDownEnd)
        {
            m_resultLabel.text = Locale.TextManager.GetText_S(Locale.TextDef.duel_draw);
            EventSound.play(EventSound.TEvent.CombatTimeIsOver, false);
        }

        // Any other result value keeps the old text but still shows the label.
        m_resultLabel.gameObject.SetActive(true);

        HiddenCountDownShow();
    }

    public void HiddenResult()
    {
        m_resultLabel.gameObject.SetActive(false);
    }
}
