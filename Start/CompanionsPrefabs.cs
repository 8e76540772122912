// Part of the start program (the engine's part): the mount-and-pet panel's prefab, the placeholder
// tree Resources.Load gives, with the section the prefab itself carries: the pet list (under the
// name "ListPanel" that its info section checks its parent for) and the pet's equipment.
using UnityEngine;

public static class CompanionsPrefabs
{
    public static void Register()
    {
        GameObject panel = (GameObject)Resources.Load("UI/Panel/MountAndPet/MAndPPanel");
        panel.transform.Find("Anchor/Offset/ListPanel").gameObject.AddComponent<MountAndPet.MAndPListPanel>();
        panel.transform.Find("Anchor/Offset/EquipPanel").gameObject.AddComponent<MountAndPet.MAndPEquipPanel>();
    }
}
