/*
 * Applies the inherited shader's material to each rendered camera frame, after passing it the ramp
 * texture and ramp offset set in the inspector.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FXMakerGrayscaleEffect : FXMakerImageEffectBase
{
    public Texture	textureRamp;
	public float	rampOffset;

    // Called by camera to apply image effect
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
		material.SetTexture(NcCoUtil.GetStringCode(), textureRamp);
		material.SetFloat(NcCoUtil.GetStringCode(), rampOffset);
		Graphics.Blit (source, destination, material);

    }
}
