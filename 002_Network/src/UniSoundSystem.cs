/*
 * Wraps a Unity audio engine in a MonoBehaviour singleton. The sharedInstance getter builds or
 * adopts one GameObject and gives it its own AudioListener, a UniSoundSystemCore and a pool of
 * AudioSource channels, then loads the sound bank from the sound list file. Play requests go
 * through Play, PlayByName or PlayByFileName. Music and ambient each go to one tracked handle,
 * speech to one of two, and plain effects go straight to the core. Starting speech lowers the
 * music, ambient and effect buses. ManualUpdate, driven from LateUpdate, raises them again once
 * speech ends, fires delayed 3D effects queued by PostSFX3d and moves the listener onto the main
 * camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using UniSound;
using UnityEngine;

/// <summary>
/// UniSoundSystem 总接口类
/// </summary>
[ExecuteInEditMode]
public class UniSoundSystem : MonoBehaviour
{
    /// <summary>
    /// File name and root element for the sound list. _Initialize, Reload and LoadBank all pass
    /// SoundRootName to LoadSoundFXFile.
    /// </summary>
    public const string SoundListFileName = "Sound.xml";
    public const string SoundRootName = "Sound";
    #region member

    /// <summary>
    /// Singleton backing field. Only the sharedInstance getter sets it; an instance made by
    /// Initialize with a parent is never stored here.
    /// </summary>
    private static UniSoundSystem _sharedInstance;
    private GameObject _parent;
    private AudioClip _emptyClip;
    /// <summary>
    /// Core engine that does the playback, fading and instance bookkeeping. Nearly every public
    /// member forwards to it. It stays null until sharedInstance or Initialize builds it, which is
    /// why some getters check it first.
    /// </summary>
    UniSoundSystemCore _impl;
    private AudioListener _listener;

    public const float Default_FadeOutTime = 0.5f;
    public const float Default_FadeInTime = 1f;
    // when music file playing, sound fade out
    public const float Music_FadeOutTime = 1f;
 
    // when music file stop playing, sound fade in
    public const float Music_FadeInTime = 2f;

    // when sound file play, sound duck
    private const float Music_DuckTime = 0.5f;

    // when sound file stop playing, sound fade in
    private const float Music_DuckEndTime = 1f;

    // sound duck scale
    private const float Music_DuckScale = 3.5f;

    // when ambient file playing, sound fade out
    private const float Ambient_FadeOutTime = 0.3f;

    // when ambient file stop playing, sound fade in
    private const float Ambient_FadeInTime = 0.5f;

    // when sound file play, sound duck
    private const float Ambient_DuckTime = 0.5f;

    // when sound file stop playing, sound fade in
    private const float Ambient_DuckEndTime = 1f;

    // sound duck scale
    private const float Ambient_DuckScale = 3f;

    // when speech file play, sfx duck time
    private const float SFX_DuckTime = 0.2f;

    // when speech file stop playing, sfx fade in time
    private const float SFX_Default_DuckEndTime = 0.2f;

    // sound duck scale
    private const float SFX_Default_DuckScale = 4f;
    /// <summary>
    /// Working copies of the effect duck settings. They start at the defaults and SetSFXDuckScale
    /// replaces them. Because they are static, a change applies to every UniSoundSystem object,
    /// including ones made by Initialize with a parent. With the defaults, effects drop to global/4
    /// during speech and recover over 0.2 s.
    /// </summary>
    private static float SFX_DuckScale = UniSoundSystem.SFX_Default_DuckScale;
    private static float SFX_DuckEndTime = UniSoundSystem.SFX_Default_DuckEndTime;

    /// <summary>
    /// Re-entry counters, one per play path and sound type. Each branch increments its counter on
    /// entry, goes on only when the count is exactly 1, and decrements in finally. A call that
    /// reaches the same branch while an outer call there is still running gets an invalid handle.
    /// It therefore cannot stop or replace the track the outer call is setting up. Static, so all
    /// instances share them.
    /// </summary>
    private static int __PLAYBYFILENAME_MUSIC_CALL_FLAG__;
    private static int __PLAYBYFILENAME_SPEECH_CALL_FLAG__;
    private static int __PLAYBYFILENAME_AMBIENT_CALL_FLAG__;
    private static int __PLAY_MUSIC_CALL_FLAG__;
    private static int __PLAY_SPEECH_CALL_FLAG__;
    private static int __PLAY_AMBIENT_CALL_FLAG__;

    /// <summary>
    /// One tracked track: the instance handle the core returned and the listener it was started
    /// with. Reset empties the slot, setting the handle to -1 and dropping the listener.
    /// </summary>
    private class SFXInstIDNode
    {
        public int instID = -1;
        public UniSoundSystemCore.SoundFXListener listener = null;
        public SFXInstIDNode()
        {

        }
        public void Reset()
        {
            instID = -1;
            listener = null;
        }
    }

    // handle of every sound fx type
    SFXInstIDNode m_sfxMusic = new SFXInstIDNode();
    /// <summary>
    /// Speech has two slots. Play puts a new speech in m_sfxSpeech2 when m_sfxSpeech holds a paused
    /// speech or when m_sfxSpeech2 already holds a live one, and the paused first speech stays
    /// where it is.
    /// </summary>
    SFXInstIDNode m_sfxSpeech = new SFXInstIDNode();
    SFXInstIDNode m_sfxSpeech2 = new SFXInstIDNode(); 
    SFXInstIDNode m_sfxAmbient = new SFXInstIDNode();

    /// <summary>
    /// LateUpdate feeds this each frame's Time.deltaTime. The value it returns, not the raw delta,
    /// drives ManualUpdate, and with it the core update and the delayed-effect countdowns.
    /// </summary>
    Common.FrameTimeSmoother _smoother = new Common.FrameTimeSmoother();
    /// <summary>
    /// When true, starting speech lowers the music, ambient and effect buses, and StopSpeech or
    /// ManualUpdate later fade them back to their global volumes. When false neither happens.
    /// EnableAutoFade sets it.
    /// </summary>
    bool m_autoFadeInMusicAfterSpeech = true;
    /// <summary>
    /// A delayed 3D effect request queued by PostSFX3d. It is a struct, so ManualUpdate copies it
    /// out of the list, changes the copy and writes it back. Assigning a field on the list element
    /// directly would not compile.
    /// </summary>
    struct PostSFXNode
    {
        public float delayTime;
        public float speedScale;
        public int soundId;
        public UnityEngine.Vector3 pos;
        public uint tag;
    }
    /// <summary>
    /// Queue of pending delayed effects. _Initialize creates it with room for 32, so PostSFX3d
    /// needs _Initialize to have run first. Entry order is not kept, because a removal moves the
    /// last entry into the freed slot.
    /// </summary>
    List<UniSoundSystem.PostSFXNode> _PostSFXNodeList;
    /// <summary>
    /// Only PlayByFileName and both PostSFX3d overloads read this flag. Play, PlayByName and
    /// PlaySFX do not check it, and setting it leaves sounds that are already playing alone.
    /// </summary>
    bool m_muteEnable = false;
    /// <summary>
    /// Path of the sound list, taken from Common.FileUtils. _Initialize and Reload load the bank
    /// from it.
    /// </summary>
    public static string SoundListFilePath
    {
        get { return Common.FileUtils.SoundListFilePath; }
    }

    #endregion

    #region interface

    private bool m_musicCrossFading = false;
    private bool m_ambientCrossFading = false;
    public bool isMuted
    {
        get
        {
            return m_muteEnable;
        }
    }
    /// <summary>
    /// Reports whether the singleton exists without creating it, unlike sharedInstance and the
    /// static properties built on it.
    /// </summary>
    public static bool HasInitialized()
    {
        return _sharedInstance != null;
    }
    /// <summary>
    /// Lazy singleton. It adopts the first UniSoundSystem found in the scene, or creates a new
    /// GameObject, and places it under Root.root. It then removes the main camera's AudioListener
    /// and adds one to this object, builds the core and initialises it. DontDestroyOnLoad is
    /// applied only when core initialisation returns OK and the application is playing, so an
    /// instance made in edit mode stays with the scene. _Initialize runs whatever the core
    /// returned.
    /// </summary>
    public static UniSoundSystem sharedInstance
    {
        get
        {
            if (_sharedInstance == null)
            {
                GameObject go = null;

                UniSoundSystem[] all = (UniSoundSystem[])UnityEngine.Object.FindObjectsOfType(typeof(UniSoundSystem));
                if (all.Length > 0 && all[0] != null)
                {
                    go = all[0].gameObject;
                    // Index 0 is kept. For every other instance found, its whole GameObject is
                    // destroyed, along with any other components on it.
                    for (int i = 1; i < all.Length; ++i) UnityUtils.DestroyObject(all[i].gameObject);
                }
                else
                {
                    go = new GameObject("[UniSoundSystem]");
                }

                if (go)
                {
                    go.transform.parent = Root.root;
                    _sharedInstance = go.RequireComponent<UniSoundSystem>();
                    Camera camera = Camera.main;
                    if (camera != null)
                    {
                        AudioListener listener = camera.GetComponent<AudioListener>();
                        if (listener != null)
                        {
                            UnityUtils.DestroyObject(listener);
                        }
                    }

                    // The listener lives on this object, and ManualUpdate copies the main camera's
                    // position and rotation onto it each frame.
                    _sharedInstance._listener = go.RequireComponent<AudioListener>();
                    _sharedInstance._impl = new UniSoundSystemCore();
                    // emptyAudioClip returns whatever this load yields. The as-cast makes it null
                    // when the resource is missing or is not an AudioClip.
                    _sharedInstance._emptyClip = Resources.Load("Default/Sound/empty_sound") as AudioClip;

                    HSndErr err = _sharedInstance._impl.Initialize(_sharedInstance);
                    if (HSndErr.OK == err)
                    {
                        if (Application.isPlaying) UnityEngine.Object.DontDestroyOnLoad(_sharedInstance);
                    }
                }

                _sharedInstance._Initialize();
            }
            return _sharedInstance;
        }
    }

    /// <summary>
    /// Reads through sharedInstance, so reading it creates the whole system if it does not exist
    /// yet. The same holds for imp below.
    /// </summary>
    public static AudioClip emptyAudioClip
    {
        get { return sharedInstance._emptyClip; }
    }

    public AudioListener audioListener
    {
        get { return _listener; }
    }

    public static UniSound.UniSoundSystemCore imp
    {
        get { return sharedInstance._impl; }
    }
    #endregion interface
    #region impl
    /// <summary>
    /// Runs after every Update in the frame, so sounds started or moved in Update are processed by
    /// the core in that same frame.
    /// </summary>
    void LateUpdate()
    {
        ManualUpdate(_smoother.Add(Time.deltaTime).Get());
    }

    /// <summary>
    /// Releases the core when the component is destroyed. An instance whose core was never built is
    /// skipped.
    /// </summary>
    void OnDestroy()
    {
        if (_impl != null)
        {
            _impl.Uninitialize();
        }
    }

    /// <summary>
    /// Builds the channel pool, registers and loads a fresh sound bank, sets the ambient level and
    /// creates the post queue. Returns true in every case.
    /// </summary>
    public bool _Initialize()
    {
        // create all AudioSources
        List<AudioSource> container = _impl.GetAudioSourceContainer();
        // Clearing first makes a repeated call rebuild the list with exactly MAX_CHANNEL_NUM
        // entries instead of adding a second set.
        container.Clear();
        for (int i = 0; i < ConstDefine.MAX_CHANNEL_NUM; ++i)
        {
            // The container starts empty, so Count equals i, and the third channel is named
            // 2_[Channel]. A child that already has the name is reused, which picks up channel
            // objects an edit-mode run left behind instead of duplicating them.
            string name = container.Count.ToString() + "_[Channel]";
            Transform t = this.transform.Find(name);
            GameObject obj = t ? t.gameObject : null;
            if (obj == null) obj = new GameObject(name);
            obj.transform.parent = this.transform;
            AudioSource a = obj.RequireComponent<AudioSource>();
            a.playOnAwake = false;
            // With linear rolloff, an AudioSource's volume falls from full at its min distance to
            // zero at its max distance.
            a.rolloffMode = AudioRolloffMode.Linear;
            container.Add(a);
        }

        // The bank is registered with the core before its own Initialize, then loads the sound
        // list with overwrite enabled.
        GESoundFXBank bank = new GESoundFXBank();
        _impl.ManagerSoundBank(bank);
        bank.Initialize(_impl);
        bank.LoadSoundFXFile(SoundListFilePath, SoundRootName, true);

		// The ambient bus starts at half volume, so ambient fade-ins in the play paths end at 0.5
		// unless SetGlobalVolume changes it.
		_impl.SetGlobalVolume(UniSound.SoundType.Ambient, 0.5f);

        _PostSFXNodeList = new List<PostSFXNode>(32);
        return true;
    }

    /// <summary>
    /// Reloads the sound list in place. If music is playing and not fading out, its name is saved
    /// first. Then every instance is stopped, the buffer cache is cleared, and the bank is torn
    /// down, re-initialised and reloaded. The saved name is then handed to CrossFadeMusic, which
    /// starts it again after about one second. Always returns true.
    /// </summary>
    public bool Reload()
    {
        int music_inst = GetMusicHandle();
        string currentMusicName = string.Empty;
        int currentMusicSFXID = -1;
        // Music that is already fading out is treated as ending and is not restarted.
        if (_impl.IsPlaying(music_inst, SoundType.Music) && !_impl.IsFadeOut(SoundType.Music))
        {
            SoundFXInstance instanceInfo = _impl.FindSFXInstance(music_inst, SoundType.Music);
            currentMusicSFXID = instanceInfo.m_soundFXId;
            UniSoundFX sfx = _impl.GetFXInfo(currentMusicSFXID);
            if (sfx != null)
            {
                currentMusicName = sfx.sfxName;
            }
        }
        StopAll();
        UniSoundBuffer.ClearCacheAll();
        GESoundFXBank bank = _impl.GetSFXBank();
        bank.Uninitialize();
        bank.Initialize(_impl);
        bank.LoadSoundFXFile(SoundListFilePath, SoundRootName, true);
        if (!string.IsNullOrEmpty(currentMusicName))
        {
            CrossFadeMusic(currentMusicName);
        }
        return true;
    }

    /// <summary>
    /// Resolves the name to an id and asks the bank to make that effect's data ready, optionally
    /// marking it immortal. An unknown name does nothing. PlayByName calls this before every play.
    /// </summary>
    public void PrepareSoundFX(string SFXFile, bool immortal = false)
    {
        GESoundFXBank bank = _impl.GetSFXBank();
        if (bank != null)
        {
        	int SFXID = bank.GetSoundFXID(SFXFile);
            UniSoundFX sfx = bank.GetSoundFX(SFXID);
            if (sfx != null)
			{
				bank.MakeSureSoundFXIsOK(sfx, immortal);
			}
        }
    }

    /// <summary>
    /// Returns the bank's result, or false when there is no bank or the name is unknown.
    /// </summary>
    public bool SetSoundFXImmortal(string SFXFile, bool immortal = false)
    {
        GESoundFXBank bank = _impl.GetSFXBank();
        if (bank != null)
        {
        	int SFXID = bank.GetSoundFXID(SFXFile);
            UniSoundFX sfx = bank.GetSoundFX(SFXID);
            if (sfx != null)
			{
				return bank.SetFXDataImmortal(sfx, immortal);
			}
        }
        return false;
    }

    /// <summary>
    /// Frees an effect's data through the bank's ReleaseMusicSoundFX, the same call OnSFXNotify
    /// makes when a tracked music or ambient instance stops.
    /// </summary>
    public void ReleaseSoundFX(string SFXFile)
    {
        GESoundFXBank bank = _impl.GetSFXBank();
        if (bank != null)
        {
            int SFXID = bank.GetSoundFXID(SFXFile);
            UniSoundFX sfx = bank.GetSoundFX(SFXID);
            if (sfx != null)
            {
                bank.ReleaseMusicSoundFX(sfx);
            }
        }
    }

    // block until this sound fx data ready to play
    public bool WaitUntilFullyLoaded(string sfxName)
    {
        GESoundFXBank bank = _impl.GetSFXBank();
        if (bank != null)
        {
            UniSoundFX sfx = bank.GetSoundFX(bank.GetSoundFXID(sfxName));
            if (sfx != null)
            {
                return bank.WaitUntilFullyLoaded(sfx);
            }
        }
        // An unknown name is logged when it is not empty, and the method still returns true.
        if (!string.IsNullOrEmpty(sfxName))
        {
            ULogFile.sharedInstance.LogError("sfx {0} not found!", sfxName);
        }
        return true;
    }

    /// <summary>
    /// Adds a sound list file to the bank, creating and registering a bank first if the core has
    /// none. Returns true only when LoadSoundFXFile returns 0, and false when there is no core.
    /// enableOverwrite goes to the bank unchanged.
    /// </summary>
    public bool LoadBank(string fileName, bool enableOverwrite)
    {
        if (_impl != null)
        {
            if (_impl.GetSFXBank() == null)
            {
                GESoundFXBank bank = new GESoundFXBank();
                bank.Initialize(_impl);
                _impl.ManagerSoundBank(bank);
            }
            return 0 == _impl.GetSFXBank().LoadSoundFXFile(fileName, SoundRootName, enableOverwrite);
        }
        return false;
    }

    /// <summary>
    /// Never returns null. Without a core or a bank it returns a new empty list.
    /// </summary>
    public System.Collections.Generic.List<string> GetAllHandleName()
    {
        if (_impl != null )
        {
            GESoundFXBank bank = _impl.GetSFXBank();
            if (bank != null)
            {
                return bank.GetAllHandleName();
            }
        }
        return new System.Collections.Generic.List<string>();
    }

    /// <summary>
    /// With no parent this returns the shared singleton. Otherwise it builds a separate instance on
    /// a new object. The parent is not attached, and the core is initialised with the new
    /// instance.
    /// </summary>
    public static UniSoundSystem Initialize(GameObject parent = null)
    {
        if (parent == null)
        {
            return sharedInstance;
        }

        UniSoundSystem instance = null;
       
        GameObject go = new GameObject(typeof(UniSoundSystem).Name);
        instance = go.AddComponent<UniSoundSystem>();
        instance._listener = go.AddComponent<AudioListener>();  // prefer to add to your main camera
        instance._impl = new UniSoundSystemCore();

        HSndErr err = instance._impl.Initialize(instance);
        // A failed core initialisation is only logged. _Initialize still builds the channels and
        // loads the bank for this instance.
        if (HSndErr.OK != err)
        {
            ULogFile.sharedInstance.LogError("Init UniSoundSyste failed!");
        }
        instance._Initialize();

        return instance;
    }

    /// <summary>
    /// These return the stored handle without checking it with the core. A handle can outlive its
    /// sound until IsMusicFinished, IsAmbientFinished, a stop or a new play resets the slot.
    /// GetSpeechHandle reports only the first speech slot.
    /// </summary>
    public int GetAmbientHandle()
    {
        return m_sfxAmbient.instID;
    }
    public int GetMusicHandle()
    {
        return m_sfxMusic.instID;
    }
    public int GetSpeechHandle()
    {
        return m_sfxSpeech.instID;
    }

    /// <summary>
    /// SoundType.UnDefine selects every type. The filter goes to the core as given.
    /// </summary>
    public void StopAll(bool notify = true, UniSoundSystemCore.SoundOperationFilter filtered = null)
    {
        _impl.StopSFXInstance(SoundType.UnDefine, notify, filtered);
    }

    public void StopNormalSounds()
    {
        _impl.StopSFXInstance(SoundType.Normal, true);
    }

    public void TerminateCallbackSounds(bool clearCallback)
    {
        _impl.TerminateCallbackSFXInstance(clearCallback);
    }

    public void Mute(bool enable)
    {
        m_muteEnable = enable;
    }
    /// <summary>
    /// Listener that PlayMusic and PlayAmbient attach. On a Stop message it looks up the instance's
    /// effect in the bank and frees its data; other message types are ignored.
    /// </summary>
    public void OnSFXNotify(SoundFXInstance sfxInstance, SFXCallbackMsgType type, SoundFXNotifyInfo extraInfo)
    {
        if (type == SFXCallbackMsgType.Stop)
        {
            GESoundFXBank bank = _impl.GetSFXBank();
            UniSoundFX sfx = bank.GetSoundFX(sfxInstance.m_soundFXId);
            bank.ReleaseMusicSoundFX(sfx);
        }
    }

    /// <summary>
    /// Plays by name as music with OnSFXNotify attached, and returns true when a handle other than
    /// -1 comes back. PlayByName prepares the data first, and the Music branch of Play replaces any
    /// current music.
    /// </summary>
    public bool PlayMusic(string sfxName)
    {
        if (PlayByName(sfxName, SoundType.Music, OnSFXNotify) != -1)
        {
            return true;
        }
        return false;
    }
    public bool PlayAmbient(string sfxName)
    {
        if (PlayByName(sfxName, SoundType.Ambient, OnSFXNotify) != -1)
        {
            return true;
        }
        return false;
    }

    public void MarkCurrentSoundImmutable(bool flag)
    {
        _impl.MarkPlaySoundImmutable(flag);
    }

    /// <summary>
    /// Plays a one-shot effect with no position. Looping entries, and entries whose type is neither
    /// Speech nor Normal, are refused. An accepted Speech entry still goes through the Normal
    /// branch, so it takes no speech slot and lowers no other bus.
    /// </summary>
    public int PlaySFX(string sfxName, uint tag = 0U)
    {
        if (string.IsNullOrEmpty(sfxName))
        {
            return SoundDef.UNIT_INVALID;
        }

        int id = _impl.GetSFXID(sfxName);
        UniSoundFX fx = _impl.GetFXInfo(id);
        if ((id != SoundDef.UNIT_INVALID) && (fx != null))
        {
            // Sound.xml must ensure
            if (fx.IsLoop())
            {
                return SoundDef.UNIT_INVALID;
            }
            // Sound.xml must ensure
            if ((fx.soundType != SoundType.Speech) && (fx.soundType != SoundType.Normal))
            {
                return SoundDef.UNIT_INVALID;
            }

            int instOut = Play(id, SoundType.Normal, null, false, 0, 0, 0, 0, 0, -1, null, tag);
            return instOut;
        }

        return SoundDef.UNIT_INVALID;
    }

    /// <summary>
    /// Same checks as PlaySFX, plus a position. For example, (0,0,0) plays the effect as 2D and
    /// (0,0,1) plays it as 3D. minDist and maxDist arrive in that order and are passed to Play as
    /// maxDist then minDist, which is the order Play declares them in. The mute flag is not
    /// checked.
    /// </summary>
    public int Play3DSFX(int id, float x, float y, float z, float minDist, float maxDist, uint tag = 0U)
    {
        UniSoundFX fx = this.GetSFXInfo(id);
        if ((id != SoundDef.UNIT_INVALID) && (fx != null))
        {
            // The sound is treated as 3D unless its position is the origin (no position given).
            bool ret = (x != 0) || (y != 0) || (z != 0);

            // Sound.xml must ensure
            if (fx.IsLoop())
            {
                return SoundDef.UNIT_INVALID;
            }
            // Sound.xml must ensure
            if ((fx.soundType != SoundType.Speech) && (fx.soundType != SoundType.Normal))
            {
                return SoundDef.UNIT_INVALID;
            }

            int instanceInfo = this.Play(id, SoundType.Normal, null, ret, x, y, z, maxDist, minDist,-1, null, tag);
            return instanceInfo;
        }

        return SoundDef.UNIT_INVALID;
    }

    /// <summary>
    /// Resolves the name, then applies the same checks as the id overload. An empty or unknown name
    /// returns UNIT_INVALID.
    /// </summary>
    public int Play3DSFX(string sfxName, float x, float y, float z, float minDist, float maxDist, uint tag = 0U)
    {
        if (string.IsNullOrEmpty(sfxName))
        {
            return SoundDef.UNIT_INVALID;
        }

        int id = _impl.GetSFXID(sfxName);
        UniSoundFX fx = this.GetSFXInfo(id);
        if ((id != SoundDef.UNIT_INVALID) && (fx != null))
        {
            bool ret = (x != 0) || (y != 0) || (z != 0);

            // Sound.xml must ensure
            if (fx.IsLoop())
            {
                return SoundDef.UNIT_INVALID;
            }
            // Sound.xml must ensure
            if ((fx.soundType != SoundType.Speech) && (fx.soundType != SoundType.Normal))
            {
                return SoundDef.UNIT_INVALID;
            }

            int instanceInfo = this.Play(id, SoundType.Normal, null, ret, x, y, z, maxDist, minDist, -1, null, tag);
            return instanceInfo;
        }

        return SoundDef.UNIT_INVALID;
    }

    /// <summary>
    /// Sets the volume on each channel the instance occupies. This is a per-channel level, separate
    /// from the per-type global volumes that fades use. Returns false for an unknown handle and
    /// true otherwise.
    /// </summary>
    public bool SetVolume(int instID, float nVolume)
    {
        SoundFXInstance instanceInfo = FindInstInfo(instID);
        if (instanceInfo == null)
        {
            return false;
        }
        // Scans ten channel slots of the instance; a slot holding -1 is unused.
        for (int i = 0; i < 10; ++i)
        {
            if (instanceInfo.m_channelUsedGUID[i] != -1)
            {
                UniSoundChannel channel = _impl.FindChannelByUsedID( instanceInfo.m_channelUsedGUID[i] );
                channel.SetVolume(nVolume);
            }
        }
        return true;
    }

    /// <summary>
    /// Name-based entry point used by PlayMusic and PlayAmbient. It prepares the data, resolves the
    /// id and hands off to Play with tag 0. With sndType UnDefine, Play takes the type from the
    /// effect's bank entry.
    /// </summary>
    public int PlayByName(string sfxName, UniSound.SoundType sndType = UniSound.SoundType.UnDefine, UniSoundSystemCore.SoundFXListener listerner = null ,
        bool is3d = false, float posX = 0.0f, float posY = 0.0f, float posZ = 0.0f, float maxDist = 0.0f, float minDist = 0.0f, int reUseInstID = -1, object pUserData = null)
    {
        if (string.IsNullOrEmpty(sfxName))
        {
            return -1;
        }

        PrepareSoundFX(sfxName);
        int id = _impl.GetSFXID(sfxName);
        int instOut = Play(id, sndType, listerner, is3d, posX, posY, posZ, maxDist, minDist, reUseInstID, pUserData, 0U);
        return instOut;
    }

    /// <summary>
    /// Uses the bank id when it is valid. Only when the id is invalid and a file name is given does
    /// it play by file, and then only if pPlayParams.canBeRestore is set.
    /// </summary>
    int PlayEx(int sfxID, UniSound.SoundType sndType, string fileName, PlayParams pPlayParams, UniSoundSystemCore.SoundFXListener listerner ,
        bool is3d, float posX, float posY, float posZ, float maxDist, float minDist, int reUseInstID , object pUserData)
    {
        if (sfxID == SoundDef.UNIT_INVALID && !string.IsNullOrEmpty(fileName))
        {
            if (!pPlayParams.canBeRestore)
            {
                return SoundDef.UNIT_INVALID;
            }
            int instOut = PlayByFileName(fileName, pPlayParams, listerner, is3d, posX, posY, posZ, maxDist, minDist, reUseInstID, pUserData, 0U);
            return instOut;
        }
        else
        {
            int instOut = Play(sfxID, sndType, listerner, is3d, posX, posY, posZ, maxDist, minDist, reUseInstID, pUserData, 0U);
            return instOut;
        }
    }

    /// <summary>
    /// Any non-negative code counts as success, so codes above zero also succeed. StopMusic and
    /// StopAmbient instead compare with OK exactly.
    /// </summary>
    public static bool SND_SUCCEEDED(HSndErr hr)
    {
        return ((int)hr) >= 0;
    }

    public static bool SND_FAILED(HSndErr hr)
    {
        return ((int)hr) < 0;
    }

    /// <summary>
    /// Plays a file, taking the type from pPlayParams. A muted system returns UNIT_INVALID at once.
    /// Normal plays go straight to the core, while music, ambient and speech replace the tracked
    /// handle of their type. Any other type falls out of the switch and returns UNIT_INVALID.
    /// </summary>
    public int PlayByFileName(string szFileName, PlayParams pPlayParams, UniSoundSystemCore.SoundFXListener callback = null,
        bool is3d = false, float posX = 0.0f, float posY = 0.0f, float posZ = 0.0f, float maxDist = 0, float minDist = 0, int reUseInstID = -1, object pUserData = null, uint tag = 0U)
    {
        if(m_muteEnable)
        {
            return UniSound.SoundDef.UNIT_INVALID;
        }

        UniSound.SoundType eType = pPlayParams.soundType;
        switch(eType)
        {
            case SoundType.Normal:
                {
                    int instOut = UniSound.SoundDef.UNIT_INVALID;
                    if (SND_SUCCEEDED(_impl.PlayByFileName(szFileName, out instOut, pPlayParams, callback, is3d, posX, posY, posZ, maxDist, minDist, reUseInstID, pUserData, tag)))
                    {
                        return instOut;
                    }
                }
                break;
            case SoundType.Music:
                {
                    int instOut = UniSound.SoundDef.UNIT_INVALID;
                    try
                    {
                        __PLAYBYFILENAME_MUSIC_CALL_FLAG__++;
                        if (__PLAYBYFILENAME_MUSIC_CALL_FLAG__ != 1)
                        {
                            return instOut;
                        }

                        // The old music is stopped with notifications on, and the slot is emptied
                        // when the stop succeeds.
                        if (SND_SUCCEEDED(_impl.StopSFXInstance(m_sfxMusic.instID, SoundType.UnDefine, true)))
                        {
                            m_sfxMusic.Reset();
                        }

                        // The music bus drops to zero before the new track starts, then fades up
                        // to the global music volume over Music_FadeInTime (1 s). If the play
                        // fails, the saved level is put back and the bus ends where it was.
                        float oldVolume = _impl.GetCurrentMusicVolume();
                        _impl.SetCurrentMusicVolume(0.0f);
                        if (SND_SUCCEEDED(_impl.PlayByFileName(szFileName, out instOut, pPlayParams, callback, is3d, posX, posY, posZ, maxDist, minDist, reUseInstID, pUserData, tag)))
                        {
                            m_sfxMusic.instID = instOut;
                            m_sfxMusic.listener = callback;
                            _impl.FadeGlobalSoundVolume(SoundType.Music, _impl.GetGlobalVolume(SoundType.Music), Music_FadeInTime, false, true);

                            return instOut;
                        }
                        _impl.SetCurrentMusicVolume(oldVolume);
                    }
                    finally
                    {
                        __PLAYBYFILENAME_MUSIC_CALL_FLAG__--;
                    }                        
                }
                break;
            case SoundType.Speech:
                {
                    int instOut = UniSound.SoundDef.UNIT_INVALID;
                    try
                    {
                        __PLAYBYFILENAME_SPEECH_CALL_FLAG__++;
                        if (__PLAYBYFILENAME_SPEECH_CALL_FLAG__ != 1)
                        {
                            return instOut;
                        }

                        // This path keeps one speech. Any speech in the first slot is stopped and
                        // replaced, and the second slot is not touched.
                        if (SND_SUCCEEDED(_impl.StopSFXInstance(m_sfxSpeech.instID, SoundType.UnDefine, true)))
                        {
                            m_sfxSpeech.Reset();
                        }
                        if (SND_SUCCEEDED(_impl.PlayByFileName(szFileName, out instOut, pPlayParams, callback, is3d, posX, posY, posZ, maxDist, minDist, reUseInstID, pUserData, tag)))
                        {
                            m_sfxSpeech.instID = instOut;
                            m_sfxSpeech.listener = callback;
                            if (m_autoFadeInMusicAfterSpeech)
                            {
                                if (!IsMusicFinished())
                                {
                                    // The target is the bus's global volume divided by the duck
                                    // scale. For example, global music 0.7 / Music_DuckScale 3.5 =
                                    // 0.2. The fade runs only when the current or destination
                                    // volume is above 0.2, so a bus whose two levels are both at
                                    // or below the target is not raised. The ambient step below
                                    // also divides by Music_DuckScale.
                                    float volume = _impl.GetGlobalVolume(SoundType.Music) / Music_DuckScale;
                                    if (_impl.GetCurrentMusicVolume() > volume || (_impl.GetDestMusicVolume() > volume))
                                    {
                                        bool needFade;
                                        needFade = _impl.IsGlobalVolumeFaderWillFinish(SoundType.Music);
                                        _impl.FadeGlobalSoundVolume(SoundType.Music, volume, Music_DuckTime, needFade, true);
                                    }
                                }
                                if (!IsAmbientFinished())
                                {
                                    float volume = _impl.GetGlobalVolume(SoundType.Ambient) / Music_DuckScale;
                                    if (_impl.GetCurrentAmbientVolume() > volume || (_impl.GetDestAmbientVolume() > volume))
                                    {
                                        bool needFade;
                                        needFade = _impl.IsGlobalVolumeFaderWillFinish(SoundType.Ambient);
                                        _impl.FadeGlobalSoundVolume(SoundType.Ambient, volume, Ambient_DuckTime, needFade, true);
                                    }
                                }

                                {
                                    // Effects have no tracked handle, so this step runs whenever
                                    // auto-fade is on, using the adjustable SFX_DuckScale. For
                                    // example, global 0.8 / 4 = 0.2, reached over SFX_DuckTime
                                    // (0.2 s).
                                    float volume = _impl.GetGlobalVolume(SoundType.Normal) / SFX_DuckScale;
                                    if (_impl.GetCurrentSFXVolume() > volume || (_impl.GetDestSFXVolume() > volume))
                                    {
                                        bool needFade;
                                        needFade = _impl.IsGlobalVolumeFaderWillFinish(SoundType.Normal);
                                        _impl.FadeGlobalSoundVolume(SoundType.Normal, volume, SFX_DuckTime, needFade, true);
                                    }
                                }                                
                            }

                            return instOut;
                        }
                    }
                    finally
                    {
                        __PLAYBYFILENAME_SPEECH_CALL_FLAG__--;
                    }
                }
                break;
            case SoundType.Ambient:
                {
                    int instOut = UniSound.SoundDef.UNIT_INVALID;
                    try
                    {
                        __PLAYBYFILENAME_AMBIENT_CALL_FLAG__++;
                        if (__PLAYBYFILENAME_AMBIENT_CALL_FLAG__ != 1)
                        {
                            return instOut;
                        }

                        if (SND_SUCCEEDED(_impl.StopSFXInstance(m_sfxAmbient.instID, SoundType.UnDefine, true)))
                        {
                            m_sfxAmbient.Reset();
                        }

                        // Ambient follows the music steps: zero the bus, play, fade up to the
                        // global ambient volume over Ambient_FadeInTime (0.5 s), and put the saved
                        // level back if the play fails.
                        float oldVolume = _impl.GetCurrentAmbientVolume();
                        _impl.SetCurrentAmbientVolume(0.0f);

                        if (SND_SUCCEEDED(_impl.PlayByFileName(szFileName, out instOut, pPlayParams, callback, is3d, posX, posY, posZ, maxDist, minDist, reUseInstID, pUserData, tag)))
                        {
                            m_sfxAmbient.instID = instOut;
                            m_sfxAmbient.listener = callback;
                            _impl.FadeGlobalSoundVolume(SoundType.Ambient, _impl.GetGlobalVolume(SoundType.Ambient), Ambient_FadeInTime, false, true);

                            return instOut;
                        }
                        _impl.SetCurrentAmbientVolume(oldVolume);
                    }
                    finally
                    {
                        __PLAYBYFILENAME_AMBIENT_CALL_FLAG__--;
                    }
                }
                break;
        }

        return UniSound.SoundDef.UNIT_INVALID;
    }

    
    /// <summary>
    /// Id-based play used by PlaySFX, Play3DSFX, PlayByName and PlayEx. UnDefine is resolved from
    /// the bank entry's type, and an id with no entry returns UNIT_INVALID. Normal effects go
    /// straight to the core. Music and ambient replace their one tracked instance and fade in.
    /// Speech takes one of two slots and lowers other buses when auto-fade is on. A refused or
    /// failed play returns UNIT_INVALID.
    /// </summary>
    public int Play(int sfxID, UniSound.SoundType sndType = UniSound.SoundType.UnDefine, UniSoundSystemCore.SoundFXListener listerner = null ,
        bool is3d = false, float posX = 0.0f, float posY = 0.0f, float posZ = 0.0f, float maxDist = 0, float minDist = 0, int reUseInstID = -1, 
        object pUserData = null, uint tag = 0U)
    {
        if (sndType == SoundType.UnDefine)
        {
            UniSound.UniSoundFX pSFX = this.GetSFXInfo(sfxID);
            if (pSFX == null)
            {
                return UniSound.SoundDef.UNIT_INVALID;
            }
            sndType = pSFX.soundType;
        }
        switch(sndType)
        {
            case SoundType.Normal:
                 {
                    int instOut = SoundDef.UNIT_INVALID;
                    if (SND_SUCCEEDED(_impl.Play(sfxID, out instOut, sndType, listerner, is3d, posX, posY, posZ, maxDist, minDist, reUseInstID, pUserData, tag)))
                    {
                        return instOut;
                    }
                }
                 break;
            case SoundType.Music:
                {
                    int instOut = SoundDef.UNIT_INVALID;
                    try
                    {
                        __PLAY_MUSIC_CALL_FLAG__++;
                        if (__PLAY_MUSIC_CALL_FLAG__ != 1)
                        {
                            return instOut;
                        }

                        if (SND_SUCCEEDED(_impl.StopSFXInstance(m_sfxMusic.instID, SoundType.UnDefine, true)))
                        {
                            m_sfxMusic.Reset();
                        }
                        if (SND_SUCCEEDED(_impl.Play(sfxID, out instOut, sndType, listerner, is3d, posX, posY, posZ, maxDist, minDist, reUseInstID, pUserData, tag)))
                        {
                            m_sfxMusic.instID = instOut;
                            m_sfxMusic.listener = listerner;
                            // Here the bus is zeroed only after the play succeeds, so a failed
                            // play leaves it untouched. The fade then raises it to the global
                            // music volume over 1 s.
                            _impl.SetCurrentMusicVolume(0.0f);
                            _impl.FadeGlobalSoundVolume(SoundType.Music, _impl.GetGlobalVolume(SoundType.Music), Music_FadeInTime, false, true);
                            return instOut;
                        }
                    }
                    finally
                    {
                        __PLAY_MUSIC_CALL_FLAG__--;
                    }
                }
                break;
            case SoundType.Speech:
                {
                    int instOut = SoundDef.UNIT_INVALID;
                    try
                    {
                        __PLAY_SPEECH_CALL_FLAG__++;
                        if (__PLAY_SPEECH_CALL_FLAG__ != 1)
                        {
                            return instOut;
                        }

                        // Slot choice, case by case. If the second slot holds a live speech, it is
                        // stopped and reused. Otherwise, if the first slot holds a paused speech,
                        // the new one goes to the second slot and the paused one stays. If the
                        // first slot holds a playing speech, it is stopped and reused. If neither
                        // slot is live, the first is used. A failed stop returns without playing.
                        SFXInstIDNode node = m_sfxSpeech;

                        // we need two speech tracks
                        if (_impl.IsValid(m_sfxSpeech2.instID, SoundType.UnDefine))
                        {
                            if (SND_FAILED(_impl.StopSFXInstance( m_sfxSpeech2.instID, SoundType.UnDefine, true )) )
                            {
                                return instOut;
                            }
                            m_sfxSpeech2.Reset();
                            node = m_sfxSpeech2;
                        }
                        else if (_impl.IsValid(m_sfxSpeech.instID, SoundType.UnDefine))
                        {
                            if (_impl.IsPause(m_sfxSpeech.instID, SoundType.UnDefine))
                            {
                                node = m_sfxSpeech2;
                            }
                            else
                            {
                                if (SND_FAILED(_impl.StopSFXInstance(m_sfxSpeech.instID, SoundType.UnDefine, true)))
                                {
                                    return instOut;
                                }
                                m_sfxSpeech.Reset();
                            }
                        }

                        // duck music volume
                        if (SND_SUCCEEDED(_impl.Play(sfxID, out instOut, sndType, listerner, is3d, posX, posY, posZ, maxDist, minDist, reUseInstID, pUserData, tag)))
                        {
                            // When the new speech goes to the second slot, m_sfxSpeech keeps its
                            // paused handle. ManualUpdate's restore then waits until both slots
                            // have finished.
                            node.instID = instOut;
                            node.listener = listerner;
                            if (m_autoFadeInMusicAfterSpeech)
                            {
                                if (!IsMusicFinished())
                                {
                                    // Same lowering as the file path: each bus drops to global /
                                    // scale over its duck time, and only when its current or
                                    // destination level is above that target.
                                    float volume = _impl.GetGlobalVolume(SoundType.Music) / Music_DuckScale;
                                    if (_impl.GetCurrentMusicVolume() > volume || (_impl.GetDestMusicVolume() > volume))
                                    {
                                        bool needFade;
                                        needFade = _impl.IsGlobalVolumeFaderWillFinish(SoundType.Music);
                                        _impl.FadeGlobalSoundVolume(SoundType.Music, volume, Music_DuckTime, needFade, true);
                                    }
                                }
                                if (!IsAmbientFinished())
                                {
                                    float volume = _impl.GetGlobalVolume(SoundType.Ambient) / Music_DuckScale;
                                    if (_impl.GetCurrentAmbientVolume() > volume || (_impl.GetDestAmbientVolume() > volume))
                                    {
                                        bool needFade;
                                        needFade = _impl.IsGlobalVolumeFaderWillFinish(SoundType.Ambient);
                                        _impl.FadeGlobalSoundVolume(SoundType.Ambient, volume, Ambient_DuckTime, needFade, true);
                                    }
                                }

                                {
                                    float volume = _impl.GetGlobalVolume(SoundType.Normal) / SFX_DuckScale;
                                    if (_impl.GetCurrentSFXVolume() > volume || (_impl.GetDestSFXVolume() > volume))
                                    {
                                        bool needFade;
                                        needFade = _impl.IsGlobalVolumeFaderWillFinish(SoundType.Normal);
                                        _impl.FadeGlobalSoundVolume(SoundType.Normal, volume, SFX_DuckTime, needFade, true);
                                    }
                                }
                            }

                            return instOut;
                        }
                    }
                    finally
                    {
                        __PLAY_SPEECH_CALL_FLAG__--;
                    }
                }
                break;
            case SoundType.Ambient:
                {
                    int instOut = SoundDef.UNIT_INVALID;
                    try
                    {
                        __PLAY_AMBIENT_CALL_FLAG__++;
                        if (__PLAY_AMBIENT_CALL_FLAG__ != 1)
                        {
                            return instOut;
                        }

                        if (SND_SUCCEEDED(_impl.StopSFXInstance(m_sfxAmbient.instID, SoundType.UnDefine, true)))
                        {
                            m_sfxAmbient.Reset();
                        }

                        if (SND_SUCCEEDED(_impl.Play(sfxID, out instOut, sndType, listerner, is3d, posX, posY, posZ, maxDist, minDist, reUseInstID, pUserData, tag)))
                        {
                            m_sfxAmbient.instID = instOut;
                            m_sfxAmbient.listener = listerner;
                            // Zeroed after a successful play, then faded up to the global ambient
                            // volume over 0.5 s.
                            _impl.SetCurrentAmbientVolume(0.0f);
                            _impl.FadeGlobalSoundVolume(SoundType.Ambient, _impl.GetGlobalVolume(SoundType.Ambient), Ambient_FadeInTime, false, true);
                            return instOut;
                        }
                    }
                    finally
                    {
                        __PLAY_AMBIENT_CALL_FLAG__--;
                    }
                }
                break;
        }

        return SoundDef.UNIT_INVALID;
    }
    
    /// <summary>
    /// Pauses or resumes the tracked music handle only.
    /// </summary>
    public void PauseMusic(bool pause, bool notify)
    {
        _impl.PauseSFXInstance(m_sfxMusic.instID, pause, SoundType.Music, notify);
    }

    /// <summary>
    /// The slot is emptied only when the core returns exactly OK. Any other result, including other
    /// non-negative codes, keeps the handle.
    /// </summary>
    public void StopAmbient(bool notify)
    {
        if (HSndErr.OK == _impl.StopSFXInstance(m_sfxAmbient.instID, SoundType.Ambient, notify) )
        {
            m_sfxAmbient.Reset();
        }
    }

    public void PauseAmbient( bool pause, bool notify = true)
    {
        _impl.PauseSFXInstance(m_sfxAmbient.instID, pause, SoundType.UnDefine, true);
    }

    public void StopMusic( bool notify = true)
    {
        if (HSndErr.OK == _impl.StopSFXInstance(m_sfxMusic.instID, SoundType.Music, notify))
        {
            m_sfxMusic.Reset();
        }
    }

    /// <summary>
    /// Acts on one slot only: the second speech when it is live, otherwise the first.
    /// </summary>
    public void PauseSpeech(bool pause, bool notify)
    {
        if (_impl.IsValid(m_sfxSpeech2.instID, SoundType.UnDefine))
        {
            _impl.PauseSFXInstance(m_sfxSpeech2.instID, pause, SoundType.Speech, notify);
        }
        else if (_impl.IsValid(m_sfxSpeech.instID, SoundType.UnDefine))
        {
            _impl.PauseSFXInstance(m_sfxSpeech.instID, pause, SoundType.Speech, notify);
        }
    }

    /// <summary>
    /// Stops the second speech if it is live, otherwise the first, but leaves a paused first speech
    /// alone. After a successful stop of the first speech with auto-fade on, music and ambient fade
    /// back to their global volumes over 0.5 s and the slot is emptied.
    /// </summary>
    public void StopSpeech(bool notify)
    {
        if (_impl.IsValid( m_sfxSpeech2.instID, SoundType.UnDefine ))
        {
            _impl.StopSFXInstance(m_sfxSpeech2.instID, SoundType.UnDefine, true);
        }
        else if (_impl.IsValid( m_sfxSpeech.instID, SoundType.Speech))
        {
            if (_impl.IsPause(m_sfxSpeech.instID, SoundType.Speech))
            {
                return;
            }
            if (HSndErr.OK == _impl.StopSFXInstance(m_sfxSpeech.instID, SoundType.Speech, notify))
            {
                if (m_autoFadeInMusicAfterSpeech)
                {
                    this.FadeMusicTo(_impl.GetGlobalVolume(SoundType.Music), 0.5f, false, true);
                    this.FadeAmbientTo(_impl.GetGlobalVolume(SoundType.Ambient), 0.5f, false, true);
                }
                m_sfxSpeech.Reset();
            }
        }
    }

    public bool IsPlayingSpeech()
    {
        return  !IsSpeechFinished();
    }

    /// <summary>
    /// Speech counts as finished when neither slot holds a handle that the core still reports as
    /// valid.
    /// </summary>
    public bool IsSpeechFinished()
    {
        if (_impl.IsValid( m_sfxSpeech2.instID, SoundType.UnDefine))
        {
            return false;
        }
        if (_impl.IsValid( m_sfxSpeech.instID, SoundType.UnDefine))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Besides answering, this empties the music slot once its handle is no longer valid, which
    /// changes what GetMusicHandle returns afterwards.
    /// </summary>
    public bool IsMusicFinished()
    {
        if (_impl.IsValid(m_sfxMusic.instID, SoundType.UnDefine))
        {
            return false;
        }
        m_sfxMusic.Reset();
        return true;
    }

    /// <summary>
    /// Like IsMusicFinished, this empties the ambient slot once its handle is no longer valid.
    /// </summary>
    public bool IsAmbientFinished()
    {
        if (_impl.IsValid(m_sfxAmbient.instID, SoundType.UnDefine))
        {
            return false;
        }
        m_sfxAmbient.Reset();
        return true;
    }

    public bool IsSoundFinished(int sfxInstID)
    {
        if (_impl.IsValid(sfxInstID, SoundType.UnDefine))
        {
            return false;
        }
        return true;
    }

    public void PauseAll( bool notify)
    {
        _impl.PauseSFXInstance(SoundType.UnDefine, true, notify);
    }

    public void UnPauseAll( bool notify)
    {
        _impl.PauseSFXInstance(SoundType.UnDefine, false, notify);
    }

    public bool SuspendSystem()
    {
        return _impl.Suspend() == HSndErr.OK;
    }

    public bool ResumeSystem()
    {
        return _impl.Resume() == HSndErr.OK;
    }
    
    /// <summary>
    /// types lists the types to leave running, and each other type index below SoundType.Max is
    /// paused on its own. Only the first typeNum entries are read, and a typeNum above types.Length
    /// throws. For example, types {Music} with typeNum 1 pauses every other index. A null array
    /// pauses everything in one call.
    /// </summary>
    public void PauseAllBut( SoundType[] types, int typeNum, bool notify)
    {
        if (null == types)
        {
            _impl.PauseSFXInstance(SoundType.UnDefine, true, notify);
        }
        else
        {
            bool[] maps = new bool[(uint)UniSound.SoundType.Max];
            for (int a = 0; a < typeNum; ++a)
            {
                maps[(uint)types[a]] = true;
            }

            for (int b = 0; b < (uint)UniSound.SoundType.Max; ++b)
            {
                if (!maps[b])
                {
                    _impl.PauseSFXInstance((UniSound.SoundType)b, true, notify);
                }
            }
        }
    }

    /// <summary>
    /// Mirror of PauseAllBut: resumes every type not listed, or all types when types is null.
    /// </summary>
    public void UnPauseAllBut(SoundType[] types, int typeNum, bool notify)
    {
        if (null == types)
        {
            _impl.PauseSFXInstance(SoundType.UnDefine, false, notify);
        }
        else
        {
            bool[] maps = new bool[(uint)UniSound.SoundType.Max];
            for (int a = 0; a < typeNum; ++a)
            {
                maps[(uint)types[a]] = true;
            }
            for (int b = 0; b < (uint)UniSound.SoundType.Max; ++b)
            {
                if (!maps[b])
                {
                    _impl.PauseSFXInstance((SoundType)b, false, notify);
                }
            }
        }
    }

    public void FadeGlobalSoundVolume(SoundType type, float targetVolume, float timeToFade, bool? stop, bool notify)
    {
        _impl.FadeGlobalSoundVolume(type, targetVolume, timeToFade, stop, notify);
    }

    public void SetGlobalVolume(SoundType type, float volume)
    {
        _impl.SetGlobalVolume(type, volume);
    }

    /// <summary>
    /// Returns 0 when there is no core. This per-type setting is the level the play paths fade in
    /// to and the speech restore fades back to.
    /// </summary>
    public float GetGlobalVolume(SoundType type)
    {
        if (_impl != null)
        {
            return _impl.GetGlobalVolume(type);
        }
        return 0;
    }

    /// <summary>
    /// Returns the core's result, or 1 when there is no core.
    /// </summary>
    public float SetMasterVolumeScale(float scale)
    {
        if (_impl != null)
        {
            return _impl.SetMasterVolumeScale(scale);
        }
        return 1f;
    }

    public float GetMasterVolumeScale()
    {
        if (_impl != null)
        {
            return _impl.GetMasterVolumeScale();
        }
        return 1f;
    }

    /// <summary>
    /// 直接设置背景音乐的背景音最终量为targetVolume
    /// </summary>
    /// <param name="volume">目标音量</param>
    /// <param name="second">淡化时长(秒)</param>
    /// <param name="stop">是否在淡化结束后停止播放</param>
    /// <param name="notify">是否回调 OnUniSoundSystemNotify 函数</param>
    /// <note>若正在播放背景音乐，设置立即生效。若当前没有背景音乐，则在下一个背景音乐启动时生效</note>
    /// <note>fadeoutType , fadeinType , fadeoutsecond ,fadeinsecond 不起作用</note>
    public void FadeMusicTo(float volume, float second, bool stop = false, bool notify = true)
    {
        // Bad input is dropped without a message: volume must be within 0 to 1 and second must not
        // be negative. For example, FadeMusicTo(1.2f, 1f) does nothing.
        if (volume < 0 ||
            volume > 1 ||
            second < 0)
        {
            return;
        }

        _impl.FadeGlobalSoundVolume(UniSound.SoundType.Music, volume, second, stop, notify);
    }

    /// <summary>
    /// 直接设置环境音的背景音最终量为targetVolume
    /// </summary>
    /// <param name="volume">目标音量</param>
    /// <param name="second">淡化时长(秒)</param>
    /// <param name="stop">是否在淡化结束后停止播放</param>
    /// <param name="notify">是否回调 OnUniSoundSystemNotify 函数</param>
    /// <note>若正在播放环境音，设置立即生效。若当前没有环境音，则在下一个环境音启动时生效</note>
    /// <note>fadeoutType , fadeinType , fadeoutsecond ,fadeinsecond 不起作用</note>
    public void FadeAmbientTo(float volume, float second, bool stop = false, bool notify = true)
    {
        // Same range check as FadeMusicTo, applied to the ambient bus.
        if (volume < 0 ||
            volume > 1 ||
            second < 0)
        {
            return;
        }

        _impl.FadeGlobalSoundVolume(UniSound.SoundType.Ambient, volume, second, stop, notify);
    }

    /// <summary>
    /// 直接设置音效的背景音最终量为targetVolume
    /// </summary>
    /// <param name="volume">目标音量</param>
    /// <param name="second">淡化时长(秒)</param>
    /// <param name="stop">是否在淡化结束后停止播放</param>
    /// <param name="notify">是否回调 OnUniSoundSystemNotify 函数</param>
    /// <note>若正在播放音效，设置立即生效。若当前没有音效，则在下一个音效启动时生效</note>
    /// <note>fadeoutType , fadeinType , fadeoutsecond ,fadeinsecond 不起作用</note>
    public void FadeSFXTo(float volume, float second, bool stop = false, bool notify = true)
    {
        // Same range check, applied to the effect bus (SoundType.Normal), which is the bus speech
        // lowers and ManualUpdate restores.
        if (volume < 0 ||
            volume > 1 ||
            second < 0)
        {
            return;
        }

        _impl.FadeGlobalSoundVolume(UniSound.SoundType.Normal, volume, second, stop, notify);
    }

    public void FadeSpeechTo(float volume, int second, bool stop, bool notify = true)
    {
        // second is an int here, so a speech fade cannot be given a fractional duration.
        if (volume < 0 ||
            volume > 1 ||
            second < 0)
        {
            return;
        }

        _impl.FadeGlobalSoundVolume(UniSound.SoundType.Speech, volume, second, stop, notify);
    }

    public void UpdateSFXInstancePos(int id, float x, float y, float z)
    {
        _impl.UpdateSoundInstancePosition(id, x, y, z);
    }
    /// <summary>
    /// 查询声音的句柄
    /// </summary>
    /// <param name="sfxName">声音名称</param>
    public int GetSFXID(string sfxName)
    {
        // A null or empty name returns -1 without asking the core.
        if (!string.IsNullOrEmpty(sfxName))
        {
            return _impl.GetSFXID(sfxName);
        }
        return -1;
    }

    /// <summary>
    /// 根据句柄查询声音信息
    /// </summary>
    /// <param name="id">声音句柄</param>
    public UniSound.UniSoundFX GetSFXInfo(int id)
    {
        return _impl.GetFXInfo(id);
    }

    /// <summary>
    /// 停止用句柄播放的声音
    /// </summary>
    /// <param name="sfxInstID">用 Play 返回的句柄</param>
    /// <param name="notify">是否回调 OnUniSoundSystemNotify 函数</param>
    public void StopSound(int sfxInstID, bool notify = true)
    {
        _impl.StopSFXInstance(sfxInstID, SoundType.UnDefine, notify);
    }

    /// <summary>
    /// 用句柄暂停或启动声音
    /// </summary>
    /// <param name="sfxInstID">用 Play 返回的句柄</param>
    /// <param name="pause">暂停或启动</param>
    /// <param name="notify">是否回调 OnUniSoundSystemNotify 函数</param>
    public void Pause(int sfxInstID, bool pause, bool notify = true)
    {
        _impl.PauseSFXInstance(sfxInstID, pause, SoundType.UnDefine, notify);
    }

    /// <summary>
    /// Reads the list straight from the registered bank, so a bank must exist.
    /// </summary>
    public System.Collections.Generic.List<UniSound.UniSoundFX> GetSFXList()
    {
        return _impl.GetSFXBank().GetSFXList();
    }

    public UniSound.SoundFXInstance FindInstInfo(int id)
    {
        return _impl.FindSFXInstance(id, SoundType.UnDefine);
    }

    public void EnableAutoFade(bool enable)
    {
        m_autoFadeInMusicAfterSpeech = enable;
    }

    public bool IsAutoFadeEnable()
    {
        return m_autoFadeInMusicAfterSpeech;
    }

    /// <summary>
    /// A negative argument selects its default (0.2 s or scale 4). For example, SetSFXDuckScale(-1,
    /// 2) keeps 0.2 s and lowers effects to half their global volume. The values are static and
    /// take effect at the next speech start or restore.
    /// </summary>
    public void SetSFXDuckScale(float fadeTime, float scale)
    {
        if (fadeTime < 0)
        {
            fadeTime = SFX_Default_DuckEndTime;
        }
        if (scale < 0)
        {
            scale = SFX_Default_DuckScale;
        }

        SFX_DuckScale = scale;
        SFX_DuckEndTime = fadeTime;
    }

    /// <summary>
    /// Returns an empty string when the handle or its bank entry is unknown.
    /// </summary>
    public string GetCurrentPlayingSFXName(int instId)
    {
        string name = string.Empty;
        UniSound.SoundFXInstance instanceInfo = _impl.FindSFXInstance(instId, SoundType.UnDefine);
        if (instanceInfo != null)
        {
            UniSoundFX fx = _impl.GetSFXBank().GetSoundFX(instanceInfo.m_soundFXId);
            if (fx != null)
            {
                name = fx.sfxName;
            }
        }

        return name;
    }

    /// <summary>
    /// Returns -1 when the handle is unknown.
    /// </summary>
    public int GetCurrentPlayingSFXId(int instId)
    {
        int id = -1;
        UniSound.SoundFXInstance instanceInfo = _impl.FindSFXInstance(instId, SoundType.UnDefine);
        if (instanceInfo != null)
        {
            return instanceInfo.m_soundFXId;
        }

        return id;
    }

    /// <summary>
    /// The GetXVolume methods return the per-type global settings. The GetCurrentXVolume methods
    /// below return the core's current level for the type, which is what the lowering code compares
    /// against its target.
    /// </summary>
    public float GetMusicVolume()
    {
        return _impl.GetGlobalVolume(UniSound.SoundType.Music);
    }
    public float GetAmbientVolume()
    {
        return _impl.GetGlobalVolume(UniSound.SoundType.Ambient);
    }

    public float GetSFXVolume()
    {
        return _impl.GetGlobalVolume(UniSound.SoundType.Normal);
    }
    public float GetSpeechVolume()
    {
        return _impl.GetGlobalVolume(UniSound.SoundType.Speech);

    }

    public float GetCurrentMusicVolume()
    {
        return _impl.GetCurrentVolume(UniSound.SoundType.Music);
    }

    public float GetCurrentAmbientVolume()
    {
        return _impl.GetCurrentVolume(UniSound.SoundType.Ambient);
    }

    public float GetCurrentSFXVolume()
    {
        return _impl.GetCurrentVolume(UniSound.SoundType.Normal);
    }

    public float GetCurrentSpeechVolume()
    {
        return _impl.GetCurrentVolume(UniSound.SoundType.Speech);
    }

    public bool IsMusicFading()
    {
        return _impl.IsFading(UniSound.SoundType.Music);
    }

    public bool IsAmbientFading()
    {
        return _impl.IsFading(UniSound.SoundType.Ambient);
    }

    public bool IsSFXFading()
    {
        return _impl.IsFading(UniSound.SoundType.Normal);
    }

    public bool IsSpeechFading()
    {
        return _impl.IsFading(UniSound.SoundType.Speech);
    }

    public bool IsMusicFadeOut()
    {
        return _impl.IsFadeOut(UniSound.SoundType.Music);
    }

    public bool IsAmbientFadeOut()
    {
        return _impl.IsFadeOut(UniSound.SoundType.Ambient);
    }

    public bool IsSFXFadeOut()
    {
        return _impl.IsFadeOut(UniSound.SoundType.Normal);
    }

    public bool IsSpeechFadeOut()
    {
        return _impl.IsFadeOut(UniSound.SoundType.Speech);
    }

    public void Dump()
    {
        _impl.Dump();
    }
    #endregion impl

    #region
    private void SoundFXListener(SoundFXInstance sfxInstance, SFXCallbackMsgType type, SoundFXNotifyInfo extraInfo)
    {
        ULogFile.sharedInstance.Log(type.ToString());
    }

    /// <summary>
    /// Removes in constant time by moving the last element into index and dropping the tail, so
    /// order changes. last must be the list's final index. For example, [A,B,C] with index 0
    /// becomes [C,B].
    /// </summary>
    private static void RemoveAt(List<PostSFXNode> list, int index, int last)
    {
        if (last != index)
        {
            list[index] = list[last];
        }
        list.RemoveAt(last);
    }


    /// <summary>
    /// Per-frame update, fed the smoothed delta by LateUpdate. In order, it advances the core,
    /// checks the speech restore, runs the delayed-effect queue, then moves the listener.
    /// </summary>
    public void ManualUpdate(float deltaTime)
    {
        if (_impl != null)
        {
            _impl.Update(deltaTime);
            // The restore runs once per speech. It needs auto-fade on and a first-slot handle set,
            // and it resets that handle when both slots are finished, so later frames skip it.
            // Music and ambient come back over 1 s, and effects over SFX_DuckEndTime (0.2 s by
            // default).
            if (m_autoFadeInMusicAfterSpeech
                && m_sfxSpeech.instID != UniSound.SoundDef.UNIT_INVALID)
            {
                if (IsSpeechFinished())
                {
                    m_sfxSpeech.Reset();

                    this.FadeMusicTo(_impl.GetGlobalVolume(SoundType.Music), UniSoundSystem.Music_DuckEndTime, false, true);
                    this.FadeAmbientTo(_impl.GetGlobalVolume(SoundType.Ambient), UniSoundSystem.Ambient_DuckEndTime, false, true);
                    this.FadeSFXTo(_impl.GetGlobalVolume(SoundType.Normal), UniSoundSystem.SFX_DuckEndTime, false, true);
                }
            }

            if (_PostSFXNodeList != null)
            {
                // count and i are managed by hand. After a removal the former last entry sits at
                // i, and it is examined next because i does not advance. For example, delays [0,
                // 0.3, 0]: index 0 plays and takes the last 0, which also plays, leaving [0.3] to
                // count down.
                int count = _PostSFXNodeList.Count;              
                for( int i = 0; i < count; )
                {
                    PostSFXNode node = _PostSFXNodeList[i];
                    if (node.delayTime <= 0)
                    {
                        // Queued effects play through the id-based Play3DSFX with fixed distances,
                        // min 10 and max 20, and face the same loop and type checks. An effect it
                        // refuses is still removed from the queue.
                        Play3DSFX(node.soundId, node.pos.x, node.pos.y, node.pos.z, 10.0f, 20.0f, node.tag);
                        RemoveAt(_PostSFXNodeList, i, count -1);
                        --count;
                    }
                    else
                    {
                        // The delay drops by deltaTime times speedScale. For example, a 0.5 s
                        // delay with speedScale 2 and a 1/60 s step loses about 0.033 per frame
                        // and reaches zero after about 15 frames. The effect plays on the update
                        // after that, because the check comes before the decrement.
                        node.delayTime = node.delayTime - deltaTime * node.speedScale;
                        _PostSFXNodeList[i] = node;
                        ++i;
                    }
                }
            }

            // The listener copies the main camera's position and rotation, so 3D sounds are heard
            // from the camera's point of view. With no main camera it stays where it was.
            Camera camera = Camera.main;
            if (camera != null)
            {
                Transform t = camera.transform;
                Transform lt = _listener.transform;

                lt.position = t.position;
                lt.rotation = t.rotation;                 
            }
        }
    }

    /// <summary>
    /// Restarts the music crossfade coroutine and returns true in every case. The new music only
    /// starts after fadeTime.
    /// </summary>
    public bool CrossFadeMusic(string name, float fadeTime = UniSoundSystem.Music_FadeOutTime, bool notify = true)
    {
        this.StopCoroutine("_CrossFadeMusic");
        this.StartCoroutine(this._CrossFadeMusic(name, fadeTime, notify));
        return true;
    }

    /// <summary>
    /// Ambient version of CrossFadeMusic, with a 0.3 s default. It returns true in every case.
    /// </summary>
    public bool CrossFadeAmbient(string name, float fadeTime = 0.3f, bool notify = true)
    {
        this.StopCoroutine("_CrossFadeAmbient");
        this.StartCoroutine(this._CrossFadeAmbient(name, fadeTime, notify));
        return true;
    }

    /// <summary>
    /// Fades the current music to zero, waits fadeTime, stops it and then plays name. A new
    /// CrossFadeMusic call stops this coroutine by name first, and the finally block clears the
    /// flag even then.
    /// </summary>
    IEnumerator _CrossFadeMusic(string name, float fadeTime, bool notify)
    {
        try
        {
            {
                // Waiting the same fadeTime as the fade stops the old music once its bus has
                // reached zero. The new music's Play branch then fades the bus from zero to the
                // global music volume over 1 s.
                FadeMusicTo(0, fadeTime, false, notify);
                yield return new WaitForSeconds(fadeTime);
                StopMusic(notify);
            }
            
            {
                PlayMusic(name);
                yield break;
            }
        }
        finally
        {
            m_musicCrossFading = false;
        }
    }

    /// <summary>
    /// fadeTime = Ambient_FadeOutTime in default if ignored. 0.3s
    /// </summary>
    IEnumerator _CrossFadeAmbient(string name, float fadeTime, bool notify)
    {
        try
        {
            {
                // Same sequence for ambient. The new track fades in over Ambient_FadeInTime (0.5
                // s).
                FadeAmbientTo(0, fadeTime, false, notify);
                yield return new WaitForSeconds(fadeTime);
                StopAmbient(notify);
            }
            
            {
                PlayAmbient(name);
                yield break;
            }
        }
        finally
        {
            m_ambientCrossFading = false;
        }
    }


    /// <summary>
    /// False when there is no core; otherwise the core decides by name.
    /// </summary>
    public bool IsSFXPlaying(string sfxName)
    {
        return _impl != null && _impl.IsPlaying(sfxName);
    }

    /// <summary>
    /// Queues a 3D effect to play after delay seconds of scaled time. An empty name, a muted system
    /// or an unknown name returns false and queues nothing. A delay of 0 still waits for the next
    /// ManualUpdate.
    /// </summary>
    public bool PostSFX3d(string name, ref UnityEngine.Vector3 pos, float delay=0.0f, float speedScale = 1.0f, uint tag =0U)
    {
        if (string.IsNullOrEmpty(name)) return false;
        if (m_muteEnable)
        {
            return false;
        }
        int id = GetSFXID(name);
        PostSFXNode node = new PostSFXNode();
        node.soundId = id;
        node.pos = pos;
        node.delayTime = delay;
        node.speedScale = speedScale;
        node.tag = tag;
        if (node.soundId == SoundDef.UNIT_INVALID) return false;
         _PostSFXNodeList.Add(node);
        return true;
    }

    /// <summary>
    /// Id overload. The tag stays 0, and the id is checked only against UNIT_INVALID, not against
    /// the bank.
    /// </summary>
    public bool PostSFX3d(int id, ref UnityEngine.Vector3 pos, float delay = 0.0f, float speedScale = 1.0f)
    {
        if (m_muteEnable)
        {
            return false;
        }

        PostSFXNode node = new PostSFXNode();
        node.soundId = id;
        node.pos = pos;
        node.delayTime = delay;
        node.speedScale = speedScale;

        if (node.soundId == SoundDef.UNIT_INVALID) return false;
        _PostSFXNodeList.Add(node);
        return true;
    }

    public uint GetTaggedItemCount(uint tag)
    {
        return (_impl == null) ? 0 : _impl.GetTaggedItemCount(tag);
    }

    /// <summary>
    /// Snapshots the core state for the types in mask and returns the block as an opaque object. It
    /// returns null when there is no core, when the capture is not OK, or when the core throws; the
    /// exception is swallowed.
    /// </summary>
    public object Capture(SystemStateType mask = SystemStateType.All)
    {
        if (_impl != null)
        {
            UniSoundSystemCore.SystemStateBlock block = _impl.AllocStateBlock();
            try
            {
                if (_impl.Capture(block, mask) == HSndErr.OK)
                    return block;
            }
            catch (Exception)
            {
            }
        }
        return null;
    }

    /// <summary>
    /// Accepts only a block that Capture returned. Anything else, including null, is ignored, and
    /// so are exceptions from the core.
    /// </summary>
    public void Apply(object state)
    {
        if (_impl != null)
        {
            UniSoundSystemCore.SystemStateBlock block = state as UniSoundSystemCore.SystemStateBlock;
            if (block != null)
            {
                try
                {
                    _impl.Apply(block);
                }
                catch (Exception)
                {
                }
            }
        }
    }
    #endregion

    // debug
    void OnGUI()
    {
        if (_impl == null) return;
    }
}
