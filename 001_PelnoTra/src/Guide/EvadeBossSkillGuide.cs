/*
 * Loops a hint animation while GuideManager.IsInBossSkillGuide is true. Enabling sets that flag,
 * resets the sprite and runs Begin: after 0.3 s it fades and scales in, after another 0.3 s it
 * starts the 0.5 s position tween, and after a further 0.3 s it plays the fade and scale in
 * reverse. When the reversed scale tween finishes, Play restarts the cycle if the flag is still
 * set, or deactivates the object if not.
 */
using UnityEngine;
using System.Collections;

namespace Guide
{
    public class EvadeBossSkillGuide : MonoBehaviour
    {
        const float DurationTime = 0.3f;
        TweenAlpha m_ta;
        TweenPosition m_tp;
        TweenScale m_ts;
        Vector3 m_orgPos;
        UISprite m_sp;
        EventDelegate m_del;
        void Awake()
        {
            m_ta = gameObject.GetComponent<TweenAlpha>();
            m_tp = gameObject.GetComponent<TweenPosition>();
            m_ts = gameObject.GetComponent<TweenScale>();
            m_sp = gameObject.GetComponent<UISprite>();
            // The tweens stay disabled until Begin plays them; the object must carry TweenAlpha,
            // TweenPosition, TweenScale and UISprite.
            m_ta.enabled = false;
            m_ts.enabled = false;
            m_tp.enabled = false;
            m_ta.duration = DurationTime;
            m_ts.duration = DurationTime;
            m_tp.duration = 0.5f;
            m_orgPos = transform.localPosition;
            m_del = new EventDelegate(Play);
        }

        void Reset()
        {
            transform.localScale = Vector3.one;
            m_sp.enabled = true;
            m_sp.alpha = 1;
            transform.localPosition = m_orgPos;
            m_tp.ResetToBeginning();
        }

        void OnEnable()
        {
            Singleton<GuideManager>.Instance.IsInBossSkillGuide = true;
            Reset();
            Common.Root.coro.StartCoroutine(Begin());
        }

        IEnumerator Begin()
        {
            yield return new WaitForSeconds(DurationTime);
            if (m_ta != null && m_ts != null)
            {
                m_ta.PlayForward();
                m_ts.PlayForward();
            }
            yield return new WaitForSeconds(DurationTime);
            if (m_tp != null)
            {
                m_tp.PlayForward();
            }
            yield return new WaitForSeconds(DurationTime);
            if (m_ta != null && m_ts != null)
            {
                m_ta.PlayReverse();
                m_ts.AddOnFinished(m_del);
                m_ts.PlayReverse();
            }
        }

        void Play()
        {
            // Removed here because Begin adds it again on each cycle, which would otherwise stack
            // callbacks.
            m_ts.RemoveOnFinished(m_del);
            if (Singleton<GuideManager>.Instance.IsInBossSkillGuide)
            {
                Reset();
                Common.Root.coro.StartCoroutine(Begin());
            }
            else 
            {
                gameObject.SetActive(false);
            }
                

        }
    }
}
