using UnityEngine;
using Zenject;

// ReSharper disable once CheckNamespace
namespace SolraVio
{
	/// <summary>
	/// Inits data that is saved as json text assets in Resources
	/// </summary>
	public class InitData : IInitializable
	{
		private readonly RateData rate;
		private readonly AdsData ads;
		private readonly SharedData share;

		/// <summary>
		/// All three files load in the constructor, so they are ready as soon as the container
		/// builds this object, before Initialize.
		/// </summary>
		public InitData()
		{
			rate =  GetData<RateData>(Constants._pathRateData);
			ads = GetData<AdsData>(Constants._pathAdsData); 
			share = GetData<SharedData>(Constants._pathShareData); 

			// A missing file only logs; the property then returns null and callers must check.
			if (rate == null) { Debug.LogError("Rate data is null"); }
			if (ads == null) { Debug.LogError("Ads data is null"); }
			if (share == null) { Debug.LogError("share data is null"); }
		}

		public RateData Rate {
			get { return rate; }
		}

		public AdsData Ads {
			get { return ads; }
		}

		public SharedData Share {
			get { return share; }
		}

		public void Initialize()
		{
		}
		
		/// <summary>
		/// Getting Json file data and makes it to a serialized class object
		/// </summary>
		private T GetData<T>(string path)
		{
			// Returns null both when the file is missing and when the asset is not a TextAsset.
			var file = Resources.Load(path) as TextAsset;
			if (file != null) {
				// JsonUtility needs T to be a serializable class with public fields whose names
				// match the JSON keys.
				return JsonUtility.FromJson<T>(file.text);
			}
			
			Debug.LogError("Count find file at path Resources/" + path);
			// default(T) is null for the data classes here.
			return default(T);
		}
	}

	[System.Serializable]
	public class RateData
	{
		//if true will show rate us
		public bool isEnabled;
		
		public string urlAndroid;
		public string urlIOS;
		
		/// <summary>
		/// Compared elsewhere against a progress counter; zero means no delay.
		/// </summary>
		public int showAfter;
	}

	[System.Serializable]
	public class AdsData
	{
		public bool isUnityEnabled;
		public int revivePassedLevel;
		public int reviveShowEvery;
		
		public int coinsRewFrequency;
		public int minCoins;
		public int maxCoins;
		
		public bool isAdmobEnabled;
		
		public string admobIdAndroid;
		public string admobIdIOS;
		
		/// <summary>
		/// Meant as a chance value; its scale is not fixed by this class.
		/// </summary>
		public int interAdChance;
		
	}

	[System.Serializable]
	public class SharedData
	{
		//picture that will be added to the share message
		public string sharePicPath;
	}

}
