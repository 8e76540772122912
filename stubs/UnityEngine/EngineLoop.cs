// Stand-in for the Unity engine: the frame loop that a start program drives.
//
// Entry points (call from the start program's main loop, on one thread):
//   UnityEngine.EngineLoop.Step(float deltaTime)  - runs one frame, advancing game time by deltaTime seconds.
//   UnityEngine.EngineLoop.RunFrame()             - runs one frame with the real time elapsed since the last one.
//   UnityEngine.EngineLoop.Run()                  - runs frames at Application.targetFrameRate (30 when unset) until
//                                                   Application.Quit() is called, then Shutdown().
//   UnityEngine.EngineLoop.Shutdown()             - OnApplicationQuit to every behaviour, the objects it gave to Destroy
//                                                   destroyed, then every object destroyed, PlayerPrefs saved.
//   UnityEngine.EngineLoop.Reset()                - destroys every object, forgets Resources assets, restarts the clock (for tests).
//
// One frame, in the engine's order:
//   1. Time advances (time, deltaTime, unscaledTime, frameCount, realtimeSinceStartup).
//   2. Start on every active, enabled behaviour that has not started yet (Start returning IEnumerator runs as a coroutine).
//   3. FixedUpdate, then Update on every active, enabled behaviour (in the order they were added).
//   4. Invoke/InvokeRepeating calls that are due.
//   5. Coroutines resume: yield null / WaitForSeconds / a finished nested Coroutine / WWW or AsyncOperation done.
//   6. LateUpdate.
//   7. Coroutines waiting on WaitForEndOfFrame resume.
//   8. Objects given to Destroy (whose delay is over) are destroyed (OnDisable, OnDestroy); a scene load asked
//      for during the frame is carried out (every object not kept by DontDestroyOnLoad is destroyed).
// Awake and OnEnable run at once when a component is added to (or its object becomes) active in the hierarchy.
// Message methods are found by name on the class, private ones too; an exception in one is logged and the loop goes on.
// Nothing is drawn and there is no physics, so OnGUI, OnRenderImage/OnPreRender, OnDrawGizmos and trigger/collision
// messages are never sent.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_MessageCache = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        static double s_LastFrameReal;
        static string s_PendingScene;

        sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float At;
            public float Rate;
        }

        internal static float RealTime => (float)s_Clock.Elapsed.TotalSeconds;

        /// <summary>Runs one frame with the real time passed since the previous frame.</summary>
        public static void RunFrame()
        {
            double now = s_Clock.Elapsed.TotalSeconds;
            float dt = Time.frameCount == 0 ? 0.02f : (float)(now - s_LastFrameReal);
            s_LastFrameReal = now;
            Step(Math.Min(dt, Time.maximumDeltaTime));
        }

        /// <summary>Runs frames at Application.targetFrameRate (30 when unset) until Application.Quit() is called.</summary>
        public static void Run()
        {
            while (!Application.quitRequested)
            {
                double start = s_Clock.Elapsed.TotalSeconds;
                RunFrame();
                int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
                double wait = 1.0 / fps - (s_Clock.Elapsed.TotalSeconds - start);
                if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
            Shutdown();
        }

        /// <summary>Ends the run as the engine does on quit: OnApplicationQuit to every behaviour, the destroys it asked for carried out, then every object destroyed.</summary>
        public static void Shutdown()
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                if (!b.m_Destroyed) CallMessage(b, "OnApplicationQuit");
            RunPendingDestroys();
            foreach (GameObject go in s_Objects.ToArray())
                if ((object)go.transform.parent == null) DestroyNow(go);
            PlayerPrefs.Save();
        }

        /// <summary>Runs one frame, advancing game time by deltaTime seconds (scaled by Time.timeScale).</summary>
        public static void Step(float deltaTime)
        {
            Time.BeginFrame(deltaTime);

            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Destroyed || b.m_Started || !b.m_Awoken || !b.isActiveAndEnabled) continue;
                b.m_Started = true;
                object r = CallMessage(b, "Start");
                if (r is IEnumerator e) StartCoroutine(b, e, "Start");
            }
            CallAll("FixedUpdate");
            CallAll("Update");
            RunInvokes();
            RunCoroutines(false);
            CallAll("LateUpdate");
            RunCoroutines(true);
            RunPendingDestroys();
            if (s_PendingScene != null)
            {
                string scene = s_PendingScene;
                s_PendingScene = null;
                LoadSceneNow(scene);
            }
        }

        /// <summary>Destroys every object, forgets the assets registered with or loaded by Resources, and restarts the clock.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if ((object)go.transform.parent == null) DestroyNow(go);
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingDestroy.Clear();
            s_PendingScene = null;
            Resources.Clear();
            Time.ResetClock();
        }

        // ---- registry ----
        internal static void Register(GameObject go) { s_Objects.Add(go); }
        internal static void AddBehaviour(MonoBehaviour mb) { s_Behaviours.Add(mb); }

        /// <summary>Takes a GameObject tree out of the scene: it becomes an asset (like a prefab) that gets no messages.</summary>
        internal static void MakeAsset(GameObject go)
        {
            if (go.m_IsAsset) return;
            if ((object)go.transform.m_Parent != null && go.transform.m_Parent.gameObject.m_IsAsset == false && !go.transform.m_Parent.m_Destroyed)
            {
                go.transform.m_Parent.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
            }
            MarkAsset(go);
        }

        static void MarkAsset(GameObject go)
        {
            go.m_IsAsset = true;
            s_Objects.Remove(go);
            foreach (Component c in go.m_Components)
            {
                if (!(c is MonoBehaviour mb)) continue;
                StopCoroutines(mb, co => true);
                CancelInvoke(mb, null);
                s_Behaviours.Remove(mb);
                mb.m_Live = false;
            }
            foreach (Transform child in go.transform.m_Children) MarkAsset(child.gameObject);
        }
        internal static List<GameObject> AllSceneObjects() => new List<GameObject>(s_Objects);

        internal static int RootIndex(Transform t)
        {
            int i = 0;
            foreach (GameObject go in s_Objects)
            {
                if ((object)go.transform.parent != null) continue;
                if (ReferenceEquals(go.transform, t)) return i;
                i++;
            }
            return 0;
        }

        internal static List<Object> LiveObjectsOfType(Type type, bool includeInactive)
        {
            var list = new List<Object>();
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                foreach (GameObject go in s_Objects)
                    if (includeInactive || go.activeInHierarchy) list.Add(go);
                if (type == typeof(GameObject)) return list;
            }
            foreach (GameObject go in s_Objects)
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components)
                {
                    if (c.m_Destroyed || !type.IsInstanceOfType(c)) continue;
                    if (!includeInactive && c is Behaviour b && !b.enabled) continue;
                    list.Add(c);
                }
            }
            return list;
        }

        internal static Type FindTypeByName(string name)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(name, false);
                if (t != null) return t;
                try
                {
                    foreach (Type c in a.GetTypes())
                        if (c.Name == name) return c;
                }
                catch (ReflectionTypeLoadException) { }
            }
            return null;
        }

        // ---- life cycle ----
        internal static void OnComponentAdded(Component c)
        {
            GameObject go = c.gameObject;
            if (c is MonoBehaviour mb && !go.m_IsAsset) s_Behaviours.Add(mb);
            if (!go.m_IsAsset && go.activeInHierarchy) Activate(c);
        }

        internal static void OnParentChanged(Transform t)
        {
            GameObject go = t.gameObject;
            if ((object)go == null || go.m_IsAsset) return;
            RefreshActivation(go);
        }

        /// <summary>Brings every component under go in line with its active/enabled state.</summary>
        internal static void RefreshActivation(GameObject go)
        {
            if (go.m_IsAsset || go.m_Destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed) continue;
                if (active) Activate(c);
                else Deactivate(c);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                RefreshActivation(child.gameObject);
        }

        internal static void RefreshBehaviour(Behaviour b)
        {
            GameObject go = b.gameObject;
            if ((object)go == null || go.m_IsAsset || b.m_Destroyed) return;
            if (go.activeInHierarchy) Activate(b);
        }

        static void Activate(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb == null) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                CallMessage(mb, "Awake");
                if (mb.m_Destroyed || !mb.gameObject.activeInHierarchy) return;
            }
            if (mb.m_Enabled && !mb.m_Live)
            {
                mb.m_Live = true;
                CallMessage(mb, "OnEnable");
            }
            else if (!mb.m_Enabled && mb.m_Live)
            {
                mb.m_Live = false;
                CallMessage(mb, "OnDisable");
            }
        }

        static void Deactivate(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb == null) return;
            StopCoroutines(mb, co => true);
            if (mb.m_Live)
            {
                mb.m_Live = false;
                CallMessage(mb, "OnDisable");
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
        }

        static void RunPendingDestroys()
        {
            if (s_PendingDestroy.Count == 0) return;
            var due = new List<Object>();
            for (int i = 0; i < s_PendingDestroy.Count; i++)
            {
                if (s_PendingDestroy[i].Value <= Time.time)
                {
                    due.Add(s_PendingDestroy[i].Key);
                    s_PendingDestroy.RemoveAt(i);
                    i--;
                }
            }
            foreach (Object o in due) DestroyNow(o);
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed) return;
            if (obj is GameObject go) DestroyGameObject(go, true);
            else if (obj is Transform t)
            {
                if ((object)t.gameObject != null) DestroyGameObject(t.gameObject, true);
            }
            else if (obj is Component c) DestroyComponent(c);
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void DestroyGameObject(GameObject go, bool detach)
        {
            if (go.m_Destroyed) return;
            foreach (Transform child in go.transform.m_Children.ToArray())
                DestroyGameObject(child.gameObject, false);
            foreach (Component c in go.m_Components.ToArray())
                if (!(c is Transform)) DestroyComponent(c);
            if (detach && (object)go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
            go.transform.m_Destroyed = true;
            go.m_Destroyed = true;
            s_Objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb)
            {
                Deactivate(mb);
                if (mb.m_Awoken) CallMessage(mb, "OnDestroy");
                CancelInvoke(mb, null);
                s_Behaviours.Remove(mb);
            }
            c.m_Destroyed = true;
            if ((object)c.gameObject != null) c.gameObject.m_Components.Remove(c);
        }

        // ---- scenes ----
        internal static string ActiveSceneName = string.Empty;
        internal static int ActiveSceneIndex;

        internal static void RequestSceneLoad(string name) { s_PendingScene = name ?? string.Empty; }

        internal static void LoadSceneNow(string name)
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && (object)go.transform.parent == null && !go.m_DontDestroyOnLoad) DestroyNow(go);
            ActiveSceneName = name;
            int index;
            ActiveSceneIndex = int.TryParse(name, out index) ? index : 0;
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                if (!b.m_Destroyed && b.isActiveAndEnabled) InvokeMessage(b, "OnLevelWasLoaded", ActiveSceneIndex, false);
            SceneManagement.SceneManager.RaiseLoaded();
        }

        // ---- messages ----
        static void CallAll(string message)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Destroyed || !b.m_Started || !b.m_Live || !b.isActiveAndEnabled) continue;
                CallMessage(b, message);
            }
        }

        internal static object CallMessage(MonoBehaviour b, string name)
            => InvokeMethod(b, FindMessage(b.GetType(), name, 0), null, false);

        /// <summary>Finds an instance method by name on the class or its bases (private too) that takes paramCount arguments (or fewer).</summary>
        internal static MethodInfo FindMessage(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            MethodInfo found;
            lock (s_MessageCache)
            {
                if (s_MessageCache.TryGetValue(key, out found)) return found;
            }
            for (Type t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
            {
                MethodInfo fallback = null;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == paramCount) { found = m; break; }
                    if (n < paramCount && fallback == null) fallback = m;
                }
                if (found == null) found = fallback;
            }
            lock (s_MessageCache) s_MessageCache[key] = found;
            return found;
        }

        internal static object InvokeMessage(Object target, string name, object arg, bool rethrow)
        {
            return InvokeMethod(target, FindMessage(target.GetType(), name, 1), arg, rethrow);
        }

        static object InvokeMethod(Object target, MethodInfo m, object arg, bool rethrow)
        {
            if (m == null) return null;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                if (rethrow) throw e.InnerException;
                Debug.LogException(e.InnerException);
                return null;
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        internal static bool SendMessageTo(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed || !(c is MonoBehaviour)) continue;
                MethodInfo m = FindMessage(c.GetType(), name, 1);
                if (m == null) continue;
                received = true;
                InvokeMethod(c, m, value, false);
            }
            return received;
        }

        // ---- invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, At = Time.time + delay, Rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(e => ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
            => s_Invokes.Exists(e => ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method));

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.Owner.m_Destroyed) { s_Invokes.Remove(e); continue; }
                if (e.At > Time.time || !e.Owner.gameObject.activeInHierarchy) continue;
                if (e.Rate > 0f) e.At += e.Rate;
                else s_Invokes.Remove(e);
                CallMessage(e.Owner, e.Method);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if ((object)owner.gameObject != null && !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine, methodName);
            s_Coroutines.Add(co);
            co.Resume();
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (ReferenceEquals(co.m_Owner, owner) && match(co))
                {
                    co.Finish();
                    s_Coroutines.Remove(co);
                }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done) { s_Coroutines.Remove(co); continue; }
                if (co.m_Owner.m_Destroyed) { co.Finish(); s_Coroutines.Remove(co); continue; }
                if (co.IsReady(endOfFrame)) co.Resume();
                if (co.m_Done) s_Coroutines.Remove(co);
            }
        }
    }
}
