using UnityEngine;

/// <summary>
/// Blanks the camera for a set number of frames, then restores the saved settings.
/// </summary>
public class MissFrame : MonoBehaviour {

    private uint missedFrames;
    private CameraClearFlags clearFlag;
    private int cullingMask;
    private uint missCount;
    private bool missing;

    private Color clearColor;

	// Use this for initialization
	void Start () {
		missing = false;
		clearFlag = Camera.main.clearFlags;
		cullingMask = Camera.main.cullingMask;
		clearColor = Camera.main.backgroundColor;
	}

	//clearing will make the screen always white, instead of the same color as the background
	public void Miss(uint missFrameCount, bool clearing = false)
	{
		missing = true;
		missedFrames = 0;
		missCount = missFrameCount;
		// ClearFlags.Nothing with an empty mask keeps the last frame on screen.
		Camera.main.clearFlags = CameraClearFlags.Nothing;
		Camera.main.cullingMask = 0;
		if(clearing)
		{
			Camera.main.clearFlags = CameraClearFlags.SolidColor;
			Camera.main.backgroundColor = new Color(1,1,1,1);
		}
	}
	
    // Update is called once per frame
    void Update () {
	
        if(missing)
        {
            missedFrames++;
            if(missedFrames == missCount)
            {
                missing = false;
                Camera.main.clearFlags = clearFlag;
                Camera.main.cullingMask = cullingMask;
                Camera.main.backgroundColor = clearColor;
            }
        }

    }
}
