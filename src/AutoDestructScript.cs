/*
 * Destroys its game object m_autoDestructTime seconds after Start.
 */
using UnityEngine;

public class AutoDestructScript : MonoBehaviour
{
    public float m_autoDestructTime;
	
    void Start()
    {
        Destroy(gameObject, m_autoDestructTime);
    }
}
