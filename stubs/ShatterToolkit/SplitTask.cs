// A plain stand-in for the Shatter Toolkit's SplitTask, written for this project: when run, it
// asks the object to split along the planes ("ShatterPlanar", as MouseSplit sends it directly).
using UnityEngine;

public class SplitTask : IShatterTask
{
    private GameObject gameObject;
    private Plane[] planes;

    public SplitTask(GameObject gameObject, Plane[] planes)
    {
        this.gameObject = gameObject;
        this.planes = planes;
    }

    public void Run()
    {
        // Skips the task if the object has been destroyed since it was queued.
        if (gameObject)
        {
            gameObject.SendMessage("ShatterPlanar", planes, SendMessageOptions.DontRequireReceiver);
        }
    }
}
