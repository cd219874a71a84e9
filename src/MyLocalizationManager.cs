/*
 * Chooses and stores the game's language and builds the scrolling list of language flags. Zenject
 * constructs it with settings and a flag factory, then calls Initialize. Initialize first applies
 * the stored, device or default language, then creates and positions one flag for each configured
 * entry, and finally subscribes to language changes so that each new choice is saved to
 * DataPrefsSaver. Dispose removes that subscription.
 */
using UnityEngine;
using System;
using SmartLocalization;
using UnityEngine.UI;
using Zenject;

namespace SolraVio
{
	public class MyLocalizationManager : IInitializable, IDisposable {

		readonly Settings settings;
        readonly SceneSettings scSettings;
        readonly UILanguageFlag.Factory uiLangFlagFactory;

        readonly int countLocalizedItems;
        public MyLocalizationManager (
            Settings settings,
            SceneSettings scSettings,
            UILanguageFlag.Factory uiLangFlagFactory
            )
        {
            this.settings = settings;
            this.scSettings = scSettings;
            this.uiLangFlagFactory = uiLangFlagFactory;
        }

        public UILanguageFlag SelectedUILangFlag { get; set; }
        public RectTransform ScrollContent { get { return scSettings.ScrollContent; } }

        public void Initialize()
        {
            SetFirstLanguage();
            SetUILangFlags();

            var languageManager = LanguageManager.Instance;
			languageManager.OnChangeLanguage += OnChangeLanguage;
			// Called once directly so the language chosen above is saved right away, not only
			// after the next change.
			OnChangeLanguage (languageManager);
		}

		public void Dispose() {
			if (LanguageManager.HasInstance) {
				LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
			}
		}

        public void SetBtnCurrLang(Sprite sprite)
        {
            scSettings.ImgBtnCurrLang.sprite = sprite;
        }

        void SetFirstLanguage()
        {
            // An empty saved value means no language has been stored yet. In that case the device
            // culture is used if the manager supports it, otherwise settings.LanguageDefault, and
            // the chosen code is stored.
            if (string.IsNullOrEmpty(DataPrefsSaver.instance.CurrLanguage))
            {
                var langDeviceCode = LanguageManager.Instance.GetDeviceCultureIfSupported();
                if (langDeviceCode != null)
                {
                    LanguageManager.Instance.ChangeLanguage(langDeviceCode);
                    DataPrefsSaver.instance.CurrLanguage = langDeviceCode.languageCode;
                }
                else
                {
                    LanguageManager.Instance.ChangeLanguage(settings.LanguageDefault);
                    DataPrefsSaver.instance.CurrLanguage = settings.LanguageDefault;
                }
            }
            else
            {
                LanguageManager.Instance.ChangeLanguage(DataPrefsSaver.instance.CurrLanguage);
            }
        }

        void SetUILangFlags()
        {
            // Each flag takes one slot: the prefab height plus the gap. Starting one slot below
            // StartPoint.y and adding a slot before each flag puts the first flag exactly at
            // StartPoint.y; e.g. height 100, gap 20 and StartPoint.y -60 give flags at -60, 60 and
            // 180.
            float moveSpace = scSettings.LangFlagPrefab.RectTrans.rect.height + settings.Gap;

            float posY = settings.StartPoint.y - moveSpace;
            // Content height is slot size times flag count, minus HeightToStartPoint, plus one
            // gap; with three flags, the numbers above and HeightToStartPoint 50 this is 360 - 50
            // + 20 = 330. The width is kept.
            float scrollContentH = moveSpace * (settings.LangFlags.Length) - settings.HeightToStartPoint + (settings.Gap);
            scSettings.ScrollContent.sizeDelta = new Vector2(
                scSettings.ScrollContent.rect.width, scrollContentH);

            foreach (LanguageFlagMenuItem item in settings.LangFlags)
            {
                posY += moveSpace;

                UILanguageFlag uiLangFlag = uiLangFlagFactory.Create();
                uiLangFlag.name = item.NameLangFlag;

                uiLangFlag.ImgFlag.sprite = item.FlagPic;
                uiLangFlag.picLangFlag = item.FlagPic;
                uiLangFlag.languageCode = item.LanguageCode;

                uiLangFlag.RectTrans.transform.SetParent(scSettings.ScrollContent);
                // Scale is copied from the prefab after reparenting, because SetParent keeps the
                // world transform by default and would otherwise change the local scale.
                uiLangFlag.RectTrans.transform.localScale = scSettings.LangFlagPrefab.RectTrans.transform.localScale;
                uiLangFlag.RectTrans.anchoredPosition = new Vector2(settings.StartPoint.x, posY);

                // Called last, once the name, sprite, language code and position are set.
                uiLangFlag.Init();
            }
        }
        #region Events
        /// <summary>
        /// Saves the currently loaded language
        /// </summary>
        void OnChangeLanguage(LanguageManager languageManager)
        {
			DataPrefsSaver.instance.CurrLanguage = languageManager.CurrentlyLoadedCulture.languageCode;
        }
        #endregion

        /// <summary>
        /// Scene references: the flag prefab, the scroll content that holds the flags, and the
        /// Image on the current-language button.
        /// </summary>
        [Serializable]
        public class SceneSettings
        {
            [SerializeField]
            private UILanguageFlag langFlagPrefab;
            [SerializeField]
            private RectTransform scrollContent;
            [SerializeField]
            private Image imgBtnCurrLang;

            public UILanguageFlag LangFlagPrefab { get { return langFlagPrefab; } }
            public RectTransform ScrollContent { get { return scrollContent; } }
            public Image ImgBtnCurrLang { get { return imgBtnCurrLang; } }
        }

        /// <summary>
        /// Inspector layout and data: the fallback language code, the first flag position, the
        /// spacing values and the list of flags.
        /// </summary>
        [Serializable]
        public class Settings
        {
            [SerializeField]
            private string languageDefault;
            [SerializeField]
            private Vector2 startPoint;
            [SerializeField]
            private float heightToStartPoint;
            [SerializeField]
            private float gap;
            [SerializeField]
            private LanguageFlagMenuItem[] langFlags;

            public string LanguageDefault { get { return languageDefault; } }
            public LanguageFlagMenuItem[] LangFlags { get { return langFlags; } }
            public float Gap { get { return gap; } }
            public float HeightToStartPoint { get { return heightToStartPoint; } }
            public Vector2 StartPoint { get { return startPoint; } }
        }

        /// <summary>
        /// One flag entry: the object name, the language code handed to the created flag, and its
        /// sprite.
        /// </summary>
        [Serializable]
        public class LanguageFlagMenuItem
        {
            [SerializeField]
            private string nameLangFlag;
            [SerializeField]
            private string languageCode;
            [SerializeField]
            private Sprite flagPic;

            public string NameLangFlag { get { return nameLangFlag; } }
            public string LanguageCode { get { return languageCode; } }
            public Sprite FlagPic { get { return flagPic; } }
        }
    }	//	public class MyLocalizationManager : IInitializable, IDisposable {
}
