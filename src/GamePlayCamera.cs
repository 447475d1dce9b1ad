/*
 * Moves the singleton game camera on a circle around a point level with the home planet and keeps
 * it aimed at the planet. SetRotationSpeed, fed by input, sets an angular speed. Each Update adds
 * that speed times the frame time to the total angle, moves the camera and then aligns the weapon
 * system. Start needs the planet singleton and caches the circle's centre and radius from the
 * camera's starting position.
 */
using UnityEngine;
using System;

public class GamePlayCamera : MonoBehaviour 
{
	public float rotationalSpeed;
	public float initialRotation;
	public bool setParametersRuntime;
	public float visibilityBuffer;
	public float focusZ;
	
	[HideInInspector]
	public Camera actualCamera;
	[HideInInspector]
	public Vector3 vectorToRotationAxis;
	[HideInInspector]
	public Vector3 vectorToTarget;
	[HideInInspector]
	public Vector3 normVectorToRotationAxis;
	[HideInInspector]
	public float maxExtent;
	[HideInInspector]
	public Camera cameraInstance;

    [HideInInspector]
    public Vector3 topVectorPersist;
	
	#region Private Variables
	private static GamePlayCamera instance;
	private Plane[] cameraFrustrum;
	
	private Vector3 baseCameraPosition;
	private Vector3 boundInterceptPosition;
	private Vector3 boundPlanetPositionVector;
	private Vector3 boundCameraPositionVector;
	private float boundVectorLength;
	private float currentRotationBound = 0;
	private float rotationalSpeedBound;
	private float totalRotationAngle;
	#endregion
	
	#region Properties
	[HideInInspector]
	public float TotalRotationAngle {
		get { return totalRotationAngle; }
	}
	
	[HideInInspector]
	public static GamePlayCamera Instance {
		get { return instance; }
	}
	#endregion;
	
	#region MonoBehaviour methods
	void Awake()
	{
		if (instance != null) {
			Debug.LogError(string.Format("Singleton object {0} got unexpected instance during onAwake ({1}).", gameObject.name, instance.gameObject.name));
		}
		
		instance = this;
		currentRotationBound = 0;
		// Converts full turns per second into radians per second: rotationalSpeed 0.25 gives 2π ×
		// 0.25 ≈ 1.57.
		rotationalSpeedBound = 360 * rotationalSpeed * Mathf.Deg2Rad;
		totalRotationAngle = 0;
		
		cameraInstance = gameObject.GetComponent<Camera>();
		baseCameraPosition = cameraInstance.transform.position;
	}
	
	void Start()
	{
		Vector3 planetPosition = PlayerHomePlanetScript.Instance.transform.position;

		// Centre of the orbit: the camera's x and z with the planet's y. The radius is then the
		// camera's vertical distance from the planet; for example, camera y 10 and planet y 0 give
		// 10.
		boundInterceptPosition = new Vector3(transform.position.x, planetPosition.y, baseCameraPosition.z);
		boundVectorLength = (baseCameraPosition - boundInterceptPosition).magnitude;
		cameraFrustrum = GeometryUtility.CalculateFrustumPlanes(cameraInstance);
		maxExtent = GetMaxFrustumExtent();
	}
	
	void Update()
	{
		float deltaRadians = currentRotationBound * GameStateScript.Instance.DeltaTime();
		totalRotationAngle += deltaRadians;
		UpdateCameraPosition();
		WeaponSystemScript.Instance.AlignWithPlayer();
	}
	#endregion;
	
	#region GamePlayCamera methods
	private float GetMaxFrustumExtent()
	{
		float max = 0;
		var count = cameraFrustrum.Length;
		for (int i = 0; i < count; i++) {
			max = Mathf.Max(max, cameraFrustrum[i].distance);
		}
		// Half the largest distance from the origin among the frustum planes, widened by
		// visibilityBuffer.
		return 0.5f * max + visibilityBuffer;
	}
	
	public bool IsVisible(Collider target)
	{
		var position = cameraInstance.WorldToViewportPoint(target.transform.position);
		// Counts a target as visible up to 10% of the screen beyond each edge.
		return (position.x > -0.1f)
		&& (position.x < 1.1f)
		&& (position.y > -0.1f)
		&& (position.y < 1.1f);
	}
	
	public void SetRotationSpeed(float ratio)
	{
		// A ratio of 1 gives full speed, -1 full speed the other way, and 0 stops the orbit.
		currentRotationBound = rotationalSpeedBound * ratio;
	}
		
	public bool GetAtLeftSideOfCamera()
	{
		return boundInterceptPosition.x > cameraInstance.transform.position.x;
	}
	
	private void UpdateCameraPosition()
	{
		if (PlayerHomePlanetScript.Instance == null || PlayerHomePlanetScript.Instance.mDamageTaker.isInMaintenanceMode) {
			return;
		}
		
		Vector3 planetPosition = PlayerHomePlanetScript.Instance.transform.position;
		if (setParametersRuntime && cameraInstance != null) {
			if (cameraInstance.isOrthoGraphic) { 
				cameraInstance.transform.Translate(planetPosition);
			} else {
				// At total angle 0 the camera sits radius units to the right of the centre. The
				// angle then turns it around the centre in the XY plane at a fixed z.
				cameraInstance.transform.position = new Vector3(
					boundInterceptPosition.x + boundVectorLength * Mathf.Cos(totalRotationAngle),
					boundInterceptPosition.y + boundVectorLength * Mathf.Sin(totalRotationAngle),
					boundInterceptPosition.z);
			}
			vectorToRotationAxis = boundInterceptPosition - cameraInstance.transform.position;
			vectorToTarget = planetPosition - cameraInstance.transform.position;
			normVectorToRotationAxis = Vector3.Cross(vectorToTarget, vectorToRotationAxis);
			if (cameraInstance.isOrthoGraphic) {
			} else {
				// Using the direction to the orbit centre as up keeps the centre on the same side
				// of the view as the camera circles.
				cameraInstance.transform.LookAt(planetPosition, vectorToRotationAxis);
                // The view direction, flattened to the XY plane and made unit length, is kept for
                // other scripts.
                topVectorPersist = cameraInstance.transform.forward;
				topVectorPersist.z = 0;
				topVectorPersist.Normalize();
				// Tilts the view by initialRotation degrees about the axis perpendicular to both
				// the target and centre directions.
				cameraInstance.transform.RotateAround(normVectorToRotationAxis, initialRotation * Mathf.Deg2Rad);
			}
			
			// These are normalized only after the rotation above, so the public vectors end up as
			// unit directions.
			normVectorToRotationAxis.Normalize();
			vectorToTarget.Normalize();
			vectorToRotationAxis.Normalize();

			if (cameraInstance.isOrthoGraphic) {
				cameraInstance.transform.Translate(-1 * planetPosition);
			}
		}
	}
	#endregion;
}
