// Part of the start program (the engine's part): the social panels' prefabs that a placeholder cannot
// stand for alone. Each is the placeholder tree Resources.Load gives, with the behaviours the prefab
// itself carries.
using UnityEngine;

public static class SocialPrefabs
{
    public static void Register()
    {
        // CreateGuildPanel reads the typed guild name from its input's label.
        GameObject guild = (GameObject)Resources.Load("UI/Panel/Guild/CreateGuildPanel");
        guild.transform.Find("Anchor/Offset/InputName").gameObject.AddComponent<UIInput>();
        // GuildPanel hosts the guild's overview and member pages.
        guild = (GameObject)Resources.Load("UI/Panel/Guild/GuildPanel");
        guild.transform.Find("Anchor/OverView").gameObject.AddComponent<Guild.GuildOverView>();
        guild.transform.Find("Anchor/Member").gameObject.AddComponent<Guild.GuildMember>();
    }
}
