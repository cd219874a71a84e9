/*
 * Starts Unity Ads when the container initializes, using a game id picked by platform and a test
 * flag from serialized settings. It then passes the rewarded placement id to the ads controller
 * singleton.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using Zenject;

namespace SolraVio
{
	public class AdsSettings : IInitializable
	{
		private readonly Settings settings;

		public AdsSettings(Settings settings)
		{
			this.settings = settings;
		}

		public void Initialize()
		{
			// Both steps are skipped on unsupported platforms or when ads are already initialized,
			// so on those runs the controller's zone is not set here.
			if (Advertisement.isSupported && !Advertisement.isInitialized)
			{
				Advertisement.Initialize(settings.GameIdAdjusted, settings.IsTestMode);
				AdsCtrl.GetInstance().rewardedVideoZone = settings.RewardedPlaceId;
			}
		}

		[Serializable]
		public class Settings
		{
			[SerializeField] private string gameIdIOS;
			[SerializeField] private string gameIdAndroid;
			[SerializeField] private bool isTestMode;
			[SerializeField] private string rewardedPlaceId = "rewardedVideo";

			/// <summary>
			/// Any platform other than iPhone player, the editor included, gets the Android id.
			/// </summary>
			public string GameIdAdjusted => Application.platform == RuntimePlatform.IPhonePlayer ?
				gameIdIOS : gameIdAndroid;
			public bool IsTestMode => isTestMode;
			public string RewardedPlaceId => rewardedPlaceId;
		}
	}
}
