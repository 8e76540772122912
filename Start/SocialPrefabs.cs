// Part of the start program (the engine's part): the social panels' prefabs that a placeholder cannot
// stand for alone. Each is the placeholder tree Resources.Load gives, with the behaviours the prefab
// itself carries.
using UnityEngine;

public static class SocialPrefabs
{
    public static void Register()
    {
        // CreateGuildPanel reads the typed guild name from its input's label.
        StartPrefabs.Add<UIInput>("UI/Panel/Guild/CreateGuildPanel", "Anchor/Offset/InputName");
        // GuildPanel hosts the guild's overview and member pages.
        const string guild = "UI/Panel/Guild/GuildPanel";
        StartPrefabs.Add<Guild.GuildOverView>(guild, "Anchor/OverView");
        StartPrefabs.Add<Guild.GuildMember>(guild, "Anchor/Member");
        // The mail write page's insert panel lays its item pages out six to a line.
        foreach (string page in new string[] { "Equipment", "Items", "Soul", "Jewel" })
        {
            StartPrefabs.Add<UIGrid>("UI/Panel/MailPanel/MailPanel", "Anchor/Offset/Write_Mail/Content/InsertPanel/Anchor/" + page + "Panel/Child").maxPerLine = 6;
        }
    }
}
