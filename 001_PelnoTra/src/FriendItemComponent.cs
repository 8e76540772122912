using UnityEngine;
using Network.Messages;

/// <summary>
/// Builds the friend rows of the write-mail list from the row prefab: one row per friend, named
/// after the friend (the list finds rows by that name), showing name and level.
/// </summary>
public class FriendItemComponent : MonoBehaviour
{
    public GameObject CreatFriendItem(string prefabPath, FriendInfo info, UIGrid grid, UIEventListener.VoidDelegate onClick)
    {
        GameObject prefab = ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>(prefabPath);
        if (prefab == null || info == null)
        {
            return null;
        }

        GameObject item = NGUITools.AddChild(grid.gameObject, prefab);
        item.name = info.m_friendName;

        UILabel label = item.transform.FindChild("Name/Label").GetComponent<UILabel>();
        if (label != null)
        {
            label.text = info.m_friendName;
        }
        label = item.transform.FindChild("Level/Label").GetComponent<UILabel>();
        if (label != null)
        {
            label.text = info.m_friendLevel.ToString();
        }

        UIEventListener.Get(item).onClick = onClick;
        return item;
    }
}
