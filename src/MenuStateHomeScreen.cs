/*
 * Runs the home menu screen as one MenuState. Start snaps the language strip to its end position,
 * shows the home panels, fills the coin, best-score and carrot counters from DataPrefsSaver, runs
 * the theme-button check and subscribes the button handlers to the static MenuEventHomeScreen
 * events. Stop undoes this by halting the theme animation, hiding the panels and removing every
 * handler. The handlers play a click sound and then raise a game event, open a link, switch the
 * menu state or slide the language strip.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SolraVio
{
    public class MenuStateHomeScreen : MenuState
    {
        /// <summary>
        /// Scale of the theme button as read from the scene when this state is built, handed to
        /// BtnTheme.CheckAndAnim on every Start as its base scale.
        /// </summary>
        private readonly Vector3 initBtnThemeScale;

        private readonly SceneObjSettings scSettings;
        private readonly Settings settings;
        private readonly AudioWarehouse auWarehouse;
        private readonly BtnTheme btnTheme;
        private readonly AsyncProcessor asyncProc;
        
        public MenuStateHomeScreen(
            SceneObjSettings scSettings,
            Settings settings,
            AudioWarehouse auWarehouse,
            BtnTheme btnTheme,
            AsyncProcessor asyncProc,
            MenuHandler menuHandler) : base(menuHandler)
        {
            this.scSettings = scSettings;
            this.settings = settings;
            this.auWarehouse = auWarehouse;
            this.btnTheme = btnTheme;
            this.asyncProc = asyncProc;
            // Read once here, not in Start, so the value is the scene scale and not a scale left
            // over from an earlier run of the theme animation.
            this.initBtnThemeScale = scSettings.BtnTheme.localScale;
        }

        public override void Start()
        {
            // Start always puts the strip at PosBaseLineEnd, so a strip left open at
            // PosBaseLineStart by BtnLanguage is closed again whenever the screen is re-entered.
            menuHandler.BackVioletCarr.SetActive(false);
            scSettings.PanelBaseLine.anchoredPosition = settings.PosBaseLineEnd;

            foreach (var item in scSettings.PanelHomeScreen)
            {
                item.SetActive(true);
            }
            // Concatenating with an empty string turns the stored number into display text, for
            // example 120 becomes "120".
            scSettings.TxtCoinsAmount.text = "" + DataPrefsSaver.instance.CoinsCount;
            scSettings.TxtCoinsTop.text = "" + DataPrefsSaver.instance.CoinsTOP;
            scSettings.TxtTopScrore.text = "" + DataPrefsSaver.instance.LvlBestScore;

            menuHandler.ShowCarrotsQTY(scSettings.TxtCarrotAmount);
            // Uses the warning sign, the button transform and the saved base scale; Stop calls
            // btnTheme.Stop to end whatever this begins.
            btnTheme.CheckAndAnim(scSettings.WarningSign, scSettings.BtnTheme, initBtnThemeScale);

            // The events are static, so these handlers stay attached after the screen closes
            // unless Stop runs. Each Start must be matched by one Stop, or a second Start adds
            // duplicate handlers and one tap runs its action twice.
            MenuEventHomeScreen.OnBtnPlay += BtnPlay;
            MenuEventHomeScreen.OnBtnHowToPlay += BtnHowToPlay;
            MenuEventHomeScreen.OnBtnMoreGames += BtnCheckMoreGames;
            MenuEventHomeScreen.OnBtnGetFreeCarrots += BtnGetFreeCarrots;
            MenuEventHomeScreen.OnBtnTest += BtnTest;

            MenuEventHomeScreen.OnBtnLanguage += BtnLanguage;
            MenuEventHomeScreen.OnBtnLanguagesBack += BtnLanguageBack;
        }

        public override void Update()
        {
        }

        /// <summary>
        /// Hides every object in PanelHomeScreen and removes the same seven handlers that Start
        /// added.
        /// </summary>
        public override void Stop()
        {
            btnTheme.Stop();

            foreach (var item in scSettings.PanelHomeScreen)
            {
                item.SetActive(false);
            }

            MenuEventHomeScreen.OnBtnPlay -= BtnPlay;
            MenuEventHomeScreen.OnBtnHowToPlay -= BtnHowToPlay;
            MenuEventHomeScreen.OnBtnMoreGames -= BtnCheckMoreGames;
            MenuEventHomeScreen.OnBtnGetFreeCarrots -= BtnGetFreeCarrots;
            MenuEventHomeScreen.OnBtnTest -= BtnTest;

            MenuEventHomeScreen.OnBtnLanguage -= BtnLanguage;
            MenuEventHomeScreen.OnBtnLanguagesBack -= BtnLanguageBack;
        }

        /// <summary>
        /// Uses the ClickPlay sound, not the plain Click, and then raises GameEvent.OnRestartGame.
        /// </summary>
        private void BtnPlay() 
        {
            auWarehouse.PlayUISound(menuHandler.AuSource, menuHandler.ClickPlay);
            GameEvent.OnRestartGame();
        }

        private void BtnHowToPlay() 
        {
            auWarehouse.PlayUISound(menuHandler.AuSource, menuHandler.Click);
            GameEvent.OnTutorial();
        }

        private void BtnCheckMoreGames()
        {
            auWarehouse.PlayUISound(menuHandler.AuSource, menuHandler.Click);
            // Opens the address stored in Settings.LinkDev after the click sound.
            Application.OpenURL(settings.LinkDev);
        }

        private void BtnGetFreeCarrots() 
        {
            // The state changes before the click sound plays. By this line Stop on this screen has
            // already removed the handlers.
            menuHandler.ChangeState(MenuStates.Shop);
            auWarehouse.PlayUISound(menuHandler.AuSource, menuHandler.Click);
        }

        /// <summary>
        /// The only home button that plays no click sound.
        /// </summary>
        private void BtnTest()
        {
            menuHandler.ChangeState(MenuStates.Test);
        }

        /// <summary>
        /// Starts a coroutine on AsyncProcessor that moves the strip to PosBaseLineStart over
        /// TimeOfBaseLineAppear. A tap on the back button mid-move starts a second coroutine toward
        /// the end position, and nothing here stops the first.
        /// </summary>
        private void BtnLanguage()
        {
            asyncProc.StartCoroutine(
                Tools.IEChangeAnchorPos(scSettings.PanelBaseLine, settings.PosBaseLineStart, settings.TimeOfBaseLineAppear));
        }
        /// <summary>
        /// Moves the strip back to PosBaseLineEnd over the same time, the position Start also uses.
        /// </summary>
        private void BtnLanguageBack()
        {
            asyncProc.StartCoroutine(
                Tools.IEChangeAnchorPos(scSettings.PanelBaseLine, settings.PosBaseLineEnd, settings.TimeOfBaseLineAppear));
        }

        /// <summary>
        /// Scene references filled in the Unity inspector and exposed read-only. CircleSelectedFlag
        /// is not read anywhere in this class.
        /// </summary>
        [Serializable]
        public class SceneObjSettings
        {
            [SerializeField] private GameObject[] panelHomeScreen;
            [SerializeField] private Text txtCoinsAmount;
            [SerializeField] private Text txtCoinsTop;
            [SerializeField] private Text txtCarrotAmount;
            [SerializeField] private Text txtTopScrore;

            [Space(5)]
            [SerializeField] private Transform btnTheme;
            [SerializeField] private GameObject warningSign;

            [Space(5)]
            [SerializeField] private RectTransform panelBaseLine;
            [SerializeField] private RectTransform circleSelectedFlag;

            public GameObject[] PanelHomeScreen { get => panelHomeScreen; }
            public Text TxtCoinsAmount { get => txtCoinsAmount; }
            public Text TxtCoinsTop { get => txtCoinsTop; }
            public Text TxtCarrotAmount { get => txtCarrotAmount; }
            public Text TxtTopScrore { get => txtTopScrore; }
            public Transform BtnTheme { get => btnTheme; }
            public GameObject WarningSign { get => warningSign; }
            public RectTransform PanelBaseLine { get => panelBaseLine; }
            public RectTransform CircleSelectedFlag { get => circleSelectedFlag; }
        }

        /// <summary>
        /// Inspector values: the link for the more-games button and the two strip positions with
        /// the time for moving between them.
        /// </summary>
        [Serializable]
        public class Settings
        {
            [SerializeField] private string linkDev;

            [SerializeField] private Vector2 posBaseLineStart;
            [SerializeField] private Vector2 posBaseLineEnd;
            [SerializeField] private float timeOfBaseLineAppear;

            public string LinkDev { get => linkDev; }

            public Vector2 PosBaseLineStart { get => posBaseLineStart; }
            public Vector2 PosBaseLineEnd { get => posBaseLineEnd; }
            public float TimeOfBaseLineAppear { get => timeOfBaseLineAppear; }
        }
    }
}
