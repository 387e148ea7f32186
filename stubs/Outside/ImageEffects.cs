// Stand-in for the outside image-effect helper ImageEffects (standard assets), written from its callers
// here (TwirlEffect, VortexEffect): a distortion sets its values on the material and blits through it.
using UnityEngine;

public static class ImageEffects
{
    public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius)
    {
        material.SetFloat("_Angle", angle * Mathf.Deg2Rad);
        material.SetVector("_CenterRadius", new Vector4(center.x, center.y, radius.x, radius.y));
        Graphics.Blit(source, destination, material);
    }
}
