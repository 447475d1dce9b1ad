/*
 * Spins the object at a constant rate about a fixed axis, in its own frame or in world space.
 */
using UnityEngine;

public class RotateEarthScript : MonoBehaviour
{
	public float revsPerSec;

	public float axisX;
	public float axisY;
	public float axisZ;

	public bool RotateLocally;

	private float radiansPerSec;
	private Vector3 axis;

	// Use this for initialization
	void Start()
	{
		// One revolution is 2π radians, so revsPerSec 0.5 gives π per second; the axis is
		// normalized once.
		radiansPerSec = (2.0f * Mathf.PI) * revsPerSec;
		axis = new Vector3(axisX, axisY, axisZ);
		axis.Normalize();
	}
    
	// Update is called once per frame
	void Update()
	{
		if (RotateLocally)
		{
			transform.RotateAroundLocal(axis, radiansPerSec * Time.deltaTime);
		}
		else
		{
			transform.RotateAround(axis, radiansPerSec * Time.deltaTime);
		}
	}
}
