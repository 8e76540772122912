/*
 * Runs a pooled sound engine on top of Unity AudioSources. It keeps fixed arrays of channels and
 * effect instances, one volume fader per SoundType, and a list of AudioSources that callers fill
 * through GetAudioSourceContainer. Play looks up an effect in the bank set by ManageSFXBank,
 * starts one or all of its samples on channels, and records each channel's used GUID in a free
 * instance slot; instances find their channels again only through those GUIDs, so a reused channel
 * drops out of its old instance. Update, called with the elapsed time, advances fades, refreshes
 * channels, prunes dead ones and retires instances that have none left, firing their Stop
 * callback. Initialize must run first because it fills the arrays that most methods walk, and
 * Capture and Apply save and restore volumes, instances and channel states by type mask.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace UniSound
{
	public class UniSoundSystemCore
	{
		public bool IsValid()
		{
			// Only Initialize sets this flag. Until then the public pause and stop paths and
			// PauseChannel return FAIL.
			return this.m_valid;
		}

		public HSndErr Initialize(object reserve)
		{
			this.m_valid = true;
			// Channels below MAX_CHANNEL_NUM_STREAM take MP3 buffers and the rest take Wave
			// buffers. Because FindEmptyChannel and FindLowestPriorityChannel match on source
			// type, a buffer only ever lands on a channel of its own type.
			for (int i = 0; i != ConstDefine.MAX_CHANNEL_NUM_STREAM; i++)
			{
				this.m_channels[i] = new UniSoundChannel(this, SoundSourceType.MP3, i);
			}
			for (int i = ConstDefine.MAX_CHANNEL_NUM_STREAM; i != ConstDefine.MAX_CHANNEL_NUM; i++)
			{
				this.m_channels[i] = new UniSoundChannel(this, SoundSourceType.Wave, i);
			}
			// Instance slots are reused for the life of the system: a slot counts as free whenever
			// its m_instId is -1.
			for (int i = 0; i != ConstDefine.MAX_SFX; i++)
			{
				this.m_sfxInstances[i] = new SoundFXInstance();
			}
			// Each fader starts through its constructor's Reset at volume 1 with no fade, indexed
			// by (int)SoundType below Max.
			for (int i = 0; i != (int)SoundType.Max; i++)
			{
				this.m_volumeConfig[i] = new UniSoundSystemCore.SFXVolumeFader();
			}
			return HSndErr.OK;
		}

		public void Uninitialize()
		{
			// After this, GetSFXID returns -1 and GetFXInfo returns null. Play and PlayByFileName
			// call into the bank directly, so a bank must be set again before they are used.
			this.m_sfxBank.Uninitialize();
			this.m_sfxBank = null;
		}

		public List<AudioSource> GetAudioSourceContainer()
		{
			// Returns the live list itself. AudioSources added here are the only ones the private
			// Play can hand to a channel, so an empty list makes every play return
			// NO_FREE_CHANNEL.
			return this.m_soundSources;
		}

		public void ManagerSoundBank(GESoundFXBank sb)
		{
			// Behaves the same as ManageSFXBank: it stores the bank and runs its PostInit.
			this.m_sfxBank = sb;
			this.m_sfxBank.PostInit();
		}

		public HSndErr Suspend()
		{
			// Pauses every instance slot with notify false, so listeners get no Pause message;
			// Resume mirrors this with no Resume message.
			return this.PauseSFXInstance(SoundType.UnDefine, true, false);
		}

		public HSndErr Resume()
		{
			return this.PauseSFXInstance(SoundType.UnDefine, false, false);
		}

		/// <summary>
		/// The parameter order differs from the type-wide overload below (pause comes second here,
		/// type third), so positional calls must match the intended overload.
		/// </summary>
		public HSndErr PauseSFXInstance(int sfxInstID, bool pause = true, SoundType type = SoundType.UnDefine, bool notify = true)
		{
			if (!this.IsValid())
			{
				return HSndErr.FAIL;
			}
			// An id that matches no active instance gives null, and the private helper then
			// returns EPOINTER.
			SoundFXInstance soundFXInstance = this.FindSFXInstanceItem(sfxInstID, type);
			if (pause)
			{
				return this.PauseSFXInstance(soundFXInstance, notify);
			}
			return this.ResumeSFXInstance(soundFXInstance, notify);
		}

		public HSndErr StopSFXInstance(int sfxInstID, SoundType type = SoundType.UnDefine, bool notify = true)
		{
			if (!this.IsValid())
			{
				return HSndErr.FAIL;
			}
			SoundFXInstance soundFXInstance = this.FindSFXInstanceItem(sfxInstID, type);
			return this.StopSFXInstance(soundFXInstance, notify);
		}

		public HSndErr PauseSFXInstance(SoundType type = SoundType.UnDefine, bool pause = true, bool notify = true)
		{
			if (!this.IsValid())
			{
				return HSndErr.FAIL;
			}
			// UnDefine acts as "all types" here. The per-instance results are dropped, so OK only
			// means the system was initialized.
			if (type == SoundType.UnDefine)
			{
				if (pause)
				{
					for (int i = 0; i != ConstDefine.MAX_SFX; i++)
					{
						this.PauseSFXInstance(this.m_sfxInstances[i], notify);
					}
				}
				else
				{
					for (int i = 0; i != ConstDefine.MAX_SFX; i++)
					{
						this.ResumeSFXInstance(this.m_sfxInstances[i], notify);
					}
				}
			}
			else if (pause)
			{
				for (int i = 0; i != ConstDefine.MAX_SFX; i++)
				{
					if (type == this.m_sfxInstances[i].m_soundType)
					{
						this.PauseSFXInstance(this.m_sfxInstances[i], notify);
					}
				}
			}
			else
			{
				for (int i = 0; i != ConstDefine.MAX_SFX; i++)
				{
					if (type == this.m_sfxInstances[i].m_soundType)
					{
						this.ResumeSFXInstance(this.m_sfxInstances[i], notify);
					}
				}
			}
			return HSndErr.OK;
		}

		/// <summary>
		/// Each call to the private stop returns its own code, but this overload returns OK
		/// regardless; slots with m_instId -1 make the helper return FAIL, which is ignored.
		/// </summary>
		public HSndErr StopSFXInstance(SoundType type = SoundType.UnDefine, bool notify = true, UniSoundSystemCore.SoundOperationFilter filtered = null)
		{
			if (!this.IsValid())
			{
				return HSndErr.FAIL;
			}
			if (type == SoundType.UnDefine)
			{
				for (int i = 0; i != ConstDefine.MAX_SFX; i++)
				{
					// A filter that returns true exempts that instance, so it keeps playing; a
					// null filter stops every match.
					if (filtered == null || !filtered(this.m_sfxInstances[i]))
					{
						this.StopSFXInstance(this.m_sfxInstances[i], notify);
					}
				}
			}
			else
			{
				for (int i = 0; i != ConstDefine.MAX_SFX; i++)
				{
					if (filtered == null || !filtered(this.m_sfxInstances[i]))
					{
						if (type == this.m_sfxInstances[i].m_soundType)
						{
							this.StopSFXInstance(this.m_sfxInstances[i], notify);
						}
					}
				}
			}
			return HSndErr.OK;
		}

		/// <summary>
		/// Stops each active instance that has a callback, skipping any that IsPause reports as
		/// paused, so paused instances keep both their sound and their callback.
		/// </summary>
		public HSndErr TerminateCallbackSFXInstance(bool clearCallback)
		{
			for (int i = 0; i != ConstDefine.MAX_SFX; i++)
			{
				if (this.m_sfxInstances[i].m_callback != null && this.m_sfxInstances[i].m_instId != -1)
				{
					if (this.IsPause(this.m_sfxInstances[i]))
					{
						continue;
					}
					// The callback is cleared before the stop, and the private stop reads it
					// afterwards, so with clearCallback true no Stop message is sent; with false,
					// the listener receives Stop with isManualNotify true.
					if (clearCallback)
					{
						this.m_sfxInstances[i].m_callback = null;
					}
					this.StopSFXInstance(this.m_sfxInstances[i], true);
				}
			}
			return HSndErr.OK;
		}

		/// <summary>
		/// Returns true while at least one of the instance's channels can still be resolved by GUID
		/// and reports IsValid, whether it is playing or paused.
		/// </summary>
		public bool IsValid(int sfxInstID, SoundType type = SoundType.UnDefine)
		{
			SoundFXInstance soundFXInstance = this.FindSFXInstance(sfxInstID, type);
			if (soundFXInstance != null)
			{
				// The scan ends at the first -1 GUID. Update writes -1 into the slot of a dead
				// channel without compacting, so any channels listed after such a slot are not
				// consulted here.
				for (int i = 0; i != ConstDefine.MAX_SAMPLE_NUM; i++)
				{
					if (soundFXInstance.m_channelUsedGUID[i] == -1)
					{
						break;
					}
					UniSoundChannel uniSoundChannel = this.FindChannelByUsedID(soundFXInstance.m_channelUsedGUID[i]);
					if (uniSoundChannel != null && uniSoundChannel.IsValid())
					{
						return true;
					}
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Checks only the instance table, not the channels. An instance counts from a successful
		/// Play until it is stopped or Update retires it, and an unknown name (id -1) always gives
		/// false.
		/// </summary>
		public bool IsPlaying(string name, SoundType type = SoundType.UnDefine)
		{
			int sfxID = this.GetSFXID(name);
			if (sfxID != -1)
			{
				for (int i = 0; i != ConstDefine.MAX_SFX; i++)
				{
					SoundFXInstance soundFXInstance = this.m_sfxInstances[i];
					if (soundFXInstance.m_instId != -1 && soundFXInstance.m_soundFXId == sfxID)
					{
						if (type == soundFXInstance.m_soundType || type == SoundType.UnDefine)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Needs a channel that is both playing and valid. An instance whose channels are all
		/// paused returns false here but true from IsPause.
		/// </summary>
		public bool IsPlaying(int sfxInstID, SoundType type = SoundType.UnDefine)
		{
			SoundFXInstance soundFXInstance = this.FindSFXInstance(sfxInstID, type);
			if (soundFXInstance != null)
			{
				for (int i = 0; i != ConstDefine.MAX_SAMPLE_NUM; i++)
				{
					if (soundFXInstance.m_channelUsedGUID[i] == -1)
					{
						break;
					}
					UniSoundChannel uniSoundChannel = this.FindChannelByUsedID(soundFXInstance.m_channelUsedGUID[i]);
					if (uniSoundChannel != null && uniSoundChannel.IsPlaying() && uniSoundChannel.IsValid())
					{
						return true;
					}
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Returns true if any resolvable channel is valid but not playing. With one channel
		/// playing and another paused, both IsPlaying and IsPause return true.
		/// </summary>
		public bool IsPause(int sfxInstID, SoundType type = SoundType.UnDefine)
		{
			SoundFXInstance soundFXInstance = this.FindSFXInstance(sfxInstID, type);
			if (soundFXInstance != null)
			{
				for (int i = 0; i != ConstDefine.MAX_SAMPLE_NUM; i++)
				{
					if (soundFXInstance.m_channelUsedGUID[i] == -1)
					{
						break;
					}
					UniSoundChannel uniSoundChannel = this.FindChannelByUsedID(soundFXInstance.m_channelUsedGUID[i]);
					if (uniSoundChannel != null && uniSoundChannel.IsValid() && !uniSoundChannel.IsPlaying())
					{
						return true;
					}
				}
				return false;
			}
			return false;
		}

		public GESoundFXBank GetSFXBank()
		{
			return this.m_sfxBank;
		}

		public int GetSFXID(string sfxName)
		{
			if (this.m_sfxBank != null)
			{
				return this.m_sfxBank.GetSoundFXID(sfxName);
			}
			return -1;
		}

		public UniSoundFX GetFXInfo(int id)
		{
			// An id of -1, as GetSFXID returns for an unknown name, yields null without asking the
			// bank.
			if (this.m_sfxBank != null && id != -1)
			{
				return this.m_sfxBank.GetSoundFX(id);
			}
			return null;
		}

		public UniSoundChannel GetChannel(int id)
		{
			// Only indexes 1 through MAX_CHANNEL_NUM - 1 return a channel; 0 and anything out of
			// range give null.
			if (id > 0 && id < ConstDefine.MAX_CHANNEL_NUM)
			{
				return this.m_channels[id];
			}
			return null;
		}

		/// <summary>
		/// Does a linear search by used GUID rather than by index. Each start on a channel assigns
		/// a fresh GUID, so a GUID held by an old instance stops matching once its channel is
		/// reused.
		/// </summary>
		public UniSoundChannel FindChannelByUsedID(int usedID)
		{
			if (usedID == -1)
			{
				return null;
			}
			for (int i = 0; i != ConstDefine.MAX_CHANNEL_NUM; i++)
			{
				if (this.m_channels[i].GetChannelUsedGUID() == usedID)
				{
					return this.m_channels[i];
				}
			}
			return null;
		}

		public void ManageSFXBank(GESoundFXBank bank)
		{
			this.m_sfxBank = bank;
			this.m_sfxBank.PostInit();
		}

		/// <summary>
		/// Same lookup as the private FindSFXInstanceItem: returns the first slot with this id,
		/// also requiring a matching sound type unless type is UnDefine.
		/// </summary>
		public SoundFXInstance FindSFXInstance(int id, SoundType type = SoundType.UnDefine)
		{
			if (id == -1)
			{
				return null;
			}
			if (type == SoundType.UnDefine)
			{
				for (int i = 0; i != ConstDefine.MAX_SFX; i++)
				{
					if (this.m_sfxInstances[i].m_instId == id)
					{
						return this.m_sfxInstances[i];
					}
				}
			}
			else
			{
				for (int i = 0; i != ConstDefine.MAX_SFX; i++)
				{
					if (this.m_sfxInstances[i].m_instId == id && type == this.m_sfxInstances[i].m_soundType)
					{
						return this.m_sfxInstances[i];
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Sets an immediate volume for one type and cancels any running fade. For example, 1.4 is
		/// clamped to 1, then base, current and target all become 1, and every valid channel is
		/// marked with GlobalVolumeChangedBit.
		/// </summary>
		public void SetGlobalVolume(SoundType _type, float volume)
		{
			int typeIndex = (int)_type;
			volume = Mathf.Clamp(volume, 0f, 1f);
			// The guard only skips the work when both the base and the current volume already
			// equal the clamped value. A half-finished fade therefore still gets cancelled even if
			// its base matches.
			if (this.m_volumeConfig[typeIndex].baseVolume != volume || this.m_volumeConfig[typeIndex].curVolume != volume)
			{
				this.m_volumeConfig[typeIndex].isFadingVolume = false;
				this.m_volumeConfig[typeIndex].baseVolume = volume;
				this.m_volumeConfig[typeIndex].curVolume = volume;
				this.m_volumeConfig[typeIndex].targetVolumeToFade = volume;
				for (int i = 0; i != ConstDefine.MAX_CHANNEL_NUM; i++)
				{
					if (this.m_channels[i].IsValid())
					{
						this.m_channels[i].Dirty(ChannelPropertyChangeFlag.GlobalVolumeChangedBit);
					}
				}
			}
		}

		public float GetGlobalVolume(SoundType type)
		{
			return this.m_volumeConfig[(int)type].baseVolume;
		}

		public float GetCurrentVolume(SoundType type)
		{
			return this.m_volumeConfig[(int)type].curVolume;
		}

		public float GetCurrentMusicVolume()
		{
			return this.m_volumeConfig[(int)SoundType.Music].curVolume;
		}

		public float GetCurrentAmbientVolume()
		{
			return this.m_volumeConfig[(int)SoundType.Ambient].curVolume;
		}

		public float GetCurrentSpeechVolume()
		{
			return this.m_volumeConfig[(int)SoundType.Speech].curVolume;
		}

		public float GetCurrentSFXVolume()
		{
			return this.m_volumeConfig[(int)SoundType.Normal].curVolume;
		}

		/// <summary>
		/// While a fade runs this reports where it is heading; otherwise it reports the current
		/// volume. The same rule applies to the three Dest getters below.
		/// </summary>
		public float GetDestMusicVolume()
		{
			return (!this.m_volumeConfig[(int)SoundType.Music].isFadingVolume) ? this.m_volumeConfig[(int)SoundType.Music].curVolume : this.m_volumeConfig[(int)SoundType.Music].targetVolumeToFade;
		}

		public float GetDestAmbientVolume()
		{
			return (!this.m_volumeConfig[(int)SoundType.Ambient].isFadingVolume) ? this.m_volumeConfig[(int)SoundType.Ambient].curVolume : this.m_volumeConfig[(int)SoundType.Ambient].targetVolumeToFade;
		}

		public float GetDestSpeechVolume()
		{
			return (!this.m_volumeConfig[(int)SoundType.Speech].isFadingVolume) ? this.m_volumeConfig[(int)SoundType.Speech].curVolume : this.m_volumeConfig[(int)SoundType.Speech].targetVolumeToFade;
		}

		public float GetDestSFXVolume()
		{
			return (!this.m_volumeConfig[(int)SoundType.Normal].isFadingVolume) ? this.m_volumeConfig[(int)SoundType.Normal].curVolume : this.m_volumeConfig[(int)SoundType.Normal].targetVolumeToFade;
		}

		public float GetMasterVolumeScale()
		{
			return this.m_masterVolumeScale;
		}

		/// <summary>
		/// Writes the current volume directly, with no clamp, no change to any fade, and no channel
		/// marked dirty, unlike SetGlobalVolume. A running fade overwrites this on the next Update.
		/// </summary>
		public void SetCurrentMusicVolume(float volume)
		{
			this.m_volumeConfig[(int)SoundType.Music].curVolume = volume;
		}

		public void SetCurrentSFXVolume(float volume)
		{
			this.m_volumeConfig[(int)SoundType.Normal].curVolume = volume;
		}

		public void SetCurrentAmbientVolume(float volume)
		{
			this.m_volumeConfig[(int)SoundType.Ambient].curVolume = volume;
		}

		public void SetCurrentSpeechVolume(float volume)
		{
			this.m_volumeConfig[(int)SoundType.Speech].curVolume = volume;
		}

		/// <summary>
		/// Returns the previous scale. For example, with the scale at 1, a call with 0.5 stores
		/// 0.5, marks valid channels with VolumeChangedBit and returns 1; a repeat call with 0.5
		/// changes nothing and returns 0.5.
		/// </summary>
		public float SetMasterVolumeScale(float scale)
		{
			scale = Mathf.Clamp01(scale);
			float masterVolumeScale = this.m_masterVolumeScale;
			if (scale != this.m_masterVolumeScale)
			{
				this.m_masterVolumeScale = scale;
				for (int i = 0; i < this.m_channels.Length; i++)
				{
					if (this.m_channels[i].IsValid())
					{
						this.m_channels[i].Dirty(ChannelPropertyChangeFlag.VolumeChangedBit);
					}
				}
			}
			return masterVolumeScale;
		}

		public bool IsPlayCurrentSoundImmutable()
		{
			return this.m_playCurrentSoundImmutable;
		}

		/// <summary>
		/// While set, Play writes immutable = 1 into every PlayParams it builds; PlayByFileName
		/// also keeps a caller's own non-zero immutable value.
		/// </summary>
		public void MarkPlaySoundImmutable(bool flag = true)
		{
			this.m_playCurrentSoundImmutable = flag;
		}

		/// <summary>
		/// Reads stopWhenFinished, which stays set until Update stops the type at the end of the
		/// fade.
		/// </summary>
		public bool IsGlobalVolumeFaderWillFinish(SoundType type)
		{
			return this.m_volumeConfig[(int)type].stopWhenFinished;
		}

		/// <summary>
		/// Only arms the fade; Update moves the volume. A timeToFade of zero or less becomes 1, and
		/// the target is not clamped, unlike SetGlobalVolume.
		/// </summary>
		public void FadeGlobalSoundVolume(SoundType _type, float targetVolume, float timeToFade, bool? stop, bool notify = true)
		{
			if (timeToFade <= 0f)
			{
				timeToFade = 1f;
			}
			int typeIndex = (int)_type;
			this.m_volumeConfig[typeIndex].isFadingVolume = true;
			this.m_volumeConfig[typeIndex].targetVolumeToFade = targetVolume;
			this.m_volumeConfig[typeIndex].timeVolumeToFade = timeToFade;
			// timeVolumeFaded holds the time remaining and counts down to zero in Update, while
			// startVolumeToFade freezes the volume the fade begins from.
			this.m_volumeConfig[typeIndex].timeVolumeFaded = this.m_volumeConfig[typeIndex].timeVolumeToFade;
			this.m_volumeConfig[typeIndex].startVolumeToFade = this.m_volumeConfig[typeIndex].curVolume;
			// A null stop keeps whatever stopWhenFinished was before, so a later fade without a
			// stop flag still stops the type if an earlier call asked for it.
			this.m_volumeConfig[typeIndex].stopWhenFinished = ((stop == null) ? this.m_volumeConfig[typeIndex].stopWhenFinished : stop.Value);
			this.m_volumeConfig[typeIndex].notify = notify;
		}

		/// <summary>
		/// Music instances and non-3D instances ignore position updates. The new position reaches
		/// the AudioSource on the next Update.
		/// </summary>
		public void UpdateSoundInstancePosition(int id, float x, float y, float z)
		{
			SoundFXInstance soundFXInstance = this.FindSFXInstanceItem(id, SoundType.UnDefine);
			if (soundFXInstance != null && soundFXInstance.m_soundType != SoundType.Music)
			{
				if (soundFXInstance.m_is3D)
				{
					// A call with an unchanged position clears m_hasSoundMoved, so only a real
					// move makes Update touch the transform.
					if (soundFXInstance.m_x != x || soundFXInstance.m_y != y || soundFXInstance.m_z != z)
					{
						soundFXInstance.m_hasSoundMoved = true;
						soundFXInstance.m_x = x;
						soundFXInstance.m_y = y;
						soundFXInstance.m_z = z;
					}
					else
					{
						soundFXInstance.m_hasSoundMoved = false;
					}
				}
			}
		}

		public bool IsFading(SoundType type)
		{
			return this.m_volumeConfig[(int)type].isFadingVolume;
		}

		/// <summary>
		/// True only while a fade runs that will stop all sounds of this type when it ends.
		/// </summary>
		public bool IsFadeOut(SoundType type)
		{
			return this.m_volumeConfig[(int)type].isFadingVolume && this.m_volumeConfig[(int)type].stopWhenFinished;
		}

		/// <summary>
		/// Counts active instances that were started with this tag. Tag 0 is never counted, and the
		/// count drops when the instance is stopped or retired.
		/// </summary>
		public uint GetTaggedItemCount(uint tag)
		{
			return this.m_tagCounter.Get(tag);
		}

		/// <summary>
		/// Starts effect fxid and returns the code built from attempted and started sample counts.
		/// The bank must already be set, because it is used without a null check.
		/// </summary>
		public HSndErr Play(int fxid, out int sfxInstID, SoundType type = SoundType.UnDefine, SoundFXListener callback = null, bool is3d = false, float posX = 0f, float posY = 0f, float posZ = 0f, float maxDist = 0f, float minDist = 0f, int reUseInstID = -1, object userData = null, uint tag = 0U)
		{
			HSndErr hsndErr = HSndErr.FAIL;
			sfxInstID = -1;
			// The slot is only claimed once m_instId is set after at least one sample starts;
			// until then another call could pick the same slot.
			SoundFXInstance soundFXInstance = this.FindEmptySFXInstance();
			if (soundFXInstance == null)
			{
				return HSndErr.FAIL;
			}
			UniSoundFX soundFX = this.m_sfxBank.GetSoundFX(fxid);
			if (soundFX == null)
			{
				return HSndErr.EPOINTER;
			}
			// A non-UnDefine type from the caller overrides the effect's own type for the
			// channels, the instance, and the fader that scales them.
			SoundType soundType = soundFX.soundType;
			if (type != SoundType.UnDefine)
			{
				soundType = type;
			}
			soundFXInstance.m_is3D = false;
			if (is3d)
			{
				// Caller distances win only when maxDist > minDist. Otherwise the effect's own
				// range is used if it is 3D, and failing both, the slot keeps the distances it
				// already held.
				if (maxDist > minDist)
				{
					soundFXInstance.m_maxDist = maxDist;
					soundFXInstance.m_minDist = minDist;
				}
				else if (soundFX.is3D)
				{
					soundFXInstance.m_maxDist = soundFX.maxDist;
					soundFXInstance.m_minDist = soundFX.minDist;
				}
			}
			if (is3d)
			{
				soundFXInstance.m_x = posX;
				soundFXInstance.m_y = posY;
				soundFXInstance.m_z = posZ;
				soundFXInstance.m_is3D = true;
				// If the resulting range is empty or inverted, the sound plays as 2D instead, and
				// the log line records it.
				if (soundFXInstance.m_maxDist <= soundFXInstance.m_minDist)
				{
					soundFXInstance.m_is3D = false;
					ULogFile.sharedInstance.Log("3D sound parameters are invalid! maxDist == minDist");
				}
			}
			// Clearing every GUID first lets the start-by-sample loop pack new GUIDs from index 0
			// and lets readers stop at the first -1.
			soundFXInstance.m_instId = -1;
			soundFXInstance.m_loop = soundFX.IsLoop();
			for (int i = 0; i != ConstDefine.MAX_SAMPLE_NUM; i++)
			{
				soundFXInstance.m_channelUsedGUID[i] = -1;
			}
			int attemptedCount = 0;
			int succeededCount = 0;
			// Blend starts every sample together on its own channel. For example, with 3 samples
			// of which 2 start, GUIDs fill indexes 0 and 1, m_channelNum becomes 2, and the method
			// returns 1.
			if (soundFX.mixType == SoundMixType.Blend)
			{
				attemptedCount = soundFX.sampleNum;
				for (int i = 0; i < soundFX.sampleNum; i++)
				{
					UniSoundFX.SampleInfo sampleInfo = soundFX.samples[i];
					PlayParams playParams = default(PlayParams);
					playParams.volume = sampleInfo.volume;
					playParams.playType = sampleInfo.playType;
					playParams.pan = sampleInfo.pan;
					playParams.repeatTimes = sampleInfo.loopCount;
					playParams.priority = sampleInfo.priority;
					playParams.soundType = soundType;
					playParams.is3D = soundFXInstance.m_is3D;
					if (playParams.is3D)
					{
						playParams.position.x = posX;
						playParams.position.y = posY;
						playParams.position.z = posZ;
						playParams.range.x = soundFXInstance.m_minDist;
						playParams.range.y = soundFXInstance.m_maxDist;
					}
					playParams.immutable = ((!this.IsPlayCurrentSoundImmutable()) ? 0 : 1);
					// In Blend mode the instance loops if the effect loops or if any sample is set
					// to Loop.
					soundFXInstance.m_loop = (soundFXInstance.m_loop || sampleInfo.playType == SoundPlayType.Loop);
					UniSoundChannel uniSoundChannel = null;
					hsndErr = this.Play(sampleInfo.buffer, playParams, out uniSoundChannel, null);
					if ((int)hsndErr >= 0)
					{
						soundFXInstance.m_channelUsedGUID[succeededCount] = uniSoundChannel.GetUsedID();
						succeededCount++;
					}
				}
				// With no sample started, the slot stays free and no Start callback fires.
				if (succeededCount > 0)
				{
					// A reUseInstID other than -1 keeps an earlier id, which Apply uses so a
					// replayed instance keeps the id callers already hold.
					if (reUseInstID == -1)
					{
						soundFXInstance.m_instId = UniSoundSystemCore.GenSFXInstID();
					}
					else
					{
						soundFXInstance.m_instId = reUseInstID;
					}
					soundFXInstance.m_soundFXId = fxid;
					soundFXInstance.m_channelNum = succeededCount;
					soundFXInstance.m_newFlag = true;
					soundFXInstance.m_userData = userData;
					soundFXInstance.m_callback = callback;
					soundFXInstance.m_soundType = soundType;
					soundFXInstance.m_tag = tag;
					if (soundFXInstance.m_tag != 0U)
					{
						this.m_tagCounter.Add(soundFXInstance.m_tag);
					}
					if (soundFXInstance.m_callback != null)
					{
						SoundFXNotifyInfo extraInfo = default(SoundFXNotifyInfo);
						extraInfo.isManualNotify = true;
						// The Start callback runs before Play returns, so the listener sees the
						// instance with m_instId already set but before the caller has received
						// sfxInstID.
						soundFXInstance.m_callback(soundFXInstance, SFXCallbackMsgType.Start, extraInfo);
					}
				}
			}
			else
			{
				attemptedCount = 1;
				// The other mix types play one sample. nextChoose is read first and
				// GenNextSampleRandom then picks the sample for the next call.
				UniSoundFX.SampleInfo sampleInfo = soundFX.samples[soundFX.nextChoose];
				soundFX.GenNextSampleRandom();
				PlayParams playParams;
				playParams = default(PlayParams);
				playParams.volume = sampleInfo.volume;
				playParams.playType = sampleInfo.playType;
				playParams.pan = sampleInfo.pan;
				playParams.repeatTimes = sampleInfo.loopCount;
				playParams.priority = sampleInfo.priority;
				playParams.soundType = soundType;
				playParams.is3D = soundFXInstance.m_is3D;
				if (playParams.is3D)
				{
					playParams.position = new Vector3(posX, posY, posZ);
					playParams.range = new Vector2(soundFXInstance.m_minDist, soundFXInstance.m_maxDist);
				}
				playParams.immutable = ((!this.IsPlayCurrentSoundImmutable()) ? 0 : 1);
				UniSoundChannel uniSoundChannel = null;
				hsndErr = this.Play(sampleInfo.buffer, playParams, out uniSoundChannel, null);
				if ((int)hsndErr >= 0)
				{
					if (reUseInstID == -1)
					{
						soundFXInstance.m_instId = UniSoundSystemCore.GenSFXInstID();
					}
					else
					{
						soundFXInstance.m_instId = reUseInstID;
					}
					soundFXInstance.m_soundFXId = fxid;
					soundFXInstance.m_channelUsedGUID[succeededCount] = uniSoundChannel.GetUsedID();
					soundFXInstance.m_userData = userData;
					// Here the loop flag comes only from the chosen sample's play type and
					// overwrites the effect-level value set earlier.
					soundFXInstance.m_loop = (sampleInfo.playType == SoundPlayType.Loop);
					soundFXInstance.m_callback = callback;
					soundFXInstance.m_soundType = soundType;
					soundFXInstance.m_channelNum = ++succeededCount;
					soundFXInstance.m_newFlag = true;
					soundFXInstance.m_tag = tag;
					if (soundFXInstance.m_tag != 0U)
					{
						this.m_tagCounter.Add(soundFXInstance.m_tag);
					}
					if (soundFXInstance.m_callback != null)
					{
						SoundFXNotifyInfo extraInfo = default(SoundFXNotifyInfo);
						extraInfo.isManualNotify = true;
						soundFXInstance.m_callback(soundFXInstance, SFXCallbackMsgType.Start, extraInfo);
					}
				}
			}
			// In Blend mode hsndErr holds only the last sample's result, so sfxInstID is filled
			// only when that last sample started, even if earlier ones claimed the slot.
			if ((int)hsndErr >= 0)
			{
				sfxInstID = soundFXInstance.m_instId;
			}
			// attemptedCount and succeededCount count the samples tried and started; this encodes 0
			// for all, 1 for some and -1 for none.
			return (HSndErr)((succeededCount != attemptedCount) ? ((succeededCount <= 0) ? -1 : 1) : 0);
		}

		/// <summary>
		/// Plays a file loaded through the bank instead of a bank effect. The caller supplies the
		/// PlayParams, and the instance takes ownership of the loaded buffer.
		/// </summary>
		public HSndErr PlayByFileName(string fileName, out int sfxInstID, PlayParams playParams, SoundFXListener callback = null, bool is3d = false, float posX = 0f, float posY = 0f, float posZ = 0f, float maxDist = 0f, float minDist = 0f, int reUseInstID = -1, object userData = null, uint tag = 0U)
		{
			HSndErr hsndErr = HSndErr.FAIL;
			sfxInstID = -1;
			if (string.IsNullOrEmpty(fileName))
			{
				return HSndErr.FAIL;
			}
			SoundFXInstance soundFXInstance = this.FindEmptySFXInstance();
			if (soundFXInstance == null)
			{
				return HSndErr.FAIL;
			}
			// LoadSound gives a buffer that this instance owns. It is freed when the instance is
			// stopped, when Update retires it, or right away below if the start fails.
			UniSoundBuffer uniSoundBuffer = this.m_sfxBank.LoadSound(fileName, false);
			if (uniSoundBuffer == null)
			{
				return HSndErr.FAIL;
			}
			soundFXInstance.m_is3D = false;
			if (is3d)
			{
				if (maxDist > minDist)
				{
					soundFXInstance.m_maxDist = maxDist;
					soundFXInstance.m_minDist = minDist;
				}
				soundFXInstance.m_x = posX;
				soundFXInstance.m_y = posY;
				soundFXInstance.m_z = posZ;
				soundFXInstance.m_is3D = true;
				if (soundFXInstance.m_maxDist <= soundFXInstance.m_minDist)
				{
					soundFXInstance.m_is3D = false;
				}
			}
			soundFXInstance.m_instId = -1;
			soundFXInstance.m_loop = false;
			for (int i = 0; i != ConstDefine.MAX_SAMPLE_NUM; i++)
			{
				soundFXInstance.m_channelUsedGUID[i] = -1;
			}
			int attemptedCount = 0;
			int succeededCount = 0;
			attemptedCount = 1;
			UniSoundChannel uniSoundChannel = null;
			// immutable becomes 1 if either the global flag or the caller's own params ask for it.
			playParams.immutable = ((!this.IsPlayCurrentSoundImmutable() && playParams.immutable == 0) ? 0 : 1);
			// Position and range go into the channel only when the caller's playParams.is3D is
			// set. The is3d argument affects only the instance fields, and m_is3D is overwritten
			// below from playParams.is3D.
			if (playParams.is3D)
			{
				playParams.position = new Vector3(posX, posY, posZ);
				playParams.range = new Vector2(soundFXInstance.m_minDist, soundFXInstance.m_maxDist);
			}
			hsndErr = this.Play(uniSoundBuffer, playParams, out uniSoundChannel, null);
			// Success here requires a result of exactly 0, so a positive private Play result would
			// count as failure and free the buffer.
			if ((int)hsndErr == 0)
			{
				soundFXInstance.m_instId = UniSoundSystemCore.GenSFXInstID();
				soundFXInstance.m_channelUsedGUID[succeededCount] = uniSoundChannel.GetUsedID();
				soundFXInstance.m_loop = (playParams.playType == SoundPlayType.Loop);
				soundFXInstance.m_userData = userData;
				soundFXInstance.m_soundType = playParams.soundType;
				soundFXInstance.m_channelNum = ++succeededCount;
				soundFXInstance.m_newFlag = true;
				soundFXInstance.m_is3D = playParams.is3D;
				// The buffer and file name are kept so the stop paths can free the buffer and so
				// Capture and Apply can hand the file name to a user play function.
				soundFXInstance.m_dynamicSfx = uniSoundBuffer;
				soundFXInstance.m_dynamicSfxFileName = fileName;
				soundFXInstance.m_callback = callback;
				soundFXInstance.m_tag = tag;
				if (soundFXInstance.m_tag != 0U)
				{
					this.m_tagCounter.Add(soundFXInstance.m_tag);
				}
				if (soundFXInstance.m_callback != null)
				{
					SoundFXNotifyInfo extraInfo = default(SoundFXNotifyInfo);
					extraInfo.isManualNotify = true;
					soundFXInstance.m_callback(soundFXInstance, SFXCallbackMsgType.Start, extraInfo);
				}
				sfxInstID = soundFXInstance.m_instId;
			}
			else
			{
				this.m_sfxBank.FreeMemory(uniSoundBuffer);
			}
			return (HSndErr)((succeededCount != attemptedCount) ? ((succeededCount <= 0) ? -1 : 1) : 0);
		}

		/// <summary>
		/// Returns a new block: its instance entries are null until Capture fills them, and volume
		/// entries are filled only for the types in the mask.
		/// </summary>
		public UniSoundSystemCore.SystemStateBlock AllocStateBlock()
		{
			return new UniSoundSystemCore.SystemStateBlock();
		}

		/// <summary>
		/// Fills the block from the live state for the types named by mask. Entries for types
		/// outside the mask are not written, so a reused block keeps whatever an earlier capture
		/// left there.
		/// </summary>
		public HSndErr Capture(UniSoundSystemCore.SystemStateBlock state, SystemStateType mask = SystemStateType.All, UniSoundSystemCore.UserCaptureSndStateBlockProcFunc userCaptureFunc = null)
		{
			state.mask = mask;
			// Fader copies are taken only when both the Volume bit and the type's own bit are set;
			// they are clones, so later fades leave the snapshot unchanged.
			if ((mask & SystemStateType.Volume) != SystemStateType.NONE)
			{
				if ((mask & SystemStateType.SFX_Normal) != SystemStateType.NONE)
				{
					state.volumeConfig[(int)SoundType.Normal] = this.m_volumeConfig[(int)SoundType.Normal].Clone();
				}
				if ((mask & SystemStateType.SFX_Music) != SystemStateType.NONE)
				{
					state.volumeConfig[(int)SoundType.Music] = this.m_volumeConfig[(int)SoundType.Music].Clone();
				}
				if ((mask & SystemStateType.SFX_Speech) != SystemStateType.NONE)
				{
					state.volumeConfig[(int)SoundType.Speech] = this.m_volumeConfig[(int)SoundType.Speech].Clone();
				}
				if ((mask & SystemStateType.SFX_Ambient) != SystemStateType.NONE)
				{
					state.volumeConfig[(int)SoundType.Ambient] = this.m_volumeConfig[(int)SoundType.Ambient].Clone();
				}
			}
			// An instance's slot index is kept in the block, and Apply later matches by m_instId
			// rather than by slot.
			for (int i = 0; i != ConstDefine.MAX_SFX; i++)
			{
				if (this.m_sfxInstances[i].m_instId != -1)
				{
					switch (this.m_sfxInstances[i].m_soundType)
					{
					case SoundType.Normal:
						if ((mask & SystemStateType.SFX_Normal) != SystemStateType.NONE)
						{
							state.sfxInstances[i] = this.m_sfxInstances[i].Clone();
						}
						break;
					case SoundType.Music:
						if ((mask & SystemStateType.SFX_Music) != SystemStateType.NONE)
						{
							state.sfxInstances[i] = this.m_sfxInstances[i].Clone();
						}
						break;
					case SoundType.Speech:
						if ((mask & SystemStateType.SFX_Speech) != SystemStateType.NONE)
						{
							state.sfxInstances[i] = this.m_sfxInstances[i].Clone();
						}
						break;
					case SoundType.Ambient:
						if ((mask & SystemStateType.SFX_Ambient) != SystemStateType.NONE)
						{
							state.sfxInstances[i] = this.m_sfxInstances[i].Clone();
						}
						break;
					}
					// With the Callback bit set, the clone loses its callback. A replay by Apply
					// then starts without a listener, while the live instance keeps its own.
					if ((mask & SystemStateType.Callback) != SystemStateType.NONE && state.sfxInstances[i] != null)
					{
						state.sfxInstances[i].m_callback = null;
					}
				}
			}
			int attemptedCount = 0;
			int succeededCount = 0;
			for (int i = 0; i != ConstDefine.MAX_CHANNEL_NUM; i++)
			{
				// Every channel entry is first marked with channelIndex -1, so entries for skipped
				// or idle channels can be told apart from captured ones.
				state.channelStates[i].channelIndex = -1;
				if (this.m_channels[i].valid)
				{
					switch (this.m_channels[i].initParams.soundType)
					{
					case SoundType.Normal:
						if ((mask & SystemStateType.SFX_Normal) == SystemStateType.NONE)
						{
							continue;
						}
						break;
					case SoundType.Music:
						if ((mask & SystemStateType.SFX_Music) == SystemStateType.NONE)
						{
							continue;
						}
						break;
					case SoundType.Speech:
						if ((mask & SystemStateType.SFX_Speech) == SystemStateType.NONE)
						{
							continue;
						}
						break;
					case SoundType.Ambient:
						if ((mask & SystemStateType.SFX_Ambient) == SystemStateType.NONE)
						{
							continue;
						}
						break;
					default:
						continue;
					}
					attemptedCount++;
					if (this.m_channels[i].GetState(out state.channelStates[i]) == HSndErr.OK)
					{
						succeededCount++;
					}
				}
			}
			// Returns 0 when nothing was attempted or every GetState succeeded, and 1 when any
			// failed. This method never returns -1.
			return (HSndErr)((attemptedCount <= 0) ? 0 : ((attemptedCount != succeededCount) ? 1 : 0));
		}

		/// <summary>
		/// Restores a captured block for the types in its mask: it restores volumes, stops live
		/// instances the block does not hold, then restores or replays the captured ones.
		/// </summary>
		public HSndErr Apply(UniSoundSystemCore.SystemStateBlock stateBlock, UniSoundSystemCore.SndPlayFunc userPlayFunc = null, UniSoundSystemCore.UserApplySndStateBlockProcFunc userApplyFunc = null)
		{
			HSndErr hsndErr = HSndErr.OK;
			if (userApplyFunc != null)
			{
				// The user hook runs first and receives the block's 32-byte buffer and the size
				// recorded in userBufferSizeInByte.
				userApplyFunc(stateBlock.userBuffer, stateBlock.userBufferSizeInByte);
			}
			if ((stateBlock.mask & SystemStateType.Volume) != SystemStateType.NONE)
			{
				if ((stateBlock.mask & SystemStateType.SFX_Normal) != SystemStateType.NONE)
				{
					// The block's fader objects are assigned directly rather than cloned, so after
					// Apply the live fades and the block share objects and later changes show up
					// in both.
					this.m_volumeConfig[(int)SoundType.Normal] = stateBlock.volumeConfig[(int)SoundType.Normal];
				}
				if ((stateBlock.mask & SystemStateType.SFX_Music) != SystemStateType.NONE)
				{
					this.m_volumeConfig[(int)SoundType.Music] = stateBlock.volumeConfig[(int)SoundType.Music];
				}
				if ((stateBlock.mask & SystemStateType.SFX_Speech) != SystemStateType.NONE)
				{
					this.m_volumeConfig[(int)SoundType.Speech] = stateBlock.volumeConfig[(int)SoundType.Speech];
				}
				if ((stateBlock.mask & SystemStateType.SFX_Ambient) != SystemStateType.NONE)
				{
					this.m_volumeConfig[(int)SoundType.Ambient] = stateBlock.volumeConfig[(int)SoundType.Ambient];
				}
			}
			// An active instance of a masked type whose id is missing from the block is stopped
			// with notify true.
			for (int instanceIndex = 0; instanceIndex != ConstDefine.MAX_SFX; instanceIndex++)
			{
				SoundFXInstance soundFXInstance = this.m_sfxInstances[instanceIndex];
				if (soundFXInstance.m_instId != -1)
				{
					switch (soundFXInstance.m_soundType)
					{
					case SoundType.Normal:
						if ((stateBlock.mask & SystemStateType.SFX_Normal) == SystemStateType.NONE)
						{
							continue;
						}
						break;
					case SoundType.Music:
						if ((stateBlock.mask & SystemStateType.SFX_Music) == SystemStateType.NONE)
						{
							continue;
						}
						break;
					case SoundType.Speech:
						if ((stateBlock.mask & SystemStateType.SFX_Speech) == SystemStateType.NONE)
						{
							continue;
						}
						break;
					case SoundType.Ambient:
						if ((stateBlock.mask & SystemStateType.SFX_Ambient) == SystemStateType.NONE)
						{
							continue;
						}
						break;
					default:
						continue;
					}
					int blockIndex = 0;
					while (blockIndex != ConstDefine.MAX_SFX)
					{
						if (stateBlock.sfxInstances[blockIndex] != null && soundFXInstance.m_instId == stateBlock.sfxInstances[blockIndex].m_instId)
						{
							break;
						}
						blockIndex++;
					}
					// A stop that does not return OK ends Apply at once with the hsndErr value it
					// holds at that point, leaving later instances untouched.
					if (blockIndex == ConstDefine.MAX_SFX && this.StopSFXInstance(soundFXInstance, true) != HSndErr.OK)
					{
						return hsndErr;
					}
				}
			}
			for (int blockIndex = 0; blockIndex != ConstDefine.MAX_SFX; blockIndex++)
			{
				SoundFXInstance capturedInstance = stateBlock.sfxInstances[blockIndex];
				if (capturedInstance != null && capturedInstance.m_instId != -1)
				{
					// An instance that still has a valid channel keeps playing and only has its
					// channel states written back.
					if (this.IsValid(capturedInstance.m_instId, SoundType.UnDefine))
					{
						for (int i = 0; i < capturedInstance.m_channelNum; i++)
						{
							if (capturedInstance.m_channelUsedGUID[i] == -1)
							{
								break;
							}
							UniSoundChannel uniSoundChannel = this.FindChannelByUsedID(capturedInstance.m_channelUsedGUID[i]);
							if (uniSoundChannel != null && uniSoundChannel.channelIndex >= 0)
							{
								// The live channel's own index selects the captured state, which
								// assumes the channel still sits in the slot it held at capture
								// time.
								ChannelState channelState = stateBlock.channelStates[uniSoundChannel.channelIndex];
								uniSoundChannel.SetState(channelState);
							}
						}
					}
					else
					{
						// For an instance that has ended, the captured channel states are
						// collected by matching GUIDs in the block. The instance is replayed only
						// if every one of its channels is found.
						ChannelState[] foundStates = new ChannelState[ConstDefine.MAX_SAMPLE_NUM];
						int foundCount = 0;
						for (int j = 0; j < capturedInstance.m_channelNum; j++)
						{
							foundStates[j].channelUsedGUID = -1;
							int k;
							for (k = 0; k != ConstDefine.MAX_CHANNEL_NUM; k++)
							{
								if (capturedInstance.m_channelUsedGUID[j] == stateBlock.channelStates[k].channelUsedGUID)
								{
									break;
								}
							}
							if (k != ConstDefine.MAX_CHANNEL_NUM)
							{
								foundStates[foundCount] = stateBlock.channelStates[k];
								foundCount++;
							}
						}
						if (foundCount == capturedInstance.m_channelNum)
						{
							int sfxInstID = -1;
							if (userPlayFunc == null)
							{
								// The replay reuses the old instance id and the captured 3D
								// settings. The new channels get fresh GUIDs, so the states are
								// applied by order rather than by GUID.
								hsndErr = this.Play(capturedInstance.m_soundFXId, out sfxInstID, capturedInstance.m_soundType, capturedInstance.m_callback, capturedInstance.m_is3D, capturedInstance.m_x, capturedInstance.m_y, capturedInstance.m_z, capturedInstance.m_maxDist, capturedInstance.m_minDist, capturedInstance.m_instId, capturedInstance.m_userData, capturedInstance.m_tag);
							}
							else
							{
								// The user function's return value replaces sfxInstID, and -1 is
								// taken as failure.
								sfxInstID = userPlayFunc(capturedInstance.m_soundFXId, out sfxInstID, capturedInstance.m_soundType, capturedInstance.m_dynamicSfxFileName, capturedInstance.m_dynamicSfxParams, capturedInstance.m_callback, capturedInstance.m_is3D, capturedInstance.m_x, capturedInstance.m_y, capturedInstance.m_z, capturedInstance.m_maxDist, capturedInstance.m_minDist, capturedInstance.m_instId, capturedInstance.m_userData, capturedInstance.m_tag);
							}
							if (sfxInstID != -1)
							{
								// The replayed instance is found by its reused id, and foundStates
								// are applied to its channels in the same order. Extra channels
								// beyond foundCount keep their fresh settings.
								SoundFXInstance replayedInstance = this.FindSFXInstanceItem(capturedInstance.m_instId, SoundType.UnDefine);
								for (int l = 0; l < replayedInstance.m_channelNum; l++)
								{
									if (l >= foundCount)
									{
										break;
									}
									if (replayedInstance.m_channelUsedGUID[l] == -1)
									{
										break;
									}
									UniSoundChannel uniSoundChannel = this.FindChannelByUsedID(replayedInstance.m_channelUsedGUID[l]);
									if (uniSoundChannel != null)
									{
										uniSoundChannel.SetState(foundStates[l]);
									}
								}
							}
							else
							{
								// A failed replay stops the whole restore loop, so captured
								// instances after it are not restored.
								break;
							}
						}
					}
				}
			}
			return hsndErr;
		}

		public void Dump()
		{
			for (int instanceIndex = 0; instanceIndex != ConstDefine.MAX_SFX; instanceIndex++)
			{
				SoundFXInstance soundFXInstance = this.m_sfxInstances[instanceIndex];
				if (soundFXInstance.m_instId != -1)
				{
					for (int i = 0; i < soundFXInstance.m_channelNum; i++)
					{
						if (soundFXInstance.m_channelUsedGUID[i] == -1)
						{
							break;
						}
						UniSoundChannel uniSoundChannel = this.FindChannelByUsedID(soundFXInstance.m_channelUsedGUID[i]);
						if (uniSoundChannel != null)
						{
							ChannelState channelState;
							uniSoundChannel.GetState(out channelState);
						}
					}
				}
			}
		}

		/// <summary>
		/// A null array pauses or resumes every valid channel; otherwise its entries are indexes
		/// into m_channels. The result uses the same 0, 1, -1 encoding as Play.
		/// </summary>
		private HSndErr PauseChannel(int[] channels, bool pause)
		{
			if (!this.IsValid())
			{
				return HSndErr.FAIL;
			}
			int attemptedCount = 0;
			int succeededCount = 0;
			if (channels == null)
			{
				if (pause)
				{
					for (int i = 0; i != ConstDefine.MAX_CHANNEL_NUM; i++)
					{
						if (this.m_channels[i].IsValid())
						{
							attemptedCount++;
							if (this.m_channels[i].Pause() >= HSndErr.OK)
							{
								succeededCount++;
							}
						}
					}
				}
				else
				{
					for (int i = 0; i != ConstDefine.MAX_CHANNEL_NUM; i++)
					{
						if (this.m_channels[i].IsValid())
						{
							attemptedCount++;
							if (this.m_channels[i].Resume() >= HSndErr.OK)
							{
								succeededCount++;
							}
						}
					}
				}
			}
			else if (pause)
			{
				for (int i = 0; i != channels.Length; i++)
				{
					if (this.m_channels[channels[i]].IsValid())
					{
						attemptedCount++;
						if (this.m_channels[channels[i]].Pause() >= HSndErr.OK)
						{
							succeededCount++;
						}
					}
				}
			}
			else
			{
				for (int i = 0; i != channels.Length; i++)
				{
					if (this.m_channels[channels[i]].IsValid())
					{
						attemptedCount++;
						if (this.m_channels[channels[i]].Resume() >= HSndErr.OK)
						{
							succeededCount++;
						}
					}
				}
			}
			return (HSndErr)((succeededCount != attemptedCount) ? ((succeededCount <= 0) ? -1 : 1) : 0);
		}

		/// <summary>
		/// Binds one buffer to a channel and an AudioSource and starts it. pNewChannel is set only
		/// on OK, and callers read its GUID from there.
		/// </summary>
		private HSndErr Play(UniSoundBuffer buffer, PlayParams playParam, out UniSoundChannel pNewChannel, UniSoundChannel.SoundEventNotify_Callback eventListener)
		{
			pNewChannel = null;
			if (buffer == null)
			{
				return HSndErr.EPOINTER;
			}
			SoundSourceType sourceType = buffer.GetSourceType();
			// A free channel of the buffer's source type is preferred. Only when none exists is a
			// playing one stolen.
			UniSoundChannel uniSoundChannel = this.FindEmptyChannel(sourceType);
			if (uniSoundChannel == null)
			{
				// The stolen channel is stopped before reuse; if it cannot be stopped, the play
				// fails and the channel is left as it was.
				uniSoundChannel = this.FindLowestPriorityChannel(sourceType);
				if (uniSoundChannel == null)
				{
					return HSndErr.NO_FREE_CHANNEL;
				}
				if (uniSoundChannel.Stop() != HSndErr.OK)
				{
					return HSndErr.FAIL;
				}
			}
			if (uniSoundChannel == null)
			{
				return HSndErr.NO_FREE_CHANNEL;
			}
			if (uniSoundChannel != null)
			{
				// Release runs on both free and stolen channels before new settings are written.
				uniSoundChannel.Release();
			}
			// If no AudioSource is free, the play fails after the channel was already released,
			// and a stolen channel stays stopped.
			AudioSource freeAudioSource = this.GetFreeAudioSource();
			if (freeAudioSource == null)
			{
				return HSndErr.NO_FREE_CHANNEL;
			}
			freeAudioSource.transform.position = playParam.position;
			freeAudioSource.clip = buffer.GetData();
			// 2D sources start silent and take their real settings from Commit below before Play,
			// while 3D sources skip Commit and start at volume 1.
			if (freeAudioSource.clip != null && playParam.is3D)
			{
				freeAudioSource.volume = 1f;
			}
			else
			{
				freeAudioSource.volume = 0f;
			}
			freeAudioSource.pan = 0f;
			// 128 is Unity's default AudioSource priority. The engine's own priority travels in
			// initParams and is read by FindLowestPriorityChannel.
			freeAudioSource.priority = 128;
			freeAudioSource.minDistance = playParam.range.x;
			freeAudioSource.maxDistance = playParam.range.y;
			// The counter is incremented before use, so the first GUID is 1 and -1 can never be
			// issued while the counter stays positive.
			uniSoundChannel.SetChannelUsedGUID(this.m_channelUseGUIDGen = this.m_channelUseGUIDGen + 1);
			uniSoundChannel.listener = eventListener;
			uniSoundChannel.valid = true;
			uniSoundChannel.channel = freeAudioSource;
			uniSoundChannel.soundBuffer = buffer;
			uniSoundChannel.initParams = playParam;
			uniSoundChannel.SetInitParams();
			uniSoundChannel.isPlay = true;
			// AllChanged marks every property for the channel's next commit.
			uniSoundChannel.commitFlag = ChannelPropertyChangeFlag.AllChanged;
			// Repeat leaves Unity looping off, so any repeat count is handled outside the
			// AudioSource loop flag.
			if (playParam.playType == SoundPlayType.Normal)
			{
				freeAudioSource.loop = false;
			}
			else if (playParam.playType == SoundPlayType.Loop)
			{
				freeAudioSource.loop = true;
			}
			else if (playParam.playType == SoundPlayType.Repeat)
			{
				freeAudioSource.loop = false;
			}
			if (!playParam.is3D)
			{
				uniSoundChannel.Commit();
			}
			freeAudioSource.Play();
			pNewChannel = uniSoundChannel;
			return HSndErr.OK;
		}

		/// <summary>
		/// A static counter starting at 1 and shared by all systems, so ids from two systems never
		/// collide until it wraps.
		/// </summary>
		private static int GenSFXInstID()
		{
			return UniSoundSystemCore.__idGen++;
		}

		/// <summary>
		/// Stops every channel of an instance and, if any stopped, frees the slot.
		/// </summary>
		private HSndErr StopSFXInstance(SoundFXInstance item, bool notify = true)
		{
			if (item == null)
			{
				return HSndErr.EPOINTER;
			}
			if (item.m_instId == -1)
			{
				return HSndErr.FAIL;
			}
			// m_destroied is set during teardown, so a Stop callback that tries to stop the same
			// instance again just gets OK.
			if (item.m_destroied)
			{
				return HSndErr.OK;
			}
			int attemptedCount = 0;
			int succeededCount = 0;
			for (int i = 0; i < ConstDefine.MAX_SAMPLE_NUM; i++)
			{
				if (item.m_channelUsedGUID[i] == -1)
				{
					break;
				}
				UniSoundChannel uniSoundChannel = this.FindChannelByUsedID(item.m_channelUsedGUID[i]);
				if (uniSoundChannel != null)
				{
					attemptedCount++;
					if (uniSoundChannel.Stop() >= HSndErr.OK)
					{
						succeededCount++;
					}
				}
			}
			// Teardown happens only when at least one channel stopped.
			if (succeededCount > 0)
			{
				item.m_destroied = true;
				if (item.m_tag != 0U)
				{
					this.m_tagCounter.Remove(item.m_tag);
				}
				item.m_tag = 0U;
				// The callback is detached before it is called, so it fires at most once.
				SoundFXListener callback = item.m_callback;
				item.m_callback = null;
				if (callback != null)
				{
					if (notify)
					{
						SoundFXNotifyInfo extraInfo = default(SoundFXNotifyInfo);
						extraInfo.isManualNotify = true;
						callback(item, SFXCallbackMsgType.Stop, extraInfo);
					}
				}
				if (item.m_dynamicSfx != null)
				{
					this.m_sfxBank.FreeMemory(item.m_dynamicSfx);
					item.m_dynamicSfx = null;
				}
				item.m_userData = null;
				// Setting m_instId to -1 returns the slot to the pool that FindEmptySFXInstance
				// searches.
				item.m_instId = -1;
				item.m_destroied = false;
			}
			// If no GUID resolves, both counts are 0 and the result is 0, yet the slot stays
			// claimed until Update finds no channels and retires it.
			return (HSndErr)((succeededCount != attemptedCount) ? ((succeededCount <= 0) ? -1 : 1) : 0);
		}

		/// <summary>
		/// Pauses each resolvable channel and sends a Pause message only when at least one channel
		/// paused and notify is true. ResumeSFXInstance mirrors this with Resume.
		/// </summary>
		private HSndErr PauseSFXInstance(SoundFXInstance item, bool notify = true)
		{
			if (item == null)
			{
				return HSndErr.EPOINTER;
			}
			if (item.m_instId == 0)
			{
				return HSndErr.FAIL;
			}
			int attemptedCount = 0;
			int succeededCount = 0;
			for (int i = 0; i < ConstDefine.MAX_SAMPLE_NUM; i++)
			{
				if (item.m_channelUsedGUID[i] == -1)
				{
					break;
				}
				UniSoundChannel uniSoundChannel = this.FindChannelByUsedID(item.m_channelUsedGUID[i]);
				if (uniSoundChannel != null)
				{
					attemptedCount++;
					if (uniSoundChannel.Pause() >= HSndErr.OK)
					{
						succeededCount++;
					}
				}
			}
			if (succeededCount > 0 && item.m_callback != null)
			{
				if (notify)
				{
					SoundFXNotifyInfo extraInfo = default(SoundFXNotifyInfo);
					extraInfo.isManualNotify = true;
					item.m_callback(item, SFXCallbackMsgType.Pause, extraInfo);
				}
			}
			return (HSndErr)((succeededCount != attemptedCount) ? ((succeededCount <= 0) ? -1 : 1) : 0);
		}

		private HSndErr ResumeSFXInstance(SoundFXInstance item, bool notify = true)
		{
			if (item == null)
			{
				return HSndErr.EPOINTER;
			}
			if (item.m_instId == 0)
			{
				return HSndErr.FAIL;
			}
			int attemptedCount = 0;
			int succeededCount = 0;
			for (int i = 0; i < ConstDefine.MAX_SAMPLE_NUM; i++)
			{
				if (item.m_channelUsedGUID[i] == -1)
				{
					break;
				}
				UniSoundChannel uniSoundChannel = this.FindChannelByUsedID(item.m_channelUsedGUID[i]);
				if (uniSoundChannel != null)
				{
					attemptedCount++;
					if (uniSoundChannel.Resume() >= HSndErr.OK)
					{
						succeededCount++;
					}
				}
			}
			if (succeededCount > 0 && item.m_callback != null)
			{
				if (notify)
				{
					SoundFXNotifyInfo extraInfo = default(SoundFXNotifyInfo);
					extraInfo.isManualNotify = true;
					item.m_callback(item, SFXCallbackMsgType.Resume, extraInfo);
				}
			}
			return (HSndErr)((succeededCount != attemptedCount) ? ((succeededCount <= 0) ? -1 : 1) : 0);
		}

		private bool IsPause(SoundFXInstance item)
		{
			if (item != null)
			{
				for (int i = 0; i != ConstDefine.MAX_SAMPLE_NUM; i++)
				{
					if (item.m_channelUsedGUID[i] == -1)
					{
						break;
					}
					UniSoundChannel uniSoundChannel = this.FindChannelByUsedID(item.m_channelUsedGUID[i]);
					if (uniSoundChannel != null && !uniSoundChannel.IsPlaying() && uniSoundChannel.IsValid())
					{
						return true;
					}
				}
				return false;
			}
			return false;
		}

		private bool IsPlaying(SoundFXInstance item)
		{
			if (item != null)
			{
				for (int i = 0; i != ConstDefine.MAX_SAMPLE_NUM; i++)
				{
					if (item.m_channelUsedGUID[i] == -1)
					{
						break;
					}
					UniSoundChannel uniSoundChannel = this.FindChannelByUsedID(item.m_channelUsedGUID[i]);
					if (uniSoundChannel != null && uniSoundChannel.IsPlaying() && uniSoundChannel.IsValid())
					{
						return true;
					}
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// With UnDefine the first slot holding the id is returned; otherwise its sound type must
		/// match too. An id of -1 always gives null, so free slots are never returned.
		/// </summary>
		private SoundFXInstance FindSFXInstanceItem(int id, SoundType type = SoundType.UnDefine)
		{
			if (id == -1)
			{
				return null;
			}
			if (type == SoundType.UnDefine)
			{
				for (int i = 0; i != ConstDefine.MAX_SFX; i++)
				{
					if (this.m_sfxInstances[i].m_instId == id)
					{
						return this.m_sfxInstances[i];
					}
				}
			}
			else
			{
				for (int i = 0; i != ConstDefine.MAX_SFX; i++)
				{
					if (this.m_sfxInstances[i].m_instId == id && type == this.m_sfxInstances[i].m_soundType)
					{
						return this.m_sfxInstances[i];
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first channel not in use whose source type matches, in index order.
		/// </summary>
		private UniSoundChannel FindEmptyChannel(SoundSourceType type)
		{
			for (int i = 0; i != ConstDefine.MAX_CHANNEL_NUM; i++)
			{
				if (!this.m_channels[i].IsValid() && this.m_channels[i].GetSourceType() == type)
				{
					return this.m_channels[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Picks the valid channel with the largest GetPriority value, so a larger number means a
		/// lower priority. For example, with priorities 3, 7 and 7, the first 7 is chosen. Channels
		/// at 0 or below are never picked, and if all are, the result is null.
		/// </summary>
		private UniSoundChannel FindLowestPriorityChannel(SoundSourceType type)
		{
			UniSoundChannel uniSoundChannel = null;
			int lowestPriority = 0;
			for (int i = 0; i != ConstDefine.MAX_CHANNEL_NUM; i++)
			{
				if (this.m_channels[i].IsValid() && this.m_channels[i].GetSourceType() == type)
				{
					int priority = 0;
					priority = this.m_channels[i].GetPriority();
					if (priority > lowestPriority)
					{
						lowestPriority = priority;
						uniSoundChannel = this.m_channels[i];
					}
				}
			}
			return uniSoundChannel;
		}

		/// <summary>
		/// Returns the first slot with m_instId -1, or null when all MAX_SFX slots are active.
		/// </summary>
		private SoundFXInstance FindEmptySFXInstance()
		{
			for (int i = 0; i != ConstDefine.MAX_SFX; i++)
			{
				if (this.m_sfxInstances[i].m_instId == -1)
				{
					return this.m_sfxInstances[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Resets a block for reuse: it clears the mask and buffer size, blanks every channel
		/// entry, nulls every instance and installs fresh faders. It returns FAIL after clearing a
		/// block and OK when given null.
		/// </summary>
		private HSndErr ApplyStateBlock(UniSoundSystemCore.SystemStateBlock stateBlock, UniSoundSystemCore.SndPlayFunc userPlayFunc = null, UniSoundSystemCore.UserApplySndStateBlockProcFunc userApplyFunc = null)
		{
			HSndErr result;
			if (stateBlock != null)
			{
				stateBlock.Reset();
				for (int i = 0; i != ConstDefine.MAX_CHANNEL_NUM; i++)
				{
					stateBlock.channelStates[i].channelIndex = -1;
					stateBlock.channelStates[i].channelUsedGUID = -1;
				}
				for (int i = 0; i != ConstDefine.MAX_SFX; i++)
				{
					stateBlock.sfxInstances[i] = null;
				}
				for (int i = 0; i != (int)SoundType.Max; i++)
				{
					stateBlock.volumeConfig[i] = new UniSoundSystemCore.SFXVolumeFader();
				}
				result = HSndErr.FAIL;
			}
			else
			{
				result = HSndErr.OK;
			}
			return result;
		}

		/// <summary>
		/// Per-frame step. elapsedTime must use the same unit as the timeToFade passed to
		/// FadeGlobalSoundVolume.
		/// </summary>
		public HSndErr Update(float elapsedTime)
		{
			bool anyFading = false;
			for (int typeIndex = 0; typeIndex != (int)SoundType.Max; typeIndex++)
			{
				if (this.m_volumeConfig[typeIndex].isFadingVolume)
				{
					// For example, with a fade from 1 to 0 over 2 and a step of 0.5, successive
					// calls give 1, 0.75, 0.5 and 0.25. On the fifth call the remaining time is 0,
					// so the fade ends at 0. Each volume uses the remaining time from before this
					// call's decrement.
					if (this.m_volumeConfig[typeIndex].timeVolumeFaded <= 0f)
					{
						this.m_volumeConfig[typeIndex].timeVolumeFaded = 0f;
						this.m_volumeConfig[typeIndex].curVolume = this.m_volumeConfig[typeIndex].targetVolumeToFade;
						this.m_volumeConfig[typeIndex].isFadingVolume = false;
					}
					float progress = 1f - this.m_volumeConfig[typeIndex].timeVolumeFaded / this.m_volumeConfig[typeIndex].timeVolumeToFade;
					float volumeChange = this.m_volumeConfig[typeIndex].targetVolumeToFade - this.m_volumeConfig[typeIndex].startVolumeToFade;
					float volume = this.m_volumeConfig[typeIndex].startVolumeToFade + volumeChange * progress;
					this.m_volumeConfig[typeIndex].curVolume = volume;
					this.m_volumeConfig[typeIndex].timeVolumeFaded -= elapsedTime;
					anyFading = true;
					// Once a fade with stop set has ended, every instance of that type is stopped,
					// and Stop messages go out only if notify was set.
					if (!this.m_volumeConfig[typeIndex].isFadingVolume && this.m_volumeConfig[typeIndex].stopWhenFinished)
					{
						this.StopSFXInstance((SoundType)typeIndex, this.m_volumeConfig[typeIndex].notify, null);
						this.m_volumeConfig[typeIndex].stopWhenFinished = false;
						this.m_volumeConfig[typeIndex].isFadingVolume = false;
					}
				}
			}
			// Any fade step, including the final one, marks all valid channels with
			// VolumeChangedBit so they pick up the new fader value.
			if (anyFading)
			{
				for (int i = 0; i != ConstDefine.MAX_CHANNEL_NUM; i++)
				{
					if (this.m_channels[i].IsValid())
					{
						this.m_channels[i].Dirty(ChannelPropertyChangeFlag.VolumeChangedBit);
					}
				}
			}
			for (int instanceIndex = 0; instanceIndex != ConstDefine.MAX_SFX; instanceIndex++)
			{
				SoundFXInstance soundFXInstance = this.m_sfxInstances[instanceIndex];
				if (soundFXInstance.m_instId != -1 && !soundFXInstance.m_destroied)
				{
					bool positionApplied = false;
					// This loop skips -1 entries and keeps scanning, unlike the query methods that
					// stop at the first -1.
					for (int i = 0; i != ConstDefine.MAX_SAMPLE_NUM; i++)
					{
						if (soundFXInstance.m_channelUsedGUID[i] == -1)
						{
							continue;
						}
						UniSoundChannel uniSoundChannel = this.FindChannelByUsedID(soundFXInstance.m_channelUsedGUID[i]);
						if (uniSoundChannel != null)
						{
							if (soundFXInstance.m_is3D)
							{
								if (soundFXInstance.m_hasSoundMoved || soundFXInstance.m_newFlag)
								{
									// The new position goes to the AudioSource of the first
									// resolved channel only, so in a Blend instance the other
									// channels keep their old positions.
									if (!positionApplied)
									{
										positionApplied = true;
										AudioSource channel = uniSoundChannel.channel;
										channel.transform.position = new Vector3(soundFXInstance.m_x, soundFXInstance.m_y, soundFXInstance.m_z);
									}
								}
							}
							uniSoundChannel.Update();
						}
						// A channel that no longer resolves or is no longer valid is released and
						// removed. m_channelNum counts the channels that remain.
						if (uniSoundChannel == null || (uniSoundChannel != null && !uniSoundChannel.IsValid()))
						{
							if (uniSoundChannel != null)
							{
								uniSoundChannel.Release();
							}
							soundFXInstance.m_channelUsedGUID[i] = -1;
							soundFXInstance.m_channelNum--;
						}
					}
					// Both flags are cleared every frame, so a move applies once and newly started
					// 3D sounds get their position on their first Update.
					soundFXInstance.m_hasSoundMoved = false;
					soundFXInstance.m_newFlag = false;
					// With no channels left, the instance has ended. It is retired the same way as
					// the private stop, but also clears the file name.
					if (soundFXInstance.m_channelNum <= 0)
					{
						soundFXInstance.m_destroied = true;
						if (soundFXInstance.m_tag != 0U)
						{
							this.m_tagCounter.Remove(soundFXInstance.m_tag);
						}
						soundFXInstance.m_tag = 0U;
						SoundFXListener callback = soundFXInstance.m_callback;
						soundFXInstance.m_callback = null;
						if (callback != null)
						{
							SoundFXNotifyInfo extraInfo = default(SoundFXNotifyInfo);
							// isManualNotify false tells listeners the sound ended by itself
							// rather than through a stop call.
							extraInfo.isManualNotify = false;
							callback(soundFXInstance, SFXCallbackMsgType.Stop, extraInfo);
						}
						if (soundFXInstance.m_dynamicSfx != null)
						{
							this.m_sfxBank.FreeMemory(soundFXInstance.m_dynamicSfx);
							soundFXInstance.m_dynamicSfx = null;
						}
						soundFXInstance.m_dynamicSfxFileName = null;
						soundFXInstance.m_instId = -1;
						soundFXInstance.m_userData = null;
						soundFXInstance.m_destroied = false;
					}
				}
			}
			return HSndErr.OK;
		}

		public AudioSource GetFreeAudioSource()
		{
			// A source counts as free when it is not playing and no valid channel holds it, so a
			// paused source is not handed out again.
			return this.m_soundSources.Find((AudioSource source) => !source.isPlaying && !this.IsAudioSourceInUse(source));
		}

		/// <summary>
		/// Counts a source as held only by a valid channel. A released channel's old source
		/// reference does not block reuse.
		/// </summary>
		private bool IsAudioSourceInUse(AudioSource source)
		{
			for (int i = 0; i != ConstDefine.MAX_CHANNEL_NUM; i++)
			{
				if (this.m_channels[i] != null && this.m_channels[i].IsValid() && this.m_channels[i].channel == source)
				{
					return true;
				}
			}
			return false;
		}

		private int m_defaultPriority = ConstDefine.PRIORITY_DEFAULT;

		/// <summary>
		/// Kept in 0..1 by SetMasterVolumeScale, which marks channels dirty when it changes.
		/// </summary>
		private float m_masterVolumeScale = 1f;

		/// <summary>
		/// Filled by Initialize: MP3 channels come first, then Wave channels up to MAX_CHANNEL_NUM.
		/// </summary>
		private UniSoundChannel[] m_channels = new UniSoundChannel[ConstDefine.MAX_CHANNEL_NUM];

		private SoundFXInstance[] m_sfxInstances = new SoundFXInstance[ConstDefine.MAX_SFX];

		/// <summary>
		/// Indexed by (int)SoundType. Each entry holds the base, current and fade state that Update
		/// advances.
		/// </summary>
		private UniSoundSystemCore.SFXVolumeFader[] m_volumeConfig = new UniSoundSystemCore.SFXVolumeFader[(int)SoundType.Max];

		/// <summary>
		/// Empty until callers add sources through GetAudioSourceContainer.
		/// </summary>
		private List<AudioSource> m_soundSources = new List<AudioSource>();

		private bool m_valid;

		private bool m_playCurrentSoundImmutable;

		private UniSoundSystemCore.TagCounter m_tagCounter = new UniSoundSystemCore.TagCounter();

		private GESoundFXBank m_sfxBank;

		private float m_defaultPan;

		/// <summary>
		/// The last channel GUID handed out, incremented in the private Play for every start.
		/// </summary>
		private int m_channelUseGUIDGen;

		private static int __idGen = 1;

		private struct ListenerInfo
		{
			public ListenerInfo(float x, float y, float z, bool _dirty)
			{
				this.posX = x;
				this.posY = y;
				this.posZ = z;
				this.dirty = _dirty;
			}

			public float posX;

			public float posY;

			public float posZ;

			public bool dirty;
		}

		/// <summary>
		/// A snapshot filled by Capture and consumed by Apply. Its mask records which types were
		/// taken.
		/// </summary>
		public class SystemStateBlock
		{
			public SystemStateBlock()
			{
			}

			internal void Reset()
			{
				this.mask = SystemStateType.NONE;
				this.userBufferSizeInByte = 0U;
			}

			/// <summary>
			/// Holds the size of the fixed buffer passed to the user apply hook.
			/// </summary>
			internal const int MaxUserBufferSize = 32;

			internal SystemStateType mask;

			internal uint userBufferSizeInByte;

			/// <summary>
			/// Indexed like m_channels, and each entry keeps the GUID that Apply matches against
			/// captured instances.
			/// </summary>
			internal ChannelState[] channelStates = new ChannelState[ConstDefine.MAX_CHANNEL_NUM];

			internal SoundFXInstance[] sfxInstances = new SoundFXInstance[ConstDefine.MAX_SFX];

			internal UniSoundSystemCore.SFXVolumeFader[] volumeConfig = new UniSoundSystemCore.SFXVolumeFader[(int)SoundType.Max];

			internal byte[] userBuffer = new byte[MaxUserBufferSize];
		}

		/// <summary>
		/// Counts active instances per tag. Tags below 32 use the array and larger tags use the
		/// dictionary, whose entries vanish when their count reaches zero.
		/// </summary>
		private class TagCounter
		{
			public TagCounter()
			{
			}

			/// <summary>
			/// m_dirty lets this skip the array wipe when nothing was added or cleared since the
			/// last clear.
			/// </summary>
			public void ClearAll()
			{
				if (this.m_dirty)
				{
					this.m_dirty = false;
					for (int i = 0; i < this.m_arrayPart.Length; i++)
					{
						this.m_arrayPart[i] = 0U;
					}
					this.m_hashPart.Clear();
				}
			}

			public void Clear(uint tag)
			{
				if (tag < (uint)this.m_arrayPart.Length)
				{
					if (this.m_arrayPart[tag] != 0U)
					{
						this.m_dirty = true;
						this.m_arrayPart[tag] = 0U;
					}
				}
				else if (this.m_hashPart.ContainsKey(tag))
				{
					this.m_dirty = true;
					this.m_hashPart.Remove(tag);
				}
			}

			public uint Get(uint tag)
			{
				if (tag < (uint)this.m_arrayPart.Length)
				{
					return this.m_arrayPart[tag];
				}
				uint result = 0U;
				this.m_hashPart.TryGetValue(tag, out result);
				return result;
			}

			/// <summary>
			/// A count already at zero stays at zero. For example, after Add(100), Remove(100)
			/// finds 1, stores 0 and then deletes the key, so Get(100) returns 0.
			/// </summary>
			public void Remove(uint tag)
			{
				if (tag < (uint)this.m_arrayPart.Length)
				{
					if (this.m_arrayPart[tag] > 0U)
					{
						this.m_dirty = true;
						this.m_arrayPart[tag] -= 1U;
					}
				}
				else
				{
					uint count = 0U;
					if (this.m_hashPart.TryGetValue(tag, out count) && count > 0U)
					{
						this.m_hashPart[tag] = count - 1U;
						if (count == 1U)
						{
							this.m_hashPart.Remove(tag);
						}
					}
				}
			}

			/// <summary>
			/// For example, Add(5) twice leaves m_arrayPart[5] at 2, and Add(40) creates a
			/// dictionary entry of 1.
			/// </summary>
			public void Add(uint tag)
			{
				this.m_dirty = true;
				if (tag < (uint)this.m_arrayPart.Length)
				{
					this.m_arrayPart[tag] += 1U;
				}
				else
				{
					uint count = 0U;
					if (!this.m_hashPart.TryGetValue(tag, out count))
					{
						this.m_hashPart.Add(tag, 1U);
					}
					else
					{
						this.m_hashPart[tag] = count + 1U;
					}
				}
			}

			private bool m_dirty;

			private uint[] m_arrayPart = new uint[32];

			private Dictionary<uint, uint> m_hashPart = new Dictionary<uint, uint>();
		}

		public delegate bool SndFXNotifyFunc(SoundFXInstance sfxInstance, SFXCallbackMsgType type, SoundFXNotifyInfo extraInfo);

		/// <summary>
		/// Used by Apply in place of Play. The returned value is taken as the new instance id, and
		/// -1 means the replay failed.
		/// </summary>
		public delegate int SndPlayFunc(int sfxID, out int instId, SoundType sndType, string fileName, PlayParams playParams, SoundFXListener listerner, bool is3d, float posX, float posY, float posZ, float maxDist, float minDist, int reUseInstID, object pUserData, uint tag);

		public delegate uint UserCaptureSndStateBlockProcFunc(object userData, uint maxSizeInByte);

		public delegate bool UserApplySndStateBlockProcFunc(object userData, uint userDataSizeInByte);

		/// <summary>
		/// Holds one sound type's volume state. curVolume is what channels use, baseVolume is the
		/// level last set by SetGlobalVolume, and the fade fields drive Update.
		/// </summary>
		internal class SFXVolumeFader
		{
			public SFXVolumeFader()
			{
				this.Reset();
			}

			public UniSoundSystemCore.SFXVolumeFader Clone()
			{
				return new UniSoundSystemCore.SFXVolumeFader
				{
					baseVolume = this.baseVolume,
					curVolume = this.curVolume,
					targetVolumeToFade = this.targetVolumeToFade,
					startVolumeToFade = this.startVolumeToFade,
					timeVolumeToFade = this.timeVolumeToFade,
					timeVolumeFaded = this.timeVolumeFaded,
					isFadingVolume = this.isFadingVolume,
					stopWhenFinished = this.stopWhenFinished,
					notify = this.notify
				};
			}

			/// <summary>
			/// The defaults give full volume with no fade armed, no stop pending and no
			/// notification.
			/// </summary>
			public void Reset()
			{
				this.baseVolume = 1f;
				this.curVolume = 1f;
				this.targetVolumeToFade = 1f;
				this.startVolumeToFade = 1f;
				this.timeVolumeToFade = 0f;
				this.timeVolumeFaded = 0f;
				this.isFadingVolume = false;
				this.stopWhenFinished = false;
				this.notify = false;
			}

			public float baseVolume;

			public float curVolume;

			public float targetVolumeToFade;

			public float startVolumeToFade;

			/// <summary>
			/// The total fade length; Update divides by it, and FadeGlobalSoundVolume keeps it
			/// above zero.
			/// </summary>
			public float timeVolumeToFade;

			public float timeVolumeFaded;

			public bool isFadingVolume;

			public bool stopWhenFinished;

			public bool notify;
		}

		/// <summary>
		/// Receives Start, Stop, Pause and Resume. isManualNotify is true when an API call caused
		/// the message and false when Update found the sound had ended.
		/// </summary>
		public delegate void SoundFXListener(SoundFXInstance sfxInstance, SFXCallbackMsgType type, SoundFXNotifyInfo extraInfo);

		/// <summary>
		/// Returning true keeps the instance out of a type-wide StopSFXInstance.
		/// </summary>
		public delegate bool SoundOperationFilter(SoundFXInstance inst);
	}
}
