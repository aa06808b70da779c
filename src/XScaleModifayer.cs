/*
 * Uniformly scales the object so its bounds width becomes XMaxSize percent of screen width, in
 * Awake and, unless calulateStartOnly, each physics step.
 */
using UnityEngine;

public class XScaleModifayer : MonoBehaviour
{
    public float XMaxSize = 10;
	public bool scaleDownOnly;
	public bool calulateStartOnly;
		
    void Awake()
    {
        Calculate();
    }
	
	void FixedUpdate()
	{
		if (!calulateStartOnly)
		{
			Calculate();
		}
	}
	
	public void Calculate()
	{
		Rect bounds = PreviewScreenUtil.getObjectBounds(gameObject);
		// Screen width 1000 with XMaxSize 10 gives 100; bounds width 50 doubles the scale.
		float sz = (Screen.width / 100f) * XMaxSize;
		
		if (bounds.width < sz && scaleDownOnly) return;
		
		float scale = sz / bounds.width;
		transform.localScale = transform.localScale * scale;
	}
}
