// Part of the start program (the engine's part): the pet activity panel's prefab, which a
// placeholder cannot stand for alone: its PVE page carries the PVE panel, shown by the PVE toggle.
using UnityEngine;

public static class ArenaPrefabs
{
    public static void Register()
    {
        const string panel = "UI/Panel/MountAndPet/PetActivityPanel";
        GameObject pve = StartPrefabs.Add<MountAndPet.PetPVEPanel>(panel, "Anchor/PVE").gameObject;
        StartPrefabs.Add<UIToggledObjects>(panel, "Anchor/Option/PVE").activate.Add(pve);
    }
}
