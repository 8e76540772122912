/*
 * Sequencer event that plays the sound named by m_soundname when it fires, and picks the playback
 * path from the sound's registered type.
 */
using UnityEngine;
using JaltaVan;
using PelroTo;
using PelnoTra;
using UniSound;

namespace JaltaVanEx
{
	[USequencerFriendlyName("USSoundEvent")]
	[USequencerEvent("UniSound/PlaySound")]
	public class USSoundEvent : USEventBase
	{
		public string		m_soundname = string.Empty;
		public USSeqActorRoot	m_seqActorRoot;
		public Transform	m_owner = null;

		public USSoundEvent()
		{
		}
		
		public override void FireEvent()
		{
			if (!string.IsNullOrEmpty(m_soundname))
			{
				var usound = UniSoundSystem.sharedInstance;
				if (usound != null)
				{
					int id = usound.GetSFXID(m_soundname);
					var info = usound.GetSFXInfo(id);
					// A name with no registered info plays nothing.
					if (info != null)
					{
						// Music and ambient sounds cross-fade into their channel instead, with
						// fade arguments of 1.0 and 0.3; any other type plays as a one-shot
						// effect.
						if (info.soundType != SoundType.Music && info.soundType != SoundType.Ambient)
						{
							// 播放音效
							if (m_owner == null)
							{
								usound.PlayByName(m_soundname);
							}
							else
							{
								// The position is read once at fire time, so a positioned sound
								// uses wherever the owner stands at that moment.
								var pos = m_owner.position;
								usound.PlayByName(m_soundname, SoundType.UnDefine, null, true, pos.x, pos.y, pos.z);
							}
						}
						else if (info.soundType == SoundType.Music)
						{
							// 播放/切换到背景音乐
							usound.CrossFadeMusic(m_soundname, 1.0f, true);
						}
						else if (info.soundType == SoundType.Ambient)
						{
							// 播放/切换到环境音
							usound.CrossFadeAmbient(m_soundname, 0.3f, true);
						}
					}
				}
			}
		}
		
		public override void ProcessEvent(float deltaTime)
		{
		}
		
		public override void StopEvent()
		{
		}
		
		public override void EndEvent()
        {
            this.StopEvent();
        }
    }
	
}
