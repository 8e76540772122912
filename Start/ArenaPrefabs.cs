// Part of the start program (the engine's part): the pet activity panel's prefab, which a
// placeholder cannot stand for alone: its PVE page carries the PVE panel, shown by the PVE toggle.
using UnityEngine;

public static class ArenaPrefabs
{
    public static void Register()
    {
        Transform anchor = ((GameObject)Resources.Load("UI/Panel/MountAndPet/PetActivityPanel")).transform.Find("Anchor");
        GameObject pve = anchor.Find("PVE").gameObject;
        pve.AddComponent<MountAndPet.PetPVEPanel>();
        anchor.Find("Option/PVE").gameObject.AddComponent<UIToggledObjects>().activate.Add(pve);
    }
}
