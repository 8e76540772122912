// Part of the start program (the engine's part): the mount-and-pet panel's prefab, the placeholder
// tree Resources.Load gives, with the section the prefab itself carries: the pet list (under the
// name "ListPanel" that its info section checks its parent for) and the pet's equipment; and the
// skill panel's row containers.
using UnityEngine;

public static class CompanionsPrefabs
{
    public static void Register()
    {
        const string panel = "UI/Panel/MountAndPet/MAndPPanel";
        StartPrefabs.Add<MountAndPet.MAndPListPanel>(panel, "Anchor/Offset/ListPanel");
        StartPrefabs.Add<MountAndPet.MAndPEquipPanel>(panel, "Anchor/Offset/EquipPanel");
        // The skill panel's pages each hold their rows in an empty container, so that a row not
        // made yet is not found there.
        foreach (string page in new string[] { "Initiative_Skill/Initiative_Content", "Passive_Skill/Passive_Content", "Subtitude_Skill/Subtitude_Content" })
        {
            StartPrefabs.Series("UI/Panel/SkillPanel/SkillPanel", "Anchor/Offset/" + page + "/Panel/Point", 0);
        }
    }
}
