// Small replacement for Smart Localization, written for this game: LanguageManager over one plain
// language file a language, Resources/Localization/<code>.txt, with "key = value" lines.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SmartLocalization
{
    public class SmartCultureInfo
    {
        public string languageCode;
        public SmartCultureInfo(string languageCode) { this.languageCode = languageCode; }
    }

    public class LanguageManager : MonoBehaviour
    {
        const string Folder = "Localization/";
        const string DefaultLanguage = "en";
        static LanguageManager instance;
        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);
        public ChangeLanguageEventHandler OnChangeLanguage;

        /// <summary>Created on first use, with the default language loaded.</summary>
        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("LanguageManager").AddComponent<LanguageManager>();
                    instance.Load(DefaultLanguage);
                }
                return instance;
            }
        }

        public static bool HasInstance => instance != null;

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        public void ChangeLanguage(SmartCultureInfo culture) => ChangeLanguage(culture.languageCode);

        public void ChangeLanguage(string languageCode)
        {
            if (!Load(languageCode))
            {
                Debug.LogError("Language " + languageCode + " isn't supported");
                return;
            }
            OnChangeLanguage?.Invoke(this);
        }

        public string GetTextValue(string key) => key != null && texts.TryGetValue(key, out var v) ? v : null;

        /// <summary>The machine's culture when a language file exists for it, else null.</summary>
        public SmartCultureInfo GetDeviceCultureIfSupported()
        {
            var culture = CultureInfo.CurrentUICulture;
            foreach (var code in new[] { culture.Name.Replace("-", ""), culture.TwoLetterISOLanguageName })
                if (Resources.Load<TextAsset>(Folder + code) != null) return new SmartCultureInfo(code);
            return null;
        }

        bool Load(string languageCode)
        {
            var file = Resources.Load<TextAsset>(Folder + languageCode);
            if (file == null) return false;
            texts.Clear();
            foreach (var line in file.text.Split('\n'))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            CurrentlyLoadedCulture = new SmartCultureInfo(languageCode);
            return true;
        }
    }
}
