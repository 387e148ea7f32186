using UnityEngine;

/// <summary>
/// Camera image effect, also active in edit mode, that copies each rendered frame to the
/// destination through the inherited material, with textureRamp bound as _RampTex.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu ("Image Effects/Color Adjustments/Color Correction (Ramp)")]
public class ColorCorrectionEffect : ImageEffectBase
{
	public UnityEngine.Texture  textureRamp;

	// Called by camera to apply image effect
	void OnRenderImage (UnityEngine.RenderTexture source, UnityEngine.RenderTexture destination) {
        material.SetTexture ("_RampTex", textureRamp);
        UnityEngine.Graphics.Blit (source, destination, material);
	}
}
