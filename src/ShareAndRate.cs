/*
 * Opens Android's share sheet through JNI calls, with an optional picture, subject and text.
 * Sharing runs as a coroutine that waits for the end of the frame before building the intent.
 * RateUs opens the store page for androidID.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ShareAndRate : MonoBehaviour
{
	public string appID;
	public string androidID;

	public void OnSharingClick(string subject, string text, string picturePath)
	{
		StartCoroutine (Share (subject,text,picturePath));
	} 

	IEnumerator Share(string subject, string body, string picturePath)
	{
		yield return new WaitForEndOfFrame ();
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		// A picture path becomes a file URI stream extra and sets the MIME type to image/jpeg;
		// without one the share is plain text.
		if(!string.IsNullOrEmpty(picturePath))
		{
			AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
			AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse","file:///"+picturePath);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
			intentObject.Call<AndroidJavaObject>("setType", "image/jpeg");
		}else
		{
			intentObject.Call<AndroidJavaObject>("setType", "text/plain");
		}
		if(!string.IsNullOrEmpty(subject))
		{
			// The subject fills both the subject and the title extras.
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), subject);
		}
		if(!string.IsNullOrEmpty(body))
		{
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);
		}
		var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		// Wraps the intent in a chooser titled Share Via and starts it from the Unity player's
		// current activity.
		var jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");   
		currentActivity.Call("startActivity", jChooser);
	}

	public void RateUs()
	{
		Debug.Log ("market://details?id="+androidID);
		// Logs and opens the market: details URI built from androidID.
		Application.OpenURL("market://details?id="+androidID);
	}
}
