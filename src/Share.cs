using UnityEngine;
using System.Collections;

public class Share : MonoBehaviour
{
  const string TWITTER_ADDRESS = "http://twitter.com/intent/tweet";
  const string TWEET_LANGUAGE = "en";
  public bool toTwitter = false;
  public bool toFacebook = false;

  bool isAppLeft;
  bool capture = false;

	// Use this for initialization
	void Start ()
  {
	
	}
	
	// Update is called once per frame
	void Update ()
  {
	
	}


  /// <summary>
  /// Losing focus or pausing sets the flag to show the app was left; coming back leaves it set.
  /// Each press starts it clear.
  /// </summary>
  void OnApplicationFocus(bool hasFocus)
  {
      isAppLeft = isAppLeft || !hasFocus;
  }
    
  void OnApplicationPause( bool inIsPause )
  {
      isAppLeft = isAppLeft || inIsPause;
  }
  /// <summary>
  /// Tries the native app link first. If the app was not left within a second, it opens the web
  /// page.
  /// </summary>
  IEnumerator OpenFacebook()
  {
      Application.OpenURL("fb://profile/PAGE_ID");
      yield return new WaitForSeconds(1f);

      if(isAppLeft)
      {
          isAppLeft = false;
      }
      else
      {
          Application.OpenURL("http://www.facebook.com/ExampleStudio");
      }
  }

  /// <summary>
  /// Same as OpenFacebook: try the app first, then fall back to the web intent after a second.
  /// </summary>
  IEnumerator OpenTwitter()
  {
    Application.OpenURL("twitter:///post?message="+WWW.EscapeURL("lol")+"&lang="+WWW.EscapeURL(TWEET_LANGUAGE));
    yield return new WaitForSeconds(1f);

    if(isAppLeft)
    {
        isAppLeft = false;
    }
    else
    {
        Application.OpenURL(TWITTER_ADDRESS + "?text=" + WWW.EscapeURL("llol") + "&lang=" + WWW.EscapeURL(TWEET_LANGUAGE));
    }
  }

  void OnPostRender ()
  {
    if (capture == true) 
    {
      capture = false;
    }
  }


    void OnMouseDown()
    {
      isAppLeft = false;
      if (toFacebook)
      {
       // The flag is cleared by the next post-render.
       capture = true;
       StartCoroutine("OpenFacebook");
      }

      if (toTwitter)
      {
       capture = true;
       StartCoroutine("OpenTwitter");
      }
    }
}
