// Stand-in for NGUI: button components. UIButtonColor tints its target on hover and press,
// UIButton adds the click callbacks and sprite swaps, UIImageButton swaps the sprite of its
// target, UIButtonScale keeps its scale settings.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled,
    }

    public GameObject tweenTarget;
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.grey;
    public float duration = 0.2f;

    protected Color mDefaultColor;
    protected bool mInitDone = false;
    protected State mState = State.Normal;

    /// <summary>Colour of the target when neither hovered nor pressed.</summary>
    public Color defaultColor
    {
        get
        {
            if (!mInitDone) OnInit();
            return mDefaultColor;
        }
        set
        {
            if (!mInitDone) OnInit();
            mDefaultColor = value;
            if (mState == State.Normal) SetColor(value);
        }
    }

    public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

    public State state
    {
        get { return mState; }
        set { SetState(value, false); }
    }

    protected virtual void OnInit()
    {
        mInitDone = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        // Only a UIWidget target is read here and anything else gives white; NGUI also takes the
        // colour of a renderer's material or of a light.
        UIWidget w = tweenTarget.GetComponent<UIWidget>();
        mDefaultColor = w != null ? w.color : Color.white;
    }

    void SetColor(Color c)
    {
        if (tweenTarget == null) return;
        UIWidget w = tweenTarget.GetComponent<UIWidget>();
        if (w != null) w.color = c;
    }

    /// <summary>
    /// The colour is set at once and both duration and instant are ignored, where NGUI tweens it
    /// over duration unless instant is set.
    /// </summary>
    public virtual void SetState(State state, bool instant)
    {
        if (!mInitDone) OnInit();
        if (mState == state) return;
        mState = state;
        switch (state)
        {
            case State.Hover: SetColor(hover); break;
            case State.Pressed: SetColor(pressed); break;
            case State.Disabled: SetColor(disabledColor); break;
            default: SetColor(mDefaultColor); break;
        }
    }

    protected virtual void OnHover(bool isOver)
    {
        if (!enabled) return;
        SetState(isOver ? State.Hover : State.Normal, false);
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (!enabled) return;
        SetState(isPressed ? State.Pressed : State.Normal, false);
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    [SerializeField] string mNormalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;

    bool mEnabled = true;

    public override bool isEnabled
    {
        // A private flag decides here; NGUI's UIButton reads its collider, so a button without one
        // counts as disabled there.
        get { return enabled && mEnabled; }
        set
        {
            if (mEnabled == value) return;
            mEnabled = value;
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    /// <summary>Sprite of the target in the normal state; shown at once when the button is in it.</summary>
    public string normalSprite
    {
        get
        {
            if (mNormalSprite == null)
            {
                UISprite sp = TargetSprite();
                if (sp != null) mNormalSprite = sp.spriteName;
            }
            return mNormalSprite;
        }
        set
        {
            mNormalSprite = value;
            if (mState == State.Normal) SetSprite(value);
        }
    }

    UISprite TargetSprite()
    {
        GameObject target = tweenTarget != null ? tweenTarget : gameObject;
        return target.GetComponent<UISprite>();
    }

    void SetSprite(string sp)
    {
        if (string.IsNullOrEmpty(sp)) return;
        UISprite sprite = TargetSprite();
        if (sprite != null) sprite.spriteName = sp;
    }

    public override void SetState(State state, bool instant)
    {
        string normal = normalSprite;
        base.SetState(state, instant);
        switch (state)
        {
            case State.Hover: SetSprite(hoverSprite); break;
            case State.Pressed: SetSprite(pressedSprite); break;
            case State.Disabled: SetSprite(disabledSprite); break;
            default: SetSprite(normal); break;
        }
    }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try
        {
            EventDelegate.Execute(onClick);
        }
        finally
        {
            current = null;
        }
    }
}

public class UIImageButton : MonoBehaviour
{
    public UISprite target;
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;

    bool mEnabled = true;

    public bool isEnabled
    {
        // A missing collider counts as enabled in this stub; NGUI's UIImageButton reports disabled
        // when it has no enabled collider.
        get
        {
            Collider col = GetComponent<Collider>();
            return mEnabled && (col == null || col.enabled);
        }
        set
        {
            if (mEnabled == value) return;
            mEnabled = value;
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
            UpdateImage();
        }
    }

    void SetSprite(string sprite)
    {
        if (target == null) target = GetComponentInChildren<UISprite>();
        if (target != null && !string.IsNullOrEmpty(sprite)) target.spriteName = sprite;
    }

    void UpdateImage()
    {
        SetSprite(isEnabled ? normalSprite : disabledSprite);
    }

    protected virtual void OnEnable() { UpdateImage(); }

    void OnHover(bool isOver)
    {
        if (isEnabled) SetSprite(isOver ? hoverSprite : normalSprite);
    }

    void OnPress(bool pressed)
    {
        if (isEnabled) SetSprite(pressed ? pressedSprite : normalSprite);
    }
}

public class UIButtonScale : MonoBehaviour
{
    public Transform tweenTarget;
    public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
    public float duration = 0.2f;

    Vector3 mScale;
    bool mStarted = false;

    void Init()
    {
        mStarted = true;
        if (tweenTarget == null) tweenTarget = transform;
        mScale = tweenTarget.localScale;
    }

    void OnPress(bool isPressed)
    {
        if (!enabled) return;
        if (!mStarted) Init();
        // The scale changes at once; NGUI tweens it over duration.
        tweenTarget.localScale = isPressed ? Vector3.Scale(mScale, pressed) : mScale;
    }

    void OnHover(bool isOver)
    {
        if (!enabled) return;
        if (!mStarted) Init();
        tweenTarget.localScale = isOver ? Vector3.Scale(mScale, hover) : mScale;
    }
}
