/*
 * Shares a screenshot on Android. ShareBtnPress hides both canvases and starts a coroutine that
 * waits for the frame to render, captures the screen at twice the resolution as screenshot.png,
 * and builds its path under persistentDataPath. After a short real-time wait it sends an
 * ACTION_SEND chooser with the file URI and the message built in Start. It then waits until the
 * app has focus again before restoring the gameplay canvas. isProcessing ignores repeat presses
 * until the coroutine ends; in the Editor the intent step is skipped.
 */
using System.Collections;
using UnityEngine;


public class ShareButton : MonoBehaviour
{


    private string messageToShare;



	public GameObject CanvasShareObj;
	public GameObject gameplayCanvas;
		

	private bool isProcessing;
	/// <summary>
	/// Updated by OnApplicationFocus; the coroutine waits on it after the share sheet opens.
	/// </summary>
	private bool isFocus;


    public void ShareBtnPress()
    {
        if (!isProcessing)
        {
			if (CanvasShareObj != null && gameplayCanvas != null)
			{

				// Hidden before the end-of-frame wait, so the capture leaves these canvases out.
				gameplayCanvas.SetActive(false);
				CanvasShareObj.SetActive(false);
			}

			StartCoroutine(ShareScreenshot());
        }

    }

    private IEnumerator ShareScreenshot()
    {
        isProcessing = true;
        yield return new WaitForEndOfFrame();
		ScreenCapture.CaptureScreenshot("screenshot.png", 2);
        string destination = System.IO.Path.Combine(Application.persistentDataPath, "screenshot.png");
        // Real-time waits still finish when timeScale is 0, for example while paused.
        yield return new WaitForSecondsRealtime(0.3f);

        if (!Application.isEditor)
		{
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
			AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
			AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), messageToShare);
			intentObject.Call<AndroidJavaObject>("setType", "image/jpeg");
			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, messageToShare);
			currentActivity.Call("startActivity", chooser);
			yield return new WaitForSecondsRealtime(1.0f);
		}
		// Resumes once focus returns after the share sheet closes; in the Editor it resumes when
		// the last focus event was true.
		yield return new WaitUntil(() => isFocus == true);
		
		if (CanvasShareObj != null && gameplayCanvas != null)
		{
			gameplayCanvas.SetActive(true);
			CanvasShareObj.SetActive(false);
			Invoke("ShowAd",3f);
		}
			// Cleared only after focus returns, so presses made while sharing are ignored.
			isProcessing = false;
    }

    void ShowAd()
	{
      
	}

void OnApplicationFocus(bool focus)
    {
        isFocus = focus;
    }

    public void OpenURLFunction(string URL)
    {
        Application.OpenURL(URL);
    }


    void Start()
    {
		// Built in Start, so the message contains this app's own identifier.
		messageToShare = "Download Angry Bull Arena Attack from Play-Store \n"+ "https://play.google.com/store/apps/details?id=" + Application.identifier;
    }

    public void RateUs()
    {
        // The market: scheme opens the store app directly instead of a web page.
        Application.OpenURL("market://details?id=" + Application.identifier);
    }
  
}
