/*
 * Runs the revive offer after a loss. Start picks the panel and carrot price from
 * gameInfo.count2ndChance, binds the button and ad-finished events, can loop a pulse on the
 * watch-ad button, and starts a one-second countdown on menuHandler.Async. When the countdown runs
 * out it calls CloseRewVideo, which resets count2ndChance and goes to GameOver. The canCountDown
 * flag is shared by the coroutine and the handlers, and clearing it ends the loop after its
 * current wait. Stop clears every tween, stops the coroutine, removes the handlers, hides the
 * panel and restores the button scale.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace SolraVio
{
	public class MenuStateReviveForVideo : MenuState
	{
        private readonly SceneObjSettings scSettings;
        private readonly Settings settings;
        private readonly GameController.Settings gameSettings;
        private readonly GameInfo gameInfo;
        private readonly AudioPlayer audioPlayer;
        /// <summary>
        /// Scene scale of the watch-ad button, read once in the constructor. It is the base of the
        /// pulse and is put back in Stop.
        /// </summary>
        private Vector3 initBtnAdtScale;
        /// <summary>
        /// Created once with the object and passed to BtnsAnimation on each Start that animates.
        /// </summary>
        private readonly Sequence seqScale = DOTween.Sequence();

        /// <summary>
        /// Loop condition of IECountDown. Start clears it, the coroutine sets it, and the watch,
        /// close and timeout paths clear it to end the loop.
        /// </summary>
        private bool canCountDown;
        /// <summary>
        /// Keeps the exact enumerator started in Start, because StopCoroutine in Stop needs that
        /// same instance.
        /// </summary>
        private IEnumerator countDown;

        /// <summary>
        /// Carrot price of a revive, taken from Digits. A count outside 1 to 3 leaves the value and
        /// the panels from the previous Start in place.
        /// </summary>
        private int eatCarrotValue;

        public MenuStateReviveForVideo(Settings settings, SceneObjSettings scSettings, GameController.Settings gameSettings, GameInfo gameInfo, AudioPlayer audioPlayer, MenuHandler menuHandler) : base(menuHandler)
        {
            this.scSettings = scSettings;
            this.gameSettings = gameSettings;
            this.settings = settings;
            this.gameInfo = gameInfo;
            this.audioPlayer = audioPlayer;
            initBtnAdtScale = scSettings.BtnWatchAd.localScale;
        }

        public override void Start()
        {
            menuHandler.BackVioletCarr.SetActive(false);
            canCountDown = false;
            // Count 1 shows the watch-or-eat panel with Digits[0]. Counts 2 and 3 show the
            // eat-only panel with Digits[1] and Digits[2]. Digits therefore needs at least three
            // entries.
            if (gameInfo.count2ndChance == 1)
            {
                SetPanel(PanelType.WatchOrEat, settings.Digits[0].Pic);
                eatCarrotValue = settings.Digits[0].Value;
            }
            else if (gameInfo.count2ndChance == 2)
            {
                SetPanel(PanelType.Eat, settings.Digits[1].Pic);
                eatCarrotValue = settings.Digits[1].Value;
            }
            else if (gameInfo.count2ndChance == 3)
            {
                SetPanel(PanelType.Eat, settings.Digits[2].Pic);
                eatCarrotValue = settings.Digits[2].Value;
            }

            menuHandler.BackGroundFaded.SetActive(true);
            scSettings.PanelReviveVideo.SetActive(true);

            // Shows the full time at once, before the coroutine's first pass writes the same value
            // again.
            scSettings.TxtCountDown.text = "" + settings.TimeAmount;

            MenuEventRevive.OnBtnWatchVideo += RewardedVideoWatch;
            MenuEventRevive.OnBtnClose += CloseRewVideo;
            MenuEventRevive.OnBtnGoToShop += GoToShop;
            MenuEventRevive.OnBtnEatCarrots += EatCarrots;

            // Static ad event. It restarts the level whenever a rewarded video ends while this
            // state is active.
            AdsCtrl.OnRewVideoFinished += RewVideoFinished;

            if (settings.IsAnimateBtnWatch)
            {
                BtnsAnimation(scSettings.BtnWatchAd, initBtnAdtScale, settings.ScalerBtnAd, seqScale);
            }

            // TimeAmount is an int and is widened to the float parameter.
            countDown = IECountDown(settings.TimeAmount);
            menuHandler.Async.StartCoroutine(countDown);
        }

        public override void Stop()
        {
	        // DOTween.Clear kills every tween in the game, not only seqScale. The false argument
	        // keeps DOTween itself initialised.
	        DOTween.Clear(false);
            menuHandler.Async.StopCoroutine(countDown);
            MenuEventRevive.OnBtnWatchVideo -= RewardedVideoWatch;
            MenuEventRevive.OnBtnClose -= CloseRewVideo;
            MenuEventRevive.OnBtnGoToShop -= GoToShop;
            MenuEventRevive.OnBtnEatCarrots -= EatCarrots;

            AdsCtrl.OnRewVideoFinished -= RewVideoFinished;

            // The countdown was stopped above; the flag is cleared too.
            canCountDown = false;

            menuHandler.BackGroundFaded.SetActive(false);
            scSettings.PanelReviveVideo.SetActive(false);
            // The pulse may stop mid-scale, so the button is snapped back to its original size.
            scSettings.BtnWatchAd.localScale = initBtnAdtScale;
        }

        /// <summary>
        /// Turns one panel on and the other off, then sets that panel's digit image. The two panel
        /// types have separate image fields.
        /// </summary>
        private void SetPanel(PanelType panel, Sprite digitSprite)
        {
            switch (panel)
            {
                case PanelType.WatchOrEat:
                    scSettings.PanelWatchAndCarrotsObj.Panel.SetActive(true);
                    scSettings.PanelEatCarrotsObj.Panel.SetActive(false);

                    scSettings.PanelWatchAndCarrotsObj.ImgCarrDigit.sprite = digitSprite;
                    break;

                case PanelType.Eat:
                    scSettings.PanelWatchAndCarrotsObj.Panel.SetActive(false);
                    scSettings.PanelEatCarrotsObj.Panel.SetActive(true);

                    scSettings.PanelEatCarrotsObj.ImgCarrDigit.sprite = digitSprite;
                    break;
            }
        }

        /// <summary>
        /// Stops the countdown first, so the timeout cannot send the player to GameOver while the
        /// ad plays.
        /// </summary>
        private void RewardedVideoWatch()
        {
            canCountDown = false;
            AdsCtrl.GetInstance().RewardedVideo();
        }

        private void RewVideoFinished()
        {
	        // Adds gameSettings.GameCarrotCost carrots as the reward, then restarts the level. The
	        // false argument is passed through unchanged.
	        DataPrefsSaver.instance.CarrotsCount += gameSettings.GameCarrotCost;
            GameEvent.OnRestartLevel(false);
        }

        private void CloseRewVideo()
        {
            // The guard stops this from sending the player to GameOver from another screen.
            if(menuHandler.State != MenuStates.Revive4Video)
            {
                return;
            }
            canCountDown = false;
                
            // Resets the chance count so a later out-of-carrots screen shows its count-0 labels.
            gameInfo.count2ndChance = 0;
            menuHandler.ChangeState(MenuStates.GameOver);
        }

        private void EatCarrots()
        {
	        // Premium players revive at no carrot cost and without the eat sound.
	        if (DataPrefsSaver.instance.IsBunnyPremium)
	        {
		        GameEvent.OnRestartLevel(false);
		        return;
	        }
	        
            // Spends exactly the price when it is affordable, so 10 carrots against a price of 10
            // leaves 0. With 9 the OutOfCarrots state opens and nothing is taken.
            if (DataPrefsSaver.instance.CarrotsCount >= eatCarrotValue)
            {
	            DataPrefsSaver.instance.CarrotsCount -= eatCarrotValue;
                audioPlayer.PlayOneShot(menuHandler.AuSource, settings.CarrotEat);
                GameEvent.OnRestartLevel(false);
            }
            else
            {
                menuHandler.ChangeState(MenuStates.OutOfCarrots);
            }
        }

        private void GoToShop()
        {
            menuHandler.ChangeState(MenuStates.Shop);
        }

        /// <summary>
        /// Updates the text, waits one second and counts up. With a duration of 5 the text reads 5,
        /// 4, 3, 2, 1, 0, and after the sixth second elapsed is 6 &gt; 5, which calls
        /// CloseRewVideo. Text showing a fraction would need a non-whole duration, which TimeAmount
        /// cannot give.
        /// </summary>
        private IEnumerator IECountDown(float duration)
        {
            float timeElapsed = 0;
            canCountDown = true;

            while (canCountDown)
            {
                scSettings.TxtCountDown.text = "" + (duration - timeElapsed);

                yield return new WaitForSeconds(1);
                timeElapsed++;

                // The strict comparison keeps the 0 on screen for a full second before closing.
                if (timeElapsed > duration)
                {
                    canCountDown = false;
                    CloseRewVideo();
                }
                // Caps the loop at 13 seconds whatever the duration. With a duration of 15 it ends
                // after the text shows 3, with no close.
                if (timeElapsed > 12)
                {
                    canCountDown = false;
                }
            }
        }

        /// <summary>
        /// Builds two steps of DuratAnimBtnAd each, out to the scaled size and back. An initial
        /// scale of (1,1,1) with scaler (1.1,1.2) pulses to (1.1,1.2,1) and back, and z never
        /// changes.
        /// </summary>
        private void BtnsAnimation(Transform trans,
            Vector3 initScale,
            Vector2 scaler,
            Sequence seqScale)
        {
            var toSpreadBtnScale = new Vector3(initScale.x * scaler.x, initScale.y * scaler.y, initScale.z);
            var toScrinkBtnScale = new Vector3(initScale.x, initScale.y, initScale.z);

            seqScale.Append(trans.DOScale(toSpreadBtnScale, settings.DuratAnimBtnAd));
            seqScale.Append(trans.DOScale(toScrinkBtnScale, settings.DuratAnimBtnAd));

            // A loop count of -1 makes DOTween repeat the sequence forever, until a kill such as
            // the Clear in Stop.
            seqScale.SetLoops(-1);
        }

        [Serializable]
        public class SceneObjSettings
        {
            [SerializeField] private GameObject panelReviveVideo;
            [SerializeField] private Text txtCountDown;
            [SerializeField] private Transform btnWatchAd;

            [SerializeField] private RectTransform btnEatMoreCarrots;

            [Space(5)]
            [SerializeField] private PanelWatchAndCarrots panelWatchAndCarrots;
            [SerializeField] private PanelEatCarrots panelEatCarrots;


            public GameObject PanelReviveVideo { get => panelReviveVideo; }
            public Text TxtCountDown { get => txtCountDown; }
            public Transform BtnWatchAd { get => btnWatchAd; }
            public RectTransform BtnEatMoreCarrots { get => btnEatMoreCarrots; }
            public PanelWatchAndCarrots PanelWatchAndCarrotsObj { get => panelWatchAndCarrots; }
            public PanelEatCarrots PanelEatCarrotsObj { get => panelEatCarrots; }

            [Serializable]
            public class PanelWatchAndCarrots
            {
                [SerializeField] private GameObject panel;
                [SerializeField] private Image imgCarrDigit;

                public GameObject Panel { get => panel; }
                public Image ImgCarrDigit { get => imgCarrDigit; }
            }

            [Serializable]
            public class PanelEatCarrots
            {
                [SerializeField] private GameObject panel;
                [SerializeField] private Image imgCarrDigit;

                public GameObject Panel { get => panel; }
                public Image ImgCarrDigit { get => imgCarrDigit; }
            }
        }

        [Serializable]
        public class Settings
        {
            [SerializeField] private bool isAnimateBtnWatch;

            [SerializeField] private int timeAmount;

            [SerializeField] private Vector2 scalerBtnAd;
            [SerializeField] private float duratAnimBtnAd;

            /// <summary>
            /// Indexed 0 to 2 by count2ndChance minus one. Each entry pairs the digit picture with
            /// the carrot price it shows.
            /// </summary>
            [SerializeField] private Digit[] digits;

            [Space(5)]
            [SerializeField] private PanelWatchAndCarrots panelWatchAndCarrots;
            [SerializeField] private PanelEatCarrots panelEatCarrots;

            [SerializeField] private AudioClipHolder carrotEat;


            public bool IsAnimateBtnWatch { get => isAnimateBtnWatch; }
            public int TimeAmount { get => timeAmount; }
            public Vector2 ScalerBtnAd { get => scalerBtnAd; }
            public float DuratAnimBtnAd { get => duratAnimBtnAd; }
            public Digit[] Digits { get => digits; }
            public PanelWatchAndCarrots PanelWatchAndCarrotsObj { get => panelWatchAndCarrots; }
            public PanelEatCarrots PanelEatCarrotsObj { get => panelEatCarrots; }
            public AudioClipHolder CarrotEat { get => carrotEat; }

            [Serializable]
            public class PanelWatchAndCarrots
            {
                [SerializeField] private Vector2 posBtnEatCarr;
                public Vector2 PosBtnEatCarr { get => posBtnEatCarr; }
            }

            [Serializable]
            public class PanelEatCarrots
            {
                [SerializeField] private Vector2 posBtnEatCarr;
                public Vector2 PosBtnEatCarr { get => posBtnEatCarr; }
            }

            [Serializable]
            public class Digit
            {
                [SerializeField] private Sprite pic;
                [SerializeField] private int value;

                public Sprite Pic { get => pic; }
                public int Value { get => value; }
            }
        }

        /// <summary>
        /// Chooses between the panel with watch-ad and eat options and the panel offering only eat.
        /// </summary>
        private enum PanelType
        {
            WatchOrEat,
            Eat
        }
    }
}
