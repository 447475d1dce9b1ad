// Stand-in for the Unity engine's Input. The Set* members and TapKey are stand-in only:
// the host sets what the input device reports and each frame reads it as Unity's Input would.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>(), _now = new HashSet<KeyCode>(), _before = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _tapped = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        static List<Touch> _touches = new List<Touch>();
        static string[] _joysticks = new string[0];

        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get { return _touches.ToArray(); } }

        public static bool GetKey(KeyCode key) { return _now.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return _now.Contains(key) && !_before.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !_now.Contains(key) && _before.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static float GetAxis(string name) { return _axes.TryGetValue(name, out float v) ? v : 0f; }
        public static string[] GetJoystickNames() { return _joysticks.ToArray(); }

        /// <summary>Stand-in only: holds a key (or mouse button, KeyCode.Mouse0...) down until released.</summary>
        public static void SetKey(KeyCode key, bool down) { if (down) _held.Add(key); else _held.Remove(key); }
        /// <summary>Stand-in only: the key is down for the next frame alone.</summary>
        public static void TapKey(KeyCode key) { _tapped.Add(key); }
        public static void SetAxis(string name, float value) { _axes[name] = value; }
        public static void SetTouches(params Touch[] touches) { _touches = touches.ToList(); }
        /// <summary>Stand-in only: the names of the joysticks (gamepads) the device reports; none by default.</summary>
        public static void SetJoystickNames(params string[] names) { _joysticks = names; }

        internal static void BeginFrame()
        {
            _before.Clear(); _before.UnionWith(_now);
            _now.Clear(); _now.UnionWith(_held); _now.UnionWith(_tapped);
            _tapped.Clear();
        }
        internal static void ResetState()
        {
            _held.Clear(); _now.Clear(); _before.Clear(); _tapped.Clear();
            _axes.Clear(); _touches.Clear();
            mousePosition = Vector3.zero;
            _joysticks = new string[0];
        }
    }
}
