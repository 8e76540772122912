// Stand-in for the Unity engine: GameObject, the node that holds a Transform and components.
// Components get Awake/OnEnable when the object is (or becomes) active in the hierarchy; see EngineLoop.
// A placeholder (a prefab or scene object that isn't shipped, its copies and the children made on it) answers
// lookups as the real asset would: a missing child found by path, or a missing component of a concrete type
// (asked of it, of its children or of its parents), is made on it once (see Transform.Find and Supply); a component
// the code has removed is not made again.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        readonly Transform m_Transform;
        bool m_ActiveSelf = true;
        string m_Tag = "Untagged";
        internal bool m_DontDestroyOnLoad;
        internal bool m_IsAsset;
        internal bool m_Placeholder;
        internal HashSet<string> m_Made;
        HashSet<Type> m_Supplied;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asAsset)
        {
            this.name = name;
            m_IsAsset = asAsset;
            m_Transform = (Transform)Component.Create(typeof(Transform), this);
            m_Components.Add(m_Transform);
            if (!asAsset) EngineLoop.Register(this);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public string tag
        {
            get { return m_Tag; }
            // Any string is accepted as a tag here, and null becomes Untagged, whereas Unity
            // throws when the tag is not defined in the project's tag list.
            set { m_Tag = value ?? "Untagged"; }
        }
        public bool activeSelf => m_ActiveSelf;
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }
        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf) return false;
                Transform p = m_Transform.parent;
                return (object)p == null || p.gameObject.activeInHierarchy;
            }
        }
        /// <summary>
        /// Every object, assets included, reports the active scene here, whereas Unity reports the
        /// scene that actually holds the object.
        /// </summary>
        public SceneManagement.Scene scene => SceneManagement.SceneManager.GetActiveScene();

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            EngineLoop.RefreshActivation(this);
        }
        public void SetActiveRecursively(bool state)
        {
            m_ActiveSelf = state;
            foreach (Transform child in m_Transform.m_Children) child.gameObject.SetActiveRecursively(state);
            EngineLoop.RefreshActivation(this);
        }

        internal void SetActiveQuiet(bool value) { m_ActiveSelf = value; }

        // Shortcuts of the older engine versions the scripts were written for.
        public Renderer renderer => GetComponent<Renderer>();
        public Animation animation => GetComponent<Animation>();
        public Camera camera => GetComponent<Camera>();
        public Collider collider => GetComponent<Collider>();
        public AudioSource audio => GetComponent<AudioSource>();
        public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();

        public bool CompareTag(string tag) => m_Tag == tag;

        // ---- components ----
        public Component AddComponent(Type componentType) => AddComponent(componentType, false);
        Component AddComponent(Type componentType, bool serialized)
        {
            if (componentType == typeof(Transform)) return m_Transform;
            foreach (object a in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                RequireComponent rc = (RequireComponent)a;
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null && !req.IsAbstract) AddComponent(req);
            }
            // No DisallowMultipleComponent check is made, so a second component of such a type is
            // added here, whereas Unity refuses to add it.
            Component c = Component.Create(componentType, this);
            if (serialized) ObjectCloner.FillSerializedFields(c);
            m_Components.Add(c);
            EngineLoop.OnComponentAdded(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(string className)
        {
            Type t = EngineLoop.FindTypeByName(className);
            return t == null ? null : AddComponent(t);
        }

        public Component GetComponent(Type type) => Existing(type) ?? Supply(type);
        public T GetComponent<T>() => GetComponent(typeof(T)) is T t ? t : default(T);
        /// <summary>The component of that type the object holds, never a supplied one.</summary>
        internal Component Existing(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        /// <summary>
        /// On a placeholder, the component a lookup misses is added as an asset's would be (its serialized arrays,
        /// lists and strings empty, not null; a renderer has a blank material; its Awake runs as on an instantiated
        /// prefab); an abstract engine type gets its plainest concrete kind. A type is added once: after the code has
        /// removed it, the lookup answers null as on the real asset. Elsewhere, and for abstract types, null.
        /// </summary>
        internal Component Supply(Type type)
        {
            if (!m_Placeholder || !typeof(Component).IsAssignableFrom(type)) return null;
            if (type == typeof(Renderer)) type = typeof(MeshRenderer);
            else if (type == typeof(Collider)) type = typeof(BoxCollider);
            if (type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
            if (m_Supplied == null) m_Supplied = new HashSet<Type>();
            if (!m_Supplied.Add(type)) return null;
            Component c = AddComponent(type, true);
            if (c is Renderer r) r.sharedMaterial = new Material((Shader)null);
            return c;
        }

        /// <summary>Where no parent holds a component of that type, the root of the placeholder tree the object lies in supplies it.</summary>
        internal Component SupplyInParents(Type type)
        {
            Transform root = null;
            for (Transform t = m_Transform; (object)t != null && t.gameObject.m_Placeholder; t = t.parent) root = t;
            return (object)root == null ? null : root.gameObject.Supply(type);
        }

        /// <summary>The placeholder child that a lookup of a missing name under a placeholder makes, once a name.</summary>
        internal static Transform PlaceholderChild(Transform parent, string name)
        {
            GameObject p = parent.gameObject;
            if (p.m_Made == null) p.m_Made = new HashSet<string>();
            if (!p.m_Made.Add(name)) return null;
            GameObject go = new GameObject(name, p.m_IsAsset) { m_Placeholder = true, layer = p.layer };
            go.transform.SetParent(parent, false);
            return go.transform;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }
        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add(c);
            return TypedComponents(list, type);
        }

        /// <summary>An array whose element type is the asked type, as in the engine (callers may cast it).</summary>
        static Component[] TypedComponents(List<Component> list, Type type)
        {
            Array a = Array.CreateInstance(typeof(Component).IsAssignableFrom(type) ? type : typeof(Component), list.Count);
            for (int i = 0; i < list.Count; i++) a.SetValue(list[i], i);
            return (Component[])a;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }
        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c is T t) results.Add(t);
        }

        internal void CollectInChildren<T>(List<T> results, bool includeInactive, Type type)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in m_Components)
            {
                if (c.m_Destroyed) continue;
                if (type != null ? type.IsInstanceOfType(c) : c is T) results.Add((T)(object)c);
            }
            foreach (Transform child in m_Transform.m_Children.ToArray())
                child.gameObject.CollectInChildren(results, includeInactive, type);
        }
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            CollectInChildren(list, includeInactive, type);
            return list.Count > 0 ? list[0] : Supply(type);
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInChildren(list, includeInactive, null);
            return list.Count > 0 ? list[0] : Supply(typeof(T)) is T added ? added : default(T);
        }
        public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            CollectInChildren(list, includeInactive, type);
            return TypedComponents(list, type);
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInChildren(list, includeInactive, null);
            return list.ToArray();
        }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            CollectInChildren(results, includeInactive, null);
        }
        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

        public Component GetComponentInParent(Type type) => InParents(type, true);
        public T GetComponentInParent<T>() => InParents(typeof(T), true) is T c ? c : default(T);

        /// <summary>The component of that type on the object or its nearest parent holding one (only active ones when activeOnly), else supplied by SupplyInParents.</summary>
        internal Component InParents(Type type, bool activeOnly)
        {
            for (Transform t = m_Transform; (object)t != null; t = t.parent)
            {
                if (activeOnly && !t.gameObject.activeInHierarchy) continue;
                Component c = t.gameObject.Existing(type);
                if ((object)c != null) return c;
            }
            return SupplyInParents(type);
        }
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var list = new List<T>();
            for (Transform t = m_Transform; (object)t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                list.AddRange(t.gameObject.GetComponents<T>());
            }
            return list.ToArray();
        }
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            for (Transform t = m_Transform; (object)t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                list.AddRange(t.gameObject.GetComponents(type));
            }
            return TypedComponents(list, type);
        }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = EngineLoop.SendMessageTo(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            for (Transform t = m_Transform; (object)t != null; t = t.parent)
                received |= EngineLoop.SendMessageTo(t.gameObject, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = Broadcast(this, methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        static bool Broadcast(GameObject go, string methodName, object parameter)
        {
            if (!go.activeInHierarchy) return false;
            bool received = EngineLoop.SendMessageTo(go, methodName, parameter);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                received |= Broadcast(child.gameObject, methodName, parameter);
            return received;
        }

        // ---- finding ----
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.IndexOf('/') >= 0)
            {
                bool fromRoot = name[0] == '/';
                string path = fromRoot ? name.Substring(1) : name;
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                string rest = slash < 0 ? null : path.Substring(slash + 1);
                foreach (GameObject go in EngineLoop.AllSceneObjects())
                {
                    if (!go.activeInHierarchy || go.name != first) continue;
                    if (fromRoot && (object)go.transform.parent != null) continue;
                    if (rest == null) return go;
                    Transform t = go.transform.Find(rest);
                    if ((object)t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in EngineLoop.AllSceneObjects())
                if (go.activeInHierarchy && go.name == name) return go;
            return null;
        }
        /// <summary>
        /// A tag that no object carries gives null here, whereas Unity throws when the tag is not
        /// defined in the tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineLoop.AllSceneObjects())
                if (go.activeInHierarchy && go.m_Tag == tag) return go;
            return null;
        }
        /// <summary>
        /// An undefined tag gives an empty array here, whereas Unity throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in EngineLoop.AllSceneObjects())
                if (go.activeInHierarchy && go.m_Tag == tag) list.Add(go);
            return list.ToArray();
        }
    }
}
