/*
 * Shared base for the camera filters: Start switches the component off when the device or the
 * shader cannot run it. The material is built from the shader on first use, and is destroyed
 * whenever the component is disabled.
 */
using UnityEngine;

[AddComponentMenu("")] 
[RequireComponent (typeof(Camera))]
public class ImageEffectBase : MonoBehaviour
{
	public Shader shader;

    // Called when start
	protected virtual void Start () {
        // Disable if we don't support image effects
        if (!SystemInfo.supportsImageEffects) {
            enabled = false;
            return;
        }

        // Disable the image effect if the shader can't
        // run on the users graphics card
        if (!shader || !shader.isSupported)
            enabled = false;
    }

    private Material m_Material;
    protected Material material {
        get	{
            // Unity reports a destroyed material as null, so the material is rebuilt on the next
            // access after OnDisable.
            if (m_Material == null) {
                m_Material = new Material(shader);
                m_Material.hideFlags = HideFlags.HideAndDontSave;
            }
            return m_Material;
        }
    }

    protected virtual void OnDisable() {
        if( m_Material ) {
            DestroyImmediate( m_Material );
        }
    }
}
