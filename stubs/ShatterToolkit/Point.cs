// A plain stand-in for the Shatter Toolkit's Point, written for this project: a hull vertex
// position (Edge reads it).
using UnityEngine;

public class Point
{
    public Vector3 position;
}
