/*
 * Holds two points, a spare index slot, and the unnormalized vector running from point0 to point1.
 */
using UnityEngine;

public class Edge
{
    public int index;
    public Point point0;
    public Point point1;
    public Vector3 direction;

    public Edge(Point point0, Point point1)
    {
        this.point0 = point0;
        this.point1 = point1;

        this.direction = point1.position - point0.position;
    }
}
