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
	/// Losing focus or pausing counts as leaving the app; coming back does not clear it, so the
	/// check after one second still sees that the app was left. Each press starts it clear.
	/// </summary>
	void OnApplicationFocus(bool hasFocus)
	{
		isAppLeft = isAppLeft || !hasFocus;
	}

	void OnApplicationPause(bool inIsPause)
	{
		isAppLeft = isAppLeft || inIsPause;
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
		isAppLeft = false;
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
