/*
 * Plays clips from a shared, growing pool of hidden AudioSources. A source is reused once it stops
 * playing, and destroyed sources are pruned before each lookup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalriVel.USpeak.Core
{
    public class USpeakAudioManager
    {
        /// <summary>
        /// Shared by all callers. Entries are never removed while alive, so the pool only grows to
        /// the peak number of overlapping clips.
        /// </summary>
        private static List<AudioSource> audioPool = new List<AudioSource>();

        /// <summary>
        /// `delay` goes straight to AudioSource.Play, and the source keeps this clip until the pool
        /// hands it out again.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, ulong delay, bool calcPan = false)
        {
            var source = GetAudioSource();

            source.transform.position = position;
            source.clip = clip;

            // Cross(forward, up) points to the camera's left. Negating the dot makes sources on
            // the right positive: with the camera facing +z and the source at +x, the dot is -1
            // and pan becomes 1.
            if (calcPan)
                source.pan = -Vector3.Dot(Vector3.Cross(Camera.main.transform.forward, Vector3.up).normalized, (position - Camera.main.transform.position).normalized);

            source.Play(delay);
        }

        public static void StopAll()
        {
            foreach (var source in audioPool)
                source.Stop();
        }

        static AudioSource GetAudioSource()
        {
            var source = FindInactiveAudioFromPool();
            if (source == null)
            {
                var go = new GameObject();
                go.hideFlags = HideFlags.HideInHierarchy;
                source = go.AddComponent<AudioSource>();
                audioPool.Add(source);
            }
            return source;
        }

        static AudioSource FindInactiveAudioFromPool()
        {
            // Unity-destroyed sources compare equal to null and would throw when isPlaying is
            // read, so they are dropped first.
            Cleanup();
            foreach (var source in audioPool)
            {
                if (source.isPlaying == false)
                {
                    return source;
                }
            }
            return null;
        }
        
        static void Cleanup()
        {
            // Walks backwards so RemoveAt does not shift unvisited entries.
            for (int i = audioPool.Count - 1; i >= 0; i--)
            {
                if (audioPool[i] == null)
                {
                    audioPool.RemoveAt(i);
                }
            }
        }
    }

}
