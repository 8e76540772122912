using Common;
using Database;
using UnityEngine;

/// <summary>
/// The crafting window of the main menu. It holds the two crafting pages, regular items
/// (MakeItemsPanel) and equipment (MakeEquipsPanel); the page scripts are put on their nodes on
/// first opening, as the welfare window does with its pages, and the tab buttons switch pages.
/// </summary>
public class ResourceMakePanel : UIScene
{
    private MakeResTemp[] m_pages = null;

    public static ResourceMakePanel Open()
    {
        ResourceMakePanel panel = UIManager.Instance.FindUISceneByType<ResourceMakePanel>();
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<ResourceMakePanel>("UI/Panel/ResourceMake/ResourceMakePanel", true, true, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        return panel;
    }

    private void Awake()
    {
        Transform offset = transform.FindChild("Anchor/Offset");
        m_pages = new MakeResTemp[]
        {
            AddPage<MakeItemsPanel>(offset.FindChild("MakeItems")),
            AddPage<MakeEquipsPanel>(offset.FindChild("MakeEquips")),
        };

        UIEventListener.Get(offset.FindChild("ButtonItems").gameObject).onClick = delegate(GameObject _go)
        {
            ShowPage(0);
        };
        UIEventListener.Get(offset.FindChild("ButtonEquips").gameObject).onClick = delegate(GameObject _go)
        {
            ShowPage(1);
        };
        UIEventListener.Get(offset.FindChild("ButtonClose").gameObject).onClick = delegate(GameObject _go)
        {
            UIManager.Instance.CloseScene(this, true);
        };

        ShowPage(0);
    }

    private static T AddPage<T>(Transform node) where T : MakeResTemp
    {
        T page = node.GetComponent<T>();
        if (page == null)
        {
            page = node.gameObject.AddComponent<T>();
        }
        return page;
    }

    private void ShowPage(int index)
    {
        for (int i = 0; i < m_pages.Length; i++)
        {
            m_pages[i].gameObject.SetActive(i == index);
        }
    }

    /// <summary>
    /// After a craft: every page refreshes its "CanMake" marks, and the page showing the crafted
    /// recipe refreshes its detail.
    /// </summary>
    public void UpdatePrompt(int combinId)
    {
        ItemTinker info = ItemTinker.Get(combinId);
        for (int i = 0; i < m_pages.Length; i++)
        {
            m_pages[i].UpdateAllItemPrompt();
            m_pages[i].UpdatePrompt(info);
        }
    }
}
