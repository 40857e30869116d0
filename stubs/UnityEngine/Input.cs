// Part of the plain stand-in for the Unity engine's API (Unity is not here): touches, the mouse and
// keys, fed by the host a frame at a time. As on a phone, finger 0 also drives the mouse.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None, Escape, Space, Return, Backspace, K }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly List<Touch> touchList = new List<Touch>();
        static readonly List<Touch> queued = new List<Touch>();
        static readonly HashSet<KeyCode> keysQueued = new HashSet<KeyCode>(), keysNow = new HashSet<KeyCode>();

        public static int touchCount => touchList.Count;
        public static Touch GetTouch(int index) => touchList[index];

        static Touch? Finger0 => touchList.Where(t => t.fingerId == 0).Select(t => (Touch?)t).FirstOrDefault();
        public static Vector3 mousePosition => Finger0?.position ?? Vector2.zero;
        public static bool GetMouseButton(int button) => button == 0 && Finger0 is Touch t && t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled;
        public static bool GetMouseButtonUp(int button) => button == 0 && Finger0?.phase == TouchPhase.Ended;

        public static bool GetKeyDown(KeyCode key) => keysNow.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysNow.Contains(key);

        internal static void Queue(Touch touch) => queued.Add(touch);
        internal static void Queue(KeyCode key) => keysQueued.Add(key);

        // Began and Moved last one frame, then the finger rests; an ended finger is gone the frame after.
        internal static void BeginFrame()
        {
            touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < touchList.Count; i++)
            {
                Touch t = touchList[i];
                t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero;
                touchList[i] = t;
            }
            foreach (Touch q in queued.ToArray())
            {
                int i = touchList.FindIndex(t => t.fingerId == q.fingerId);
                if (i >= 0 && touchList[i].phase != TouchPhase.Stationary) continue;
                queued.Remove(q);
                Touch n = q;
                if (i >= 0) { n.deltaPosition = q.position - touchList[i].position; touchList[i] = n; }
                else touchList.Add(n);
            }
            keysNow.UnionWith(keysQueued);
            keysQueued.Clear();
        }
        internal static void EndFrame() => keysNow.Clear();
        internal static void Reset() { touchList.Clear(); queued.Clear(); keysQueued.Clear(); keysNow.Clear(); }
    }
}
