using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A shield that orbits the home planet in polar coordinates and arranges its segments along an arc
/// around its current angle.
/// </summary>
public class PlayerShieldScript : MonoBehaviour
{
	public PlayerShieldElementScript ShieldElementProtoType;
	public float[] BarrierScales;
	public float[] TransitionSpeedChanges;
	public float[] RotationSpeedChanges;
	public int[] ShieldItemCounts;
	
	public AudioClip myRotatingAudio;
	
	[HideInInspector]
	public float BarrierDamage;
	
	[HideInInspector]
	public float TransitionSpeed;
	
	[HideInInspector]
	public float RotationSpeed;
	
	[HideInInspector]
	public int CurShieldItemCount;
	
	[HideInInspector]
	public float MinRangeOfChange;
	
	[HideInInspector]
	public float CurrentRangeOfChange;
	
	[HideInInspector]
	public float MaxDistance;

	[HideInInspector]
	public ShieldState CurShieldState;
	
	[HideInInspector]
	public float CurScaleFrac;
	
	[HideInInspector]
	public float CurSizeFrac;
	
	// to turn down the volume during illegal positions:
	[HideInInspector]
	public float IllegalPositionTime;
	
	[HideInInspector]
	public xsd_ct_Equipment CurEquipment;
	
	private List<PlayerShieldElementScript> ShieldElements = new List<PlayerShieldElementScript>();
	
	private Vector3 positionTarg = Vector3.zero;
	
	private float newPositionAng;
	
	private Vector3 myOriginalPosition;
	
	private float rechargeElapsedTime;
	
	private Color transitionColor;
	
	private float myDestDist;
	
	private float CurDistance;
	
	private float CurAngle;

	private bool needsToInitialize = true;

	private bool illegalPosition = false;

	private AudioSource myRotatingAudioSource;

	void Start()
	{
		// Recharge time counts down; a negative value means no recharge is running.
		rechargeElapsedTime = -1.0f;
		CurShieldState = ShieldState.Active;
		CurSizeFrac = 1.0f;
		transitionColor.r = 0.0f ;
		transitionColor.g = 1.0f ;
		transitionColor.b = 0.0f ;
		transitionColor.a = 1.0f ;
		IllegalPositionTime = 0.0f;
		myOriginalPosition = transform.position ;

		Vector3 PlanetPos = PlayerHomePlanetScript.Instance.transform.position;
		Vector3 deltaP = myOriginalPosition - PlanetPos;
		CurDistance = deltaP.magnitude;
		CurAngle = Utility.GetAngle ( deltaP ) ;
		needsToInitialize = true;
	}

	private void UpdateBarrierStatus()
	{
		switch (CurShieldState)
		{
		case ShieldState.Recharging:
			// are we recharged?
			// update the transition
			rechargeElapsedTime -= GameStateScript.Instance.DeltaTime();
			if (rechargeElapsedTime < 0.0f)
			{
				// Colliders come back only when the countdown passes zero; until then the segments
				// cannot block hits.
				CurShieldState = ShieldState.Active;
				ToggleColliders(true);
			}
			
			// how far along is the recharge?
			if (rechargeElapsedTime > 0)
			{
				// Health grows linearly during recharge; with RechargeTime 4 and 1 left,
				// CurSizeFrac is 0.75.
				CurSizeFrac = (PlayerShieldGeneratorScript.Instance.RechargeTime - rechargeElapsedTime)
					/ PlayerShieldGeneratorScript.Instance.RechargeTime;
			}
			else
			{
				CurSizeFrac = 1.0f;
			}
			break;
		case ShieldState.Destroyed:
			CurSizeFrac = 0.0f;
			break;
		case ShieldState.Active:
		case ShieldState.Disabled:
		default:
			break;
		}
	}
    
