/*
 * Loads sound buffers by file name and keeps every buffer it creates, so they can be released
 * together. AddSound goes through a name cache and records each buffer. AddSoundByFileName loads a
 * separate, unrecorded buffer each time. PostLoaded empties only the cache, while Clear releases
 * every recorded buffer.
 */
using System.Collections.Generic;

namespace UniSound
{
    public class UniSoundBank
    {
        /// <summary>
        /// Every buffer AddSound created, in creation order. Clear releases the buffers in this
        /// list.
        /// </summary>
        List<UniSoundBuffer> m_soundSourcesId = new List<UniSoundBuffer>();
        /// <summary>
        /// Cache keyed by the name GetSourceTypeFromName returns, not the raw file name.
        /// </summary>
        Dictionary<string, UniSoundBuffer> m_soundSources = new Dictionary<string, UniSoundBuffer>();

        public UniSoundBank()
        {
        }

        /// <summary>
        /// Returns null for an empty name or a missing or invalid system. A buffer whose Load fails
        /// is released, and null is cached under that name. Later requests for the same name then
        /// return null without trying again.
        /// </summary>
        public UniSoundBuffer AddSound(string fileName, UniSoundSystemCore system, bool onlyInfo = false)
        {
            if (string.IsNullOrEmpty(fileName) || system == null || !system.IsValid())
            {
                return null;
            }

            string purename; 
            UniSoundBuffer buf;
            var type = UniSoundBuffer.GetSourceTypeFromName(fileName, out purename);
            if (type == SoundSourceType.UnDefine)
            {
            }
            if (m_soundSources.TryGetValue(purename, out buf))
            {
                return buf;
            }

            UniSoundBuffer res = new UniSoundBuffer(type);
            if (res.Load(purename, system, onlyInfo) != HSndErr.OK)
            {
                FreeMemory(res);
                res = null;
            }

            buf = res;
            m_soundSources.Add(purename, buf);
            m_soundSourcesId.Add(buf);

            return res;
        }
        /// <summary>
        /// Unlike AddSound, this path rejects an undefined source type. It also skips the cache and
        /// does not record the buffer, so the caller owns it and must release it.
        /// </summary>
        public UniSoundBuffer AddSoundByFileName(string fileName, UniSoundSystemCore system, bool onlyInfo)
        {
            string purename;
            var type = UniSoundBuffer.GetSourceTypeFromName(fileName, out purename);
            if (type == SoundSourceType.UnDefine)
            {
                return null;
            }
            UniSoundBuffer res = new UniSoundBuffer(type);
            if (res.Load(purename, system, onlyInfo) != HSndErr.OK)
            {
                FreeMemory(res);
                res = null;
            }
            return res;
        }

        /// <summary>
        /// After this, asking for the same name again loads a new buffer. The older buffer stays
        /// recorded for Clear.
        /// </summary>
        public void PostLoaded()
        {
            m_soundSources.Clear();
        }

        public void FreeMemory(UniSoundBuffer obj)
        {
            if (obj != null)
            {
                obj.Release();
            }
        }

        public void Dump()
        {
            for (int i = 0; i < m_soundSourcesId.Count; i++)
            {
                UniSoundBuffer param = m_soundSourcesId[i];
                if (param != null && param.Loaded())
                {
                }
            }
        }

        /// <summary>
        /// Releases every recorded buffer. The cache and the list are then empty.
        /// </summary>
        public void Clear()
        {
            m_soundSources.Clear();
            for (int i = 0; i < m_soundSourcesId.Count; i++)
            {
                if (m_soundSourcesId[i] != null)
                {
                    m_soundSourcesId[i].Release();
                }
            }
            m_soundSourcesId.Clear();
        }
    }
}
