/*
 * Runs the themes screen: while active it shows the theme panels over the violet background and
 * keeps the coin label in step with the saved coin total. Start hooks BuyFlag and BuyTheme to the
 * two Zenject signals and Back to the home button. Stop removes all three handlers and hides the
 * panels, and Dispose removes the two signal handlers again. Neither buy handler does anything
 * except redraw the coin count.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolraVio
{
	public class MenuStateTheme : MenuState
	{
		#region ---AdditionalClasses---

		#region Settings
		[System.Serializable]
		public class SceneObjSettings
		{
			[SerializeField] private GameObject[] panelsThemes;
			[SerializeField] private Text txtCoinsQTY;

			public GameObject[] PanelsThemes { get { return panelsThemes; } }
			public Text TxtCoinsQTY { get { return txtCoinsQTY; } }
		}

		/// <summary>
		/// One Inspector-configured object holding the audio clips, checkbox sprites, the afford
		/// and no-afford coin colors, and the currently selected flag and theme.
		/// </summary>
		[System.Serializable]
		public class Settings
		{
			[SerializeField] private AudioClipHolder selectTheme;
			[SerializeField] private AudioClipHolder notAvailable;
			[SerializeField] private AudioClipHolder openTheme;

			[SerializeField] private AudioClipHolder flagDenied;
			[SerializeField] private AudioClipHolder flagBuy;
			[SerializeField] private AudioClipHolder flagSelect;

			[SerializeField] private Sprite checkBoxOn;
			[SerializeField] private Sprite checkBoxOff;

			[SerializeField] private Color colCoinsAfford;
			[SerializeField] private Color colCoinsNoAfford;

			public AudioClipHolder ClipSelectTheme { get { return selectTheme; } }
			public AudioClipHolder ClipNotAvailable { get { return notAvailable; } }
			public AudioClipHolder ClipOpenTheme { get { return openTheme; } }
			public AudioClipHolder ClipFlagDenied { get { return flagDenied; } }
			public AudioClipHolder ClipFlagBuy { get { return flagBuy; } }
			public AudioClipHolder ClipFlagSelect { get { return flagSelect; } }
			public Sprite CheckBoxOn { get { return checkBoxOn; } }
			public Sprite CheckBoxOff { get { return checkBoxOff; } }
			public Color ColCoinsAfford { get { return colCoinsAfford; } }
			public Color ColCoinsNoAfford { get { return colCoinsNoAfford; } }

			public UIFlagTheme SelectedUIFlag { get; set; }
			public UITheme SelectedUITheme { get; set; }
		}
		#endregion

		#endregion ---AdditionalClasses---

		private readonly Settings settings;
		private readonly SceneObjSettings scSettings;

		private readonly AudioPlayer audioPlayer;
		private readonly AudioWarehouse auWarehouse;

		// Zenject signals
		private SignalFlagBuy signalFlagBuy;
		/// <summary>
		/// The signal fields are not readonly because the += and -= in Start, Stop and Dispose
		/// assign their results back to these fields.
		/// </summary>
		private SignalThemeBuy signalThemeBuy;

		public MenuStateTheme(
			Settings settings,
			SceneObjSettings scSettings,
			MenuHandler menuHandler,
			AudioPlayer audioPlayer,
			SignalFlagBuy signalFlagBuy,
			SignalThemeBuy signalThemeBuy,
			AudioWarehouse auWarehouse)
			: base(menuHandler)
		{
			this.settings = settings;
			this.scSettings = scSettings;

			this.audioPlayer = audioPlayer;

			// Variable for signals coming from Zenject
			this.signalFlagBuy = signalFlagBuy;
			this.signalThemeBuy = signalThemeBuy;

			this.auWarehouse = auWarehouse;
		}

		#region state methods
		public override void Start()
		{
			menuHandler.BackGroundFaded.SetActive(false);

			menuHandler.BackVioletCarr.SetActive(true);

			foreach (var panel in scSettings.PanelsThemes)
				panel.SetActive(true);

			// Drawn on entry so the label matches the saved coins before any purchase signal
			// arrives.
			scSettings.TxtCoinsQTY.text = "" + DataPrefsSaver.instance.CoinsCount;


			// Events firing by Zenject signals

			signalFlagBuy += BuyFlag;
			signalThemeBuy += BuyTheme;

			MenuEventThemes.OnBtnHome += Back;
		}

		public override void Stop()
		{
			// Events firing by Zenject signals
			signalFlagBuy -= BuyFlag;
			signalThemeBuy -= BuyTheme;

			MenuEventThemes.OnBtnHome -= Back;


			menuHandler.BackGroundFaded.SetActive(false);

			foreach (var panel in scSettings.PanelsThemes)
				panel.SetActive(false);
		}

		/// <summary>
		/// Removes the signal handlers even if Stop did not run before disposal;
		/// MenuEventThemes.OnBtnHome is removed only in Stop.
		/// </summary>
		public override void Dispose()
		{
			// Events firing by Zenject signals
			signalFlagBuy -= BuyFlag;
			signalThemeBuy -= BuyTheme;
		}
		#endregion state methods

		#region Btns methods
		private void Back()
		{
			auWarehouse.PlayUISound(menuHandler.AuSource, menuHandler.Click);

			menuHandler.ChangeState(MenuStates.HomeScreen);
		}
		#endregion Btns methods

		#region Zenject signal do
		/// <summary>
		/// Both signal handlers do the same thing: they reread CoinsCount from DataPrefsSaver, so
		/// the label shows whatever total is saved when the signal fires.
		/// </summary>
		private void BuyFlag()
		{
			scSettings.TxtCoinsQTY.text = "" + DataPrefsSaver.instance.CoinsCount;
		}

		private void BuyTheme()
		{
			scSettings.TxtCoinsQTY.text = "" + DataPrefsSaver.instance.CoinsCount;
		}
		#endregion
	}
}
