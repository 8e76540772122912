/*
 * Loads a cutscene from a Lua data file under the asset root and prepares it for playback. Load
 * parses the file and builds the actor hierarchy; Update then advances a loading state machine one
 * stage per frame (actors, external VFX, external sounds, sequencer) until the state is Succeeded
 * or Failed. Play or PlayToEnd only start the sequencer once the state is Succeeded. The
 * sequencer's start event freezes the player, hides the scene camera, captures sound state and
 * opens a skip panel; stop and finish events undo this and fire the onFinished handlers once.
 * LoadAndPlayToEnd chains load, play and unload in a coroutine with time limits.
 */
namespace PelnoTra
{
    using Common;
    using NewMission;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using UniLua;
    using UniLuax;
    using LuaTable = UniLuax.LuaTable;
    using PelroTo;
    using UniSound;
    using UnityEngine;
    using JaltaVan;

    /// <summary>
    /// With this attribute Unity also calls Update outside play mode in the editor, so the loading
    /// state machine can advance there as well.
    /// </summary>
    [ExecuteInEditMode]
    public class USCutscene : UniSingleton<USCutscene>
    {
        /// <summary>
        /// Limit in seconds, checked by _LoadingTimeOver against wall-clock time since Load. Once
        /// it is exceeded, Update forces any earlier stage straight to Sequencer.
        /// </summary>
        private const int MaxLoadingTime = 20;
        /// <summary>
        /// Handlers are invoked and then cleared by _OnFinished or by Unload, so each subscription
        /// fires at most once. Load calls Unload first, which fires any handler still pending, so
        /// subscribe after Load returns.
        /// </summary>
        public event System.Action onFinished
        {
            add { m_onFinished += value; }
            remove { m_onFinished -= value; }
        }

        /// <summary>
        /// Created by _PreLoadActorsRoot from the data table; its GameObject is destroyed in
        /// Unload.
        /// </summary>
        private USSeqActorRoot m_actorRoot;
        /// <summary>
        /// Built in the Sequencer stage of Update; its playback events are hooked there, and its
        /// GameObject is destroyed in Unload.
        /// </summary>
        private USSequencer m_sequencer;
        private string m_sourceFileName = string.Empty;
        /// <summary>
        /// One entry for each camera under the actor root, recording its activeSelf at load time so
        /// _ResetCamera can restore it. It stays null when the root has no cameras.
        /// </summary>
        private List<CameraInfo> m_cameras;
        /// <summary>
        /// Holds the VFX instances kept alive for playback. The reference also serves as a load
        /// token: _WaitForVFX_Then compares it with its own list and stops if Unload or a newer
        /// load has replaced it.
        /// </summary>
        private List<Transform> m_vfxCache;
        /// <summary>
        /// Parent for the cached VFX instances; it is created inactive in OnInitialize, so its
        /// children do not show.
        /// </summary>
        private Transform m_vfxCacheRoot;
        private DateTime m_beginLoadTime = DateTime.Now;
        /// <summary>
        /// Parsed cutscene table, kept from Load until _LoadSequencer disposes it. Both
        /// _PreLoadActorsRoot and _LoadSequencer read from it.
        /// </summary>
        private LuaTable m_data;
        /// <summary>
        /// Holds the "music", "ambient" and "autoAttack" keys from before playback. The presence of
        /// "autoAttack" marks that the status has already been saved.
        /// </summary>
        private DataTable m_savedPlayerStatus = new DataTable();
        /// <summary>
        /// Sound system state captured when playback starts, applied back and cleared in
        /// _OnFinished.
        /// </summary>
        private object m_soundCaptureInfo;
        // 动画播完之后不会停止，所以需要m_finished这个flag
        private bool m_finished = false;
        /// <summary>
        /// Set by _Play; when true, _OnFinished ends by calling Unload.
        /// </summary>
        private bool m_destroyWhenFinished = false;
        /// <summary>
        /// Passed to the cutscene panel's EnableSkip when playback starts.
        /// </summary>
        private bool m_skipAble = true;
        private System.Action m_onFinished;

        /// <summary>
        /// Pairs a cutscene camera with the active flag it had before _PreLoadActorsRoot
        /// deactivated it.
        /// </summary>
        class CameraInfo
        {
            internal Camera camera;
            internal bool activeSelf;
        }

        /// <summary>
        /// The order of the values matters: Update's timeout compares numerically, forcing any
        /// state above None and below Sequencer (including Wait) to Sequencer. Wait is set while
        /// the VFX coroutine runs, and the coroutine moves the state on.
        /// </summary>
        public enum LoadingStatus
        {
            Failed = -1,
            None = 0,
            Actors = 1,
            VFX = 2,
            SFX = 3,
            Wait = 4,
            Sequencer = 5,
            Succeeded = 6,
        }

        LoadingStatus m_state = LoadingStatus.None;

        /// <summary>
        /// Load reads "&lt;ROOT&gt;/&lt;name&gt;.lua".
        /// </summary>
        public static string ROOT
        {
            get { return FileUtils.GetAssetRoot() + "/Cutscene"; }
        }

