using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Uses the closest buttons in the appropriate direction to assign up, down, left
/// and right actions to buttons programtically, so when using gamepad you can navigate through menus.
/// This is how the OUYA environment normally works.
/// </summary>
/// <remarks>
/// This doesn't play great with hetereogenous resolutions and sometimes spacings
/// between buttons, which cause problems with direction vector calculation.
/// </remarks>
public class AssignGamepadButtonsScript : MonoBehaviour
{
	/* PUBLIC VARIABLES */
	
	/// <remarks>
	/// Enabling this results in cleaner hierarchies and selection, but might
	/// result in deathlock situations in complex menus.
	/// </remarks>
	public bool kOnlyCheckActiveButtons = false;
	public bool kAutomaticallySelectAButton = false;
	public bool kAssignLeftRightNavigationToSliders = true;
	public bool kAssignUpDownNavigationToSliders = true;

	// Leaving this on in general is probably a good idea.
	public bool kIncludeButtonsOffCollidersAmongNeighbors = true;

	// Candidates must lie beyond the button's collider extents, not only beyond its center.
	public bool kExpandBoundsByButtonExtents = true;
	
	public bool kLimitSelectionToProximity = true;
	/// <summary>
	/// Compared with squared distances, so 2000 * 2000 = 4,000,000 limits neighbours to 2000 world
	/// units.
	/// </summary>
	public float kProximityLimit = 2000 * 2000;

	/// <summary>
	/// Buttons that are left untouched.
	/// </summary>
	public UIButtonKeys[] kButtons;

	/* PROTECTED VARIABLES */

	protected enum Direction
	{
		kLeft,
		kRight,
		kDown,
		kUp
	}
	
	/// <summary>
	/// Cached per GUI scene.
	/// </summary>
	private List<UIButtonKeys> _buttonsAtStart = new List<UIButtonKeys>();
	private List<UIButtonKeys> _cachedButtons = new List<UIButtonKeys>();
	private static AssignGamepadButtonsScript privateInstance;

	/* PUBLIC METHODS */
	
	public static AssignGamepadButtonsScript Instance
	{
		get
		{
			return privateInstance;
		}
	}
	
	/* PRIVATE METHODS */
	
	private void Awake()
	{
		if (!OuyaInputWrapper.UseGamepad)
		{
			// Without a gamepad the object is destroyed before Instance is set, so Instance stays
			// null.
			GameObject.DestroyObject(gameObject);
			return;
		}
		privateInstance = this;
		// Buttons in kButtons keep their hand-set neighbours but can still be chosen as neighbours
		// of others.
		_buttonsAtStart.AddRange(kButtons);
		// Need to do this here too if in same scene; otherwise function of MainMenuSCript.OnPause() isn't correct.
		ReinitializeNeighbors();
	}

	private void Start()
	{
		// Reuses the cache filled in Awake unless it is empty.
		ReinitializeNeighbors(false);
	}

	/// <summary>
	/// Caches all UIButtonKeys in the scene.
	/// </summary>
	private void ReinitializeNeighbors()
	{
		_cachedButtons.Clear();		
		UIButtonKeys[] uiScriptButtons = (UIButtonKeys[])FindSceneObjectsOfType(typeof(UIButtonKeys));
		_cachedButtons.AddRange(uiScriptButtons);
	}

