/*
 * Places a radar dot between the home planet's edge and the radar rim, according to how far
 * m_enemy is from the planet, and drives its shader flash from closeness. FixedUpdate moves the
 * dot, and Update pushes the flash value computed there to the material.
 */
using UnityEngine;

public class RadarDotScript : MonoBehaviour
{
	public GameObject m_enemy;
	
    private float m_alphaValue = 0.0f;
    
    private float m_factorFromPlayer;
    
    private float m_planetRadius;
    private float m_radarSpan;
    
    private Vector3 m_position = Vector3.zero;
    
	public float FactorFromPlayer
	{
		get {return m_factorFromPlayer;}
	}
	
    private void FixedUpdate()
    {
        transform.position = GetPosition();
    }

    private void Start()
    {
        // Without a planet, radius and span stay 0.
        if (PlayerHomePlanetScript.Instance == null)
        {
            return;
        }
        
        m_planetRadius = (PlayerHomePlanetScript.Instance.GetBoundingRadiusSize() + 10.0f);    // +10 to take account of origin of radar UI
        
        m_radarSpan = (RadarControlScript.Instance.GetRadarRadius() - m_planetRadius);    // take account of origin of radar UI
    }
    
    private void Update()
    {
		renderer.material.SetFloat(GameConstants.STRING_SHADER_KEY_FLASH, m_alphaValue);
		// Time is passed as 0 when the flash is nearly off.
		renderer.material.SetFloat(GameConstants.STRING_SHADER_KEY_TIME, ((m_alphaValue < 0.05f) ? 0 : Time.time));
    }
    
    private Vector3 GetPosition()
    {
        // Keeps the last position, initially zero, when the enemy or a live planet is missing.
        if (m_enemy == null || PlayerHomePlanetScript.Instance == null || !PlayerHomePlanetScript.Instance.PlanetIsAlive())
        {
            return m_position;
        }
        
        Vector3 direction = (m_enemy.transform.position - PlayerHomePlanetScript.Instance.transform.position);

        float distanceFromPlayer = direction.magnitude;
        
        direction.Normalize();
        direction *= 0.95f; // used to compensate rendering artifacts
        
        distanceFromPlayer -= m_planetRadius;
        distanceFromPlayer = Mathf.Max(0, distanceFromPlayer);
        
        // Distance beyond the planet edge maps to 0..1 over 350 units and is then squared, so 175
        // gives 0.25. Alpha rises linearly inside 250 units, so 175 gives 0.3.
        m_factorFromPlayer = ((distanceFromPlayer > 350f) ? 1f : (distanceFromPlayer / 350f));
		m_factorFromPlayer *= m_factorFromPlayer;
        m_alphaValue = ((distanceFromPlayer < 250f) ? ((250f - distanceFromPlayer) / 250f) : 0f);

        m_position = (PlayerHomePlanetScript.Instance.transform.position + ((m_factorFromPlayer * m_radarSpan + m_planetRadius) * direction));
        
        return m_position;
    }
}
