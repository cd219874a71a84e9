/*
 * Moves a UI Text's anchored position and sets its alignment for each language. The current
 * language is applied in Start and again on each change, and languageDefault is used when no entry
 * matches the loaded culture.
 */
using UnityEngine;
using System;
using SmartLocalization;
using UnityEngine.UI;

namespace SolraVio
{
	public class LocalSwitcher : MonoBehaviour {
		//	Anchor position specific for different language
		Text txt;
		RectTransform rectTrans;

		[SerializeField]
		LanguageSwitch languageDefault;
		[SerializeField]
		LanguageSwitch[] languageSwitch;

		
		#region MonoBehavior
		void Awake() {
			txt = GetComponent<Text> ();
			rectTrans = GetComponent<RectTransform> ();
		}


		void Start ()
		{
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
		#endregion


		#region Events
		/// <summary>
		/// The first entry whose LangCode name equals the culture's languageCode text is applied,
		/// and the search stops there.
		/// </summary>
		private void OnChangeLanguage (LanguageManager languageManager)
		{
			bool isSetNotDefault = false;

			foreach (var item in languageSwitch) {
				if (item.LangCode.ToString () == languageManager.CurrentlyLoadedCulture.languageCode) {
					isSetNotDefault = true;
					SetObj (item);
					break;
				}
			}

			if (!isSetNotDefault) {
				SetObj (languageDefault);
			}
		}
		#endregion


		#region Functions
		/// <summary>
		/// Needs the Text and RectTransform that Awake looks up; both values come from the same
		/// entry.
		/// </summary>
		void SetObj(LanguageSwitch item) {
			rectTrans.anchoredPosition = item.AnchorPos;
			txt.alignment = item.TxtAlignment;
		}
		#endregion


		#region Classes
		/// <summary>
		/// Inspector data for one language: the code to match, the anchored position and the text
		/// alignment.
		/// </summary>
		[Serializable]
		public class LanguageSwitch {
			[SerializeField]
			private LanguageCode langCode;
			[SerializeField]
			private Vector2 anchorPos;
			[SerializeField]
			private TextAnchor txtAlign;


			public LanguageCode LangCode { get { return langCode; } }
			public Vector2 AnchorPos { get { return anchorPos; } }
			public TextAnchor TxtAlignment { get { return txtAlign; } }
		}
		#endregion

	}	//	public class LocalSwitcher : MonoBehaviour
}
