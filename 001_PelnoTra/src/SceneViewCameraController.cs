/*
 * Drives a camera fly-through made of segments. Each segment has a move path for the camera and
 * optionally a view path whose object the camera faces. One of the two Init methods loads path
 * objects into the index-aligned lists movePaths and viewPaths. StartPlay records the camera pose
 * and runs the first segment. Update times each segment and either chains to the next one after a
 * frame or calls StopViewCamera. That call restores the pose, destroys the path objects, fires
 * endFunc and removes this component, so each run needs a newly added controller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;

/// <summary>
/// 场景视角移动控制器
/// </summary>
public class SceneViewCameraController : MonoBehaviour
{
    /// <summary>
    /// Resource folder in which InstantiateiTweenPathEXPrefab looks for path prefabs.
    /// </summary>
    private static string ms_cameraViewObjPath = "Default/SceneVewPathPrefabs";   // 场景视角路径名称
	public static readonly string cameraMovePathName = "MovePath";          // 移动路径名称
    public static readonly string cameraViewPathName = "ViewPath";          // 视角路径名称
    public delegate void voidDele();
    Vector3 m_startPos = Vector3.zero;                  // 摄像机起始位置
    Quaternion m_startQuatern = Quaternion.identity;    // 摄像机起始角度
    float m_startTime = 0;                              // 开始时间
    Vector3 m_lastPos = Vector3.zero;                   // 上一帧位置
    Vector3 m_curPos = Vector3.zero;                    // 当前帧位置
    /// <summary>
    /// Seconds the current segment lasts before Update moves on. InitRunTime overwrites it for each
    /// segment.
    /// </summary>
    float m_viewTime = 20f;                             // 出场视角最大总时间
    /// <summary>
    /// GetCurrentCurve copies this from each segment's move path. When true the camera faces its
    /// direction of travel; when false it faces the view path's object.
    /// </summary>
    bool adjustViewDirAuto = true;                      // 默认自动调整方向

    bool m_start = false;                               // 开始
    /// <summary>
    /// Counts the segments already started. GetCurrentCurve reads this slot and then increments it,
    /// so during segment k (counting from 0) it holds k+1.
    /// </summary>
    int m_curIndex = 0;                                // 当前下标
    /// <summary>
    /// Kept the same length as movePaths. Entry i belongs to move path i and is null when that
    /// segment steers itself.
    /// </summary>
    List<iTweenPathEX> movePaths = new List<iTweenPathEX>();   // 移动镜头路径
    List<iTweenPathEX> viewPaths = new List<iTweenPathEX>();  // 可见镜头路径

    iTweenPathEX m_curmovePath; // 当前的移动路径
    iTweenPathEX m_curviewPath; // 当前的可见路径

    // 出场视角开始执行方法
    public voidDele startFunc = null;
    // 提前通知下一段移动执行开始(只有执行多个移动时使用)
    public System.Action<float> moveStartFunc = null;
    // 通知执行出场视角进入最后一段(只有执行多个移动时使用)
    public System.Action<float> preEndFunc = null;
    // 出场视角结束执行方法
    public voidDele endFunc = null;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (m_start)
        {
			m_curPos = transform.position;
			if (adjustViewDirAuto)
			{
	            // 更新方向
	            if (m_curPos != m_lastPos)
	            {
	                // Skipping an unchanged position avoids calling LookRotation with a zero
	                // vector, so the camera keeps its last heading.
	                UpdateDirection(m_curPos - m_lastPos);
	            }
			}
			else
			{
				if (m_curviewPath != null)
					transform.LookAt(m_curviewPath.gameObject.transform);
			}
			
            m_lastPos = m_curPos;

            // A segment ends when its elapsed time passes m_viewTime, not when the iTween
            // finishes.
            if (Time.time - m_startTime > m_viewTime)
            {
                // m_curIndex already points past the running segment, so this test asks whether
                // another segment exists. With 3 segments, 3 > 1 continues after the first and 3 >
                // 3 stops after the third.
                if (movePaths.Count > m_curIndex)
                {
                    // Cleared first so Update does not schedule again while the one-frame wait
                    // runs.
                    m_start = false;
                    iTween.Stop(gameObject);
                    StartCoroutine(WaitFrameToDo(1, (_str) =>
                        {
							// If the next segment has no usable curve, the whole fly-through ends.
							if (GetCurrentCurve(out m_curmovePath, out m_curviewPath))
                            {
                                InitRunTime();
                                RunViewCamera(m_curmovePath, m_curviewPath);
                            }
                            else
                            {
                                ULogFile.sharedInstance.LogWarning("No Scene View Camera Move Path Curve!");
                                StopViewCamera();
                            }
                        }
                    ));
                }
                else
                {
                    StopViewCamera();
                }
            }
        }
    }

    #region 是否开启出场镜头转换
    /// <summary>
    /// 初始化控制器
    /// </summary>
    /// <param name="movePathNames">移动路径名称</param>
    /// <param name="viewPathNames">可见路径名称</param>
    public void InitSceneViewCameraController(List<string> movePathNames, List<string> viewPathNames,
        voidDele startCallBack, voidDele endCallBack, System.Action<float> preEndCallBack = null, System.Action<float> moveStartCallBack = null)
    {
        // All four callbacks are cleared first, so a callback passed as null stays unset instead
        // of keeping an earlier value.
        ResetDelegateFunc();
        if (startCallBack != null)
        {
            startFunc = startCallBack;
        }
        if (endCallBack != null)
        {
            endFunc = endCallBack;
        }
        if (preEndCallBack != null)
        {
            preEndFunc = preEndCallBack;
        }

        if (moveStartCallBack != null)
        {
            moveStartFunc = moveStartCallBack;
        }

        // A null name list loads nothing, and StartPlay then stops at once. A move path that fails
        // to load adds nothing to either list, so later segments move up one index.
        if (null != movePathNames)
        {
            for (int i = 0; i < movePathNames.Count; ++i)
            {
                iTweenPathEX movePath = InstantiateiTweenPathEXPrefab(movePathNames[i]);
                if (movePath != null)
                {
                    movePaths.Add(movePath);
					if (movePath.adjustViewDirAuto)
					{
						viewPaths.Add(null);
						continue;
					}	
                    // A missing view name or a failed load adds a null entry, so later view paths
                    // stay on their move paths.
                    iTweenPathEX viewPath = null;
                    // viewPathNames must be non-null whenever a loaded move path does not steer
                    // itself. A shorter list leaves the later segments without view paths.
                    if (i < viewPathNames.Count)
                    {
                        viewPath = InstantiateiTweenPathEXPrefab(viewPathNames[i]);
                    }
                    viewPaths.Add(viewPath);
                }
            }
        }
    }
    #endregion


    #region 是否开启出场镜头转换
    /// <summary>
    /// 初始化控制器
    /// </summary>
    /// <param name="movePathNames">移动路径名称</param>
    /// <param name="viewPathNames">可见路径名称</param>
	public void InitSceneViewCameraControllerPrefab(List<string> movePathNames, List<string> viewPathNames,
		voidDele startCallBack, voidDele endCallBack, System.Action<float> preEndCallBack = null, System.Action<float> moveStartCallBack = null)
	{
		// Works like InitSceneViewCameraController, but the path objects come from
		// SceneViewPathInfoReader. A move path counts only when that call returns true and yields
		// a non-null path.
		ResetDelegateFunc();
		if (startCallBack != null)
		{
			startFunc = startCallBack;
		}
		if (endCallBack != null)
		{
			endFunc = endCallBack;
		}
		if (preEndCallBack != null)
		{
			preEndFunc = preEndCallBack;
		}
		
		if (moveStartCallBack != null)
		{
			moveStartFunc = moveStartCallBack;
		}
		
		if (null != movePathNames)
		{
			for (int i = 0; i < movePathNames.Count; ++i)
			{
				iTweenPathEX movePath = null;
				if(Singleton<SceneViewPathInfoReader>.Instance.InitializeiTweenPathEX(movePathNames[i], ref movePath))
				{
					if (movePath != null)
					{
						movePaths.Add(movePath);
						if (movePath.adjustViewDirAuto)
						{
							viewPaths.Add(null);
							continue;
						}	
						iTweenPathEX viewPath = null;
						if (i < viewPathNames.Count)
						{
							// The return value is ignored here, and whatever viewPath holds
							// afterwards is stored.
							Singleton<SceneViewPathInfoReader>.Instance.InitializeiTweenPathEX(viewPathNames[i], ref viewPath);
						}
						viewPaths.Add(viewPath);
					}
				}
			}
		}
	}
    #endregion

    #region 镜头转换
    public void StartPlay()
    {
        // StopViewCamera restores the pose saved here.
        m_startPos = transform.position;
        m_startQuatern = transform.rotation;

        m_curIndex = 0;

        if (startFunc != null)
        {
            startFunc();
        }

        // Even when the first segment is unusable, StopViewCamera runs and fires endFunc.
        if (GetCurrentCurve(out m_curmovePath, out m_curviewPath))
        {
            InitRunTime();
            RunViewCamera(m_curmovePath, m_curviewPath);
        }
        else
        {
            ULogFile.sharedInstance.LogWarning("No Scene View Camera Move Path Curve!");
            StopViewCamera();
        }
    }

    void InitRunTime()
    {
        if (m_curmovePath != null)
        {
            m_viewTime = m_curmovePath.totalePlayTime;
            if (m_curviewPath != null)
            {
                // Uses the longer of the two paths. A move of 8 s and a view of 10 s give 10 s, so
                // the camera rests at its path end for 2 s while still facing the moving view
                // object.
                m_viewTime = Mathf.Max(m_curmovePath.totalePlayTime, m_curviewPath.totalePlayTime);
            }
        }
    }

    void ResetDelegateFunc()
    {
        startFunc = null;
        moveStartFunc = null;
        preEndFunc = null;
        endFunc = null;
    }
    /// <summary>
    /// 根据移动和可见路径运行
    /// </summary>
    void RunViewCamera(iTweenPathEX movePath, iTweenPathEX viewPath)
    {
        if (movePath != null)
        {
            Vector3[] path = iTweenPath.GetPath(movePath.pathName);
            if (path != null)
            {
                // Snaps the camera to the path start and syncs both position fields, so the jump
                // itself is not read as a direction.
                transform.position = path[0];
                m_curPos = transform.position;
                m_lastPos = m_curPos;

                // Linear easing over totalePlayTime seconds. If the name lookup returns null this
                // tween is skipped, but the segment's timer still starts below.
                iTween.MoveTo(this.gameObject, iTween.Hash("position", transform, "path", path, "time", movePath.totalePlayTime, "easetype", "linear"));
            }
        }

        if (viewPath != null)
        {
            Vector3[] path = iTweenPath.GetPath(viewPath.pathName);
            if (path != null)
            {
                viewPath.gameObject.transform.position = path[0];

                iTween.MoveTo(viewPath.gameObject, iTween.Hash("path", path, "time", viewPath.totalePlayTime, "easetype", "linear"));
            }
        }

        m_startTime = Time.time;
        m_start = true;

        // m_curIndex is 1-based here. With 3 segments, the first run is 1 (no call), the second is
        // 2 (moveStartFunc) and the third is 3 == Count (preEndFunc). With a single segment,
        // preEndFunc fires on the first run.
        if (m_curIndex == movePaths.Count)
        {
            if (preEndFunc != null)
            {
                preEndFunc(movePath.totalePlayTime);
            }
        }
        else if (m_curIndex > 1 && moveStartFunc != null)
        {
            moveStartFunc(movePath.totalePlayTime);
        }
    }

    public void StopViewCamera()
    {
        iTween.Stop(gameObject);
        StopCoroutine("WaitFrameToDo");
        m_start = false;
        m_curIndex = 0;
        transform.position = m_startPos;
        transform.rotation = m_startQuatern;

        for (int i = 0; i < movePaths.Count; ++i)
        {
            iTweenPathEX path = movePaths[i];
            if (path != null)
            {
                // The instantiated path objects are destroyed, so the loaded segments cannot be
                // replayed.
                GameObject.Destroy(path.gameObject);
            }
        }

        movePaths.Clear();

        for (int i = 0; i < viewPaths.Count; ++i)
        {
            iTweenPathEX path = viewPaths[i];
            if (path != null)
            {
                GameObject.Destroy(path.gameObject);
            }
        }

        viewPaths.Clear();

        // Also disables any iTween components left on this object.
        iTween[] tweens = this.GetComponents<iTween>();
        if (tweens != null)
        {
            for (int i = 0; i < tweens.Length; ++i)
            {
                tweens[i].enabled = false;
            }
        }

        // endFunc runs before the callbacks are cleared and before the component is removed.
        if (endFunc != null)
        {
            endFunc();
        }
        
        ResetDelegateFunc();
        GameObject.Destroy(this);
    }

    // 更新方向
    void UpdateDirection(Vector3 dir)
    {
        transform.rotation = Quaternion.LookRotation(dir);
    }
    #endregion

    #region helper
    /// <summary>
    /// Returns false when the slot has no move path, or when its move path does not steer itself
    /// and has no view path. m_curIndex advances only on success.
    /// </summary>
    bool GetCurrentCurve(out iTweenPathEX movePath, out iTweenPathEX viewPath)
    {
        if (m_curIndex < movePaths.Count)
        {
            movePath = movePaths[m_curIndex];
        }
        else
        {
            movePath = null;
        }

        if (m_curIndex < viewPaths.Count)
        {
            viewPath = viewPaths[m_curIndex];
        }
        else
        {
            viewPath = null;
        }

        if (movePath != null)
        {
			adjustViewDirAuto = movePath.adjustViewDirAuto;
			if (adjustViewDirAuto || viewPath != null)
			{
	            m_curIndex += 1;
	            return true;
			}
        }
		
        return false;
    }

    /// <summary>
    /// Waits for the given number of end-of-frame points and then calls func.
    /// </summary>
    IEnumerator WaitFrameToDo(int frames = 1, System.Action<string> func = null)
    {
        for (int i = 0; i < frames; i++)
        {
            yield return new WaitForEndOfFrame();
        }

        if (func != null)
        {
            func("test");
        }
    }

    /// <summary>
    /// 实例化场景镜头路径的prefab
    /// </summary>
    iTweenPathEX InstantiateiTweenPathEXPrefab(string prefabName)
    {
		// The prefab is loaded synchronously and instantiated. Null is returned if the prefab, the
		// instance or its iTweenPathEX component is missing.
		GameObject prefabObj = ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>(ms_cameraViewObjPath + "/" + prefabName, null);

        if (prefabObj != null)
        {
            GameObject obj = Instantiate(prefabObj) as GameObject;
            if (obj != null)
            {
                iTweenPathEX pathEX = obj.GetComponent<iTweenPathEX>();
                if (pathEX != null)
                {
                    return pathEX;
                }
            }
        }

        return null;
    }
    #endregion

    #region public
    /// <summary>
    /// Removes the controller from the scene camera without calling StopViewCamera, so no pose
    /// restore, path cleanup or endFunc happens here.
    /// </summary>
    public static void Destroy()
    {
        CameraControl cameraCtrl = PelnoTra.Scene.GetCameraControl();
        if (cameraCtrl != null)
        {
            SceneViewCameraController sceneViewCameraCtrl = cameraCtrl.GetComponent<SceneViewCameraController>();
            if (sceneViewCameraCtrl != null)
            {
                Destroy(sceneViewCameraCtrl);
            }
        }
    }
    #endregion
}
