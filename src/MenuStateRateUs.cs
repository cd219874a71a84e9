/*
 * Shows the rate-us popup over a faded background and handles its two answers. Either answer leads
 * to the GameOver state with a second argument of true. Yes first opens a store link chosen by
 * platform.
 */
using System;
using UnityEngine;

namespace SolraVio
{
	public class MenuStateRateUs : MenuState
	{
        private readonly InitData initData;

        /// <summary>
        /// Not readonly, unlike initData, though only the constructor assigns it.
        /// </summary>
        private SceneObjSettings sceneSettings;

        public MenuStateRateUs(SceneObjSettings sceneSettings,
            InitData initData,
            MenuHandler menuHandler) : base(menuHandler)
        {
            this.sceneSettings = sceneSettings;
            this.initData = initData;
        }

        public override void Start()
        {
            menuHandler.BackGroundFaded.SetActive(true);
            sceneSettings.PanelRateUs.SetActive(true);

            menuHandler.BackVioletCarr.SetActive(false);

            MenuEvent.OnRateUsYes += RateYes;
            MenuEvent.OnRateUsNo += RateNo;
        }

        /// <summary>
        /// Handlers are removed before the panels are hidden, so nothing can run after the popup is
        /// gone.
        /// </summary>
        public override void Stop()
        {
            MenuEvent.OnRateUsYes -= RateYes;
            MenuEvent.OnRateUsNo -= RateNo;

            menuHandler.BackGroundFaded.SetActive(false);
            sceneSettings.PanelRateUs.SetActive(false);
        }

        private void RateYes()
        {
            // Only an iPhone player gets urlIOS. Any other platform, the editor included, opens
            // urlAndroid.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Application.OpenURL(initData.Rate.urlIOS);
            }
            else
            {
                Application.OpenURL(initData.Rate.urlAndroid);
            }

            menuHandler.ChangeState(MenuStates.GameOver, true);
        }

        private void RateNo()
        {
            // Stop hides the same panel again during the state change.
            sceneSettings.PanelRateUs.SetActive(false);
            menuHandler.ChangeState(MenuStates.GameOver, true);
        }

        [Serializable]
        public class SceneObjSettings
        {
            [SerializeField] private GameObject panelRateUs;

            public GameObject PanelRateUs { get => panelRateUs; }
        }
    }
}
