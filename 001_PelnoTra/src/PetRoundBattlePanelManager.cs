/*
 * Connects the static handlers of PetRoundBattlePanel to the pet round battle signals, so that
 * battle sequence, move, skill, hit, turn, target and battle-over events reach the panel.
 * Initialize adds all seven handlers and Uninitialize removes the same seven. The m_inited flag
 * makes both calls idempotent: a repeated Initialize would otherwise subscribe each handler twice,
 * and every event would then run twice.
 */
using PelnoTra;

using Game;

using UnityEngine;

using Network.Messages;
using Locale;
using Network;
using Common;
/// <summary>
/// 宠物回合战斗面板管理
/// </summary>
public class PetRoundBattlePanelManager : Singleton<PetRoundBattlePanelManager>
{
    /// <summary>
    /// Set to true only by Initialize and to false only by Uninitialize, so adds and removes stay
    /// paired.
    /// </summary>
    private bool m_inited = false;

    public PetRoundBattlePanelManager()
    {
    }

    public override void Initialize()
    {
        if (m_inited == false)
        {
            m_inited = true;

            Sig.PetRoundBattle.slot_PetBattleSequence += PetRoundBattlePanel.OnPetBattleSequence;
            Sig.PetRoundBattle.slot_PetMove += PetRoundBattlePanel.OnPetMove;
            Sig.PetRoundBattle.slot_PetUseSkill += PetRoundBattlePanel.OnPetUseSkill;
            Sig.PetRoundBattle.slot_PetBeAttack += PetRoundBattlePanel.OnPetBeAttack;
            Sig.PetRoundBattle.slot_PetBattleOver += PetRoundBattlePanel.OnPetBattleOver;
            Sig.PetRoundBattle.slot_PetBattleTurn += PetRoundBattlePanel.OnPetBattleRoundTurn;
            Sig.PetRoundBattle.slot_BeAttackPets += PetRoundBattlePanel.OnBeAttackPets;
        }

    }

    public override void Uninitialize()
    {
        if (m_inited == true)
        {
            m_inited = false;

            Sig.PetRoundBattle.slot_PetBattleSequence -= PetRoundBattlePanel.OnPetBattleSequence;
            Sig.PetRoundBattle.slot_PetMove -= PetRoundBattlePanel.OnPetMove;
            Sig.PetRoundBattle.slot_PetUseSkill -= PetRoundBattlePanel.OnPetUseSkill;
            Sig.PetRoundBattle.slot_PetBeAttack -= PetRoundBattlePanel.OnPetBeAttack;
            Sig.PetRoundBattle.slot_PetBattleOver -= PetRoundBattlePanel.OnPetBattleOver;
            Sig.PetRoundBattle.slot_PetBattleTurn -= PetRoundBattlePanel.OnPetBattleRoundTurn;
            Sig.PetRoundBattle.slot_BeAttackPets -= PetRoundBattlePanel.OnBeAttackPets;
        }
    }
}
