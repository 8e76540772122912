/*
 * Keeps one hidden MonoBehaviour, kept across scene loads, that invokes an assignable callback
 * every frame. The instance getter creates its GameObject on first use. Awake also records itself
 * as the instance, and StopTicker clears the callback.
 */
using UnityEngine;

public class HUDTicker : MonoBehaviour {
    // HUD
    private static HUDTicker m_HUDTicker;
    static public HUDTicker instance
    {
        get
        {
            //No instance found? Create one
            if (m_HUDTicker == null)
            {
                GameObject obj = new GameObject();
                obj.name = "HUDTicker";
                DontDestroyOnLoad(obj);
                obj.hideFlags = HideFlags.HideInHierarchy;
                m_HUDTicker = Common.UnityUtils.RequireComponent<HUDTicker>(obj);
            }
            return m_HUDTicker;
        }
    }
    void Awake()
    {
        m_HUDTicker = this;
    }
    /// <summary>
    /// Assigning with = replaces earlier subscribers, while += adds to them.
    /// </summary>
    public System.Action tickingFunc;
    void Update()
    {
        if (tickingFunc != null)
        {
            tickingFunc();
        }
    }
    public void StopTicker()
    {
        tickingFunc = null;
    }
}
