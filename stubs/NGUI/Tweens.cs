// Stand-in for the NGUI library's tweeners (UITweener, TweenScale, TweenPosition, TweenAlpha), written for this project.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style = Style.Once;
    public float duration = 1f;
    public float delay;
    /// <summary>As in NGUI, tweens run on unscaled time by default, so they also play while the game is paused.</summary>
    public bool ignoreTimeScale = true;
    public GameObject eventReceiver;
    public string callWhenFinished;

    float _factor;
    float _direction = 1f;
    bool _started;
    float _startTime;

    float Now { get { return ignoreTimeScale ? Time.realtimeSinceStartup : Time.time; } }

    void Update()
    {
        if (!_started) { _started = true; _startTime = Now + delay; }
        if (Now < _startTime) return;
        float step = duration > 0f ? (ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime) / duration : 1f;
        _factor += step * _direction;
        bool finished = false;
        if (style == Style.Loop && _factor > 1f) _factor -= Mathf.Floor(_factor);
        else if (style == Style.PingPong && (_factor > 1f || _factor < 0f))
        {
            _factor = _factor > 1f ? 2f - _factor : -_factor;
            _direction = -_direction;
        }
        else if (style == Style.Once) finished = _factor >= 1f && _direction > 0f || _factor <= 0f && _direction < 0f;
        _factor = Mathf.Clamp01(_factor);
        Apply(_factor);
        if (!finished) return;
        enabled = false;
        if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Goes back to the start of the current direction and applies it; the delay counts again.</summary>
    public void Reset()
    {
        _started = false;
        _factor = _direction < 0f ? 1f : 0f;
        Apply(_factor);
    }

    /// <summary>Applies the value at the given factor.</summary>
    protected abstract void Apply(float factor);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 scale { get { return transform.localScale; } set { transform.localScale = value; } }
    protected override void Apply(float f) { scale = from * (1f - f) + to * f; }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 position { get { return transform.localPosition; } set { transform.localPosition = value; } }
    protected override void Apply(float f) { position = from * (1f - f) + to * f; }
}

/// <summary>Tweens the alpha of the widget on its object, or else of the panel there.</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float alpha
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) return w.alpha;
            UIPanel p = GetComponent<UIPanel>();
            return p != null ? p.alpha : 1f;
        }
        set
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) { w.alpha = value; return; }
            UIPanel p = GetComponent<UIPanel>();
            if (p != null) p.alpha = value;
        }
    }
    protected override void Apply(float f) { alpha = from * (1f - f) + to * f; }
}
