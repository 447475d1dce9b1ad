using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;



public static class Utility
{
	// Names of the in-game UI buttons that PlayerInputScript binds keys to.
	public const string METHOD_PLAYERACTIONS_FIREWEAPON = "FireWeapon";
	public const string METHOD_PLAYERACTIONS_ACTIVATEMISSILE = "ActivateMissile";
	public const string METHOD_PLAYERACTIONS_MANUALREPAIR = "ManualRepair";
	public const string METHOD_PLAYERACTIONS_ACTIVATESHIELD = "ActivateShield";
	public const string METHOD_PLAYERACTIONS_TOGGLEAUTOAIM = "ToggleAutoAim";

	// Lower-case markers that PauseMenuScript looks for in the Controls setting
	// ("menu_settings_controls_analog_left"...): left-hand controls, cube controls.
	public const string m_LeftHandControls = "left";
	public const string m_cubeControlCheck = "cube";

	/// <summary>
	/// ref 를 썻기 때문에 {int val1 = 10; int val2 = 20; Swap(ref val1,  ref val2);} 가 된다.
	/// </summary>
	static public void Swap(ref int val1, ref int val2)
	{
		int tmp = val1;
		val1 = val2;
		val2 = tmp;
	}

	static public void SetVisible(GameObject go, bool isVisible, bool _isIncludeChildren = true)
	{
		if (go != null)
		{
			// Children are switched before go itself. When false, only go's own active state
			// changes.
			if (_isIncludeChildren == true)
				NGUITools.SetActiveChildren(go, isVisible);
			
			NGUITools.SetActive(go, isVisible);
		}
	}
	
    static public void ResetTweeners(GameObject obj)
    {
        UITweener[] tweeners = obj.transform.GetComponentsInChildren<UITweener>(true);
        foreach (UITweener t in tweeners)
        {
            t.enabled = true;
            t.Reset();
        }
    }
    
	
	/// <summary>
	/// Array 에서 그 인덱스의 것을 제거한다.
	/// </summary>
	public static T[] RemoveAt<T>(this T[] source, int index)
	{
	  T[] dest = new T[source.Length - 1];
	  if( index > 0 )
	    Array.Copy(source, 0, dest, 0, index);
	     
	  if( index < source.Length - 1 )
	      Array.Copy(source, index + 1, dest, index, source.Length - index - 1);
	 
	  return dest;
	}
	/// <summary>
	/// Resizes an Array by copying contents to a new returned array of specified size
	/// </summary>
	/// <param name="source">Array to resize.</param>
	/// <param name="additionalCount">Size to change by. +ive array gets larger. -ive array gets smaller.</param>
	public static T[] Resize<T>( this T[] source, int additionalCount)
	{
		int dest_size = source.Length + additionalCount;
	  T[] dest = new T[ dest_size ];
	  // Copies the shorter of the two lengths, so length 4 with -1 keeps the first 3. A negative
	  // total size makes the array allocation throw.
	  int copy_count = dest_size > source.Length ? source.Length : dest_size;
	  Array.Copy(source, 0, dest, 0, copy_count);
	  return dest;
	}

	/// <summary>
	/// Depth 0 is this helper, 1 its caller. An out-of-range depth returns an empty string.
	/// </summary>
	static public string GetMethodName(int inFrameDepth)
	{
	    var trace = new System.Diagnostics.StackTrace();
	    var frame = trace.GetFrame(inFrameDepth);
	    if (frame == null) 
		{
			return string.Empty;
	    }
	
	    var method = frame.GetMethod();
	
	    return method.Name;
	}
	
	static public string GetMethodTypeName(int inFrameDepth)
	{
	    var trace = new System.Diagnostics.StackTrace();
	    var frame = trace.GetFrame(inFrameDepth);
	    if (frame == null)
		{
			return string.Empty;
	    }
	
	    var md = frame.GetMethod();
	    return (md.DeclaringType.ToString());
	}
    
	static public void CheckExpiryDate()
	{
	}

    #region 특정 Transform 의 자식에 있는 UILabel, UISprite 를 찾아서 GameObject 의 List 로 만들어 준다.
	/// <summary>
	/// Appends to the list without clearing it.
	/// </summary>
	static public void CollectWidgets(Transform root, ref List<GameObject> gameObjects)
	{
		UILabel[] labels = root.GetComponentsInChildren<UILabel>(true);
		UISlicedSprite[] slicedSprites = root.GetComponentsInChildren<UISlicedSprite>(true);
		UISprite[] sprites = root.GetComponentsInChildren<UISprite>(true);

		foreach (UILabel l in labels)
		{
			gameObjects.Add(l.gameObject);
		}

		foreach (UISlicedSprite ss in slicedSprites)
		{
			gameObjects.Add(ss.gameObject);
		}

		foreach (UISprite s in sprites)
		{
			if (!(s is UISlicedSprite))
				gameObjects.Add(s.gameObject);
		}
	}
    #endregion

