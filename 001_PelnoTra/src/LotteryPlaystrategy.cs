/*
 * Shows a panel with the localized lottery play-strategy text and a close button. Open reuses an
 * existing instance by reactivating it or loads the prefab through UIManager. Awake fills the
 * label and wires the close button before Start runs.
 */
using UnityEngine;
using Common;

public class LotteryPlaystrategy : UIScene
{
    private Transform m_Offset;
    UILabel m_txtPlaystrategy;

    public LotteryPlaystrategy():base()
    {

    }

    //打开抽奖玩法界面
    public static LotteryPlaystrategy Open()
    {
        LotteryPlaystrategy panel = Singleton<UIManager>.Instance.FindUISceneByType<LotteryPlaystrategy>();
        if (panel == null)
        {
            panel = Singleton<UIManager>.Instance.OpenScene<LotteryPlaystrategy>("UI/Panel/LotterydrawPanel/LotteryPlaystrategy", true, true, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }

        return panel;
    }

    void Start()
    {
        base.Start();
    }

    void Awake()
    {
        m_Offset = transform.Find("Offset");
        m_txtPlaystrategy = m_Offset.FindChild("txtPlaystrategy").GetComponent<UILabel>();
        m_txtPlaystrategy.text = Locale.TextManager.GetText_S(Locale.TextDef.LOTTERY_PLAYSTRATEGY);

        // Clicking the close button hands this scene back to UIManager for closing; the panel
        // reacts to no other input.
        UIEventListener.Get(transform.Find("Offset/Btns/CloseBtn").gameObject).onClick = btnCloseHandler;
    }

    void btnCloseHandler( GameObject go)
        {
            Singleton<UIManager>.Instance.CloseScene(this);
        }
}
