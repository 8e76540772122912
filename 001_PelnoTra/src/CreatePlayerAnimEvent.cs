/*
 * Forwards animation-event callbacks to the create-player panel's static instance and plays one
 * sound event per step of each character's intro animation. The panel calls are skipped whenever
 * that instance is null. The static card methods play card sounds and need no component instance.
 */
using UnityEngine;

public class CreatePlayerAnimEvent : MonoBehaviour {
	/// <summary>
	/// Each forwarding method checks the static panel instance first, so an event that fires while
	/// no create-player panel exists is silently ignored rather than throwing.
	/// </summary>
	public void SoulReaperChangeToMorph(){
		if(CreatePlayerPanel.createPanelInstance != null){
			CreatePlayerPanel.createPanelInstance.SoulReaperChangeToMorph();
		}
	}

	public void KnightFall(){
		if(CreatePlayerPanel.createPanelInstance != null){
			CreatePlayerPanel.createPanelInstance.KnightFallVFX();
		}
	}

	public void BravoFall(){
		if(CreatePlayerPanel.createPanelInstance != null){
			CreatePlayerPanel.createPanelInstance.BravoFallVFX();
		}
	}
	
	public void SoulReaperFall(){
		if(CreatePlayerPanel.createPanelInstance != null){
			CreatePlayerPanel.createPanelInstance.SoulReaperFallVFX();
		}
	}
	
	public void SoulReaperBrokenGlass(){
		if(CreatePlayerPanel.createPanelInstance != null){
			CreatePlayerPanel.createPanelInstance.PlayBrokenGlassVFX();
		}
	}
	
	public void CrossFadeToIdleRest(){
		if(CreatePlayerPanel.createPanelInstance != null){
			CreatePlayerPanel.createPanelInstance.PlayAfterMorphIdle();
		}
	}

	/// <summary>
	/// Forwards to the panel's AfterMorph step; the method keeps the spelling it is declared with.
	/// </summary>
	public void AfterMophProcess(){
		if(CreatePlayerPanel.createPanelInstance != null){
			CreatePlayerPanel.createPanelInstance.AfterMorph();
		}
	}

	/// <summary>
	/// The card sound methods are static, so other code can play them without finding this
	/// component.
	/// </summary>
	public static void CardOut(){
		EventSound.play(EventSound.TEvent.CardCancel);
	}
	public static void ClickCard(){
		EventSound.play(EventSound.TEvent.CardClick);
	}

	public static void CardStop(){
		EventSound.play(EventSound.TEvent.CardPage);
	}

	public static void CardBreak(){
		EventSound.play(EventSound.TEvent.LoginCardBreak);
	}

	//骑士
	public void KnightWaveSword(){
		// Knight events map one-to-one onto the LoginPal sound series, numbered in the order the
		// methods are declared here.
		EventSound.play(EventSound.TEvent.LoginPalSound1);
	}
	public void KnightLightOut(){
		EventSound.play(EventSound.TEvent.LoginPalSound2);
	}
	public void KnightOpenWings(){
		EventSound.play(EventSound.TEvent.LoginPalSound3);
	}
	public void KnightTwiceWaveSword(){
		EventSound.play(EventSound.TEvent.LoginPalSound4);
	}
	public void KnightLightBack(){
		EventSound.play(EventSound.TEvent.LoginPalSound5);
	}
	public void KnightStand(){
		EventSound.play(EventSound.TEvent.LoginPalSound6);
	}

	//魔法师
	public void MagicianWaveBook(){
		// Magician events map onto the LoginWiz series, numbered 1 to 8 in declaration order.
		EventSound.play(EventSound.TEvent.LoginWizSound1);
	}
	public void MagicianEnergyTogether(){
		EventSound.play(EventSound.TEvent.LoginWizSound2);
	}
	public void MagicianEnergyAround(){
		EventSound.play(EventSound.TEvent.LoginWizSound3);
	}
	public void MagicianEnergyToMorph(){
		EventSound.play(EventSound.TEvent.LoginWizSound4);
	}
	public void MagicianFireAround(){
		EventSound.play(EventSound.TEvent.LoginWizSound5);
	}
	public void MagicianEnergyRise(){
		EventSound.play(EventSound.TEvent.LoginWizSound6);
	}
	public void MagicianEnergyThrow(){
		EventSound.play(EventSound.TEvent.LoginWizSound7);
	}
	public void MagicianFallToStand(){
		EventSound.play(EventSound.TEvent.LoginWizSound8);
	}

	//贝尔格
	public void BravoJump(){
		// Bravo events map onto the LoginAss series, numbered 1 to 7 in declaration order.
		EventSound.play(EventSound.TEvent.LoginAssSound1);
	}
	public void BravoLightexplode(){
		EventSound.play(EventSound.TEvent.LoginAssSound2);
	}
	public void BravoWingsWave(){
		EventSound.play(EventSound.TEvent.LoginAssSound3);
	}
	public void BravoRiseKnife(){
		EventSound.play(EventSound.TEvent.LoginAssSound4);
	}
	public void BravoKnifeToGround(){
		EventSound.play(EventSound.TEvent.LoginAssSound5);
	}
	public void BravoGroundBreak(){
		EventSound.play(EventSound.TEvent.LoginAssSound6);
	}
	public void BravoGoStep(){
		EventSound.play(EventSound.TEvent.LoginAssSound7);
	}

	//死神
	public void SoulReaperTakeWeapon(){
		// Soul reaper events map onto the LoginLoli series, numbered 1 to 7 in declaration order.
		EventSound.play(EventSound.TEvent.LoginLoliSound1);
	}
	public void SoulReaperMoveBody(){
		EventSound.play(EventSound.TEvent.LoginLoliSound2);
	}
	public void SoulReaperEnergyFromGround(){
		EventSound.play(EventSound.TEvent.LoginLoliSound3);
	}
	public void SoulReaperEnergyToMorph(){
		EventSound.play(EventSound.TEvent.LoginLoliSound4);
	}
	public void SoulReaperWaveWeapon(){
		EventSound.play(EventSound.TEvent.LoginLoliSound5);
	}
	public void SoulReaperBackEnergy(){
		EventSound.play(EventSound.TEvent.LoginLoliSound6);
	}
	public void SoulReaperStep(){
		EventSound.play(EventSound.TEvent.LoginLoliSound7);
	}
}