	public void ReinitializeNeighbors(bool reInitializeButtonList = false)
	{
		if (_cachedButtons.Count == 0 || reInitializeButtonList)
		{
			// Same parameterless overload: the scene is rescanned only when asked or when the
			// cache is empty.
			ReinitializeNeighbors();
		}
		
		if (_cachedButtons.Count == 0)
		{
			return;
		}
		
		UIButtonKeys firstButton = null;
		UIButtonKeys firstSelected = null;

		foreach (UIButtonKeys ourButton in _cachedButtons)
		{
			// Hand-set buttons, inactive buttons and buttons with a disabled collider get no new
			// links; buttons without a collider are kept.
			if (_buttonsAtStart.Contains(ourButton))
			{
				continue;
			}
			else if (!ourButton.gameObject.active)
			{
				continue;
			}
			else if (ourButton.gameObject.collider != null && !ourButton.gameObject.collider.enabled)
			{
				continue;
			}
			
			// First eligible button in scan order; auto-selected when no button starts selected.
			if (firstButton == null)
			{
				firstButton = ourButton;
			}
			
			if (firstSelected == null)
			{
				if (ourButton.startsSelected)
				{
					firstSelected = ourButton;
				}
			}

			UIButtonKeys neighbor = null;

			// True when the object has no UISlider; such objects get both axes, while UISlider
			// objects get only the axes their flags allow.
			bool isNotSlider = (ourButton.GetComponent<UISlider>() == null);
			if (isNotSlider || kAssignUpDownNavigationToSliders)
			{
				// Down
				neighbor = GetButtonNeighbor(ourButton, _cachedButtons, Direction.kDown, true);
				// An aligned neighbour is tried first; without kOnlyCheckActiveButtons, the
				// nearest unaligned one in that direction is the fallback.
				if (neighbor == null && !kOnlyCheckActiveButtons)
				{
					neighbor = GetButtonNeighbor(ourButton, _cachedButtons, Direction.kDown, false);
				}
				// With kIncludeButtonsOffCollidersAmongNeighbors a null result overwrites the old
				// link; otherwise an existing link is kept when nothing is found.
				if (neighbor != null || kIncludeButtonsOffCollidersAmongNeighbors)
				{
					ourButton.selectOnDown = neighbor;
				}
				// Up
				neighbor = GetButtonNeighbor(ourButton, _cachedButtons, Direction.kUp, true);
				if (neighbor == null && !kOnlyCheckActiveButtons)
				{
					neighbor = GetButtonNeighbor(ourButton, _cachedButtons, Direction.kUp, false);
				}
				if (neighbor != null || kIncludeButtonsOffCollidersAmongNeighbors)
				{
					ourButton.selectOnUp = neighbor;
				}
			}

			if (isNotSlider || kAssignLeftRightNavigationToSliders)
			{
				// Right
				neighbor = GetButtonNeighbor(ourButton, _cachedButtons, Direction.kRight, true);
				if (neighbor == null && !kOnlyCheckActiveButtons)
				{
					neighbor = GetButtonNeighbor(ourButton, _cachedButtons, Direction.kRight, false);
				}
				if (neighbor != null || kIncludeButtonsOffCollidersAmongNeighbors)
				{
					ourButton.selectOnRight = neighbor;
				}		
				// Left
				neighbor = GetButtonNeighbor(ourButton, _cachedButtons, Direction.kLeft, true);
				if (neighbor == null && !kOnlyCheckActiveButtons)
				{
					neighbor = GetButtonNeighbor(ourButton, _cachedButtons, Direction.kLeft, false);
				}
				if (neighbor != null || kIncludeButtonsOffCollidersAmongNeighbors)
				{
					ourButton.selectOnLeft = neighbor;
				}			
			}
		}

		// Fall-back calculations if none found.
		if (kAutomaticallySelectAButton)
		{
			// Auto-selection happens only when neither the current nor the previous selection is
			// an active button with an enabled collider; startsSelected wins over the first
			// button.
			if (!IsColliderEnabled(UICamera.selectedObject) && !IsColliderEnabled(UICamera.previousNonNullSelection))
			{
				if (firstSelected != null)
				{
					UICamera.selectedObject = firstSelected.gameObject;
				}
				else
				{
					if (firstButton != null)
					{
						UICamera.selectedObject = firstButton.gameObject;
					}
				}
			}
		}
	}
	
	private bool IsColliderEnabled(GameObject gameObject)
	{
		bool enabled = false;
		
		if (gameObject == null)
		{
			return enabled;
		}
		
		UIButtonKeys button = gameObject.GetComponent<UIButtonKeys>();
		
		if (button == null)
		{
			return enabled;
		}
		else if (!button.gameObject.active)
		{
			return enabled;
		}
		else if (button.gameObject.collider == null || !button.gameObject.collider.enabled)
		{
			return enabled;
		}
		
		return true;
	}
	
