/*
 * Applies a per-language font, font size, scale and rect size to a UI Text. Awake caches the Text
 * and RectTransform. Start subscribes to the language manager's change event and applies the
 * current language at once, and OnDestroy unsubscribes. On each change the entry whose code
 * matches the loaded culture is used, with languageDefault as the fallback.
 */
using UnityEngine;
using System;
using SmartLocalization;
using UnityEngine.UI;

namespace SolraVio
{
	public class LocalFont : MonoBehaviour
    {
        [SerializeField]
        private LanguageFont languageDefault;
        [SerializeField]
        private LanguageFont[] languageImgs;

        [Space(5)]
        private Text txt;
        private RectTransform rectTrans;


        #region MonoBehavior
        private void Awake()
        {
            txt = GetComponent<Text>();
            rectTrans = GetComponent<RectTransform>();
            if (txt == null)
            {
                Debug.LogError("Text is null in object: " + this.transform.name);
            }
        }

        private void Start()
        {
            var languageManager = LanguageManager.Instance;

            languageManager.OnChangeLanguage += OnChangeLanguage;
            // Applied right away so the text matches the language already loaded, without waiting
            // for a change.
            OnChangeLanguage(languageManager);
        }

        private void OnDestroy()
        {
            // Checked first so that teardown does not go through Instance when no manager is left.
            if (LanguageManager.HasInstance)
            {
                LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
            }
        }
        #endregion


        #region Events
        private void OnChangeLanguage(LanguageManager languageManager)
        {
            bool isSetNotDefault = false;

            foreach (var item in languageImgs)
            {
                // The enum name must equal the culture's languageCode text exactly, and the first
                // matching entry is used.
                if (item.LangCode.ToString() == languageManager.CurrentlyLoadedCulture.languageCode)
                {
                    isSetNotDefault = true;
                    SetTxt(item);
                    break;
                }
            }
            if (!isSetNotDefault)
            {
                SetTxt(languageDefault);
            }
        }
        #endregion


        #region Functions
        private void SetTxt(LanguageFont lFont)
        {
            txt.font = lFont.LangFont;
            // With best fit on, Unity sizes the text itself up to resizeTextMaxSize, so FontSize
            // sets that limit instead of fontSize.
            if (txt.resizeTextForBestFit)
            {
                txt.resizeTextMaxSize = lFont.FontSize;
            }
            else
            {
                txt.fontSize = lFont.FontSize;
            }

            txt.transform.localScale = lFont.Scale;
            rectTrans.sizeDelta = lFont.RectSize;
        }
        #endregion


        #region Classes
        /// <summary>
        /// One inspector row per language: the code to match and the font settings to apply.
        /// </summary>
        [Serializable]
        public class LanguageFont
        {
            [SerializeField]
            private LanguageCode langCode;
            [SerializeField]
            private Font font;
            [SerializeField]
            private int fontSize;
            [SerializeField]
            private Vector2 scale;
            [SerializeField]
            private Vector2 rectSize;


            public LanguageCode LangCode { get { return langCode; } }
            public Font LangFont { get { return font; } }
            public int FontSize { get { return fontSize; } }
            public Vector2 Scale { get { return scale; } }
            public Vector2 RectSize { get { return rectSize; } }
        }
        #endregion
    }
}
