/*
 * Flies the attached object, usually a camera, along paired move and view paths with iTween, one
 * pair per index in movePaths and viewPaths. Play or the button calls GetCurrentCurve to take the
 * pair at m_curIndex, registers both paths by lowercase name, and starts linear tweens. Each frame
 * Tick either turns the camera along its motion or makes it look at the view path's object. Once
 * the pair's play time has passed, it starts the next pair or restores the starting pose.
 * m_showGUI both hides the button and enables that timeout check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoveCameraByPath : MonoBehaviour
{
    public enum ViewState
    {
        DEFAULT,
        PLAYING,
        END,
    }

    public List<iTweenPathEX> movePaths = new List<iTweenPathEX>();

    public List<iTweenPathEX> viewPaths = new List<iTweenPathEX>();

    private float m_startTime;

    private bool m_start;

    private int m_curIndex;

    private iTweenPathEX m_curmovePath;

    private iTweenPathEX m_curviewPath;

    private Vector3 m_startPos = Vector3.zero;

    private Quaternion m_startQuatern = Quaternion.identity;

    private Vector3 m_lastPos = Vector3.zero;

    private Vector3 m_curPos = Vector3.zero;

    /// <summary>
    /// Play time in seconds of the current pair. It is 20 until InitRunTime replaces it.
    /// </summary>
    private float m_viewTime = 20f;

    private bool m_showGUI = true;

    /// <summary>
    /// When true, the camera faces its direction of travel. When false, it looks at the moving
    /// view-path object. GetCurrentCurve sets it for each pair.
    /// </summary>
    private bool adjustViewDirAuto = true;

    public ViewState viewState;

    private void Start()
    {
        m_startPos = base.transform.position;
        m_startQuatern = base.transform.rotation;
        m_showGUI = true;
    }

    private void Update()
    {
        Tick();
    }

    private void OnGUI()
    {
        if (m_showGUI && GUI.Button(new Rect(10f, 10f, 150f, 80f), "Run Camera"))
        {
            Play();
        }
    }

    public void View()
    {
        Play();
    }

    public void Tick()
    {
        if (!m_start)
        {
            return;
        }
        m_curPos = base.transform.position;
        if (adjustViewDirAuto)
        {
            // Skipping frames with no movement keeps a zero vector out of LookRotation.
            if (m_curPos != m_lastPos)
            {
                UpdateDirection(m_curPos - m_lastPos);
            }
        }
        else if (m_curviewPath != null)
        {
            base.transform.LookAt(m_curviewPath.gameObject.transform);
        }
        m_lastPos = m_curPos;
        if (!m_showGUI)
        {
            float time = Time.time;
            // Example: the pair started at 5.0s with m_viewTime 15, so from 20.0s on this branch
            // advances or stops.
            if (time - m_startTime > m_viewTime)
            {
                if (movePaths.Count > m_curIndex)
                {
                    m_showGUI = false;
                    iTween.Stop();
                    // The next pair starts only after one end-of-frame wait following iTween.Stop.
                    // The string passed to the callback is ignored here.
                    StartCoroutine(WaitFrameToDo(func: delegate
                    {
                        if (GetCurrentCurve(out m_curmovePath, out m_curviewPath))
                        {
                            InitRunTime();
                            RunViewCam(m_curmovePath, m_curviewPath);
                        }
                        else
                        {
                            Debug.LogError("没有设置相机移动曲线");
                            m_showGUI = true;
                            StopViewCam();
                        }
                    }));
                }
                else
                {
                    m_showGUI = true;
                    StopViewCam();
                }
            }
        }
    }

    private void Play()
    {
        if (GetCurrentCurve(out m_curmovePath, out m_curviewPath))
        {
            InitRunTime();
            RunViewCam(m_curmovePath, m_curviewPath);
            m_showGUI = false;
            viewState = ViewState.PLAYING;
        }
        else
        {
            Debug.LogError("没有设置相机移动曲线");
        }
    }

    public void InitRunTime()
    {
        if (m_curmovePath != null)
        {
            m_viewTime = m_curmovePath.totalePlayTime;
            if (m_curviewPath != null)
            {
                // Uses the longer of the two paths so both finish. For example, move 12s and view
                // 15s give 15s.
                m_viewTime = Mathf.Max(m_curmovePath.totalePlayTime, m_curviewPath.totalePlayTime);
            }
        }
    }

    public void InitCurve(iTweenPathEX tagPath)
    {
        // Keys are lowercased. A name that is already registered is left as it is, so the first
        // path with that name wins.
        if (!(tagPath == null) && !iTweenPath.paths.ContainsKey(tagPath.pathName.ToLower()))
        {
            iTweenPath.paths.Add(tagPath.pathName.ToLower(), tagPath);
        }
    }

    public void RunViewCam(iTweenPathEX movePath, iTweenPathEX viewPath)
    {
        InitCurve(movePath);
        InitCurve(viewPath);
        if (movePath != null)
        {
            UnityEngine.Vector3[] movePoints = iTweenPath.GetPath(movePath.pathName);
            if (movePoints != null)
            {
                // Snaps the camera to the path's first point and syncs both position caches. This
                // way Tick sees no movement on the first frame.
                base.transform.position = movePoints[0];
                m_curPos = base.transform.position;
                m_lastPos = m_curPos;
                iTween.MoveTo(base.gameObject, iTween.Hash("position", base.transform, "path", movePoints, "time", movePath.totalePlayTime, "easetype", "linear"));
                m_showGUI = false;
            }
        }
        if (viewPath != null)
        {
            UnityEngine.Vector3[] viewPoints = iTweenPath.GetPath(viewPath.pathName);
            if (viewPoints != null)
            {
                viewPath.gameObject.transform.position = viewPoints[0];
                iTween.MoveTo(viewPath.gameObject, iTween.Hash("path", viewPoints, "time", viewPath.totalePlayTime, "easetype", "linear"));
            }
        }
        // The start time is taken here, so the timeout counts from when the tweens start.
        m_startTime = Time.time;
        m_start = true;
    }

    public void StopViewCam()
    {
        iTween.Stop();
        // Empties the registry. The next run registers its paths again through InitCurve.
        iTweenPath.paths.Clear();
        m_start = false;
        // Resetting the index makes the next Play begin again at the first pair.
        m_curIndex = 0;
        base.transform.position = m_startPos;
        base.transform.rotation = m_startQuatern;
        viewState = ViewState.END;
    }

    private void UpdateDirection(Vector3 dir)
    {
        base.transform.rotation = Quaternion.LookRotation(dir);
    }

    private bool GetCurrentCurve(out iTweenPathEX movePath, out iTweenPathEX viewPath)
    {
        // An index past the end of either list gives null for that path.
        movePath = ((m_curIndex >= movePaths.Count) ? null : movePaths[m_curIndex]);
        viewPath = ((m_curIndex >= viewPaths.Count) ? null : viewPaths[m_curIndex]);
        if (movePath != null)
        {
            // Auto-facing stays on if the move path asks for it. Otherwise it is on only when
            // there is no view path. Because of this, the check below passes whenever a move path
            // exists.
            adjustViewDirAuto = movePath.adjustViewDirAuto ? movePath.adjustViewDirAuto : viewPath == null;
            if (adjustViewDirAuto || viewPath != null)
            {
                // The index moves past the pair being handed out, so the next call returns the
                // following pair.
                m_curIndex++;
                return true;
            }
        }
        return false;
    }

    private IEnumerator WaitFrameToDo(int frames = 1, System.Action<string> func = null)
    {
        for (int i = 0; i < frames; i++)
        {
            yield return new WaitForEndOfFrame();
        }
        func?.Invoke("test");
    }
}
