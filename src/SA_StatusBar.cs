/*
 * Mirrors text into a title and a shadow TextMesh; the static text property finds a scene instance
 * on each call, returning empty or ignoring writes when there is none.
 */
using UnityEngine;

public class SA_StatusBar : MonoBehaviour {
	public TextMesh title;
	public TextMesh shadow;
	
	public void SetText(string text) {
		title.text = text;
		shadow.text = text;
	}
	
	public static string text {
		get {
			SA_StatusBar statusBar = Object.FindObjectOfType<SA_StatusBar>();
			if(statusBar == null) return string.Empty;
			return statusBar.title.text;
		}
		set {
			SA_StatusBar statusBar = Object.FindObjectOfType<SA_StatusBar>();
			if(statusBar == null) return;
			statusBar.SetText(value);
		}
	}
}
