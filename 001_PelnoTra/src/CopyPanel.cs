using Common;
using Database;
using Network;
using Network.Messages;
using UnityEngine;

/// <summary>
/// The copy (instance) window of the main menu: shows the chosen copy map with the highest score
/// the server reported, and the enter button asks the server to enter it. The choice is kept
/// between openings until the player quits (ClearSelectCopy).
/// </summary>
public class CopyPanel : UIScene
{
    /// <summary>
    /// The chosen copy map id; 0 while none is chosen.
    /// </summary>
    static int ms_selectCopyId = 0;

    private UILabel m_nameLab;
    private UILabel m_scoreLab;

    /// <summary>
    /// Opens the window (or shows the open one); a copyId above 0 becomes the chosen copy. Opened
    /// with none while none is chosen (the main menu's entry), the first copy of the map settings is.
    /// </summary>
    public static CopyPanel Open(int copyId)
    {
        if (copyId > 0)
        {
            ms_selectCopyId = copyId;
        }
        else if (ms_selectCopyId == 0)
        {
            ms_selectCopyId = Mapsetting.GetKeys(true).Find(id => Copy.GetCopy(id) != null);
        }

        CopyPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<CopyPanel>();
        if (panel == null)
        {
            panel = Singleton<UIManager>.Instance.OpenScene<CopyPanel>("UI/Panel/Copy/CopyPanel", true, true, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        if (panel != null)
        {
            panel.UpdateSelect();
        }
        return panel;
    }

    public static void Close()
    {
        CopyPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<CopyPanel>();
        if (panel != null)
        {
            Singleton<UIManager>.Instance.CloseScene(panel, true);
        }
    }

    public static void ClearSelectCopy()
    {
        ms_selectCopyId = 0;
    }

    private void Awake()
    {
        Transform offset = transform.FindChild("Anchor/Offset");
        m_nameLab = offset.FindChild("Name").GetComponent<UILabel>();
        m_scoreLab = offset.FindChild("Score").GetComponent<UILabel>();

        UIEventListener.Get(offset.FindChild("ButtonEnter").gameObject).onClick = OnClick_Enter;
        UIEventListener.Get(offset.FindChild("ButtonClose").gameObject).onClick = delegate(GameObject _go)
        {
            Singleton<UIManager>.Instance.CloseScene(this, true);
        };
    }

    private void UpdateSelect()
    {
        Mapsetting map = Mapsetting.Get(ms_selectCopyId);
        Copy.CopyData data = Copy.GetCopy(ms_selectCopyId);
        m_nameLab.text = map != null ? map.show_name : string.Empty;
        m_scoreLab.text = data != null ? data.m_highestScore.ToString() : string.Empty;
    }

    /// <summary>
    /// Only a map the tables mark as a copy is asked for.
    /// </summary>
    private void OnClick_Enter(GameObject go)
    {
        if (Copy.GetCopy(ms_selectCopyId) == null)
        {
            return;
        }
        U2GS_EnterCopyMap msg = new U2GS_EnterCopyMap();
        // Map ids are sent as ushort.
        msg.m_copyMapID = (ushort)ms_selectCopyId;
        Networker.Instance.SendMessage(msg);
    }
}
