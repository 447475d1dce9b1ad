using System;
using UnityEngine;

// A point proxy that computes target position for its owner
// on the basis of parent transform
public class MovementPathPointProxyScript : MonoBehaviour
{
	private Vector3 m_pathOffset = new Vector3(0.0f,0.0f,0.0f);
	public Vector3 PathOffset {set{m_pathOffset = value;}} 
	private static Vector3 s_parentOffset = new Vector3(0.0f,0.0f,0.0f);
	public AttackWaveScript m_attackWaveScript;
	// Index to path being referenced; the path orders its control points by it.
	public int m_pathIndex;
	
	public Vector3 Target {
		get{
			// The local position, scaled by the parent's scale when there is a parent; the path
			// offset (the path object's position) then places it, so a point under its path lies
			// where the path holds it.
			Vector3 targetPos = transform.localPosition;
			if(transform.parent)
			{
				targetPos = new Vector3(targetPos.x*transform.parent.localScale.x,				 
												 targetPos.y*transform.parent.localScale.y,
												 targetPos.z*transform.parent.localScale.z);
			}
			// s_parentOffset is static and shared by every proxy.
			return targetPos + m_pathOffset + s_parentOffset;
		}
	}	
}
