// Stand-in for Unity's Input (mouse and keys that the host sets for one frame), Camera (screen and
// world coordinates are the same) and Time.
namespace UnityEngine
{
    public enum KeyCode { Escape }

    public static class Input
    {
        internal static bool down, up;
        internal static readonly System.Collections.Generic.HashSet<KeyCode> keys = new System.Collections.Generic.HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        internal static void EndFrame() { down = up = false; keys.Clear(); }
        internal static void Reset() { EndFrame(); mousePosition = Vector3.zero; }
    }

    public sealed class Camera : Behaviour
    {
        static Camera main_;
        /// <summary>The host's camera: in no scene, never found, never destroyed by a load.</summary>
        public static Camera main => main_ != null ? main_ : main_ = new GameObject("Main Camera", Kind.Hidden) { tag = "MainCamera" }.AddComponent<Camera>();
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        internal static void Reset() { main_ = null; }
    }

    public static class Time
    {
        internal static double gameTime, realTime;
        static float scale = 1f;
        internal static double timeD => gameTime;
        /// <summary>The frame's Host.Step times timeScale.</summary>
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get => scale; set => scale = value < 0 ? 0 : value; }
        public static int frameCount { get; internal set; }
        internal static void Reset() { gameTime = realTime = 0; scale = 1f; deltaTime = unscaledDeltaTime = 0; frameCount = 0; }
    }
}
