// Stand-in for the Unity engine's Input. The Set* members and TapKey are stand-in only:
// the host sets what the input device reports and each frame reads it as Unity's Input would.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>(), _now = new HashSet<KeyCode>(), _before = new HashSet<KeyCode>();
        static readonly HashSet<string> _buttonsHeld = new HashSet<string>(), _buttonsNow = new HashSet<string>(), _buttonsBefore = new HashSet<string>();
        static readonly HashSet<KeyCode> _tapped = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        static List<Touch> _touches = new List<Touch>();
        static string[] _joysticks = new string[0];

        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static Touch[] touches { get { return _touches.ToArray(); } }
        public static int touchCount { get { return _touches.Count; } }
        public static Touch GetTouch(int index) { return _touches[index]; }
        public static bool anyKey { get { return _now.Count > 0 || _buttonsNow.Count > 0; } }
        public static bool anyKeyDown { get { return _now.Except(_before).Any() || _buttonsNow.Except(_buttonsBefore).Any(); } }

        public static bool GetKey(KeyCode key) { return _now.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return _now.Contains(key) && !_before.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !_now.Contains(key) && _before.Contains(key); }
        public static bool GetKey(string name) { return GetKey(ToKey(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(ToKey(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(ToKey(name)); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static bool GetButton(string name) { return _buttonsNow.Contains(name); }
        public static bool GetButtonDown(string name) { return _buttonsNow.Contains(name) && !_buttonsBefore.Contains(name); }
        public static bool GetButtonUp(string name) { return !_buttonsNow.Contains(name) && _buttonsBefore.Contains(name); }
        public static float GetAxis(string name) { return _axes.TryGetValue(name, out float v) ? v : 0f; }
        public static float GetAxisRaw(string name) { return GetAxis(name); }
        public static string[] GetJoystickNames() { return _joysticks.ToArray(); }
        public static void ResetInputAxes() { _axes.Clear(); }

        static KeyCode ToKey(string name)
        {
            name = name.Trim();
            if (name.Length == 1 && char.IsLetter(name[0])) return (KeyCode)System.Enum.Parse(typeof(KeyCode), name.ToUpperInvariant());
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            switch (name.ToLowerInvariant())
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "enter": case "return": return KeyCode.Return;
                case "escape": return KeyCode.Escape;
                case "space": return KeyCode.Space;
            }
            return System.Enum.TryParse(name, true, out KeyCode k) ? k : KeyCode.None;
        }

        /// <summary>Stand-in only: holds a key (or mouse button, KeyCode.Mouse0...) down until released.</summary>
        public static void SetKey(KeyCode key, bool down) { if (down) _held.Add(key); else _held.Remove(key); }
        /// <summary>Stand-in only: the key is down for the next frame alone.</summary>
        public static void TapKey(KeyCode key) { _tapped.Add(key); }
        public static void SetButton(string name, bool down) { if (down) _buttonsHeld.Add(name); else _buttonsHeld.Remove(name); }
        public static void SetAxis(string name, float value) { _axes[name] = value; }
        public static void SetTouches(params Touch[] touches) { _touches = touches.ToList(); }
        /// <summary>Stand-in only: the names of the joysticks (gamepads) the device reports; none by default.</summary>
        public static void SetJoystickNames(params string[] names) { _joysticks = names; }

        internal static void BeginFrame()
        {
            _before.Clear(); _before.UnionWith(_now);
            _now.Clear(); _now.UnionWith(_held); _now.UnionWith(_tapped);
            _tapped.Clear();
            _buttonsBefore.Clear(); _buttonsBefore.UnionWith(_buttonsNow);
            _buttonsNow.Clear(); _buttonsNow.UnionWith(_buttonsHeld);
        }
        internal static void ResetState()
        {
            _held.Clear(); _now.Clear(); _before.Clear(); _tapped.Clear();
            _buttonsHeld.Clear(); _buttonsNow.Clear(); _buttonsBefore.Clear(); _axes.Clear(); _touches.Clear();
            mousePosition = Vector3.zero;
            _joysticks = new string[0];
        }
    }
}
