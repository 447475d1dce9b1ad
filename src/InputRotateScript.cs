/*
 * Turns a finger drag around a collider into opposite rotations of two slices and into the
 * camera's orbit speed. CheckInputs walks the active touches each frame: the first one starts a
 * rotation, and each later one is raycast in ProcessInput. Every hit on the collider becomes a new
 * sample. From the second sample on, ManipulateSliceRotations turns the angle between the last two
 * samples, measured around the collider's centre, into a clamped rotation. A frame with no hit, or
 * a pause, ends the rotation and stops the camera.
 */
using UnityEngine;

public class InputRotateScript : MonoBehaviour
{
	/// <summary>
	/// π/18 is 10 degrees, the most a single sample can rotate the slices.
	/// </summary>
	const float MAX_ROTATION_RAD = Mathf.PI/18;
		
	public Camera activeCamera;
	public Collider collidingObject;
	public GameObject slaveSlice;
	public GameObject masterSlice;
	public bool rapidIncrease;

	public static bool successfulTouch;
	
	private bool pressedRotate;
	private Vector3 previousDirection;
	private Vector3 direction;
	/// <summary>
	/// Samples taken since the rotation began; the first one only records a point.
	/// </summary>
	private int directionMeasurementLength;
	private float slipToleranceSqr;
	private float slipTolerance = 0.1f;
	
	#region Monobehaviour events
	void Awake()
	{
		slipToleranceSqr = slipTolerance * slipTolerance;
		Utility.SetVisible(slaveSlice, false, false);
	}

	void Update()
	{
		// Touch input is ignored here in the editor or when a gamepad is in use.
		if (Application.isEditor || OuyaInputWrapper.UseGamepad)
		{
			return;
		}

		if (GameStateScript.Instance.PauseGame) {
            if (pressedRotate == true)
            {
                EndRotations(Vector3.zero);
            }
		}
		else
		{
			CheckInputs();
		}
	}
	#endregion;

	#region InputRotateScript methods


	private bool ProcessInput(Vector3 screenPosition)
	{
		Utility.DrawCircleXY(screenPosition, 0.05f, 10, Color.green, 0);
		Debug.DrawRay(screenPosition, 10 * Vector3.forward, Color.red);

		Ray inputRay = activeCamera.ScreenPointToRay(screenPosition);
		Utility.DrawCircleXY( inputRay.origin, 0.05f, 10, Color.green, 0 );
		Debug.DrawRay(inputRay.origin, 10 * inputRay.direction, Color.red);
		
		var returnValue = false;
		var hits = Physics.RaycastAll(inputRay);
		var count = hits.Length;

		for (int i = 0; i < count; i++)
		{
			var hit = hits[i];
			if (collidingObject == hit.collider)
			{
				// Each hit shifts the samples along, so the delta always uses the two most recent
				// points.
				directionMeasurementLength++;
                previousDirection = direction;
                direction = hit.point;
				if (directionMeasurementLength > 1)
				{
					ManipulateSliceRotations();
				}
				returnValue = true;
			}
		}
		
		// With rapidIncrease, a miss still counts if the ray origin, moved to the collider's z,
		// lies within slipTolerance (0.1) of the last sample; the check compares squared
		// distances.
		if (returnValue == false && rapidIncrease && directionMeasurementLength > 1)
		{
			Vector3 adjustedVector = new Vector3(inputRay.origin.x, inputRay.origin.y, collidingObject.transform.position.z);
			float sqrDistance = (direction - adjustedVector).sqrMagnitude;

			if (sqrDistance < slipToleranceSqr)
			{
                previousDirection = direction;
                direction = adjustedVector;
				ManipulateSliceRotations();
				returnValue = true;
			}
			
		}

		return returnValue;
	}
	
	private void ManipulateSliceRotations()
	{
		Vector3 relativeInitialPosition = previousDirection - collidingObject.transform.position;
		Vector3 relativePositionToBeRotated = direction - collidingObject.transform.position;

		float angle0 = Utility.GetAngle(relativeInitialPosition);
		float angle1 = Utility.GetAngle(relativePositionToBeRotated);

		// Unwraps a move across the 0/2π seam. Example: angle0 6.1 and angle1 0.1 shift angle0 to
		// about -0.18, so the delta is about 0.28 instead of -6; the clamp then cuts it to π/18,
		// about 0.17.
		if (angle1 > 0 && angle1 < Mathf.PI/2f  && angle0 > Mathf.PI) {
			angle0 -= 2 * Mathf.PI;
		}
		if (angle1 > 3*Mathf.PI/2f && angle0 > 0 && angle0 < Mathf.PI/2f) {
			angle0 += 2 * Mathf.PI;
		}

		float deltaRotation = angle1 - angle0;

		if (deltaRotation > MAX_ROTATION_RAD) {
            deltaRotation = MAX_ROTATION_RAD;

		} else if (deltaRotation < -MAX_ROTATION_RAD) {
            deltaRotation = -MAX_ROTATION_RAD;
		}
		// The two slices turn by the same amount in opposite directions about the world z axis.
		slaveSlice.transform.RotateAround(Vector3.forward, deltaRotation);
		masterSlice.transform.RotateAround(Vector3.forward, -deltaRotation);

		// Dividing the clamped delta by its limit gives a ratio from -1 to 1.
		GamePlayCamera.Instance.SetRotationSpeed(deltaRotation/MAX_ROTATION_RAD);
	}
	
	private void StartRotations(Vector3 initialValue)
	{
		
		pressedRotate = true;
		directionMeasurementLength = 0;
		HandleTouch(initialValue);
	}
	
	private void EndRotations(Vector3 initialValue)
	{
		directionMeasurementLength = 0;
		pressedRotate = false;
		GamePlayCamera.Instance.SetRotationSpeed(0);
	}
		
	private void HandleTouch(Vector3 touchPosition)
	{
		if (ProcessInput(touchPosition))
		{
			successfulTouch = true;
		}
	}
	
	private void CheckInputs()
	{
		var touchCount = 0;
		var touches = Input.touches;
		var count = touches.Length;
		
		// Reset each frame; ProcessInput sets it when any touch hits.
		successfulTouch = false;
		
		for (int i = 0; i < count; i++) {
			var touch = touches[i];
			if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled) {
				touchCount++;
				if (pressedRotate) {
					HandleTouch(touch.position);
				} else {
					StartRotations(touch.position);
				}
			}
		}
		// A rotation ends when no touch is active or when no touch hit this frame. Without one,
		// the camera speed is left to the stick.
		if (pressedRotate && (touchCount == 0 || successfulTouch == false)) {
			EndRotations(previousDirection);
		}
	}
	#endregion;
}
