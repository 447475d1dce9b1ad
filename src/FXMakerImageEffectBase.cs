using UnityEngine;

[RequireComponent (typeof(Camera))]
[AddComponentMenu("")]
public class FXMakerImageEffectBase : MonoBehaviour 
{
	public Shader shader;
    private Material m_Material;

	// Called when start
	protected void Start()
	{
		// Disable the image effect if the shader can't
		// run on the users graphics card
		if (!SystemInfo.supportsImageEffects) 
		{
			enabled = false;
			return;
		}

		// Disable if we don't support image effects
		if ( shader == null || !shader.isSupported )
			enabled = false;
	}

	protected Material material {	
		get	{
			if ( m_Material == null ) {
				m_Material = new Material ( shader );
				// Hidden and not saved with the scene, so OnDisable destroys it by hand and the
				// next access recreates it.
				m_Material.hideFlags = HideFlags.HideAndDontSave;
			}
			return m_Material;
		}
	}

	protected void OnDisable()
	{
		if ( m_Material )
			DestroyImmediate(m_Material);
	}
}
