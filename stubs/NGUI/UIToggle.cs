// Stand-in for NGUI: UIToggle, an on/off switch; toggles sharing a group number switch each other
// off. UIToggledObjects shows and hides objects with its toggle.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public static BetterList<UIToggle> list = new BetterList<UIToggle>();

    /// <summary>The toggle whose onChange is running.</summary>
    public static UIToggle current;

    /// <summary>Toggles with the same non-zero group form a radio group.</summary>
    public int group = 0;
    public UIWidget activeSprite;
    public bool startsActive = false;
    public bool optionCanBeNone = false;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [HideInInspector][SerializeField] bool mIsActive = true;
    bool mStarted = false;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value || optionCanBeNone || !mStarted) Set(value);
        }
    }

    public bool isColliderEnabled
    {
        get
        {
            Collider c = GetComponent<Collider>();
            return c == null || c.enabled;
        }
    }

    /// <summary>Sets the value, as a click on the toggle would.</summary>
    public void SetValue(bool state)
    {
        value = state;
    }

    /// <summary>The toggle of the group that is on, if any.</summary>
    public static UIToggle GetActiveToggle(int group)
    {
        for (int i = 0; i < list.size; ++i)
        {
            UIToggle toggle = list[i];
            if (toggle != null && toggle.group == group && toggle.mIsActive) return toggle;
        }
        return null;
    }

    protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }

    protected virtual void OnDisable() { list.Remove(this); }

    protected virtual void Start()
    {
        if (mStarted) return;
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive);
    }

    protected virtual void OnClick()
    {
        if (enabled && isColliderEnabled) value = !value;
    }

    void Set(bool state)
    {
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
            if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
            return;
        }
        if (mIsActive == state) return;

        // Switching one on switches the others of its group off first.
        if (group != 0 && state)
        {
            for (int i = 0; i < list.size; )
            {
                UIToggle cb = list[i];
                if (cb != this && cb != null && cb.group == group) cb.Set(false);
                if (list.size != 0 && i < list.size && list[i] != cb) continue;
                ++i;
            }
        }

        mIsActive = state;
        if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;

        UIToggle prev = current;
        current = this;
        try
        {
            EventDelegate.Execute(onChange);
        }
        finally
        {
            current = prev;
        }

        UIToggledObjects objects = GetComponent<UIToggledObjects>();
        if (objects != null) objects.Toggle(state);
    }
}

public class UIToggledObjects : MonoBehaviour
{
    public List<GameObject> activate = new List<GameObject>();
    public List<GameObject> deactivate = new List<GameObject>();

    /// <summary>Shows the activate list and hides the deactivate list when on, the reverse when off.</summary>
    public void Toggle(bool val)
    {
        if (!enabled) return;
        for (int i = 0; i < activate.Count; ++i) if (activate[i] != null) activate[i].SetActive(val);
        for (int i = 0; i < deactivate.Count; ++i) if (deactivate[i] != null) deactivate[i].SetActive(!val);
    }

    protected virtual void Awake()
    {
        UIToggle toggle = GetComponent<UIToggle>();
        if (toggle != null && toggle.enabled && toggle.gameObject.activeInHierarchy) Toggle(toggle.value);
    }
}
