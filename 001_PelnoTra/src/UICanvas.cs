/*
 * Manages the UI scene chains parented under one canvas object. Each chain holds a stack of scenes
 * that the code navigates forward and back through transitions. Chains are looked up in
 * m_chainTable, which ResortChains rebuilds from the canvas's children, ordering them by chain id
 * and stepping their z position. GetChain creates missing chains and triggers that resort.
 * LoadScene instantiates scenes from prefabs; the navigation, open and close methods then attach
 * them to a chain and start them, refusing to act while the chain reports a transition and
 * recording pending work in the chain's TransAction. An optional debug config flag lets scene
 * opens be forwarded to a Lua script for the class names that script reports as hooked.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using UniLuax;

public class UICanvas : MonoBehaviour
{
    /// <summary>
    /// Chain ids used as dictionary keys. MaxTransitionChainCount is 0, the same value as Chain0,
    /// so the loop in Start runs no iterations, the early return in RemoveEmptyFreeChains never
    /// triggers and the first-scene branch in ResortChains is never taken.
    /// </summary>
    public enum ChainId
    {
        Chain0 = 0,
        Chain1 = 1,
        Chain2 = 2,

        MaxTransitionChainCount = 0
    }

    /// <summary>
    /// Starting z for chains, and for kept scenes in ShortenChain; each following entry is stepped
    /// by ChainZOffset, giving 0, -1 and -2 for three entries.
    /// </summary>
    public static readonly float ChainZStart = 0f;
    public static readonly float ChainZOffset = -1f;


    /// <summary>
    /// Maps chain id to its chain; rebuilt by ResortChains from the canvas's UISceneChain children
    /// and pruned when chains are destroyed here.
    /// </summary>
    private Dictionary<int, UISceneChain> m_chainTable = new Dictionary<int, UISceneChain>();
    


    /// <summary>
    /// The setter swaps the whole dictionary; ResortChains clears and refills whichever dictionary
    /// is current.
    /// </summary>
    public Dictionary<int, UISceneChain> ChainTable { get { return m_chainTable; } set { m_chainTable = value; } }
    /// <summary>
    /// Counts registered entries, not child objects of the canvas.
    /// </summary>
    public int chainCount { get { return m_chainTable.Count; } }


    /// <summary>
    /// Static counter shared by every canvas; the pre-increment means the first id handed out is 1,
    /// then 2, and ids are not handed out twice.
    /// </summary>
    static int s_freeChainId = 0;
    public static int GenFreeChainId()
    {
        return ++s_freeChainId;
    }



    /// <summary>
    /// Creates the fixed chains, loads Lua hooks if enabled, then resorts so the canvas's existing
    /// chain children are registered and positioned.
    /// </summary>
    void Start()
    {
        for (int index = 0; index < (int)UICanvas.ChainId.MaxTransitionChainCount; ++index)
        {
            GameObject chainObj = new GameObject();
            UISceneChain chain = chainObj.AddComponent<UISceneChain>();
            chain.m_chainId = index;
            chainObj.transform.parent = gameObject.transform;
        }

        
        InitializeLua();
        ResortChains();
    }



    /// <summary>
    /// Destroys the chain with this id only if it exists and has no scenes under it, returning true
    /// in that case; negative ids are rejected at once. The table entry is removed along with the
    /// object.
    /// </summary>
    public bool CheckAndRemoveFreeChain(int chainId)
    {
        if (chainId < 0)
        {
            return false;
        }

        Transform root = gameObject.transform;
        UISceneChain chainFound = null;
        // Scans children from last to first and stops at the first chain with a matching id.
        for (int i = root.childCount - 1; i >= 0; --i)
        {
            UISceneChain chain = root.GetChild(i).GetComponent<UISceneChain>();
            if (chain.chainId == chainId)
            {
                chainFound = chain;
                break;
            }
        }
        if (chainFound != null && chainFound.transform.childCount == 0)
        {
            // Unparenting and deactivating take the chain out of the hierarchy immediately, since
            // Destroy only takes effect later in the frame.
            chainFound.transform.parent = null;
            chainFound.gameObject.SetActive(false);
            GameObject.Destroy(chainFound.gameObject);
            m_chainTable.Remove(chainId);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Compacts the canvas: chains that still hold scenes get consecutive world z values from
    /// ChainZStart in sibling order, and empty chains are destroyed and dropped from the table.
    /// Example: children A (2 scenes), B (empty) and C (1 scene) leave A at z 0 and C at z -1, and
    /// B is removed.
    /// </summary>
    public void RemoveEmptyFreeChains()
    {
        Transform canvasTrans = this.gameObject.transform;
        if (canvasTrans.childCount < ((int)ChainId.MaxTransitionChainCount))
        {
            return;
        }

        List<UISceneChain> toRemoves = new List<UISceneChain>();
        float newz = UICanvas.ChainZStart;
        for (int i = 0; i < canvasTrans.childCount; ++i)
        {
            UISceneChain chain = canvasTrans.GetChild(i).GetComponent<UISceneChain>();
            if (chain != null)
            {
                if (chain.transform.childCount > 0)
                {
                    // Uses world position, unlike ResortChains, which sets localPosition.
                    Vector3 pos = chain.transform.position;
                    chain.transform.position = new Vector3(pos.x, pos.y, newz);
                    newz += UICanvas.ChainZOffset;
                }
                toRemoves.Add(chain);
            }
        }
        for (int i = 0; i < toRemoves.Count; ++i)
        {
            UISceneChain chain = toRemoves[i];
            if (chain.transform.childCount == 0)
            {
                m_chainTable.Remove(chain.chainId);
                chain.gameObject.SetActive(false);
                GameObject.Destroy(chain.gameObject);
            }
        }
    }

    /// <summary>
    /// Puts the index first: ("[Chain]", 3) gives "3_[Chain]", and the default index yields
    /// "0_[FirstScene]".
    /// </summary>
    public static string FormatIndexedNodeName(string name, int index = 0)
    {
        return string.Format("{0}_{1}", index, name);
    }

    /// <summary>
    /// Rebuilds m_chainTable from the canvas's UISceneChain children and reorders them by chain id.
    /// Children are detached, sorted ascending, then reparented one by one so sibling order matches
    /// id order, with local z stepping from ChainZStart. Ids 0, 1 and 5 end up at z 0, -1 and -2.
    /// </summary>
    void ResortChains()
    {
        m_chainTable.Clear();

        List<UISceneChain> chains = new List<UISceneChain>();
        for (int i = 0; i < this.gameObject.transform.childCount; ++i)
        {
            UISceneChain chain = this.gameObject.transform.GetChild(i).GetComponent<UISceneChain>();
            if (chain != null)
                chains.Add(chain);
        }

        // Detaching every child lets the loop below append chains in sorted order; children
        // without a UISceneChain are detached too and are not reattached.
        this.gameObject.transform.DetachChildren();

        chains.Sort((UISceneChain l, UISceneChain r) => { return l.chainId.CompareTo(r.chainId); });

        float newz = UICanvas.ChainZStart;
        for (int i = 0; i < chains.Count; ++i)
        {
            //	由chainId决定排序
            chains[i].name = FormatIndexedNodeName("[Chain]", chains[i].chainId);
            // Reparenting appends the chain as the last sibling, which turns the sorted list into
            // sibling order.
            chains[i].gameObject.transform.parent = gameObject.transform;
            chains[i].transform.localPosition = new Vector3(0.0f, 0.0f, newz);
            newz += UICanvas.ChainZOffset;
            chains[i].transform.localScale = Vector3.one;
            chains[i].transform.localRotation = Quaternion.identity;

            chains[i].AttachCanvas(this);
            // Dictionary.Add throws if two chains share an id, so chain ids under one canvas must
            // be unique.
            m_chainTable.Add(chains[i].chainId, chains[i]);

            // Auto-created first scenes are limited to indices below MaxTransitionChainCount,
            // which at 0 disables this branch.
            if (chains[i].transform.childCount == 0 && i < (int)ChainId.MaxTransitionChainCount)
            {
                //	新chain自动创建新的scene
                GameObject newSceneObj = new GameObject(FormatIndexedNodeName("[FirstScene]"));
                UIScene newscene = newSceneObj.AddComponent<UIScene>();
                newSceneObj.AddComponent<UIPanel>();
                newSceneObj.transform.parent = chains[i].transform;
                newSceneObj.transform.localPosition = new Vector3(0.0f, 0.0f, 10.0f);
                newSceneObj.transform.localScale = Vector3.one;
                newSceneObj.transform.localRotation = Quaternion.identity;
            }
        }
    }

    /// <summary>
    /// Returns the registered chain, or null when it is absent and createIfNotExist is false.
    /// Otherwise a new chain object is created under the canvas, and the resort that follows also
    /// repositions every existing chain.
    /// </summary>
    public UISceneChain GetChain(int chainId, bool createIfNotExist = true)
    {
        UISceneChain chain = null;
        if (!m_chainTable.TryGetValue(chainId, out chain))
        {
            if (createIfNotExist)
            {
                GameObject chainObj = new GameObject();
                chainObj.name = FormatIndexedNodeName("[Chain]", chainId);
                // These values are overwritten by ResortChains, which sets local position, scale
                // and rotation after parenting.
                chainObj.transform.localPosition = Vector3.zero;
                chainObj.transform.localScale = Vector3.one;
                chainObj.transform.localRotation = Quaternion.identity;

                chain = chainObj.AddComponent<UISceneChain>();
                chain.m_chainId = chainId;
                chainObj.transform.parent = gameObject.transform;

                // The resort is what adds the new chain to m_chainTable and fixes its z, so the
                // returned chain is registered by the time this returns.
                ResortChains();
            }
        }
        return chain;
    }

    /// <summary>
    /// Instantiates the prefab at param.resourcePath and returns its UIScene, or null when the
    /// asset does not load. classOverride picks the component type: UIScene itself, or a type not
    /// derived from it, is cleared (the latter with a log entry), and an existing component of the
    /// chosen type is reused before one is added. The param object is modified, so a cleared
    /// override is also invisible to HandleByLua.
    /// </summary>
    public static UIScene LoadScene(UISceneLoadParam param)
    {
        if (param.classOverride != null)
        {
            if (param.classOverride == typeof(UIScene))
            {
                param.classOverride = null;
            }
            else if (!param.classOverride.IsSubclassOf(typeof(UIScene)))
            {
                ULogFile.sharedInstance.Log("Must be UIScene's subclass for UIManager");
                param.classOverride = null;
            }
        }

        UIScene scene = null;
        var prefab = ResourcesManager.sharedInstance.SyncLoadUIAsset<Object>(param.resourcePath);
        if (prefab != null)
        {
            GameObject sceneObj = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            //	use NGUI's auto fit solution;
            sceneObj.transform.localScale = Vector3.one;

            if (param.classOverride == null)
            {
                scene = sceneObj.GetComponent<UIScene>();
                if (scene == null)
                {
                    scene = sceneObj.AddComponent<UIScene>();
                }
            }
            else
            {
                Component c = sceneObj.GetComponent(param.classOverride);
                if (c == null)
                {
                    c = sceneObj.AddComponent(param.classOverride);
                }
                // After the checks above the override derives from UIScene, so this cast yields
                // the found or added component.
                scene = c as UIScene;
            }

            // The caller's handler is added on top of any handlers already on the scene component.
            if (param.onTransition != null)
                scene.onTransition += param.onTransition;
        }
        return scene;
    }
    /// <summary>
    /// True only when the chain already exists and is not mid-transition; it never creates a chain.
    /// </summary>
    public bool CheckTransition(int chainId)
    {
        UISceneChain chain = GetChain(chainId, false);
        if (chain == null || chain.IsInTransition())
            return false;
        return true;
    }

    /// <summary>
    /// Puts the first scene on a chain, creating the chain if needed, and fails if the chain
    /// already has any child. With play false the start and end callbacks are called back to back,
    /// so the scene lands in its final state without playing a transition.
    /// </summary>
    public bool LoadFirstScene(int chainId, UISceneLoadParam param, bool play = true)
    {
        UISceneChain chain = GetChain(chainId);
        if (chain.gameObject.transform.childCount > 0)
        {
            ULogFile.sharedInstance.Log("LoadFirstScene must be ensure that there is no child under this chain!");
            return false;        
        }

        UIScene scene = LoadScene(param);
        if (scene != null && chain.gameObject.transform.childCount == 0 && chain.AddScene(scene))
        {
            if (play)
            {
                scene.PlayToTransition(true);
            }
            else
            {
                scene.OnTransToStart();
                scene.OnTransToEnd();
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Loads a scene and pushes it onto an idle, existing chain; if the push fails, the new
    /// instance is destroyed.
    /// </summary>
    public bool NavigateForward(int chainId, UISceneLoadParam param, bool queueMode = false, bool stayVisible = false)
    {
        if (!CheckTransition(chainId)) return false;

        UIScene scene = LoadScene(param);
        if (scene == null) return false;
        // The overload below finds the chain through fwd.chainId, so the id must be set before the
        // call.
        scene.m_chainId = chainId;
        if (NavigateForward(scene, queueMode, stayVisible))
        {
            return true;
        }

        scene.DestroyThis();
        return false;
    }

    /// <summary>
    /// Same as NavigateForward, but the transition action is flagged destoryWhenFinish and
    /// stayVisible is always false.
    /// </summary>
    public bool NavigateReplaceForward(int chainId, UISceneLoadParam param, bool queueMode = false)
    {
        if (!CheckTransition(chainId)) return false;

        UIScene scene = LoadScene(param);
        if (scene == null) return false;
        scene.m_chainId = chainId;
        if (NavigateForward(scene, queueMode, false, true))
        {
            return true;
        }

        scene.DestroyThis();
        return false;
    }

    /// <summary>
    /// Adds fwd to its chain and starts the outgoing transition of the current top scene. Returns
    /// false only for a null scene or a missing or busy chain; when the chain has no top scene or
    /// AddScene fails, nothing is played and the result is still true.
    /// </summary>
    public bool NavigateForward(UIScene fwd, bool queueMode = false, bool stayVisible = false, bool replaceWithNewScene = false)
    {
        if (fwd == null)
            return false;

        UISceneChain chain = GetChain(fwd.chainId, false);
        if (chain == null || chain.IsInTransition())
            return false;

        UIScene cur = chain.GetTopScene();
        if (cur != null)
        {
            bool ok = chain.AddScene(fwd);
            if (ok)
            {
                // Each navigation gets a fresh TransAction carrying its flags, replacing the
                // previous one.
                chain.curTransAction = new UISceneChain.TransAction();
                chain.curTransAction.stayVisible = stayVisible;
                chain.curTransAction.destoryWhenFinish = replaceWithNewScene;

				// When the current scene reports false for its outgoing transition, queueing is
				// dropped and fwd plays at once.
				if(	!cur.PlayFromTransition(false))
				{
					queueMode = false;
				}

                // In queue mode fwd is deactivated and stored as toScene with queueMode set,
                // instead of playing alongside the outgoing scene.
                if (queueMode)
                {
                    chain.curTransAction.toScene = fwd;
                    chain.curTransAction.queueMode = true;
                    fwd.gameObject.SetActive(false);
                }
                else
                {
                    fwd.PlayToTransition(true);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Backs out of the chain's top scene; false if the chain is absent.
    /// </summary>
    public	bool	NavigateBack(int chainId, bool queueMode = false)
    {
        UISceneChain chain = GetChain(chainId, false);
        return (null != chain) && NavigateBack(chain.GetTopScene(), queueMode);
    }

    public	bool	NavigateBackToFirst(int chainId, bool queueMode = false)
    {
        UISceneChain chain = GetChain(chainId, false);
        return (null != chain) && NavigateBackToFirst(chain.GetTopScene(), queueMode);
    }

	/// <summary>
	/// Returns to the previous scene only when cur is the top of an idle chain and has a prev;
	/// otherwise it returns false and nothing changes.
	/// </summary>
	public bool	NavigateBack(UIScene cur, bool queueMode = false)
	{
        if (cur == null)
            return false;

		UISceneChain chain = GetChain(cur.chainId, false);
		if(	null == chain || chain.IsInTransition() || chain.GetTopScene() != cur)
			return false;

        UIScene prev = cur.prev;
        if (prev == null)
            return false;
		
		// As in NavigateForward, a false result from the outgoing back transition cancels
		// queueing.
		if(	!cur.PlayBackFromTransition())
		{
			queueMode = false;
		}
		
        // Only queue mode creates a TransAction here; the immediate path leaves the chain's
        // current action as it is.
        if (queueMode)
        {
            chain.curTransAction = new UISceneChain.TransAction();
            chain.curTransAction.stayVisible = false;
            chain.curTransAction.queueMode = true;
            chain.curTransAction.toScene = prev;
        }
        else
        {
            prev.PlayBackToTransition(true);
        }
		
		return true;
	}

    /// <summary>
    /// Jumps from the top scene back to the first one, destroying every scene in between. Needs at
    /// least two children; with exactly two, nothing is destroyed.
    /// </summary>
    public bool NavigateBackToFirst(UIScene cur, bool queueMode = false)
    {
        if (cur == null)
            return false;

        UISceneChain chain = GetChain(cur.chainId, false);
        if (null == chain || chain.IsInTransition() || chain.GetTopScene() != cur)
            return false;

        if (chain.transform.childCount < 2)  
            return false; 

        //	remove unnecessary UIScenes
        if (chain.transform.childCount > 2)
        {
            // Marks the middle children for destruction: with five children, indices 1, 2 and 3 go
            // while 0 and 4 stay.
            List<Transform> litter = new List<Transform>(chain.transform.childCount - 2);
            for (int i = 1; i < chain.transform.childCount - 1; ++i)
            {
                litter.Add(chain.transform.GetChild(i));
            }
            for (int i = 0; i < litter.Count; ++i)
            {
                GameObject.Destroy(litter[i].gameObject);
            }
        }
        // Destroy is deferred, so child 0 is still the first scene at this point.
        UIScene first = chain.transform.GetChild(0).GetComponent<UIScene>();

        // Detaching all children and reparenting only first and cur removes the doomed scenes from
        // the hierarchy right away and leaves first before cur in sibling order.
        chain.transform.DetachChildren();
        first.transform.parent = chain.transform;
        cur.transform.parent = chain.transform;

        first.transform.localPosition = Vector3.zero;
        first.transform.localScale = Vector3.one;
        first.transform.localRotation = Quaternion.identity;

        cur.transform.localPosition = Vector3.zero;
        cur.transform.localScale = Vector3.one;
        cur.transform.localRotation = Quaternion.identity;

        if (!cur.PlayBackFromTransition())
        {
            queueMode = false;
        }

        if (queueMode)
        {
            chain.curTransAction = new UISceneChain.TransAction();
            chain.curTransAction.stayVisible = false;
            chain.curTransAction.queueMode = true;
            chain.curTransAction.toScene = first;
        }
        else
        {
            first.PlayBackToTransition(true);
        }

        return true;
    }

    /// <summary>
    /// Opens a scene on a chain of its own: each call takes a new id from GenFreeChainId, so the
    /// scene never stacks on an existing chain. sceneLoaded is null when the loaded scene is not a
    /// T. The result is the scene's Unity bool conversion, true for a live object even if AddScene
    /// failed.
    /// </summary>
    public bool OpenScene<T>(UISceneLoadParam param, out T sceneLoaded, bool play = true) where T : UIScene
    {
        UIScene scene = LoadScene(param);
        if (scene == null)
        {
            sceneLoaded = null;
            return false;
        }
        sceneLoaded = scene as T;

        int chainId = GenFreeChainId();
        UISceneChain chain = GetChain(chainId);
        if (chain != null && !chain.IsInTransition() && chain.AddScene(scene))
        {
            scene.gameObject.SetActive(true);
            if (play)
            {
                scene.PlayToTransition(true);
            }
            else
            {
                scene.OnTransToStart();
                scene.OnTransToEnd();
            }
        }

        // Runs whether or not the scene was added to its chain; HandleByLua itself decides whether
        // Lua is called.
        HandleByLua<T>(param, sceneLoaded);

        return (bool)scene;
    }

    /// <summary>
    /// Searches chains in canvas sibling order, which after a resort is ascending chain id, and
    /// returns the first match.
    /// </summary>
    UIScene FindScene(uint sceneInstId)
    {
        Transform root = gameObject.transform;
        for (int i = 0; i < root.childCount; ++i)
        {
            UISceneChain chain = root.GetChild(i).GetComponent<UISceneChain>();
            if (chain != null)
            {
                UIScene scene = chain.FindScene(sceneInstId);
                if (scene != null)
                {
                    return scene;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// An unknown id gives null from FindScene, which the overload turns into false.
    /// </summary>
    public bool CloseScene(uint sceneInstId, bool play = true)
    {
        UIScene scene = FindScene(sceneInstId);
        return CloseScene(scene, play);
    }

    /// <summary>
    /// Removes a scene at once, without a played transition, returning false when its chain is
    /// missing or the chain does not contain the scene. With notify false the scene's onTransition
    /// handlers are cleared first, so no listener hears the shutdown.
    /// </summary>
    public bool DestroyScene(UIScene scene, bool notify = false)
    {
        UISceneChain chain = GetChain(scene.chainId, false);
        if (chain == null || chain.FindScene(scene) == null)
        {
            return false;
        }

        if (!notify)
        {
            scene.onTransition = null;
        }

        // Mid-transition, the scene's current phase is finished by its matching end callback. A
        // scene coming in (TransTo) is then hidden and run through the outgoing start and end with
        // destoryWhenFinish set. A scene coming back (TransBackTo) runs its back-from start and
        // end, and a scene already leaving only gets its end call.
        if (chain.IsInTransition())
        {
            UIScene.TransType transType = scene.curTransType;
            switch (transType)
            {
                case UIScene.TransType.TransTo:
                    scene.OnTransToEnd();
                    break;
                case UIScene.TransType.TransBackTo:
                    scene.OnTransBackToEnd();
                    break;
                case UIScene.TransType.TransFrom:
                    scene.OnTransFromEnd();
                    break;
                case UIScene.TransType.TransBackFrom:
                    scene.OnTransBackFromEnd();
                    break;
            }

            if (transType == UIScene.TransType.TransTo)
            {
                scene.gameObject.SetActive(false);

                chain.curTransAction = new UISceneChain.TransAction();
                chain.curTransAction.stayVisible = false;
                chain.curTransAction.destoryWhenFinish = true;

                scene.OnTransFromStart();
                scene.OnTransFromEnd();
            }
            else if (transType == UIScene.TransType.TransBackTo)
            {
                scene.OnTransBackFromStart();
                scene.OnTransBackFromEnd();
            }
        }
        else
        {
            // An idle chain gets the same instant outgoing sequence used for the TransTo case
            // above.
            scene.gameObject.SetActive(false);

            chain.curTransAction = new UISceneChain.TransAction();
            chain.curTransAction.stayVisible = false;
            chain.curTransAction.destoryWhenFinish = true;

            scene.OnTransFromStart();
            scene.OnTransFromEnd();
        }

        return true;
    }

    /// <summary>
    /// Closes a scene through its outgoing transition with destoryWhenFinish set. A scene that is
    /// itself mid-transition is handed to DestroyScene with notify true, so its listeners still get
    /// callbacks.
    /// </summary>
    public bool CloseScene(UIScene scene, bool play = true)
    {
        if (scene == null)
            return false;

        if (scene.IsInTransition())
        {
            return DestroyScene(scene, true);
        }

        UISceneChain chain = GetChain(scene.chainId, false);
        if (chain == null || chain.FindScene(scene) == null)
        {
            return false;
        }

        // Reactivated first, since a scene hidden by HideAll or HideAllExclude would otherwise run
        // its transition while inactive.
        scene.gameObject.SetActive(true);
        chain.curTransAction = new UISceneChain.TransAction();
        chain.curTransAction.stayVisible = false;
        chain.curTransAction.destoryWhenFinish = true;
        if (play)
            scene.PlayFromTransition(false);
        else
        {
            scene.OnTransFromStart();
            scene.OnTransFromEnd();
        }

        return true;
    }

    /// <summary>
    /// Trims an idle chain to its first size scenes, destroying the rest and reactivating the last
    /// kept one; returns true only if something was destroyed. Example: with four scenes and size
    /// 2, scenes 0 and 1 stay at world z 0 and -1, scenes 2 and 3 are destroyed and scene 1 is
    /// activated. With size at or above the count, nothing changes and the result is false.
    /// </summary>
    public bool ShortenChain(int chainId, int size)
    {
        UISceneChain chain = GetChain(chainId, false);
        if (chain == null || chain.IsInTransition())
            return false;

        List<UIScene> scenes = new List<UIScene>();
        for (int i = 0; i < chain.gameObject.transform.childCount; ++i)
        {
            UIScene scene = chain.gameObject.transform.GetChild(i).GetComponent<UIScene>();
            if (scene != null)
                scenes.Add(scene);
        }

        List<GameObject> toDestroy = new List<GameObject>();
        List<GameObject> toKeep = new List<GameObject>();
        // Kept scenes are only collected and repositioned when trimming will happen.
        if (size < scenes.Count)
        {
            float newz = UICanvas.ChainZStart;
            for (int i = 0; i < size; ++i)
            {
                toKeep.Add(scenes[i].gameObject);
                Vector3 vpos = scenes[i].gameObject.transform.position;
                scenes[i].gameObject.transform.position = new Vector3(vpos.x, vpos.y, newz);
                newz += UICanvas.ChainZOffset;
            }
        }
        for (int i = size; i < scenes.Count; ++i)
        {
            toDestroy.Add(scenes[i].gameObject);
        }
        for (int i = 0; i < toDestroy.Count; ++i)
        {
            // Unparenting and deactivating take the scene out of the chain at once, ahead of the
            // deferred Destroy.
            toDestroy[i].gameObject.transform.parent = null;
            toDestroy[i].SetActive(false);
            GameObject.Destroy(toDestroy[i].gameObject);
        }

        if (toKeep.Count > 0)
        {
            GameObject target = toKeep[toKeep.Count - 1];
            if (target != null)
            {
                target.SetActive(true);
            }
        }
        
        return toDestroy.Count > 0;
    }

    /// <summary>
    /// Returns the first match while enumerating the dictionary, whose order is not specified, so
    /// with several matches which one comes back is not fixed.
    /// </summary>
    public UIScene FindWithTypeName(string type)
    {
        foreach (var kvp in m_chainTable)
        {
            UIScene scene = kvp.Value.FindWithTypeName(type);
            if (scene != null)
                return scene;
        }
        return null;
    }

    /// <summary>
    /// Affects only each chain's top scene: the component is disabled and its object deactivated,
    /// and ShowAll reverses both.
    /// </summary>
    public void HideAll()
    {
        foreach (var kvp in m_chainTable)
        {
            UIScene scene = kvp.Value.GetTopScene();
            if (scene != null)
            {
                scene.enabled = false;
                scene.gameObject.SetActive(false);
            }
        }
    }

    public void ShowAll()
    {
        foreach (var kvp in m_chainTable)
        {
            UIScene scene = kvp.Value.GetTopScene();
            if (scene != null)
            {
                scene.enabled = true;
                scene.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Hides the top scene of every chain that holds no scene of the given type names anywhere in
    /// it; a null array means no chain is excluded. A top scene with a playing Animation, unless it
    /// is a MainPanel, has the animation stopped and is closed through CloseScene; other top scenes
    /// are just deactivated.
    /// </summary>
    public void HideAllExclude(params string[] types)
    {
        // Works on a snapshot of the chains rather than enumerating the table directly.
        List<UISceneChain> chains = new List<UISceneChain>(m_chainTable.Values);
        for (int i = 0; i < chains.Count; ++i)
        {
            bool ok = true;
            if (types != null)
            {
                for (int j = 0; j < types.Length; ++j)
                {
                    UIScene scene = chains[i].FindWithTypeName(types[j]);
                    if (scene != null)
                    {
                        ok = false;
                        break;
                    }
                }
            }

            if (ok)
            {
                UIScene scene = chains[i].GetTopScene();
                if (scene != null)
                {
                    Animation anim = scene.GetComponent<Animation>();
                    if (anim != null && anim.isPlaying && !(scene is MainPanel))
                    {
                        anim.Stop();
                        CloseScene(scene);
                    }
                    else
                    {
                        scene.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets each chain's top scene active when the chain holds none of the given types, and
    /// inactive when it does, so excluded chains are hidden rather than left alone. Example: with
    /// types {"A"}, a chain containing an A scene anywhere gets its top scene deactivated.
    /// </summary>
    public void ShowAllExclude(params string[] types)
    {
        List<UISceneChain> chains = new List<UISceneChain>(m_chainTable.Values);
        for (int i = 0; i < chains.Count; ++i)
        {
            bool ok = true;
            for (int j = 0; j < types.Length; ++j)
            {
                UIScene scene = chains[i].FindWithTypeName(types[j]);
                if (scene != null)
                {
                    ok = false;
                    break;
                }
            }

            UIScene top = chains[i].GetTopScene();
            if (top != null)
            {
                top.gameObject.SetActive(ok);
            }
        }
    }

    /// <summary>
    /// Skips chains that contain a scene of the type. For the rest it disables the top scene
    /// component; if that scene has a UIPanel, only the panel is disabled and the object stays
    /// active, otherwise the object is deactivated.
    /// </summary>
    public void HideAllExclude(string type)
    {
        foreach (var kvp in m_chainTable)
        {
            UIScene scene = kvp.Value.FindWithTypeName(type);
            if (scene != null)
                continue;

            UIScene top = kvp.Value.GetTopScene();
            if (top != null)
            {
                top.enabled = false;

                UIPanel panel = top.GetComponent<UIPanel>();
                if (panel != null)
                {
                    panel.enabled = false;
                }
                else
                {
                    top.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Counterpart to the single-type HideAllExclude: it re-enables the panel if present and
    /// activates the object, but does not set the top scene component's enabled flag.
    /// </summary>
    public void ShowAllExclude(string type)
    {
        foreach (var kvp in m_chainTable)
        {
            UIScene scene = kvp.Value.FindWithTypeName(type);
            if (scene != null)
                continue;

            UIScene top = kvp.Value.GetTopScene();
            if (top != null)
            {
                UIPanel panel = top.GetComponent<UIPanel>();
                if (panel != null)
                {
                    panel.enabled = true;
                }

                top.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Lua state is static and shared by every canvas, while the hooked-name list belongs to each
    /// instance.
    /// </summary>
    static bool needHandleByLua = false;
    static LuaFunctor _luaOpenScene = null;
    static LuaBehaviour _luaBehavior = null;

    /// <summary>
    /// Class names, matched against classOverride.Name, whose scene opens are forwarded to Lua;
    /// InitLuaHooks fills it without empty entries or duplicates.
    /// </summary>
    List<string> m_hookedForLua = new List<string>();

    /// <summary>
    /// Calls the Lua OpenScene with the override class name and the scene's GameObject, only when
    /// Lua handling is enabled, an override survived LoadScene and its name is in the hooked list.
    /// </summary>
    void HandleByLua<T>(UISceneLoadParam param, T scene) where T : UIScene
    {
        if (needHandleByLua && param != null && param.classOverride != null && m_hookedForLua.Contains(param.classOverride.Name) && _luaBehavior != null && scene != null)
        {
            _luaBehavior.Call("OpenScene", param.classOverride.Name, scene.gameObject);
        }
    }

    /// <summary>
    /// Sets up Lua only when the config exists and the debug flag reads true. It obtains a
    /// LuaBehaviour through RequireComponent, points it at the UIScene script with forward slashes,
    /// replaces any earlier functor and loads the hook list.
    /// </summary>
    void InitializeLua()
    {
        ConfigFile cf = ConfigManager.global;
        // Because the flag is an out argument, needHandleByLua is assigned by this call whenever
        // cf is non-null.
        if (cf != null && cf.TryGet_Bool("Root.Debug.LuaSceneCallbackEnable", out needHandleByLua, false) && needHandleByLua)
        {
            _luaBehavior = this.gameObject.RequireComponent<LuaBehaviour>();
            _luaBehavior.m_sourcePath = Common.StringUtils.MakeRelativePath(UniLuax.LuaTinker.ROOT, "Scene/UIScene.lua").Replace('\\', '/');

            // Disposes a functor left from an earlier initialization before creating the new one.
            UninitializeLua();
            _luaOpenScene = new LuaFunctor(UniLuax.LuaTasker.GetLuaMainThread(), "void UIScene.OpenScene( string panelName )");

            InitLuaHooks();
        }
    }

    /// <summary>
    /// Does nothing when no functor exists; otherwise disposes it and clears the static.
    /// </summary>
    void UninitializeLua()
    {
        if (_luaOpenScene != null)
        {
            _luaOpenScene.Dispose();
            _luaOpenScene = null;
        }
    }

    /// <summary>
    /// Loads the hooked scene class names returned by the Lua script's UIScene.GetHookedInfo into
    /// m_hookedForLua. The list is cleared first, so a missing or empty table leaves it empty.
    /// </summary>
    void InitLuaHooks()
    {
        string luaTblName = typeof(UniLuax.LuaTable).FullName;

        m_hookedForLua.Clear();

        int cbRes = 0;
        // The Lua stack top saved here is restored in the outer finally, so the stack depth after
        // this method is the same whether it completes or throws.
        int top = UniLuax.LuaTinker.GetStackTop();
        try
        {
            // Binds the required module to the global UIScene so the functor below can call
            // UIScene.GetHookedInfo.
            UniLuax.LuaTasker.RunString("UIScene = require \"Scene/UIScene\"", ref cbRes);
            using (LuaFunctor f = new LuaFunctor(UniLuax.LuaTasker.GetLuaMainThread(), luaTblName + " UIScene.GetHookedInfo()"))
            {
                using (var res = f.RInvoke<UniLuax.LuaTable>())
                {
                    if (res != null)
                    {
                        UniLuax.LuaTinker.Table tbl = res.ToStackTable();
                        if (tbl != null)
                        {
                            try
                            {
                                int length = tbl.Length;
                                if (length > 0)
                                {
                                    m_hookedForLua = new List<string>();
                                    for (int i = 0; i < length; ++i)
                                    {
                                        // Reads array entries by position, skipping empty strings
                                        // and names already listed.
                                        string s = tbl.ArrayGet(i, default(string));
                                        if (!string.IsNullOrEmpty(s) && !m_hookedForLua.Contains(s))
                                        {
                                            m_hookedForLua.Add(s);
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                // tbl.Remove runs even when reading an entry throws.
                                tbl.Remove();
                            }
                        }
                    }

                }

            }

        }
        finally
        {
            UniLuax.LuaTinker.SetStackTop(top);
        }
    }
}
