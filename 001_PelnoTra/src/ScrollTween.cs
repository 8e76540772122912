using UnityEngine;

/// <summary>
/// Scroll bar value tweener.
/// </summary>

[AddComponentMenu("NGUI/Tween/Tween Scroll")]
public class ScrollTween : UITweener
{
	public float from = 1f;
	public float to = 0f;

    /// <summary>
    /// Scroll bar controlled by the tween.
    /// </summary>

    public UIScrollBar scrollBar;

	/// <summary>
	/// Forces a 0.2 second duration at Start, overriding any value set in the inspector or passed
	/// to Begin before Start runs.
	/// </summary>
	void Start() 
	{ 
		duration = 0.2f;
	}

    protected override void OnUpdate(float factor, bool isFinished)
    {
        // Linear blend: from 1, to 0, factor 0.25 gives 0.75.
        scrollBar.value = from * (1f - factor) + to * factor;
    }

    /// <summary>
    /// Tween the value.
    /// </summary>

    static public ScrollTween Begin(GameObject go, float duration, float alpha)
    {
        // Reads scrollBar at once, so scrollBar must already be assigned on the component found or
        // added on go.
        ScrollTween comp = UITweener.Begin<ScrollTween>(go, duration);
        comp.from = comp.scrollBar.value;
        comp.to = alpha;

        // A zero or negative duration samples at factor 1 and disables the tween, leaving the
        // bar at the target value.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
