/*
 * Fades a list of labels or sprites in and out one after another. It can spin an object and play a
 * sound as entries appear, notify another object when done, and loop. Start records each entry's
 * color and makes it transparent. Update steps a state machine through an initial delay, then fade
 * in, show, fade out and a gap for each entry, then a completion pause. Each state change resets
 * _startTime, which Fade and the timed states measure from.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TextFaderScript : MonoBehaviour { 
    public GameObject[] TextLabelsToFade;
    public float DelayBeforeStart;
    public float FadeInTime;
    public float TimeShown;
    public float FadeOutTime;
    public float TimeBetweenTexts;
    public float PauseBeforeLooping;
    public AudioClip SoundToPlayDuringFadeIns;
    /// <summary>
    /// Both flag arrays are indexed by entry. PlaySoundBeforeFadeIn plays the sound as that entry
    /// is selected, and its length is checked before use.
    /// </summary>
    public bool[] PlaySoundBeforeFadeIn;
    public float SoundVolume;
    /// <summary>
    /// With PingPong, the last entry stays shown and goes straight to completion without fading
    /// out.
    /// </summary>
    public bool PingPong;
    public bool Loop;
    /// <summary>
    /// With RotatingObject set, later entries show or hide the object by their flag, and the first
    /// entry shows it when its flag is true. The array needs one flag for each label.
    /// </summary>
    public bool[] RotateBeforeFadeIn;
    public GameObject RotatingObject;
    public float RotateTimeAfterFadein;
    public float RotateXSpeed;
    public float RotateYSpeed;
    public float RotateZSpeed;
    /// <summary>
    /// RotateIndividually resets the object's rotation after each fade out, and AllowNegatives then
    /// reverses the speed each time. Continuous keeps the object turning during fade out.
    /// </summary>
    public bool RotateIndividually;
    public bool Continuous;
    public bool AllowNegatives;
    public GameObject ObjectToNotifyOnCompleted;
    public String MessageToSend;
    
    public enum State {
        STANDBY,
        INITIAL_DELAY,
        FADING_SINGLE_IN,
        SHOWING_SINGLE,
        FADING_OUT,
        WAITING_BETWEEN,
        SEND_COMPLETED,
    };
    
    /// <summary>
    /// Starting colors, by entry index. Fades keep each color's rgb and run alpha between 0 and 1,
    /// whatever alpha the entry started with.
    /// </summary>
    List<Color> _fromColor = new List<Color>();
    int _currentLabel = 0;
    float _startTime = 0.0F;
    State _state = State.STANDBY;
    
    /// <summary>
    /// Holds the rotation speed for each axis in degrees per second, not an angle.
    /// </summary>
    Vector3 _originalRotation;
    Quaternion _originalRotationInQuaternion;
    UILabel _uiLabel;
    UISprite _uiSprite;
    
    void Start() {
        foreach (GameObject go in TextLabelsToFade) {
            Color sourceColor = Color.white;
            UILabel label = go.GetComponent<UILabel>();
            if (label != null) {
                sourceColor = label.color;
                label.color = new Color(sourceColor.r, sourceColor.g, sourceColor.b, 0);
            } else {
                UISprite sprite = go.GetComponent<UISprite>();
                // An entry with no UILabel must have a UISprite.
                sourceColor = sprite.color;
                sprite.color = new Color(sourceColor.r, sourceColor.g, sourceColor.b, 0);
            }
            _fromColor.Add(sourceColor);
        }
        _state = State.STANDBY;
        if (RotatingObject) {
            _originalRotationInQuaternion = RotatingObject.transform.rotation;
            _originalRotation = new Vector3(RotateXSpeed, RotateYSpeed, RotateZSpeed);
            NGUITools.SetActive(RotatingObject, false);
        }
    }

    /// <summary>
    /// Returns false and clears the cached components when the index runs past the end, which marks
    /// the last entry.
    /// </summary>
    bool ActivateObject(int currentIndex) {
        _currentLabel = currentIndex;
        bool continuing = _currentLabel >= 0 && _currentLabel < TextLabelsToFade.Length;
        if (continuing) {
            GameObject current = TextLabelsToFade[_currentLabel];
            _uiLabel = current.GetComponent<UILabel>();
            _uiSprite = current.GetComponent<UISprite>();
        } else {
            _uiLabel = null;
            _uiSprite = null;
        }
        return continuing;
    }

    void Update() {
        switch (_state) {
        // STANDBY lasts a single frame and only stamps the start of the first delay.
        case State.STANDBY:
            _startTime = Time.time;
            _state = State.INITIAL_DELAY;
            break;
        case State.INITIAL_DELAY:
            if (Time.time > (_startTime + DelayBeforeStart)) {
                ActivateObject(0);
                _state = State.FADING_SINGLE_IN;
                _startTime = Time.time;
                if (RotatingObject && RotateBeforeFadeIn[0]) {
                    NGUITools.SetActive(RotatingObject, true);
                }
                if (PlaySoundBeforeFadeIn.Length > 0 && PlaySoundBeforeFadeIn[0]) {
                    SoundManagerScript.PlaySound(gameObject, SoundToPlayDuringFadeIns, false, true, SoundVolume, 0.0F);
                }
            }
            break;
        case State.FADING_SINGLE_IN:
            if (Fade(FadeInTime, false)) {
                _state = State.SHOWING_SINGLE;
                _startTime = Time.time;
            }
            if (RotatingObject) {
                RotatingObject.transform.Rotate(Time.deltaTime * _originalRotation);
            }
            break;
        case State.SHOWING_SINGLE:
            if (Time.time > (_startTime + TimeShown)) {
                if (PingPong && _currentLabel == TextLabelsToFade.Length - 1) {
                    _state = State.SEND_COMPLETED;
                } else {
                    _state = State.FADING_OUT;
                }
                _startTime = Time.time;
            }
            if (RotatingObject) {
                RotatingObject.transform.Rotate(Time.deltaTime * _originalRotation);
            }
            break;
        case State.FADING_OUT:
            if (Fade(FadeOutTime, true)) {
                _startTime = Time.time;
                // The next entry is selected as soon as the fade out ends, so its sound and
                // rotation choice happen before the TimeBetweenTexts gap, not at its fade in.
                bool isContinuing = ActivateObject(_currentLabel + 1);
                if (isContinuing) {
                    if (RotatingObject) {
                        NGUITools.SetActive(RotatingObject, RotateBeforeFadeIn[_currentLabel]);
                    }
                    if (PlaySoundBeforeFadeIn.Length > _currentLabel && PlaySoundBeforeFadeIn[_currentLabel]) {
                        SoundManagerScript.PlaySound(gameObject, SoundToPlayDuringFadeIns, false, true, SoundVolume, 0.0F);
                    }
                    _state = State.WAITING_BETWEEN;
                } else {
                    _state = State.SEND_COMPLETED;
                }
                if (RotatingObject) {
                    if (RotateIndividually) {
                        RotatingObject.transform.rotation = _originalRotationInQuaternion;
                        if (AllowNegatives) {
                            _originalRotation = -1.0F * _originalRotation;
                        }
                    }
                    // Adds a one-off turn worth RotateTimeAfterFadein seconds of speed; e.g. 90
                    // degrees per second on y with 0.5 gives 45 degrees.
                    RotatingObject.transform.Rotate(RotateTimeAfterFadein * _originalRotation);
                }
            }
            if (RotatingObject && Continuous) {
                RotatingObject.transform.Rotate(Time.deltaTime * _originalRotation);
            }
            break;
        case State.WAITING_BETWEEN:
            if (Time.time > (_startTime + TimeBetweenTexts)) {
                _startTime = Time.time;
                _state = State.FADING_SINGLE_IN;
            }
            break;
        case State.SEND_COMPLETED:
            // Without Loop, the state stays here, so the message is sent again after each further
            // PauseBeforeLooping.
            if (Time.time > (_startTime + PauseBeforeLooping)) {
                _startTime = Time.time;
                if (ObjectToNotifyOnCompleted) {
                    ObjectToNotifyOnCompleted.SendMessage(MessageToSend);
                }
                if (Loop) {
                    _state = State.INITIAL_DELAY;
                }
            }
            break;
        }
    }
    
    /// <summary>
    /// Returns true once elapsed time passes fadeTime, and sets alpha to elapsed time over
    /// fadeTime, inverted when unfading; e.g. fadeTime 2 at 0.5 s gives 0.25 fading in or 0.75
    /// fading out. Times under 0.01 finish at once at full or zero alpha.
    /// </summary>
    bool Fade(float fadeTime, bool unfading) {
        float fullness = unfading ? 0 : 1;
        bool found = fadeTime < 0.01F;
        if (!found) {
            fullness = (Time.time - _startTime) / fadeTime;
            found = fullness > 1;
            fullness = Mathf.Min(1, fullness);
            if (unfading) {
                fullness = 1 - fullness;
            }
        }
        Color sourceColor = _fromColor[_currentLabel];
        if (_uiLabel != null) {
            _uiLabel.color = new Color(sourceColor.r, sourceColor.g, sourceColor.b, fullness);
        }
        if (_uiSprite != null) {
            _uiSprite.color = new Color(sourceColor.r, sourceColor.g, sourceColor.b, fullness);
        }
        return found;
    }
}
