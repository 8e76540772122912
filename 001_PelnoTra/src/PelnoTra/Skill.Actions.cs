using System;

namespace PelnoTra
{
    public partial class Skill
    {
        /// <summary>
        /// Runs the queued actions in order. An action that returns false is not done yet (it
        /// waits for a target or a result) and stops the run; it is tried again on the next call.
        /// </summary>
        private void DoActions()
        {
            while (m_actionList.Count > 0)
            {
                Func<bool> action = m_actionList.Peek();
                if (action != null && !action())
                {
                    break;
                }
                m_actionList.Dequeue();
            }
        }
    }
}
