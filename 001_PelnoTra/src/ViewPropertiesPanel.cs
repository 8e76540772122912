/*
 * Shows a single panel with a title and scrollable property text. Open reuses the existing
 * instance through UIManager or opens it from its prefab, then fills it with SetData. The close
 * button and the background both close it through UIManager.
 */
using UnityEngine;


public class ViewPropertiesPanel : UIScene {

    /// <summary>
    /// Reuses an open instance by reactivating it instead of creating a second one; either way the
    /// new name and text are applied before it is returned.
    /// </summary>
    public static ViewPropertiesPanel Open(string name, string properties)
    {
        ViewPropertiesPanel panel = Common.UIManager.Instance.FindUISceneByType<ViewPropertiesPanel>();
        if (panel == null)
        {
            panel = Common.UIManager.Instance.OpenScene<ViewPropertiesPanel>("UI/Panel/ViewPropertiesPanel/ViewPropertiesPanel", false, true, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }

        panel.SetData(name, properties);

        return panel;
    }

    /// <summary>
    /// Both the close button and the background click go to OnClose. AddMissingComponent reuses a
    /// listener that is already present.
    /// </summary>
    void Awake()
    {
        // close
        Transform trans = transform.FindChild("Anchor/Close");
        UIEventListener listener = NGUITools.AddMissingComponent<UIEventListener>(trans.gameObject);
        listener.onClick = OnClose;
        // bg
        trans = transform.FindChild("Anchor/BG");
        listener = NGUITools.AddMissingComponent<UIEventListener>(trans.gameObject);
        listener.onClick = OnClose;
    }

    /// <summary>
    /// Does nothing when no instance is open.
    /// </summary>
    public static void Close()
    {
        ViewPropertiesPanel panel = Common.UIManager.Instance.FindUISceneByType<ViewPropertiesPanel>();
        if (panel != null)
        {
            panel.OnClose(null);
        }
    }

    public void SetData(string name, string properties)
    {

        UILabel lable = transform.FindChild("Anchor/Name").GetComponent<UILabel>();
        if (lable)
        {
            lable.text = name;
        }

        lable = transform.FindChild("Anchor/TxtPanel/Txt").GetComponent<UILabel>();
        if (lable)
        {
            lable.text = properties;
        }

        UIScrollView sv = transform.FindChild("Anchor/TxtPanel").GetComponent<UIScrollView>();
        // Resets the scroll position so new text starts at the top instead of the previous scroll
        // offset.
        sv.ResetPosition();

    }

    private void OnClose(GameObject go)
    {
        Common.UIManager.Instance.CloseScene(this, true);
    }
}
