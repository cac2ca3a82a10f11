// Stand-in for the engine's input, camera and 2D physics: the host sets the pointer and the keys
// of one frame and puts fingers down and lifts them; the camera maps screen to world one to one.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { None, Escape, Return, Space, LeftArrow, RightArrow, UpArrow, DownArrow }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly List<Touch> touches = new List<Touch>();

        public static Vector3 mousePosition { get; set; }
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];

        /// <summary>The host presses a key for the coming frame.</summary>
        public static void PressKey(KeyCode key) => keysDown.Add(key);
        /// <summary>
        /// The host puts a finger down (Began), which stays (Stationary) in the frames after, or
        /// lifts the finger at the touch's position (Ended, for the coming frame only).
        /// </summary>
        public static void AddTouch(Touch touch)
        {
            int finger = touches.FindIndex(t => t.position.x == touch.position.x && t.position.y == touch.position.y);
            if (touch.phase == TouchPhase.Ended && finger >= 0) touches[finger] = touch;
            else touches.Add(touch);
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            touches.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (int i = 0; i < touches.Count; i++) touches[i] = new Touch { position = touches[i].position, phase = TouchPhase.Stationary };
        }

        /// <summary>Lifts every finger without a frame: a fresh process for the next run.</summary>
        internal static void Reset()
        {
            keysDown.Clear();
            touches.Clear();
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main { get; } = new Camera();
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public class Collider2D : Behaviour { }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        /// <summary>The active collider whose object's rect (centred on its position) holds the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            foreach (GameObject go in Engine.Roots.SelectMany(Engine.Tree).Where(g => g.activeInHierarchy))
            {
                var c = go.GetComponent<Collider2D>();
                if (c == null || !c.enabled) continue;
                var t = (RectTransform)go.transform;
                Vector3 p = t.position, s = t.lossyScale;
                if (System.Math.Abs(origin.x - p.x) < t.sizeDelta.x * s.x / 2 && System.Math.Abs(origin.y - p.y) < t.sizeDelta.y * s.y / 2)
                    return new RaycastHit2D { collider = c };
            }
            return new RaycastHit2D();
        }
    }
}
