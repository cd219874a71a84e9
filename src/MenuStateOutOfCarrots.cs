/*
 * Shows the out-of-carrots popup over a faded background. It picks one of two labels from
 * gameInfo.count2ndChance: the label group when the count is 0, the "not enough carrots" label
 * otherwise. The shop button's static event is bound only while the state is active and leads to
 * the Shop state.
 */
using System;
using UnityEngine;

namespace SolraVio
{
	public class MenuStateOutOfCarrots : MenuState
    {
        private readonly SceneObjSettings sceneSettings;
        private readonly GameInfo gameInfo;

        public MenuStateOutOfCarrots(SceneObjSettings sceneSettings, 
            GameInfo gameInfo, 
            MenuHandler menuHandler) : base(menuHandler)
        {
            this.sceneSettings = sceneSettings;
            this.gameInfo = gameInfo;
        }

        public override void Start()
        {
            menuHandler.BackGroundFaded.SetActive(true);
            menuHandler.BackVioletCarr.SetActive(false);

            // The revive screen's CloseRewVideo sets count2ndChance to 0 before going to GameOver.
            // Its eat button opens this state when carrots are short, and count2ndChance is then
            // left unchanged, so a nonzero count here shows the "not enough" label.
            if (gameInfo.count2ndChance == 0)
            {
                // Both labels are set on every Start because Stop hides only the outer panel and
                // leaves the labels as they were.
                sceneSettings.PanelOutOfCarrotLabels.SetActive(true);
                sceneSettings.LabelNotEnoughCarrots.SetActive(false);
            }
            else
            {
                sceneSettings.PanelOutOfCarrotLabels.SetActive(false);
                sceneSettings.LabelNotEnoughCarrots.SetActive(true);
            }

            sceneSettings.PanelOutOfCarrots.SetActive(true);
            // Static event. Stop must remove it, or GoShop runs again for each earlier entry.
            MenuEvent.OnBtnGoShopFromCarrotsOut += GoShop;
        }

        public override void Update()
        {
        }

        public override void Stop()
        {
            // The violet background that Start turned off is not turned back on here.
            menuHandler.BackGroundFaded.SetActive(false);
            sceneSettings.PanelOutOfCarrots.SetActive(false);

            MenuEvent.OnBtnGoShopFromCarrotsOut -= GoShop;
        }

        private void GoShop()
        {
            menuHandler.ChangeState(MenuStates.Shop);
        }

        [Serializable]
        public class SceneObjSettings
        {
            [SerializeField] private GameObject panelOutOfCarrots;
            [SerializeField] private GameObject panelOutOfCarrotLabels;
            [SerializeField] private GameObject labelNotEnoughCarrots;

            public GameObject PanelOutOfCarrots { get => panelOutOfCarrots; }
            public GameObject PanelOutOfCarrotLabels { get => panelOutOfCarrotLabels; }
            public GameObject LabelNotEnoughCarrots { get => labelNotEnoughCarrots; }
        }
    }
}
