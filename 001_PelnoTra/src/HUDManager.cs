/*
 * Decides which head texts and blood bars HUDTextMonoBehaviour shows for characters in the active
 * scene. Game signals and two display toggles drive these decisions. It tracks the local player's
 * hate list as a per-owner map plus a flat list of all targets, and it tracks the selected entity.
 * Blood bars follow hate targets and the selection, while names follow remote players and pets.
 * Initialize subscribes the handlers, and Uninitialize detaches the same handlers and clears the
 * tracked state. AddHUD and RemoveHUD are the entry points through which every handler changes
 * what is shown.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using Common;
using PelnoTra;
using Game;
using Common.Collections.Generic;
using HUD;
using PelroTo;

public class HUDManager : Singleton<HUDManager>
{
	/// <summary>
	/// Setting this through SetRpNameState also refreshes the names already in the scene, while
	/// writing the field directly does not. The same holds for showBlood and SetMonsterState.
	/// </summary>
	static public bool showRpName = true;

	static public bool showBlood = true;

	/// <summary>
	/// The flat list of every owner's targets, kept with one entry per add, so duplicates are
	/// possible.
	/// </summary>
	private static List<ulong> hateList
	{
		get { return _hateListContainer; }
	}
	/// <summary>
	/// Its blood bar is shown and hidden together with the hate targets' bars, and its attribute
	/// changes are followed like a hate target's.
	/// </summary>
	private static PelroTo.Entity selestEntity = null;
	
	/// <summary>
	/// Maps an owner code to the targets added for it. Only the local player becomes an owner,
	/// because OnUpdateHateInfo filters out the rest.
	/// </summary>
	private static Common.Collections.Generic.Dictionary<ulong, List<ulong>> _hateList = new Common.Collections.Generic.Dictionary<ulong, List<ulong>>();
	private static List<ulong> _hateListContainer = new List<ulong>();

	public override void Initialize()
	{
		// Uninitialize removes exactly these handlers, so the two lists must be kept in step.
		Sig.property.slot_UpdateHateInfo += OnUpdateHateInfo;
		Sig.property.slot_ClearHateInfo += ClearHudList;
		Sig.property.slot_AttributeChange_int += OnAttributeInt;
		Sig.property.slot_AttributeChange_str += OnAttributeStr;

		Sig.scene.slot_RoleDead += OnRoleDead;
		Sig.scene.slot_QuitToLogin += ClearHudList;
        Sig.pet.slot_EnterSleepState += OnDelPet;
        Sig.pet.slot_ExitSleepState += OnAddPet;
        Sig.pet.slot_EnterMountState += OnDelPet;
        Sig.pet.slot_ExitMountState += OnAddPet;
	}

	public override void Uninitialize()
	{
		Sig.property.slot_UpdateHateInfo -= OnUpdateHateInfo;
		Sig.property.slot_ClearHateInfo -= ClearHudList;
		Sig.property.slot_AttributeChange_int -= OnAttributeInt;
		Sig.property.slot_AttributeChange_str -= OnAttributeStr;

		Sig.scene.slot_RoleDead -= OnRoleDead;
		Sig.scene.slot_QuitToLogin -= ClearHudList;
        Sig.pet.slot_EnterSleepState -= OnDelPet;
        Sig.pet.slot_ExitSleepState -= OnAddPet;
        Sig.pet.slot_EnterMountState -= OnDelPet;
        Sig.pet.slot_ExitMountState -= OnAddPet;

		ClearDatas();
	}

	public static void SetRpNameState(bool isShow)
	{
		// Acts only on a change; for example, passing true while names are already shown triggers
		// no refresh.
		if (isShow != showRpName)
		{
			showRpName = isShow;
			if(isShow)
			{
				ShowPlayerName();
			}
			else
			{
				HidePlayerName();
			}
		}
	}

	/// <summary>
	/// 玩家名是常显的信息
	/// </summary>
	static void ShowPlayerName()
	{
		PelnoTra.Scene scene = WorldState.activeScene;
		if (scene != null)
		{
            List<RemotePlayer> list = scene.FindAll<RemotePlayer>();
			for (int i = 0; i < list.Count; i++)
			{
				// Characters without props are skipped here, while HidePlayerName closes the text
				// without that check.
				if (list[i].props != null)
					HUDTextMonoBehaviour.Instance.SetHeadText(list[i], HUDTextMonoBehaviour.HUDSubComponentShowMethod.ControlBySystemSetting);
			}

			List<Pet> pets = scene.FindAll<Pet>();
			for (int i = 0; i < pets.Count; i++)
			{
				if (pets[i].props != null)
					HUDTextMonoBehaviour.Instance.SetHeadText(pets[i], HUDTextMonoBehaviour.HUDSubComponentShowMethod.ControlBySystemSetting);
			}
		}

	}

	static void HidePlayerName()
	{
		PelnoTra.Scene scene = WorldState.activeScene;

		if (scene != null)
		{
			List<RemotePlayer> list = scene.FindAll<RemotePlayer>();
			for (int i = 0; i < list.Count; i++)
			{
				HUDTextMonoBehaviour.Instance.CloseHeadText(list[i].code, HUDTextMonoBehaviour.HUDSubComponentShowMethod.ControlBySystemSetting);
			}
			List<Pet> pets = scene.FindAll<Pet>();
			for (int i = 0; i < pets.Count; i++)
			{
				HUDTextMonoBehaviour.Instance.CloseHeadText(pets[i].code, HUDTextMonoBehaviour.HUDSubComponentShowMethod.ControlBySystemSetting);
			}
		}
	}

	public static void SetMonsterState(bool isShow)
	{
		if ( isShow == showBlood )
			return;
		showBlood = isShow;
		if (isShow)
		{
			ShowMonsterBlood();
		}
		else
		{
			HideMonsterBlood();
		}
	}

	/// <summary>
	/// 怪物血量是瞬时信息
	/// </summary>
	static void ShowMonsterBlood()
	{
		PelnoTra.Scene scene = WorldState.activeScene;
		if (scene != null)
		{
			List<ulong> list = hateList;
			if ( list != null )
			{
				for ( int i = 0; i < list.Count; i++)
				{
					PelnoTra.Monster entity = HUD.HUDHelper.GetEntityFromWorldState<PelnoTra.Monster>(list[i]);
					// AddHUD returns at once for a null entity and shows nothing when showBlood is
					// off, so it is safe to call for every code.
					AddHUD(entity,AddState.AddBlood);
				}
			}
			AddHUD(selestEntity as PelnoTra.Character, AddState.AddBlood);
		}		
	}

	static void HideMonsterBlood()
	{
		List<ulong> list = hateList;
		if ( list != null )
		{
			for ( int i = 0; i < list.Count; i++)
			{
				RemoveHUD(list[i], AddState.AddBlood);
			}
		}
		if ( selestEntity != null)
			RemoveHUD(selestEntity.code, AddState.AddBlood);
	}

	public static void AddHUD(PelnoTra.Character character, AddState state = AddState.Select)
	{
		if (character != null)
		{
			switch (state)
			{
				case AddState.Select:
					selestEntity = character;
					ShowAddHead(character, state);
					if ( !showBlood)
						HUDTextMonoBehaviour.Instance.CloseHeadBlood(character.code, HUDTextMonoBehaviour.HUDSubComponentShowMethod.ControlBySystemSetting);
					break;
				case AddState.AddBlood:
					{
						if (showBlood)
						{
							ShowAddHead(character, state);
						}
					}
					break;
				case AddState.AddRpName:
					{
						if (showRpName)
						{
							ShowAddHead(character, state);
						}
					}
					break;

				case AddState.AddNpcName:
					{
						ShowAddHead(character, state);
					}
					break;
				case AddState.AddNameBySystem:
					{
						HUDTextMonoBehaviour.Instance.SetHeadText(character, HUDTextMonoBehaviour.HUDSubComponentShowMethod.ControlBySystemSetting);
					}
					break;

			}
		}
	}

	public static void RemoveHUD(ulong characterCode, AddState state = AddState.Select)
	{
		// DeleteAll hides with ForceToHide, while every other state uses ControlBySystemSetting.
		// Name-only states have no case below and change nothing.
		if(state == AddState.DeleteAll )
		{
			if (IsSelect(characterCode))
				selestEntity = null;

            HUDTextMonoBehaviour.Instance.CloseHeadText(characterCode, HUDTextMonoBehaviour.HUDSubComponentShowMethod.ForceToHide);
			HUDTextMonoBehaviour.Instance.CloseHeadBlood(characterCode, HUDTextMonoBehaviour.HUDSubComponentShowMethod.ForceToHide);
		}
		else
		{
			switch(state)
			{
				case AddState.Select:
					{
						if (IsSelect(characterCode))
							selestEntity = null;
						HUDTextMonoBehaviour.Instance.CloseHeadText(characterCode, HUDTextMonoBehaviour.HUDSubComponentShowMethod.ControlBySystemSetting);
						HUDTextMonoBehaviour.Instance.CloseHeadBlood(characterCode, HUDTextMonoBehaviour.HUDSubComponentShowMethod.ControlBySystemSetting);
					}
					break;
				case AddState.AddBlood:
					{
						HUDTextMonoBehaviour.Instance.CloseHeadBlood(characterCode, HUDTextMonoBehaviour.HUDSubComponentShowMethod.ControlBySystemSetting);
					}
					break;
				case AddState.DeleteByHate:
					{
						// Hides the target only when no occurrence remains in the flat list. For
						// example, a target added twice and removed once stays shown, while one
						// that is no longer listed is hidden even if it is selected.
						if ( !IsInHateList(characterCode) )
						{
							HUDTextMonoBehaviour.Instance.CloseHeadText(characterCode, HUDTextMonoBehaviour.HUDSubComponentShowMethod.ControlBySystemSetting);
							HUDTextMonoBehaviour.Instance.CloseHeadBlood(characterCode, HUDTextMonoBehaviour.HUDSubComponentShowMethod.ControlBySystemSetting);
						}
					}
					break;
			}
		}
	}

	public static bool IsSelect(ulong code)
	{
		return selestEntity != null && selestEntity.code == code;
	}

	public static bool IsInHateList(ulong code)
	{
		List<ulong> list = hateList;
		return list != null && list.Contains(code);
	}

	/// <summary>
	/// Closes only blood bars and keeps the selection, unlike ClearDatas, which closes nothing but
	/// also drops the selection.
	/// </summary>
	private void ClearHudList()
	{
		List<ulong> list = hateList;
		if (list != null)
		{
			for (int i = 0; i < list.Count; i++)
				HUDTextMonoBehaviour.Instance.CloseHeadBlood(list[i], HUDTextMonoBehaviour.HUDSubComponentShowMethod.ControlBySystemSetting);
		}
		_hateList.Clear();
		_hateListContainer.Clear();
	}

    private void OnAddPet(PelnoTra.Pet pet)
    {
        OnPetDisMount(pet);
    }
    private void OnDelPet(PelnoTra.Pet pet)
    {
        RemoveHUD(pet.code, AddState.DeleteAll);
    }

    private void OnPetDisMount(PelnoTra.Pet pet)
    {
        Common.Root.coro.StartCoroutine(WaitFramesForDisMount(pet));
    }

    /// <summary>
    /// Polls once per end of frame, at most 10 times, until the pet is neither mounted nor asleep.
    /// If it is still mounted after all 10 frames, the loop ends with frames at 0, the final check
    /// fails, and no name is shown. Only Durable pets get a name.
    /// </summary>
    IEnumerator WaitFramesForDisMount(PelnoTra.Pet pet,int frames = 10)
    {
        while (frames > 0)
        {
            if (pet == null)
            {
                yield break;
            }
            else if (!pet.mounted && !pet.isSleep)
            {
                break;
            }
            frames--;
            yield return new WaitForEndOfFrame();
        }
        if (pet != null)
        {
            if (pet.petType == Pet.PetType.Durable && !pet.mounted && !pet.isSleep)
            {
                AddHUD(pet, AddState.AddNameBySystem);
            }
        }
    }

	static void ShowAddHead(PelnoTra.Character character, AddState state)
	{
		if ( character == null)
			return;
		PelnoTra.RolePropertyComponent prop = character.props;

		if (prop == null)
			return;

		// This local variable shadows the static toggle, which is why the static one is read as
		// HUDManager.showBlood.
		bool showBlood = false;
		switch ( state)
		{
			case AddState.Select:
				HUDTextMonoBehaviour.Instance.SetHeadText(character, HUDTextMonoBehaviour.HUDSubComponentShowMethod.ControlBySystemSetting);
				showBlood = true;
				break;
			case AddState.AddBlood:
				showBlood = true;
				break;
			case AddState.AddNpcName:
			case AddState.AddRpName:
				HUDTextMonoBehaviour.Instance.SetHeadText(character, HUDTextMonoBehaviour.HUDSubComponentShowMethod.ControlBySystemSetting);
				break;
		}
		if ( showBlood && HUDManager.showBlood)
		{
			float basePer = 0;
			// Npcs never get a bar, and nor does any type outside the three listed, such as the
			// local player.
			if (character is Npc)
			{
				return;
			}
			else if (character is Monster || character is RemotePlayer || character is Pet)
			{
				// The stored value is a percentage; for example, 75 becomes 0.75, and anything
				// over 100 is clamped to 1. The value is set as an absolute level, not a relative
				// one.
				basePer = (byte)prop.GetBaseProp<int>(RolebaseAttribute.PerformanceHpPer);
			}
			else
			{
				return;
			}
			basePer = Mathf.Clamp(basePer / 100, 0, 1);
			HUDTextMonoBehaviour.Instance.SetHeadHp(character, basePer, HUDTextMonoBehaviour.HUDSubComponentShowMethod.ControlBySystemSetting, false);
		}
	}

    public static void AddLPHUD(PelnoTra.Scene mainScene)
    {
        HUDPlayer.instance.AddLocalPlayer(null) ;
    }

	
	
	private void OnAttributeInt(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
	{
		List<ulong> list = hateList;
		// Only characters in the hate list or the selected one are updated, and only while blood
		// bars are enabled.
		if (showBlood && character != null && ((list != null && list.Contains(character.code)) || selestEntity == character) )
		{
			switch (type)
			{
				case RolebaseAttribute.PerformanceHpPer:
					{
						// The lower bound is -1 because the value may be a relative change; for
						// example, -20 with relativeValue true is passed on as -0.2.
						float per = Mathf.Clamp(value/ 100.0f, -1, 1);
						HUDTextMonoBehaviour.Instance.SetHeadHp(character, per, HUDTextMonoBehaviour.HUDSubComponentShowMethod.ControlBySystemSetting, relativeValue);
           
						break;
					}

			}
		}
	}

	private void OnAttributeStr(PelnoTra.Character character, RolebaseAttribute type, string value)
	{
		List<ulong> list = hateList;
		// Unlike hp updates, name refreshes are not gated by showBlood or showRpName.
		if (character != null && ((list != null && list.Contains(character.code)) || selestEntity == character))
		{
			switch (type)
			{
				case RolebaseAttribute.Name:
					HUDTextMonoBehaviour.Instance.SetHeadText(character, HUDTextMonoBehaviour.HUDSubComponentShowMethod.ControlBySystemSetting);
					break;
			}
		}
	}


	void OnUpdateHateInfo(PelnoTra.Character owner, ulong code, sbyte type)
	{
		// Hate events from any owner other than the local player are ignored, so only the local
		// player's hate list is recorded.
		if (!owner.IsLocal())
			return;
		PelnoTra.RolePropertyComponent.HateListMethod method = (PelnoTra.RolePropertyComponent.HateListMethod) type;
		// The record must be updated before RemoveHUD runs, because DeleteByHate checks the flat
		// list. Any other remove method is recorded but leaves the HUD unchanged.
		AddToHateList(owner.code, code, method);
		if ( method == PelnoTra.RolePropertyComponent.HateListMethod.Add )
		{
			AddHUD(HUD.HUDHelper.GetEntityFromWorldState<PelnoTra.Character>(code),AddState.AddBlood);
		}
		else if (method == PelnoTra.RolePropertyComponent.HateListMethod.Remove_OutOfCombat || method == PelnoTra.RolePropertyComponent.HateListMethod.Remove_OutOfArea)
		{
			RemoveHUD(code, AddState.DeleteByHate);
		}
	}

	
	void OnRoleDead(PelnoTra.Character character, PelnoTra.Character.DeadInfo deadMsg)
	{
		if (character is PelnoTra.Monster)
		{
			// monster 被杀就死掉比较少见,一起做掉
			ulong id = character != null ? character.code : deadMsg.m_deadActorCode;
			// Hides the text and bar at once and clears the selection if the dead monster was
			// selected. The hate list entries stay until hate signals remove them.
			RemoveHUD(id, AddState.DeleteAll);
		}
	}


	void ClearDatas()
	{
		selestEntity = null;
		_hateList.Clear();
		_hateListContainer.Clear();
	}


	
	/// <summary>
	/// Every method other than Add is treated as a removal.
	/// </summary>
	void AddToHateList(ulong owner, ulong target, PelnoTra.RolePropertyComponent.HateListMethod method = PelnoTra.RolePropertyComponent.HateListMethod.Add)
	{
		if (method == PelnoTra.RolePropertyComponent.HateListMethod.Add)
		{
			DoAddToHateList(owner, target);
		}
		else
		{
			RemoveFromHateList(owner, target);
		}
	}

	/// <summary>
	/// Nothing prevents duplicates. Adding the same target twice for one owner leaves two entries
	/// both in that owner's list and in the flat list.
	/// </summary>
	void DoAddToHateList(ulong owner, ulong target)
	{
		List<ulong> list = null;
		if (_hateList.TryGetValue(owner, out list) && list != null)
		{
			list.Add(target);
		}
		else
		{
			_hateList[owner] = new List<ulong>() { target };
		}
		_hateListContainer.Add(target);
	}
	void RemoveFromHateList(ulong owner, ulong target)
	{
		List<ulong> list = null;
		// For an unknown owner, the flat list is left untouched. Otherwise one occurrence is
		// removed from each list.
		if (_hateList.TryGetValue(owner, out list) && list != null)
		{
			list.Remove(target);
			_hateListContainer.Remove(target);
		}
	}

	void RemoveFromHateList(ulong owner)
	{
		List<ulong> list = null;
		if (_hateList.TryGetValue(owner, out list) && list != null)
		{
			// Removes one flat-list occurrence for each of the owner's entries, then drops the
			// owner key even when its list was null.
			for (int i = 0; i < list.Count; i++)
			{
				_hateListContainer.Remove(list[i]);
			}
		}
		_hateList.Remove(owner);
	}
}

/// <summary>
/// States used by AddHUD and RemoveHUD; Select and AddBlood are handled by both, while DeleteByHate
/// and DeleteAll are handled only by RemoveHUD.
/// </summary>
public enum AddState
{
	Select,
	AddBlood,
	AddRpName,
	AddNpcName,
	AddNameBySystem,
	DeleteByHate,
	DeleteAll,
}
