/*
 * Static helpers for random values, colour blending, angle wrapping and point geometry in the XY
 * plane.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

public class MathHelpers
{
	public static float Random()
	{
		return UnityEngine.Random.Range(-1.0f, 1.0f);
	}
	public static bool Random(float threshold)
	{
		// True with probability threshold; 0.3 gives true about 30 percent of the time, and 0
		// never.
		return (UnityEngine.Random.Range(0f, 1f) < threshold);
	}
	public static Color Lerp(Color a, Color b, float t)
	{
		return new Color(Mathf.Lerp(a.r, b.r, t), Mathf.Lerp(a.g, b.g, t), Mathf.Lerp(a.b, b.b, t), Mathf.Lerp(a.a, b.a, t));
	}
	public static float ClampDegrees(float degrees)
	{
		// Worked values: -450 adds 360 times 2 to give 270; 800 subtracts 720 to give 80; exactly
		// 360 and -360 become 360 and 0.
		if (degrees < 0)
			degrees += 360 * Mathf.CeilToInt(degrees / -360);

		if (degrees > 360)
			degrees -= 360 * Mathf.FloorToInt(degrees / 360);

		return degrees;
	}
	public static float ClampRadians(float radians)
	{
		if (radians < 0)
			radians += 2 * Mathf.PI * Mathf.CeilToInt(radians / (-2 * Mathf.PI));

		if (radians > 2 * Mathf.PI)
			radians -= 2 * Mathf.PI * Mathf.FloorToInt(radians / (2 * Mathf.PI));

		return radians;
	}
	public static Vector3 GetRandomVectorAtDistance(float distance, int sign)
	{
		float angle = UnityEngine.Random.Range(0f, 2f * Mathf.PI);
		// A point on a circle of the given radius around the origin; sign multiplies both
		// coordinates.
		return new Vector3(distance * sign * Mathf.Cos(angle), distance * sign * Mathf.Sin(angle), 0);
	}
	public static bool IsOutsideAngle(Vector3 origin, Vector3 target, Vector3 centralVector)
    {
		Vector3 toTarget = target - origin;
		// With a 90 degree limit, true means the target lies behind the plane perpendicular to
		// centralVector at origin.
		return IsOutsideAngle(toTarget, centralVector, 90.0f);
	}
	public static bool IsOutsideAngle(Vector3 toTarget, Vector3 centralVector, float angle)
	{
		toTarget.Normalize();
		centralVector.Normalize();
		float cosAngle = Vector3.Dot(toTarget, centralVector);

		// Compares the angle between the two directions with the limit given in degrees.
		return (Mathf.Acos(cosAngle) > (Mathf.Deg2Rad * angle));
	}
	public static Vector3 GetNearestPointOnLineSegment(Vector3 point, Vector3 lineStart, Vector3 lineDirection)
	{
		// Projects onto the whole line with no clamp to the ends; lineDirection must be unit
		// length for the result to land on the line correctly.
		float line_length = Vector3.Dot(lineDirection, point - lineStart);

		return lineStart + (lineDirection * line_length);
	}
	public static bool IsOtherPointCloser(Vector3 p1, Vector3 middlePoint, Vector3 p2, out bool firstIsCloser)
	{
        float d2 = (p2 - middlePoint).sqrMagnitude;
        float d1 = (p1 - middlePoint).sqrMagnitude;
        float d3 = (p1 - p2).sqrMagnitude;

        // Squared distances order the same as distances. Example: middle at 0, p2 at 10, p1 at 4
        // gives d1 16, d2 100, d3 36, so the result is true and firstIsCloser is true.
        firstIsCloser = (d1 < d3);

        return (d1 <= d2 && d3 <= d2);
	}
	public static float FindPercentageAtPoint(Vector3 p1, Vector3 middlePoint, Vector3 p2)
	{
        float d2 = (p2 - middlePoint).magnitude;
        float d1 = (p1 - middlePoint).magnitude;

        // Ratio of the two distances from middlePoint; p1 at 4 and p2 at 10 give 0.4.
        return d1 / d2;
	}
	/// <summary>
	/// Offset of a slot in a tube formation seen end-on, a hollow ring in the XY plane: six slots
	/// per ring, 60 degrees apart, the n-th ring n times distance out. For example, slot 7 sits at
	/// 60 degrees on the second ring.
	/// </summary>
	public static Vector3 ComputeTubeOffset(float distance, int orderInFormation)
	{
		int ring = 1 + orderInFormation / 6;
		float angle = (Mathf.PI / 3.0f) * (orderInFormation % 6);
		return (ring * distance) * new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0);
	}
}
