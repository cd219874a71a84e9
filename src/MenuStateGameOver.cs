/*
 * Game-over screen state. Start shows the panel and fade, chooses between the like-reward panel
 * and the extra buttons, fills the score texts, lets BtnTheme flag affordable themes, and
 * subscribes handlers to the MenuEventGameOver button events. Stop halts the theme animation,
 * removes those handlers and hides the panel; Dispose removes the handlers without touching the
 * UI. The button handlers play a sound, then change the menu state, restart the game, grant the
 * like reward, or call the leaderboard and share helpers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SolraVio
{
	public class MenuStateGameOver : MenuState
	{
		[Serializable]
		public class Settings
		{
			[Space(5)][Tooltip("Link to FaceBook page ")][SerializeField] private string fbLink;
			[SerializeField] private int fbRewCoins;
			[SerializeField] private AudioWarehouse.UISoundTypes clipCameraShot;
			[SerializeField] private AudioWarehouse.UISoundTypes soundPlayBtn;

			public string FBLink
			{
				get { return fbLink; }
			}

			public int FBRewCoins
			{
				get { return fbRewCoins; }
			}

			public AudioWarehouse.UISoundTypes ClipCameraShot
			{
				get { return clipCameraShot; }
			}

			public AudioWarehouse.UISoundTypes SoundPlayBtn
			{
				get { return soundPlayBtn; }
			}
		}

		[Serializable]
		public class SceneObjSettings
		{
			[SerializeField] private GameObject panelGameOver;
			[SerializeField] private GameObject panelLikeOnFB;
			[SerializeField] private GameObject panelAdditBtns;
			[SerializeField] private GameObject panelAdditBtns_Andr;
			[SerializeField] private GameObject panelAdditBtns_IOS;
			[Space(5)] [SerializeField] private Text txtLvlAchieve;
			[SerializeField] private Text txtCoinsAchieve;
			[SerializeField] private Text txtCarrotsAchieve;
			[SerializeField] private Text txtCarrotsQTY;
			[SerializeField] private Transform btnTheme;
			[SerializeField] private GameObject warningSign;

			public GameObject PanelGameOver
			{
				get { return panelGameOver; }
			}

			public GameObject PanelLikeOnFB
			{
				get { return panelLikeOnFB; }
			}

			public GameObject PanelAdditBtns
			{
				get { return panelAdditBtns; }
			}

			public GameObject PanelAdditBtns_Andr
			{
				get { return panelAdditBtns_Andr; }
			}

			public GameObject PanelAdditBtns_IOS
			{
				get { return panelAdditBtns_IOS; }
			}

			public Text TxtLvlAchieve
			{
				get { return txtLvlAchieve; }
			}

			public Text TxtCoinsAchieve
			{
				get { return txtCoinsAchieve; }
			}

			public Text TxtCarrotsAchieve
			{
				get { return txtCarrotsAchieve; }
			}

			public Text TxtCarrotsQTY
			{
				get { return txtCarrotsQTY; }
			}

			public Transform BtnTheme
			{
				get { return btnTheme; }
			}

			public GameObject WarningSign
			{
				get { return warningSign; }
			}
		}

		readonly Settings settings;
		readonly MenuStateGameOver.SceneObjSettings scSettings;
		readonly GameInfo gameInfo;
		readonly AudioWarehouse auWarehouse;
		readonly AsyncProcessor asyncProc;
		readonly LeaderBoardSettings.Settings leaderBoards;
		readonly ShareSettings share;
		readonly BtnTheme btnTheme;
		/// <summary>
		/// Defaults to false unless a bool is supplied as an extra argument; it is stored here
		/// only.
		/// </summary>
		private readonly bool useBonuses;

		private readonly Vector3 initBtnThemeScale;

		public MenuStateGameOver
		(Settings settings, MenuStateGameOver.SceneObjSettings scSettings, MenuHandler menuHandler, GameInfo gameInfo,
			AudioWarehouse auWarehouse, AsyncProcessor asyncProc, LeaderBoardSettings.Settings leaderBoards,
			ShareSettings share, BtnTheme btnTheme, bool useBonuses = false) :
			base(menuHandler)
		{
			this.settings = settings;
			this.useBonuses = useBonuses;
			this.scSettings = scSettings;
			this.gameInfo = gameInfo;
			this.auWarehouse = auWarehouse;
			this.asyncProc = asyncProc;
			this.leaderBoards = leaderBoards;
			this.share = share;
			this.btnTheme = btnTheme;

			// Captured when the state is built, before Start animates the button, so it is the
			// resting scale that BtnTheme restores on Stop.
			initBtnThemeScale = scSettings.BtnTheme.localScale;
		}

		public override void Start()
		{
			ShowPanel(true);

			menuHandler.BackVioletCarr.SetActive(false);

			// The like-reward panel appears only while the reward is unclaimed and AdsCtrl reports
			// ads ready; otherwise the extra-button row is shown.
			if (!DataPrefsSaver.instance.IsFbLikeUsed && AdsCtrl.GetInstance().IsUnityAdsReady())
			{
				scSettings.PanelLikeOnFB.SetActive(true);
				scSettings.PanelAdditBtns.SetActive(false);
			}
			else
			{
				scSettings.PanelLikeOnFB.SetActive(false);
				scSettings.PanelAdditBtns.SetActive(true);

				// Within the extra buttons, the Android row is shown and the iOS row hidden
				// whatever the platform.
				scSettings.PanelAdditBtns_Andr.SetActive(true);
				scSettings.PanelAdditBtns_IOS.SetActive(false);
			}

			menuHandler.ShowCarrotsQTY(scSettings.TxtCarrotsQTY);
			scSettings.TxtLvlAchieve.text = "" + gameInfo.levelScore;
			scSettings.TxtCarrotsAchieve.text = "" + gameInfo.carrotsInOneGame;
			scSettings.TxtCoinsAchieve.text = "" + gameInfo.coinsInOneGame;

			// Shows the warning sign and starts the button animation only when some locked theme
			// is affordable; Stop ends the animation.
			btnTheme.CheckAndAnim(scSettings.WarningSign, scSettings.BtnTheme, initBtnThemeScale);

			// Subscriptions are added on every Start, so each Start must be paired with Stop or
			// Dispose; otherwise a button press would run its handler more than once.
			MenuEventGameOver.OnBtnHome += BtnHome;
			MenuEventGameOver.OnBtnShop += BtnShop;
			MenuEventGameOver.OnBtnReStart += BtnRestart;
			MenuEventGameOver.OnBtnLikeFB += BtnLikeFB;

			MenuEventGameOver.OnBtnLeaderBoard += BtnLeaderBoard;
			MenuEventGameOver.OnBtnShare += BtnShare;
			MenuEventGameOver.OnBtnAchiev += BtnAchiev;
		}

		public override void Update()
		{
		}

		/// <summary>
		/// Removing a handler that was never added, or was already removed, does nothing for C#
		/// events, so calling this after Stop does no harm.
		/// </summary>
		public override void Dispose()
		{
			MenuEventGameOver.OnBtnHome -= BtnHome;
			MenuEventGameOver.OnBtnShop -= BtnShop;
			MenuEventGameOver.OnBtnReStart -= BtnRestart;
			MenuEventGameOver.OnBtnLikeFB -= BtnLikeFB;

			MenuEventGameOver.OnBtnLeaderBoard -= BtnLeaderBoard;
			MenuEventGameOver.OnBtnShare -= BtnShare;
			MenuEventGameOver.OnBtnAchiev -= BtnAchiev;
		}

		/// <summary>
		/// MenuHandler.ChangeState calls this when it moves to another state, so the Shop and Home
		/// transitions end the theme animation and hide this panel.
		/// </summary>
		public override void Stop()
		{
			btnTheme.Stop();

			MenuEventGameOver.OnBtnHome -= BtnHome;
			MenuEventGameOver.OnBtnShop -= BtnShop;
			MenuEventGameOver.OnBtnReStart -= BtnRestart;
			MenuEventGameOver.OnBtnLikeFB -= BtnLikeFB;

			MenuEventGameOver.OnBtnLeaderBoard -= BtnLeaderBoard;
			MenuEventGameOver.OnBtnShare -= BtnShare;
			MenuEventGameOver.OnBtnAchiev -= BtnAchiev;

			ShowPanel(false);
		}

		void BtnLikeFB()
		{
			auWarehouse.PlayUISound(menuHandler.AuSource, menuHandler.Click);
			scSettings.PanelLikeOnFB.SetActive(false);
			// The coins are granted and the flag is saved before the link opens, so the reward
			// panel stays hidden on later game-overs.
			DataPrefsSaver.instance.CoinsCount += settings.FBRewCoins;
			DataPrefsSaver.instance.IsFbLikeUsed = true;
			Application.OpenURL(settings.FBLink);
		}

		void BtnRestart()
		{
			auWarehouse.PlayUISound(menuHandler.AuSource, menuHandler.ClickPlay);
			GameEvent.OnRestartGame();
		}

		void BtnShop()
		{
			auWarehouse.PlayUISound(menuHandler.AuSource, menuHandler.Click);

			menuHandler.ChangeState(MenuStates.Shop);
		}

		void BtnHome()
		{
			auWarehouse.PlayUISound(menuHandler.AuSource, menuHandler.Click);
			menuHandler.ChangeState(MenuStates.HomeScreen);
		}

		void BtnLeaderBoard()
		{
			// Nothing happens unless authentication is enabled in the leaderboard settings. When
			// it is, the saved best score is reported before the board is shown, and achievements
			// follow when they are enabled.
			if (!leaderBoards.DoAuthenticate)
			{
				return;
			}

			LeaderBoardCtrl.ReportScore(DataPrefsSaver.instance.LvlBestScore, leaderBoards.LeaderboardID);
			LeaderBoardCtrl.ShowLeaderboard(leaderBoards.LeaderboardID, leaderBoards.DoOpenDirectly);

			if (leaderBoards.UseAchievs)
			{
				LeaderBoardCtrl.ReportAchievements(leaderBoards.Achievements);
			}
		}

		void BtnShare()
		{
			auWarehouse.PlayUISound(menuHandler.AuSource, settings.ClipCameraShot);

			// The share message is built from the saved best level score. It runs as a coroutine
			// on AsyncProcessor, because a MenuState is not a MonoBehaviour and cannot start
			// coroutines itself.
			asyncProc.StartCoroutine(
				ShareCtrl.IEShareAndroid(share.GetMessage(DataPrefsSaver.instance.LvlBestScore), share.UrlAdjust));
		}

		void BtnAchiev()
		{
			// Achievements are reported first and the achievements list is shown next; both steps
			// are skipped when achievements are disabled.
			if (!leaderBoards.UseAchievs)
			{
				return;
			}

			LeaderBoardCtrl.ReportAchievements(leaderBoards.Achievements);
			LeaderBoardCtrl.ShowAchievments();
		}

		private void ShowPanel(bool isShow)
		{
			// The fade overlay is shared with other screens through MenuHandler, so hiding it here
			// also hides it for the next state unless that state's Start shows it again.
			menuHandler.BackGroundFaded.SetActive(isShow);
			scSettings.PanelGameOver.SetActive(isShow);
		}
	}
}
