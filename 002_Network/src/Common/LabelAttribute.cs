using System;

namespace Common
{
    /// <summary>
    /// A text label on an enum member or field, e.g. [Common.Label("0")].
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class LabelAttribute : Attribute
    {
        readonly string m_label;

        public LabelAttribute(string label)
        {
            m_label = label;
        }

        public string label
        {
            get { return m_label; }
        }
    }
}
