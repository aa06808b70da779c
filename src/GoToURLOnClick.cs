using UnityEngine;
using System.Collections;

/// <summary>
/// Opens the studio page in the native app, falling back to the browser.
/// </summary>
public class GoToURLOnClick : MonoBehaviour {
	public bool toTwitter;
	public bool toFacebook;
	private bool isAppLeft;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Focus returning clears the flag, so only a pause still outstanding after one second counts
	/// as leaving the app.
	/// </summary>
	void OnApplicationFocus(bool isPaused)
	{
		isAppLeft = false;
	}

	void OnApplicationPause(bool inIsPause)
	{
		isAppLeft = true;
	}

	IEnumerator OpenFacebook()
	{
		Application.OpenURL("fb://profile/100000000000000");
		//simple hack, since app closes when calling url
		yield return new WaitForSeconds(1);
		// If the app was paused, the native app opened, so the web fallback is skipped.
		if (isAppLeft)
		{
			isAppLeft = false;
		}
		else
		{
			Application.OpenURL("http://www.facebook.com/ExampleStudio");
		}
	}

	IEnumerator OpenTwitter()
	{
		Application.OpenURL("twitter:///user?screen_name=ExampleStudio");
		//simple hack, since app closes when calling url
		yield return new WaitForSeconds(1);
		if (isAppLeft)
		{
			isAppLeft = false;
		}
		else
		{
			Application.OpenURL("http://www.twitter.com/ExampleStudio");
		}
	}

	void OnMouseDown()
	{
		if (toFacebook)
		{
			StartCoroutine("OpenFacebook");
		}
		if(toTwitter)
		{
			StartCoroutine("OpenTwitter");
		}
	}
}
