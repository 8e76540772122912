/*
 * Drains a UISprite's fillAmount toward a target. The drop starts after a 0.3 second wait, then
 * each frame subtracts half the time elapsed since the wait from the last written value, so it
 * speeds up until it clamps at the target. The from field always mirrors the last written fill.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class HeadBloodEff : MonoBehaviour
{
    private const float showEffWaitTime = 0.3f;
    private float from;
    private float to;
    private float runTime;
    private bool needUpdate = false;
    private UISprite mSprite;
    public UISprite cachedSprite
    {
        get
        {
            if (mSprite == null)
            {
                mSprite = GetComponent<UISprite>();
            }
            return mSprite;
        }
    }

    void Update()
    {
        if (needUpdate)
        {
            if (runTime > showEffWaitTime)
            {
                // Example: from 1 and to 0.5, with frames at runTime 0.4 and 0.5, goes 1 → 0.95 →
                // 0.85.
                var curValue = from - (runTime - showEffWaitTime) / 2;
                setFormValue = curValue < to ? to : curValue;
                // After the clamp from equals to, so the effect stops on that frame and runTime
                // resets.
                if (from - to < 0.001)
                {
                    needUpdate = false;
                    runTime = 0;
                }
            }
            runTime += Time.deltaTime;
        }
    }

    public float SetCurValue
    {
        set 
        {
            to = value;
            // Only a lower target animates. An equal or higher target is written at once.
            needUpdate = to < from;
            if (!needUpdate)
            {
                setFormValue = to;
                runTime = 0;
            }
        }
    }

    public void SetCurValueEffect(float value , bool isPlayEffect)
    {
        to = value;
        // The animation runs whenever isPlayEffect is true. A higher target is then reached in one
        // step once the wait passes, because the clamp applies.
        needUpdate = isPlayEffect;
        if (!needUpdate)
        {
            setFormValue = to;
            runTime = 0;
        }
    }

    private float setFormValue
    {
        set 
        {
            if (cachedSprite != null)
            {
                from = value;
                cachedSprite.fillAmount = value;
            }
        }
    }
}
