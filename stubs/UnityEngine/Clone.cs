// Part of the plain stand-in for the Unity engine's API (Unity is not here): Instantiate as a deep
// copy of an object's serialized state. Each component of the clone is a new instance (its field
// initializers run) given the original's serialized fields (public or [SerializeField], neither
// static, readonly nor [NonSerialized]); [Serializable] plain classes, arrays and lists are copied by
// value; references to objects inside the copied hierarchy point at their copies, others stay.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Clone
    {
        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation, Transform parent) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return (T)Copy(original);

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map, typeof(Component));

            Transform t = root.transform;
            if (parent != null) t.Attach(parent);
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            else if (parent == null) { t.position = source.transform.position; t.rotation = source.transform.rotation; }
            Runtime.Activate(root);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            Transform from = source.transform;
            var go = new GameObject(source.name, from is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.tag = source.tag; go.layer = source.layer; go.activeSelfFlag = source.activeSelfFlag;
            Transform to = go.transform;
            to.localPosition = from.localPosition; to.localRotation = from.localRotation; to.localScale = from.localScale;
            if (from is RectTransform rf && to is RectTransform rt) { rt.sizeDelta = rf.sizeDelta; rt.anchorMin = rf.anchorMin; rt.anchorMax = rf.anchorMax; rt.pivot = rf.pivot; }
            map[source] = go;
            map[from] = to;
            foreach (Component c in source.components)
                if (!(c is Transform)) map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in from.children)
                CloneTree(child.gameObject, map).transform.Attach(to);
            return go;
        }

        /// <summary>A copy of an asset-like object (a behaviour of an animator state, a material...).</summary>
        internal static T Copy<T>(T original) where T : Object
        {
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), typeof(Object));
            // Keeps the original's name, while Unity's Instantiate adds "(Clone)" to every copy.
            // Instantiate comes here for originals that are neither a GameObject nor a component.
            copy.name = original.name;
            return (T)copy;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] Serialized(Type type, Type stopAt)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != stopAt && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType)));
            return fieldCache[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Element(t.GetGenericArguments()[0]);
            if (t.IsValueType) return t.Namespace == "UnityEngine" || (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"));
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType && !(t.Namespace ?? "").StartsWith("System") && !typeof(Delegate).IsAssignableFrom(t);
        }
        static bool Element(Type t) => !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && Serializable(t);

        static void CopyFields(object from, object to, Dictionary<object, object> map, Type stopAt)
        {
            foreach (FieldInfo f in Serialized(from.GetType(), stopAt))
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
        }

        static object CopyValue(object value, Type type, Dictionary<object, object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            if (value == null)
            {
                if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
                if (typeof(Object).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null) return null;
                return Activator.CreateInstance(type);
            }
            Type t = value.GetType();
            // A struct comes back as one copy of its value, so a list, array or plain class held
            // inside a serializable struct is shared with the original. Unity copies each
            // serialized field of the struct instead.
            if (t.IsValueType || value is string) return value;
            if (value is Array array)
            {
                Type element = t.GetElementType();
                Array copy = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), element, map), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                Type element = t.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, element, map));
                return copy;
            }
            object instance = Activator.CreateInstance(t, true);
            CopyFields(value, instance, map, typeof(object));
            return instance;
        }
    }
}