	private void UpdateBarrierPosition()
	{

		if (CurShieldState == ShieldState.Destroyed)
		{
			return;
		}

		CurAngle = MathHelpers.ClampRadians(CurAngle);
		
		// Get the absolute minimum angle difference between the new and destination
		// need to get the signed angle below in order to prevent the following issue:
		// new = 4.0, dest = 0.2.  the diff is 3.8, which is greater than M_PI, so in
		// the MoveTowards we go towards 0 instead of M_TWO_PI.
		float admissibleAngle = newPositionAng;
		if (Mathf.Abs(newPositionAng - CurAngle) > Mathf.PI)
		{
			if (newPositionAng > CurAngle)
			{
				admissibleAngle = newPositionAng - (2.0f * Mathf.PI);
			}
			else
			{
				admissibleAngle = newPositionAng + (2.0f * Mathf.PI);
			}
		}

		// The rotating sound plays while the shield is more than 0.05 rad or 1 unit away from its
		// target.
		illegalPosition = (Mathf.Abs(admissibleAngle - CurAngle) > .05f)
							|| (Mathf.Abs(CurDistance - myDestDist) > 1.0f);
		if (illegalPosition && !myRotatingAudioSource.isPlaying)
		{
			myRotatingAudioSource.Play();
		}
		else if (!illegalPosition && myRotatingAudioSource.isPlaying)
		{
			myRotatingAudioSource.Stop();
		}
		
		CurAngle = Mathf.MoveTowardsAngle(CurAngle,
			                              admissibleAngle,
			                              GameStateScript.Instance.DeltaTime() * RotationSpeed * Mathf.Deg2Rad);
		
		CurDistance = Mathf.MoveTowards(CurDistance,
		                                      myDestDist,
		                                      GameStateScript.Instance.DeltaTime() * TransitionSpeed);

		// convert from polar to cartesian
		Vector3 PlanetPos = PlayerHomePlanetScript.Instance.transform.position;
		Vector3 newPos = new Vector3(PlanetPos.x + CurDistance * Mathf.Cos(CurAngle),
			                         PlanetPos.y + CurDistance * Mathf.Sin(CurAngle),
			                         PlanetPos.z);
		
		transform.position = newPos;
	}
    
	// Update is called once per frame
	void Update()
	{
		if ( needsToInitialize )
		{
			needsToInitialize = false;
			// we have to wait for the ShieldElements' Awake/Start to finish.
			// in that, we create a list of objects to store in ShieldElements.
			// if you do SetTargetPosition before that happens (even in Start), it has nothing to enable/disable.
			// so we set a bool so we know to wait.
			// and, this also prevents stuff from being all crazy on the first frame
			SetTargetPosition(myOriginalPosition);
			positionTarg = myOriginalPosition;
			CreateColliderPlacements();

			myRotatingAudioSource = SoundManagerScript.PlaySound(gameObject, myRotatingAudio, true, false, 1.0f, 0.0f);
			myRotatingAudioSource.Stop();
		}

		if (GameStateScript.Instance.CurrentState != GameStateScript.GameState.Regular)
		{
			if (myRotatingAudioSource.isPlaying)
			{
				myRotatingAudioSource.Stop();
			}

			return;
		}

		Vector3 PlanetPos = PlayerHomePlanetScript.Instance.transform.position;
		Vector3 deltaP = transform.position - PlanetPos;
		float distance = deltaP.magnitude;
		
		// CurScaleFrac grows with distance from the planet; MaxDistance must not be zero.
		CurScaleFrac = distance / MaxDistance;

		UpdateBarrierStatus();

		// also update the barrier position, if applicable	
		if (CurShieldState != ShieldState.Destroyed)
		{
			UpdateBarrierPosition();
			UpdateShieldParticles();
		}
	}

	void OnDestroy()
	{
		for ( int i = 0; i < ShieldElements.Count; i++ )
		{
			if ( ShieldElements[i] == null )
			{
				continue ;
			}
			
			if (ShieldElements[i].gameObject == null)
			{
				continue;
			}
	
			// need extra lookups here, because the Destroy() method is not synchronized
			Destroy(ShieldElements[i].gameObject);
		}
		
		ShieldElements.Clear();
	}
    
