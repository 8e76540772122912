/*
 * Sets up the audio clip cache behind UniSoundBuffer. It installs load and unload functions into
 * UniSoundBuffer's static hooks and replaces its cache with a ten-entry DataCache whose sweeping
 * can be switched off globally. A buffer holding a clip with a positive reference count is kept;
 * any other buffer is collectable, and evicting one unloads its clip. Clips load synchronously by
 * path and extension. A placeholder request instead starts an async load, returns the shared empty
 * clip at once and delivers the real clip through a callback.
 */
using System;
using UnityEngine;
using Common;

namespace UniSound
{
	public class UniSoundBufferEx
	{
		/// <summary>
		/// These properties forward to UniSoundBuffer's statics and hold no state of their own.
		/// </summary>
		public static UniSoundBuffer.LoadFunc _loader { get { return UniSoundBuffer._loader; } set { UniSoundBuffer._loader = value; } }
		public static UniSoundBuffer.UnloadFunc _unloader { get { return UniSoundBuffer._unloader; } set { UniSoundBuffer._unloader = value; } }
		public static DataCache<string, UniSoundBuffer> _audioCache { get { return UniSoundBuffer._audioCache; } set { UniSoundBuffer._audioCache = value; } }
		
		internal class _GcSweepingStrategy : GcSweepingStrategy
		{
			internal _GcSweepingStrategy() : base(0) { }
			/// <summary>
			/// One static switch shared by every strategy instance; SetGCEnabled changes it.
			/// </summary>
			internal static bool enabled = true;
			public override bool Sweepable()
			{
				return enabled && base.Sweepable();
			}
		}

		public static void SetGCEnabled(bool enabled = true)
		{
			_GcSweepingStrategy.enabled = enabled;
		}

		public static void InitializeCache()
		{
			_loader = _LoadFunc;
			_unloader = _UnloadFunc;
			// Any previous cache is cleared before it is replaced.
			if (_audioCache != null) _audioCache.Clear();

			_audioCache = new DataCache<string, UniSoundBuffer>(
				10,					// 最大缓存数量	
				new _GcSweepingStrategy(),		// GC策略
				null,				// 分代管理
				(buf) => {
					// Evicting a buffer unloads its clip.
					if (buf.m_clip != null) _UnloadFunc(ref buf.m_clip);
				}
				, Collectable
			);
		}

		private static DataCacheCollectableFlag Collectable(UniSoundBuffer buf)
		{
			if (buf == null) return DataCacheCollectableFlag.NullData;
			// E.g. a loaded clip with refCount 2 gives HoldOn|ReferencedData; refCount 0 or no
			// clip gives Collectable.
			return buf.m_clip != null && buf.m_refCount > 0 ? DataCacheCollectableFlag.HoldOn|DataCacheCollectableFlag.ReferencedData : DataCacheCollectableFlag.Collectable;
		}

		private static AudioClip _LoadFunc(string dataPath, SoundSourceType type, ref bool isPlaceholder, Action<AudioClip> asyncCallback)
		{
			AudioClip clip = UniSoundSystem.emptyAudioClip;
			if (isPlaceholder)
			{ 
				AsyncActionItem itm = null;
				string fullPath = ResourcesUtils.GetAssetFullPath(dataPath, GetSoundSourceTypeExt(type));
				// No new request starts if the same full path is already loading; the empty clip
				// is returned either way.
				if (!ResourcesUtils.IsLoadingAsset(fullPath, out itm))
				{
					uint guid = 0;
					ResourcesManager.sharedInstance.AsyncLoadAsset(dataPath, GetSoundSourceTypeExt(type),
						out guid,
						(o, ab) => {
							// Runs after this method returns unless the load completes
							// synchronously, and may pass null to asyncCallback.
							clip = o as AudioClip;
							asyncCallback(clip);
						});
				}
			}
			else if (!string.IsNullOrEmpty(dataPath))
			{
				// Returns directly without updating isPlaceholder, and the result may be null.
				return SyncLoadAudio(dataPath, type);
			}
			// Stays true while the empty clip is returned, e.g. an async load still pending, or an
			// empty dataPath on the non-placeholder path.
			isPlaceholder = (clip == null || clip == UniSoundSystem.emptyAudioClip);
			return clip;
		}

		private static bool _UnloadFunc(ref AudioClip clip)
		{
			if (clip != null)
			{
				// The shared empty clip is never unloaded, but the reference is still cleared and
				// true returned.
				if(clip != UniSoundSystem.emptyAudioClip)
					Resources.UnloadAsset(clip);
				clip = null;
				return true;
			}
			return false;
		}

		private static string GetSoundSourceTypeExt(SoundSourceType type)
		{
			string ext = null;
			switch (type)
			{
				case SoundSourceType.MP3:
					ext = ".mp3";
					break;
				case SoundSourceType.Wave:
					ext = ".wav";
					break;
				default:
					// Unknown types get an empty extension, which makes the loaders below skip
					// loading.
					ext = string.Empty;
					break;
			}
			return ext;
		}

		private static AudioClip SyncLoadAudio(string audioPath, SoundSourceType type)
		{
			AudioClip retval = null;

			string ext = GetSoundSourceTypeExt(type);
			if (!string.IsNullOrEmpty(ext))
			{
				// Relies on the callback running before SyncLoadAsset returns; otherwise null is
				// returned.
				ResourcesManager.sharedInstance.SyncLoadAsset(audioPath, ext,
					(obj) => {
						retval = obj as AudioClip;
					}, AresResources.ClassesType.NONE);
			}
			return retval;
		}

		private static void AsyncLoadAudio(string audioPath, SoundSourceType type, Action<AudioClip> action)
		{
			AudioClip retval = null;

			string ext = GetSoundSourceTypeExt(type);
			// With no extension, no load starts and the action is never called.
			if (!string.IsNullOrEmpty(ext))
			{
				uint guid = 0;
				ResourcesManager.sharedInstance.AsyncLoadAsset(audioPath, ext,
					out guid,
					(obj, retBundle) => {
						retval = obj as AudioClip;
						if (action != null) action(retval);
					},
					null, true, AresResources.ClassesType.PREFAB);
			}
		}



	}
}