        /// <summary>
        /// Anchored at the start; captures "map" plus digits after the "Sequence_" prefix, e.g.
        /// "Sequence_map12_intro" yields "map12".
        /// </summary>
        static Regex FileNamePattern = new Regex(@"^Sequence_(map\d+)");
        /// <summary>
        /// Returns the captured map part, or an empty string for null or empty input or when there
        /// is no match.
        /// </summary>
        public static string ParseLevelName(string seqName)
        {
            if (!string.IsNullOrEmpty(seqName))
            {
                Match mc = FileNamePattern.Match(seqName);
                if (mc != null && mc.Success && mc.Groups.Count > 1)
                {
                    return mc.Groups[1].Value;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// False when the sequence name carries no map part, or when the loaded Unity level is
        /// unnamed or differs from it.
        /// </summary>
        public static bool IsMatchCurrentLevel(string seqName)
        {
            string mapName = ParseLevelName(seqName);
            if (string.IsNullOrEmpty(mapName))
            {
                return false;
            }
            string currentLevelName = Application.loadedLevelName;
            if (!string.IsNullOrEmpty(currentLevelName)
                && mapName == currentLevelName)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The record is one PlayerPrefs string for each role id, under
        /// "&lt;roleId&gt;-EnterCutscene", holding comma-separated names. The check is a substring
        /// test on that whole stored string.
        /// </summary>
        public static bool HasPlayedTheFirstEnterCutscene(string cutsceneName)
        {
            string key = string.Format("{0}-EnterCutscene", LPersistentData.lpRoleId);
            if (PlayerPrefs.HasKey(key))
            {
                string saved = PlayerPrefs.GetString(key);
                if (saved.Contains(cutsceneName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true only when appending to an existing record, e.g. "c1" plus "c2" becomes
        /// "c1,c2". When the key does not exist yet, it stores the name alone but returns false. It
        /// also returns false if the name is already present, without writing.
        /// </summary>
        public static bool MarkTheFirstEnterCutsceneAsPlayed(string cutsceneName)
        {
            string key = string.Format("{0}-EnterCutscene", LPersistentData.lpRoleId);
            if (PlayerPrefs.HasKey(key))
            {
                string saved = PlayerPrefs.GetString(key);
                if (!saved.Contains(cutsceneName))
                {
                    saved = string.Format("{0},{1}", saved, cutsceneName);
                    PlayerPrefs.SetString(key, saved);
                    PlayerPrefs.Save();
                    return true;
                }
            }
            else
            {
                PlayerPrefs.SetString(key, cutsceneName);
                PlayerPrefs.Save();
            }
            return false;
        }

        /// <summary>
        /// Deletes the current role's record if present; the return value is always false.
        /// </summary>
        public static bool ClearCutscenePlayRecord()
        {
            string key = string.Format("{0}-EnterCutscene", LPersistentData.lpRoleId);
            if (PlayerPrefs.HasKey(key))
            {
                PlayerPrefs.DeleteKey(key);
            }
            return false;
        }

        #region UniSingleton

        /// <summary>
        /// The cache root is deactivated before being parented under this object, so VFX cached
        /// later never appear in the scene.
        /// </summary>
        protected override void OnInitialize()
        {
            GameObject go = new GameObject("[VFX_Cache]");
            go.SetActive(false);
            m_vfxCacheRoot = go.transform;
            m_vfxCacheRoot.parent = this.transform;
        }

        /// <summary>
        /// Tears down any loaded cutscene when the singleton shuts down.
        /// </summary>
        protected override void OnUninitialize()
        {
            this.Unload();
        }

        #endregion // UniSingleton

        public LoadingStatus loadingStatus
        {
            get { return m_state; }
        }

        public string sourceFileName
        {
            get { return m_sourceFileName; }
        }

        /// <summary>
        /// True only for the intermediate stages Actors, VFX, SFX, Wait and Sequencer while an
        /// actor root exists. _LoadAndPlayToEnd polls this, and Update uses it to decide whether
        /// the timeout applies.
        /// </summary>
        public bool isLoading
        {
			get { return (m_actorRoot != null && m_state != LoadingStatus.Succeeded && m_state != LoadingStatus.None && m_state != LoadingStatus.Failed); }
        }

        public bool isLoaded
        {
            get { return (m_sequencer != null && m_actorRoot != null && m_state == LoadingStatus.Succeeded); }
        }

        /// <summary>
        /// Reflects the sequencer's own playing flag; it is false whenever nothing is loaded.
        /// </summary>
        public bool isPlaying
        {
            get { return (m_sequencer != null && m_actorRoot != null && m_sequencer.IsPlaying); }
        }

        /// <summary>
        /// Deserializes the sequencer from m_data. The finally block disposes and nulls m_data in
        /// every case, so this can build a sequencer only once per Load. An exception sets Failed,
        /// and the false return also leads Update to Failed.
        /// </summary>
        private bool _LoadSequencer()
        {
            ULogFile.sharedInstance.Log("USCutscene.LoadSequencer");
            if (this.m_data != null)
            {
                try
                {
                    m_sequencer = USSequencer_Deserializer.Deserialize(this.m_data);                 
                }
                catch
                {
                    m_state = LoadingStatus.Failed;
                }
                finally
                {
                    this.m_data.Dispose();
                    this.m_data = null;
                }
            }

            return (m_sequencer != null);
        }

        /// <summary>
        /// Converts m_data to a stack table, takes its "USSeqActorRoot" entry, deserializes the
        /// actor root and starts loading its actors. It returns true and sets the state to Actors
        /// on success. When the data is missing or deserialization yields null, it returns false
        /// and leaves the state at None, so Update then disables the component.
        /// </summary>
        private bool _PreLoadActorsRoot()
        {
            ULogFile.sharedInstance.Log("PreLoadActorsRoot");
            if (this.m_data != null)
            {
                // Stack tables must be removed after use; the nested finally blocks remove
                // rootInfo and data even when deserialization throws.
                LuaTinker.Table data = this.m_data.ToStackTable();
                try
                {
                    LuaTinker.Table rootInfo = LuaSerializer.TableToStack(data.Get("USSeqActorRoot", (LuaTable)null));
                    if (rootInfo != null)
                    {
                        try
                        {
                            ULogFile.sharedInstance.Log("USSeqActorRoot.Deserialize");
                            this.m_actorRoot = USSeqActorRoot.Deserialize(rootInfo);
                            if (this.m_actorRoot != null)
                            {
                                this.m_actorRoot.LoadActors();
                                ULogFile.sharedInstance.Log("USSeqActorRoot.InitCamerasInfo");
                                // Cleared first so a root without cameras does not keep a list
                                // from an earlier load.
                                m_cameras = null;
                                var cameras = UnityUtils.GetComponentsInChildren<Camera>(this.m_actorRoot.transform);
                                if (cameras != null && cameras.Length > 0)
                                {
                                    m_cameras = new List<CameraInfo>(cameras.Length);
                                    for (int i = 0; i < cameras.Length; ++i)
                                    {
                                        CameraInfo info = new CameraInfo();
                                        info.camera = cameras[i];
                                        info.activeSelf = cameras[i].gameObject.activeSelf;
                                        m_cameras.Add(info);
                                        // Every cutscene camera starts inactive; _Play later
                                        // activates either the first observer keyframe's camera or
                                        // the recorded states. Its tag, layer and culling mask are
                                        // switched to the cutscene settings.
                                        cameras[i].gameObject.SetActive(false);
                                        cameras[i].gameObject.tag = "MainCamera";
                                        // to avoid light issue, you know...
                                        cameras[i].gameObject.layer = LayerUtils.CutsceneActor;
                                        cameras[i].cullingMask = LayerUtils.CutsceneCameraCullingMask;
                                    }
                                }
                                m_state = LoadingStatus.Actors;
                                return true;
                            }
                        }
                        finally
                        {
                            rootInfo.Remove();
                        }
                    }
                }
                finally
                {
                    data.Remove();
                }
            }
            return false;
        }

        /// <summary>
        /// Scans the timeline containers for an observer timeline and, within it, a keyframe at
        /// time zero (below 0.001) that has a camera. It activates that camera and returns it. The
        /// break means only the first observer timeline of each container is examined before moving
        /// on to the next container. It returns null when nothing matches.
        /// </summary>
        private Camera _FixObserverAtFirstEvent()
        {
            if (this.m_sequencer != null)
            {
                USTimelineContainer[] timelines = this.m_sequencer.TimelineContainers;
                if (timelines != null && timelines.Length > 0)
                {
                    for (int i = 0; i < timelines.Length; ++i)
                    {
                        USTimelineBase[] actions = timelines[i].Timelines;
                        if (actions != null && actions.Length > 0)
                        {
                            for (int j = 0; j < actions.Length; ++j)
                            {
                                var action = actions[j];
                                USTimelineObserver ab = action as USTimelineObserver;
                                if (ab != null)
                                {
                                    var keyframes = ab.observerKeyframes;
                                    if (keyframes != null)
                                    {
                                        for (int k = 0; k < keyframes.Count; ++k)
                                        {
                                            var kf = keyframes[k];
                                            if (kf != null && kf.FireTime < 0.001f && kf.KeyframeCamera != null)
                                            {
                                                kf.KeyframeCamera.gameObject.SetActive(true);
                                                return kf.KeyframeCamera;
                                            }
                                        }
                                    }
                                    break; // only for AB
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Restores each recorded camera to its load-time active flag, skipping the excluded
        /// camera. Destroyed cameras compare equal to null under Unity's operator and are skipped
        /// too.
        /// </summary>
        private void _ResetCamera(Camera exclude = null)
        {
            if (m_cameras != null)
            {
                for (int i = 0; i < m_cameras.Count; ++i)
                {
                    var cam = m_cameras[i].camera;
                    if (cam == null || (exclude != null && exclude == cam))
                    {
                        continue;
                    }
                    if (cam != null)
                    {
                        cam.gameObject.SetActive(m_cameras[i].activeSelf);
                    }
                }
            }
        }

        /// <summary>
        /// Deactivates every recorded camera except the excluded one.
        /// </summary>
        private void _HideAllCameras(Camera exclude = null)
        {
            if (m_cameras != null)
            {
                for (int i = 0; i < m_cameras.Count; ++i)
                {
                    var cam = m_cameras[i].camera;
                    if (cam == null || (exclude != null && exclude == cam))
                    {
                        continue;
                    }
                    if (cam != null)
                    {
                        cam.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Runs only once loading has Succeeded. It stops any playback in progress, then picks
        /// cameras: if a camera sits at the first observer keyframe, it alone stays active;
        /// otherwise all cameras return to their recorded states. Playback then restarts from time
        /// zero. An exception marks the cutscene finished, so the controls become no-ops.
        /// </summary>
        private void _Play(bool destroyWhenFinished, bool skipAble = true)
        {
            ULogFile.sharedInstance.Log("USSeqActorRoot.Play( destroyWhenFinished = {0} )", destroyWhenFinished);
            if (m_state == LoadingStatus.Succeeded
                && m_sequencer != null)
            {
                try
                {
                    if (m_sequencer.IsPlaying)
                    {
                        m_sequencer.Stop();
                    }
                    var cam = _FixObserverAtFirstEvent();
                    if (cam != null)
                    {
                        _HideAllCameras(cam);
                    }
                    else
                    {
                        _ResetCamera();
                    }
                    this.m_skipAble = skipAble;
                    this.m_finished = false;
                    ULogFile.sharedInstance.Log("Sequencer.Play");
                    m_sequencer.RunningTime = 0.0f;
                    m_sequencer.Play();
                    m_destroyWhenFinished = destroyWhenFinished;
                }
                catch (Exception ex)
                {
                    m_finished = true;
                    ULogFile.sharedInstance.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Coroutine started by Update's VFX stage while the state is Wait. For each path it
        /// ensures the effect is pooled, then instantiates the prefab under the hidden cache root
        /// so it stays loaded during playback. It advances to the next state only if every entry
        /// was counted and the state is still Wait.
        /// </summary>
        private IEnumerator _WaitForVFX_Then(LoadingStatus next)
        {
            int loaded = 0;
            int total = 0;
            VFXManager vm = Singleton<VFXManager>.Instance;
            var vfxList = m_actorRoot.m_externalVFXs;
            if (vfxList != null)
            {
                total = vfxList.Count;
                var cache = new List<Transform>();
                m_vfxCache = cache;
                for (int i = 0; i < vfxList.Count; ++i)
                {
                    if (!string.IsNullOrEmpty(vfxList[i]))
                    {
                        string path = VFXManager.FixPath(vfxList[i], true);
                        if (vm.ExistsInPoolWithFullPath(path))
                        {
                            ++loaded;
                        }
                        else
                        {
                            uint asyncGUID = 0;
                            bool isAsync = false;
                            System.Action<VFXffect> f = delegate(VFXffect vfx)
                                {
                                    if (isAsync)
                                    {
                                    }
                                };
                            // A zero GUID means no async request was started; the entry then
                            // counts only if the effect is already pooled.
                            asyncGUID = vm.AsyncRequireLoad(path, f, false, AssetLoadOption.LoadPrefabOnly);
                            if (asyncGUID != 0)
                            {
                                isAsync = true;
                                float start = Time.realtimeSinceStartup;
                                while (true)
                                {
                                    // Each file gets five seconds of real time, which time scale
                                    // does not affect. A timed-out file is still counted, so one
                                    // missing effect cannot hold the state at Wait.
                                    if (Time.realtimeSinceStartup - start > 5.0f)
                                    {
                                        ULogFile.sharedInstance.Log("USCutscene preload vfx time over: {0}", path);
                                        ++loaded;
                                        break;
                                    }
                                    yield return new WaitForEndOfFrame();
                                    if (vm.ExistsInPoolWithFullPath(path))
                                    {
                                        ++loaded;
                                        break;
                                    }
                                }
                            }
                            else if (vm.ExistsInPoolWithFullPath(path))
                            {
                                ++loaded;
                            }
                        }
                        // If Unload or a newer load has replaced m_vfxCache after the yield, this
                        // coroutine belongs to a stale load and stops without touching the cache
                        // or the state.
                        if (m_vfxCache != cache)
                        {
                            yield break;
                        }
                        Transform tm = vm.LoadPrefab(path, false, false, null, null, true);
                        if (tm != null)
                        {
                            tm.parent = m_vfxCacheRoot;
                            m_vfxCache.Add(tm);
                        }
                    }
                    else
                    {
                        ++loaded;
                    }
                }
            }
            // An entry is left uncounted only when no async request starts and the effect is not
            // pooled. The state then stays Wait until Update's timeout forces Sequencer. The Wait
            // check also keeps a reset or forced state from being overwritten.
            if (loaded == total && m_state == LoadingStatus.Wait)
            {
                m_state = next;
            }
        }

        /// <summary>
        /// Starts a new load. It unloads first, resets the state, enables the component so Update
        /// runs, and turns off the sound buffer GC, which Unload turns back on. The file is read
        /// and parsed synchronously, and the actor root is built right away; the remaining stages
        /// run in Update. The Lua stack top is restored in every case.
        /// </summary>
        public bool Load(string name)
        {
            Unload();

            this.m_state = LoadingStatus.None;
            this.m_sourceFileName = name;
            this.enabled = true;
            m_savedPlayerStatus.Clear();

            this.m_beginLoadTime = DateTime.Now;
            string fileName = string.Format("{0}/{1}.lua", ROOT, name);
            ULogFile.sharedInstance.Log("Load cutscene: {0}", fileName);
            UniSoundBufferEx.SetGCEnabled(false);
            if (!string.IsNullOrEmpty(fileName))
            {
                ILuaState ls = LuaDatabase.sharedInstance.GetLuaState();
                int top = ls.GetTop();
                try
                {
                    string data = System.IO.File.ReadAllText(fileName);
                    if (!string.IsNullOrEmpty(data))
                    {
                        m_data = LuaDatabase.sharedInstance.DeserializeTable(data);

                        _PreLoadActorsRoot();
                        // Returns true whenever the table parsed, even if _PreLoadActorsRoot
                        // failed; in that case the state stays None.
                        return (m_data != null);
                    }
                }
                catch (System.Exception ex)
                {
                    // The Unload that follows resets the state to None, so the component still
                    // ends up disabled by the next Update.
                    this.m_state = LoadingStatus.Failed;
                    ULogFile.sharedInstance.LogError("Load cutscene failed: {0}", ex.ToString());
                    Unload();
                }
                finally
                {
                    ls.SetTop(top);
                }
            }
            return false;
        }

        /// <summary>
        /// Returns to the empty state. It unloads cached VFX instances, invokes and clears pending
        /// onFinished handlers, clears the saved status, and destroys the sequencer and actor root
        /// objects. It also disposes the data table and drops the camera list. Nulling m_vfxCache
        /// makes any running VFX coroutine stop. Errors are logged, not rethrown.
        /// </summary>
        public void Unload()
        {
            try
            {
                this.m_state = LoadingStatus.None;
                UniSoundBufferEx.SetGCEnabled(true);
                if (this.m_vfxCache != null)
                {
                    var vm = Singleton<VFXManager>.Instance;
                    if (vm != null)
                    {
                        for (int i = 0; i < m_vfxCache.Count; ++i)
                        {
                            var tf = m_vfxCache[i];
                            if (tf != null)
                            {
                                vm.UnloadPrefab(ref tf);
                            }
                        }
                    }
                    m_vfxCache = null;
                }
                if (this.m_onFinished != null)
                {
                    this.m_onFinished();
                    this.m_onFinished = null;
                }
                if (this.m_savedPlayerStatus != null)
                {
                    this.m_savedPlayerStatus.Clear();
                }
                m_destroyWhenFinished = false;
                if (m_sequencer != null)
                {
                    UnityUtils.DestroyObject(m_sequencer.gameObject);
                    m_sequencer = null;
                }
                if (m_actorRoot != null)
                {
                    UnityUtils.DestroyObject(m_actorRoot.gameObject);
                    m_actorRoot = null;
                }
                if (m_data != null)
                {
                    m_data.Dispose();
                    m_data = null;
                }
                m_cameras = null;
            }
            catch (Exception ex)
            {
                ULogFile.sharedInstance.LogException(ex);
            }
        }

        /// <summary>
        /// For example, a load begun 20.5 seconds ago gives true.
        /// </summary>
        bool _LoadingTimeOver()
        {
            TimeSpan ts = DateTime.Now - m_beginLoadTime;
            return (ts.TotalSeconds > MaxLoadingTime);
        }

        /// <summary>
        /// Advances at most one loading stage per frame. Actors waits until GetLoadingCount returns
        /// false. VFX either starts the wait coroutine or moves on when there are no external
        /// effects. SFX stays until every named sound is fully loaded. Sequencer builds the
        /// sequencer and hooks its events.
        /// </summary>
        void Update()
        {
            LoadingStatus prevStatus = m_state;
            try
            {
                switch (m_state)
                {
                    case LoadingStatus.Actors:
                        {
                            if (m_actorRoot != null)
                            {
                                if (!m_actorRoot.GetLoadingCount())
                                {
                                    this.m_state = LoadingStatus.VFX;
                                }
                            }
                            else
                            {
                                this.m_state = LoadingStatus.Failed;
                            }
                            break;
                        }
                    case LoadingStatus.VFX:
                        {
                            if (m_actorRoot.m_externalVFXs != null
                                && m_actorRoot.m_externalVFXs.Count > 0)
                            {
                                this.m_state = LoadingStatus.Wait;
                                Root.coro.StartCoroutine(_WaitForVFX_Then(LoadingStatus.SFX));
                            }
                            else
                            {
                                this.m_state = LoadingStatus.SFX;
                            }
                            break;
                        }
                    case LoadingStatus.SFX:
                        {
                            int loaded = 0;
                            int total = 0;
                            List<string> sfxList = m_actorRoot.m_externalSounds;
                            if (sfxList != null)
                            {
                                total = sfxList.Count;
                                for (int i = 0; i < total; ++i)
                                {
                                    // Empty names and "None" count as loaded; a name whose check
                                    // throws is logged and not counted, so the stage waits for the
                                    // timeout.
                                    if (!string.IsNullOrEmpty(sfxList[i]) && sfxList[i] != "None")
                                    {
                                        try
                                        {
                                            if (UniSoundSystem.sharedInstance.WaitUntilFullyLoaded(sfxList[i]))
                                            {
                                                ++loaded;
                                            }
                                        }
                                        catch (System.Exception ex)
                                        {
                                            ULogFile.sharedInstance.LogException(ex);
                                        }
                                    }
                                    else
                                    {
                                        ++loaded;
                                    }
                                }
                            }
                            if (loaded == total)
                            {
                                this.m_state = LoadingStatus.Sequencer;
                            }
                            break;
                        }
                    case LoadingStatus.Sequencer:
                        {
                            bool sequencerOk = false;
                            try
                            {
                                sequencerOk = _LoadSequencer();
                            }
                            catch (System.Exception ex)
                            {
                                ULogFile.sharedInstance.LogException(ex);
                            }
                            if (sequencerOk)
                            {
                                ULogFile.sharedInstance.Log("USCutscene.LoadSequencer succeeded.");
                                this.m_state = LoadingStatus.Succeeded;
                                if (this.m_sequencer != null)
                                {
                                    // Hooked once for each built sequencer; the handlers go away
                                    // with the sequencer object in Unload.
                                    m_sequencer.PlaybackFinished += OnSequencerFinished;
                                    m_sequencer.PlaybackPaused += OnSequencerPaused;
                                    m_sequencer.PlaybackStarted += OnSequencerStarted;
                                    m_sequencer.PlaybackStopped += OnSequencerStopped;
                                }
                            }
                            else
                            {
                                this.m_state = LoadingStatus.Failed;
                            }
                            break;
                        }
                }
            }
            catch (System.Exception ex)
            {
                ULogFile.sharedInstance.LogError("Load cutscene error: {0}", ex.ToString());
            }
            // Failed or None disables the component to stop Update. Past the time limit, any
            // earlier stage jumps to Sequencer, so the sequencer is built from whatever assets
            // have loaded by then.
            if (m_state == LoadingStatus.Failed || m_state == LoadingStatus.None)
            {
                this.enabled = false;
            }
            else if (this.isLoading && _LoadingTimeOver())
            {
                if (m_state > LoadingStatus.None && m_state < LoadingStatus.Sequencer)
                {
                    m_state = LoadingStatus.Sequencer;
                }
                ULogFile.sharedInstance.LogError("Load cutscene overtime: {0}", this.m_sourceFileName);
            }

            if (prevStatus != m_state)
            {
                ULogFile.sharedInstance.Log("USCutscene state: {0}", m_state);
            }
        }

        #region Controls

        /// <summary>
        /// Returns -1 until loading has Succeeded.
        /// </summary>
        public float runningTime
        {
            get
            {
                if (m_state == LoadingStatus.Succeeded
                    && m_sequencer != null)
                {
                    return m_sequencer.RunningTime;
                }
                return -1.0f;
            }
        }

        /// <summary>
        /// Plays without unloading at the end; PlayToEnd unloads once playback finishes.
        /// </summary>
        public void Play()
        {
            _Play(false);
        }

        public void PlayToEnd()
        {
            _Play(true);
        }

        public void Stop()
        {
            if (!m_finished
                && m_state == LoadingStatus.Succeeded
                && m_sequencer != null)
            {
                m_sequencer.Stop();
            }
        }

        public void Pause()
        {
            if (!m_finished
                && m_state == LoadingStatus.Succeeded
                && m_sequencer != null)
            {
                m_sequencer.Pause();
            }
        }

        /// <summary>
        /// Restarts the sequencer only when it is not already playing, and not after the cutscene
        /// has finished.
        /// </summary>
        public void Resume()
        {
            if (!m_finished
                && m_state == LoadingStatus.Succeeded
                && m_sequencer != null && !m_sequencer.IsPlaying)
            {
                m_sequencer.Play();
            }
        }

        #endregion

        /// <summary>
        /// Returns null until loading has Succeeded.
        /// </summary>
        public Transform FindActor(string path)
        {
            if (m_actorRoot != null && m_state == LoadingStatus.Succeeded)
            {
                return m_actorRoot.FindActor(path);
            }
            return null;
        }

        #region Others

        /// <summary>
        /// Toggles the active scene's own camera so it does not render over the cutscene cameras.
        /// </summary>
        private void _EnableSceneCamera(bool enable)
        {
            Scene scene = WorldState.activeScene;
            if (scene != null)
            {
                Camera uCam = scene.camera;
                if (uCam != null)
                {
                    uCam.enabled = enable;
                }
            }
        }

        private MissionUI _GetMissionUI()
        {
            MissionManager mm = MissionManager.Instance;
            if (mm != null)
            {
                return mm.MissUI;
            }
            return null;
        }

        /// <summary>
        /// Opening the cutscene panel through the mission UI also returns it; the result is null
        /// when there is no mission manager or mission UI.
        /// </summary>
        private PelnoTra.Cutscene.Cutscenepanel _GetUI()
        {
            MissionUI missUI = _GetMissionUI();
            if (missUI != null)
            {
                return missUI.OpenCutScenePanel();
            }
            return null;
        }

        private void _CloseUI()
        {
            MissionUI missUI = _GetMissionUI();
            if (missUI != null)
            {
                missUI.CloseCutScenePanel();
            }
        }

        public void IdleAllActors()
        {
            if (m_state == LoadingStatus.Succeeded && m_actorRoot != null)
            {
                m_actorRoot.IdleAllActors();
            }
        }

        /// <summary>
        /// Captures the current sequencer in a local, so both callbacks act on the sequencer that
        /// existed when the box opened. The first callback pauses it and idles all actors. The
        /// second resumes playback unless the cutscene has finished.
        /// </summary>
        public void OpenDialogBox(int id)
        {
            MissionUI missUI = _GetMissionUI();
            if (missUI != null)
            {
                var seqer = m_sequencer;
                missUI.OpenShowOnePanelEx(id, delegate()
                    {
                        if (seqer != null)
                        {
                            seqer.Pause();
                            IdleAllActors();
                        }
                    },
                    delegate()
                    {
                        if (seqer != null && !m_finished)
                        {
                            seqer.Play();
                        }
                    });
            }
        }

        public void CloseDialogBox()
        {
            MissionUI missUI = _GetMissionUI();
            if (missUI != null)
            {
                missUI.CloseShowOnePanel();
            }
        }

        /// <summary>
        /// Called with the remaining duration at start and with zero in _OnFinished.
        /// </summary>
        private static void _FreezePlayer(float time)
        {
            LocalPlayer player = _GetPlayer();
            if (player != null)
            {
                player.Freeze(time);
            }
        }

        private static LocalPlayer _GetPlayer()
        {
            Scene scene = WorldState.activeScene;
            if (scene != null)
            {
                return scene.GetLocalPlayer();
            }
            return null;
        }

        private static PlayerController _GetPlayerController()
        {
            LocalPlayer player = _GetPlayer();
            if (player != null)
            {
                return player.actionCmdController as PlayerController;
            }
            return null;
        }

        private static Database.Mapsetting _GetCurrentMapInfo()
        {
            Scene scene = WorldState.activeScene;
            if (scene != null)
            {
                return Database.Mapsetting.Get(scene.mapId);
            }
            return null;
        }

        /// <summary>
        /// Records the current music and ambient track names unless they are fading out, then the
        /// auto-attack flag, and clears auto-attack for the cutscene. Nothing is saved without a
        /// player controller, so the "autoAttack" marker stays absent and the next start tries
        /// again.
        /// </summary>
        private void _OnSavePlayerStatus()
        {
            try
            {
                PlayerController pc = _GetPlayerController();
                if (pc != null)
                {
                    UniSoundSystem uss = UniSoundSystem.sharedInstance;
                    if (uss != null)
                    {
                        var bgm = uss.GetCurrentPlayingSFXName(uss.GetMusicHandle());
                        if (!string.IsNullOrEmpty(bgm) && !uss.IsMusicFadeOut())
                        {
                            m_savedPlayerStatus.Set("music", bgm);
                        }

                        var amb = uss.GetCurrentPlayingSFXName(uss.GetAmbientHandle());
                        if (!string.IsNullOrEmpty(amb) && !uss.IsAmbientFadeOut())
                        {
                            m_savedPlayerStatus.Set("ambient", amb);
                        }
                    }
					
                    m_savedPlayerStatus.Set("autoAttack", pc.blackboard.autoAttack);
                    pc.blackboard.Erase_AutoAttack();
                }
            }
            catch (System.Exception ex)
            {
                ULogFile.sharedInstance.LogException(ex);
            }
        }

        /// <summary>
        /// Restores auto-attack, forcing it on in EWar maps even if it was off before. It
        /// cross-fades back to the saved music (1.0) and ambient (0.3) tracks. The saved status is
        /// cleared in every case, so the next start saves fresh values.
        /// </summary>
        private void _OnRestorePlayerStatus()
        {
            try
            {
                PlayerController pc = _GetPlayerController();
                if (pc != null)
                {
                    bool isAuto = false;
                    if (m_savedPlayerStatus.TryGet("autoAttack", out isAuto))
                    {
                        Database.Mapsetting mapInfo = _GetCurrentMapInfo();
                        if (isAuto || mapInfo.GetMapType() == Database.TMapType.EWar)
                        {
                            pc.blackboard.Write_AutoAttack();
                        }
                        else
                        {
                            pc.blackboard.Erase_AutoAttack();
                        }
                    }

                    string bgm = string.Empty;
                    if (m_savedPlayerStatus.TryGet("music", out bgm) && !string.IsNullOrEmpty(bgm))
                    {
                        UniSoundSystem uss = UniSoundSystem.sharedInstance;
                        if (uss != null)
                        {
                            uss.CrossFadeMusic(bgm, 1.0f, true);
                        }
                    }

                    string amb = string.Empty;
                    if (m_savedPlayerStatus.TryGet("ambient", out amb) && !string.IsNullOrEmpty(amb))
                    {
                        UniSoundSystem uss = UniSoundSystem.sharedInstance;
                        if (uss != null)
                        {
                            uss.CrossFadeAmbient(amb, 0.3f, true);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                ULogFile.sharedInstance.LogException(ex);
            }
            finally
            {
                m_savedPlayerStatus.Clear();
            }
        }

        #endregion

        /// <summary>
        /// Runs on natural finish or when the panel closes. It unfreezes the player and restores
        /// the saved status, then marks the cutscene finished before calling the handlers, so they
        /// see the controls disabled. The captured sound state is reapplied, and a PlayToEnd run is
        /// unloaded last, after the handlers ran.
        /// </summary>
        private void _OnFinished()
        {
            _FreezePlayer(0.0f);
            _OnRestorePlayerStatus();
            this.m_finished = true;
            if (this.m_onFinished != null)
            {
                this.m_onFinished();
                this.m_onFinished = null;
            }
            if (m_soundCaptureInfo != null)
            {
                UniSoundSystem.sharedInstance.Apply(m_soundCaptureInfo);
                m_soundCaptureInfo = null;
            }
            if (m_destroyWhenFinished)
            {
                Unload();
            }
        }

        /// <summary>
        /// Saves the player status only when the "autoAttack" marker is absent, so a second start
        /// before restoration keeps the first saved values. It freezes the player for the remaining
        /// time (duration 12, running 0 gives 12), hides the scene camera and captures sound. It
        /// then opens the panel, whose close stops and finishes the cutscene.
        /// </summary>
        public void OnSequencerStarted(USSequencer s)
        {
            bool savedAuto = false;
            if (!m_savedPlayerStatus.TryGet("autoAttack", out savedAuto))
            {
                _OnSavePlayerStatus();
            }
            _FreezePlayer(s.Duration - s.RunningTime);
            _EnableSceneCamera(false);
            m_soundCaptureInfo = UniSoundSystem.sharedInstance.Capture(SystemStateType.Cutscene);
            PelnoTra.Cutscene.Cutscenepanel panel = _GetUI();
            if (panel != null)
            {
                panel.EnableSkip(m_skipAble);
                panel.onClose += delegate()
                {
                    Stop();
                    _OnFinished();
                };
            }
        }

        /// <summary>
        /// Disables Update, brings back the scene camera, hides every cutscene camera and closes
        /// the panel. The player status is restored only in _OnFinished.
        /// </summary>
        public void OnSequencerStopped(USSequencer s)
        {
            this.enabled = false;
            _EnableSceneCamera(true);
            _HideAllCameras();
            _CloseUI();
        }

        /// <summary>
        /// Performs the stop cleanup and then the finish steps.
        /// </summary>
        public void OnSequencerFinished(USSequencer s)
        {
            OnSequencerStopped(s);
            _OnFinished();
        }

        public void OnSequencerPaused(USSequencer s)
        {
        }

        /// <summary>
        /// Starts the coroutine only when the name has no map part or its map is the loaded level.
        /// Otherwise the callback runs at once and false is returned, so the callback is invoked in
        /// every case. Disabling this component in Update does not stop the coroutine, since Unity
        /// coroutines keep running on a disabled behaviour.
        /// </summary>
        public bool LoadAndPlayToEnd(string name, System.Action onFinished = null)
        {
            if (!string.IsNullOrEmpty(name))
            {
                try
                {
                    string mapName = ParseLevelName(name);
                    if (string.IsNullOrEmpty(mapName) || Application.loadedLevelName == mapName)
                    {
                        this.StartCoroutine(_LoadAndPlayToEnd(name, onFinished));
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    ULogFile.sharedInstance.LogException(ex);
                }
            }
            if (onFinished != null)
            {
                onFinished();
            }
            return false;
        }

        /// <summary>
        /// Loads the cutscene, waits up to 30 seconds of scaled time for loading and up to 60 for
        /// playback, then unloads. A failed Load calls the callback directly. If loading ended in
        /// None or Failed, isLoading is false at once, and PlayToEnd does nothing because the state
        /// is not Succeeded.
        /// </summary>
        private IEnumerator _LoadAndPlayToEnd(string name, System.Action onFinished)
        {
            if (Load(name))
            {
                float startTime = Time.time;
                bool finished = false;
                if (onFinished != null)
                {
                    System.Action warpper = delegate()
                    {
                        finished = true;
                        onFinished();
                    };
                    // Subscribed after Load because Load's own Unload would otherwise fire the
                    // wrapper immediately. The flag records whether the callback has run.
                    this.onFinished += warpper;
                }
                while (isLoading)
                {
                    if (Time.time - startTime > 30.0f)
                    {
                        ULogFile.sharedInstance.LogError("Load Cutscene {0} overtime!", sourceFileName);
                        break;
                    }
                    yield return new WaitForEndOfFrame();
                }

                PlayToEnd();
                startTime = Time.time;
                while (isPlaying)
                {
                    if (Time.time - startTime > 60.0f)
                    {
                        ULogFile.sharedInstance.LogError("Play Cutscene {0} overtime!", sourceFileName);
                        break;
                    }
                    yield return new WaitForEndOfFrame();
                }

                // Unload invokes any pending handler, so the wrapper normally has run by now; the
                // check after the next frame calls the callback directly if it has not.
                Unload();
                yield return new WaitForEndOfFrame();

                if (!finished && onFinished != null)
                {
                    onFinished();
                    ULogFile.sharedInstance.LogError("onFinished has been call unnormally!", sourceFileName);
                }
            }
            else if (onFinished != null)
            {
                onFinished();
            }
        }
    }
}
