using UnityEngine;

namespace Daily
{
    /// <summary>
    /// One content page of the daily panel, a copy of its content template: the challenge button
    /// starts the activity of m_type through DailyManager. Pages with more to show derive from it
    /// (guild battle, dark land, guild copy, guild resident) and may replace the button's handler.
    /// </summary>
    public class ChallengePanelTemplate : UIScene
    {
        protected DailyType m_type;

        /// <summary>
        /// The label of the challenge button; a page hides the button when it is empty.
        /// </summary>
        protected UILabel m_buttonName = null;

        /// <summary>
        /// The queue count label, on pages of activities that queue their players.
        /// </summary>
        private UILabel m_queueNumber = null;

        protected void Awake()
        {
            Transform button = transform.Find("ButtonChallenge");
            m_buttonName = button.Find("Label").GetComponent<UILabel>();
            UIEventListener.Get(button.gameObject).onClick = OnClick_Challenge;

            Transform queue = transform.Find("QueueNumber");
            if (queue != null)
            {
                m_queueNumber = queue.GetComponent<UILabel>();
            }
        }

        protected void OnEnable()
        {
            SetKingworldNumer();
        }

        public void InitParam(DailyType type)
        {
            m_type = type;
        }

        /// <summary>
        /// Shows the last queue count the server sent, on pages that have the label.
        /// </summary>
        public void SetKingworldNumer()
        {
            if (m_queueNumber == null)
            {
                return;
            }
            Network.Messages.GS2U_QueueNumber msg = Singleton<DailyManager>.Instance.m_QueueNumber;
            m_queueNumber.gameObject.SetActive(msg != null);
            if (msg != null)
            {
                m_queueNumber.text = msg.m_queueNumber.ToString();
            }
        }

        void OnClick_Challenge(GameObject go)
        {
            Singleton<DailyManager>.Instance.OnPanelButtonClick(m_type);
        }
    }
}
