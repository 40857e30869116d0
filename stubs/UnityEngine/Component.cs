// Part of the plain stand-in for the Unity engine's API (Unity is not here), written from what the
// game's scripts call: components, behaviours and the MonoBehaviour's coroutines and invokes.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public bool CompareTag(string t) => gameObject.CompareTag(t);

        // Engine components (animator, agent...) hear of their object's activation through these.
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (gameObject.activeInHierarchy) Runtime.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledCalled;

        public Coroutine StartCoroutine(IEnumerator routine) => Runtime.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var routine = (IEnumerator)Runtime.CallByName(this, methodName, value);
            return Runtime.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(Coroutine routine) => Runtime.StopCoroutines(this, c => c == routine);
        public void StopCoroutine(IEnumerator routine) => Runtime.StopCoroutines(this, c => c.root == routine);
        public void StopCoroutine(string methodName) => Runtime.StopCoroutines(this, c => c.methodName == methodName);
        public void StopAllCoroutines() => Runtime.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => Runtime.Invoke(this, methodName, time, -1f);
        public void CancelInvoke(string methodName) => Runtime.CancelInvoke(this, methodName);
    }

    public class ScriptableObject : Object { }
}
