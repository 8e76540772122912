/*
 * Tracks sound effects started on behalf of one owner transform, in one of two modes. In normal
 * mode, Play starts sounds at once and keeps them in a list. Each Update drops finished sounds and
 * moves 3D sounds to the owner's position. In sequence mode, requests are queued and Update plays
 * them one at a time, honouring each entry's delay. Entries are added at the front, and the oldest
 * entry at the back is the one handled.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UniSound
{
    /// <summary>
    /// One tracked request. id is -1 until the sound system returns a handle. A non-empty sfxName
    /// on a sequence entry means it has not started yet.
    /// </summary>
    class SFXInst
    {
        public int id;
        public bool is3D;
        public float delay;
        public string sfxName;
        public SFXInst()
        {
            id = -1;
            is3D = false;
            delay = 0;
            sfxName = string.Empty;
        }
        public SFXInst(int _id)
        {
            id = _id;
            is3D = false;
            delay = 0;
            sfxName = string.Empty;
        }
        public SFXInst(int _id, bool _is3d)
        {
            id = _id;
            is3D = _is3d;
            delay = 0;
            sfxName = string.Empty;
        }

        /// <summary>
        /// Lets an entry be used wherever a sound handle int is expected.
        /// </summary>
        static public implicit operator int(SFXInst val)
        {
            return val.id;
        }
    }

    public class BindSFXContainer
    {
        Transform m_owner;
        bool m_isSequence = false;
        LinkedList<SFXInst> m_container = new LinkedList<SFXInst>();

        public BindSFXContainer()
        {
        }

        public void Bind(Transform entity)
        {
            m_owner = entity;
        }

        public void Update(float dt)
        {
            if (m_container.Count == 0)
            {
                return;
            }

            // Only the last node, the oldest request, is handled per frame. Example: in sequence
            // mode, Play("a") then Play("b") gives the list [b, a], so "a" starts first and "b"
            // waits until "a" finishes.
            if (m_isSequence)
            {
                SFXInst tmp = m_container.Last.Value;
                if (tmp.delay > 0)
                {
                    tmp.delay -= dt;
                }
                if (tmp.delay <= 0)
                {
                    // A pending entry is started once its delay is used up. If the start fails
                    // with -1, the entry is dropped so the queue can move on. On success its name
                    // is cleared, which marks it as started. Later frames then only poll it for
                    // completion.
                    if (!string.IsNullOrEmpty(tmp.sfxName))
                    {
                        tmp.id = UniSoundSystem.sharedInstance.PlayByName(
                            tmp.sfxName, SoundType.UnDefine, null, tmp.is3D, 
                            0, 0, 0, 0, 0, -1, null
                        );
                        if (tmp.id == -1)
                        {
                            m_container.RemoveLast();
                        }
                        else
                        {
                            tmp.sfxName = string.Empty;
                        }
                    }
                    else if (UniSoundSystem.sharedInstance.IsSoundFinished(tmp.id))
                    {
                        m_container.RemoveLast();
                    }
                }
            }
            else
            {
                // Removal inside the walk saves Next before Remove, because a removed node's Next
                // is no longer usable. Live 3D sounds are re-positioned at the owner every frame.
                // Sequence mode does not do this.
                for (var node = m_container.First; node != null; )
                {
                    var inst = node.Value;
                    if (UniSoundSystem.sharedInstance.IsSoundFinished(inst.id))
                    {
                        var saveNext = node.Next;
                        m_container.Remove(node);
                        node = saveNext;
                    }
                    else
                    {
                        if (inst.is3D && m_owner != null)
                        {
                            UniSoundSystem.sharedInstance.UpdateSFXInstancePos(inst.id,
                                m_owner.position.x, m_owner.position.y, m_owner.position.z);
                        }
                        node = node.Next;
                    }
                }
            }
        }
        
        public bool IsPlaying()
        {
            return m_container.Count != 0;
        }

        public void StopAll()
        {
            for (var node = m_container.First; node != null; node = node.Next)
            {
                if (node.Value.id != -1)
                {
                    UniSoundSystem.sharedInstance.StopSound(node.Value.id, true);
                }
            }
            m_container.Clear();
        }

        /// <summary>
        /// In sequence mode only the current, oldest entry is stopped and removed, and the rest of
        /// the queue stays. In normal mode every sound is stopped.
        /// </summary>
        public void Stop()
        {
            if (m_container.Count != 0)
            {
                if (m_isSequence)
                {
                    SFXInst inst = m_container.Last.Value;
                    if (inst.id != -1)
                    {
                        UniSoundSystem.sharedInstance.StopSound(inst.id, true);
                    }
                    m_container.RemoveLast();
                }
                else
                {
                    StopAll();
                }
            }
        }

        /// <summary>
        /// Changing mode stops and clears everything, because entries made in one mode follow
        /// different rules in the other.
        /// </summary>
        public void SetSequence(bool flag = true)
        {
            if (flag != m_isSequence)
            {
                StopAll();
            }
            m_isSequence = flag;
        }

        public bool Play(string name, bool is3d = true)
        {
            if (m_isSequence)
            {
                return AddSeqNode(name, 0, is3d);
            }
            SFXInst inst = new SFXInst();
            // A 3D request without an owner is downgraded to 2D, since there is no position to
            // follow. The start position is the owner's, or the origin.
            is3d = is3d && m_owner != null;
            var pos = m_owner == null ? Vector3.zero : m_owner.transform.position;
            inst.id = UniSoundSystem.sharedInstance.PlayByName(
                name, SoundType.UnDefine, null, is3d,
                pos.x, pos.y, pos.z, 0, 0, -1, null
            );
            if (inst.id != -1)
            {
                inst.is3D = is3d;
                inst.sfxName = name;
                m_container.AddFirst(inst);
                return true;
            }
            return false;
        }

        public bool PlayById(int id, bool is3d = true)
        {
            // In sequence mode the id is turned into its effect name and queued by name. An
            // unknown id or an empty name returns false.
            if (m_isSequence)
            {
                var sfx = UniSoundSystem.sharedInstance.GetSFXInfo(id);
                if (sfx == null)
                    return false;
                string name = sfx.sfxName;
                return !string.IsNullOrEmpty(name) && AddSeqNode(name, 0, is3d);
            }
            SFXInst inst = new SFXInst();
            is3d = is3d && m_owner != null;
            // This path starts at position 0,0,0. For 3D sounds, the next Update moves it to the
            // owner. No sfxName is stored, so IsFinished by name never finds these entries.
            inst.id = UniSoundSystem.sharedInstance.Play(
                id, SoundType.UnDefine, null, is3d,
                0, 0, 0, 0, 0, -1, null, 0u
            );
            if (inst.id != -1)
            {
                inst.is3D = is3d;
                m_container.AddFirst(inst);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Queues a request with no handle yet. Update starts it later. It refuses in normal mode
        /// or for an empty name.
        /// </summary>
        public bool AddSeqNode(string name, float delay = 0f, bool is3d = true)
        {
            if (!m_isSequence || string.IsNullOrEmpty(name))
            {
                return false;
            }
            SFXInst inst = new SFXInst();
            inst.is3D = is3d;
            inst.delay = delay;
            inst.sfxName = name;
            m_container.AddFirst(inst);
            return true;
        }

        /// <summary>
        /// Checks the newest entry with that name, since new entries sit at the front. In sequence
        /// mode, started entries have had their name cleared, so only entries still waiting can
        /// match. A name with no match reports finished.
        /// </summary>
        public bool IsFinished(string name)
        {
            for (var node = m_container.First; node != null; node = node.Next)
            {
                if (node.Value.sfxName == name)
                {
                    return UniSoundSystem.sharedInstance.IsSoundFinished(node.Value.id);
                }
            }
            return true;
        }
    }
}
