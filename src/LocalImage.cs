/*
 * Swaps a UI Image's sprite to match the loaded language, once in Start and again on every
 * language change, and unsubscribes on destroy.
 */
using UnityEngine;
using System;
using SmartLocalization;
using UnityEngine.UI;

namespace SolraVio
{
	public class LocalImage : MonoBehaviour {

		public LanguageImage[] languageImgs;

		Image img;

		void Awake() {
			img = GetComponent<Image> ();
			if (img == null) {
				Debug.LogError ("Images is null in object: " + this.transform.name);
			}
		}

		void Start () {
			var languageManager = LanguageManager.Instance;

			languageManager.OnChangeLanguage += OnChangeLanguage;
			OnChangeLanguage (languageManager);
		}

		void OnDestroy ()
		{
			if (LanguageManager.HasInstance) {
				LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
			}
		}

		private void OnChangeLanguage (LanguageManager languageManager) {
			bool isSetNotDefault = false;
			foreach (var item in languageImgs) {

				// The first entry whose code name equals the culture's languageCode wins.
				if (item.langCode.ToString() == languageManager.CurrentlyLoadedCulture.languageCode) {
					isSetNotDefault = true;
					img.sprite = item.pic;
					break;
				}
			}
			if (!isSetNotDefault) {
				// When nothing matches, the first entry is used, so languageImgs needs at least
				// one element.
				img.sprite = languageImgs [0].pic;
			}
		}

		
		[Serializable]
		public class LanguageImage {
			public LanguageCode langCode;
			public Sprite pic;
		}
	}	//	public class LocalImage : MonoBehaviour
}
