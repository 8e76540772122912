/*
 * Loads sound effect definitions from an XML list and keeps them in an id-indexed bank with a
 * name-to-id map. Each effect has up to ten weighted samples, and each sample's buffer comes from
 * a shared UniSoundBank. LoadSoundFXFile parses the file, loads sample buffers in info-only mode
 * and registers each effect through AddSoundFX. Other methods later make sure buffers are loaded,
 * pin or unpin them, or unload music. Initialize must run before loading, because it creates the
 * UniSoundBank the loaders use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using Common;
using Mono.Xml;

namespace UniSound
{
    /// <summary>
    /// One named effect. sampleNum, not samples.Length, bounds every loop over samples. nextChoose
    /// holds the index of the sample to play next.
    /// </summary>
    public class UniSoundFX
    {
        public const int SFXSampleMaxNum = 10;
        //
        // 摘要:
        //     sfx文件名字
        public string sfxName;
        //
        // 摘要:
        //     SFX有几个样本
        public int sampleNum;
        //
        // 摘要:
        //     SFX的混音类型
        public SoundMixType mixType;
        //
        // 摘要:
        //     SFX的播放优先级
        public SoundType soundType;
        //
        // 摘要:
        //     最远影响距离
        public float maxDist;
        //
        // 摘要:
        //     SFX是否是3D音效
        public bool is3D;
        //
        // 摘要:
        //     最近影响距离
        public float minDist;
        //
        // 摘要:
        //     下一次选取的样本.
        public int nextChoose;
        //
        // 摘要:
        //     Holds all samples for this sfx(unknown count).
        public SampleInfo[] samples;

        public UniSoundFX() { }
        /// <summary>
        /// The effect counts as looping if any one of its samples is set to loop.
        /// </summary>
        public bool IsLoop()
        {
            for (int i = 0; i < sampleNum; i++)
            {
                if (samples[i].playType == SoundPlayType.Loop)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Picks the next sample by weight. seed is a random int in [0, sum of probabilities). The
        /// first index whose running sum reaches seed is chosen. Example: weights 30 and 70 give
        /// seed 0..99; 0..30 picks sample 0 and 31..99 picks sample 1. With more than one sample, a
        /// draw equal to the current nextChoose is retried, so the same sample never plays twice in
        /// a row.
        /// </summary>
        public void GenNextSampleRandom()
        {
            if (sampleNum == 1)
            {
                nextChoose = 0;
            }
            else
            {
                while (true)
                {
                    int seed = 0;
                    for (int i = 0; i < sampleNum; i++)
                    {
                        seed += samples[i].probability;
                    }

                    seed = UnityEngine.Random.Range(0, seed);
                    int probabilitySum = 0;
                    int index = 0;
                    for (; index < sampleNum; index++)
                    {
                        probabilitySum += samples[index].probability;
                        if (seed <= probabilitySum)
                        {
                            break;
                        }
                    }
                    if (nextChoose == index)
                    {
                        continue;
                    }
                    nextChoose = index;
                    break;
                }
            }
        }

        public class SampleInfo
        {
            //
            // 摘要:
            //     buffer id.
            public UniSoundBuffer buffer;
            //
            // 摘要:
            //     audio wave filenname
            public string file;
            //
            // 摘要:
            //     左右声道的声音均衡 values are -1.0f[left]-1.0f[right]
            public float pan;
            //
            // 摘要:
            //     循环次数 0说明循环一次
            public int loopCount;
            //
            // 摘要:
            //     播放类型 是单次还是循环
            public SoundPlayType playType;
            //
            // 摘要:
            //     Volume 值应该在[0.0f - 1.0f]之间
            public float volume = 1;
            //
            // 摘要:
            //     SFX的播放优先级
            public int priority = 128;
            //
            // 摘要:
            //     随机几率 所有样本中的几率之和应该为[0-100]之间
            public int probability = 100;

            public SampleInfo() { }
        }
    };

    public class SoundFXInstance
    {
        /// <summary>
        /// Handle of the effect definition this instance plays, -1 when unset.
        /// </summary>
        public int m_soundFXId = -1;
        public UniSoundBuffer m_dynamicSfx = null;
        public string m_dynamicSfxFileName = string.Empty;
        public PlayParams m_dynamicSfxParams;
        public int m_instId = -1;
        /// <summary>
        /// Twenty channel slots, each set to -1 by the constructor to mean unused.
        /// </summary>
        public int[] m_channelUsedGUID = new int[20];
        public float m_maxDist;
        public float m_minDist;
        public float m_x;
        public float m_y;
        public float m_z;
        public object m_userData = null;
        public UniSoundSystemCore.SoundFXListener m_callback = null;
        public int m_channelNum;
        public bool m_hasSoundMoved;
        public bool m_is3D;
        public bool m_loop;
        public bool m_newFlag;
        public SoundType m_soundType;
        public bool m_destroied;
        public uint m_tag;
        public SoundFXInstance() 
        {
            // init properties
            for (int i = 0; i < m_channelUsedGUID.Length; i++)
            {
                m_channelUsedGUID[i] = -1;  // new guid 
            }
        }
        /// <summary>
        /// Copies every field except m_dynamicSfxFileName, which keeps its empty default. The
        /// channel array is cloned, so the copy can change its slots without affecting the
        /// original. Buffer, params, user data and callback are assigned as-is.
        /// </summary>
        public SoundFXInstance Clone()
        {
            var ret = new SoundFXInstance();
            ret.m_soundFXId = this.m_soundFXId;
            ret.m_dynamicSfx = this.m_dynamicSfx;
            ret.m_dynamicSfxParams = this.m_dynamicSfxParams;
            ret.m_channelUsedGUID = (int[])this.m_channelUsedGUID.Clone();
            ret.m_instId = this.m_instId;
            ret.m_maxDist = this.m_maxDist;
            ret.m_minDist = this.m_minDist;
            ret.m_x = this.m_x;
            ret.m_y = this.m_y;
            ret.m_z = this.m_z;
            ret.m_userData = this.m_userData;
            ret.m_callback = this.m_callback;
            ret.m_channelNum = this.m_channelNum;
            ret.m_hasSoundMoved = this.m_hasSoundMoved;
            ret.m_is3D = this.m_is3D;
            ret.m_loop = this.m_loop;
            ret.m_newFlag = this.m_newFlag;
            ret.m_soundType = this.m_soundType;
            ret.m_destroied = this.m_destroied;
            ret.m_tag = this.m_tag;
            return ret;
        }
    };

    public class GESoundFXBank
    {
        /// <summary>
        /// The list index is the effect id returned by GetSoundFXID and accepted by GetSoundFX.
        /// </summary>
        private List<UniSoundFX> m_soundFXBank = new List<UniSoundFX>();
        private Dictionary<string, int> m_soundFXBankName = new Dictionary<string, int>();
        private UniSoundBank m_soundBank;
        private UniSoundSystemCore m_system;

        public GESoundFXBank() { }

        /// <summary>
        /// Binding to a second system is refused. The sound bank is created here, so every loading
        /// method needs this call first.
        /// </summary>
        public bool Initialize(UniSoundSystemCore system)
        {
            if (m_system != null)
                return false;
            m_system = system;
            m_soundBank = new UniSoundBank();
            return true;
        }

        /// <summary>
        /// Clears the sound bank, which releases its buffers, and then drops it. Loading methods
        /// need a new Initialize after this.
        /// </summary>
        public void Uninitialize()
        {
            m_system = null;
            m_soundBank.Clear();
            m_soundBank = null; 
        }

        public UniSoundBuffer LoadSound(string fileName, bool onlyInfo)
        {
            return m_soundBank.AddSoundByFileName(fileName, m_system, onlyInfo);
        }

        /// <summary>
        /// Returns the attribute converted to T. Enums are parsed by name, and other types go
        /// through Convert.ChangeType. A missing element or an empty attribute gives default(T). A
        /// text that does not convert makes the parse call throw.
        /// </summary>
        static T TryParseValue<T>(SecurityElement se, string name)
        {
            if (se == null)
                return default(T);
            string attr = se.Attribute(name);
            if (!string.IsNullOrEmpty(attr))
            {
                var t = typeof(T);
                if (t.IsEnum)
                    return (T)Enum.Parse(t, attr);
                return (T)Convert.ChangeType(attr, typeof(T));
            }
            return default(T);
        }

        /// <summary>
        /// Writes into value only when the attribute is present and non-empty, so a missing
        /// attribute leaves the field's initial value in place. For example, SampleInfo keeps
        /// volume 1, priority 128 and probability 100 unless the XML overrides them.
        /// </summary>
        static bool TryParseValue<T>(SecurityElement se, string name, ref T value)
        {
            if (se == null)
                return false;
            string attr = se.Attribute(name);
            if (!string.IsNullOrEmpty(attr))
            {
                var t = typeof(T);
                if (t.IsEnum)
                    value = (T)Enum.Parse(t, attr);
                else
                    value = (T)Convert.ChangeType(attr, typeof(T));
            }
            return false;
        }

        /// <summary>
        /// Returns 1 when the XML cannot be loaded or has no children, otherwise 0. Each child
        /// element becomes one effect, and each of its children becomes a sample. Effects with no
        /// loadable sample are discarded.
        /// </summary>
        public int LoadSoundFXFile(string sfxFileName, string sfxFilePath, bool enableOverwrite)
        {
            ULogFile.sharedInstance.Log(string.Format("loading sfxlist {0}",sfxFileName));
            SecurityElement se = null;
            SecurityParser sp = MonoXmlUtils.LoadXml(sfxFileName);
            if (sp != null)
            {
                se = sp.ToXml();
                if (se == null
                    || se.Children == null)
                    return 1;
            }
            if (se == null)
                return 1;
            int count = se.Children.Count /*Count num of sfxes*/, index = 0;
            for (; index < count;index++ )
            {
                SecurityElement sfxInst = se.Children[index] as SecurityElement;
                if (sfxInst == null)
                    continue;
                UniSoundFX sfx = new UniSoundFX();
                float maxDist = 0, minDist = 0;
                TryParseValue<string>(sfxInst, "SFXName", ref sfx.sfxName);
                TryParseValue<int>(sfxInst, "SampleNum", ref sfx.sampleNum);
                TryParseValue<SoundMixType>(sfxInst, "MixType", ref sfx.mixType);
                TryParseValue<SoundType>(sfxInst, "SoundType", ref sfx.soundType);
                // Distances are parsed as float, so a value such as "2.5" loads as given.
                maxDist = TryParseValue<float>(sfxInst, "MaxDist");
                minDist = TryParseValue<float>(sfxInst, "MinDist");
                // An effect is 3D only when both distances are non-zero. They are ordered so min
                // does not exceed max. Example: MinDist 10 and MaxDist 2 give minDist 2 and
                // maxDist 10.
                if (Math.Abs(maxDist) > Single.Epsilon && Math.Abs(minDist) > Single.Epsilon)
                {
                    sfx.is3D = true;
                    sfx.maxDist = Math.Max(minDist, maxDist);
                    sfx.minDist = Math.Min(minDist, maxDist);
                }
                int validCount = 0;
                UniSoundFX.SampleInfo[] sample = new UniSoundFX.SampleInfo[UniSoundFX.SFXSampleMaxNum];
                // At most SFXSampleMaxNum (10) children are examined per effect. Any further
                // children are ignored.
                for (int childIndex = 0; sfxInst.Children != null && childIndex < sfxInst.Children.Count && childIndex < UniSoundFX.SFXSampleMaxNum; childIndex++)
                {
                    SecurityElement sampleInst = sfxInst.Children[childIndex] as SecurityElement;
                    if (sampleInst == null)
                        continue;
                    string fileName = TryParseValue<string>(sampleInst, "FileName");
                    string path = null;
                    // Names starting with "Default" are used as given. Other names are joined to
                    // sfxFilePath, and backslashes become forward slashes. Example: path "Sounds"
                    // and file "hit.wav" give "Sounds/hit.wav".
                    if (!fileName.StartsWith("Default"))
                    {
                        path = Path.Combine(sfxFilePath, fileName);
                        path = path.Replace('\\', '/');
                    }
                    else
                        path = fileName;
                    try
                    {
                        // validCount only advances after a buffer loads. A sample whose file fails
                        // reuses this slot for the next child, and attributes that child omits
                        // keep the failed sample's values.
                        if (sample[validCount] == null)
                        {
                            sample[validCount] = new UniSoundFX.SampleInfo();
                        }
                    }
                    catch (Exception) { }

                    TryParseValue<SoundPlayType>(sampleInst, "PlayType", ref sample[validCount].playType);
                    TryParseValue<float>(sampleInst, "Volume", ref sample[validCount].volume);
                    TryParseValue<float>(sampleInst, "Pan", ref sample[validCount].pan);
                    TryParseValue<int>(sampleInst, "Priority", ref sample[validCount].priority);
                    TryParseValue<int>(sampleInst, "LoopCount", ref sample[validCount].loopCount);
                    TryParseValue<int>(sampleInst, "Probability", ref sample[validCount].probability);

                    // Buffers are requested in info-only mode here. WaitUntilFullyLoaded and
                    // MakeSureSoundFXIsOK load the sound data later.
                    UniSoundBuffer buf0 = m_soundBank.AddSound(path, m_system, true);
                    if (buf0 != null)
                    {
                        sample[validCount].buffer = buf0;
                        validCount++;
                    }
                    else
                    {
                        ULogFile.sharedInstance.LogError(string.Format("file not found! --> {0}",path));
                    }
                }
                if (validCount > 0)
                {
                    // The count of loaded samples replaces the declared SampleNum. A mismatch is
                    // logged only when SampleNum was positive. Example: SampleNum 3 with two
                    // loadable files logs the mismatch and stores 2.
                    if (sfx.sampleNum != validCount)
                    {
                        if (sfx.sampleNum > 0)
                        {
                            ULogFile.sharedInstance.Log(string.Format("GESoundFXBank::loadSoundFXFile {0}: sfx->sampleNum[{1}] != sampleNum[{2}] \n",
                            sfx.sfxName, sfx.sampleNum, validCount));
                        }
                        sfx.sampleNum = validCount;
                    }

                    sfx.samples = new UniSoundFX.SampleInfo[sfx.sampleNum];
                    for (int sampleIndex = 0; sampleIndex < sfx.sampleNum; sampleIndex++)
                    {
                        sfx.samples[sampleIndex] = sample[sampleIndex];
                    }
                }
                // The first sample to play is drawn only for effects that made it into the bank.
                if (validCount == 0 || !AddSoundFX(sfx, enableOverwrite))
                    sfx = null;
                if (sfx != null)
                    sfx.GenNextSampleRandom();
            }

            return 0;
        }

        //***PREDICATE***//
        // ret true if load all samples
        public bool WaitUntilFullyLoaded(UniSoundFX sfx)
        {
            int numInited = 0;
            for (int i = 0; i < sfx.sampleNum; i++)
            {
                UniSoundFX.SampleInfo sampleInfo = sfx.samples[i];
                if (sampleInfo.buffer == null)
                {
                    sampleInfo.buffer = m_soundBank.AddSound(sfx.samples[i].file, m_system, false);
                }
                sampleInfo.buffer.Prefetch();
                if (sampleInfo.buffer.Loaded())
                    numInited++;
            }
            return numInited == sfx.sampleNum;
        }

        /// <summary>
        /// Returns true if at least one buffer's SetImmortal call returned true. Samples without a
        /// buffer are skipped.
        /// </summary>
        public bool SetFXDataImmortal(UniSoundFX sfx, bool immortal = false)
        {
            bool status = false;
            for (int i = 0; i < sfx.sampleNum; i++)
            {
                UniSoundBuffer buf = sfx.samples[i].buffer;
                if (buf != null)
                {
                    status |= buf.SetImmortal(immortal);
                }
            }
            return status;
        }

        // load sound if is not
        public void MakeSureSoundFXIsOK(UniSoundFX sfx, bool immortal = false)
        {
            // Missing buffers are fully loaded and given the immortal flag. A buffer that fails to
            // load leaves the sample without one. Existing buffers are prefetched and have their
            // flag set again.
            for (int i = 0; i < sfx.sampleNum; i++)
            {
                if (sfx.samples[i].buffer == null)
                {
                    UniSoundBuffer buf = m_soundBank.AddSound(sfx.samples[i].file, m_system, false);
                    if (buf != null)
                    {
                        sfx.samples[i].buffer = buf;
                        buf.SetImmortal(immortal);
                    }
                }
                else
                {
                    UniSoundBuffer buf = sfx.samples[i].buffer;
                    buf.Prefetch();
                    buf.SetImmortal(immortal);
                }
            }
        }

        /// <summary>
        /// Only effects of type Music have their sample data unloaded. The buffer objects stay
        /// attached, so they can be loaded again later.
        /// </summary>
        public void ReleaseMusicSoundFX(UniSoundFX sfx)
        {
            if (sfx.soundType == SoundType.Music)
            {
                for (int i = 0; i < sfx.sampleNum; i++)
                {
                    if (sfx.samples[i].buffer != null)
                    {
                        sfx.samples[i].buffer.Unload();
                    }
                }
            }
        }

        public UniSoundFX GetSoundFX(int id)
        {
            // Out-of-range ids, including the -1 that GetSoundFXID returns on a miss, give null.
            if (id >= m_soundFXBank.Count
                || id < 0)
            {
                return null;
            }
            return m_soundFXBank[id];
        }

        public int GetSoundFXID(string sfxName)
        {
            int ret = -1;
            if (m_soundFXBankName.TryGetValue(sfxName, out ret))
            {
                return ret;
            }
            // Empty names and "0" still return -1, but without a log entry.
            if (!string.IsNullOrEmpty(sfxName) && sfxName != "0")
                ULogFile.sharedInstance.Log(string.Format("GESoundFXBank::GetSoundFXID failed: not found {0}\n", sfxName));
            return -1;
        }

        /// <summary>
        /// Empties both the list and the name map, so every earlier id becomes invalid. The sound
        /// bank reference is dropped without calling Clear on it.
        /// </summary>
        public void Release()
        {
            for (int i = 0; i < m_soundFXBank.Count; i++ )
            {
                m_soundFXBank[i] = null;
            }
            m_soundFXBank.Clear();
            m_soundFXBankName.Clear();
            if (m_soundBank != null)
            {
                m_soundBank = null;
            }
        }

        public bool AddSoundFX(UniSoundFX sfx, bool enableOverwrite)
        {
            if (sfx == null)
            {
                return false;
            }
            string handle = sfx.sfxName;
            int newIndex = m_soundFXBank.Count;
            int existingIndex = 0;
            // A new name maps to the index the effect is about to take. With enableOverwrite, an
            // existing name has its list slot replaced in place, so its id stays the same.
            if (!m_soundFXBankName.TryGetValue(handle, out existingIndex))
            {
                m_soundFXBankName.Add(handle, newIndex);
            }
            else if (enableOverwrite)
            {
                m_soundFXBank[existingIndex] = null;
                m_soundFXBank[existingIndex] = sfx;
                return true;
            }
            else
            {
                ULogFile.sharedInstance.Log(string.Format("SoundFX is ready exist! : {0}, please delete it.", sfx.sfxName));
            }

            m_soundFXBank.Add(sfx);
            return true;
        }

        public List<UniSoundFX> GetSFXList()
        { 
            return m_soundFXBank;
        }

        /// <summary>
        /// Clears the bank's filename cache once loading is done. Buffers already handed out remain
        /// in use.
        /// </summary>
        public void PostInit()
        {
            if (m_soundBank != null)
            {
                m_soundBank.PostLoaded();
            }
        }

        public void FreeMemory(UniSoundBuffer obj)
        {
            if (obj != null)
            {
                obj.Release();
            }
        }

        // GetAllSoundFXHandle
        public List<string> GetAllHandleName()
        {
            // Names come from the map, so they are listed in dictionary order, not in id order.
            var soundList = new List<string>(m_soundFXBankName.Count);
            foreach (var i in m_soundFXBankName)
            {
                if (i.Key != null)
                {
                    soundList.Add(i.Key.ToString());
                }
            }
            return soundList;
        }

        //! Dump
        public void Dump()
        {
            m_soundBank.Dump();
        }
    }
}
