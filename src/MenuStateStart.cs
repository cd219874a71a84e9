/*
 * Prepares the in-game HUD at level start. It hides the pause label and both backgrounds, shows
 * the in-game panel and clock without the close button, fills the indicator and writes
 * gameInfo.levelScore as the level number. Stop only hides the in-game panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolraVio
{
	public class MenuStateStart : MenuState
	{
		#region AdditionalClasses

		[System.Serializable]
		public class SceneSettings
		{
			[SerializeField]
			private GameObject labelPause;

			public GameObject LabelPause { get { return labelPause; } }
		}

		#endregion


		private MenuStateStart.SceneSettings scSettings;

		private readonly GameInfo gameInfo;

		public MenuStateStart(GameInfo gameInfo, MenuStateStart.SceneSettings scSettings, MenuHandler menuHandler) : base(menuHandler) {
			this.gameInfo = gameInfo;
			this.scSettings = scSettings;
		}

		public override void Start() {

			menuHandler.BackVioletCarr.SetActive(false);

			scSettings.LabelPause.SetActive(false);

			menuHandler.PanelInGame.SetActive(true);

			menuHandler.BackGroundFaded.SetActive(false);

			menuHandler.Clock.gameObject.SetActive(true);
			menuHandler.BtnClose.SetActive(false);
			// A value of 1.0 is a full indicator; MenuStateTimerShow drains the indicator down
			// from whatever fill it finds.
			menuHandler.Indicator.fillAmount = 1.0f;

			menuHandler.TxtLevelNumb.text = "" + gameInfo.levelScore;
		}

		public override void Update()
		{
		}

		public override void Stop(){

			menuHandler.PanelInGame.SetActive(false);
		}

	}
}
