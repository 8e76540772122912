/*
 * Shows a countdown number that fades in over 0.2 s when set and fades out over 0.7 s when hidden,
 * reusing one TweenAlpha on the label.
 */
using UnityEngine;

public class GuardSkyCityPanel : UIScene
{
    private UILabel m_numLabel;

    private void Awake()
    {
        m_numLabel = transform.Find("Anchor/Offset").Find("Num").GetComponent<UILabel>();
    }

    public void SetNum(int num)
    {
        TweenAlpha ta = Common.UnityUtils.RequireComponent<TweenAlpha>(m_numLabel.gameObject);
        ta.ResetToBeginning();
        ta.from = 0;
        ta.to = 1;
        ta.duration = 0.2f;
        ta.PlayForward();
        m_numLabel.gameObject.SetActive(true);
        // A zero leaves the old text in place, though the label still fades in.
        if (num != 0)
            m_numLabel.text = num.ToString();
    }

    public void HiddenNum()
    {
        TweenAlpha ta = Common.UnityUtils.RequireComponent<TweenAlpha>(m_numLabel.gameObject);
        ta.ResetToBeginning();
        ta.from = 1;
        ta.to = 0;
        ta.duration = 0.7f;
        ta.PlayForward();
    }
}
