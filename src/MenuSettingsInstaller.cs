/*
 * A project asset, created from the Installers menu, that holds inspector-edited settings objects
 * for the menu handler, each menu state, the sound, pause and theme buttons, the flag and theme
 * spawners, and localization. When the container installs it, InstallBindings registers each of
 * these objects, so any class that asks for one of these settings types by constructor or field
 * receives this asset's values.
 */
using UnityEngine;
using Zenject;

namespace SolraVio
{
    [CreateAssetMenu(fileName = "MenuSettingsInstaller",
    menuName = "Installers/MenuSettingsInstaller")]
    public class MenuSettingsInstaller : ScriptableObjectInstaller<MenuSettingsInstaller>
    {
        [SerializeField]
        private MenuHandler.MenuSettings menu;
        [Header("Menu states")]
        [SerializeField]
        private MenuStateHomeScreen.Settings stateHome;
        [SerializeField]
        private MenuStateTimerShow.Settings stateTimeShow;
        [SerializeField]
        private MenuStateGameOver.Settings stateGameOver;
        [SerializeField]
        private MenuStateTheme.Settings stateThemes;
        [SerializeField]
        private MenuStateShop.Settings stateShop;
        [SerializeField]
        private MenuStateReviveForVideo.Settings stateReviveForVideo;
        [SerializeField]
        private MenuStateTutorial.Settings stateTutorial;
        [Space(5)]
        [SerializeField]
        private BtnSoundController.Settings btnSoundCtrl;
        [SerializeField]
        private BtnPauseCtrl.Settings btnPauseCtrl;
        [SerializeField]
        private BtnTheme.Settings btnTheme;
        [Space(5)]
        [SerializeField]
        private UIFlagsSpawner.Settings uiFlagsSpawner;
        [SerializeField]
        private UIThemesSpawner.Settings uiThemesSpawner;
        [Space(5)]
        [SerializeField]
        private MyLocalizationManager.Settings localization;

        /// <summary>
        /// Each object is bound as an instance under its own type. Every field here has a distinct
        /// type, so each request resolves to exactly one object.
        /// </summary>
        public override void InstallBindings()
        {
            Container.BindInstance(menu);
            Container.BindInstance(stateHome);
            Container.BindInstance(stateTimeShow);
            Container.BindInstance(stateGameOver);
            Container.BindInstance(stateThemes);
            Container.BindInstance(stateShop);
            Container.BindInstance(stateReviveForVideo);
            Container.BindInstance(stateTutorial);
            Container.BindInstance(btnSoundCtrl);
            Container.BindInstance(btnPauseCtrl);
            Container.BindInstance(btnTheme);
            Container.BindInstance(uiFlagsSpawner);
            Container.BindInstance(uiThemesSpawner);
            Container.BindInstance(localization);
        }
    }
}
