/*
 * Applies a full-screen post effect. Update copies the public centres, grain offset, shock and RGB
 * displacement into a material built from effectShader. OnRenderImage draws the frame through that
 * material into a temporary texture sized by GlobalData.screenScale, then copies it to the
 * destination. Shock and Shatter let other code set the shock and displacement values. Start turns
 * the component off when image effects, effectShader or shadeShader are unsupported.
 */
using UnityEngine;

[ExecuteInEditMode]
public class effects : MonoBehaviour {

	public Shader effectShader;
	public Texture noiseTex;

	public Vector2 center = new Vector2(.5f, .5f);
	public Vector2 center2 = new Vector2(10f, 10f);
	public Vector2 grainD = new Vector2(0, 0);

	public float scale = 1.0f;

	/// <summary>
	/// Static, so every instance shares one material; disabling any instance destroys it, and the
	/// getter builds a new one on next access because a destroyed object compares equal to null.
	/// </summary>
	private static Material m_Material;
	
	public Shader shadeShader;
	
	public float shockRadius;
	public Vector2 shockCenter = new Vector2(.5f, .5f);
	public float shockMag;

	public float rgbDisplace;
	
	protected Material material
	{
		get{
			if (m_Material == null){
				m_Material = new Material(effectShader);
				m_Material.hideFlags = HideFlags.HideAndDontSave;
				m_Material.SetTexture("_NoiseTex", noiseTex);
			}
			return m_Material;
		}
	}

	private static Material m_Material2;
	protected Material material2
	{
		get{
			if (m_Material2 == null){
				m_Material2 = new Material(shadeShader);
				m_Material2.hideFlags = HideFlags.HideAndDontSave;
			}
			return m_Material2;
		}
	}
	protected void OnDisable()
	{
		if(m_Material)
		{
			DestroyImmediate(m_Material);
		}
		if(m_Material2)
		{
			DestroyImmediate(m_Material2);
		}
	}

	void Awake(){
		// orthographicSize is half the view height, so this fixes the half-width at 4.2666 units;
		// at a 16:9 aspect the size is 2.4.
		Camera.main.orthographicSize = 4.2666f / Camera.main.aspect;
	}
	
	protected void Start()
	{			
		if(!SystemInfo.supportsImageEffects)
		{			
				enabled = false;
				return;
			
		}		
		
		if(!effectShader || !material.shader.isSupported)		
		{			
			enabled = false; 			
			return;
		}

		if (!shadeShader || !material2.shader.isSupported){
				enabled = false;
				return;
		}		
	}

	public void Shock(Vector2 center, float radius, float mag){
		shockCenter = center;
		shockRadius = radius;
		shockMag = mag;
	}

	public void Shatter(float displacement){
		// For example, a displacement of 70 gives 0.5.
		rgbDisplace = displacement / 140f;
	}
	
	private void Update(){
		material.SetFloat("_CenterX", center.x);
		material.SetFloat("_CenterY", center.y);
		material.SetFloat("_CenterX2", center2.x);
		material.SetFloat("_CenterY2", center2.y);
		
		// These override the values just set, with y flipped: 0.2 becomes 0.8 and 0.5 stays 0.5.
		material.SetFloat("_CenterX", center.x);
		material.SetFloat("_CenterY", -center.y + 1);
		material.SetFloat("_CenterX2", center2.x);
		material.SetFloat("_CenterY2", -center2.y + 1);
		
		material.SetFloat ("_GrainDisplacementX", grainD.x);
		material.SetFloat ("_GrainDisplacementY", grainD.y);
		
		material.SetFloat("_ShockRadius", shockRadius);
		// The 65% scaling happens only when sending, so shockMag keeps the value given to Shock.
		material.SetFloat("_ShockMag", shockMag * 0.65f);
		material.SetFloat("_ShockCenterX", shockCenter.x);
		material.SetFloat ("_ShockCenterY", -shockCenter.y + 1);
		
		material.SetFloat ("_RGBDisplace", rgbDisplace);
	}

	void OnRenderImage(RenderTexture source, RenderTexture destination) 
	{
		if (!enabled){
			Graphics.Blit(source, destination);
			return;
		}
		
		// A screenScale below 1 renders at lower resolution; for example, 0.5 halves each side
		// before the copy to the destination.
		RenderTexture temp = RenderTexture.GetTemporary((int)(source.width * GlobalData.screenScale), 
                                                         (int)(source.height * GlobalData.screenScale));
		Graphics.Blit(source, temp, material);
		Graphics.Blit(temp, destination);
		RenderTexture.ReleaseTemporary (temp);
	}
}
