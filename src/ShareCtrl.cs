/*
 * Shares an image together with text. The Android path is a coroutine: it saves the static
 * androidImg as a PNG file and sends it, with the text, through an Android ACTION_SEND intent
 * started from Unity's current activity. androidImg must be set before the coroutine runs, and
 * pathImg before the iOS call. The iOS call passes pathImg to ShareIOS, which only writes a log
 * message.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

namespace SolraVio
{
	/*
	 * Sharing a Screenshot with text on Android
	 */

	public class ShareCtrl
	{
		public static string pathImg;
		public static Texture2D androidImg;

		public static void ShareImageWithTextIOS(string text, string url)
		{
			ShareIOS(text, pathImg, url);
		}

		public static IEnumerator IEShareAndroid(string shareText, string url)
		{
			// The coroutine has to be started with StartCoroutine; waiting for the end of the
			// frame makes the PNG encoding happen after that frame has been rendered.
			yield return new WaitForEndOfFrame();

			byte[] bytes = androidImg.EncodeToPNG();
			// Every share writes to the same file name in persistentDataPath, so each call
			// overwrites the previous image.
			string path = Application.persistentDataPath + "/MyImage.png";
			File.WriteAllBytes(path, bytes);

			AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
			AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");

			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
			intentObject.Call<AndroidJavaObject>("setType", "image/*");
			// The share text and the url are joined with no separator, so a space or newline must
			// be part of one of the two arguments.
			intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), shareText + url);

			AndroidJavaClass uriClass = new AndroidJavaClass ("android.net.Uri");
			AndroidJavaClass fileClass = new AndroidJavaClass ("java.io.File");

			AndroidJavaObject fileObject = new AndroidJavaObject ("java.io.File", path);
			AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject> ("fromFile", fileObject);

			bool fileExist = fileObject.Call<bool> ("exists");
			Debug.Log ("File exist : " + fileExist);

			// The image stream is attached only if the file is found, so if the write failed the
			// intent still goes out with just the text.
			if (fileExist) {
				intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_STREAM"), uriObject);
			}
			
			AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");

			currentActivity.Call ("startActivity", intentObject);
		}

		/// <param name="subject">Subject.</param> optional
		static void ShareIOS (string shareText, string imagePath, string url, string subject = "")
		{
			Debug.Log ("No sharing set up for this platform.");
		}
	}
}
