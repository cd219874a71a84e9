/*
 * A scene installer that registers the game's services, their scene-object settings and the
 * gameplay signals in the Zenject container. Most services are bound twice, once under all their
 * interfaces and once under their concrete type, and with AsSingle both bindings resolve to the
 * same instance. This lets the container drive lifecycle interfaces such as GameController's
 * IInitializable, ITickable and IDisposable while other classes inject the concrete type directly.
 * The inspector-filled Settings object supplies scene references, which are bound as instances,
 * and the gameplay tuning values come from separate asset installers.
 */
using System;
using UnityEngine;
using Zenject;

namespace SolraVio
{
    public class SolraVioInstaller : MonoInstaller
    {
        [SerializeField]
        private Settings settings;

        public override void InstallBindings()
        {
            InstallGolf();
            InstallSettings();
            InstallSignal();
        }

        private void InstallGolf()
        {
            // The interface binding lets Zenject call lifecycle methods, and the concrete binding
            // below shares the same single instance with classes that inject AdsSettings by type.
            Container.BindAllInterfaces<AdsSettings>().To<AdsSettings>().AsSingle();
            Container.Bind<AdsSettings>().AsSingle();

            Container.BindAllInterfaces<PurchaseResponder>().To<PurchaseResponder>().AsSingle();
            Container.Bind<PurchaseResponder>().AsSingle();

            // InitData, LeaderBoardSettings and GameInfo are bound only under their concrete type,
            // so the container drives none of their interface methods.
            Container.Bind<InitData>().AsSingle();

            Container.Bind<LeaderBoardSettings>().AsSingle();

            Container.BindAllInterfaces<ShareSettings>().To<ShareSettings>().AsSingle();
            Container.Bind<ShareSettings>().AsSingle();

            Container.BindAllInterfaces<NewRecordChecker>().To<NewRecordChecker>().AsSingle();
            Container.Bind<NewRecordChecker>().AsSingle();

            Container.BindAllInterfaces<ParticlesManager>().To<ParticlesManager>().AsSingle();
            Container.Bind<ParticlesManager>().AsSingle();

            Container.BindAllInterfaces<AudioWarehouse>().To<AudioWarehouse>().AsSingle();
            Container.Bind<AudioWarehouse>().AsSingle();

            Container.BindAllInterfaces<CameraRatioMaker>().To<CameraRatioMaker>().AsSingle();
            Container.Bind<CameraRatioMaker>().AsSingle();

            Container.BindAllInterfaces<GameController>().To<GameController>().AsSingle();
            Container.Bind<GameController>().AsSingle();

            Container.BindAllInterfaces<MoverToNexLevel>().To<MoverToNexLevel>().AsSingle();
            Container.Bind<MoverToNexLevel>().AsSingle();

            Container.BindAllInterfaces<Ball>().To<Ball>().AsSingle();
            Container.Bind<Ball>().AsSingle();
            // The state factories are bound alongside the Ball and PunchCursor that presumably use
            // them to build their states.
            Container.Bind<BallStateFactory>().AsSingle();

            Container.BindAllInterfaces<PunchCursor>().To<PunchCursor>().AsSingle();
            Container.Bind<PunchCursor>().AsSingle();
            Container.Bind<PunchStateFactory>().AsSingle();

            Container.BindAllInterfaces<ThemesController>().To<ThemesController>().AsSingle();
            Container.Bind<ThemesController>().AsSingle();

            Container.BindAllInterfaces<LevelsManager>().To<LevelsManager>().AsSingle();
            Container.Bind<LevelsManager>().AsSingle();

            Container.BindAllInterfaces<LevelsMatcher>().To<LevelsMatcher>().AsSingle();
            Container.Bind<LevelsMatcher>().AsSingle();

            Container.BindAllInterfaces<RabbitsManager>().To<RabbitsManager>().AsSingle();
            Container.Bind<RabbitsManager>().AsSingle();

            Container.BindAllInterfaces<RabbitsBackManager>().To<RabbitsBackManager>().AsSingle();
            Container.Bind<RabbitsBackManager>().AsSingle();
            
            Container.BindAllInterfaces<BackGroundMusicPlayer>().To<BackGroundMusicPlayer>().AsSingle();
            Container.Bind<BackGroundMusicPlayer>().AsSingle();

            Container.BindAllInterfaces<CameraCtrl>().To<CameraCtrl>().AsSingle();
            Container.Bind<CameraCtrl>().AsSingle();

            // A single GameInfo is shared, so the controller's per-run counters are the same
            // object every other injector sees.
            Container.Bind<GameInfo>().AsSingle();

            Container.BindAllInterfaces<TapAreaClicker>().To<TapAreaClicker>().AsSingle();
            Container.Bind<TapAreaClicker>().AsSingle();

        }

        private void InstallSettings()
        {
            // The ball settings are nested one level deeper, so each of their three parts is bound
            // separately by its own type.
            Container.BindInstance(settings.ball.ballSettings);
            Container.BindInstance(settings.ball.stateDead);
            Container.BindInstance(settings.ball.statePunched);

            Container.BindInstance(settings.punchCursor);
            
            Container.BindInstance(settings.themeData);
            Container.BindInstance(settings.levels);
            Container.BindInstance(settings.backMusic);
            Container.BindInstance(settings.camera);

            Container.BindInstance(settings.newRecordChecker);
            Container.BindInstance(settings.tapAreaClicker);
            Container.BindInstance(settings.auWareHouse);
        }

        private void InstallSignal()
        {
            // Declares each signal type so it can be injected. GameController subscribes to
            // SignalFlagBottomTouch and SignalLvlComplete.
            Container.BindSignal<SignalCatchCarrot>();
            Container.BindSignal<SignalSuccessfulShot>();
            Container.BindSignal<SignalPerfectShot>();
            Container.BindSignal<SignalFlagBottomTouch>();
            Container.BindSignal<SignalLvlComplete>();
        }

        /// <summary>
        /// Scene-object settings filled in the inspector. Each field's type is distinct from the
        /// Settings types bound by the asset installers, so both kinds can be injected into the
        /// same class.
        /// </summary>
        [Serializable]
        public class Settings
        {
            public BallSettings ball;
            public PunchCursor.SceneObjSettings punchCursor;
            public ThemesController.SceneObjSettings themeData;
            public LevelsManager.SceneObjSettings levels;
            public BackGroundMusicPlayer.SceneObjSettings backMusic;
            public CameraCtrl.SceneObjSettings camera;
            public NewRecordChecker.SceneSettings newRecordChecker;
            public TapAreaClicker.SceneSettings tapAreaClicker;
            public AudioWarehouse.SceneSettings auWareHouse;

            [Serializable]
            public class BallSettings
            {
                public Ball.SceneObjSettings ballSettings;
                public BallStateDead.SceneObjSettings stateDead;
                public BallStatePunched.SceneObjSettings statePunched;
            }
        }
    }
}
