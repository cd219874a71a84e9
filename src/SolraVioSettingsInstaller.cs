/*
 * Binds sixteen settings objects, each under its own type, covering the controller, ball and punch
 * states, themes, levels, rabbits, camera, records, particles, leaderboards and purchases. Classes
 * ask for them by type through Zenject injection.
 */
using UnityEngine;
using Zenject;

namespace SolraVio
{
    /// <summary>
    /// Asset with the gameplay tuning values, bound alongside the scene references from
    /// SolraVioInstaller.
    /// </summary>
    [CreateAssetMenu(fileName = "SolraVioSettingsInstaller",
    menuName = "Installers/SolraVioSettingsInstaller")]
    public class SolraVioSettingsInstaller : ScriptableObjectInstaller<SolraVioSettingsInstaller>
    {
        /// <summary>
        /// Injected into GameController's constructor, where it provides the frame rate, carrot
        /// costs, revive limit, delays and menu options.
        /// </summary>
        [SerializeField]
        private GameController.Settings gameController;
        [Space(5)]
        [SerializeField]
        private BallStatePunched.Settings ballStatePunched;
        [SerializeField]
        private BallStateDead.Settings ballStateDead;
        [Space(5)]
        [SerializeField]
        private PunchStateRotate.Settings punchStateRotate;
        [SerializeField]
        private ThemesController.Settings themeData;
        [Space(5)]
        [SerializeField]
        private LevelsManager.Settings levels;
        [SerializeField]
        private MoverToNexLevel.Settings moverToNextLevel;
        [SerializeField]
        private LevelsMatcher.Settings levelsMatcher;
        [Space(5)]
        [SerializeField]
        private RabbitsManager.Settings rabbitsManager;
        [SerializeField]
        private RabbitsBackManager.Settings backRabbits;
        [Space(5)]
        [SerializeField]
        private CameraCtrl.Settings camera;
        [SerializeField]
        private CameraRatioMaker.Settings cameraRatio;
        [Space(5)]
        [SerializeField]
        private NewRecordChecker.Settings newRecordChecker;
        [SerializeField]
        private ParticlesManager.Settings particlesManager;
        /// <summary>
        /// GameController reads DoAuthenticate from this object in Initialize to decide whether to
        /// authenticate leaderboards.
        /// </summary>
        [SerializeField]
        private LeaderBoardSettings.Settings leaderBoards;
        [SerializeField]
        private PurchaseResponder.Settings purchaseRespond;

        /// <summary>
        /// Binding order does not matter, because each object is registered as an instance of a
        /// distinct type.
        /// </summary>
        public override void InstallBindings()
        {
            Container.BindInstance(gameController);
            Container.BindInstance(ballStatePunched);
            Container.BindInstance(ballStateDead);
            Container.BindInstance(punchStateRotate);
            Container.BindInstance(themeData);
            Container.BindInstance(levels);
            Container.BindInstance(moverToNextLevel);
            Container.BindInstance(levelsMatcher);
            Container.BindInstance(rabbitsManager);
            Container.BindInstance(backRabbits);
            Container.BindInstance(camera);
            Container.BindInstance(cameraRatio);
            Container.BindInstance(newRecordChecker);
            Container.BindInstance(particlesManager);
            Container.BindInstance(leaderBoards);
            Container.BindInstance(purchaseRespond);

        }
    }
}
