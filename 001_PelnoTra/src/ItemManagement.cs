/*
 * Static lookups of the named children inside an item slot's UI hierarchy, used to fill item boxes
 * and their backgrounds. GetItemTrs finds the item root under a slot. Most getters search from
 * that root and fall back to the passed transform when there is none, so they accept either a slot
 * or the item root itself. Each getter needs its named child to exist.
 */
using UnityEngine;

public class ItemManagement : MonoBehaviour 
{
    public static GameObject clickObj;

    #region get UI
    public static Transform GetItemTrs(Transform go)
    {
        //通过name获取Item
        Transform item = go.FindChild("Item(Clone)");
        if (item == null)
        {
            item = go.FindChild("Item");
        }
        return item;
    }

    public static GameObject GetItem(Transform go)
    {
        var item = GetItemTrs(go);
        // Returns null when the slot holds no item root.
        return (item != null) ? item.gameObject : null;
    }

    public static UISprite GetIconUisprite(Transform go)
    {
        //通过name获取Item
        var item = GetItemTrs(go);
        item = (item != null) ? item : go;
        return item.FindChild("Icon").GetComponent<UISprite>();
    }
    public static GameObject GetBindObj(Transform go)
    {
        var item = GetItemTrs(go);
        item = (item != null) ? item : go;
        return item.FindChild("Bind").gameObject;
    }
    public static GameObject GetUseObj(Transform go)
    {
        var item = GetItemTrs(go);
        item = (item != null) ? item : go;
        return item.FindChild("CanUse").gameObject;
    }
    public static GameObject GetItemCDObj(Transform go)
    {
        var item = GetItemTrs(go);
        item = (item != null) ? item : go;
        return item.FindChild("CD").gameObject;
    }
    public static GameObject GetNewObj(Transform go)
    {
        //通过name获取Item
        var item = GetItemTrs(go);
        item = (item != null) ? item : go;
        return item.FindChild("New").gameObject;
    }
    public static UISprite GetForceSignSpr(Transform go)
    {
        //通过name获取Item
        var item = GetItemTrs(go);
        item = (item != null) ? item : go;
        return item.FindChild("ForceSign").GetComponent<UISprite>();
    }
    public static UISprite GetQualityBgUisprite(Transform go)
    {
        //通过name获取Item
        var item = GetItemTrs(go);
        item = (item != null) ? item : go;
        return item.FindChild("QualityBg").GetComponent<UISprite>();
    }

    public static UILabel GetItemNum(Transform go)
    {
        //通过name获取Item
        var item = GetItemTrs(go);
        item = (item != null) ? item : go;
        return item.FindChild("Num").GetComponent<UILabel>();
    }

    /// <summary>
    /// These four search the passed transform directly rather than the item root, because they read
    /// parts of the background cell.
    /// </summary>
    public static GameObject GetSelectObj(Transform go)
    {
        return go.FindChild("SelectBg").gameObject;
    }

    public static UISprite GetLockBg(Transform go)
    {
        return go.FindChild("LockBg").GetComponent<UISprite>();
    }
    public static UISprite GetDressBg(Transform go)
    {
        return go.FindChild("DressBg").GetComponent<UISprite>();
    }
    public static UILabel GetDressLv(Transform go)
    {
        return go.FindChild("ImproLv").GetComponent<UILabel>();
    }
    #endregion

}
