using System;
using UnityEngine;
// An enemy shooting script
public class EnemyShootingScript : MonoBehaviour
{	
	// should enemy shoot projectiles
	public bool m_doesShoot;
	// number of projectiles enemy can spawn
	public int m_shootProjectileTryMaxNum;
	// the amount of delay before enemy gets to fire projectiles
	public float m_firstShootTimeDeplay;
	// Random extra delay added before the next round of shots
	public float m_readyShootInterval = 1.0f;
	// a flag for projectiles to aim at player
	public bool m_aimingTargetPlayerShot;
	// Time between shots
	public float m_subsequentShootTimeDelay;
	// Precision of enemies with player aim
	public float m_aimingPrecision;
	// The standard deviation of aiming error
	public float m_aimingError;
	// Maximum angle used when checking the cannon direction
	public float m_shootRangeAngle = 180.0f;
	// The pitch of the cannon
	public float m_shootVelocityPitch;
	// The Yaw of the cannon
	public float m_shootVelocityYaw;
	// The roll of the cannon
	public float m_shootVelocityRoll;
	// shooting effect prefab offset along the world forward axis
	public float m_effectForwardOffset;
	// The projectile prefab to spawn
	public ProjectileScript m_ammoType;
	// Shooting effect prefab
	public GameObject m_shootEffect;
	// shooting effect prefab offset along the forward axis
	public float m_effectOffset;
	// Game time of the next shot
	private float m_nextShootTime;
	private int m_shootProjectileTryNum;
	private float m_aimSpread;
	
	private bool lockedOn;
	private Vector3 m_lastPlayerPos;
	void Start () 
	{
		m_nextShootTime = GameStateScript.Instance.GameTime() + m_firstShootTimeDeplay;
		m_shootProjectileTryNum = m_shootProjectileTryMaxNum;
		// The spread scale is fixed at start from the error and the planet speed; it is reused as
		// the aim offset size, not as a delay.
		m_aimSpread=m_aimingError*PlayerHomePlanetScript.Instance.GetSpeed();
		lockedOn = true;
	}
		
	// Update is called once per frame
	void Update () 
	{		
		float currentTime = GameStateScript.Instance.GameTime();
		if (currentTime > m_nextShootTime)
		{
			Shoot();
			// Each burst fires m_shootProjectileTryMaxNum times, spaced by
			// m_subsequentShootTimeDelay, then waits out the first delay plus a random extra.
			m_shootProjectileTryNum--;
			if (m_shootProjectileTryNum > 0)
			{
				m_nextShootTime = currentTime + m_subsequentShootTimeDelay;
				if (m_aimingTargetPlayerShot)
				{
					// After the first shot of a burst, shots that aim at the player reuse the
					// previous aim point instead of re-aiming.
					lockedOn = false;
				}
			}
			else
			{
				lockedOn = true;
				m_nextShootTime = currentTime + m_firstShootTimeDeplay + UnityEngine.Random.Range(0.0f,m_readyShootInterval); // it's ready
				m_shootProjectileTryNum = m_shootProjectileTryMaxNum;
			}
		}
	}
	
	public void ProjectileDepleted(ProjectileScript source)
	{
		// nothing here atm
	}
	
	// spawns an projectile at projectile emittion marker position which points towards enemy
	private void Shoot()
	{
		if (m_ammoType == null || PlayerHomePlanetScript.Instance == null || !PlayerHomePlanetScript.Instance.PlanetIsAlive())
		{
			return;
		}								
		
		Vector3 aimPoint = m_lastPlayerPos;
		Vector3 toTargetDirection;
		// compute turret heading diff with shooting direction
		Vector3 positionAtShootMarker = transform.position;
		
		// calculate offset from enemy spawn position to where the projectile will get spawned
		positionAtShootMarker +=				m_shootVelocityPitch * (transform.rotation * Vector3.down);
		positionAtShootMarker +=				m_shootVelocityYaw * (transform.rotation * Vector3.left);
		positionAtShootMarker +=				m_shootVelocityRoll * (transform.rotation * Vector3.forward);
	
		Quaternion bulletRotation = transform.rotation;
		if (lockedOn)
		{
			aimPoint = PlayerHomePlanetScript.Instance.transform.position;
			toTargetDirection = aimPoint-positionAtShootMarker;
			toTargetDirection.Normalize();
			Vector3 h = Vector3.Cross(toTargetDirection,Vector3.forward);
			h.Normalize();
			// The sideways error is scaled by (1 - precision), so a precision of 1 aims exactly at
			// the planet's center.
			float offset = (1-m_aimingPrecision)*UnityEngine.Random.Range(-1.0f,1.0f)*m_aimSpread;
			aimPoint += offset*h;			
		}
				
		if (m_doesShoot)
		{
			toTargetDirection = aimPoint - positionAtShootMarker;
			toTargetDirection.Normalize();
			
			// A shot is dropped, not delayed, when this angle check on the cannon direction
			// succeeds; the burst counter still counts it.
			if (MathHelpers.IsOutsideAngle(transform.rotation*Vector3.down, toTargetDirection,m_shootRangeAngle))
			{
				m_lastPlayerPos = aimPoint;
				return;
			}
			
			ProjectileScript bullet = (ProjectileScript) Instantiate(m_ammoType,positionAtShootMarker,bulletRotation);
			bullet.OwningType = ProjectileScript.OwnerType.Enemy;
			MovementSeekScript bulletSeek = (MovementSeekScript)bullet.GetComponent(typeof(MovementSeekScript));
			if (bulletSeek)
			{
				bulletSeek.target = PlayerHomePlanetScript.Instance.gameObject.GetComponent<DamageTakerScript>();
				Vector3 toEmitter = positionAtShootMarker - transform.position;
				toEmitter.Normalize();
				// Seeking rounds start along the emitter offset and then steer by themselves.
				bullet.gameObject.rigidbody.velocity = toEmitter*bullet._CurSpeed;
			}
			else
			{
				bullet.gameObject.rigidbody.velocity = toTargetDirection*bullet._CurSpeed;
			}
			bullet.Depleted += ProjectileDepleted;			
			if (m_shootEffect)
			{
				GameObject effect = ((GameObject)Instantiate(m_shootEffect,positionAtShootMarker+m_effectOffset*toTargetDirection+m_effectForwardOffset*Vector3.forward,bulletRotation*m_shootEffect.transform.localRotation));
				effect.active = true;
			}
		}			
		m_lastPlayerPos = aimPoint;		
	}
}
