/*
 * Tweens a UISprite's fillAmount from `from` to `to` by linear interpolation on the tweener's
 * factor; for example, from 0 to 1 at factor 0.25 sets 0.25.
 */
using UnityEngine;

/// <summary>
/// Sprite Fill Amount tween.
/// </summary>
[RequireComponent(typeof(UISprite))]
public class TweenSpriteFillAmount : UITweener
{
    UISprite m_sprite;
    [Range(0, 1)]
    public float from = 1f;
    [Range(0, 1)]
    public float to = 1f;

    public UISprite cached
    {
        get
        {
            // Fetches the UISprite lazily, once; RequireComponent keeps one on the object.
            if (m_sprite == null)
            {
                m_sprite = GetComponent<UISprite>();
            }
            return m_sprite;
        }
    }

    public float value
    {
        get
        {
            return cached.fillAmount;
        }
        set
        {
            cached.fillAmount = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }

    public static TweenSpriteFillAmount Begin(UISprite sp, float duration, float from, float to)
    {
        TweenSpriteFillAmount twfa = Begin<TweenSpriteFillAmount>(sp.gameObject, duration);
        twfa.from = from;
        twfa.to = to;
        // A zero or negative duration jumps straight to the end value and disables the tweener, so
        // it never animates.
        if (duration <= 0)
        {
            twfa.Sample(1f, true);
            twfa.enabled = false;
        }
        return twfa;
    }

    /// <summary>
    /// Set the 'from' value to the current one.
    /// </summary>

    public override void SetStartToCurrentValue() { from = value; }

    /// <summary>
    /// Set the 'to' value to the current one.
    /// </summary>

    public override void SetEndToCurrentValue() { to = value; }
}
