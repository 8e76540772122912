// Part of the start program (the engine's part): the prefabs of the missions and activities panels
// that a placeholder cannot stand for alone. The welfare panel's list of entries copies the first
// child it holds (GetChild(0)), so it holds one; the daily panel's button template shows its page
// through its toggled objects' first slot, so it holds the page template it toggles, and its
// toggle is in one group (one activity's page at a time).
using UnityEngine;

public static class MissionsPrefabs
{
    public static void Register()
    {
        StartPrefabs.Prefab("UI/Panel/WelfarePanel/WelfarePanel", "Anchor/Offset/ChangeButton/Button");
        const string daily = "UI/Panel/CheckInPanel/CheckInPanel";
        GameObject page = ((GameObject)Resources.Load(daily)).transform.Find("Anchor/Offset/Content/Template").gameObject;
        StartPrefabs.Add<UIToggledObjects>(daily, "Anchor/Offset/ScrollView/Template").activate.Add(page);
        ShopsPrefabs.Group(daily, 4, "Anchor/Offset/ScrollView/Template");
    }
}
