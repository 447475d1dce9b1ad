/*
 * Tests whether a point lies within a triangle, judged by its projection onto the triangle's
 * plane, by checking that the cross product of each corner pair, seen from the point, faces the
 * triangle normal. Collinear corners return false, and points on an edge count as inside.
 */
using UnityEngine;

public static class Tools
{
    public static bool IsPointInsideTriangle(ref Vector3 point, ref Vector3 triangle0, ref Vector3 triangle1, ref Vector3 triangle2)
    {
        // get normal of triangle
        Vector3 triangleNormal = Vector3.Cross(triangle1 - triangle0, triangle2 - triangle0);
        return IsPointInsideTriangle(ref point, ref triangle0, ref triangle1, ref triangle2, ref triangleNormal);
    }

    /// <summary>
    /// The normal must follow the corner winding; a reversed one makes interior points fail.
    /// </summary>
    public static bool IsPointInsideTriangle(ref Vector3 point, ref Vector3 triangle0, ref Vector3 triangle1, ref Vector3 triangle2, ref Vector3 triangleNormal)
    {
        // check if triangle is actually a triangle (not a line)
        if (Vector3.Cross(triangle1 - triangle0, triangle2 - triangle0) == Vector3.zero)
        {
            // triangle is a line
            return false;
        }

        Vector3 d0 = triangle0 - point;
        Vector3 d1 = triangle1 - point;
        Vector3 d2 = triangle2 - point;

        // Example: corners (0,0,0),(1,0,0),(0,1,0), normal (0,0,1), point (2,0,0) gives
        // cross(d1,d2).z = -1, so it is rejected.
        if (Vector3.Dot(Vector3.Cross(d0, d1), triangleNormal) < 0.0f ||
            Vector3.Dot(Vector3.Cross(d1, d2), triangleNormal) < 0.0f ||
            Vector3.Dot(Vector3.Cross(d2, d0), triangleNormal) < 0.0f)
        {
            return false;
        }

        return true;
    }
}
