/*
 * Runs the level countdown. Start shows the clock and close button, records the clock position,
 * and starts a coroutine that drains the indicator fill to 0 over TimeCountDown seconds, raising
 * GameEvent.OnTimeUp when it finishes. Each Update checks the fill, and once it drops below
 * StartShake the tick sound starts and the clock jitters around its recorded position. Stop clears
 * isTimeShow, which ends the coroutine early, then silences the clock and restores its position.
 * The close, sound-toggle and pause handlers are added in Start and removed in Stop or Dispose.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SolraVio {
	public class MenuStateTimerShow : MenuState {
		/// <summary>
		/// Injected by Zenject; ClickBtnClose mutes its audio source.
		/// </summary>
		[Inject]
		Ball ball;

		#region AdditionalClasses

		[System.Serializable]
		public class SceneObjSettings
		{
			[SerializeField]
			private Animator clockAnimator;
			[SerializeField]
			private Animator indicatorAnimator;
			[SerializeField]
			private AudioSource clockAuSource;

			public Animator ClockAnimator { get { return clockAnimator; } }
			public Animator IndicatorAnimator { get { return indicatorAnimator; } }
			public AudioSource ClockAuSource { get { return clockAuSource; } }
		}

		[System.Serializable]
		public class Settings
		{
			[SerializeField] private AudioWarehouse.UISoundTypes soundClockTick;

			[Space(5)]
			[SerializeField] private float timeCountDown;
			[SerializeField] private float shakeIntensity;
			[Range(0,1)] [SerializeField] private float startShake;

			public AudioWarehouse.UISoundTypes SoundClockTick { get { return soundClockTick; } }
			public float TimeCountDown { get { return timeCountDown; } }
			public float StartShake { get { return startShake; } }
			public float ShakeIntensity { get { return shakeIntensity; } }
		}

		#endregion


		readonly Settings settings;
		readonly SceneObjSettings scSettings;

		readonly AudioWarehouse auWarehouse;

		readonly GameInfo gameInfo;

		/// <summary>
		/// Cleared in Stop; ChangeFillAmount checks it every frame and quits without raising
		/// OnTimeUp once it is false.
		/// </summary>
		bool isTimeShow;
		/// <summary>
		/// Set once the fill crosses StartShake, so the tick sound starts only on that frame, while
		/// the shake runs on every later frame.
		/// </summary>
		bool canShake;
		Vector3 initPos;

		public MenuStateTimerShow(Settings settings, SceneObjSettings scSettings, MenuHandler menuHandler, AudioWarehouse auWarehouse, GameInfo gameInfo) : base(menuHandler)
		{
			this.settings = settings;
			this.scSettings = scSettings;
			this.auWarehouse = auWarehouse;
			this.gameInfo = gameInfo;
		}

		public override void Start()
		{
			menuHandler.BackVioletCarr.SetActive(false);
			
			menuHandler.ClockHolder.SetActive(true);
			scSettings.ClockAnimator.enabled = true;
			scSettings.IndicatorAnimator.enabled = true;

			initPos = menuHandler.Clock.position;

			menuHandler.PanelInGame.SetActive(true);

			menuHandler.BackGroundFaded.SetActive(false);

			menuHandler.BtnClose.SetActive(true);

			isTimeShow = true;
			canShake = false;

			// The coroutine runs on menuHandler.Async and starts from the indicator's current
			// fill, whatever that is on entry.
			menuHandler.Async.StartCoroutine(ChangeFillAmount(menuHandler.Indicator, 0.0f, settings.TimeCountDown));

			// Events subscription
			MenuEvent.OnBtnClose += ClickBtnClose;

			BtnSoundController.OnBtnSoundClicked += ResponseBtnSound;
			BtnPauseCtrl.OnBtnPauseClicked += OnPausePlay;

			// The out-of-carrots event is raised only for non-premium players who lack enough
			// carrots.
			if (!gameInfo.isGotEnoughCarrots && !DataPrefsSaver.instance.IsBunnyPremium)
				GameEvent.OnOutOfCarrots.Invoke();
		}

		public override void Dispose()
		{
			// Events unsubscription
			MenuEvent.OnBtnClose -= ClickBtnClose;

			BtnSoundController.OnBtnSoundClicked -= ResponseBtnSound;
			BtnPauseCtrl.OnBtnPauseClicked -= OnPausePlay;
		}

		public override void Update()
		{
			TickClock();
		}

		public override void Stop()
		{
			// Events unsubscription
			MenuEvent.OnBtnClose -= ClickBtnClose;
			BtnSoundController.OnBtnSoundClicked -= ResponseBtnSound;
			BtnPauseCtrl.OnBtnPauseClicked -= OnPausePlay;


			isTimeShow = false;
			menuHandler.PanelInGame.SetActive(false);

			scSettings.ClockAuSource.Stop();
			scSettings.ClockAuSource.clip = null;

			menuHandler.BtnClose.SetActive(false);

			canShake = false;

			scSettings.ClockAnimator.enabled = false;
			scSettings.IndicatorAnimator.enabled = false;
			menuHandler.Clock.position = initPos;
		}

		void TickClock()
		{
			// A time scale of 0 freezes the shake; Time.deltaTime is also 0 then, so the fill
			// stops draining too.
			if(Time.timeScale == 0)
				return;

			// This check runs before the threshold check below, so shaking begins the frame after
			// the tick sound starts. Only x and y move, and z stays at the clock's current z.
			if (menuHandler.Indicator.fillAmount > 0f && canShake)
			{
				var updCenter = initPos + Random.insideUnitSphere * settings.ShakeIntensity;
				menuHandler.Clock.position = new Vector3(updCenter.x, updCenter.y, menuHandler.Clock.position.z);
			}

			// For example, with StartShake 0.3, TimeCountDown 10 and a starting fill of 1, the
			// fill drops below 0.3 after about 7 seconds.
			if (menuHandler.Indicator.fillAmount < settings.StartShake && !canShake)
			{
				auWarehouse.PlayUISound(scSettings.ClockAuSource, settings.SoundClockTick);
				canShake = true;
			}
		}

		void ClickBtnClose()
		{
			menuHandler.BtnClose.SetActive(false);
			ball.AuSource.volume = 0;
			auWarehouse.PlayUISound(menuHandler.AuSource, menuHandler.Click);
			GameEvent.OnGameOverFromClose.Invoke();
		}

		IEnumerator ChangeFillAmount(Image target, float desireFillAmount, float duration)
		{
			float startFillAmount = target.fillAmount;
			float timeElapsed = 0.0f;


			while (timeElapsed < duration)
			{
				if (!isTimeShow)
					yield break;

				timeElapsed += Time.deltaTime;

				// Mathf.Lerp clamps t to 1, so a last frame that overshoots duration still leaves
				// the fill exactly at desireFillAmount.
				target.fillAmount = Mathf.Lerp(startFillAmount, desireFillAmount, timeElapsed / duration);

				// Yield here
				yield return new WaitForEndOfFrame();
			}

			// Reached only when the full duration elapsed while isTimeShow stayed true.
			scSettings.ClockAuSource.Stop();
			scSettings.ClockAuSource.clip = null;

			scSettings.ClockAnimator.enabled = false;
			scSettings.IndicatorAnimator.enabled = false;

			GameEvent.OnTimeUp.Invoke();
		}

		void ResponseBtnSound(bool isOn)
		{
			if (isOn)
			{
				// Turning sound back on resumes the tick only if the fill is already below the
				// shake threshold.
				if (menuHandler.Indicator.fillAmount < settings.StartShake)
					auWarehouse.PlayUISound(scSettings.ClockAuSource, settings.SoundClockTick);
			}
			else
				scSettings.ClockAuSource.Stop();
		}

		void OnPausePlay(bool isPause)
		{
			if (isPause)
				scSettings.ClockAuSource.Pause();
			else
				scSettings.ClockAuSource.UnPause();
		}
	}
}
