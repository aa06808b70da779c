/*
 * Draws a smoothed frames-per-second reading in the upper-left corner from a frame-time average
 * kept in Update.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
	float deltaTime = 0.0f;
	
	void Update()
	{
		// Moves a tenth of the way toward each new frame time: average 0.02 and frame 0.03 give
		// 0.021.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}
	
	void OnGUI()
	{
		int w = Screen.width, h = Screen.height;
		GUIStyle style = new GUIStyle();
		
		Rect rect = new Rect(0, 0, w, h * 10 / 100);
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = h * 10 / 100;
		style.normal.textColor = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		string scale = GlobalData.screenScale.ToString();
		string delay = GlobalData.inputDelay.ToString();
		string text = "fps: " + fps;
		GUI.Label(rect, text, style);
	}
}
