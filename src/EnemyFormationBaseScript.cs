using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemyFormationBaseScript : MonoBehaviour
{		
	public enum FormationType
	{
		LineHorizontal,
		LineVertical,
		Tube,
		Square,
		Swarm,
	};
	
	private class FormationEntry
	{
		public EnemyBaseScript ThisEnemy;
		public int OrderInFormation;
		public Vector3 RelativeFormationOffsetPosition;
		public Vector3 CurrentFormationOffsetPosition;
		public Vector3 MoveDirection;		
	};	
	
	private Dictionary<EnemyBaseScript,FormationEntry> m_enemyToEntry = new Dictionary<EnemyBaseScript, FormationEntry>();
	private List<FormationEntry> m_formationRouster = new List<FormationEntry>();
	private List<EnemyBaseScript> m_formation = new List<EnemyBaseScript>();
	
	private float m_targetDistanceFromInitial;
	
	// the point in time when the average speed is next recalculated
	private float m_averageSpeedCalcWhen;
	// the point in time when the position was last recorded
	private float m_prepWhen;
	// the max amount any enemy is ought to be away from its relative slotted position
	private float m_maxDistanceFromSlot = 10.0f;
	// A (closest slot) offset from path toward the direction of movement
	private float m_pathToSlotDistanceFromTarget = 1.0f;
	// time interval between average speed recalculations
	private static float m_averageSpeedCalcTimeInterval = 0.25f;	
	// minimum time interval between formation integrity checks
	private static float m_enforceFormationToBorderTimeInterval = 0.75f;
	// avgerage direction speed			
	private Vector3 m_averageSpeed;
	// average position of all enemies in the formation
	private Vector3 m_currentCenter;
	private int m_enemyCount;
	private float m_formation2Elasticity;
	// last target the formation was heading to
	private Vector3 m_lastTarget = Vector3.zero;
	
	public FormationType m_formation1 = FormationType.LineHorizontal;
	public float m_formation1Distance;
	public float m_formation2Distance;
	public bool m_formation1MaintainStaticDistance = false;
	public bool m_pathFacingFormation1 = false;
	// Set to true to make enemies face their target positions
	public bool m_faceAttackers = false;
	public bool m_pathFacingFormation2 = false;
	public bool m_alternateFormation = false;
	public bool m_swarmStaticRadius = false;
	public bool m_pathTargetFormation1 = true;
	private bool m_initialized;
	private AttackWaveScript m_attackWaveManager;
	private AttackWavePathScript m_currentPath;
	private Vector3 m_averageSpeedEvalPosition;
	private int m_currentDir = 1;
	private float m_updateTargetPosLastTime = -1;
	private Vector3 m_lastPredictHomePlanetPos = new Vector3(0,0,0);
	[HideInInspector]
	public bool m_isInitialized {get {return m_initialized;} set{m_initialized = value;}}
	[HideInInspector]
	public int m_numOfEnemies {get {return m_enemyCount;} set{m_enemyCount = value;}}	
	[HideInInspector]
	public AttackWavePathScript m_wayPointProxy {get{return m_currentPath;} set {m_currentPath = value;}}
	[HideInInspector]
	public Vector3 m_averageSpeedPosition {get {return m_currentCenter;}}
	
	[HideInInspector]
	public float CurrentBasedFormation1Distance
	{
		get
		{
			// Static distance blends from m_formation2Distance at the start position toward
			// m_formation1Distance; for example, with 10 and 4 and a factor of 0.5, the result is
			// 4 + 0.5*6 = 7.
			return m_formation1MaintainStaticDistance ? m_formation2Distance + LiveDistanceFactorFromInitial*m_formation2Elasticity : m_formation1Distance;
		}
	}
	
	public float LiveDistanceFactorFromInitial
	{
		get
		{
			Vector3 toPlayer = PlayerHomePlanetScript.Instance == null ? m_lastPredictHomePlanetPos : PlayerHomePlanetScript.Instance.transform.position;
			// A ratio of the current distance to home over the distance at prep; it is 1 at the
			// start and falls as the formation closes in.
			return (toPlayer-transform.position).magnitude/m_targetDistanceFromInitial;
		}
	}
	
	void Awake()
	{
		m_attackWaveManager = GetComponent(typeof(AttackWaveScript)) as AttackWaveScript;
		m_isInitialized = false;
	}
	
	void Start()
	{
		m_formation2Elasticity = m_formation1Distance - m_formation2Distance;
	}
	
	public void UpdateTarget()
	{
		if(!m_isInitialized)
			return;
		
		bool isPathCompleted = false;			
		Vector3 targetT = m_wayPointProxy == null?m_lastTarget:m_wayPointProxy.CalculatePosition(m_pathTargetFormation1, m_pathToSlotDistanceFromTarget,transform.position,m_averageSpeed, m_currentDir,m_maxDistanceFromSlot,out isPathCompleted);
		
		// On a repeating path, the target is resampled from the path start so the loop continues.
		if(m_wayPointProxy != null && isPathCompleted && m_wayPointProxy.m_repeat)
		{
			TrackAttackWaveFormation2Alternation();
			targetT = m_wayPointProxy.CalculatePosition(false, m_pathToSlotDistanceFromTarget, m_wayPointProxy.StartingPoint,m_averageSpeed, m_currentDir,m_maxDistanceFromSlot,out isPathCompleted);
		}
		
		// if enough time passed and enemies left their slots, reassign the slots
		if (m_updateTargetPosLastTime+m_enforceFormationToBorderTimeInterval < GameStateScript.Instance.GameTime() && RemoveDisplacedEnemies(5.0f) > 0)
		{	
			RepositionRosterBasedOnProximity();		
			m_updateTargetPosLastTime = GameStateScript.Instance.GameTime();
		}
		
		// Sets "formation" position(HomePlanet position as of this moment)
		Vector3 homePlanetPos = PlayerHomePlanetScript.Instance == null ? m_lastPredictHomePlanetPos : PlayerHomePlanetScript.Instance.transform.position;
		if(PlayerHomePlanetScript.Instance != null)
		{
			// Keeps the last known planet position, so targeting continues after the planet is
			// gone.
			m_lastPredictHomePlanetPos = homePlanetPos;
		}
		
		// Update center position of enemy formation
		Vector3 positionSum = new Vector3(0,0,0);
		EnemyBaseScript minEnemy = null;
		float minDistanceSqr = float.MaxValue;
		Vector3 minEnemyDir = Vector3.zero;
		foreach(EnemyBaseScript e in m_formation)
		{
			if(e == null)
				continue;
			
			Vector3 currPos = e.transform.position;			
			Vector3 toCurrPos = targetT - currPos;
			float distSqr = toCurrPos.sqrMagnitude;
			
			if(distSqr < minDistanceSqr)
			{
				minEnemy = e;
				minEnemyDir = toCurrPos;
				minDistanceSqr = distSqr;			
			}
			positionSum += currPos;
			Utility.DrawCircleXY(e.m_targetPosition,12.0f,10u,Color.gray,0.0f);
		}
		
		if (m_formation.Count > 0)
			m_currentCenter = 1.0f/m_formation.Count * positionSum;
		
		transform.position = m_averageSpeedPosition;
		// If the closest enemy lags more than about 7 units behind the target, the anchor is
		// pulled toward the target ahead of that enemy, 50 units along the gap.
		if(m_formationRouster.Count > 1 && minEnemy != null && minDistanceSqr > 50.0f)
		{
			minEnemyDir.Normalize();
			transform.position = minEnemy.transform.position + 50.0f*minEnemyDir;			
		}
		
		// Update other properties such as new path target and path movement type		
		Vector3 dir = m_pathFacingFormation1 ? targetT - transform.position : homePlanetPos-transform.position;
		dir.Normalize();
		foreach(EnemyBaseScript e in m_formation)
		{
			if(e == null)
				continue;				
			// m_wayPointProxy is dereferenced here, so a formation with live enemies needs a
			// non-null path.
			e.m_targetSpeedRatio = m_wayPointProxy.m_speedChangeFactor;			
			e.m_targetPosition = targetT + GetRelativeOffset(e,dir);			
			if(m_faceAttackers)
				e.m_facingDirection = e.m_targetPosition;
			else if(m_pathFacingFormation2)
				e.m_facingDirection = homePlanetPos;
			else
				e.m_facingDirection = m_wayPointProxy.m_pathFacePoint ? homePlanetPos : e.m_targetPosition;
			Utility.DrawCircleXY(e.m_targetPosition,3.0f,10u,Color.cyan,0.0f);
			
			Debug.DrawLine(e.transform.position, e.m_targetPosition, Color.cyan);
		}
		
		float currentTime = GameStateScript.Instance.GameTime();
		if( m_averageSpeedCalcWhen < currentTime )
		{
			// compute time(seconds) that elapsed
			float timeElapsed = currentTime - m_prepWhen;
			// Average velocity over the last interval, in units per second; for example, moving 5
			// units in 0.25 s gives 20.
			m_averageSpeed = 1/timeElapsed*(transform.position - m_averageSpeedEvalPosition);
			
			// store new reference time to compute distance against
			m_averageSpeedEvalPosition = transform.position;
			m_prepWhen = currentTime;
			m_averageSpeedCalcWhen = currentTime + m_averageSpeedCalcTimeInterval;
		}
		
		// A finished path either reverses direction on the same path or advances to the next path
		// of the wave.
		if (isPathCompleted && !m_wayPointProxy.m_repeat) // No more path to follow jump to next proxy point
		{
			TrackAttackWaveFormation2Alternation();
			if (m_wayPointProxy.m_switchDirection)
			{
				m_currentDir *= -1;
			}
			else
			{
				m_wayPointProxy = m_attackWaveManager.GetNextPath();
			}
		}
		
		m_lastTarget = targetT;
		
		Utility.DrawCircleXY(targetT,1.5f,10u,Color.red,0.0f);
		Utility.DrawCircleXY(transform.position,5.0f,10u,Color.blue,0.0f);
		Utility.DrawCircleXY(m_averageSpeedPosition,7.5f,10u,Color.white,0.0f);
		Debug.DrawLine(transform.position, transform.position+20*dir, Color.green);
	}
	
	// should get called once before entering update loop		
	public void PrepStartingPositions()
	{		                      
		// The enemy count is re-synced to the actually added entries, because Swarm divides the
		// circle by this number.
		m_numOfEnemies = m_formation.Count;
		foreach(EnemyBaseScript e in m_formation)
		{
			FormationEntry fe = m_enemyToEntry[e];						
			Vector3 initialOffset = ComputeOffsetPosition(e, fe.OrderInFormation, fe.MoveDirection);
			fe.RelativeFormationOffsetPosition = initialOffset;
			fe.CurrentFormationOffsetPosition = initialOffset;			
			if(m_wayPointProxy != null)
			{
				e.transform.position = m_wayPointProxy.StartingPoint+initialOffset;
			}
			else
			{
				e.transform.position = initialOffset;
			}
		}
		
		// This first UpdateTarget runs before m_isInitialized is set, so it returns at once; the
		// anchor here is still the path start from Launch.
		UpdateTarget();
		m_averageSpeedEvalPosition = transform.position;		
		m_prepWhen = GameStateScript.Instance.GameTime();
		m_averageSpeedCalcWhen = m_prepWhen;				

		// This needs a live home planet, and a zero result makes LiveDistanceFactorFromInitial
		// divide by zero.
		m_targetDistanceFromInitial = (PlayerHomePlanetScript.Instance.transform.position - transform.position).magnitude;
		
		if(m_formation1 == FormationType.Swarm && m_swarmStaticRadius)
		{
			// distance from center point to track new centers by
			m_targetDistanceFromInitial = m_formation1Distance;
		}
		
		m_isInitialized = true;
	}
	
	public Vector3 GetRelativeOffset(EnemyBaseScript e)
	{
		return m_enemyToEntry[e].RelativeFormationOffsetPosition;
	}
	
	public int RemoveDisplacedEnemies(float distanceTolerance)
	{
		int displacedNum = 0;
		float squaredDistanceTolerance = distanceTolerance*distanceTolerance;
		foreach(KeyValuePair<EnemyBaseScript,FormationEntry> entry in m_enemyToEntry)
		{
			if(entry.Key == null || entry.Value == null)
				continue;
			
			FormationEntry f = entry.Value;						
			
			Vector3 assumedFormationPos = transform.position + f.CurrentFormationOffsetPosition;
			
			if ((entry.Key.transform.position-assumedFormationPos).sqrMagnitude <= squaredDistanceTolerance)
				continue;
			
			displacedNum++;					
		}
		
		return displacedNum;
	}	
	
	// Finds nearest enemy to assign to a slot.
	public void RepositionRosterBasedOnProximity()
	{
		// The map is rebuilt greedily: each slot in roster order takes the nearest enemy not yet
		// taken, so earlier slots get first pick.
		m_enemyToEntry.Clear();
		List<EnemyBaseScript> selectedMembers = new List<EnemyBaseScript>();
		int maxIncludedMemberAtIndex = m_formation.Count-1;
		
		for (int i=0;i<m_formationRouster.Count;i++)
		{
			// Roster slots past the current count are skipped, so the map holds at most one slot
			// per enemy, whatever order numbers the slots left by dead enemies took with them.
			if (i > maxIncludedMemberAtIndex)
			{
				continue;
			}
			
			FormationEntry fEntry = m_formationRouster[i];									
			Vector3 assumedRelativePos = transform.position + fEntry.CurrentFormationOffsetPosition;
			float nearest_distanceSqr = float.MaxValue;
			EnemyBaseScript newOccupent = null;
			foreach(EnemyBaseScript e in m_formation)
			{
				if(selectedMembers.Contains(e))
					continue;			
				
				float distSqr = (e.transform.position - assumedRelativePos).sqrMagnitude;
				
				if (distSqr < nearest_distanceSqr)
				{
					nearest_distanceSqr = distSqr;
					newOccupent = e;
				}				
			}
			
			fEntry.ThisEnemy = newOccupent;
			if (newOccupent != null)
			{
				selectedMembers.Add(newOccupent);
				m_enemyToEntry[fEntry.ThisEnemy] = fEntry;				
			}			
		}
	}
	
	public Vector3 GetRelativeOffset(EnemyBaseScript e, Vector3 dir)
	{
		if (!m_enemyToEntry.ContainsKey(e))
			return Vector3.zero;
		
		m_enemyToEntry[e].CurrentFormationOffsetPosition = ComputeOffsetPosition(
																												CurrentBasedFormation1Distance,
																												e,
																												m_enemyToEntry[e].OrderInFormation,
																												dir);
		return m_enemyToEntry[e].CurrentFormationOffsetPosition;
	}
	
	public void RemoveEnemy(DamageTakerScript damageTaker)
	{		
		// This expects the damage taker to sit on a child of the enemy object.
		EnemyBaseScript e = damageTaker.transform.parent.GetComponent(typeof(EnemyBaseScript)) as EnemyBaseScript;
		if (m_enemyToEntry.ContainsKey(e))
		{
			FormationEntry fEntry = m_enemyToEntry[e];			
			m_formationRouster.Remove(fEntry);
			m_enemyToEntry.Remove(e);			
		}
		
		m_formation.Remove(e);		
	}
	
	// Swaps the facing modes when formations alternate
	private void TrackAttackWaveFormation2Alternation()
	{
		if (m_alternateFormation)
		{
			if (m_faceAttackers)
			{				
				m_faceAttackers = false;
				m_pathFacingFormation2 = true;				
			}
			else if (m_pathFacingFormation2)
			{								
				m_pathFacingFormation2 = false;
				m_faceAttackers = true;				
			}
		}	
	}
	
	private Vector3 ComputeOffsetPosition(float distance, EnemyBaseScript e, int orderInFormation, Vector3 dir)
	{
		Vector3 deltaPos = Vector3.zero;
		//hypothetically we want enemy to be directly below center is always so don't etch below... 
		if (orderInFormation==0 && m_formation1 != FormationType.Swarm)
		{
			return deltaPos;
		}
		
		// below we use dynamically generated formation that goes like this 3-2-1-0-1-2-3...
		Vector3 inactiveUnitLine = distance * dir;
		Vector3 activeUnitLine = -1.0f * inactiveUnitLine;
		
		// This is perpendicular to dir within the XY plane, and has the formation distance as its
		// length.
		Vector3 inactiveUnitSquareH = Vector3.Cross(Vector3.back, dir);
		inactiveUnitSquareH.Normalize();
		inactiveUnitSquareH = distance*inactiveUnitSquareH;
		Vector3 activeUnitSquareH = -1.0f*inactiveUnitSquareH;
		
		bool isLeftToCenter = orderInFormation % 2 == 0;
		// Slots alternate sides by column: 1,2 go to column 1 and 3,4 to column 2, with even slots
		// on one side.
		int column = 1 + (orderInFormation - 1) / 2;
		Vector3 swarmAxis;
		switch (m_formation1)
		{
			// line of units in horizontal line
			case FormationType.LineHorizontal:
				deltaPos = orderInFormation * activeUnitLine;
			break;
			// displace each enemy from center so that we get something that looks linear
			case FormationType.LineVertical:
				deltaPos = column * (isLeftToCenter ? inactiveUnitSquareH : activeUnitSquareH);
			break;
			// it's designed to track the smooth alterating formation relative to an initial formation
			// it returns the initial offset scaled by the current distance factor
			case FormationType.Tube:
				deltaPos = LiveDistanceFactorFromInitial*m_enemyToEntry[e].RelativeFormationOffsetPosition;
			break;
			case FormationType.Square:
				// This uses integer division, so slots 0-3 are lane 1 and slots 4-7 are lane 2.
				int lane = 1 + Mathf.FloorToInt(orderInFormation/4);
				
				int laneIndex = orderInFormation % 4; // current lane
				switch (laneIndex) 
				{
					case 0: // Left top corner
						deltaPos = (lane-1) * activeUnitSquareH;
						deltaPos += (lane-1) * activeUnitLine;
						break;
					case 1: // Right top corner
						deltaPos = lane * inactiveUnitSquareH;
						deltaPos += lane * inactiveUnitLine;
						break;
					case 2:	// Right bottom corner
						deltaPos = lane * activeUnitSquareH;
						deltaPos += lane * inactiveUnitLine;
						break;
					case 3: // left bottom corner
						deltaPos = lane * inactiveUnitSquareH;
						deltaPos += lane * activeUnitLine;
						break;
				}
			break;
			case FormationType.Swarm:
				swarmAxis = Vector3.Cross(inactiveUnitSquareH,inactiveUnitLine);
				// Slots are spread evenly round a circle; for example, with 8 enemies, slot 3 sits
				// at 135 degrees.
				deltaPos = Quaternion.AngleAxis(360.0f*orderInFormation/m_numOfEnemies, swarmAxis) * inactiveUnitSquareH;
			break;
		}
		
		return deltaPos;
	}
	
	// Initial offset of a slot
	private Vector3 ComputeOffsetPosition(EnemyBaseScript e, int orderInFormation, Vector3 dir)
	{		
		Vector3 deltaPos = Vector3.zero;
		switch (m_formation1)
		{
			case FormationType.LineHorizontal:
			case FormationType.LineVertical:
			case FormationType.Square:
			case FormationType.Swarm:
				deltaPos = ComputeOffsetPosition(m_formation1Distance, e, orderInFormation, dir);
			break;
			case FormationType.Tube:
				deltaPos = MathHelpers.ComputeTubeOffset(m_formation1Distance, orderInFormation);
			break;
		}
		
		return deltaPos;
	}
	
	// call once this enemy 'slot' is dynamically determined
	public void AddEnemy(EnemyBaseScript anEnemy, Vector3 initialPathLocation)
	{
		FormationEntry fEntry = new FormationEntry();		
		fEntry.ThisEnemy = anEnemy;
		fEntry.OrderInFormation = m_formation.Count;
		DamageTakerScript dt = anEnemy.GetComponentInChildren<DamageTakerScript>();
		if (dt)
		{
			dt.Died += RemoveEnemy;
		}
		bool isPathCompleted;
		Vector3 pathPosition = m_wayPointProxy.CalculatePosition(m_pathTargetFormation1, m_pathToSlotDistanceFromTarget, initialPathLocation, m_averageSpeed, m_currentDir ,m_maxDistanceFromSlot, out isPathCompleted);
		Vector3 dirFromPlayer = m_pathFacingFormation1 ? pathPosition - initialPathLocation : PlayerHomePlanetScript.Instance.transform.position-initialPathLocation;
		// Below one unit the direction is unreliable, so it falls back to straight up.
		if(dirFromPlayer.sqrMagnitude < 1.0f)
			dirFromPlayer = Vector3.up;
		dirFromPlayer.Normalize();
		fEntry.MoveDirection = dirFromPlayer;
		m_formation.Add(anEnemy);
		m_formationRouster.Add(fEntry);
		m_enemyToEntry.Add(anEnemy, fEntry);
	}
}
