/*
 * One theme card in the theme menu, filled in by the spawner through public fields and backed by
 * saved unlock, selection and coin data. On Start it subscribes to language changes to keep its
 * upper-case localized name current. It then draws itself as selected, unlocked (every card for
 * premium users), or locked with its price shown. ClickTheme selects an owned theme, buys an
 * affordable one, or plays a not-available sound. The selected card is shared through the theme
 * settings, so selecting one card redraws the previous one as unlocked and fires a select signal
 * with the theme name.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using SmartLocalization;

namespace SolraVio
{
    public class UITheme : MonoBehaviour
    {
        [SerializeField] private Text txtThemeName;
        [SerializeField] private Text txtThemePrice;
        [SerializeField] private Image imgTheme;
        [SerializeField] private RectTransform rectTrans;
        
        [HideInInspector] public string themeName;
        [HideInInspector] public string nameLocalKey;
        [HideInInspector] public string themeNameInMenu;
        [HideInInspector] public int price;
        [HideInInspector] public Sprite themeUnlockedPic;
        [HideInInspector] public Sprite themeLockedPic;
        [HideInInspector] public Sprite themeSelectedPic;

        private AudioPlayer auPlayer;
        private MenuStateTheme.Settings themeSettings;
        private MenuHandler menuHandler;
        private SignalThemeBuy signalThemeBuy;
        private SignalThemeSelect signalThemeSelect;

        public RectTransform RectTrans => rectTrans;
        public bool IsThemeUnlock => DataPrefsSaver.instance.GetIsThemeUnlock(themeName);
        /// <summary>
        /// Selection compares the saved current theme with the lower-cased themeName, while unlock
        /// lookups pass themeName unchanged.
        /// </summary>
        private bool IsThemeSelected => DataPrefsSaver.instance.CurrentTheme == themeName.ToLower();
        public bool CanAfford => DataPrefsSaver.instance.CoinsCount >= price;
        /// <summary>
        /// The width comes from the image's RectTransform, not from rectTrans; the spawner reads it
        /// on the prefab to space the cards.
        /// </summary>
        public float Width => imgTheme.GetComponent<RectTransform>().rect.width;

        [Inject]
        public void Construct(MenuStateTheme.Settings themeSettings, AudioPlayer auPlayer, MenuHandler menuHandler,
            SignalThemeBuy signalThemeBuy, SignalThemeSelect signalThemeSelect)
        {
            this.auPlayer = auPlayer;
            this.themeSettings = themeSettings;
            this.menuHandler = menuHandler;
            this.signalThemeBuy = signalThemeBuy;
            this.signalThemeSelect = signalThemeSelect;
        }

        private void Start()
        {
            var manager = LanguageManager.Instance;
            // The handler is subscribed before the first call so later language switches relabel
            // the card; OnDestroy removes it.
            manager.OnChangeLanguage += OnChangeLanguage;
            OnChangeLanguage(manager);

            Init();
        }

        private void OnDestroy()
        {
            // HasInstance is checked so no manager instance is fetched on destroy when none
            // exists.
            if (LanguageManager.HasInstance)
            {
                LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
            }
        }

        private void OnChangeLanguage(LanguageManager languageManager)
        {
            txtThemeName.text = LanguageManager.Instance.GetTextValue(nameLocalKey).ToUpper();
        }

        public void Init()
        {
            transform.name = "Theme" + themeName;
            // The label is set here too, because the spawner calls Init before Start has run.
            txtThemeName.text = LanguageManager.Instance.GetTextValue(nameLocalKey).ToUpper();
            txtThemePrice.text = price.ToString();

            // A selected theme returns here, so the branches below do not write it as unlocked.
            if (IsThemeSelected)
            {
                Debug.Log("UITheme selected: ".StrColored(DebugColors.green) + gameObject.name);
                SelectCurrTheme();
                return;
            }
            
            if (DataPrefsSaver.instance.IsBunnyPremium)
            {
                DataPrefsSaver.instance.SetIsThemeUnlock(themeName, true);
                UnlockTheme();
                return;
            }

            if (IsThemeUnlock)
            {
                DataPrefsSaver.instance.SetIsThemeUnlock(themeName, true);
                UnlockTheme();
            }
            else
            {
                imgTheme.sprite = themeLockedPic;
                txtThemePrice.gameObject.SetActive(true);
            }
        }
        
        /// <summary>
        /// Writes the lock to saved data and shows the locked look; the shared selected card is not
        /// cleared.
        /// </summary>
        public void Reset()
        {
            //lock theme
            DataPrefsSaver.instance.SetIsThemeUnlock(themeName,false);

            imgTheme.sprite = themeLockedPic;
            txtThemePrice.gameObject.SetActive(true);
        }

        public void ClickTheme()
        {
            if (IsThemeUnlock)
            {
                if (!IsThemeSelected)
                {
                    SelectCurrTheme();
                    auPlayer.PlayOneShot(menuHandler.AuSource, themeSettings.ClipSelectTheme);
                }
            }
            else if (CanAfford)
            {
                // For example, 300 coins and a price of 200 leave 100; the card is then selected,
                // the open sound plays and the buy signal fires.
                DataPrefsSaver.instance.CoinsCount -= price;
                SelectCurrTheme();
                auPlayer.PlayOneShot(menuHandler.AuSource, themeSettings.ClipOpenTheme);
                signalThemeBuy.Fire();
            }
            else
            {
                auPlayer.PlayOneShot(menuHandler.AuSource, themeSettings.ClipNotAvailable);
            }
        }

        private void SelectCurrTheme()
        {
            // The previous card drops back to the unlocked look, and its saved unlock flag is not
            // changed.
            if (themeSettings.SelectedUITheme != null && themeSettings.SelectedUITheme != this)
            {
                themeSettings.SelectedUITheme.UnlockTheme();
            }
                
            imgTheme.sprite = themeSelectedPic;
            txtThemePrice.gameObject.SetActive(false);
            themeSettings.SelectedUITheme = this;
            DataPrefsSaver.instance.SelectTheme(themeName);
            // Listeners get the theme name after the selection has been saved.
            signalThemeSelect.Fire(themeName);
        }

        private void UnlockTheme()
        {
            imgTheme.sprite = themeUnlockedPic;
            txtThemePrice.gameObject.SetActive(false);
        }

        /// <summary>
        /// Zenject factory that the spawner uses to create these cards.
        /// </summary>
        public class Factory : Factory<UITheme> { }
    }
}
