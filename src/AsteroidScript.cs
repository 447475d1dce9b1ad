/*
 * Each frame, an asteroid the gameplay camera cannot see calls MakeDisappear on its
 * DamageTakerScript when no home planet exists or MathHelpers.IsOutsideAngle returns true.
 */
using UnityEngine;

public class AsteroidScript : MonoBehaviour
{
	void Update()
	{
		if (!GamePlayCamera.Instance.IsVisible(collider))
		{
            if (PlayerHomePlanetScript.Instance == null
                || (MathHelpers.IsOutsideAngle(transform.position, PlayerHomePlanetScript.Instance.transform.position, rigidbody.velocity)))
            {
                DamageTakerScript damageTaker = GetComponent<DamageTakerScript>();
                damageTaker.MakeDisappear();
            }
		}
	}
}
