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
	// Index to path being referenced. Only for human use. 
	public int m_pathIndex;
	
	public Vector3 Target {
		get{
			// Without a parent this is the position. With one it multiplies scales and position
			// component by component, giving a scaled position rather than a transformed one.
			Vector3 targetPos = transform.parent ? transform.localScale : transform.position;
			if(transform.parent)
			{
				targetPos = new Vector3(targetPos.x*transform.parent.localScale.x*transform.position.x,				 
												 targetPos.y*transform.parent.localScale.y*transform.position.y,
												 targetPos.z*transform.parent.localScale.z*transform.position.z);
			}
			// s_parentOffset is static and shared by every proxy.
			return targetPos + m_pathOffset + s_parentOffset;
		}
	}	
}
