/*
 * Runs the menu as a state machine. Each MenuTestEvent subscribed in Initialize maps to one
 * MenuStates value, and ChangeState stops the current MenuState, asks MenuStateFactory for a new
 * one and starts it. Tick forwards every frame to the active state's Update, and Dispose disposes
 * the active state and drops all subscriptions. The class also exposes the scene objects, audio
 * source, click sounds and AsyncProcessor that state classes reach through their menuHandler
 * reference.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SolraVio
{
	public class MenuHandler : ITickable, IInitializable, IDisposable
	{
		/// <summary>
		/// Field injection: Zenject fills this after construction, not through the constructor.
		/// </summary>
		[Inject] GameController gameCtrl;
		
		[Serializable]
		public class MenuSettings
		{
			[SerializeField] private AudioWarehouse.UISoundTypes soundUIClick;
			[SerializeField] private AudioWarehouse.UISoundTypes soundUIClick4Play;

			public AudioWarehouse.UISoundTypes SoundUIClick
			{
				get { return soundUIClick; }
			}

			public AudioWarehouse.UISoundTypes SoundUIClick4Play
			{
				get { return soundUIClick4Play; }
			}
		}

		[Serializable]
		public class SceneObjSettings
		{
			[Space(5)][SerializeField] private AudioSource menuAudioSrc;

			public GameObject panelInGame;
			
			public GameObject backGroundFade;

			[SerializeField] private GameObject backVioletCarr;

			[SerializeField] private GameObject btnClose;
			// labels
			[SerializeField] private Text txtGameState;

			public Text txtLevel;
			[SerializeField] private GameObject clockHolder;
			public RectTransform clock;
			public Image indicator;
			[SerializeField] private Text txtLevelNumb;
			[SerializeField] private Transform themesContent;

			public GameObject BtnClose
			{
				get { return btnClose; }
			}

			public GameObject BackVioletCarr
			{
				get { return backVioletCarr; }
			}

			public AudioSource MenuAudioSrc
			{
				get { return menuAudioSrc; }
			}

			public Text TxtLevelNumb
			{
				get { return txtLevelNumb; }
			}

			public Text TxtGameState
			{
				get { return txtGameState; }
			}

			public Transform ThemesContent
			{
				get { return themesContent; }
			}

			public GameObject ClockHolder
			{
				get { return clockHolder; }
			}
		}

		readonly MenuSettings settings;
		readonly SceneObjSettings sceneSettings;

		MenuState state;

		MenuStateFactory stateFactory;

		List<UITheme> uiThemes = new List<UITheme>();

		public MenuHandler(MenuSettings settings, SceneObjSettings sceneSettings, MenuStateFactory stateFactory,
			AsyncProcessor asyncProcessor)
		{
			this.stateFactory = stateFactory;
			this.settings = settings;
			this.sceneSettings = sceneSettings;
			Async = asyncProcessor;
		}

		/// <summary>
		/// Holds the enum value of the active state; it is set at the start of ChangeState, before
		/// the old state stops.
		/// </summary>
		public MenuStates State { get; private set; }

		public GameObject PanelInGame
		{
			get { return sceneSettings.panelInGame; }
		}

		public GameObject BackVioletCarr
		{
			get { return sceneSettings.BackVioletCarr; }
		}

		public GameObject BackGroundFaded
		{
			get { return sceneSettings.backGroundFade; }
		}

		public Text TxtGameState
		{
			get { return sceneSettings.TxtGameState; }
		}

		public Text TxtLevelNumb
		{
			get { return sceneSettings.TxtLevelNumb; }
		}

		public Image Indicator
		{
			get { return sceneSettings.indicator; }
		}

		public RectTransform Clock
		{
			get { return sceneSettings.clock; }
		}

		public GameObject ClockHolder
		{
			get { return sceneSettings.ClockHolder; }
		}

		public GameObject BtnClose
		{
			get { return sceneSettings.BtnClose; }
		}

		public AsyncProcessor Async { get; private set; }

		public AudioSource AuSource
		{
			get { return sceneSettings.MenuAudioSrc; }
		}

		public AudioWarehouse.UISoundTypes Click
		{
			get { return settings.SoundUIClick; }
		}

		public AudioWarehouse.UISoundTypes ClickPlay
		{
			get { return settings.SoundUIClick4Play; }
		}

		public void Initialize()
		{
			// The level label starts at 1 on every initialization.
			TxtLevelNumb.text = "" + (1);
			MenuTestEvent.InGameStart += InGameStart;
			MenuTestEvent.InGameTimer += InGameTimer;
			MenuTestEvent.GameOver += GameOver;
			MenuTestEvent.ShowText += ShowText;
			MenuTestEvent.RateUs += RateUs;
			MenuTestEvent.ThemeShow += ThemeShow;
			MenuTestEvent.RewardedVideo += RewardedVideo;
			MenuTestEvent.Tutorial += Tutorial;
			MenuTestEvent.OutOfCarrots += OutOfCarrots;
		}

		public void Tick()
		{
			// The state field starts null, so a state must be set through ChangeState before the
			// first tick.
			state.Update();
		}

		public void Dispose()
		{
			// The active state is disposed only here, when the handler shuts down.
			if (state != null) state.Dispose();
			MenuTestEvent.InGameStart -= InGameStart;
			MenuTestEvent.InGameTimer -= InGameTimer;
			MenuTestEvent.GameOver -= GameOver;
			MenuTestEvent.ShowText -= ShowText;
			MenuTestEvent.RateUs -= RateUs;
			MenuTestEvent.ThemeShow -= ThemeShow;
			MenuTestEvent.RewardedVideo -= RewardedVideo;
			MenuTestEvent.Tutorial -= Tutorial;
			MenuTestEvent.OutOfCarrots -= OutOfCarrots;
		}
		
		void OutOfCarrots()
		{
			ChangeState(MenuStates.OutOfCarrots);
		}

		void Tutorial()
		{
			ChangeState(MenuStates.Tutorial);
		}

		void RewardedVideo()
		{
			ChangeState(MenuStates.Revive4Video);
		}

		void InGameTimer()
		{
			ChangeState(MenuStates.InGameTimer);
		}

		void ThemeShow()
		{
			ChangeState(MenuStates.ThemeShow);
		}

		void GameOver()
		{
			ChangeState(MenuStates.GameOver);
		}

		void InGameStart()
		{
			ChangeState(MenuStates.InGameStart);
		}

		void ShowText(string message)
		{
			// The message is passed as a constructor argument, so the ShowText state receives it
			// when the factory builds it.
			ChangeState(MenuStates.ShowText, message);
		}

		void RateUs()
		{
			ChangeState(MenuStates.RateUs);
		}

		/// <summary>
		/// The order is: record the enum, Stop the outgoing state, build the new one, then Start
		/// it. For example, ChangeState(MenuStates.ShowText, "msg") builds MenuStateShowText with
		/// "msg" among its constructor arguments.
		/// </summary>
		public void ChangeState(MenuStates state, params object[] constructorArgs)
		{
			State = state;

			if (this.state != null)
			{
				this.state.Stop();
			}

			this.state = stateFactory.Create(state, constructorArgs);
			this.state.Start();
		}

		public void ShowCarrotsQTY(Text txt)
		{
			// Premium users see Constants.max instead of a number; other users see their saved
			// carrot count.
			txt.text = DataPrefsSaver.instance.IsBunnyPremium ? Constants.max : DataPrefsSaver.instance.CarrotsCount.ToString();
		}
	}
}
