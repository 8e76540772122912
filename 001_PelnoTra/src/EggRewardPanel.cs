/*
 * Shows an event description in a banner that slides in from the right edge, stays for three
 * seconds, slides out to the left and then closes itself. Open finds or creates the panel and
 * calls SetData, whose tween calls OnMoveFinish when it ends. Update then waits on m_isMove and
 * m_initTime before calling MoveOutGame, whose tween calls RemoveThisPanel when it ends.
 */
using UnityEngine;
using Common;

public class EggRewardPanel : UIScene
{
    UILabel m_StaticLabel_0;

    float m_screenScaleSize;
    int m_screenWidth;
    Transform m_offest;

    float m_initTime;
    bool m_isMove;
    float m_waitTime = 3;

    public EggRewardPanel()
    {
    }

    /// <summary>
    /// Returns null when no escort event exists for eventId; otherwise the panel shows that event's
    /// name.
    /// </summary>
    public static EggRewardPanel Open(int eventId = 0)
    {
        Database.EscortEvent escortEvent = Database.EscortEvent.Get(eventId);
        if (escortEvent != null)
        {
            return Open(escortEvent.event_name);
        }

        return null;
    }

    /// <summary>
    /// A null or empty description opens nothing and returns null. An instance already found by
    /// type is re-activated and given the new text.
    /// </summary>
    public static EggRewardPanel Open(string eventDesc)
    {
        if (!string.IsNullOrEmpty(eventDesc))
        {
            EggRewardPanel uiPanel = UIManager.Instance.FindUISceneByType<EggRewardPanel>();

            if (uiPanel == null)
            {
                uiPanel = UIManager.Instance.OpenScene<EggRewardPanel>("UI/Panel/EscortPanel/EggRewardPanel", false, true);
            }
            else
                uiPanel.gameObject.SetActive(true);

            uiPanel.SetData(eventDesc);

            return uiPanel;
        }

        return null;
    }

    void Awake()
    {
        m_offest = transform.Find("Anchor/Offset");

        // Converts the screen width into UI units. With a 1920x1080 screen and a manualHeight of
        // 720, the scale is 1.5 and m_screenWidth is 1280, so the offset starts just past the
        // right edge.
        m_screenScaleSize = (float)Screen.height / ((UIRoot)UIManager.Instance.root.transform.GetComponent<UIRoot>()).manualHeight;
        m_screenWidth = (int)(Screen.width / m_screenScaleSize);
        m_offest.localPosition = new Vector3(m_screenWidth, 0, 0);

        m_StaticLabel_0 = transform.Find("Anchor/Offset/NormalMode/Bg/StaticLabel_0").GetComponent<UILabel>();
    }

    public void SetData(string eventDesc)
    {
        m_StaticLabel_0.text = eventDesc;

        Vector3 fromPos = new Vector3(0, 0, 0);
        Vector3 toPos = new Vector3(m_screenWidth + 20, 0, 0);
        // The two vectors are passed in the opposite order to the parameter names, so the tween
        // runs from m_screenWidth + 20 back to 0 and slides the banner in.
        SetTweenComponent(m_offest.gameObject, toPos, fromPos);
    }

    void SetTweenComponent(GameObject obj, Vector3 fromPos, Vector3 toPos)
    {
        TweenPosition tweenPos = obj.AddComponent<TweenPosition>();
        tweenPos.duration = 1;
        tweenPos.from = fromPos;
        tweenPos.to = toPos;
        tweenPos.onFinished.Clear();

        tweenPos.onFinished.Add(new EventDelegate(OnMoveFinish));
        
    }

    void Update()
    {
        // Time.time is scaled time, so the three-second hold stretches or stops with
        // Time.timeScale.
        if (m_isMove && Time.time - m_initTime >= m_waitTime)
        {
            m_isMove = false;
            MoveOutGame();
        }
    }

    void OnMoveFinish()
    {
        m_initTime = Time.time;
        m_isMove = true;
    }

    void MoveOutGame()
    {
        TweenPosition tweenPos = TweenPosition.Begin(m_offest.gameObject, 0.5f, new Vector3(-m_screenWidth, 0, 0));
        tweenPos.onFinished.Clear();
        tweenPos.onFinished.Add(new EventDelegate(RemoveThisPanel));
    }

    void RemoveThisPanel()
    {
        UIManager.Instance.CloseScene(this);
    }
}
