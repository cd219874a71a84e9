/*
 * Runs a test panel that shows the saved carrot and coin totals and the carrot chance from
 * LevelsManager.Settings. Its buttons reset saved preferences, add carrots or coins, set the
 * chance or return home. Start adds the MenuEventTest handlers and Stop removes them, and each
 * handler rewrites the label it affects right after changing the value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SolraVio {

	public class MenuStateTest : MenuState {
		#region Additional classes

		#region SceneSetting

		[System.Serializable]
		public class SceneSettings {
			[SerializeField]
			private GameObject panelTest;
			[SerializeField]
			private Text txtCarrotQty;
			[SerializeField]
			private Text txtCoinsQty;
			[SerializeField]
			private Text txtCarrotsChance;

			public GameObject PanelTest { get { return panelTest; } }
			public Text TxtCarrotQty { get { return txtCarrotQty; } }
			public Text TxtCoinsQty { get { return txtCoinsQty; } }
			public Text TxtCarrotsChance { get { return txtCarrotsChance; } }
		}

		#endregion

		#endregion

		/// <summary>
		/// Starts as an empty delegate, so calling Invoke with no subscribers does nothing instead
		/// of throwing a null reference.
		/// </summary>
		public static Action<int> OnChanceChange = delegate (int chance) { };

		private readonly LevelsManager.Settings lvlManager;
		private readonly SceneSettings scSettings;

		public MenuStateTest(SceneSettings scSettings, LevelsManager.Settings lvlManager, MenuHandler menuHandler) : base(menuHandler) {
			this.scSettings = scSettings;
			this.lvlManager = lvlManager;
		}

		public override void Start() {

			menuHandler.BackVioletCarr.SetActive(false);

			scSettings.PanelTest.SetActive(true);

			scSettings.TxtCarrotQty.text = "" + DataPrefsSaver.instance.CarrotsCount;

			scSettings.TxtCoinsQty.text = "" + DataPrefsSaver.instance.CoinsCount;

			scSettings.TxtCarrotsChance.text = GetChanceMessage(lvlManager.CarrotChance);

			#region Event subscribes

			MenuEventTest.OnBtnReset += BtnReset;
			MenuEventTest.OnBtnHome += BtnHome;
			MenuEventTest.OnBtnAddCoins += BtnCoins;
			MenuEventTest.OnBtnAddCarrots += BtnCarrots;
			MenuEventTest.OnBtnChance += BtnChance;

			#endregion
		}


		public override void Stop() {

			scSettings.PanelTest.SetActive(false);

			#region Event unsubscribes

			MenuEventTest.OnBtnReset -= BtnReset;
			MenuEventTest.OnBtnHome -= BtnHome;
			MenuEventTest.OnBtnAddCoins -= BtnCoins;
			MenuEventTest.OnBtnAddCarrots -= BtnCarrots;
			MenuEventTest.OnBtnChance -= BtnChance;

			#endregion
		}

		#region Raised events do:

		private void BtnReset()
		{
			// Saved values are wiped first, then OnResetPrefs lets listeners react, and only after
			// that are the totals read back for the labels.
			PlayerPrefs.DeleteAll();

			GameEvent.OnResetPrefs.Invoke();

			scSettings.TxtCarrotQty.text = "" + DataPrefsSaver.instance.CarrotsCount;

			scSettings.TxtCoinsQty.text = "" + DataPrefsSaver.instance.CoinsCount;
		}

		private void BtnHome()
		{
			menuHandler.ChangeState(MenuStates.HomeScreen);
		}

		private void BtnCarrots(int carrots)
		{
			DataPrefsSaver.instance.CarrotsCount += carrots;

			scSettings.TxtCarrotQty.text = "" + DataPrefsSaver.instance.CarrotsCount;
		}

		private void BtnCoins(int coins)
		{
			DataPrefsSaver.instance.CoinsCount += coins;

			scSettings.TxtCoinsQty.text = "" + DataPrefsSaver.instance.CoinsCount;
		}

		/// <summary>
		/// The label shows lvlManager.CarrotChance as read back after SetCarrotChance, not the
		/// requested value, so it reflects whatever the setter kept.
		/// </summary>
		private void BtnChance(int chance)
		{
			lvlManager.SetCarrotChance(chance);

			scSettings.TxtCarrotsChance.text = GetChanceMessage(lvlManager.CarrotChance);
		} 

		#endregion

		/// <summary>
		/// For example, 25 gives "Chance: 25%".
		/// </summary>
		private string GetChanceMessage(int chance)
		{
			return "Chance: " + chance + "%";
		}

	} 
}
