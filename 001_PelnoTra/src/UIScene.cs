using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The base of every panel. UICanvas loads it from a prefab and puts it on a UISceneChain; the
/// chain shows it through a transition (to, from, back to, back from) and destroys it once a
/// closing transition ends. Transitions play no animation here: a scene reaches the end of a
/// transition as soon as it starts, and the Play calls return false for "nothing to wait for".
/// </summary>
public class UIScene : MonoBehaviour
{
    public enum TransType
    {
        None = 0,
        TransTo,
        TransFrom,
        TransBackTo,
        TransBackFrom,
    }

    /// <summary>
    /// Called at the start (isEnd false) and at the end (isEnd true) of every transition.
    /// </summary>
    public delegate void TransitionDelegate(TransType type, bool isEnd);

    public TransitionDelegate onTransition = null;

    /// <summary>
    /// Set by the canvas or the chain that holds the scene; -1 while it is on no chain.
    /// </summary>
    public int m_chainId = -1;
    public int chainId { get { return m_chainId; } }

    /// <summary>
    /// Textures the panel loaded for itself. They are released when the panel is destroyed.
    /// </summary>
    public List<Texture2D> m_dynaUsedTextures = new List<Texture2D>();

    static uint s_sceneInstId = 0;
    uint m_sceneInstId = ++s_sceneInstId;
    TransType m_curTransType = TransType.None;
    protected bool m_bIsMonopolize = false;

    public uint sceneInstId { get { return m_sceneInstId; } }
    public TransType curTransType { get { return m_curTransType; } }
    public bool isMonopolize { get { return m_bIsMonopolize; } }

    /// <summary>
    /// The chain holding this scene, found through the parent transform.
    /// </summary>
    public UISceneChain chain
    {
        get { return transform.parent != null ? transform.parent.GetComponent<UISceneChain>() : null; }
    }

    /// <summary>
    /// The scene below this one on its chain, or null when it is the first.
    /// </summary>
    public UIScene prev
    {
        get
        {
            UISceneChain c = chain;
            return c != null ? c.GetPrevScene(this) : null;
        }
    }

    public bool IsInTransition()
    {
        return m_curTransType != TransType.None;
    }

    /// <summary>
    /// An exclusive scene blocks clicks on everything under it with a screen-sized collider on
    /// its root.
    /// </summary>
    public void SetMonopolize(bool isMonopolize)
    {
        m_bIsMonopolize = isMonopolize;
        if (m_bIsMonopolize)
        {
            BoxCollider collider = GetComponent<BoxCollider>();
            if (collider == null)
            {
                collider = gameObject.AddComponent<BoxCollider>();
            }
            float pixelSize = UIRoot.GetPixelSizeAdjustment(gameObject);
            collider.size = new Vector3(Screen.width * pixelSize, Screen.height * pixelSize);
        }
    }

    /// <summary>
    /// The child at a path under the scene root ("a/b"), or null.
    /// </summary>
    public GameObject GetChild(string path)
    {
        Transform child = transform.Find(path);
        return child != null ? child.gameObject : null;
    }

    /// <summary>
    /// The component T on the child at a path under the scene root, or null.
    /// </summary>
    public T GetChildComponent<T>(string path) where T : Component
    {
        Transform child = transform.Find(path);
        return child != null ? child.GetComponent<T>() : null;
    }

    /// <summary>
    /// Hands a texture loaded for this panel to the panel: it is released when the panel is
    /// destroyed.
    /// </summary>
    public void AddDynaUsedTextures(Texture2D tex)
    {
        if (tex != null && !m_dynaUsedTextures.Contains(tex))
        {
            m_dynaUsedTextures.Add(tex);
        }
    }

    /// <summary>
    /// Shows a panel taken from the panel registry, which may have been hidden since it was
    /// opened (as UICanvas.ShowAll shows a top scene).
    /// </summary>
    public void Touch()
    {
        enabled = true;
        gameObject.SetActive(true);
    }

    protected void Start()
    {
        OnStart();
    }

    protected virtual void OnStart()
    {
    }

    protected void OnDestroy()
    {
        OnPreDestroy();
        for (int i = 0; i < m_dynaUsedTextures.Count; ++i)
        {
            Texture2D tex = m_dynaUsedTextures[i];
            TextureLoader.UnloadTexture(ref tex);
        }
        m_dynaUsedTextures.Clear();
    }

    /// <summary>
    /// Runs when the scene is destroyed, before its textures are released.
    /// </summary>
    protected virtual void OnPreDestroy()
    {
    }

    /// <summary>
    /// Destroys a scene that no chain holds yet.
    /// </summary>
    public void DestroyThis()
    {
        gameObject.layer = PelroTo.LayerUtils.Destroyed;
        Destroy(gameObject);
    }

    public bool PlayToTransition(bool reset)
    {
        gameObject.SetActive(true);
        OnTransToStart();
        OnTransToEnd();
        return false;
    }

    public bool PlayFromTransition(bool stayVisible)
    {
        OnTransFromStart();
        OnTransFromEnd();
        return false;
    }

    public bool PlayBackToTransition(bool reset)
    {
        gameObject.SetActive(true);
        OnTransBackToStart();
        OnTransBackToEnd();
        return false;
    }

    public bool PlayBackFromTransition()
    {
        OnTransBackFromStart();
        OnTransBackFromEnd();
        return false;
    }

    public void OnTransToStart()
    {
        BeginTrans(TransType.TransTo);
    }

    public void OnTransToEnd()
    {
        EndTrans(TransType.TransTo);
    }

    public void OnTransFromStart()
    {
        BeginTrans(TransType.TransFrom);
    }

    public void OnTransFromEnd()
    {
        EndTrans(TransType.TransFrom);
    }

    public void OnTransBackToStart()
    {
        BeginTrans(TransType.TransBackTo);
    }

    public void OnTransBackToEnd()
    {
        EndTrans(TransType.TransBackTo);
    }

    public void OnTransBackFromStart()
    {
        BeginTrans(TransType.TransBackFrom);
    }

    public void OnTransBackFromEnd()
    {
        EndTrans(TransType.TransBackFrom);
    }

    void BeginTrans(TransType type)
    {
        m_curTransType = type;
        if (onTransition != null)
        {
            onTransition(type, false);
        }
    }

    /// <summary>
    /// The chain is told after the listeners, so a scene it destroys has sent its last event.
    /// </summary>
    void EndTrans(TransType type)
    {
        m_curTransType = TransType.None;
        if (onTransition != null)
        {
            onTransition(type, true);
        }
        UISceneChain c = chain;
        if (c != null)
        {
            c.OnSceneTransEnd(this, type);
        }
    }
}
