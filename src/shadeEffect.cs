/*
 * Renders each frame through a material built from shadeShader, then reads the result back and
 * writes it as a PNG to shade.png in the working directory, overwriting it every frame. The
 * material is static and shared by all instances, destroyed on disable and rebuilt on next use.
 */
using UnityEngine;

[ExecuteInEditMode]
public class shadeEffect : MonoBehaviour {

	public Shader shadeShader;
	
	private static Material m_Material;
	protected Material material
	{
		get{
			if (m_Material == null){
				m_Material = new Material(shadeShader);
				m_Material.hideFlags = HideFlags.HideAndDontSave;
			}
			return m_Material;
		}
	}

	protected void OnDisable()
	{
		if(m_Material)
		{
			DestroyImmediate(m_Material);
		}
	}
	
	protected void Start()
	{			
		if(!SystemInfo.supportsImageEffects)
		{			
				enabled = false;
				return;
			
		}				
		
		if(!shadeShader || !material.shader.isSupported)		
		{			
			enabled = false; 			
			return;
		}				
	}
		
	void OnRenderImage(RenderTexture source, RenderTexture destination) 
	{
		Graphics.Blit(source, destination, material);
		// The previous active target is saved because ReadPixels reads from RenderTexture.active,
		// and it is restored afterwards.
		RenderTexture temp = RenderTexture.active;
		RenderTexture.active = destination;
		// Sized from the source: the destination is null when the camera draws to the screen.
		Texture2D frame = new Texture2D (source.width, source.height);
		frame.ReadPixels (new Rect (0, 0, frame.width, frame.height), 0, 0);
		byte[] bytes = frame.EncodeToPNG ();
		System.IO.File.WriteAllBytes ("shade.png", bytes);
		DestroyImmediate (frame);
		RenderTexture.active = temp;
	}
}
