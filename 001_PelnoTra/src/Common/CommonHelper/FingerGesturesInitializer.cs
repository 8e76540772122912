/*
 * Creates one persistent, hidden touch-gesture object from a UI prefab and destroys it again,
 * through the Singleton Initialize/Uninitialize pair. Initialize does nothing when a
 * FingerGestures instance already exists. Otherwise it loads the touch-screen prefab
 * synchronously, clones it, renames it and keeps its FingerGestures component in myFingerGestures.
 * Uninitialize destroys whatever object the global FingerGestures instance sits on.
 */
using UnityEngine;
using Common;

namespace Common.CommonHelper
{
    public class FingerGesturesInitializer : global::Singleton<FingerGesturesInitializer>
    {
        const string m_prefab_MouseGestures = "UI/Panel/FingerGestures/Prefabs/Mouse Gestures";
        const string m_prefab_TouchScreenGestures = "UI/Panel/FingerGestures/Prefabs/TouchScreen Gestures";

        public global::FingerGestures myFingerGestures;

        /// <summary>
        /// Also true when some other FingerGestures instance exists, so it does not prove that
        /// Initialize made the object.
        /// </summary>
        public bool initialized { get { return myFingerGestures != null || global::FingerGestures.Instance != null; } }

        string fingerGestures_Path { get { return m_prefab_TouchScreenGestures; } }
        string fingerGestures_Name { get { return "TouchScreenGestures"; } }

        public override void Initialize()
        {
            if (!global::FingerGestures.Instance)
            {
                GameObject prefab = global::ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>(fingerGestures_Path);
                if (prefab != null)
                {
                    GameObject ins = UnityEngine.Object.Instantiate(prefab) as GameObject;
                    if (ins != null)
                    {
                        ins.name = fingerGestures_Name;
                        myFingerGestures = ins.GetComponent<global::FingerGestures>();
                        // HideInHierarchy keeps the clone out of the hierarchy view, and
                        // DontDestroyOnLoad keeps it alive across scene changes.
                        ins.hideFlags = HideFlags.HideInHierarchy;
                        Object.DontDestroyOnLoad(ins);
                    }
                }
            }
        }

        public override void Uninitialize()
        {
            if (global::FingerGestures.Instance)
            {
                Object.DestroyImmediate(global::FingerGestures.Instance.gameObject);
            }
        }
    }
}
