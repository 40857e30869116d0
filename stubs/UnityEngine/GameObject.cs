// Part of the plain stand-in for the Unity engine's API (Unity is not here), written from what the
// game's scripts call: game objects, their components, tags and active state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool persistent;   // kept by DontDestroyOnLoad (on a root)
        internal bool asset;        // a prefab: never in a scene, never woken
        string goName;

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when the tag is not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            goName = name;
            bool rect = components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
            transform = (Transform)Attach(rect ? new RectTransform() : new Transform());
            foreach (Type t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
            Runtime.Register(this);
        }

        public override string name { get => goName; set => goName = value; }

        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => !destroyed && activeSelfFlag && !Root.asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal GameObject Root => transform.root.gameObject;

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            bool now = activeInHierarchy;
            if (!was && now) Runtime.Activate(this);
            else if (was && !now) Runtime.Deactivate(this);
        }

        public bool CompareTag(string t) => tag == t;

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Runtime.Added(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            found.AddRange(t.gameObject.components.OfType<T>());
            foreach (Transform child in t.children.ToArray()) Collect(child, includeInactive, found);
        }
        /// <summary>
        /// Checks no active state on the way up; Unity's form without includeInactive returns only
        /// components on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Runtime.Live())
            {
                if (!go.activeInHierarchy) continue;
                if (name.Contains('/') ? PathOf(go).EndsWith(name.TrimStart('/')) && (!name.StartsWith("/") || PathOf(go) == name.TrimStart('/')) : go.name == name) return go;
            }
            return null;
        }
        static string PathOf(GameObject go) => go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Runtime.Live().Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
    }
}
