using UnityEngine;

namespace PelroTo
{
    /// <summary>
    /// Marks a scene object to be drawn with an outline of the given color (e.g. the object the
    /// player points at). The outline pass reads these settings.
    /// </summary>
    public class OutlineObject : MonoBehaviour
    {
        private bool m_enableOutline;
        private Color m_outlineColor = Color.red;

        public bool EnableOutline
        {
            get { return m_enableOutline; }
            set { m_enableOutline = value; }
        }

        public Color OutlineColor
        {
            get { return m_outlineColor; }
            set { m_outlineColor = value; }
        }
    }
}
