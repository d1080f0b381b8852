// Stand-in for the Unity engine (not the engine itself): the object model that the game's scripts
// run on. Objects, components and the script messages (Awake, OnEnable, Start, Update, OnDestroy...)
// that EngineHost calls by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool isDestroyed;
        private string objectName = string.Empty;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.isDestroyed;
            bool bNull = ReferenceEquals(b, null) || b.isDestroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other) { return other is Object ? this == (Object)other : (other == null && isDestroyed); }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { EngineHost.Destroy(obj); }

        /// <summary>
        /// The delay is ignored and this acts as Destroy(obj); Unity waits that many seconds first.
        /// </summary>
        public static void Destroy(Object obj, float delay) { EngineHost.Destroy(obj); }

        public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }

        /// <summary>
        /// For an object under a parent this marks its root and so keeps the whole hierarchy; Unity
        /// keeps only root objects and warns for others.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component).gameObject;
            go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        /// <summary>
        /// Only components are searched, so unlike Unity this never finds a GameObject or a
        /// ScriptableObject.
        /// </summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in EngineHost.LiveObjects())
            {
                if (go.activeInHierarchy)
                {
                    Component c = go.GetComponent(type);
                    if (c != null) return c;
                }
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            // The clone goes to the origin with no rotation, while Unity's one-argument
            // Instantiate keeps the original's position and rotation.
            return (T)Instantiate((Object)original, Vector3.zero, Quaternion.identity);
        }

        /// <summary>
        /// Clones a GameObject (or a component's GameObject) with its children and components, their
        /// fields copied and references into the original pointing at the clone; Awake runs on it.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Component asComponent = original as Component;
            // Anything but a GameObject or component, such as a ScriptableObject that Unity can
            // clone, fails this cast.
            GameObject source = asComponent != null ? asComponent.gameObject : (GameObject)original;
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject clone = CloneShell(source, null, map);
            clone.name = source.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is MonoBehaviour) CopyFields(pair.Key, pair.Value, map);
            }
            clone.WakeUp();
            return asComponent != null ? (Object)map[asComponent] : clone;
        }

        private static GameObject CloneShell(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.activeSelfValue = source.activeSelf;
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.isDestroyed) continue;
                Component cc = copy.AddComponentSilently(c.GetType());
                map[c] = cc;
            }
            foreach (Transform child in new List<Transform>(source.transform.children))
            {
                CloneShell(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        /// <summary>
        /// Every field of a MonoBehaviour is copied, private and unserialized ones included, and
        /// lists, arrays and other objects not in map end up shared with the original; Unity copies
        /// only serialized fields and duplicates serialized lists and arrays.
        /// </summary>
        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(from);
                    object mapped;
                    if (value != null && map.TryGetValue(value, out mapped)) value = mapped;
                    f.SetValue(to, value);
                }
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool keepOnLoad;
        internal bool isAsset;

        /// <summary>
        /// Any string is accepted here; Unity throws when a tag not defined in the project is set.
        /// </summary>
        public string tag = "Untagged";
        public bool isStatic;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Transform t = new Transform();
            t.gameObject = this;
            this.components.Add(t);
            EngineHost.Register(this);
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get { return activeSelfValue && !isAsset && !isDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>Awake runs inside the call, then OnEnable, when the object is active.</summary>
        public Component AddComponent(Type type)
        {
            Component c = AddComponentSilently(type);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && activeInHierarchy)
            {
                EngineHost.Wake(mb);
            }
            return c;
        }

        internal Component AddComponentSilently(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        internal void WakeUp()
        {
            if (!activeInHierarchy) return;
            foreach (Component c in new List<Component>(components))
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.isDestroyed) EngineHost.Wake(mb);
            }
            foreach (Transform child in new List<Transform>(transform.children)) child.gameObject.WakeUp();
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.isDestroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (!c.isDestroyed && c is T) list.Add((T)(object)c);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Inactive objects, this one included, are searched here; by default Unity returns a
        /// component only from an active GameObject.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>OnDisable on deactivation, Awake (first time) and OnEnable on activation.</summary>
        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            bool wasActive = activeInHierarchy;
            if (wasActive) EngineHost.SendToHierarchy(this, "OnDisable", true);
            activeSelfValue = value;
            if (!wasActive && activeInHierarchy) WakeUp();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        private bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (value == enabledValue) return;
                enabledValue = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && mb.awoken && gameObject.activeInHierarchy)
                {
                    EngineHost.Call(mb, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled { get { return enabledValue && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)EngineHost.Call(this, methodName));
        }

        public void StopAllCoroutines() { EngineHost.StopCoroutines(this); }

        public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time); }

        public bool IsInvoking(string methodName) { return EngineHost.IsInvoking(this, methodName); }

        public void CancelInvoke(string methodName) { EngineHost.CancelInvoke(this, methodName); }

        public void CancelInvoke() { EngineHost.CancelInvoke(this, null); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            return so;
        }
    }
}
