/*
 * Plays a list of sounds through an SFXPlayer on the same GameObject, each starting once its own
 * delay has passed and optionally repeating. The inspector list `sounds` is copied into m_sounds
 * on Awake and OnEnable, so runtime counters never change the configured data. Update then
 * advances a timer, starts due sounds, replays finished ones while repeats remain, and stops once
 * every sound is done.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// VFXSound is for play sound with vfx, could set start time to parallel play
/// </summary>
[ExecuteInEditMode]
[System.Serializable]
public class VFXSound : MonoBehaviour {

    /// <summary>
	/// audio config
	/// </summary>
    [System.Serializable]
    public class AudioConfig
    {
        // base param
        public float    m_startTime = 0;    // start sound play time
        /// <summary>
        /// Counts down once per play, so the total number of plays is max(m_repeat, 1): 3 gives
        /// three plays, and 0 gives one.
        /// </summary>
        public int      m_repeat;           // if loop, need add a special config
        public string   m_audioName;        // sound path
        public bool     m_is3D      = false;// 3d sound
        // runtime param
        public bool     m_isStart   = false;// runtime

        /// <summary>
        /// Runtime flags are copied too; Reset clears them afterwards.
        /// </summary>
        public AudioConfig( AudioConfig cpy )
        {
            m_startTime = cpy.m_startTime;
            m_repeat    = cpy.m_repeat;
            m_audioName = cpy.m_audioName;
            m_is3D      = cpy.m_is3D;
            m_isStart   = cpy.m_isStart;
            m_isDone    = cpy.m_isDone;
        }

        public AudioConfig() { }
        
        public bool     m_isDone    = false;// runtime

    };

    /// <summary>
    /// all of the sounds
    /// </summary>
    [System.Serializable]
    public class Sounds
    {
        // base data
        public List<AudioConfig> m_audios   = new List<AudioConfig>();
    };

    // inpector editor
    [SerializeField]
    public Sounds   sounds  = new Sounds();

    // runtime reference
    protected Sounds   m_sounds = new Sounds();

    // runtime process  
    protected float     m_timer     = 0;
    /// <summary>
    /// Found or added on this GameObject by the first Reset and kept from then on.
    /// </summary>
    protected SFXPlayer m_player    = null;
    /// <summary>
    /// Original repeat counts, captured when the array is missing or the sound count changes. While
    /// the count stays the same, each Reset takes repeats from here rather than from `sounds`.
    /// </summary>
    protected int[]     m_repeat    = null;
    protected double    m_lastTime  = 0;
    protected bool      m_isFinish  = false;

    /// <summary>
	/// Awake this instance.
	/// </summary>
    void Awake()
    {
        Reset();
    }

    /// <summary>
	/// Raises the enable event.
	/// </summary>
    void OnEnable()
    {
        Reset();
    }

    /// <summary>
	/// Reset this instance.
	/// </summary>
    void Reset()
    {
        // A new list of copies each time, so a restart never reuses the decremented counters of
        // the last run.
        m_sounds.m_audios = new List<AudioConfig>();
        for( int i = 0; i < sounds.m_audios.Count; i ++ )
        {
            m_sounds.m_audios.Add( new AudioConfig( sounds.m_audios[i] ) );
        }

        m_timer     = 0;
        // An empty list counts as finished at once, and Update returns immediately.
        m_isFinish  = m_sounds.m_audios.Count == 0 ? true : false;

        if( null == m_player )
        {
            m_player = Common.UnityUtils.RequireComponent<SFXPlayer>( gameObject );
        }

        if( null == m_repeat || m_repeat.Length != m_sounds.m_audios.Count )
        {
            m_repeat = new int[m_sounds.m_audios.Count];
            for( int i = 0; i < m_sounds.m_audios.Count; i ++ )
            {
                m_repeat[i] = m_sounds.m_audios[i].m_repeat;
            }
        }

        for( int i = 0; i < m_sounds.m_audios.Count; i ++ )
        {
            m_sounds.m_audios[i].m_isStart  = false;
            m_sounds.m_audios[i].m_repeat   = m_repeat[i];
            m_sounds.m_audios[i].m_isDone   = false;
        }
    }
    
    /// <summary>
	/// Update this instance.
	/// </summary>
    public void Update()
    {
        if( m_isFinish )
        {
            return;
        }

        float realDeltaTime = Time.deltaTime;
        // A frame longer than 0.1 s advances the timer by only 0.0333 s, so a hitch does not jump
        // ahead through the start delays.
        if( realDeltaTime > 0.1f )
        {
            realDeltaTime = 0.0333f;
        }

        m_timer += realDeltaTime;
        if( null != m_player
         && null != m_sounds.m_audios
         && m_sounds.m_audios.Count > 0 )
        {
            int newDone = 0;
            for( int i = 0; i < m_sounds.m_audios.Count; i ++ )
            {
                AudioConfig cfg = m_sounds.m_audios[i];
                
                // play start
                if( !cfg.m_isStart )
                {
                    // The comparison is strict, so a start time of 0 fires on the first Update
                    // with a positive deltaTime.
                    if( m_timer > cfg.m_startTime )
                    {
                        m_player.Play( cfg.m_audioName, cfg.m_is3D );
                        cfg.m_repeat --;
                        cfg.m_isStart = true;
                    }

                    // A sound that has just started is not checked for completion in the same
                    // frame.
                    continue;
                }

                // wait play finish
                if( !cfg.m_isDone
                 && m_player.IsFinished( cfg.m_audioName ) )
                {
                    if( cfg.m_repeat > 0 )
                    {
                        m_player.Play( cfg.m_audioName, cfg.m_is3D );
                        cfg.m_repeat --;
                    }
                    else
                    {
                        cfg.m_isDone = true;
                    }
                }

                // check done number
                if( cfg.m_isDone )
                {
                    newDone ++;
                }
            }
            
            // update all done
            if( newDone == m_sounds.m_audios.Count )
            {
                m_isFinish = true;
            }
        }
    }

}
