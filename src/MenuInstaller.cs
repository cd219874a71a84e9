/*
 * Scene installer that wires the menu into Zenject. InstallBindings registers services, factories
 * and signals, then binds each serialized settings block so every menu state and controller can
 * receive its scene references by type. Controllers are bound twice, once for all their interfaces
 * and once as the concrete type. Both bindings use AsSingle, so they resolve to one shared
 * instance. The prefab factories for flags, themes and language flags read their prefabs from the
 * same serialized settings, so those fields must be assigned before installation.
 */
using UnityEngine;
using Zenject;


namespace SolraVio {
    public class MenuInstaller : MonoInstaller
    {
        [SerializeField]
        MenuSettings settings;


        public override void InstallBindings()
        {
            InstallMenu();
            InstallSettings();
            InstallSignal();
        }

        private void InstallMenu()
        {
            Container.Bind<MenuStateFactory>().AsSingle();

            // BindAllInterfaces makes lookups by any implemented interface, including Zenject's
            // lifecycle interfaces, reach this class; the following concrete binding allows
            // injection by the class type.
            Container.BindAllInterfaces<BtnSoundController>().To<BtnSoundController>().AsSingle();
            Container.Bind<BtnSoundController>().AsSingle();

            Container.BindAllInterfaces<BtnPauseCtrl>().To<BtnPauseCtrl>().AsSingle();
            Container.Bind<BtnPauseCtrl>().AsSingle();

            Container.BindAllInterfaces<BtnTheme>().To<BtnTheme>().AsSingle();
            Container.Bind<BtnTheme>().AsSingle();

            Container.BindAllInterfaces<MenuHandler>().To<MenuHandler>().AsSingle();
            Container.Bind<MenuHandler>().AsSingle();

            Container.Bind<AudioPlayer>().AsSingle();

            // Factories that create UI items by instantiating the configured prefabs, with
            // injection into the new objects.
            Container.BindFactory<UIFlagTheme, UIFlagTheme.Factory>().FromPrefab(settings.uiFlagsSpawner.FlagPrefab);
            Container.BindFactory<UITheme, UITheme.Factory>().FromPrefab(settings.uiThemesSpawner.ThemePrefab);

            // Created on a new GameObject, giving non-MonoBehaviour classes a component host for
            // StartCoroutine.
            Container.Bind<AsyncProcessor>().FromGameObject().AsSingle();

            Container.BindAllInterfaces<UIFlagsSpawner>().To<UIFlagsSpawner>().AsSingle();
            Container.Bind<UIFlagsSpawner>().AsSingle();

            Container.BindAllInterfaces<UIThemesSpawner>().To<UIThemesSpawner>().AsSingle();
            Container.Bind<UIThemesSpawner>().AsSingle();

            Container.BindFactory<UILanguageFlag, UILanguageFlag.Factory>().FromPrefab(settings.localization.LangFlagPrefab);
            Container.BindAllInterfaces<MyLocalizationManager>().To<MyLocalizationManager>().AsSingle();
            Container.Bind<MyLocalizationManager>().AsSingle();
        }

        private void InstallSettings()
        {
            // Each block is bound by its own type, so two blocks of the same type would give an
            // ambiguous binding.
            Container.BindInstance(settings.menu);
            Container.BindInstance(settings.stateHomeScreen);
            Container.BindInstance(settings.stateStart);
            Container.BindInstance(settings.stateGameOver);
            Container.BindInstance(settings.stateRateUs);
            Container.BindInstance(settings.stateTimer);
            Container.BindInstance(settings.stateThemes);
            Container.BindInstance(settings.stateShop);
            Container.BindInstance(settings.stateOutOfCarrots);
            Container.BindInstance(settings.stateRevive4Video);
            Container.BindInstance(settings.stateTutorial);
            Container.BindInstance(settings.stateTest);
            Container.BindInstance(settings.btnSoundCtrl);
            Container.BindInstance(settings.btnPauseCtrl);
            Container.BindInstance(settings.uiFlagsSpawner);
            Container.BindInstance(settings.uiThemesSpawner);
            Container.BindInstance(settings.localization);
        }

        private void InstallSignal()
        {
            // Declares the signals so they can be injected, fired and subscribed to within this
            // container.
            Container.BindSignal<SignalFlagBuy>();
            Container.BindSignal<SignalThemeBuy>();
            Container.BindSignal<SignalThemeSelect>();
            Container.BindSignal<SignalSkipTutorial>();
        }


        /// <summary>
        /// Public fields filled in the inspector that hold the scene references for every menu
        /// state and controller.
        /// </summary>
        [System.Serializable]
        public class MenuSettings
        {
            public GameObject MenuEvent;
            public MenuHandler.SceneObjSettings menu;
            [Space(5)]
            public MenuStateHomeScreen.SceneObjSettings stateHomeScreen;
            public MenuStateStart.SceneSettings stateStart;
            public MenuStateGameOver.SceneObjSettings stateGameOver;
            public MenuStateRateUs.SceneObjSettings stateRateUs;
            public MenuStateTimerShow.SceneObjSettings stateTimer;
            public MenuStateTheme.SceneObjSettings stateThemes;
            public MenuStateShop.SceneObjSettings stateShop;
            public MenuStateOutOfCarrots.SceneObjSettings stateOutOfCarrots;
            public MenuStateReviveForVideo.SceneObjSettings stateRevive4Video;
            public MenuStateTutorial.SceneObjSettings stateTutorial;
            public MenuStateTest.SceneSettings stateTest;
            [Space(5)]
            public BtnSoundController.SceneObjSettings btnSoundCtrl;
            public BtnPauseCtrl.SceneObjSettings btnPauseCtrl;
            public UIFlagsSpawner.SceneObjSettings uiFlagsSpawner;
            public UIThemesSpawner.SceneObjSettings uiThemesSpawner;
            [Space(5)]
            public MyLocalizationManager.SceneSettings localization;
        }
    }
}
