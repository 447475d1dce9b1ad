// Stand-in for the NGUI library's UICamera, written for this project: it keeps the selection and input settings; the arrow keys and the stick move the selection to the selected button's UIButtonKeys neighbour and Return clicks it.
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
    int _stickX, _stickY;

    void Update()
    {
        int x = Stick(horizontalAxisName, ref _stickX), y = Stick(verticalAxisName, ref _stickY);
        UIButtonKeys keys = _selected != null ? _selected.GetComponent<UIButtonKeys>() : null;
        UIButtonKeys next = keys == null ? null : Input.GetKeyDown(keyUp) || y > 0 ? keys.selectOnUp : Input.GetKeyDown(keyDown) || y < 0 ? keys.selectOnDown
            : Input.GetKeyDown(keyLeft) || x < 0 ? keys.selectOnLeft : Input.GetKeyDown(keyRight) || x > 0 ? keys.selectOnRight : null;
        if (next != null) selectedObject = next.gameObject;
        else if (_selected != null && Input.GetKeyDown(KeyCode.Return)) _selected.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>1 or -1 on the frame the stick is pushed past half way that way, else 0.</summary>
    static int Stick(string axis, ref int last)
    {
        float v = Input.GetAxis(axis);
        int now = v > 0.5f ? 1 : v < -0.5f ? -1 : 0;
        int pushed = now != last ? now : 0;
        last = now;
        return pushed;
    }
}