	private UIButtonKeys GetButtonNeighbor(UIButtonKeys button, List<UIButtonKeys> candidateButtons, Direction direction, bool requireOverlap)
	{
		// Distances are measured between transform positions, but the search edges come from the
		// collider extents.
		Vector3 buttonPosition = button.transform.position;
		Bounds buttonBounds = button.collider.bounds;
		float minLeft = buttonPosition.x;
		float maxRight = buttonPosition.x;
		float maxTop = buttonPosition.y;
		float minBottom = buttonPosition.y;
		
		// E.g. a button at x = 100 with extents.x = 50 accepts right-hand candidates only at x >=
		// 150; without the flag, at any x >= 100.
		if (kExpandBoundsByButtonExtents)
		{
			minLeft -= buttonBounds.extents.x;
			maxRight += buttonBounds.extents.x;
			maxTop += buttonBounds.extents.y;
			minBottom -= buttonBounds.extents.y;
		}
		
		UIButtonKeys foundNeighbor = null;
		float minMagnitudeDifference = float.MaxValue;
		foreach (UIButtonKeys candidateButton in candidateButtons)
		{
			// Skip buttons that are themselves.
			if (candidateButton == button || !candidateButton.gameObject.active)
			{
				continue;
			}
			else if (candidateButton.gameObject.collider != null && !candidateButton.gameObject.collider.enabled)
			{
				continue;
			}
			
			// A candidate exactly on the edge still counts as lying in that direction.
			Vector3 candidatePosition = candidateButton.transform.position;
			
			// Check directionality.
			if (direction == Direction.kDown && candidatePosition.y > minBottom)
			{
				continue;
			}
			else if (direction == Direction.kUp && candidatePosition.y < maxTop)
			{
				continue;
			}
			else if (direction == Direction.kLeft && candidatePosition.x > minLeft)
			{
				continue;
			}
			else if (direction == Direction.kRight && candidatePosition.x < maxRight)
			{
				continue;
			}
			
			// Check overlap.
			if (!requireOverlap || ShouldResolveOverlap(buttonBounds, candidateButton.collider.bounds, direction))
			{
				// Squared distance, so the proximity limit must be squared too.
				float magnitude = (buttonPosition - candidatePosition).sqrMagnitude;
				
				// Find smallest magnitude difference.
				if (magnitude < minMagnitudeDifference)
				{
					// The strict comparison keeps the earliest candidate in list order on a tie.
					if (kLimitSelectionToProximity)
					{
						if (magnitude < kProximityLimit)
						{
							minMagnitudeDifference = magnitude;
							foundNeighbor = candidateButton;
						}
					}
					else
					{
						minMagnitudeDifference = magnitude;
						foundNeighbor = candidateButton;
					}
				}
			}
		}
		return foundNeighbor;
	}
	
	/// <summary>
	/// Checks if objects want to resolve overlap. (e.g. If you're changing a horizontal selection, you want a horizontal overlap.
	/// </summary>
	private bool ShouldResolveOverlap(Bounds sourceBounds, Bounds targetBounds, Direction direction)
	{
		bool retVal = false;
		
		Bounds sourceBoundsCopy = new Bounds(sourceBounds.center, sourceBounds.size);
		Bounds targetBoundsCopy = new Bounds(targetBounds.center, targetBounds.size);
		
		if (direction == Direction.kUp || direction == Direction.kDown)
		{
			// Zeroing y and z compares only the x spans: centres 0 and 80 with width 100 give
			// [-50, 50] and [30, 130], which overlap.
			sourceBoundsCopy.center = new Vector3(sourceBoundsCopy.center.x, 0, 0);
			targetBoundsCopy.center = new Vector3(targetBoundsCopy.center.x, 0, 0);
			retVal = sourceBoundsCopy.Intersects(targetBoundsCopy);
		}
		else
		{
			// Zeroing x and z compares only the y spans, so left and right moves need vertical
			// overlap.
			sourceBoundsCopy.center = new Vector3(0, sourceBoundsCopy.center.y, 0);
			targetBoundsCopy.center = new Vector3(0, targetBoundsCopy.center.y, 0);
			retVal = sourceBoundsCopy.Intersects(targetBoundsCopy);
		}
		return retVal;
	}
}
