/*
 * Drives the shop screen: while it is the active menu state it shows the shop panels, the carrot
 * count, a rewarded-ad button and a free-carrot clock. Start adds button, ad and purchase handlers
 * and Stop removes them, so they only act while the shop is shown. The free-carrot wait is kept as
 * a saved deadline string in DataPrefsSaver. BtnGetFreeCarrot writes that deadline, and
 * ManageFreeCarrotBehav reads it at Start and then every UpdateInterval seconds from Update to
 * choose between the claim button and the waiting panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace SolraVio
{
	public class MenuStateShop : MenuState
	{
		#region Additional Classes

		#region Settings

		/// <summary>
		/// Inspector-wired scene references: PanelsShop are switched on and off together, while
		/// SetClockCarrot shows only one of BtnCarrotGet and PanelCarrotWillBe at a time.
		/// </summary>
		[System.Serializable]
		public class SceneObjSettings
		{
			[SerializeField] private GameObject[] panelsShop;
			[SerializeField] private GameObject panelCarrotWillBe;
			[SerializeField] private GameObject btnCarrotGet;
			[SerializeField] private Text txtCarrotWaitMins;
			[SerializeField] private Text txtCarrotsQTY;

			[Space(5)]
			[SerializeField] private GameObject labelWatchBtnOn;
			[SerializeField] private GameObject labelWatchBtnOff;

			[Space(5)]
			[SerializeField] private Image imgBtnBackHome;
			[SerializeField] private Image imgWatchBtn;

			[SerializeField] private Purchaser purchaserObj;
			public GameObject[] PanelsShop { get { return panelsShop; } }
			public GameObject PanelCarrotWillBe { get { return panelCarrotWillBe; } }
			public GameObject BtnCarrotGet { get { return btnCarrotGet; } }
			public Text TxtCarrotWaitMins { get { return txtCarrotWaitMins; } }
			public Text TxtCarrotsQTY { get { return txtCarrotsQTY; } }
			public GameObject LabelWatchBtnOn { get { return labelWatchBtnOn; } }
			public GameObject LabelWatchBtnOff { get { return labelWatchBtnOff; } }
			public Image ImgWatchBtn { get { return imgWatchBtn; } }
			public Image ImgBtnBackHome { get { return imgBtnBackHome; } }
			public Purchaser PurchaserObj { get { return purchaserObj; } }
		}

		/// <summary>
		/// Tuning values: carrots granted per rewarded ad and per free claim, the free-claim wait
		/// in minutes, and how often the wait display is refreshed.
		/// </summary>
		[System.Serializable]
		public class Settings
		{
			[SerializeField] private int qtyFreeCarrsAd;
			[SerializeField] private int qtyFreeCarrClock;

			[Space(5)]
			[SerializeField] private Sprite watchBtnOn;
			[SerializeField] private Sprite watchBtnOff;

			[Space(5)]
			[Space(5)]
			[SerializeField] private Sprite btnHome;
			[SerializeField] private Sprite btnBack;

			[Space(5)]
			[Tooltip("Duration of free carrot waiting in minutes")]
			[SerializeField] private float waitFreeCarr;

			[SerializeField] private AudioClipHolder auFreeCarrotGet;

			[SerializeField] private float updateInterval = 3f;

			public int QTYFreeCarrAdd { get { return qtyFreeCarrsAd; } }
			public int QTYFreeCarrClock { get { return qtyFreeCarrClock; } }
			public float WaitFreeCarr { get { return waitFreeCarr; } }
			public float UpdateInterval { get { return updateInterval; } }

			public Sprite WatchBtnOn { get { return watchBtnOn; } }
			public Sprite WatchBtnOff { get { return watchBtnOff; } }
			public Sprite BtnHome { get { return btnHome; } }
			public Sprite BtnBack { get { return btnBack; } }
			public AudioClipHolder AUFreeCarrotGet { get { return auFreeCarrotGet; } }
		}
		#endregion

		#endregion

		private readonly SceneObjSettings scSettings;
		private readonly Settings settings;
		private readonly AudioPlayer audioPlayer;
		private readonly AudioWarehouse auWarehouse;
		private readonly GameInfo gameInfo;
		/// <summary>
		/// Time.time at which Update next refreshes the free-carrot display; it starts at 0, so the
		/// first Update refreshes at once, and each refresh moves it on by UpdateInterval.
		/// </summary>
		private float nextTime;
		/// <summary>
		/// Ad readiness is sampled once in Start, and the watch button keeps that look until the
		/// state is entered again.
		/// </summary>
		private bool isAdsReady;

		public MenuStateShop(
			SceneObjSettings scSettings,
			Settings settings,
			MenuHandler menuHandler,
			AudioPlayer audioPlayer,
			AudioWarehouse auWarehouse,
			GameInfo gameInfo) : base(menuHandler)
		{
			this.scSettings = scSettings;
			this.settings = settings;
			this.audioPlayer = audioPlayer;
			this.auWarehouse = auWarehouse;
			this.gameInfo = gameInfo;
		}

		public override void Start()
		{
			menuHandler.BackVioletCarr.SetActive(true);

			// BtnHome uses the same count2ndChance test, so a player with second chances sees the
			// back icon and goes to Revive4Video instead of home.
			scSettings.ImgBtnBackHome.sprite = gameInfo.count2ndChance > 0 ? settings.BtnBack : settings.BtnHome;

			isAdsReady = AdsCtrl.GetInstance().IsUnityAdsReady();

			foreach (var panel in scSettings.PanelsShop)
				panel.SetActive(true);

			ManageFreeCarrotBehav();

			menuHandler.ShowCarrotsQTY(scSettings.TxtCarrotsQTY);

			if (isAdsReady)
			{
				scSettings.ImgWatchBtn.sprite = settings.WatchBtnOn;
				scSettings.LabelWatchBtnOn.SetActive(true);
				scSettings.LabelWatchBtnOff.SetActive(false);
			} else {
				scSettings.ImgWatchBtn.sprite = settings.WatchBtnOff;
				scSettings.LabelWatchBtnOn.SetActive(false);
				scSettings.LabelWatchBtnOff.SetActive(true);
			}			

			// Each handler added here has a matching removal in Stop, so shop actions do not run
			// while another state is active.
			MenuEventShop.OnBtnHome += BtnHome;
			MenuEventShop.OnBtnBuyPremium += BtnBuyPremium;
			MenuEventShop.OnBtnWatchAd += BtnWatchAd;
			MenuEventShop.OnBtnGetFreeCarrot += BtnGetFreeCarrot;
			MenuEventShop.OnBtnRestorePremium += BtnRestorePremium;

			AdsCtrl.OnRewVideoFinished += RewVideoFinished;

			Purchaser.OnPurchaseSuccess += ShowCarrots;
			Purchaser.OnRestoreSuccess += ShowCarrots;

		}

		public override void Update()
		{
			if (Time.time >= nextTime)
			{
				ManageFreeCarrotBehav();
				nextTime += settings.UpdateInterval;
			}
		}

		public override void Stop()
		{
			foreach (var panel in scSettings.PanelsShop)
				panel.SetActive(false);

			MenuEventShop.OnBtnHome -= BtnHome;
			MenuEventShop.OnBtnBuyPremium -= BtnBuyPremium;
			MenuEventShop.OnBtnWatchAd -= BtnWatchAd;
			MenuEventShop.OnBtnGetFreeCarrot -= BtnGetFreeCarrot;
			MenuEventShop.OnBtnRestorePremium -= BtnRestorePremium;

			AdsCtrl.OnRewVideoFinished -= RewVideoFinished;

			Purchaser.OnPurchaseSuccess -= ShowCarrots;
			Purchaser.OnRestoreSuccess -= ShowCarrots;
		}


		private void BtnHome()
		{
			auWarehouse.PlayUISound(menuHandler.AuSource, menuHandler.Click);

			if (gameInfo.count2ndChance > 0)
				menuHandler.ChangeState(MenuStates.Revive4Video);
			else
			
				menuHandler.ChangeState(MenuStates.HomeScreen);
		}

		// When ads is Rewarded
		private void BtnWatchAd()
		{
			AdsCtrl.GetInstance().RewardedVideo();
		}

		/// <summary>
		/// Raised by AdsCtrl after a rewarded video; it adds QTYFreeCarrAdd to the saved carrot
		/// total and redraws the label.
		/// </summary>
		private void RewVideoFinished()
		{
			DataPrefsSaver.instance.CarrotsCount += settings.QTYFreeCarrAdd;
			ShowCarrots();
		}


		private void BtnBuyPremium()
		{
			// Buys through the Inspector-assigned Purchaser, using the product ID held by
			// Purchaser.instance; the label is redrawn by ShowCarrots when OnPurchaseSuccess
			// fires.
			scSettings.PurchaserObj.BuyProductID(Purchaser.instance.PurBunnyPremium.ID);
		}

		private void BtnRestorePremium()
		{
			scSettings.PurchaserObj.RestorePurchases();
		}

		private void ShowCarrots()
		{
			menuHandler.ShowCarrotsQTY(scSettings.TxtCarrotsQTY);
		}

		private void BtnGetFreeCarrot()
		{
			ShowAndAddCarrot(settings.QTYFreeCarrClock);

			audioPlayer.PlayOneShot(menuHandler.AuSource, settings.AUFreeCarrotGet);

			// Stores the deadline rather than the start time: now plus WaitFreeCarr minutes, as a
			// DateTime string that ManageFreeCarrotBehav reads back with DateTime.Parse.
			DataPrefsSaver.instance.StartFreeCarrotWait = System.DateTime.Now.AddMinutes(settings.WaitFreeCarr).ToString();
			SetClockCarrot(isCarrotReady: false);

			// Shows one less than the full wait because ManageFreeCarrotBehav truncates the
			// remaining minutes: with WaitFreeCarr 60, about 59.99 minutes remain a moment later,
			// which displays as 59, so this label matches the next refresh.
			scSettings.TxtCarrotWaitMins.text = "" + (settings.WaitFreeCarr - 1);
		}

		/// <summary>
		/// An empty saved deadline means no claim is pending, so the claim button is shown.
		/// </summary>
		private void ManageFreeCarrotBehav()
		{

			if(!string.IsNullOrEmpty(DataPrefsSaver.instance.StartFreeCarrotWait))
			{

				var later = System.DateTime.Parse(DataPrefsSaver.instance.StartFreeCarrotWait);
				var now = System.DateTime.Now;

				// The claim is ready once the deadline has passed, or once less than one whole
				// minute is left, because the int cast truncates: 0.8 minutes left gives 0.
				// Otherwise the truncated count is shown, so 12.6 minutes left displays 12.
				if (now.CompareTo(later) > 0)
					SetClockCarrot(isCarrotReady: true);
				else if (((int)later.Subtract(now).TotalMinutes).ToString() == "0")
					SetClockCarrot(isCarrotReady: true);
				else
				{
					// Minutes to finish
					var minutes = ((int)later.Subtract(now).TotalMinutes).ToString();
					scSettings.TxtCarrotWaitMins.text = minutes;

					SetClockCarrot(isCarrotReady: false);
				}
			}
			else
				SetClockCarrot(isCarrotReady: true);

		}

		private void SetClockCarrot(bool isCarrotReady)
		{
			if (isCarrotReady)
			{
				scSettings.BtnCarrotGet.SetActive(true);
				scSettings.PanelCarrotWillBe.SetActive(false);
			} else {
				scSettings.BtnCarrotGet.SetActive(false);
				scSettings.PanelCarrotWillBe.SetActive(true);
			}
		}


		private void ShowAndAddCarrot(int qtyCarrot)
		{
			DataPrefsSaver.instance.CarrotsCount += qtyCarrot;
			menuHandler.ShowCarrotsQTY(scSettings.TxtCarrotsQTY);
		}
	}

}
