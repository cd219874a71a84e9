/*
 * Shows a rewarded Unity Ads video through a shared instance created on first use. Only when
 * playback reports Finished does it raise the static OnRewVideoFinished event, so listeners can
 * grant the reward.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;
using UnityEngine.SocialPlatforms;
using UnityEngine.Events;

namespace SolraVio
{
    public class AdsCtrl
    {
        private static AdsCtrl instance;
        /// <summary>
        /// Placement id passed to both IsReady and Show; nothing here assigns it.
        /// </summary>
        public string rewardedVideoZone;

        public static event Action OnRewVideoFinished = delegate { };

        public static AdsCtrl GetInstance()
        {
            if (instance == null)
            {
                instance = new AdsCtrl();
            }
           
            return instance;
        }
        
        public void RewardedVideo()
        {
            if (IsUnityAdsReady())
            {
                var options = new ShowOptions
                {
                    resultCallback = result =>
                    {
                        // Skipped or Failed results end here silently, and RewardedVideo does
                        // nothing at all when the ad isn't ready.
                        if (result == ShowResult.Finished)
                        {  
                            OnRewVideoFinished.Invoke();
                        }
                    }
                };
                Advertisement.Show(rewardedVideoZone, options);
            }
        }
        
        public bool IsUnityAdsReady()
        {
            if (Advertisement.IsReady(rewardedVideoZone))
            {
                return true;
            }
            
            return false;
        }
    }
}
