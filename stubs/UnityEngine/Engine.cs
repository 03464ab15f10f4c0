// Stand-in for the Unity engine: the player loop that the engine runs and that a host drives here.
// A frame is one fixed step: Start for new scripts, FixedUpdate, physics, Update, Invoke, coroutines,
// then the destroys and any scene load. An exception in a message or coroutine is logged and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class SceneRecord
        {
            public int buildIndex;
        }

        public const float step = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<SceneRecord> scenes = new List<SceneRecord>();
        internal static SceneRecord active, building, persistent = new SceneRecord { buildIndex = -1 };
        internal static int frameCount;
        internal static float levelLoadTime;
        static bool makingPrefab;
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        // Errors and exceptions logged since the last reset.
        public static readonly List<string> errors = new List<string>();

        // Clears every object, scene, input and saved-preference cache, and seeds Random.
        public static void Reset(int seed)
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            scenes.Clear();
            destroys.Clear();
            errors.Clear();
            active = building = null;
            frameCount = 0;
            levelLoadTime = 0;
            Physics2D.reset();
            SceneManagement.SceneManager.reset();
            Input.set(null, false, false);
            PlayerPrefs.reload();
            Random.source = new System.Random(seed);
            UnityEngine.Analytics.Analytics.events.Clear();
            UnityEngine.Advertisements.Advertisement.reset();
            UnityEngine.Monetization.Monetization.reset();
        }

        // Builds a prefab: objects made inside are kept outside every scene, never messaged, only copied.
        public static GameObject Prefab(Func<GameObject> build)
        {
            makingPrefab = true;
            try { return build(); }
            finally { makingPrefab = false; }
        }

        internal static void register(GameObject go)
        {
            if (makingPrefab) { go.prefab = true; return; }
            go.scene = building ?? active;
            objects.Add(go);
        }

        // While a scene is built its objects get no messages; they wake together once it is whole.
        internal static bool holding(GameObject go) => building != null && go.transform.root.gameObject.scene == building;

        internal static List<GameObject> tree(GameObject root)
        {
            List<GameObject> list = new List<GameObject> { root };
            for (int i = 0; i < list.Count; i++)
                foreach (Transform child in list[i].transform.children) list.Add(child.gameObject);
            return list;
        }

        internal static void refreshTree(GameObject root)
        {
            foreach (GameObject go in tree(root))
                foreach (Component c in go.components.ToArray())
                {
                    (c as MonoBehaviour)?.refresh();
                    if (c is Collider2D col) Physics2D.forget(col);
                }
        }

        internal static MethodInfo find(Type type, string name)
        {
            string key = type.FullName + "." + name;
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
            return methods[key] = found;
        }

        internal static void send(MonoBehaviour b, string name, object argument = null)
        {
            MethodInfo m = find(b.GetType(), name);
            if (m == null) return;
            try
            {
                object result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { argument });
                if (result is IEnumerator routine) b.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        // Runs a coroutine to its next yield and notes what it waits for.
        internal static void advance(MonoBehaviour owner, Coroutine c)
        {
            c.endOfFrame = false;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { c.done = true; owner.routines.Remove(c); return; }
            object wait = c.routine.Current;
            c.readyFrame = frameCount + 1;
            c.readyTime = wait is WaitForSeconds w ? Time.time + w.seconds : 0;
            c.endOfFrame = wait is WaitForEndOfFrame;
            if (c.endOfFrame) c.readyFrame = frameCount;
        }

        static List<MonoBehaviour> scripts()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components)
                    if (c is MonoBehaviour b && !b.destroyed) list.Add(b);
            return list;
        }

        public static void Frame()
        {
            frameCount++;
            Time.time = frameCount * step;
            foreach (MonoBehaviour b in scripts())
                if (b.live && !b.started) { b.started = true; send(b, "Start"); }
            foreach (MonoBehaviour b in scripts())
                if (b.live && b.started) send(b, "FixedUpdate");
            Physics2D.simulate();
            foreach (MonoBehaviour b in scripts())
                if (b.live && b.started) send(b, "Update");
            foreach (MonoBehaviour b in scripts())
            {
                if (!b.gameObject.activeInHierarchy) continue;
                foreach (KeyValuePair<string, float> i in b.invokes.ToArray())
                    if (Time.time >= i.Value - 1e-4f && b.invokes.Remove(i) && !b.destroyed) send(b, i.Key);
            }
            resume(false);
            resume(true);
            for (int i = 0; i < destroys.Count; i++)
                if (Time.time >= destroys[i].Value - 1e-4f)
                {
                    Object o = destroys[i].Key;
                    destroys.RemoveAt(i--);
                    destroyNow(o);
                }
            SceneManagement.SceneManager.applyLoad();
            Input.set(null, false, false);
        }

        static void resume(bool endOfFrame)
        {
            foreach (MonoBehaviour b in scripts())
                foreach (Coroutine c in b.routines.ToArray())
                    if (!c.done && !b.destroyed && b.gameObject.activeInHierarchy && c.endOfFrame == endOfFrame
                        && frameCount >= c.readyFrame && Time.time >= c.readyTime - 1e-4f && b.routines.Contains(c))
                        advance(b, c);
        }

        // As the engine closes: OnApplicationQuit for every script, OnDisable for the live ones, then the
        // preferences are written.
        public static void Quit()
        {
            foreach (MonoBehaviour b in scripts())
                if (b.awoken) send(b, "OnApplicationQuit");
            foreach (MonoBehaviour b in scripts())
                if (b.live) { b.live = false; send(b, "OnDisable"); }
            PlayerPrefs.Save();
        }

        // As the system sends the app to the background: OnApplicationPause(true) for every script.
        public static void Background()
        {
            foreach (MonoBehaviour b in scripts())
                if (b.awoken) send(b, "OnApplicationPause", true);
        }

        internal static void destroyLater(Object obj, float t)
        {
            if ((object)obj != null) destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void destroyNow(Object obj)
        {
            if (obj.destroyed) return;
            // Scripts get OnDisable here, but OnDestroy is never sent, neither for this, for an
            // unloaded scene nor on Quit; the engine calls OnDestroy on each awoken script of a
            // destroyed object.
            if (obj is GameObject go)
            {
                List<GameObject> all = tree(go);
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour b && b.live) { b.live = false; send(b, "OnDisable"); }
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) c.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour b && b.live) { b.live = false; send(b, "OnDisable"); }
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        internal static void unload(SceneRecord scene)
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && go.scene == scene) destroyNow(go);
            scenes.Remove(scene);
        }

        internal static void load(SceneRecord scene, Action build)
        {
            scenes.Add(scene);
            building = scene;
            try { build(); }
            finally { building = null; }
            levelLoadTime = Time.time;
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && go.scene == scene) refreshTree(go);
        }

        // Instantiate: copies the object with its children and components; every reference inside the
        // copy that pointed into the original points at its copy.
        internal static GameObject copy(GameObject original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> copies = new List<Component>();
            GameObject root = copyTree(original, map, copies);
            root.name = original.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, false);
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            foreach (Component c in copies)
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(c, remap(f.GetValue(c), map));
            if (parent == null) root.scene = building ?? active;
            foreach (GameObject go in tree(root))
            {
                go.prefab = makingPrefab;
                if (!makingPrefab) objects.Add(go);
            }
            if (!makingPrefab) refreshTree(root);
            return root;
        }

        static GameObject copyTree(GameObject original, Dictionary<Object, Object> map, List<Component> copies)
        {
            Transform source = original.transform;
            Transform t = source is RectTransform r
                ? new RectTransform { sizeDelta = r.sizeDelta, anchorMin = r.anchorMin, anchorMax = r.anchorMax, pivot = r.pivot }
                : new Transform();
            t.localPosition = source.localPosition;
            t.localRotation = source.localRotation;
            t.localScale = source.localScale;
            // Held as a prefab until the whole copy is made, so that no part of it wakes early.
            GameObject go = new GameObject(original.name, t, original.activeSelf) { tag = original.tag, layer = original.layer, prefab = true };
            map[original] = go;
            map[source] = t;
            foreach (Component c in original.components)
            {
                if (c is Transform || c.destroyed) continue;
                // MemberwiseClone copies every field, private and non-serialized ones too, and
                // arrays or lists of non-Object elements stay shared with the original; the engine
                // copies only serialized fields, into fresh collections, and leaves the rest at
                // their initial values.
                Component clone = (Component)memberwiseClone.Invoke(c, null);
                clone.resetCopy();
                clone.gameObject = go;
                go.components.Add(clone);
                map[c] = clone;
                copies.Add(clone);
            }
            foreach (Transform child in source.children)
            {
                GameObject childCopy = copyTree(child.gameObject, map, copies);
                childCopy.transform.SetParent(t, false);
            }
            return go;
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static object remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copied = (Array)array.Clone();
                for (int i = 0; i < copied.Length; i++) copied.SetValue(remap(copied.GetValue(i), map), i);
                return copied;
            }
            if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                IList copied = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copied.Add(remap(item, map));
                return copied;
            }
            return value;
        }
    }
}
