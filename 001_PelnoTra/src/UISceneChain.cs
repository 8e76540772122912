using UnityEngine;

/// <summary>
/// A stack of scenes under one canvas node: its children are the scenes, the last child is the
/// top. The canvas sets curTransAction before it starts a transition; the chain carries the
/// action out when the leaving scene's transition ends.
/// </summary>
public class UISceneChain : MonoBehaviour
{
    /// <summary>
    /// What happens to the leaving scene once its transition ends: hidden unless stayVisible,
    /// destroyed if destoryWhenFinish; in queueMode toScene plays only then.
    /// </summary>
    public class TransAction
    {
        public bool stayVisible = false;
        public bool destoryWhenFinish = false;
        public bool queueMode = false;
        public UIScene toScene = null;
    }

    public int m_chainId = 0;
    public int chainId { get { return m_chainId; } }

    public TransAction curTransAction = null;

    UICanvas m_canvas = null;

    public void AttachCanvas(UICanvas canvas)
    {
        m_canvas = canvas;
    }

    /// <summary>
    /// Puts the scene on top of the chain, one ChainZOffset in front of the scene below it.
    /// </summary>
    public bool AddScene(UIScene scene)
    {
        if (scene == null || FindScene(scene) != null)
        {
            return false;
        }

        int index = transform.childCount;
        scene.transform.parent = transform;
        scene.transform.localPosition = new Vector3(0.0f, 0.0f, UICanvas.ChainZStart + index * UICanvas.ChainZOffset);
        scene.transform.localScale = Vector3.one;
        scene.transform.localRotation = Quaternion.identity;
        scene.m_chainId = m_chainId;
        return true;
    }

    public bool IsInTransition()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            UIScene scene = transform.GetChild(i).GetComponent<UIScene>();
            if (scene != null && scene.IsInTransition())
            {
                return true;
            }
        }
        return false;
    }

    public UIScene GetTopScene()
    {
        for (int i = transform.childCount - 1; i >= 0; --i)
        {
            UIScene scene = transform.GetChild(i).GetComponent<UIScene>();
            if (scene != null)
            {
                return scene;
            }
        }
        return null;
    }

    public UIScene GetPrevScene(UIScene scene)
    {
        UIScene prev = null;
        for (int i = 0; i < transform.childCount; ++i)
        {
            UIScene s = transform.GetChild(i).GetComponent<UIScene>();
            if (s == scene)
            {
                return prev;
            }
            if (s != null)
            {
                prev = s;
            }
        }
        return null;
    }

    public UIScene FindScene(uint sceneInstId)
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            UIScene scene = transform.GetChild(i).GetComponent<UIScene>();
            if (scene != null && scene.sceneInstId == sceneInstId)
            {
                return scene;
            }
        }
        return null;
    }

    public UIScene FindScene(UIScene scene)
    {
        if (scene == null)
        {
            return null;
        }
        return FindScene(scene.sceneInstId);
    }

    public T FindScene<T>() where T : UIScene
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            T scene = transform.GetChild(i).GetComponent<T>();
            if (scene != null)
            {
                return scene;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches the short class name, without its namespace.
    /// </summary>
    public UIScene FindWithTypeName(string type)
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            UIScene scene = transform.GetChild(i).GetComponent<UIScene>();
            if (scene != null && scene.GetType().Name == type)
            {
                return scene;
            }
        }
        return null;
    }

    /// <summary>
    /// Called by a scene of this chain when one of its transitions ends. A scene leaving forward
    /// follows curTransAction; a scene leaving backward is popped off the chain.
    /// </summary>
    public void OnSceneTransEnd(UIScene scene, UIScene.TransType type)
    {
        TransAction action = curTransAction;
        switch (type)
        {
            case UIScene.TransType.TransFrom:
                curTransAction = null;
                if (action != null && action.destoryWhenFinish)
                {
                    RemoveScene(scene);
                }
                else if (action == null || !action.stayVisible)
                {
                    scene.gameObject.SetActive(false);
                }
                if (action != null && action.queueMode && action.toScene != null)
                {
                    action.toScene.PlayToTransition(true);
                }
                break;
            case UIScene.TransType.TransBackFrom:
                curTransAction = null;
                RemoveScene(scene);
                if (action != null && action.queueMode && action.toScene != null)
                {
                    action.toScene.PlayBackToTransition(true);
                }
                break;
        }
    }

    /// <summary>
    /// The scene is detached before the deferred Destroy, so childCount and GetTopScene no
    /// longer see it, and an empty chain is handed back to the canvas.
    /// </summary>
    void RemoveScene(UIScene scene)
    {
        scene.transform.parent = null;
        scene.gameObject.layer = PelroTo.LayerUtils.Destroyed;
        scene.gameObject.SetActive(false);
        GameObject.Destroy(scene.gameObject);

        if (transform.childCount == 0 && m_canvas != null)
        {
            m_canvas.CheckAndRemoveFreeChain(m_chainId);
        }
    }
}
