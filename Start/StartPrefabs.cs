// Part of the start program (the engine's part): the prefabs the client loads are engine assets that
// are not shipped, so each loads as a placeholder that makes the children and components looked up
// on it. One lookup is not made on a prefab: UIManager.Initialize finds the UI root's canvas with
// FindObjectsOfType, so the canvas is put into the UIRoot prefab here. The welfare panel's list of
// entries copies the first child it holds (GetChild(0)), so it holds one; the daily panel's
// button template shows its page through its toggled objects' first slot, so it holds one.
using Common;
using UnityEngine;

public static class StartPrefabs
{
    public static void Register()
    {
        GameObject root = (GameObject)Resources.Load(UIManager.PrefabPath);
        root.transform.Find("UICanvas").gameObject.AddComponent<UICanvas>();
        ((GameObject)Resources.Load("UI/Panel/WelfarePanel/WelfarePanel")).transform.Find("Anchor/Offset/ChangeButton/Button");
        GameObject daily = ((GameObject)Resources.Load("UI/Panel/CheckInPanel/CheckInPanel")).transform.Find("Anchor/Offset/ScrollView/Template").gameObject;
        daily.AddComponent<UIToggledObjects>().activate.Add(null);
    }
}
