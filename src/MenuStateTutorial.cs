/*
 * Menu state that runs the tutorial in three steps: touch and hold, release, end. Start shows the
 * tutorial panel and close button, sets the first step and subscribes to the close-button and
 * tap-area events; Stop hides them and unsubscribes. A tap moves the hold step to the release
 * step, and the next mouse-button release seen in Update moves it to the end step. AnimCtrl swaps
 * the tutorial images for each step. The close button ends the tutorial early by killing the ball
 * and firing the skip signal, and both paths save the tutorial as passed.
 */
using System;
using UnityEngine;
using Zenject;

namespace SolraVio
{
    public class MenuStateTutorial : MenuState
    {
        private enum TutorialStates
        {
            TouchAndHold,
            Release,
            EndTutorial,
        }

        /// <summary>
        /// This field is injected rather than passed to the constructor, and only the close-button
        /// handler uses it.
        /// </summary>
        [Inject] private Ball ball;
        private readonly SceneObjSettings scSettings;
        private readonly Settings settings;

        private TutorialStates state;
        private readonly AudioWarehouse auWareHouse;
        private readonly SignalSkipTutorial signalSkipTutorial;
        private readonly ParticlesManager particleManager;
        private readonly GameInfo gameInfo;

        public MenuStateTutorial(SceneObjSettings scSettings, AudioWarehouse auWareHouse, MenuHandler menuHandler,
            SignalSkipTutorial signalSkipTutorial, Settings settings, ParticlesManager particleManager,
            GameInfo gameInfo) :
            base(menuHandler)
        {
            this.auWareHouse = auWareHouse;
            this.scSettings = scSettings;
            this.signalSkipTutorial = signalSkipTutorial;
            this.settings = settings;
            this.particleManager = particleManager;
            this.gameInfo = gameInfo;
        }

        public override void Start()
        {
            menuHandler.PanelInGame.SetActive(true);

            menuHandler.BackVioletCarr.SetActive(false);
            menuHandler.ClockHolder.SetActive(false);
            scSettings.PanelTutorial.gameObject.SetActive(true);

            menuHandler.BtnClose.SetActive(true);

            // Marks in the game info that the last level was the tutorial; nothing else in this
            // class reads it.
            gameInfo.isLastLvlTut = true;
            state = TutorialStates.TouchAndHold;
            AnimCtrl(state);

            // The removals in Stop must balance these subscriptions, or a later Start would add
            // second handlers and each tap or close would run twice.
            MenuEvent.OnBtnClose += ClickBtnClose;
            TapAreaClicker.OnTap += Tap;
        }

        public override void Update()
        {
            // The release step is only reached through Tap, so a button release during the hold
            // step does nothing; this check runs every frame while the state is active.
            if (Input.GetMouseButtonUp(0) && state == TutorialStates.Release)
            {
                state = TutorialStates.EndTutorial;
                AnimCtrl(state);
            }
        }

        public override void Stop()
        {
            scSettings.PanelTutorial.gameObject.SetActive(false);
            menuHandler.PanelInGame.SetActive(false);

            menuHandler.BtnClose.SetActive(false);

            MenuEvent.OnBtnClose -= ClickBtnClose;
            TapAreaClicker.OnTap -= Tap;
        }

        private void Tap()
        {
            // Taps in any other step are ignored, so repeated taps cannot jump past the release
            // step.
            if (state == TutorialStates.TouchAndHold)
            {
                state = TutorialStates.Release;
                AnimCtrl(state);
            }
        }

        private void AnimCtrl(TutorialStates state)
        {
            this.state = state;

            switch (state)
            {
                case TutorialStates.TouchAndHold:
                    scSettings.ImgTutorial1.SetActive(true);
                    scSettings.ImgTutorial2.SetActive(false);
                    break;
                case TutorialStates.Release:
                    // Plays the press particle and moves its transform to the scene's press point
                    // before switching to the second image.
                    particleManager.PlayParticleSys(settings.ParticlePress).transform.SetPos3D(scSettings.PressPoint.position);
                    scSettings.ImgTutorial1.SetActive(false);
                    scSettings.ImgTutorial2.SetActive(true);
                    break;
                case TutorialStates.EndTutorial:
                    scSettings.ImgTutorial1.SetActive(false);
                    scSettings.ImgTutorial2.SetActive(false);
                    // Reaching the end step saves the tutorial as passed; this method does not
                    // leave the state itself.
                    DataPrefsSaver.instance.IsTutorialPassed = true;
                    break;               
            }
        }

        private void ClickBtnClose()
        {
            // Mutes the ball's audio source, switches the ball to dead, and fires the skip signal
            // for its listeners.
            ball.AuSource.volume = 0;
            ball.ChangeState(BallStates.Dead);
            signalSkipTutorial.Fire();
            DataPrefsSaver.instance.IsTutorialPassed = true;
            // The close button is hidden here as well as in Stop, so it disappears at once even
            // before the state stops.
            menuHandler.BtnClose.SetActive(false);
        }

        [Serializable]
        public class SceneObjSettings
        {
            [SerializeField] private GameObject panelTutorial;
            [SerializeField] private GameObject imgTutorial1;
            [SerializeField] private GameObject imgTutorial2;
            [SerializeField] private Transform pressPoint;

            public GameObject PanelTutorial => panelTutorial;
            public GameObject ImgTutorial1 => imgTutorial1;
            public GameObject ImgTutorial2 => imgTutorial2;
            public Transform PressPoint => pressPoint;
        }

        [Serializable]
        public class Settings
        {
            [SerializeField] private ParticlesManager.ParticleType particlePress;

            public ParticlesManager.ParticleType ParticlePress => particlePress;
        }
    }
}
