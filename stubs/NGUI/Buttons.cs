// Stand-in for the NGUI library's button components, written for this project: UIButtonMessage forwards, UIButtonSound plays, UIButtonKeyBinding clicks; colours are only kept.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    [field: SerializeField] public Color defaultColor { get; set; } = Color.white;
    public GameObject overrideTextColorObject;
    public Color enabledOverrideTextColor = Color.white;
    public Color disabledOverrideTextColor = Color.white;
    public float tweenOverridePressedSpeed = 1f;
}

public class UIButton : UIButtonColor
{
    public Color pressedOverrideTextColor = Color.white;
}

/// <summary>
/// Unlike NGUI's UIButtonKeys, which moves the selection to these neighbours when arrow keys are
/// pressed, this stub only stores them. Its one behaviour is taking the selection at Start.
/// </summary>
public class UIButtonKeys : MonoBehaviour
{
    public bool startsSelected;
    public UIButtonKeys selectOnUp;
    public UIButtonKeys selectOnDown;
    public UIButtonKeys selectOnLeft;
    public UIButtonKeys selectOnRight;

    void Start()
    {
        if (startsSelected && !NGUITools.GetActive(UICamera.selectedObject)) UICamera.selectedObject = gameObject;
    }
}

public class UIButtonSound : MonoBehaviour
{
    public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease }

    public AudioClip audioClip;
    public Trigger trigger = Trigger.OnClick;
    public float volume = 1f;
    public float pitch = 1f;

    void OnHover(bool isOver) { Play(isOver ? Trigger.OnMouseOver : Trigger.OnMouseOut); }
    void OnPress(bool isPressed) { Play(isPressed ? Trigger.OnPress : Trigger.OnRelease); }
    void OnClick() { Play(Trigger.OnClick); }
    void Play(Trigger t) { if (enabled && trigger == t) NGUITools.PlaySound(audioClip, volume, pitch); }
}

/// <summary>On its trigger, sends functionName to target (its own object when null), with its own object as the argument.</summary>
public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;
    public bool includeChildren;

    void OnHover(bool isOver) { Fire(isOver ? Trigger.OnMouseOver : Trigger.OnMouseOut); }
    void OnPress(bool isPressed) { Fire(isPressed ? Trigger.OnPress : Trigger.OnRelease); }
    void OnClick() { Fire(Trigger.OnClick); }
    void OnDoubleClick() { Fire(Trigger.OnDoubleClick); }

    void Fire(Trigger t)
    {
        if (!enabled || trigger != t || string.IsNullOrEmpty(functionName)) return;
        GameObject receiver = target != null ? target : gameObject;
        if (!includeChildren) { receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver); return; }
        foreach (Transform t2 in receiver.GetComponentsInChildren<Transform>())
            t2.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

/// <summary>Pressing its key sends OnPress(true) to its object; letting it go sends OnPress(false) and OnClick.</summary>
public class UIButtonKeyBinding : MonoBehaviour
{
    public KeyCode keyCode = KeyCode.None;
    bool _pressed;

    void Update()
    {
        if (keyCode == KeyCode.None) return;
        if (Input.GetKeyDown(keyCode))
        {
            _pressed = true;
            SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        }
        if (Input.GetKeyUp(keyCode) && _pressed)
        {
            _pressed = false;
            SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
    }
}
