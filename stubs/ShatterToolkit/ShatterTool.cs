// A plain stand-in for the Shatter Toolkit's ShatterTool, written for this project: no mesh is cut.
// A split clones the object once for each side of each plane, nudges each piece a quarter unit to
// its side, sends "PostSplit" with the new pieces to the object, then destroys the object. It sends
// "PreSplit" with the planes first, and an object splits only once (later requests in the same frame,
// before its destruction, do nothing). Shatter does nothing to the last generation.
using System.Collections.Generic;
using UnityEngine;

public class ShatterTool : MonoBehaviour
{
    /// <summary>1 for an original object; each split gives its pieces the next generation.</summary>
    public int Generation = 1;

    /// <summary>Pieces of this generation split no further.</summary>
    public int GenerationLimit = 3;

    public bool IsLastGeneration
    {
        get { return Generation >= GenerationLimit; }
    }

    private bool isIntact = true;

    public Vector3 Center
    {
        get { return transform.position; }
    }

    /// <summary>Splits the object with one plane of random direction through the point, unless it is
    /// the last generation.</summary>
    public void Shatter(Vector3 point)
    {
        if (IsLastGeneration)
        {
            return;
        }
        Split(new Plane[] { new Plane(Random.onUnitSphere, point) });
    }

    public void Split(Plane[] planes)
    {
        if (!isIntact || planes == null || planes.Length == 0)
        {
            return;
        }
        isIntact = false;
        SendMessage("PreSplit", planes, SendMessageOptions.DontRequireReceiver);

        // Each plane doubles the pieces: one on its front side, one on its back side.
        List<Vector3> offsets = new List<Vector3> { Vector3.zero };
        foreach (Plane plane in planes)
        {
            List<Vector3> split = new List<Vector3>();
            foreach (Vector3 offset in offsets)
            {
                split.Add(offset + 0.25f * plane.normal);
                split.Add(offset - 0.25f * plane.normal);
            }
            offsets = split;
        }

        GameObject[] pieces = new GameObject[offsets.Count];
        for (int i = 0; i < offsets.Count; i++)
        {
            pieces[i] = (GameObject)Instantiate(gameObject, transform.position + offsets[i], transform.rotation);
            pieces[i].GetComponent<ShatterTool>().Generation = Generation + 1;
        }

        SendMessage("PostSplit", pieces, SendMessageOptions.DontRequireReceiver);
        Destroy(gameObject);
    }

    // The messages the toolkit's samples send (MouseShatter, ShatterOnCollision, ShatterTask, MouseSplit).
    public void ShatterWorld(Vector3 point)
    {
        Shatter(point);
    }

    public void ShatterPlanar(Plane[] planes)
    {
        Split(planes);
    }
}
