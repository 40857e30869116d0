// Part of the plain stand-in for the Unity engine's API (Unity is not here): colliders as spheres
// and axis-aligned boxes, ray and sphere queries, and trigger messages each frame. No forces: a
// trigger pair needs no Rigidbody here, and a collider that is switched off leaves without a message,
// as in Unity.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        public int value { get; set; }
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int mask) => new LayerMask { value = mask };
        /// <summary>A user layer name is given the next free layer the first time it is asked for.</summary>
        public static int NameToLayer(string layerName)
        {
            // Unity returns -1 for a name not set in the project's layers; here an unknown name is
            // appended, so with eight built-in entries the first new name gets layer 8.
            int i = names.IndexOf(layerName);
            if (i >= 0) return i;
            names.Add(layerName);
            return names.Count - 1;
        }
    }

    /// <summary>
    /// Carries no normal, rigidbody or triangle data, unlike Unity's RaycastHit.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public abstract class Collider : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        public bool isTrigger;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        internal abstract Vector3 WorldCenter { get; }
        internal abstract Vector3 HalfExtents { get; }   // a box's; zero for a sphere
        internal virtual float WorldRadius => 0f;
        internal bool IsBox => WorldRadius == 0f;
        internal float MaxScale { get { Vector3 s = transform.lossyScale; return Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); } }

        internal Vector3 ClosestPoint(Vector3 p)
        {
            if (!IsBox) { Vector3 d = p - WorldCenter; return d.magnitude <= WorldRadius ? p : WorldCenter + d.normalized * WorldRadius; }
            Vector3 c = WorldCenter, h = HalfExtents;
            return new Vector3(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y), Mathf.Clamp(p.z, c.z - h.z, c.z + h.z));
        }
        internal bool Overlaps(Collider o)
        {
            if (!IsBox) return (o.ClosestPoint(WorldCenter) - WorldCenter).magnitude <= WorldRadius;
            if (!o.IsBox) return o.Overlaps(this);
            Vector3 d = WorldCenter - o.WorldCenter, s = HalfExtents + o.HalfExtents;
            return Mathf.Abs(d.x) <= s.x && Mathf.Abs(d.y) <= s.y && Mathf.Abs(d.z) <= s.z;
        }
        internal bool Raycast(Ray ray, out float distance)
        {
            distance = 0f;
            Vector3 o = ray.origin, dir = ray.direction, c = WorldCenter;
            if (!IsBox)
            {
                Vector3 m = o - c;
                float b = Vector3.Dot(m, dir), k = Vector3.Dot(m, m) - WorldRadius * WorldRadius;
                if (k > 0f && b > 0f) return false;
                float disc = b * b - k;
                if (disc < 0f) return false;
                distance = Mathf.Max(0f, -b - Mathf.Sqrt(disc));
                return true;
            }
            float tMin = 0f, tMax = float.MaxValue;
            Vector3 h = HalfExtents;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(dir[i]) < 1e-8f) { if (o[i] < c[i] - h[i] || o[i] > c[i] + h[i]) return false; continue; }
                float t1 = (c[i] - h[i] - o[i]) / dir[i], t2 = (c[i] + h[i] - o[i]) / dir[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                tMin = Mathf.Max(tMin, t1); tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            distance = tMin;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Vector3 WorldCenter => transform.TransformPoint(center);
        internal override Vector3 HalfExtents => Vector3.zero;
        internal override float WorldRadius => radius * MaxScale;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 WorldCenter => transform.TransformPoint(center);
        /// <summary>
        /// Uses only lossyScale, so the box stays axis-aligned whatever the transform's rotation;
        /// Unity's box collider turns with its object.
        /// </summary>
        internal override Vector3 HalfExtents { get { Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f; return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Active() =>
            Runtime.Live().Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Collider>()).Where(c => c.m_Enabled);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool hit = false;
            foreach (Collider c in Active())
            {
                if ((layerMask & 1 << c.gameObject.layer) == 0) continue;
                // As in Unity, a ray that starts inside a collider does not hit it.
                if (c.Raycast(ray, out float d) && d > 0f && d <= maxDistance && (!hit || d < hitInfo.distance))
                {
                    hit = true;
                    hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c };
                }
            }
            return hit;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);

        public static Collider[] OverlapSphere(Vector3 position, float radius) => OverlapSphere(position, radius, AllLayers);
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Active().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && (c.ClosestPoint(position) - position).magnitude <= radius).ToArray();

        internal static void Step()
        {
            Collider[] all = Active().ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && all[i].Overlaps(all[j]))
                        now.Add((all[i], all[j]));
            var before = contacts;
            contacts = now;
            foreach (var pair in now)
                Tell(pair, before.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in before)
                if (!now.Contains(pair) && Touchable(pair.Item1) && Touchable(pair.Item2)) Tell(pair, "OnTriggerExit");
        }
        static bool Touchable(Collider c) => !c.destroyed && c.m_Enabled && c.gameObject.activeInHierarchy;

        static void Tell((Collider a, Collider b) pair, string message)
        {
            Send(pair.a, pair.b, message);
            Send(pair.b, pair.a, message);
        }
        /// <summary>
        /// Messages reach only the scripts on the collider's own object; in Unity they also go to
        /// the object holding the attached Rigidbody, which can be a parent.
        /// </summary>
        static void Send(Collider self, Collider other, string message)
        {
            foreach (MonoBehaviour mb in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
                if (Touchable(self) && Touchable(other) && !mb.destroyed) Runtime.Message(mb, message, other);
        }

        internal static void Reset() => contacts.Clear();
    }
}
