/*
 * Shows left and right arrows beside a scroll bar while there is more content in that direction,
 * bobs the visible arrows outward, and scrolls to the matching end when one is clicked. Start
 * records the arrows' rest positions, hides them with zero scale and hooks the clicks and the
 * bar's change event; Update then steps the scroll and moves the arrows each frame.
 */
using UnityEngine;

public class ScrollPrompt : MonoBehaviour
{

    public UIScrollBar uiScrollBar;
    public Transform leftProTrs;
    public Transform rightProTrs;

    public Vector3 speed = new Vector3(0.2f,0,0);
    public float maxMoveDis = 2f;
    private Vector3 leftProPos = Vector3.zero;
    private Vector3 rightProPos = Vector3.zero;
    bool turnLeft, turnRight;
    bool showLeftPro=false, showRightPro=false;
	void Start () 
    {
        if (leftProTrs != null)
        {
            leftProPos = leftProTrs.localPosition;
            leftProTrs.localScale = Vector3.zero;
            UIEventListener.Get(leftProTrs.gameObject).onClick = delegate
            {
                turnLeft = true;
            };
        }
        if (rightProTrs != null)
        {
            rightProPos = rightProTrs.localPosition;
            rightProTrs.localScale = Vector3.zero;
            UIEventListener.Get(rightProTrs.gameObject).onClick = delegate
            {
                turnRight = true;
            };
        }

        // The left arrow shows once the value is at least 0.05 and the right one while it is at
        // most 0.95; between those both show.
        if (uiScrollBar != null)
        {
            EventDelegate.Add(uiScrollBar.onChange, delegate
            {
                if (uiScrollBar == null)
                {
                    return;
                }
                float dpos = uiScrollBar.value;
                showLeftPro = dpos >= 0.05f;
                leftProTrs.localScale = showLeftPro ? Vector3.one : Vector3.zero;
                showRightPro = dpos <= 0.95;
                rightProTrs.localScale = showRightPro ? Vector3.one : Vector3.zero;
            });
        }
    }

    /// <summary>
    /// Applies the same 0.05 step and the 0.01 and 0.99 stop limits as TurnPageButton.
    /// </summary>
    void ShowTurn()
    {
        if (turnLeft)
        {
            uiScrollBar.value = uiScrollBar.value - 0.05f;
            if (uiScrollBar.value < 0.01f)
            {
                turnLeft = false;
            }
        }
        if (turnRight)
        {
            uiScrollBar.value = uiScrollBar.value + 0.05f;
            if (uiScrollBar.value > 0.99f)
            {
                turnRight = false;
            }
        }
    }
	// Update is called once per frame
	void Update () {
        TurnPageButton();
        UpdatePageButtonPos();
	}

    /// <summary>
    /// Each frame a visible arrow moves outward by speed and snaps back to its rest position once
    /// it is maxMoveDis away: with the defaults, 0.2 per frame reaches 2 after ten frames.
    /// </summary>
    void UpdatePageButtonPos()
    {
        if (showLeftPro)
        {
            if (leftProTrs != null)
            {
                leftProTrs.localPosition -= speed;
                float m_dis = Vector3.Distance(leftProTrs.localPosition, leftProPos);
                if (m_dis >= maxMoveDis)
                {
                    leftProTrs.localPosition = leftProPos;
                }
            }
        }
        if (showRightPro)
        {
            if (rightProTrs != null)
            {
                rightProTrs.localPosition += speed;
                float m_dis = Vector3.Distance(rightProTrs.localPosition, rightProPos);
                if (m_dis >= maxMoveDis)
                {
                    rightProTrs.localPosition = rightProPos;
                }
            }
        }
    }

    /// <summary>
    /// A click keeps stepping the value by 0.05 per frame, so from 0.5 the left scroll needs about
    /// ten frames to drop below 0.01; the flag clears only when that limit is crossed.
    /// </summary>
    void TurnPageButton()
    {
        if (uiScrollBar == null)
        {
            return;
        }
        if (turnLeft)
        {
            uiScrollBar.value = uiScrollBar.value - 0.05f;
            if (uiScrollBar.value < 0.01f)
            {
                turnLeft = false;
            }
        }
        if (turnRight)
        {
            uiScrollBar.value = uiScrollBar.value + 0.05f;
            if (uiScrollBar.value > 0.99f)
            {
                turnRight = false;
            }
        }
    }
}