    #region GameObject 을 넘겨받아서 자신의 컴포넌트와 자식의 컴포넌트 에서 DamageTakerScript 를 찾아서 되돌려준다. 
	/// <summary>
	/// GameObject을 넘겨받아서 자신의 컴포넌트와 자식의 컴포넌트 에서 DamageTakerScript 를 찾아서 되돌려준다.
	/// </summary>
	static public DamageTakerScript FindDamageTaker(GameObject go)
	{
		DamageTakerScript d = go.GetComponent<DamageTakerScript>();

		if (d == null)
		{
			d = go.GetComponentInChildren<DamageTakerScript>();
		}

		return d;
    }
    #endregion


	/// <summary>
	/// 자식 아이템 중에서 이름으로 찾아준다.
	/// </summary>
	static public GameObject FindChildByName(GameObject origin, string _name, bool isIncludeInactive = false)
	{
		// The search includes origin itself and returns the first match found.
		Transform[] objs = origin.transform.GetComponentsInChildren<Transform>(isIncludeInactive);

		foreach (Transform t in objs)
		{
			if (t.gameObject.name == _name)
			{
				return t.gameObject;
			}
		}

		return null;
	}

	static public GameObject FindDirectChild(GameObject origin, string _name)
	{
		Transform t = origin.transform.FindChild(_name);

		if (t == null)
		{
			return null;
		}
		
		return t.gameObject;
	}
	
	static public GameObject FindGameObject(string _name)
	{
		return GameObject.Find(_name);
	}


    static public string GetCallStackInfo()
    {
		// From inside GetMethodFullName, depth 1 is this method and depth 2 is whoever called it.
		return Util.DELIM_METHOD + GetMethodFullName(2)
			+ Util.DELIM_CALLER + GetMethodFullName(3)
			+ Util.DELIM_CALLER_PARENT + GetMethodFullName(4);
    }

    /// <summary>
    /// Frame 0 is this method itself, since the trace is built here. 1 is its caller. A depth past
    /// the stack bottom gives an empty string.
    /// </summary>
    static public string GetMethodFullName(int inFrameDepth)
    {
        var trace = new System.Diagnostics.StackTrace();
        var frame = trace.GetFrame(inFrameDepth);
        if (frame == null) 
		{
			return string.Empty;
        }

        var method = frame.GetMethod();
        return (method.DeclaringType.ToString() + Util.DELIM_DOT + method.Name);
    }

	/// <summary>
	/// Returns radians in [0, 2π), measured from +x toward +y. For x &lt; 0, π is added because
	/// Atan only covers -π/2..π/2, so (-1,-1) gives π/4 + π = 5π/4. For x ≥ 0 a negative angle is
	/// wrapped, so (1,-1) gives -π/4 + 2π = 7π/4.
	/// </summary>
	static public float GetAngle(Vector3 vVector)
	{
		float angle = 0.0f;

		if (vVector.x < 0)
		{
			if (vVector.y < 0)
			{
				angle = (float) Math.PI + Mathf.Atan (vVector.y / vVector.x);
			}
			else
			{
				angle = (float) Math.PI + Mathf.Atan (vVector.y / vVector.x);
			}
		}
		else
		{
			angle = Mathf.Atan (vVector.y / vVector.x);
		}
		
		if (angle < 0)
		{
			angle = angle + 2 * (float) Math.PI;
		}
		else if (angle > 2 * (float) Math.PI)
		{
			angle = angle - 2 * (float) Math.PI;
		}

		return angle;
	}
    #region ScaleSprite
    /// <summary>
    /// UISprite 를 크기에 막 맞춰서 사이즈를 조정해 주는 기능
    /// </summary>
    /// <param name="sp">sprite</param>
    public static void ScaleSprite(ref UISprite sp, bool scale)
    {
        // Inner is scaled by the texture size, which treats it as a fraction of the texture. A
        // width of 0.25 on a 512 texture gives 128.
        UIAtlas.Sprite atlasSprite = sp.GetAtlasSprite();
        float spriteWidth = atlasSprite.inner.width;
        float spriteHeight = atlasSprite.inner.height;
        sp.transform.localScale = new Vector3(spriteWidth * sp.atlas.texture.width,
                                              spriteHeight * sp.atlas.texture.height, 1.0f);
    }
    #endregion
    
    /// <summary>
	/// Draws a 2D circle in the debug draw.
	/// </summary>
	/// <param name="center">The center of the circle.</param>
	/// <param name="radius">The distance from the center to the circle's radius.</param>
	/// <param name="segments">The line resoultion of the circle.</param>
	public static void DrawCircleXY(Vector3 center, float radius, uint segments, Color color, float duration = 0f)
	{
		if (!Debug.isDebugBuild)
		{
			return;
		}

		float theta = 0.0f;
		// With segments 4 each step is 90°, so the circle draws as a square. Points lie in the XY
		// plane at center.z.
		float dangle = (float) (2.0f * Math.PI / segments);

		Vector3 old_point = center;
		old_point.x += radius;

		Vector3 new_point = center;

		for (uint i = 0; i < segments; ++i)
		{
			theta += dangle;
			new_point.x = (float) (center.x + radius * Math.Cos(theta));
			new_point.y = (float) (center.y + radius * Math.Sin(theta));

			// A duration of 0 draws the lines for a single frame.
			if (duration > 0f)
			{
				Debug.DrawLine(old_point, new_point, color, duration);
			}
			else
			{
				Debug.DrawLine(old_point, new_point, color);
			}

			old_point = new_point;
		}
	}
}
