/*
 * Base for camera image effects: Start disables the component when image effects or render
 * textures are unsupported, and subclasses get shader materials from CheckShaderAndCreateMaterial.
 */
using UnityEngine;
[ExecuteInEditMode]
[RequireComponent (typeof(Camera))]
public class PostEffectsBase : MonoBehaviour
{
	
	protected void CheckResources ()
	{
		if (!CheckSupport ()) {
			NotSupport ();
		}

	}
	
	protected bool CheckSupport ()
	{
		if (!SystemInfo.supportsImageEffects || !SystemInfo.supportsRenderTextures) {
			return false;
		}
		
		return true;
	}
	
	
	protected void NotSupport ()
	{
		enabled = false;
	}
	
	
	void Start ()
	{
		CheckResources ();
	}
	
	protected Material CheckShaderAndCreateMaterial (Shader shader, Material material)
	{
		if (shader == null) {
			return null;
		}
		
		// An existing material already using this supported shader is returned as is rather than
		// rebuilt.
		if (shader.isSupported && material && material.shader == shader)
			return material;
		
		if (!shader.isSupported) {
			return null;
		}
		else {
			material = new Material (shader);
			material.hideFlags = HideFlags.DontSave;
			if (material)
				return material;
			else
				return null;
		}
	}
}
