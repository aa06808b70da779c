// Stand-in for the Unity engine: the orthographic Camera (Camera.main is the enabled camera tagged
// "MainCamera") and Input, whose taps the host delivers one frame at a time.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        public static Camera main
        {
            get { return GameObject.Live().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled); }
        }

        /// <summary>
        /// The aspect is always width over height here; Unity's can also be assigned.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                               c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width,
                               ((p.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, p.z - c.z);
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly List<Touch> queued = new List<Touch>();
        static readonly List<Touch> touches = new List<Touch>();
        public static Vector3 mousePosition { get; private set; }

        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && touches.Exists(t => t.phase == TouchPhase.Began); }

        internal static void Queue(Vector2 position, TouchPhase phase = TouchPhase.Began)
        {
            queued.Add(new Touch { fingerId = queued.Count, position = position, phase = phase });
        }
        internal static void BeginFrame()
        {
            touches.Clear();
            touches.AddRange(queued);
            queued.Clear();
            if (touches.Count > 0) mousePosition = touches[0].position;
        }
        internal static void EndFrame() { touches.Clear(); }
        internal static void Reset() { queued.Clear(); touches.Clear(); mousePosition = Vector3.zero; }
    }
}
