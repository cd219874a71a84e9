/*
 * Checks connectivity in a coroutine: it requests a fixed web page through WWW and, once the
 * request finishes, calls the callback with false on error, otherwise true.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using System.Collections.Generic;

namespace SolraVio
{
	public class Tools2
	{
		public Tools2() {}

		//	Checked Internet connection by connect to GOOGLE.
		public static IEnumerator IECheckInternetConnection(System.Action<bool> action){
			WWW www = new WWW("http://google.com");
			yield return www;
			if (www.error != null) { 
				action(false);
			} else {
				action(true);
			}
		}	//	IEnumerator IECheckInternetConnection()
	}
}
