// Stand-in for the Unity engine: objects, GameObjects and components, with the engine's lifetime rules
// (a destroyed object equals null, Destroy takes effect at the end of the frame).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int counter;
        internal readonly int id = ++counter;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        public static GameObject Instantiate(GameObject original) => Engine.copy(original, null, null, null);
        public static GameObject Instantiate(GameObject original, Transform parent) => Engine.copy(original, parent, null, null);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Engine.copy(original, null, position, rotation);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent) => Engine.copy(original, parent, position, rotation);

        public static void Destroy(Object obj, float t = 0f) => Engine.destroyLater(obj, t);

        // Every component of that type on an active object of a loaded scene.
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.objects)
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            return found.ToArray();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.scene = Engine.persistent;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        // A copy made by Instantiate starts with no engine state of its own.
        internal virtual void resetCopy() { }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                isEnabled = value;
                (this as MonoBehaviour)?.refresh();
                if (this is Collider2D c) Physics2D.forget(c);
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Engine.SceneRecord scene;
        internal bool prefab;
        bool active = true;

        public Transform transform { get; private set; }
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            setTransform(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            Engine.register(this);
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, Transform transform, bool active)
        {
            this.name = name;
            this.active = active;
            setTransform(transform);
        }

        void setTransform(Transform t)
        {
            transform = t;
            t.gameObject = this;
            components.Add(t);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.refreshTree(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (!c.destroyed && c is T t) return t;
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        // Self first, then the children depth first; inactive objects are left out.
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.tree(this))
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (!c.destroyed && c is T t) found.Add(t);
            return found.ToArray();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            (c as MonoBehaviour)?.refresh();
            return c;
        }

        // Calls the method of that name on every script of this object.
        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed && Engine.find(b.GetType(), methodName) != null)
                {
                    received = true;
                    Engine.send(b, methodName);
                }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        /// <summary>
        /// Any tag string is accepted here, and an undefined one gives null, unlike the engine,
        /// which throws for a tag missing from its tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.objects)
                if (go.tag == tag && !go.destroyed && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.FindAll(go => go.tag == tag && !go.destroyed && go.activeInHierarchy).ToArray();
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public class Coroutine
    {
        internal System.Collections.IEnumerator routine;
        internal string method;
        internal int readyFrame;
        internal float readyTime;
        internal bool endOfFrame, done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;
        internal List<Coroutine> routines = new List<Coroutine>();
        internal List<KeyValuePair<string, float>> invokes = new List<KeyValuePair<string, float>>();

        internal override void resetCopy()
        {
            awoken = live = started = false;
            routines = new List<Coroutine>();
            invokes = new List<KeyValuePair<string, float>>();
        }

        // Awake the first time the object is active, then OnEnable and OnDisable as it turns on and off.
        internal void refresh()
        {
            if (destroyed || gameObject.prefab || Engine.holding(gameObject)) return;
            bool activeObject = gameObject.activeInHierarchy;
            if (activeObject && !awoken)
            {
                awoken = true;
                Engine.send(this, "Awake");
            }
            bool wanted = activeObject && enabled && !destroyed;
            if (wanted && !live)
            {
                live = true;
                Engine.send(this, "OnEnable");
            }
            else if (!wanted && live)
            {
                live = false;
                Engine.send(this, "OnDisable");
            }
            if (!activeObject) routines.Clear();
        }

        public Coroutine StartCoroutine(System.Collections.IEnumerator routine) => start(new Coroutine { routine = routine });

        public Coroutine StartCoroutine(string methodName) =>
            start(new Coroutine { routine = (System.Collections.IEnumerator)Engine.find(GetType(), methodName).Invoke(this, null), method = methodName });

        /// <summary>
        /// This starts the coroutine even when the object is inactive, while the engine refuses and
        /// logs an error.
        /// </summary>
        Coroutine start(Coroutine c)
        {
            routines.Add(c);
            Engine.advance(this, c);
            return c;
        }

        public void StopCoroutine(string methodName) => routines.RemoveAll(c => c.method == methodName);
        public void StopCoroutine(System.Collections.IEnumerator routine) => routines.RemoveAll(c => c.routine == routine);

        /// <summary>
        /// A name with no matching method is dropped silently when its time comes, where the engine
        /// logs an error.
        /// </summary>
        public void Invoke(string methodName, float time) => invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time));
        public void CancelInvoke(string methodName) => invokes.RemoveAll(i => i.Key == methodName);
        public bool IsInvoking(string methodName) => invokes.Exists(i => i.Key == methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
