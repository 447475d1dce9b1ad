/*
 * Steers an enemy ship toward a target position on every physics step. Velocity eases toward the
 * damage taker's max speed in the target's direction, scaled by a speed ratio, and the ship turns
 * toward a facing point. The formation script sets the target, facing point and ratio; on start
 * the target defaults to the home planet.
 */
using System;
using UnityEngine;

public class EnemyBaseScript : MonoBehaviour
{	
	[HideInInspector]		
	public Vector3 m_facingDirection;
	
	[HideInInspector]
	public float m_targetSpeedRatio = 1.0f;
	
	private Vector3 m_targetPos;
	[HideInInspector]
	public Vector3 m_targetPosition {
		get {return m_targetPos;}
		// Setting the target also caches the squared distance from the current position; it is not
		// refreshed as the ship moves.
		set{ m_targetPos = value; m_targetDistSqr = (transform.position - m_targetPos).sqrMagnitude;}
	}
	
	private float m_targetDistSqr;
	[HideInInspector]
	public float m_sqrDistanceFromTarget {get {return m_targetDistSqr;}}
	
	private DamageTakerScript m_damageTaker;
	
	[HideInInspector]
	public DamageTakerScript m_myDamageTaker { get{ return m_damageTaker;}}
	
	public void Awake()
	{		
		// FixedUpdate reads the maximum speed, acceleration and rotation speed from this damage
		// taker.
		m_damageTaker = GetComponentInChildren(typeof(DamageTakerScript)) as DamageTakerScript;
		LevelScript ls = FindObjectOfType(typeof(LevelScript)) as LevelScript;
		if(ls)
		{
			m_damageTaker.Spawned += ls.DamageTakerSpawned;
			m_damageTaker.Died += ls.DamageTakerDied;
		}
	}
	
	public void Start()
	{	                           
		// set target position to match home position
		if(PlayerHomePlanetScript.Instance != null)
		{
			m_targetPosition = PlayerHomePlanetScript.Instance.transform.position;
		}		
	}
	
	public void FixedUpdate()
	{		                  
		Utility.DrawCircleXY(m_targetPosition,12.0f,10u,Color.gray,0.0f);
		// even if there are no players it's good to have a target position to rest on (HomePlanet pos). 
		Vector3 dir = m_targetPosition - transform.position;
		Vector3 velocity = Vector3.zero;
		
		// find direction, update velocity towards it
		dir.Normalize();
		velocity = new Vector3(m_myDamageTaker.maxSpeed*dir.x,m_myDamageTaker.maxSpeed*dir.y,0);
		velocity *= m_targetSpeedRatio;
		
		Rigidbody body = gameObject.rigidbody;			
		float fTimeDelta = GameStateScript.Instance.DeltaTime();	
		
		// Velocity changes by at most acceleration times delta per step: acceleration 10 and delta
		// 0.02 give at most 0.2.
		body.velocity = Vector3.MoveTowards(body.velocity,velocity,m_myDamageTaker.m_acceleration*fTimeDelta);
		
		// make sure all done movement on the z-axis are cancelled out
		Vector3 currentPos = gameObject.transform.position;
		currentPos.z = 0;
		gameObject.transform.position = currentPos;
		
		// apply rotation
		Vector3 targetRotation = m_facingDirection - transform.position;
		targetRotation.Normalize();
		
		Quaternion quat = Quaternion.LookRotation(targetRotation,Vector3.forward);
		// Dropping x and y keeps only the turn about the z axis, in the plane of play.
		quat.x=0;
		quat.y=0;
		
		// Clearing spin leaves the rotation to RotateTowards alone.
		body.angularVelocity = Vector3.zero;
	
		gameObject.transform.rotation = Quaternion.RotateTowards(gameObject.transform.rotation,
							quat,
							m_myDamageTaker.m_rotationSpeed*fTimeDelta);			
	}
	
}
