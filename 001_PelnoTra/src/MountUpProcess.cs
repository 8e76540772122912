/*
 * Runs the single mount-up progress panel. Open reuses or creates the one instance and restarts
 * its timer, and Update widens the bar until the time runs out. Entering combat, the local player
 * dying, or their HP falling below the highest value seen closes it as terminated. Callers poll
 * IsEnd, which reports an end once the static instance is cleared and also returns the recorded
 * outcome.
 */
using UnityEngine;
using Common;
using PelnoTra;
using Locale;

class MountUpProcess : UIScene
{
    /// <summary>
    /// Null means no bar is running; IsEnd relies on this.
    /// </summary>
    static MountUpProcess s_panel = null;
	/// <summary>
	/// Outcome of the last Close; Open does not reset it, so it is only meaningful after IsEnd
	/// returns true.
	/// </summary>
	static bool s_isTerminaled = false;
	
	float m_timer = 0;
	float m_endTime = 1f;
	int m_oriLenght;
	UISprite m_process;
    int m_lpBlood = 0;
	
	public static MountUpProcess Open(float time)
	{
		s_panel = UIManager.Instance.FindUISceneByType<MountUpProcess>();
		
		if (s_panel == null)
		{
			s_panel = UIManager.Instance.OpenScene<MountUpProcess>("UI/Panel/Mount/MountUpProcess", false, true, true) as MountUpProcess;
		}
		else
		{
			s_panel.gameObject.SetActive(true);
		}
		// Restarts the timer whether the panel was just created or reused.
		s_panel.OnOpen(time);
		
		return s_panel;
	}
	
	public static void Close(bool isTerminaled)
	{
		// The outcome is recorded even when no panel is open.
		s_isTerminaled = isTerminaled;
		
		if(s_panel != null)
		{
			UIManager.Instance.CloseScene(s_panel, true);
            s_panel = null;
        }
	}
	
	public static bool IsEnd(out bool isTerminaled)
	{
		isTerminaled = s_isTerminaled;
		return s_panel == null; 
	}
	
	public static void terminal()
	{
		Close(true);
	}
	
	void Awake()
	{
		Transform tf = transform.FindChild("Anchor/Process");
		m_process = tf == null? null : tf.GetComponent<UISprite>();

		if (m_process != null)
		{
			// Full bar width, which Update scales by elapsed time.
			m_oriLenght = m_process.width;
		}
		tf = transform.FindChild("Anchor/Bg");
		if (tf != null)
		{
			BoxCollider bc = tf.GetComponent<BoxCollider>();
			if (bc != null)
			{
				bc.enabled = false;
			}	
		}

        LocalPlayer lp = WorldState.activeScene != null ? WorldState.activeScene.GetLocalPlayer() : null;
        if (lp != null)
        {
            // HP baseline for OnLPPropertyChanged; it stays 0 if no local player exists yet.
            m_lpBlood = lp.props.GetBaseProp<int>(RolebaseAttribute.Hp);
        }

        Game.Sig.property.slot_AttributeChange_int += OnLPPropertyChanged;

        Game.Sig.Player.slot_DeadResponse += OnPlayerDead;
	}
	
	protected override void OnPreDestroy()
	{
        Game.Sig.property.slot_AttributeChange_int -= OnLPPropertyChanged;

        Game.Sig.Player.slot_DeadResponse -= OnPlayerDead;
    }
	
	void OnOpen(float time)
	{
		m_endTime = time;
		m_timer = 0f;
	}

    void Update()
	{
		m_timer += Time.deltaTime;
		// With time 2 and width 400, after 0.5 s the bar is 400 × 0.25 = 100 wide.
		if (m_timer > m_endTime)
		{
			Close(false);
		}
		else if (m_process != null)
		{
			LocalPlayer lp = WorldState.activeScene != null ? WorldState.activeScene.GetLocalPlayer() : null;
			if (lp != null && lp.props.IsInCombatState())
			{
				Close(true);
			}
			else
			{
				float percent = m_timer / m_endTime;
				m_process.width = (int)(m_oriLenght * percent);
            }
		}
	}

    void OnTerminal(GameObject go)
    {
		Close(true);
    }

    void OnPlayerDead(Player pl)
    {
        if (pl != null && pl.IsLocal())
        {
            OnTerminal(null);
        }
    }

    /// <summary>
    /// Only a drop in the local player's HP terminates. A rise raises the baseline, so after a heal
    /// from 500 to 600, a later 550 terminates.
    /// </summary>
    void OnLPPropertyChanged(Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        if (character != null && character.IsLocal())
        {
            if (type == RolebaseAttribute.Hp)
            {
                int cur = m_lpBlood;
                LocalPlayer lp = WorldState.activeScene != null ? WorldState.activeScene.GetLocalPlayer() : null;
                if (lp != null)
                {
                    cur = lp.props.GetBaseProp<int>(RolebaseAttribute.Hp);
                }
                if (cur < m_lpBlood)
                {
                    OnTerminal(null);
                }
                else
                {
                    m_lpBlood = cur;
                }
            }
        }
    }
}
