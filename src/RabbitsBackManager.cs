/*
 * Plays the background rabbits' cheer animations and a cheer sound when one of three signals
 * fires: catching a carrot, a successful shot or a perfect shot. Each handler works on the current
 * level's RabbitsBackHolder and does nothing when that level has none. For each rabbit it clears
 * the animator bool, shows the rabbit, then sets the bool again. A carrot catch drives all three
 * rabbits, a perfect shot two and a successful shot only the clap rabbit.
 */
using UnityEngine;
using Zenject;

namespace SolraVio
{
    public class RabbitsBackManager : IInitializable, System.IDisposable
    {
        private readonly Settings settings;
        private readonly LevelsManager lvlManager;
        private readonly MenuHandler menuHandler;
        private readonly AudioPlayer auPlayer;
        private SignalCatchCarrot signalCatchCarr;
        private SignalSuccessfulShot signalSuccessShot;
        private SignalPerfectShot signalPerfectShot;

        public RabbitsBackManager(Settings settings, LevelsManager lvlManager,
            SignalCatchCarrot signalCatchCarr, SignalSuccessfulShot signalSuccessShot,
            SignalPerfectShot signalPerfectShot, MenuHandler menuHandler, AudioPlayer auPlayer)
        {
            this.settings = settings;
            this.lvlManager = lvlManager;
            this.signalCatchCarr = signalCatchCarr;
            this.signalSuccessShot = signalSuccessShot;
            this.signalPerfectShot = signalPerfectShot;
            this.menuHandler = menuHandler;
            this.auPlayer = auPlayer;
        }

        /// <summary>
        /// Read again on each access, so it follows the current level and can be null.
        /// </summary>
        private RabbitsBackHolder RabbitsBackHol => lvlManager.CurrentLevel.RabbitsBackHol;

        public void Initialize()
        {
            // Handlers are attached here and removed in Dispose with the same three operations.
            signalCatchCarr += OnCatchCarrot;
            signalSuccessShot += OnSuccessShot;
            signalPerfectShot += OnPerfectShot;
        }

        public void Dispose()
        {
            signalCatchCarr -= OnCatchCarrot;
            signalSuccessShot -= OnSuccessShot;
            signalPerfectShot -= OnPerfectShot;
        }

        private void OnCatchCarrot()
        {
            // The holder is null-checked once, but the property is read again for each call below.
            if (RabbitsBackHol == null) return;

            // Setting the bool false before showing and true after means an animation already on
            // is switched off and then back on, rather than left set.
            TurnOnRabbitAnim(RabbitsBackHol.AnimRabbitCard, false);
            TurnOnRabbitAnim(RabbitsBackHol.AnimRabbitClap, false);
            TurnOnRabbitAnim(RabbitsBackHol.AnimRabbitClapJump, false);

            RabbitsBackHol.ShowRabbitCard(true);
            RabbitsBackHol.ShowRabbitClap(true);
            RabbitsBackHol.ShowRabbitClapJump(true);

            TurnOnRabbitAnim(RabbitsBackHol.AnimRabbitCard, true);
            TurnOnRabbitAnim(RabbitsBackHol.AnimRabbitClap, true);
            TurnOnRabbitAnim(RabbitsBackHol.AnimRabbitClapJump, true);
            
            // The cheer plays once per signal, whatever number of rabbits reacted.
            PlayCheers();
        }

        private void OnSuccessShot()
        {
            if (RabbitsBackHol == null) return;

            TurnOnRabbitAnim(RabbitsBackHol.AnimRabbitClap, false);
            RabbitsBackHol.ShowRabbitClap(true);
            TurnOnRabbitAnim(RabbitsBackHol.AnimRabbitClap, true);
            
            PlayCheers();
        }

        private void OnPerfectShot()
        {
            if (RabbitsBackHol == null) return;

            TurnOnRabbitAnim(RabbitsBackHol.AnimRabbitClap, false);
            TurnOnRabbitAnim(RabbitsBackHol.AnimRabbitClapJump, false);

            RabbitsBackHol.ShowRabbitClap(true);
            RabbitsBackHol.ShowRabbitClapJump(true);

            TurnOnRabbitAnim(RabbitsBackHol.AnimRabbitClap, true);
            TurnOnRabbitAnim(RabbitsBackHol.AnimRabbitClapJump, true);
            
            PlayCheers();
        }

        private void PlayCheers()
        {
            // The sound goes through the menu handler's AudioSource, not one owned by this class.
            auPlayer.PlayOneShot(menuHandler.AuSource, settings.Cheers);
        }

        /// <summary>
        /// One parameter name from Settings drives all three animators, so each rabbit's controller
        /// needs a bool of that name.
        /// </summary>
        private void TurnOnRabbitAnim(Animator rabbitAnimator, bool isOn)
        {
            rabbitAnimator.SetBool(settings.KeyAnimTurnON, isOn);
        }

        [System.Serializable]
        public class Settings
        {
            [SerializeField] private string keyAnimTurnON;
            [SerializeField] private AudioClipHolder cheers;

            public string KeyAnimTurnON => keyAnimTurnON;
            public AudioClipHolder Cheers => cheers;
        }
    }
}
