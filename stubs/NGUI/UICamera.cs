// Stand-in for the NGUI library's UICamera, written for this project: it keeps the selection and input settings and reads no input.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    static GameObject _selected;

    /// <summary>The selected object; a change sends OnSelect(false) to the old one and OnSelect(true) to the new one.</summary>
    public static GameObject selectedObject
    {
        get { return _selected; }
        set
        {
            if (_selected == value) return;
            GameObject old = _selected;
            _selected = value;
            if (old != null) old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
            if (value != null)
            {
                previousNonNullSelection = value;
                value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
    /// <summary>The last object that was selected, kept after the selection is cleared.</summary>
    public static GameObject previousNonNullSelection { get; private set; }
    /// <summary>The first enabled UICamera in the scene.</summary>
    public static UICamera currentCamera { get { return Object.FindObjectOfType<UICamera>(); } }
    /// <summary>Whether the player uses the mouse rather than keys or a gamepad; the stand-in reads no mouse, so only a host or test sets it.</summary>
    public static bool MouseUsed { get; set; }
    public static bool ignoreMouseUntilMovement { get; set; }

    public static KeyCode keyUp = KeyCode.UpArrow;
    public static KeyCode keyDown = KeyCode.DownArrow;
    public static KeyCode keyLeft = KeyCode.LeftArrow;
    public static KeyCode keyRight = KeyCode.RightArrow;
    public static string horizontalAxisName = "Horizontal";
    public static string verticalAxisName = "Vertical";

    public KeyCode nextKey = KeyCode.None;
    public KeyCode previousKey = KeyCode.None;
}
