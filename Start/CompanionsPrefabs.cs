// Part of the start program (the engine's part): the mount-and-pet panel's prefab, the placeholder
// tree Resources.Load gives, with the section the prefab itself carries: the pet list (under the
// name "ListPanel" that its info section checks its parent for) and the pet's equipment.
using UnityEngine;

public static class CompanionsPrefabs
{
    public static void Register()
    {
        const string panel = "UI/Panel/MountAndPet/MAndPPanel";
        StartPrefabs.Add<MountAndPet.MAndPListPanel>(panel, "Anchor/Offset/ListPanel");
        StartPrefabs.Add<MountAndPet.MAndPEquipPanel>(panel, "Anchor/Offset/EquipPanel");
    }
}
