/*
 * Builds a polyline path from path point proxies and maps agent positions onto it as distances
 * travelled along that path. Awake collects the control points, gives each this object's position
 * as offset, sorts them by m_pathIndex and calls CalculatePath. When there are no control points,
 * Start instead builds a two-point path from a random point around the home planet to the planet
 * itself. CalculatePath turns consecutive points into segments with cumulative start and end
 * distances. CalculatePosition uses those segments to project a position and its requested
 * movement onto the path, advance by a distance and turn the result back into a 3D point, while
 * CalculateXPosition steps through the points one at a time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;





public class AttackWavePathScript : MonoBehaviour
{
		/// <summary>
		/// One straight piece between two consecutive sorted points; m_distance is its length, and
		/// m_startDistance and m_endDistance are measured along the whole path. Example: points
		/// (0,0,0), (3,4,0), (3,10,0) give segments spanning 0 to 5 and 5 to 11.
		/// </summary>
		private class PathSegment
		{
				public float m_distance;
				public float m_startDistance;
				public float m_endDistance;
				/// <summary>
				/// Normalized direction from start to end point; ConvertDistanceTo3dPosition scales
				/// it by the distance into the segment.
				/// </summary>
				public Vector3 m_unitVector;
				public MovementPathPointProxyScript m_startProxy;
				public MovementPathPointProxyScript m_endProxy;
		}

		public bool m_stationaryWave = false;
		public float m_scalingFactor = 1.0f;
		public bool m_sideScrollingWave = false;
		public bool m_horizontalBoundaries = false;
		public float m_speedChangeFactor = 1.0f;
		public bool m_repeat = false;
		public bool m_switchDirection = false;
		public bool m_pathFacePoint = false;
		
		public MovementPathPointProxyScript m_waveEntrance;
		public MovementPathPointProxyScript[] m_controlPoints;
		private MovementPathPointProxyScript m_waveExit;
		/// <summary>
		/// Index of the point CalculateXPosition currently returns; it only grows and is capped at
		/// the last point.
		/// </summary>
		private int m_clampedControlPointIndex = 0;
		/// <summary>
		/// Path points in m_pathIndex order; segment i joins entries i and i+1, so segment and
		/// point indices line up.
		/// </summary>
		private List<MovementPathPointProxyScript> m_allPathPointsAsList = new List<MovementPathPointProxyScript> ();
		
		/// <summary>
		/// Total path length, the upper bound that CalculatePosition clamps distances to.
		/// </summary>
		private float m_cumulativeDistance;
		private Vector3 m_calculatedStartPosition;
		private Vector3 m_calculatedEndPosition;
		private List<PathSegment> m_pathSegments = new List<PathSegment> ();
		/// <summary>
		/// Orders points by ascending m_pathIndex with nulls first. Equal indices compare as 0, and
		/// List.Sort is not stable, so points sharing an index have no fixed order.
		/// </summary>
		private static int CompareByPathIndex (MovementPathPointProxyScript a, MovementPathPointProxyScript b)
		{
				if (a == null) {
						if (b == null) {
								return 0;
						} else {
								return -1;
						}
				} else {
						if (b == null) {
								return 1;
						} else {
								if (a.m_pathIndex > b.m_pathIndex) {
										return 1;
								} else if (a.m_pathIndex < b.m_pathIndex) {	
										return -1;
								} else {
										return 0;
								}
						}
			
				}
		}
		/// <summary>
		/// Target of the first sorted point, which stays the zero vector if no path has been
		/// calculated.
		/// </summary>
		public Vector3 StartingPoint { get { return m_calculatedStartPosition;} }
		void Awake ()
		{
				//convert path relative to entrance
				if (m_controlPoints.Length > 0) {
						foreach (MovementPathPointProxyScript controlPoint in m_controlPoints) {
								m_allPathPointsAsList.Add (controlPoint);
								controlPoint.PathOffset = transform.position;
						}
						// The path runs through the points in m_pathIndex order, whatever the array order.
						m_allPathPointsAsList.Sort (CompareByPathIndex);
						CalculatePath ();
				}
		}
		/// <summary>
		/// Walks the sorted points once, summing segment lengths; it reads the first and last
		/// entries, so it needs at least one point. It also resets CalculateXPosition's progress
		/// and the remembered projection segment.
		/// </summary>
		private void CalculatePath ()
		{
				m_cumulativeDistance = 0;
				for (int i = 1; i < m_allPathPointsAsList.Count; i++) {
						PathSegment segment = new PathSegment ();
						segment.m_startProxy = m_allPathPointsAsList [i - 1];
						segment.m_endProxy = m_allPathPointsAsList [i];
						segment.m_unitVector = segment.m_endProxy.Target - segment.m_startProxy.Target;
						segment.m_distance = segment.m_unitVector.magnitude;
						segment.m_unitVector.Normalize ();
						segment.m_startDistance = m_cumulativeDistance;
						segment.m_endDistance = segment.m_startDistance + segment.m_distance;
						m_pathSegments.Add (segment);
						m_cumulativeDistance += segment.m_distance;
				}
				m_calculatedStartPosition = m_allPathPointsAsList [0].Target;
				m_calculatedEndPosition = m_allPathPointsAsList [m_allPathPointsAsList.Count - 1].Target;
				m_clampedControlPointIndex = 0;
				m_lastAbsoluteSegmentIndex = -1;
		}
		/// <summary>
		/// Awake runs first, so this only acts when Awake found no control points.
		/// </summary>
		void Start ()
		{
				if (m_allPathPointsAsList.Count == 0) {				
						if (m_waveEntrance != null) {
								Vector3 homePlanetPos = PlayerHomePlanetScript.Instance.transform.position;
								// Random.Range(0f, 2f) times PI gives an angle over a full circle;
								// the entrance sits at that angle, maxExtent away from the planet,
								// in the planet's z plane.
								float rads = Mathf.PI * UnityEngine.Random.Range (0f, 2f);
								float attackRange = GamePlayCamera.Instance.maxExtent;
								Vector3 entrancePoint = new Vector3 (homePlanetPos.x + attackRange * Mathf.Cos (rads), homePlanetPos.y + attackRange * Mathf.Sin (rads), homePlanetPos.z);
								MovementPathPointProxyScript entrance = (MovementPathPointProxyScript)Instantiate (m_waveEntrance, entrancePoint, Quaternion.identity);
								entrance.m_pathIndex = 0;
								// The second copy, placed on the planet, ends the path; both are
								// added in index order, so no sort is needed.
								MovementPathPointProxyScript exit = (MovementPathPointProxyScript)Instantiate (m_waveEntrance, homePlanetPos, Quaternion.identity);
								exit.m_pathIndex = 1;
								m_allPathPointsAsList.Add (entrance);
								m_allPathPointsAsList.Add (exit);
								CalculatePath ();
						} else {
								Debug.LogError (Localization.Localize ("debug_FATALASAT_attackWavePath002"));
						}
				}
		}
		
		/// <summary>
		/// Start index of the segment chosen by the last projection, or -1 for none; it is shared
		/// by consecutive Convert3dPositionTo2dPosition calls, including the two made in each
		/// CalculatePosition.
		/// </summary>
		private int m_lastAbsoluteSegmentIndex = -1;
		
		/// <summary>
		/// Projects the agent and its moved position onto the path as distances, adds
		/// maxMovementOnAxis in the travel direction and returns the point at that distance clamped
		/// to the path. canMove is true only when the unclamped distance lies more than 0.01 past
		/// the end being travelled toward. Example: with length 11, a distance of 10 plus 2 gives
		/// 12, which is beyond 11.01, so canMove is true and the end point is returned.
		/// </summary>
		public Vector3 CalculatePosition (bool empasizeProgress, float currentPosition, Vector3 position3d, Vector3 movementToApply, int direction, float maxMovementOnAxis, out bool canMove)
		{
				// A single point has no segments, so the agent is held on that point.
				if (m_allPathPointsAsList.Count == 1) {
						canMove = false;
						return m_allPathPointsAsList [0].Target;
				}
				
				int agentSegmentStart;
				int agentSegmentEnd;
				Vector3 agentPosition = Convert3dPositionTo2dPosition (empasizeProgress, position3d, direction, out agentSegmentStart, out agentSegmentEnd);
				float agentPositionRelativeToDistance = PositionAsDistance (agentPosition, agentSegmentStart, agentSegmentEnd);
				Vector3 newMovement = position3d + (currentPosition * movementToApply);
				
				int newPositionSegmentStart;
				int newPositionSegmentEnd;
				Vector3 newPosition = Convert3dPositionTo2dPosition (empasizeProgress, newMovement, direction, out newPositionSegmentStart, out newPositionSegmentEnd);
				
				float newPositionRelativeToDistance = PositionAsDistance (newPosition, newPositionSegmentStart, newPositionSegmentEnd);

				float newPositionDistance = newPositionRelativeToDistance + (maxMovementOnAxis * direction);
				
				// If the moved position projects behind the agent relative to the travel
				// direction, the step is measured from the agent's own distance instead.
				if (((newPositionDistance > agentPositionRelativeToDistance) && direction < 0) || ((newPositionDistance < agentPositionRelativeToDistance) && direction > 0)) {
						newPositionDistance = agentPositionRelativeToDistance + (maxMovementOnAxis * direction);
				}
				
				int absoluteDirection = ConvertDistanceToElevation (newPositionDistance);
				canMove = ((absoluteDirection < 0 && direction < 0) || (absoluteDirection > 0 && direction > 0));			
				// canMove is computed before clamping, so an overshoot still shows in it while the
				// returned point stays on the path.
				newPositionDistance = Mathf.Min (newPositionDistance, m_cumulativeDistance);
				newPositionDistance = Mathf.Max (newPositionDistance, 0);
				return ConvertDistanceTo3dPosition(newPositionDistance);
		}

		/// <summary>
		/// Once currentPosition comes within 5 units of the current point (25 compared squared),
		/// the next point is targeted; the index advances at most one point per call.
		/// </summary>
		public Vector3 CalculateXPosition (Vector3 currentPosition, Vector3 targetObject)
		{
				if ((m_allPathPointsAsList [m_clampedControlPointIndex].Target - currentPosition).sqrMagnitude < (5f * 5f)) {
						m_clampedControlPointIndex++;					
				}
				m_clampedControlPointIndex = Mathf.Min (m_clampedControlPointIndex, m_allPathPointsAsList.Count - 1);
				return m_allPathPointsAsList [m_clampedControlPointIndex].Target;
		}

		/// <summary>
		/// Finds the first segment whose end distance reaches the given distance and moves along
		/// its unit vector from that segment's start. Example with segments 0–5 and 5–11: a
		/// distance of 7 picks the second segment, giving (3,4,0) + 2·(0,1,0) = (3,6,0). Distances
		/// below -0.01 map to the start point.
		/// </summary>
		private Vector3 ConvertDistanceTo3dPosition (float distance)
		{
				int elevation = ConvertDistanceToElevation (distance);
				if (elevation < 0) {
						return m_calculatedStartPosition;
				} else if (elevation > 1) {
						return m_calculatedEndPosition;
				}
				for (int i = 0; i < m_pathSegments.Count; i++) {
						if (m_pathSegments [i].m_endDistance >= distance) {
								return m_pathSegments [i].m_startProxy.Target + (distance - m_pathSegments [i].m_startDistance) * m_pathSegments [i].m_unitVector;
						}
				}
				//Should never happen
				Debug.LogError (string.Format(Localization.Localize ("debug_FATALASAT_attackWavePath003"), distance));
				return Vector3.zero;
		}
		/// <summary>
		/// Returns -1 for more than 0.01 before the start, 1 for more than 0.01 past the total
		/// length, and 0 otherwise, so values within 0.01 of either end count as on the path.
		/// </summary>
		private int ConvertDistanceToElevation (float distance)
		{
				return distance < -0.01f ? -1 : (distance > (m_cumulativeDistance + 0.01f) ? 1 : 0);
		}

		/// <summary>
		/// Returns the segment's start distance plus the fraction along it times its length,
		/// negating the fraction when IsOtherPointCloser reports the point off the segment and
		/// below. It expects endSegmentIndex to be startSegmentIndex + 1, as
		/// Convert3dPositionTo2dPosition returns, so m_pathSegments[startSegmentIndex] is that
		/// segment.
		/// </summary>
		private float PositionAsDistance (Vector3 position, int startSegmentIndex, int endSegmentIndex)
		{
				float fraction = MathHelpers.FindPercentageAtPoint (position, m_allPathPointsAsList [startSegmentIndex].Target, m_allPathPointsAsList [endSegmentIndex].Target);
				bool below;
				bool inLine = MathHelpers.IsOtherPointCloser (position, m_allPathPointsAsList [startSegmentIndex].Target, m_allPathPointsAsList [endSegmentIndex].Target, out below);
				float direction = (!inLine && below) ? -1 : 1;
				return m_pathSegments [startSegmentIndex].m_startDistance + (direction * fraction * m_pathSegments [startSegmentIndex].m_distance);
		}

		/// <summary>
		/// Picks a segment from the closest point and its nearer neighbour, and returns the
		/// position projected onto that segment's line. The out parameters hold the point indices,
		/// with start one below end.
		/// </summary>
		private Vector3 Convert3dPositionTo2dPosition (bool empasis, Vector3 position, int direction, out int absoluteStartSegmentIndex, out int absoluteEndSegmentIndex)
		{
				absoluteStartSegmentIndex = GetClosestPointIndex (position);
				absoluteEndSegmentIndex = GetAdjacentPointIndex (position, absoluteStartSegmentIndex);

				// Putting the lower index first lets the start index double as the segment index.
				if (absoluteStartSegmentIndex > absoluteEndSegmentIndex) {
						Utility.Swap (ref absoluteStartSegmentIndex, ref absoluteEndSegmentIndex);
				}
				// With emphasis, a pick that jumps more than one segment ahead or goes any segment
				// back is replaced by the last segment. Example: with a last segment of 2, a new
				// pick of 5 or 1 reverts to 2, while 3 is kept.
				if (empasis && m_lastAbsoluteSegmentIndex != -1) {
						if ((absoluteStartSegmentIndex > (m_lastAbsoluteSegmentIndex + 1)) || absoluteStartSegmentIndex < m_lastAbsoluteSegmentIndex) {
								absoluteStartSegmentIndex = m_lastAbsoluteSegmentIndex;
								absoluteEndSegmentIndex = GetAdjacentPointIndex (position, absoluteStartSegmentIndex);
					
								if (absoluteStartSegmentIndex > absoluteEndSegmentIndex) {
										Utility.Swap (ref absoluteStartSegmentIndex, ref absoluteEndSegmentIndex);
								}
						}
				}
				// Stored before the shift below, so that shift does not carry into the next call.
				m_lastAbsoluteSegmentIndex = absoluteStartSegmentIndex;
				Vector3 directionUnitVector = m_allPathPointsAsList [absoluteEndSegmentIndex].Target - m_allPathPointsAsList [absoluteStartSegmentIndex].Target;
				directionUnitVector.Normalize ();
				Vector3 segmentPosition = MathHelpers.GetNearestPointOnLineSegment (position, m_allPathPointsAsList [absoluteStartSegmentIndex].Target, directionUnitVector);
				
				bool below;
				bool inLine = MathHelpers.IsOtherPointCloser (segmentPosition, m_allPathPointsAsList [absoluteStartSegmentIndex].Target, m_allPathPointsAsList [absoluteEndSegmentIndex].Target, out below);
				// When the projection falls outside the segment, move one segment in the travel
				// direction if one exists and project again; at either path end the first
				// projection is kept.
				if (!inLine) {
						bool adjusted = false;
						if (direction > 0 && absoluteEndSegmentIndex < (m_allPathPointsAsList.Count - 1)) {
								adjusted = true;
								absoluteStartSegmentIndex = absoluteStartSegmentIndex + 1;
								absoluteEndSegmentIndex = absoluteEndSegmentIndex + 1;
						} else if (direction < 0 && absoluteStartSegmentIndex > 0) {
								adjusted = true;
								absoluteStartSegmentIndex = absoluteStartSegmentIndex - 1;
								absoluteEndSegmentIndex = absoluteEndSegmentIndex - 1;
						}
						if (adjusted) {
								directionUnitVector = m_allPathPointsAsList [absoluteEndSegmentIndex].Target - m_allPathPointsAsList [absoluteStartSegmentIndex].Target;
								directionUnitVector.Normalize ();
								segmentPosition =  MathHelpers.GetNearestPointOnLineSegment (position, m_allPathPointsAsList [absoluteStartSegmentIndex].Target, directionUnitVector);
						}
				}
				return segmentPosition;
		}

		/// <summary>
		/// Linear scan by squared distance in which the lower index wins ties; it reads entry 0, so
		/// the list must not be empty.
		/// </summary>
		private int GetClosestPointIndex (Vector3 position)
		{
				int closestPoint = 0;
				float shortestDistance_SqrMag = (m_allPathPointsAsList [0].Target - position).sqrMagnitude;
				for (int i = 1; i < m_allPathPointsAsList.Count; i++) {
						MovementPathPointProxyScript point = m_allPathPointsAsList [i];
						float distance_SqrMag = (point.Target - position).sqrMagnitude;
						if (distance_SqrMag < shortestDistance_SqrMag) {
								closestPoint = i;
								shortestDistance_SqrMag = distance_SqrMag;
						}
				}
				return closestPoint;
		}
		
		/// <summary>
		/// End points have one neighbour; interior points take the nearer neighbour, or the
		/// following one on a tie. A single-point path returns 0.
		/// </summary>
		private int GetAdjacentPointIndex (Vector3 position, int closestPointIndex)
		{
				if (m_allPathPointsAsList.Count == 1) {
						return 0;
				}
				if (closestPointIndex == 0) {
						return 1;
				} else if (closestPointIndex == (m_allPathPointsAsList.Count - 1)) {
						return m_allPathPointsAsList.Count - 2;
				} else {
						float previousPoint_SqrMag = (m_allPathPointsAsList [closestPointIndex - 1].Target - position).sqrMagnitude;
						float nextPoint_SqrMag = (m_allPathPointsAsList [closestPointIndex + 1].Target - position).sqrMagnitude;
						return previousPoint_SqrMag < nextPoint_SqrMag ? (closestPointIndex - 1) : (closestPointIndex + 1);
				}
		}
}
