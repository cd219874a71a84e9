/*
 * Wraps Unity's Social API, backed by the Google Play Games platform, for leaderboards and
 * achievements. Authenticate activates that platform and signs in, and scores are sent only while
 * the local user is signed in. ReportAchievements works out achievement progress from counters in
 * DataPrefsSaver and writes the reported totals back, so each later call sends only what was added
 * since.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using System.Runtime.InteropServices;
using SolraVio;

namespace SolraVio
{
	public class LeaderBoardCtrl

	{
		public static bool IsAuthenticated { get { return Social.localUser.authenticated; } }

		public static void Authenticate()
		{
			PlayGamesPlatform.DebugLogEnabled = false;
			// Activate makes Play Games the active Social platform, which the cast in
			// ShowLeaderboard relies on.
			PlayGamesPlatform.Activate();

			Social.localUser.Authenticate((bool success) => { });
		}

		public static void ReportScore(long score, string leaderboardID)
		{
			if (IsAuthenticated) {
				Social.ReportScore (score, leaderboardID, success => { });
			}
		}

		public static void ShowLeaderboard(string leaderboardID, bool doOpenDirectly)
		{
			if (doOpenDirectly) {
				((PlayGamesPlatform)Social.Active).ShowLeaderboardUI (leaderboardID);
			} else {
				Social.ShowLeaderboardUI ();
			}
		}


		public static void ReportAchievements(AchievementData[] achData) {
			// Signed out, nothing is sent and nothing is marked reported.
			if (!IsAuthenticated) {
				return;
			}
			// Counts the games finished since the last report; e.g. 40 game overs with 32 already
			// reported sends 8 steps to each games achievement.
			int gamesPlayed = DataPrefsSaver.instance.GameOversCount - DataPrefsSaver.instance.GameOversCountReported;

			foreach (AchievementData achData_i in achData) {

				if (achData_i.NameAchievs == "50Games") {
					IncrementAchievs (achData_i.Id, gamesPlayed);
				}
				else if (achData_i.NameAchievs == "125Games") {
					IncrementAchievs (achData_i.Id, gamesPlayed);
				}
				else if (achData_i.NameAchievs == "300Games") {
					IncrementAchievs (achData_i.Id, gamesPlayed);
				}
				else if (achData_i.NameAchievs == "20Points") {
					// Unlocks once the stored best score reaches the entry's threshold Value;
					// below that, nothing is sent.
					if (DataPrefsSaver.instance.LvlBestScore >= achData_i.Value) {
						UnlockAchievAndroid (achData_i.Id);
					}
				}
				else if (achData_i.NameAchievs == "30Points") {
					if (DataPrefsSaver.instance.LvlBestScore >= achData_i.Value) {
						UnlockAchievAndroid (achData_i.Id);
					}
				}
				else if (achData_i.NameAchievs == "TotalOf1000Point") {
					IncrementAchievs (achData_i.Id, DataPrefsSaver.instance.TotalPoints - DataPrefsSaver.instance.TotalPointsReported);
					// Updated only when this entry is in achData; otherwise the points difference
					// keeps growing until a later call reports it.
					DataPrefsSaver.instance.TotalPointsReported = DataPrefsSaver.instance.TotalPoints;
				}
			}
			// Set after the loop so that every games achievement in the array gets the same step
			// count.
			DataPrefsSaver.instance.GameOversCountReported = DataPrefsSaver.instance.GameOversCount;
		}

		public static void ResetAchievements() {
		}

		public static void ShowAchievments(){
			Social.ShowAchievementsUI ();
		}


		//IOS specific functions
		[System.Runtime.InteropServices.DllImport("__Internal")]
		private static extern void _ReportAchievement(string achievementID, float progress);	
		
		private static void ReportProgressIOS (string id, float score) {
			// Ids already marked unlocked are skipped, and progress of 100 or more is recorded as
			// unlocked so it is not sent again.
			if (DataPrefsSaver.instance.GetIsAchievUnlocked(id)){
				return;
			} else {
				_ReportAchievement(id, score);
				
				if(score >= 100)
				{
					DataPrefsSaver.instance.SetIsAchievUnlocked(id);
				}
			}
		}
		

		//Android specific functions
		private static void IncrementAchievs(string id, int steps) {
			PlayGamesPlatform.Instance.IncrementAchievement (id, steps, (bool success) => { } );
		}
		
		private static void UnlockAchievAndroid(string id) {
			Social.ReportProgress (id, 100.00, (bool success) => { });
		}
	}
}
