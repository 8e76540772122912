/*
 * Scrolls an NGUI scroll view so that a target transform lands at the centre of the panel, then
 * reports back to the caller. On Start it works out the panel's world-space centre and passes it
 * to CenterOn, which starts a SpringPanel toward the shifted position. When the spring settles,
 * the stored GuideInfo is handed to m_DelOnFinished. The scroll view, target, info and callback
 * need to be assigned before Start runs.
 */
using UnityEngine;

namespace Guide
{
    public class ScrollViewMove : MonoBehaviour
    {
        public delegate void OnFinished(GuideInfo info);

        public UIScrollView m_scrollView;
        public Transform m_targetItem;
        public GuideInfo m_info;
        public OnFinished m_DelOnFinished;

        public int springStrength = 8;

        // Use this for initialization
        void Start()
        {
            if (m_scrollView != null && m_scrollView.panel != null)
            {
                Vector3[] corners = m_scrollView.panel.worldCorners;
                // Corners 0 and 2 are opposite corners of the clip region, so their midpoint is
                // its centre; for example, (0,0) and (400,200) give (200,100).
                Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
                CenterOn(m_targetItem, panelCenter);
            }
        }

        /// <summary>
        /// 将某个元素滑动到panel中心
        /// </summary>
        void CenterOn(Transform target, Vector3 panelCenter)
        {
            if (target != null && m_scrollView != null && m_scrollView.panel != null)
            {
                Transform panelTrans = m_scrollView.panel.cachedTransform;
                Vector3 pos = panelTrans.InverseTransformPoint(target.position);
                // Both points are converted into panel-local space, so their difference is the
                // target's distance from the centre in the panel's own units.
                Vector3 targetOffset = panelTrans.InverseTransformPoint(panelCenter);
                Vector3 vOffset = pos - targetOffset;

                // Axes the scroll view can't move on are zeroed, so the spring only travels along
                // allowed directions; z is zeroed to keep the panel on its plane.
                if (!m_scrollView.canMoveHorizontally) vOffset.x = 0f;
                if (!m_scrollView.canMoveVertically) vOffset.y = 0f;
                vOffset.z = 0f;

                // Moving the panel by minus the offset brings the target onto the centre: a target
                // 50 units right of centre lowers the local x by 50. springStrength sets the
                // speed, and onFinished is chained to send the notification.
                SpringPanel.Begin(m_scrollView.panel.cachedGameObject, panelTrans.localPosition - vOffset, springStrength).onFinished = new SpringPanel.OnFinished(onFinished);
            }
        }

        void onFinished()
        {
            // SpringPanel calls this once the motion has settled.
            m_DelOnFinished(m_info);
        }
    }
}
