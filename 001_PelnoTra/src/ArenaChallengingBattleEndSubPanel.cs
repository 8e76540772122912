/*
 * Result popup shown after a one-on-one ladder fight. Awake looks up the labels and the close
 * button, hides the panel and sets the button caption. SetPanelInfo fills the result, exploit and
 * rank from a GS2U_Ladder1v1BattleEnd message. Closing the panel resets ArenaChallengingPanel's
 * delegates, hides the panel and asks the server to leave the copy map.
 */
using UnityEngine;
using Network.Messages;
using Locale;

/// <summary>
/// 竞技界面
/// </summary>
public class ArenaChallengingBattleEndSubPanel : MonoBehaviour
{
    #region Constants
    #endregion
    #region Variables

    #region Public Variables
    #endregion Public Variables

    #region Serialized Fields
    #endregion Serialized Fields

    #region Private Variables
    private Transform tempTran = null;
    #endregion Private Variables

    /// <summary>
    /// Public label fields that Awake fills by child path under "BG".
    /// </summary>
    public UILabel m_battleResultLabel = null;
    public UILabel m_exploitLabel = null;
    public UILabel m_rankLabel = null;

    public UILabel m_btnLabel = null;
    public UISprite m_closeBtnSP = null;
    #endregion Variables

    #region Functions

    #region Unity Functions
    void Awake()
    {
        tempTran = transform;

        // Objects are looked up first, because InitFuncs and InitFonts only act on the fields that
        // InitObjs has filled.
        InitObjs();
        InitFuncs();
        InitFonts();
    }

    void Start()
    {
    }
    #endregion Unity Functions

    #region Public Functions
    #endregion Public Functions

    #region Private Functions
    private void InitObjs()
    {
        m_battleResultLabel = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(tempTran, "BG/BattleResultLabel");
        m_exploitLabel = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(tempTran, "BG/ExploitLabel");
        m_rankLabel = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(tempTran, "BG/RankLabel");

        m_btnLabel = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(tempTran, "BG/ClosePanelBtn/Label");

        m_closeBtnSP = Common.CommonHelper.UIHelps.GetComponentInChild<UISprite>(tempTran, "BG/ClosePanelBtn");

        // The popup starts hidden until a caller shows it.
        SetPanelShow(false);
    }

    private void InitFuncs()
    {
        if (m_closeBtnSP != null)
        { 
            Common.CommonHelper.UIHelps.SetUIEventVoidDelegate(m_closeBtnSP, OnClick_ClosePanel, true);
        }
    }

    private void InitFonts()
    {
        if (m_btnLabel != null)
        { 
            m_btnLabel.text = TextManager.GetText_S((TextDef)347677);
        }
    }
    #endregion Private Functions

    #region Event Handler Functions
    /// <summary>
    /// The steps run in order: reset ArenaChallengingPanel's delegates, hide the popup, then send
    /// the leave request.
    /// </summary>
    void OnClick_ClosePanel(GameObject go)
    {
        ArenaChallengingPanel.InitDelegate();

        SetPanelShow(false);

        Send_U2GS_LeaveCopyMap();
    }

    /// <summary>
    /// Sends an empty U2GS_LeaveCopyMap request through the shared Networker instance.
    /// </summary>
    void Send_U2GS_LeaveCopyMap()
    {
        U2GS_LeaveCopyMap sendMsg = new U2GS_LeaveCopyMap();
        Network.Networker.Instance.SendMessage(sendMsg);
    }
    #endregion Event Handler Functions

    #region Other Functions

    /// <summary>
    /// Fills the result, the exploit value and the rank. The exploit line reads as "label:value",
    /// for example "label:120".
    /// </summary>
    public void SetPanelInfo(GS2U_Ladder1v1BattleEnd msg)
    {
        if (m_battleResultLabel != null)
        { 
            m_battleResultLabel.text = GetBool(msg.m_result) ? TextManager.GetText_S(TextDef.common_Arena_Win) : TextManager.GetText_S(TextDef.common_Arena_Loose);
        }

        SetLabel(m_exploitLabel, TextManager.GetText_S((TextDef)510795), msg.m_exploit.ToString());

        m_rankLabel.text = string.Format(TextManager.GetText_S(TextDef.darkLandRank), msg.m_rank);
    } 

    /// <summary>
    /// Sets the GameObject active, then enables the mask collider on "BG" while shown and disables
    /// it while hidden.
    /// </summary>
    public void SetPanelShow(bool toShow)
    {
        gameObject.SetActive(toShow);

        BoxCollider maskCollider = Common.CommonHelper.UIHelps.CreateMaskCollider(Common.CommonHelper.UIHelps.GetGameObject(tempTran, "BG"));
        if (toShow)
        {
            if (maskCollider != null)
            {
                maskCollider.enabled = true;
            }
        }
        else
        {
            if (maskCollider != null)
            {
                maskCollider.enabled = false;
            }
        }
    }

    /// <summary>
    /// Sets the label to "msg:appendMsg" and skips a null label.
    /// </summary>
    void SetLabel(UILabel label, string msg, string appendMsg)
    {
        if (label != null)
        {
            label.text = string.Format("{0}:{1}", msg, appendMsg);
        }
    }

    /// <summary>
    /// The byte 1 means a win; 0 and every other value show the loss text.
    /// </summary>
    bool GetBool(byte val)
    {
        return val == 1;
    }
    #endregion

    #endregion Functions
}
