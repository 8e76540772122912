/*
 * Creates the persistent UI root and tracks which UI scenes are open. Initialize must run first:
 * it instantiates the root prefab, finds the three cameras and collects the canvases, and every
 * scene call then goes through the first canvas. Opened scenes are recorded in a per-type-name
 * cache (m_sceneCache) and, for the generic prefab-path open, in m_lstCurrentPanelTypes. That list
 * drives the exclusion rules: a static 70×70 table says which open panels to close when a given
 * panel opens. The cameras are enabled and disabled by reference counts, and
 * HideUICamera/ShowUICamera zero and restore culling masks.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using PelroTo;

namespace Common
{
    public class UIManager : Singleton<UIManager>
    {
        public enum ChainId
        {
            Default = 0,
        }

        const int SearchDepth = 3;

        public const string PrefabPath = "Default/UI/UIRoot";

        /// <summary>
        /// Loads and instantiates the root prefab and keeps it across scene loads. It returns as
        /// soon as the canvas array is set. A missing prefab or failed instantiation falls through
        /// to the failure log, and the cameras and canvases stay unset.
        /// </summary>
        public override void Initialize()
        {
            m_lstCurrentPanelTypes = new List<Type>();

            GameObject prefab = AssetsUtils.ResourcesLoad(PrefabPath, null) as GameObject;
            if (prefab != null)
            {
                GameObject instance = GameObject.Instantiate(prefab) as GameObject;
                if (instance != null)
                {
                    instance.name = "UIRoot";
                    GameObject.DontDestroyOnLoad(instance);

                    m_root = instance;
                    Transform root = m_root.transform;

                    m_UICamera = root.FindChild(UICameraName).GetComponent<Camera>();
                    m_UITopCamera = root.FindChild("Camera_UITop").GetComponent<Camera>();
                    m_3DCamera = root.FindChild("Camera_3D").GetComponent<Camera>();
                    
                    m_canvas = GameObject.FindObjectsOfType<UICanvas>();
                    // The UI-top camera starts enabled and the 3D camera starts disabled, but the
                    // counters used by OpenCamera and CloseCamera start at 0 either way.
                    m_UITopCamera.enabled = true;
                    m_3DCamera.enabled = false;

                    if (m_canvas != null)
                        return;
                }
            }

            ULogFile.sharedInstance.Log("UIManager initialization failed!");
        }

        public override void Uninitialize()
        {
            m_canvas = null;
            m_root = null;
            m_UICamera = null;
            m_lstCurrentPanelTypes = null;
        }

        public GameObject root { get { return m_root; } }
        public Camera camera { get { return m_UICamera; } }
        public Camera CameraUITop { get { return m_UITopCamera; } }
        public Camera Camera3D { get { return m_3DCamera; } }

        /// <summary>
        /// Every scene operation goes through the first element of the canvas array. It is null
        /// when Initialize found no canvases.
        /// </summary>
        public UICanvas sharedCanvas {
            get 
            {
                return m_canvas != null && m_canvas.Length > 0 ? m_canvas[0] : null;    
            }
        }

        public void SetCameraClearFlags(CameraClearFlags flags)
        {
            if(m_UICamera!=null)
                m_UICamera.clearFlags = flags;
        }

        public static UIManager sharedInstance
        {
            get
            {
                return Singleton<UIManager>.Instance;
            }
        }

        /// <summary>
        /// Skips a scene that tests false, as after a failed load, so a null result never reaches
        /// the cache.
        /// </summary>
        protected void EnCache(UIScene scene, bool isMonopolize) 
        {
            if (scene)
            {
                AddSceneToCache(scene);
                scene.SetMonopolize(isMonopolize);
            }

        }

        protected void DeCache(UIScene scene)
        {
            if (scene)
            {
                DeleteSceneFromCache(scene);
            }
        }

        /// <summary>
        /// Of the open overloads, only this one applies the exclusion table before loading. Panels
        /// that the table says clash with T are closed first, and T is then recorded in
        /// m_lstCurrentPanelTypes.
        /// </summary>
        public T OpenScene<T>(string prefabPath,bool isMonopolize = true, bool play = true, bool isBundle = true) where T : UIScene
        {
            CloseExclusivePanel<T>();

            UISceneLoadParam param = new UISceneLoadParam();

            param.resourcePath = prefabPath;
            param.classOverride = typeof(T);

            T scene;

            sharedCanvas.OpenScene(param, out scene, play);

            EnCache(scene, isMonopolize);

            return scene;
        }

        /// <summary>
        /// A type whose name is not in the UIPanelName lookup, or that maps to None, is neither
        /// checked nor recorded. Matches are gathered first and closed afterwards, because
        /// CloseScene removes entries from m_lstCurrentPanelTypes and would shift the indices of
        /// this loop.
        /// </summary>
        public void CloseExclusivePanel<T>() where T : UIScene
        {
            Type panelType = typeof(T);
            UIPanelName typeName = GetPanelTypeName(panelType.Name);

            if (typeName == UIPanelName.None)
                return;

            List<UIScene> needClosePanels = new List<UIScene>();

            for (int i = 0; i < m_lstCurrentPanelTypes.Count; ++i)
            {
                UIPanelName existTypeName = GetPanelTypeName(m_lstCurrentPanelTypes[i].Name);

                if (existTypeName != UIPanelName.None)
                {
                    if(IsPanelExclusionary((int)typeName, (int)existTypeName))
                    {
                        UIScene scene = FindScene(m_lstCurrentPanelTypes[i].Name);
                        if (scene != null)
                        {
                            needClosePanels.Add(scene);
                        }
                    }
                }                
            }

            for (int j = 0; j < needClosePanels.Count; ++j)
            {
                CloseScene(needClosePanels[j]);
            }

            // The type is added again on each open, so the list can hold duplicates. Opening a
            // panel of the same type never closes its own earlier copy, because the table diagonal
            // is false.
            m_lstCurrentPanelTypes.Add(panelType);
        }

        /// <summary>
        /// Resolves the class from a type-name string. If Type.GetType finds nothing, it returns
        /// null before touching the canvas.
        /// </summary>
        public UIScene OpenScene(string prefabPath, string sceneType, bool isMonopolize,bool play = true)
        {
            Type sceneClass = Type.GetType(sceneType);
            UIScene scene;

            if (sceneClass == null)
            {
                return null;
            }

            UISceneLoadParam param = new UISceneLoadParam();

            param.resourcePath = prefabPath;
            param.classOverride = sceneClass;

            sharedCanvas.OpenScene(param, out scene, play);

            EnCache(scene,isMonopolize);

            return scene;
        }

        /// <summary>
        /// Forces classOverride to T on the caller's params object, so that object is changed after
        /// the call.
        /// </summary>
        public bool OpenScene<T>(UISceneLoadParam initParams, out T loadedScene,bool isMonopolize, bool play = true) where T : UIScene
        {
            Type sceneClass = typeof(T);
            initParams.classOverride = sceneClass;

            bool isOpen =  sharedCanvas.OpenScene<T>(initParams, out loadedScene, play);

            EnCache(loadedScene, isMonopolize);

            return isOpen;
        }

        public bool OpenScene(UISceneLoadParam initParams, out UIScene loadedScene,bool isMonopolize, bool play = true)
        {
            bool isOpen = sharedCanvas.OpenScene(initParams, out loadedScene, play);

            EnCache(loadedScene, isMonopolize);

            return isOpen;
        }

        public T FindUISceneByType<T>(int chainId) where T : UIScene
        {
            UISceneChain chain = sharedCanvas.GetChain(chainId, false);
            if (chain != null)
            	return chain.FindScene<T>();
            return null;
        }

        /// <summary>
        /// TryGetValue sets covers to null on a miss, so the list created on the line before is
        /// discarded then. When several instances share a type name, the first cached one is
        /// returned.
        /// </summary>
        public UIScene FindUISceneByTypeName(string typeName)
        {
            List<UIScene> covers = new List<UIScene>();
            m_sceneCache.TryGetValue(typeName, out covers);

            if (covers != null && covers.Count > 0)
            {
                return covers[0];
            }


            return null;
        }

        public T FindUISceneByType<T>() where T : UIScene
        {
            string typeName = typeof(T).Name;

            List<UIScene> covers = new List<UIScene>();
            m_sceneCache.TryGetValue(typeName, out covers);

            if (covers != null && covers.Count > 0)
            {
                return covers[0] as T;
            }


            return null;
        }

        /// <summary>
        /// Emits the close signal before any bookkeeping, even when the canvas later fails to close
        /// the scene. Only the first matching entry in m_lstCurrentPanelTypes is removed. The
        /// result is false when there is no canvas.
        /// </summary>
        public bool CloseScene(UIScene scene, bool play = true)
        {
            if (scene == null)
            {
                return false;
            }
            
            Type type = scene.GetType();

            Game.Sig.scene.emit_ClosePanel(type.Name);

            if (m_lstCurrentPanelTypes != null)
            {
                for (int i = 0; i < m_lstCurrentPanelTypes.Count; ++i)
                {
                    if (m_lstCurrentPanelTypes[i] == type)
                    {
                        m_lstCurrentPanelTypes.RemoveAt(i);
                        break;
                    }
                }
            }
            DeCache(scene);
            return sharedCanvas != null && sharedCanvas.CloseScene(scene, play);
        }

        /// <summary>
        /// A null scene counts as destroyed and returns true. Unlike CloseScene, it sends no signal
        /// and leaves m_lstCurrentPanelTypes unchanged.
        /// </summary>
        public bool DestroyScene(UIScene scene, bool notify = false)
        {
            if (scene == null)
            {
                return true;
            }

            DeCache(scene);

            return sharedCanvas.DestroyScene(scene, notify);
        }

        /// <summary>
        /// Each list is copied before its loop, because CloseScene removes scenes from these same
        /// lists through DeCache. Clearing the dictionary afterwards also drops the type keys that
        /// now hold empty lists.
        /// </summary>
        public void CloseAllScene(bool reset = true)
        {

            List<List<UIScene>> tempScenes = m_sceneCache.Values.ToList();
            for( int i = 0; i < tempScenes.Count; ++i )
            {
                List<UIScene> scenes = new List<UIScene>(tempScenes[i]);
                for (int j = 0; j < scenes.Count; ++j)
                {
                    UIScene scene = scenes[j];
                    CloseScene(scene, false);
                }
            }
            m_sceneCache.Clear();
        }

        /// <summary>
        /// A null list closes every cached scene. Names are matched against the short type name,
        /// and the dictionary keys are kept.
        /// </summary>
        public void CloseAllSceneButTypeOf(List<string> name)
        {
            List<List<UIScene>> tempScenes = m_sceneCache.Values.ToList();
            for( int i = 0; i < tempScenes.Count; ++i )
            {
                List<UIScene> scenes = new List<UIScene>(tempScenes[i]);
                for (int j = 0; j < scenes.Count; ++j)
                {

                    UIScene scene = scenes[j];
                    if (name == null || !name.Contains(scene.GetType().Name))
                        CloseScene(scene, false);
                }
            }
        }

        public UIScene FindScene(string name)
        {
            return sharedCanvas.FindWithTypeName(name);
        }

        public void HideAll()
        {
            sharedCanvas.HideAll();
        }

        public void ShowAll()
        {
            sharedCanvas.ShowAll();
        }

        public void HideAllExclude(string type)
        {
            sharedCanvas.HideAllExclude(type);
        }

        public void ShowAllExclude(string type)
        {
            sharedCanvas.ShowAllExclude(type);
        }

        public void HideAllExclude(params string[] types)
        {
            sharedCanvas.HideAllExclude(types);
        }

        /// <summary>
        /// Stores the original culling mask only the first time a camera is hidden, so a second
        /// hide does not overwrite the saved mask with 0.
        /// </summary>
        public void HideUICamera()
        {
            Camera uiCamera = UICamera.currentCamera;
            if ( uiCamera != null )
            {
                if (!m_hiddenCameraMasks.ContainsKey(uiCamera))
                    m_hiddenCameraMasks.Add(uiCamera, uiCamera.cullingMask);
                uiCamera.cullingMask = 0;
            }
        }

        /// <summary>
        /// Restores the mask of each camera hidden by HideUICamera. Then it looks the root up by name
        /// rather than through m_root, and restores the UI layer on the Camera_UI child.
        /// </summary>
        public void ShowUICamera()
        {
            foreach (KeyValuePair<Camera, int> hidden in m_hiddenCameraMasks)
            {
                if (hidden.Key != null)
                    hidden.Key.cullingMask = hidden.Value;
            }
            // Clears the saved masks so that the next HideUICamera records fresh ones.
            m_hiddenCameraMasks.Clear();
            GameObject UIRoot = GameObject.Find("UIRoot");
            if ( UIRoot != null )
            {
                for (int i = 0; i < UIRoot.transform.childCount; i++)
                {
                    Transform trans = UIRoot.transform.GetChild(i);
                    if (trans.name == UICameraName)
                    {
                        Camera UICamera = trans.GetComponent<Camera>();
                        if (UICamera != null)
                        {
                            // Sets the mask to the UI layer alone, replacing whatever mask the
                            // loop above restored for this camera.
                            UICamera.cullingMask = PelroTo.LayerUtils.LayerToMask(PelroTo.LayerUtils.UI);
                            return;
                        }
                    }
                }
            }
        }

        public void ShowAllExclude(params string[] types)
        {
            sharedCanvas.ShowAllExclude(types);
        }

        /// <summary>
        /// Maps a scene's short type name to every cached instance of that type, in insertion
        /// order.
        /// </summary>
        Dictionary<string, List<UIScene>> m_sceneCache = new Dictionary<string, List<UIScene> >();
        /// <summary>
        /// Acts as a membership test: it returns the same scene object when it is cached under its
        /// type name, and null otherwise.
        /// </summary>
        public UIScene FindSceneFromCache(UIScene uiScene)
        {
            string scenetype = uiScene.GetType().Name;
            List<UIScene> covers = new List<UIScene>();
            m_sceneCache.TryGetValue(scenetype, out covers); 

            if (covers != null && covers.Count > 0 && covers.IndexOf(uiScene) != -1)
            {
               return uiScene;
            }


            return null;
        }

        /// <summary>
        /// Creates the list for a new type name on first use. It returns false when the instance is
        /// already cached, so no duplicates are stored.
        /// </summary>
        public bool AddSceneToCache(UIScene uiScene)
        {
            string scenetype = uiScene.GetType().Name;
            List<UIScene> covers = new List<UIScene>();
            m_sceneCache.TryGetValue(scenetype, out covers);
            if (covers == null)
            {
                covers = new List<UIScene>();
                m_sceneCache.Add(scenetype, covers);
            }

            if (covers.IndexOf(uiScene) == -1)
            {
                covers.Add(uiScene);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false when the type name has no list or the instance is not in it. An emptied
        /// list stays in the dictionary.
        /// </summary>
        public bool DeleteSceneFromCache(UIScene uiScene)
        {
            string scenetype = uiScene.GetType().Name;
            List<UIScene> covers;
            m_sceneCache.TryGetValue(scenetype, out covers);
            if (covers == null)
            {
                return false;
            }
            int index = covers.IndexOf(uiScene);
            if (index != -1)
            {
                covers.RemoveAt(index);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each call adds one to that camera's counter, so a camera opened twice needs two
        /// CloseCamera calls to turn off.
        /// </summary>
        public void OpenCamera(CameraType type)
        {
            switch (type)
            {
                case CameraType.UI:
                    m_uiCameraNum++;
                    m_UICamera.enabled = true;
                    break;
                case CameraType.UITop:
                    m_uiTopCameraNum++;
                    m_UITopCamera.enabled = true;
                    break;
                case CameraType.ThreeD:
                    m_3dCameraNum++;
                    m_3DCamera.enabled = true;
                    break;
            }
        }

        /// <summary>
        /// Disables the camera only when its counter drops below 1, and clamps the counter at 0 so
        /// extra closes cannot go negative. Example: two opens give 2, one close gives 1 and the
        /// camera stays on, a second close gives 0 and turns it off.
        /// </summary>
        public void CloseCamera(CameraType type)
        {
            switch (type)
            {
                case CameraType.UI:
                    m_uiCameraNum--;
                    if (m_uiCameraNum < 1)
                    {
                        m_uiCameraNum = 0;
                        m_UICamera.enabled = false;
                    }
                    break;
                case CameraType.UITop:
                    m_uiTopCameraNum--;
                    if (m_uiTopCameraNum < 1)
                    {
                        m_uiTopCameraNum = 0;
                        m_UITopCamera.enabled = false;
                    }
                    break;
                case CameraType.ThreeD:
                    m_3dCameraNum--;
                    if (m_3dCameraNum < 1)
                    {
                        m_3dCameraNum = 0;
                        m_3DCamera.enabled = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Resets the counter to 0 and disables the camera, whatever the count was.
        /// </summary>
        public void ForceCloseCamera(CameraType type)
        {
            switch (type)
            {
                case CameraType.UI:
                    m_uiCameraNum = 0;
                    m_UICamera.enabled = false;
                    break;
                case CameraType.UITop:
                    m_uiTopCameraNum = 0;
                    m_UITopCamera.enabled = false;
                    break;
                case CameraType.ThreeD:
                    m_3dCameraNum = 0;
                    m_3DCamera.enabled = false;
                    break;
            }
        }

        /// <summary>
        /// Removes every recorded type whose name contains panelName as a substring, so "Npc" would
        /// match both NpcShowOnePanel and NpcShowTwoPanel. Those scenes stay open and cached, but
        /// the exclusion logic and CloseAllWhenOpenType no longer see them. The index is stepped
        /// back after each removal because later entries shift down.
        /// </summary>
        public void DontClosePanel(string panelName)
        {          
            
            for (int i = 0; i < m_lstCurrentPanelTypes.Count; ++i)
            {
                string scenetype = m_lstCurrentPanelTypes[i].Name;
                if (scenetype.Contains(panelName))
                {
                    m_lstCurrentPanelTypes.Remove(m_lstCurrentPanelTypes[i]);
                    --i;
                }

            }
        }

        /// <summary>
        /// Iterates over a copy of the list, because CloseScene removes entries from it.
        /// BlockedGuidePanel scenes are skipped and stay open.
        /// </summary>
        public void CloseAllWhenOpenType()
        {
            Type[] panelTypes = m_lstCurrentPanelTypes.ToArray();
            for (int i = 0; i < panelTypes.Length; ++i)
            {
                UIScene scene = FindScene(panelTypes[i].Name);

                if (scene is Guide.BlockedGuidePanel)
                    continue;

                if (scene != null)
                {
                    CloseScene(scene, true);
                }
            }
        }

        public class UIExclusionTable
        {
            /// <summary>
            /// A true value at [opened, existing] means the existing panel is closed when the
            /// opened one opens. Entries default to false, and indices are UIPanelName values from
            /// 0 to 69.
            /// </summary>
            public bool[,] m_exlusionTable = new bool[70, 70];
            public UIExclusionTable()
            {
                // Sets the NewNpcDialoguePanel column, so opening any other panel closes it. The
                // row calls below leave that column true for their panels because it is not in
                // their except lists.
                CloseTypeWhenOpenAll(UIPanelName.NewNpcDialoguePanel);
         

                UIPanelName[] showAppearance = new UIPanelName[2] {
                    UIPanelName.NpcShowOnePanel,
                    UIPanelName.NpcShowTwoPanel
                };

                // The revival panel leaves these five open: the two NPC show panels plus the
                // copy-result and arena info/result panels.
                UIPanelName[] showAppearanceOrCopyResultPanel = new UIPanelName[5] {
                    UIPanelName.NpcShowOnePanel,
                    UIPanelName.NpcShowTwoPanel,
                    UIPanelName.CopyResultPanel,
                    UIPanelName.ArenaInfoPanel,
                    UIPanelName.ArenaResultPanel
                };


                // Each call rewrites a whole row. A later call for the same panel replaces an
                // earlier one, and the order matters only within a single row.
                CloseAllWhenOpenTypeExcept(UIPanelName.BlockedGuidePanel,showAppearance);
                CloseAllWhenOpenTypeExcept(UIPanelName.AchievementPanel,
                    new UIPanelName[3] {
                    UIPanelName.NpcShowOnePanel,
                    UIPanelName.NpcShowTwoPanel,
                    UIPanelName.ImproveForcePanel });
                CloseAllWhenOpenTypeExcept(UIPanelName.NewNpcDialoguePanel, showAppearance);

                CloseAllWhenOpenTypeExcept(UIPanelName.RevivalPanel, showAppearanceOrCopyResultPanel);

                // copy result panel
                CloseAllWhenOpenTypeExcept(UIPanelName.CopyResultPanel, showAppearance);
                // trial panel
                CloseAllWhenOpenTypeExcept(UIPanelName.BraveTrialsPanel, showAppearance);

                CloseAllWhenOpenTypeExcept(UIPanelName.KingAttributePanel, showAppearance);

                CloseAllWhenOpenTypeExcept(UIPanelName.BattleRankPanel, showAppearance);

             
                CloseAllWhenOpenTypeExcept(UIPanelName.CrossServerExploitPanel, showAppearance);

                CloseAllWhenOpenTypeExcept(UIPanelName.ArenaPreparePanel, showAppearance);
                CloseAllWhenOpenTypeExcept(UIPanelName.ArenaInfoPanel, showAppearance);
                CloseAllWhenOpenTypeExcept(UIPanelName.ArenaResultPanel, showAppearance);
            }

            //窗口打开时关闭其他界面
            private void CloseAllWhenOpenType(UIPanelName type)
            {
                for (int i = 0; i < 70; i++)
                {
                    bool can = i != (int)type && true;

                    m_exlusionTable[(int)type, i] = can;
                }
            }

            /// <summary>
            /// Fills the column instead, so this panel is closed when any other panel opens.
            /// </summary>
            private void CloseTypeWhenOpenAll(UIPanelName type)
            {
                for (int i = 0; i < 70; i++)
                {
                    bool can = i != (int)type && true;

                    m_exlusionTable[i, (int)type] = can;
                }
            }

            /// <summary>
            /// Fills the row with true except on the diagonal and for the listed types. Example:
            /// the AchievementPanel row is true for everything but itself, the two NPC show panels
            /// and ImproveForcePanel.
            /// </summary>
            public void CloseAllWhenOpenTypeExcept(UIPanelName type, UIPanelName[] exceptTypes)
            {
                for (int i = 0; i < 70; i++)
                {
                    bool can = i != (int)type && true;

                    bool isFind = false;
                    for (int j = 0; j < exceptTypes.Length; ++j)
                    {
                        if ((int)exceptTypes[j] == i)
                        {
                            isFind = true;
                            break;
                        }
                    }

                    m_exlusionTable[(int)type, i] =  isFind ? false : can;
                }
            }

            /// <summary>
            /// The inverse of the except variant: only the listed types, other than the panel
            /// itself, are closed when it opens.
            /// </summary>
            public void CloseTypeWhenOpenType(UIPanelName type, UIPanelName[] includeTypes)
            {
                for (int i = 0; i < 70; i++)
                {
                    bool can = i != (int)type && true;

                    bool isFind = false;
                    for (int j = 0; j < includeTypes.Length; ++j)
                    {
                        if ((int)includeTypes[j] == i)
                        {
                            isFind = true;
                            break;
                        }
                    }

                    m_exlusionTable[ (int)type, i] =  isFind ? can : false  ;
                }
            }
        }


        public static UIExclusionTable m_table = new UIExclusionTable();

        static Dictionary<string, int> m_UIPanelNameLut = new Dictionary<string, int>();
        /// <summary>
        /// Maps each enum name for 0 to 69 to its value, so panels can be looked up by Type.Name.
        /// This requires panel classes to share their enum member's name.
        /// </summary>
        static UIManager()
        {
            for (int i = 0; i < 70; i++)
            {
                string name = ((UIPanelName)i).ToString();
                m_UIPanelNameLut.Add(name, i);
            }
        }

        /// <summary>
        /// An unknown name becomes (UIPanelName)-1, which IsPanelExclusionary rejects as negative.
        /// </summary>
        public static UIPanelName GetPanelTypeName(string type)
        {
            int index;
            if (!m_UIPanelNameLut.TryGetValue(type, out index))
            {
                index = -1;
            }

            return (UIPanelName)index;
        }


        protected bool IsPanelExclusionary(int Open, int exist)
        {
            if (Open < 0 || exist < 0)
            {
                return false;
            }
            return m_table.m_exlusionTable[Open , exist];
        }

        const string UICameraName = "Camera_UI";
        UICanvas[] m_canvas;
        UnityEngine.GameObject m_root;
        Camera m_UICamera;
        Camera m_UITopCamera;
        Camera m_3DCamera;
        /// <summary>
        /// Scene types opened through the generic prefab-path OpenScene and not yet closed. It may
        /// contain duplicates.
        /// </summary>
        List<Type> m_lstCurrentPanelTypes;
        List<HeadTexInfo>                               m_listNpcImageInfo;
        int m_uiCameraNum = 0;
        int m_uiTopCameraNum = 0;
        int m_3dCameraNum = 0;
        /// <summary>
        /// Original culling masks of the cameras zeroed by HideUICamera, keyed by camera.
        /// </summary>
        Dictionary<Camera, int> m_hiddenCameraMasks = new Dictionary<Camera, int>();
    }
}
