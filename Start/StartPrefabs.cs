// Part of the start program (the engine's part): the prefabs the client loads are engine assets that
// are not shipped, so each loads as a placeholder that makes the children and components looked up
// on it. One lookup is not made on a prefab: UIManager.Initialize finds the UI root's canvas with
// FindObjectsOfType, so the canvas is put into the UIRoot prefab here. CreateGuildPanel reads the
// typed guild name from its input's label, so that input is put into its prefab here; GuildPanel
// hosts the guild's overview and member pages, whose behaviours go into its prefab here.
using Common;
using UnityEngine;

public static class StartPrefabs
{
    public static void Register()
    {
        GameObject root = (GameObject)Resources.Load(UIManager.PrefabPath);
        root.transform.Find("UICanvas").gameObject.AddComponent<UICanvas>();
        GameObject guild = (GameObject)Resources.Load("UI/Panel/Guild/CreateGuildPanel");
        guild.transform.Find("Anchor/Offset/InputName").gameObject.AddComponent<UIInput>();
        guild = (GameObject)Resources.Load("UI/Panel/Guild/GuildPanel");
        guild.transform.Find("Anchor/OverView").gameObject.AddComponent<Guild.GuildOverView>();
        guild.transform.Find("Anchor/Member").gameObject.AddComponent<Guild.GuildMember>();
    }
}
