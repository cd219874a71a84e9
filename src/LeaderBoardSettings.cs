/*
 * Holds inspector-serialized leaderboard and achievement configuration. Each pair of platform IDs
 * is resolved when it is read: the iOS value is returned on an iPhone player, and the Android
 * value on every other platform. The nested Settings holds the flags and the achievement array.
 * The outer class only stores the Settings it is constructed with.
 */
using System;
using UnityEngine;

namespace SolraVio
{ 
    [Serializable]
    public class AchievementData
    {
        [Tooltip("Name of achievement. Not necessary should be the same as id")]
        [SerializeField] private string nameAchievs;
        public string NameAchievs{get{return nameAchievs;}}

        [Tooltip("ID of IOS achievement")]
        [SerializeField] private string idIOS;

        [Tooltip("ID of android achievement")]
        [SerializeField] private string idAndroid;

        public string Id
        {
            get 
            {
                // On any platform other than IPhonePlayer, the editor included, the Android ID is
                // returned.
                return Application.platform == RuntimePlatform.IPhonePlayer ? idIOS : idAndroid;
            }
        }

        [Tooltip("Achievement related value")]
        [SerializeField] private int value;
        /// <summary>
        /// The value is kept with the achievement entry, separate from either platform ID.
        /// </summary>
        public int Value{get{return value;}}
    }

    /// <summary>
    /// Main only data class
    /// </summary>
    public class LeaderBoardSettings
    {
        /// <summary>
        /// Assigned once in the constructor; no member of this class reads it.
        /// </summary>
        private readonly Settings settings;

        [Serializable]
        public class Settings
        {
            [Tooltip("Do authenticate player in GooglePlauGames/GameCenter?")]
            [SerializeField] private bool doAuthenticate;
            public bool DoAuthenticate{get{return doAuthenticate;}}

            [Space(5)][Tooltip("IOS leaderboards ID")]
            [SerializeField] private string leaderboardIdIOS;

            [Tooltip("Android leaderboards ID")]
            [SerializeField] private string leaderboardIdAndroid;

            public string LeaderboardID
            {
                get
                {
                    // The same platform check as AchievementData.Id, so the leaderboard and
                    // achievements always resolve to the same platform side.
                    return Application.platform == RuntimePlatform.IPhonePlayer ? 
                      leaderboardIdIOS : leaderboardIdAndroid;
                }
            }

            [Tooltip("Do open directly leaderboards? If don't - open list of leaderboards(only with one element)")]
            [SerializeField] private bool doOpenDirectly;
            public bool DoOpenDirectly{get{return doOpenDirectly;}}

            // Achievements part
            [Space(5)][Tooltip("Do use achievements in the game?")]
            [SerializeField] private bool useAchievs;
            public bool UseAchievs{get{return useAchievs;}}

            [Tooltip("Array of achievements data")]
            [SerializeField] private AchievementData[] achievements;
            /// <summary>
            /// Returns the serialized array itself, so element changes made by callers affect these
            /// settings; an empty array means no achievements.
            /// </summary>
            public AchievementData[] Achievements{get{return achievements;}}
        }

        public LeaderBoardSettings(LeaderBoardSettings.Settings settings){
            this.settings = settings;
		}

    }
}
