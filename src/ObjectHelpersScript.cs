/*
 * Destroys its own game object when OnDoDestroy is called.
 */
using UnityEngine;

public class ObjectHelpersScript : MonoBehaviour
{
    private void OnDoDestroy()
    {
        Destroy(gameObject);
    }
}
