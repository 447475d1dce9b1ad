// Stand-in for the NGUI library's input controls (UISlider, UIInput, UIPopupList), written for this project: they keep their values and read no input.
using System.Collections.Generic;
using UnityEngine;

public class UISlider : MonoBehaviour
{
    [SerializeField] float _value = 1f;
    public int numberOfSteps;

    /// <summary>The value, kept between 0 and 1 and, with two or more steps, on the nearest step.</summary>
    public float sliderValue
    {
        get { return _value; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (numberOfSteps > 1) v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
            _value = v;
        }
    }
}

public class UIInput : MonoBehaviour
{
}

public class UIPopupList : MonoBehaviour
{
}
