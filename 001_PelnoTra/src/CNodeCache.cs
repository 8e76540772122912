/*
 * Keeps static pools of reusable GameObjects for plain text, linked text, images and empty
 * link-bridge objects, each pool a list used as a stack. The Get methods pop the last pooled
 * object, or build a new one with the components that kind needs. GiveBack disables the object's
 * components, parents it under the root given to Init, and sorts it into a pool by the components
 * it has. Prepare fills the pools ahead of use. Clear empties every pool and drops the root
 * reference without destroying the pooled objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;

// 结点缓存
class CNodeCache
{
    /// <summary>
    /// Parent for every returned node; it is null until Init and again after Clear.
    /// </summary>
    private static Transform m_root = null;

    public static void Init(Transform root)
    {
        m_root = root;
    }

    /// <summary>
    /// 预生成结点
    /// </summary>
    public static void Prepare(int linkedFontNum, int fontNum, int ImageNum)
    {
        // All nodes are taken first and returned only afterwards. Returning each one at once would
        // let the next Get pop the same object, leaving a single node per pool.
        List<GameObject> temp = new List<GameObject>();
        for (int i = 0; i < linkedFontNum; i++)
        {
            temp.Add(GetLinkedFontNode());
        }
        for (int i = 0; i < fontNum; i++)
        {
            temp.Add(GetFontNode());
        }
        for (int i = 0; i < ImageNum; i++)
        {
            temp.Add(GetImageNode());
        }
        for (int i = 0; i < temp.Count; i++)
        {
            GiveBack(temp[i]);
        }
    }

    public static void Clear()
    {
        m_linkedFontCache.Clear();
        m_fontCache.Clear();
        m_imgCache.Clear();
        m_linkBridgeCache.Clear();
        m_root = null;
    }

    // 字体缓存区
    private static List<GameObject> m_linkedFontCache = new List<GameObject>();
    private static List<GameObject> m_fontCache = new List<GameObject>();
    // 图片缓存区
    private static List<GameObject> m_imgCache = new List<GameObject>();
    // 链结缓存区
    private static List<GameObject> m_linkBridgeCache = new List<GameObject>();

    public static GameObject GetFontNode()
    {
        if (m_fontCache.Count > 0)
        {
            // Taking from the end means removal shifts no elements.
            GameObject fodreturn = m_fontCache[m_fontCache.Count - 1];
            m_fontCache.RemoveAt(m_fontCache.Count - 1);
            return fodreturn;
        }
        else
        {
            // A new node is unnamed and sits at the scene root, not under m_root, until it is
            // given back.
            return new GameObject(string.Empty, new Type[] { typeof(UILabel) });
        }
    }

    // 带链接的文本
    public static GameObject GetLinkedFontNode()
    {
        if (m_linkedFontCache.Count > 0)
        {
            GameObject fodreturn = m_linkedFontCache[m_linkedFontCache.Count - 1];
            m_linkedFontCache.RemoveAt(m_linkedFontCache.Count - 1);
            return fodreturn;
        }
        else
        {
            // The BoxCollider is what GiveBack later uses to tell a linked-text node from a plain
            // one.
            return new GameObject(string.Empty, new Type[] { typeof(UILabel), typeof(BoxCollider), typeof(UIButtonColor), typeof(TweenColor), typeof(UIEventListener) });
        }
    }

    // 图片
    public static GameObject GetImageNode()
    {
        if (m_imgCache.Count > 0)
        {
            GameObject fodreturn = m_imgCache[m_imgCache.Count - 1];
            m_imgCache.RemoveAt(m_imgCache.Count - 1);
            return fodreturn;
        }
        else
        {
            return new GameObject(string.Empty, new Type[] { typeof(UISprite) });
        }
    }

    /// <summary>
    /// 得到一个连接节点
    /// </summary>
    public static GameObject GetLinkBridgeNode()
    {
        GameObject fordreturn = null;
        if (m_linkBridgeCache.Count > 0)
        {
            fordreturn = m_linkBridgeCache[m_linkBridgeCache.Count - 1];
            m_linkBridgeCache.RemoveAt(m_linkBridgeCache.Count - 1);
        }
        else
        {
            // A bridge is a bare object that has only a Transform.
            fordreturn = new GameObject();
        }
        return fordreturn;
    }

    /// <summary>
    /// 回收一个节点
    /// </summary>
    public static void GiveBack(GameObject go)
    {
        if (go)
        {
            // Every MonoBehaviour whose exact type is not UILabel is disabled, and Get does not
            // re-enable it, so whoever takes the node out again must turn on what it needs.
            MonoBehaviour[] compentArr = go.GetComponents<MonoBehaviour>();
            int i;
            for (i = 0; i < compentArr.Length; i++)
            {
                if (compentArr[i].GetType() != typeof(UILabel))
                {
                    compentArr[i].enabled = false;
                }
            }
            BoxCollider bc = go.GetComponent<BoxCollider>();
            if (bc)
            {
                bc.enabled = false;
            }
            go.transform.parent = m_root;
            // The order decides the pool: a UISprite wins, then a BoxCollider marks linked text,
            // and anything else counts as plain text.
            if (NGUIMonoBehaviour.GetComponent<UISprite>(go) != null)
            {
                GiveBackImage(go);
            }
            else if (bc)     // 带链接的文本
            {
                GiveBackLinkedFont(go);
            }
            else            // 不带链接的文本
            {
                GiveBackFont(go);
            }
        }
    }

    /// <summary>
    /// 回收给链结接点用的空物体
    /// </summary>
    public static void GiveBackLinkBridge(GameObject link)
    {
        if (link)
        {
            // Bridges skip the component disabling that GiveBack does.
            link.transform.parent = m_root;
            m_linkBridgeCache.Add(link);
        }
    }

    private static void GiveBackFont(GameObject font)
    {
        // Unity's null check keeps null or destroyed objects out of the pool.
        if (font)
        {
            m_fontCache.Add(font);
        }
    }

    private static void GiveBackLinkedFont(GameObject font)
    {
        if (font)
        {
            m_linkedFontCache.Add(font);
        }
    }

    private static void GiveBackImage(GameObject img)
    {
        if (img)
        {
            m_imgCache.Add(img);
        }
    }
}
