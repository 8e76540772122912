/*
 * Decides when the battle result panel opens, because the result message and the battle-over
 * signal can arrive in either order. If the signal comes first while the stored result is
 * consumed, m_waitMsg is set, and the next result message opens the panel. A result is shown only
 * when its kind matches PetActivityManager.BattleType (0 for PVE, 1 for PVP). Otherwise it is
 * marked consumed.
 */
using Common;
using Game;
using Network.Messages;
public class PetRoundBattleResultLogic
{
    private bool m_waitMsg = false;

    private PetRoundBattleResult m_result = new PetRoundBattleResult();
    public PetRoundBattleResult result
    {
        get
        {
            // Returns the same object it marks as consumed; the caller can still read its fields,
            // but a later ShowResultPanel treats it as stale.
            PetRoundBattleResult result = m_result;
            m_result.Delete();
            return result;
        }
    }
    public PetRoundBattleResultLogic()
    {

    }
    public void EnterToLoginInitData()
    {
        m_result.Delete();
        m_waitMsg = false;
    }
    public void BackToLoginClearData()
    {
        m_result.Delete();
        m_waitMsg = false;
    }
    public void EnterGameCreateMsg()
    {
        Game.Sig.PetRoundBattle.slot_PetBattleOver += ShowResultPanel;
    }
    public void QuitGameDestoryMsg()
    {
        Game.Sig.PetRoundBattle.slot_PetBattleOver -= ShowResultPanel;
    }
    public void OnRecv_PVEReslut(GS2U_PVEBattleResult result)
    {
        m_result.SetPetRoundBattleResult(result);
        if (m_waitMsg)
        {
            m_waitMsg = false;
            ShowResultPanel();
        }

    }
    public void OnRecv_PVPResult(GS2U_PvpBattleResult result)
    {
        m_result.SetPetRoundBattleResult(result);
        PelnoTra.Scene activeScene = WorldState.activeScene;
        // While the scene's turn-based controller is not initialized, a PVP result opens the panel
        // at once instead of waiting for the battle-over signal.
        if (activeScene != null && activeScene.turnbasedMultiController.initialized == false)
        {
            ShowResultPanel();
        }
        else
        {
            if (m_waitMsg)
            {
                m_waitMsg = false;
                ShowResultPanel();
            }
        }
    }
    private void ShowResultPanel()
    {
        if (m_result.IsDelete)
        {
            m_waitMsg = true;
            return;
        }
        //PVE
        if ((m_result.isPVE && Singleton<MountAndPet.PetActivityManager>.Instance.BattleType == 0)
        //PVP
            || (!m_result.isPVE && Singleton<MountAndPet.PetActivityManager>.Instance.BattleType == 1))
        {
            PetRoundBattleResultPanel resultPanel = Singleton<SinglePanelMgr>.Instance.GetPetRoundBattleResultPanel();
            if (resultPanel != null)
            {
                resultPanel.SetTexture();
            }
        }
        else
        {
            m_result.Delete();
        }
    }

}
