/*
 * Holds one AudioClip that a pluggable static loader supplies, and registers the buffer in a
 * shared cache keyed by its data path. Load and Prefetch call _loader, which may return a clip at
 * once and may also deliver one later through a callback. The callback either swaps the
 * placeholder for the real clip or marks the buffer as an error file holding the empty clip.
 * Channels count their use with AddRef and DecRef. _audioCache must be assigned before any method
 * that touches the cache is called, since none of them checks it for null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;


namespace UniSound
{
public class UniSoundBuffer
{

    /// <summary>
    /// The loader can set isPlaceholder through the ref argument and can invoke asyncCallback
    /// later; a null passed to the callback is treated as a failed load.
    /// </summary>
    public delegate AudioClip LoadFunc(string path, SoundSourceType type, ref bool isPlaceholder, Action<AudioClip> asyncCallback);
    /// <summary>
    /// Called only from Prefetch, to hand back a freshly loaded clip that could not be added to the
    /// cache.
    /// </summary>
    public delegate bool UnloadFunc(ref AudioClip clip);

    public static LoadFunc _loader;
    public static UnloadFunc _unloader;
    public static DataCache<string, UniSoundBuffer> _audioCache;

    public UniSoundBuffer()
    {
        m_type = SoundSourceType.UnDefine;
    }
    public UniSoundBuffer(SoundSourceType _type)
    {
        m_type = _type;
    }
    public void AddRef()
    {
        ++m_refCount;
    }
    /// <summary>
    /// Stops at zero so that an extra release cannot wrap the unsigned counter.
    /// </summary>
    public void DecRef()
    {
        if (m_refCount > 0)
        {
            --m_refCount;
        }
    }

    public static void ClearCacheAll()
    {
        _audioCache.Clear();
    }

    public static void Sweep(bool force = false)
    {
        _audioCache.Sweep(force);
    }

    /// <summary>
    /// True only when the name is cached and the cached entry holds a real clip rather than a
    /// placeholder.
    /// </summary>
    public static bool IsExist(string name)
    {
        bool ret = false;
        UniSoundBuffer v = null;
        if(_audioCache.TryGetValue(name, out v, true))
        {
            ret = !v.m_isPlaceholder;
        }
        return ret;
    }

    /// <summary>
    /// Returns false with no data path; otherwise returns the cache's own result for this path.
    /// </summary>
    public bool SetImmortal(bool enable = true)
    {
        if(string.IsNullOrEmpty(m_dataPath))
        {
            return false;
        }
        return _audioCache.SetImmortal(m_dataPath, enable);
    }

    /// <summary>
    /// m_clip is assigned before the cache Add, so it stays set even when Add fails and false is
    /// returned; null data changes nothing.
    /// </summary>
    bool EnCache(AudioClip data)
    {
        if(data != null)
        {
            m_clip = data;
            if(_audioCache.Add(m_dataPath, this))
            {
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// The extension is lowercased before matching, so "WAV" maps to Wave; any extension other than
	/// wav or mp3 gives UnDefine.
	/// </summary>
	public static SoundSourceType GetSourceTypeFromName (string fileName, out string baseFileName)
	{
        SoundSourceType ret = SoundSourceType.UnDefine;
        string fileExtension;
        Common.StringUtils.SplitBaseFilename(fileName, out baseFileName, out fileExtension);
        fileExtension = fileExtension.ToLower();
        switch (fileExtension)
        {
            case "wav": ret = SoundSourceType.Wave; break;
            case "mp3": ret = SoundSourceType.MP3; break;
        }
        return ret;
	}

    /// <summary>
    /// A failed file also counts as loaded, so callers waiting on it stop waiting.
    /// </summary>
    public bool Loaded()
    {
        return (m_clip != null && m_isPlaceholder == false) || m_errorFile == true;
    }

    public bool IsLoading()
    {
        return m_isLoading;
    }

    public string GetDataPath()
    {
        return m_dataPath;
    }

    /// <summary>
    /// With onlyInfo set or no loader, only the empty clip is cached and the buffer stays a
    /// placeholder; the result is OK whenever m_clip ends up non-null.
    /// </summary>
    public HSndErr Load(string baseFileName, UniSoundSystemCore system, bool onlyInfo)
    {
        AudioClip newClip = UniSoundSystem.emptyAudioClip;
        m_isPlaceholder = true;
        m_dataPath = baseFileName;
        if (onlyInfo == false && _loader != null)
        {
            m_isPlaceholder = true;
            m_isLoading = true;
            // The callback ignores a result that arrives after m_isLoading was cleared (for
            // example by Unload), and it also ignores the empty clip.
            newClip = _loader(baseFileName, m_type, ref m_isPlaceholder, (asyncRet) =>
            {
                if(asyncRet != null)
                {
                    if (m_isLoading && m_dataPath != null && asyncRet != UniSoundSystem.emptyAudioClip)
                    {
                        m_clip = asyncRet;
                        m_isPlaceholder = false;
                        m_isLoading = false;
                    }
                }
                else
                {
                    m_isPlaceholder = true;
                    m_isLoading = false;
                    m_clip = UniSoundSystem.emptyAudioClip;
                    m_errorFile = true;
                }
            });
        }
        else
        {
            newClip = UniSoundSystem.emptyAudioClip;
        }
        // A null from the loader skips caching, so the result then depends only on whether the
        // callback has already set m_clip.
        if(newClip != null)
        {
            if (!EnCache(newClip))
            {
                return HSndErr.FAIL;
            }
        }
        return m_clip != null ? HSndErr.OK : HSndErr.FAIL;
    }

    /// <summary>
    /// Clearing m_isLoading makes a callback that is still pending discard its clip. The path and
    /// type are kept, so a later Prefetch can reload the clip.
    /// </summary>
    public HSndErr Unload()
    {
        if(m_dataPath != null)
        {
            _audioCache.Remove(m_dataPath);
        }

        if (m_isPlaceholder == false && m_clip != null)
        {
            m_clip = null;
        }
        m_clip = null;
        m_isLoading = false;
        m_errorFile = false;
        return HSndErr.OK;
    }
    /// <summary>
    /// Release also resets the source type to UnDefine, but unlike Unload it leaves m_isLoading as
    /// it is.
    /// </summary>
    public HSndErr Release()
    {
        if (m_dataPath != null)
        {
            _audioCache.Remove(m_dataPath);
        }

        if (m_isPlaceholder == false && m_clip != null)
        {
            m_clip = null;
        }
        m_clip = null;
        m_errorFile = false;
        m_type = SoundSourceType.UnDefine;
        return HSndErr.OK;
    }
    /// <summary>
    /// Returns the real clip when one is present; otherwise it reloads through the loader. A null
    /// path marks the buffer as an error file that holds the empty clip.
    /// </summary>
    public AudioClip Prefetch()
    {
        if(m_dataPath != null)
        {
            if(m_isPlaceholder == false && m_clip != null)
            {
                UniSoundBuffer buf = _audioCache.Get(m_dataPath, true);
                if (buf != this)
                {
                }
                return m_clip;
            }
            else if (_loader != null)
            {
                m_isPlaceholder = true;
                m_isLoading = true;
                AudioClip newClip = _loader(m_dataPath, m_type, ref m_isPlaceholder, (asyncRet) =>
                {
                    if (asyncRet != null)
                    {
                        if (m_isLoading && m_dataPath != null && asyncRet != UniSoundSystem.emptyAudioClip)
                        {
                            m_isPlaceholder = false;
                            m_isLoading = false;
                            m_clip = asyncRet;
                        }
                    }
                    else
                    {
                        m_isPlaceholder = true;
                        m_isLoading = false;
                        m_clip = UniSoundSystem.emptyAudioClip;
                        m_errorFile = true;
                    }
                });
                // Looked up after the loader call: when no entry exists for the path, this buffer
                // is cached; if caching fails, the new clip goes to _unloader.
                UniSoundBuffer buf = _audioCache.Get(m_dataPath, true);
                if (buf == null)
                {
                    if(EnCache(newClip))
                    {
                        return m_clip;
                    }
                    else
                    {
                        if (_unloader != null)
                        {
                            _unloader(ref newClip);
                        }
                    }
                }
                else if (buf == this && newClip != null && m_isLoading)
                {
                    m_clip = newClip;
                }
            }
        }
        else
        {
            m_isPlaceholder = false;
            m_errorFile = true;
            m_clip = UniSoundSystem.emptyAudioClip;
        }
        return m_clip;
    }
    /// <summary>
    /// Can start a load, because it goes through Prefetch.
    /// </summary>
    public AudioClip GetData()
	{
        return Prefetch();
	}

    public SoundSourceType GetSourceType()
    {
        return m_type;
    }
    /// <summary>
    /// Starts empty and is set by Load; it also serves as the cache key.
    /// </summary>
    private string m_dataPath = string.Empty;
    public uint m_refCount = 0;
    public AudioClip m_clip;
    private SoundSourceType m_type;

    /// <summary>
    /// True while m_clip is the empty or temporary clip rather than the real one.
    /// </summary>
    private bool m_isPlaceholder;
    /// <summary>
    /// True from the loader call until the callback delivers a result.
    /// </summary>
    private bool m_isLoading;
    /// <summary>
    /// Set when the callback receives null; it makes Loaded report true.
    /// </summary>
    private bool m_errorFile = false;
}
}