	/// <summary>
	/// Used for hits; half true halves the recharge wait.
	/// </summary>
	public void ActivateHitState(bool half = false)
	{
		// start the recharge
		CurShieldState = ShieldState.Recharging;
		rechargeElapsedTime = PlayerShieldGeneratorScript.Instance.RechargeTime;

		// or half the recharge, if that's what we want to do
		if (half)
		{
			rechargeElapsedTime *= 0.5f;
		}

		ToggleColliders(false) ;
	}
    
	public void SetActiveState(bool active)
	{
		// start the recharge, or destroy the shield
		CurShieldState = (active ? ShieldState.Recharging : ShieldState.Destroyed);
		rechargeElapsedTime = PlayerShieldGeneratorScript.Instance.RechargeTime;

		ToggleColliders(active) ;
	}
    
	/// <summary>
	/// Sets a new target angle and distance from a world position, kept at least at the planet
	/// radius.
	/// </summary>
	public void SetTargetPosition(Vector3 pos)
	{
		Vector3 PlanetPos = PlayerHomePlanetScript.Instance.transform.position;
		float PlanetRad = PlayerHomePlanetScript.Instance.GetBoundingRadiusSize() ;
		
		Vector3 newPos = new Vector3(pos.x, pos.y, PlanetPos.z);
		Vector3 newDirec = newPos - PlanetPos ;
		float newDistance = newDirec.magnitude;
		
		newDirec.Normalize();
		
		if (newDistance < PlanetRad)
		{
			// If the shield is inside the planet, move it out and set the distance from the planet to match it.
			newPos = PlanetRad * newDirec;
			newDistance = PlanetRad ;
		}
		
		myOriginalPosition = newPos;
		newPositionAng = Utility.GetAngle ( newDirec ) ;
		myDestDist = newDistance;
	}

	private void ToggleColliders(bool enabled)
	{
		// neutralize the barrier colliders
		for (int i = 0; i < ShieldElements.Count; ++i)
		{
			if (ShieldElements[i] == null) continue;
			
			if (ShieldElements[i].collider != null)
			{
				ShieldElements[i].collider.enabled = enabled;
			}
		}
	}

	private void SpawnElement(Vector3 spawnPosition)
	{
		PlayerShieldElementScript createdElement = (PlayerShieldElementScript) Instantiate(ShieldElementProtoType,
		                                                                                   spawnPosition,
		                                                                                   Quaternion.identity);
		createdElement.SetShield(this);

		ShieldElements.Add(createdElement);
	}

	private void UpdateShieldParticles()
	{
		// this is the job of the shield to update the shield items
		if (CurShieldState == ShieldState.Destroyed)
		{
			// nothing to do
			return ;
		}
		
		// don't update this if we don't have a planet
		if (PlayerHomePlanetScript.Instance == null) return;
		
		// get planet current position
		Vector3 PlanetPos = PlayerHomePlanetScript.Instance.transform.position;
		
		// The arc widens from MinRangeOfChange at zero distance toward CurrentRangeOfChange at
		// MaxDistance; the generator sets both equal, so the arc stays fixed unless they differ.
		float radial = MinRangeOfChange + CurScaleFrac * (CurrentRangeOfChange - MinRangeOfChange);
		float angularIncrement = Mathf.Deg2Rad * radial / (ShieldElements.Count - 1);
		// Starts half the arc before CurAngle and ends half the arc after it, so the segments sit
		// around it; a single segment sits exactly on CurAngle.
		float angle = ShieldElements.Count == 1 ? CurAngle : CurAngle - 0.5f * Mathf.Deg2Rad * radial ;

		for (int i = 0; i < ShieldElements.Count; ++i)
		{
			ShieldElements[i].transform.position = new Vector3((PlanetPos.x + CurDistance * Mathf.Cos(angle)),
			                                                   (PlanetPos.y + CurDistance * Mathf.Sin(angle)),
			                                                   PlanetPos.z);
			angle += angularIncrement;
		}
		
	}

	private void CreateColliderPlacements()
	{
		// Segments are created once, on the first Update, after the shield counts are assigned.
		for (int i = 0; i < CurShieldItemCount; ++i)
		{
			SpawnElement(transform.position);
		}
	}

	public enum ShieldState
	{
		Destroyed,
		Recharging,
		Active,
		Disabled
	}
}
