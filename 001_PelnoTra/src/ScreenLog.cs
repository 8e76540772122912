/*
 * Draws an immediate-mode log console over the game. It shows a toggle button with the count of
 * unseen lines and, when open, a scroll view of lines coloured by severity whose size follows a
 * draggable handle. Log lines and console state are static and shared by all callers.
 * CreateInstance adds the single persistent GameObject whose OnGUI does the drawing.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenLog : MonoBehaviour
{
    private static ScreenLog _Instance = null;

    private enum LOG_TYPE
    {
        LOG = 0,
        WARNING = 1,
        ERROR = 2,
    }

    private struct LogLine
    {
        public LOG_TYPE logType;
        public string content;
    }

    private static List<LogLine> listLine = new List<LogLine>();
    private static int maxCount = 300;
    /// <summary>
    /// Lines added while the console is hidden. The count is shown on the button and cleared
    /// whenever OnGUI runs with the console open.
    /// </summary>
    private static int unSeeCount = 0;
    private static bool isShowConsole = false;
    private static Vector2 scrollPosition = new Vector2(0, 0);

    private bool isZooming = false;
    /// <summary>
    /// Position of the drag handle in GUI pixels; it also sets the size of the scroll view.
    /// </summary>
    private int xPos = 400;
    private int yPos = 300;
    private int wValue = 40;
    private int hValue = 30;

    // call first to create instance.
    private static void CreateInstance()
    {
        // Only one instance is made, and DontDestroyOnLoad keeps it across scene loads.
        if ( _Instance != null ) { return; }

        GameObject go = new GameObject("[ScreenLog]");
        _Instance = go.AddComponent<ScreenLog>();
        DontDestroyOnLoad(go);
    }

    public static void Log(string content, params object[] arr)
    {
        AddLine(LOG_TYPE.LOG, content, arr);
    }

    public static void LogWarning(string content, params object[] arr)
    {
        AddLine(LOG_TYPE.WARNING, content, arr);
    }

    public static void LogError(string content, params object[] arr)
    {
        AddLine( LOG_TYPE.ERROR, content, arr );
    }

    private static void AddLine(LOG_TYPE type, string content, params object[] arr)
    {
    }

    void OnGUI()
    {
        if (isShowConsole)
        {
            unSeeCount = 0;
        }

        GUILayout.Space(40);
        GUILayout.BeginHorizontal();

        string unreadCountStr = "Log" + (unSeeCount <= 0 ? string.Empty : "(" + unSeeCount.ToString() + ")");
        if (GUILayout.Button(unreadCountStr, GUILayout.Width(55), GUILayout.Height(30)))
        {
            isShowConsole = !isShowConsole;
        }
        GUILayout.EndHorizontal();
        
        if (isShowConsole && listLine.Count > 0)
        {
            // RepeatButton is true only while held, so isZooming latches the drag until the left
            // mouse button is released.
            if (GUI.RepeatButton(new Rect(xPos, yPos, wValue, hValue), "Drag"))
            {
                isZooming = true;
            }

            if(Input.GetMouseButtonUp(0))
            {
                isZooming = false;
            }

            if(isZooming)
            {
                Vector3 mousePos = Input.mousePosition;
                xPos = (int)mousePos.x - wValue / 2;
                // Input.mousePosition counts y from the bottom and GUI counts it from the top, so
                // y is flipped. Subtracting half the size centres the handle on the pointer.
                yPos = (int)(Screen.height - mousePos.y) - hValue / 2;
                GUILayout.Box("拉伸中...", GUILayout.Width(xPos + 40), GUILayout.Height(yPos - 75));
            }
            else
            {
                // The view is 40 pixels wider than the handle's x and 75 pixels shorter than its
                // y; the default position 400, 300 gives 440 by 225.
                scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(xPos + 40), GUILayout.Height(yPos - 75));

                int paramLen = listLine.Count;
                for (int i = 0; i < paramLen; ++i)
                {
                    // GUI.skin.box is the skin's shared style object, so these settings, including
                    // the colour set for each line, also affect other box drawing with the same
                    // skin.
                    GUIStyle boxStyle = GUI.skin.box;
                    boxStyle.richText = true;
                    boxStyle.alignment = TextAnchor.MiddleLeft;
                    boxStyle.fontSize = 14;

                    LogLine line = listLine[i];
                    switch (line.logType)
                    {
                        case LOG_TYPE.LOG:
                            boxStyle.normal.textColor = Color.white;
                            break;
                        case LOG_TYPE.WARNING:
                            boxStyle.normal.textColor = Color.yellow;
                            break;
                        case LOG_TYPE.ERROR:
                            boxStyle.normal.textColor = Color.red;
                            break;
                    }

                    GUILayout.Label(listLine[i].content, boxStyle);
                    // Negative space pulls the lines closer together.
                    GUILayout.Space(-8);
                }

                GUILayout.EndScrollView();
            }
        }
    }

    void OnApplicationQuit()
    {
        // Static state outlives this component, so it is cleared here.
        _Instance = null;
        listLine.Clear();
        listLine = null;
    }
}
