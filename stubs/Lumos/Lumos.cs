// Plain stand-in for the Lumos analytics plug-in: an event is logged and sent nowhere.
using UnityEngine;

public static class Lumos
{
    public static void Event(string name)
    {
        Debug.Log("Lumos.Event(\"" + name + "\")");
    }
}
