/*
 * Follows the same path as the twirl filter. It differs only in the shader assigned and in a
 * default radius of 0.4 on each axis instead of 0.3.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Displacement/Vortex")]
public class VortexEffect : ImageEffectBase {
	public Vector2  radius = new Vector2(0.4f,0.4f);
	public float    angle = 50;
	public Vector2  center = new Vector2(0.5f,0.5f);

	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		ImageEffects.RenderDistortion (material, source, destination, angle, center, radius);
	}
}
