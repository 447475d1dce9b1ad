/*
 * Each frame, overwrites the selected local-position axes with fixed values and leaves the others
 * as they are. For example, enabling only m_RestrictY with 2 yields (x, 2, z).
 */
using UnityEngine;

public class RestrictPositionScript : MonoBehaviour 
{
	public bool m_RestrictX;
	public bool m_RestrictY;
	public bool m_RestrictZ;

	public float m_RestrictPosX;
	public float m_RestrictPosY;
	public float m_RestrictPosZ;

	void Update()
	{
		Vector3 original = transform.localPosition;

		transform.localPosition = new Vector3(
			m_RestrictX ? m_RestrictPosX : original.x,
			m_RestrictY ? m_RestrictPosY : original.y,
			m_RestrictZ ? m_RestrictPosZ : original.z);
	}
}
