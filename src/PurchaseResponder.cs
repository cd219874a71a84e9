/*
 * Turns the store outcomes raised through Purchaser's static events into localized popups and
 * refreshes of the flag and theme UI lists. Initialize subscribes to those events, to
 * GameEvent.OnResetPrefs and to LanguageManager's language change, then fills the cached texts at
 * once. Dispose removes each of those subscriptions again. Popups read only the cached texts, so
 * they show whatever was resolved on the last language change. Success paths write premium state
 * to DataPrefsSaver first and then rerun Init on the flag and theme items.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Zenject;
using Object = UnityEngine.Object;
using DG.Tweening;
using UnityEngine.UI;
using Cyvalin.PopUp;
using SmartLocalization;

namespace SolraVio
{
    /// <summary>
    /// Bound through Zenject as IInitializable and IDisposable, so the container calls Initialize
    /// after construction and Dispose when it is torn down.
    /// </summary>
    public class PurchaseResponder : IInitializable, IDisposable
    {
        private readonly UIFlagsSpawner flagSpawner;
        private readonly UIThemesSpawner themesSpawner;
        private readonly ThemesController themeCtrl;
        private readonly Settings settings;
        /// <summary>
        /// Despite the key prefix, these fields hold translated text, not lookup keys;
        /// OnChangeLanguage fills them from the keys in Settings and they stay null until it first
        /// runs.
        /// </summary>
        private string keyFail;
        private string keyRejection;
        private string keySuccess;
        private string keyPurchaseFail;
        private string keyPurchaseFailConnect;
        private string keyPremiumAlready;
        private string keyPremiumWasnt;
        private string keyRestoreFail;
        private string keyRestoreFailConnect;
        private string keyRestoreSucces;

        public PurchaseResponder(UIFlagsSpawner flagSpawner, UIThemesSpawner themesSpawner, ThemesController themeCtrl, 
                                 Settings settings)
        {
            this.flagSpawner = flagSpawner;
            this.settings = settings;
            this.themesSpawner = themesSpawner;
            this.themeCtrl = themeCtrl;
        }

        public void Initialize()
        {
            // The Purchaser events are static, so they keep a reference to this object until
            // Dispose removes each handler; every += here has a matching -= there.
            Purchaser.OnPurchaseFail += OnPurchaseFail;
            Purchaser.OnPurchaseSuccess += OnPurchaseSuccess;
            Purchaser.OnPurchaseWasAlready += OnPurchaseWasAlready;

            Purchaser.OnRestoreFail += OnRestorePurchaseFail;
            Purchaser.OnRestoreSuccess += OnRestoreSuccess;
            Purchaser.OnRestoreNotBuy += OnRestoreNotBuy;

            Purchaser.OnPurchaseNotInit += OnPurchaseNotInit;
            Purchaser.OnRestoreNotInit += OnRestoreNotInit;

            GameEvent.OnResetPrefs += ResetAllPrefs;

            var instance = LanguageManager.Instance;
            instance.OnChangeLanguage += OnChangeLanguage;
            // Called once by hand so the cached texts exist before the first popup, instead of
            // waiting for the first language switch.
            OnChangeLanguage(instance);
        }

        public void Dispose()
        {
            Purchaser.OnPurchaseFail -= OnPurchaseFail;
            Purchaser.OnPurchaseSuccess -= OnPurchaseSuccess;
            Purchaser.OnPurchaseWasAlready -= OnPurchaseWasAlready;

            Purchaser.OnRestoreFail -= OnRestorePurchaseFail;
            Purchaser.OnRestoreSuccess -= OnRestoreSuccess;
            Purchaser.OnRestoreNotBuy -= OnRestoreNotBuy;

            Purchaser.OnPurchaseNotInit -= OnPurchaseNotInit;
            Purchaser.OnRestoreNotInit -= OnRestoreNotInit;

            GameEvent.OnResetPrefs -= ResetAllPrefs;
            // Checks HasInstance rather than reading Instance directly, so unsubscribing does not
            // depend on the language manager still existing at teardown.
            if (LanguageManager.HasInstance)
            {
                LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
            }
        }

        private void OnPurchaseFail() 
        {
            // The arguments are title, body and button label; the button label is the literal "Ok"
            // and is not localized.
            PopupView.instance.PopUpMessage(keyFail, keyPurchaseFail,  "Ok");
        }

        private void OnPurchaseSuccess()
        {
            // The premium flag is saved before Init, so every flag and theme item is
            // re-initialized with premium already set; no popup is shown on this path.
            DataPrefsSaver.instance.IsBunnyPremium = true;
            Init();
        }

        private void OnPurchaseWasAlready()
        {
            PopupView.instance.PopUpMessage(keyFail, keyPremiumAlready,  "Ok");
        }

        private void OnPurchaseNotInit()
        {
            PopupView.instance.PopUpMessage(keyFail, keyPurchaseFailConnect,  "Ok");
        }

        private void OnRestoreSuccess()
        {
            Debug.Log("RestorePurchaseSuccess".StrColored(DebugColors.blue));
            
            // Index 0 selects the first flag in the spawner's list, so the list must hold at least
            // one item or the indexer throws.
            var premiumFlag = 0;
            // The saved premium flag is cleared here, before the flags and themes are rebuilt.
            DataPrefsSaver.instance.IsBunnyPremium = false;
            
            DataPrefsSaver.instance.SelectFlag(flagSpawner.ListUIFlags[premiumFlag]);
            // Each flag is Reset and then Init-ed in the same pass, so no flag keeps state from
            // before the restore.
            for (int i = 0; i < flagSpawner.ListUIFlags.Count; i++)
            {
                flagSpawner.ListUIFlags[i].Reset();
                flagSpawner.ListUIFlags[i].Init();
            }

            // Themes are only Reset here; their Init waits until the saved theme and the
            // controller prefs are cleared below.
            for (int i = 0; i < themesSpawner.ListUIThemes.Count; i++)
            {
                themesSpawner.ListUIThemes[i].Reset();
            }

            // Clearing CurrentTheme and calling ResetPrefs before the second loop means every
            // theme's Init runs against the cleared selection.
            DataPrefsSaver.instance.CurrentTheme = string.Empty;
            themeCtrl.ResetPrefs();

            for (int i = 0; i < themesSpawner.ListUIThemes.Count; i++)
            {
                themesSpawner.ListUIThemes[i].Init();
            }

            // The success popup comes last, after all lists are rebuilt.
            PopupView.instance.PopUpMessage(keySuccess, keyRestoreSucces,  "Ok");
        }

        private void OnRestorePurchaseFail()
        {
            PopupView.instance.PopUpMessage(keyFail, keyRestoreFail,  "Ok");
        }

        private void OnRestoreNotInit()
        {
            PopupView.instance.PopUpMessage(keyFail, keyRestoreFailConnect,  "Ok");
        }

        private void OnRestoreNotBuy()
        {
            // Shown when a restore is asked for but no premium purchase is saved; it uses the
            // rejection title instead of the failure title.
            PopupView.instance.PopUpMessage(keyRejection, keyPremiumWasnt,  "Ok");
        }

        private void ResetAllPrefs()
        {
            // Controller prefs are reset before Init, so the items re-initialize against the reset
            // theme state.
            themeCtrl.ResetPrefs();
            Init();
        }

        /// <summary>
        /// Reruns Init on every flag and theme item without a Reset first; shared by purchase
        /// success and the prefs reset.
        /// </summary>
        private void Init()
        {
            for (int i = 0; i < flagSpawner.ListUIFlags.Count; i++)
            {
                flagSpawner.ListUIFlags[i].Init();
            }

            for (int i = 0; i < themesSpawner.ListUIThemes.Count; i++)
            {
                themesSpawner.ListUIThemes[i].Init();
            }
        }

        /// <summary>
        /// The passed manager is ignored and the singleton is read instead; each cached text is
        /// looked up again from its key.
        /// </summary>
        private void OnChangeLanguage(LanguageManager languageManager)
        {
            var instance = LanguageManager.Instance;
            keyFail = instance.GetTextValue(settings.KeyFail);
            keyRejection = instance.GetTextValue(settings.KeyRejection);
            keySuccess = instance.GetTextValue(settings.KeySuccess);
            keyPremiumAlready = instance.GetTextValue(settings.KeyPremiumAlready);
            keyPremiumWasnt = instance.GetTextValue(settings.KeyPremiumWasnt);

            keyPurchaseFail = instance.GetTextValue(settings.KeyPurchaseFail);
            keyPurchaseFailConnect = instance.GetTextValue(settings.KeyPurchaseFailConnect);

            keyRestoreFail = instance.GetTextValue(settings.KeyRestoreFail);
            keyRestoreFailConnect = instance.GetTextValue(settings.KeyRestoreFailConnect);
            keyRestoreSucces = instance.GetTextValue(settings.KeyRestoreSucces);
        }

        /// <summary>
        /// Holds the localization keys set in the inspector and handed to the constructor; Space
        /// only spaces out groups in the inspector.
        /// </summary>
        [Serializable]
        public class Settings
        {
            [SerializeField] private string keySuccess;
            [SerializeField] private string keyRejection;
            [SerializeField] private string keyFail;
            [Space(5)]
            [SerializeField] private string keyPurchaseFail;
            [SerializeField] private string keyPurchaseFailConnect;
            [Space(5)]
            [SerializeField] private string keyPremiumAlready;
            [SerializeField] private string keyPremiumWasnt;
            [Space(5)]
            [SerializeField] private string keyRestoreFail;
            [SerializeField] private string keyRestoreFailConnect;
            [SerializeField] private string keyRestoreSucces;

            public string KeyFail => keyFail;
            public string KeyRejection => keyRejection;
            public string KeySuccess => keySuccess;
            public string KeyPurchaseFail => keyPurchaseFail;
            public string KeyPurchaseFailConnect => keyPurchaseFailConnect;
            public string KeyPremiumAlready => keyPremiumAlready;
            public string KeyPremiumWasnt => keyPremiumWasnt;
            public string KeyRestoreFail => keyRestoreFail;
            public string KeyRestoreFailConnect => keyRestoreFailConnect;
            public string KeyRestoreSucces => keyRestoreSucces;
        }
    }
}
