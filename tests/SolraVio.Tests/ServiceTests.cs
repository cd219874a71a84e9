/*
 * Checks the services around play. These are Google Play Games achievement and leaderboard
 * reporting, the obscured save file and how it survives a restart, the single-piece test level
 * mode, the matching that lines up a piece's field parts, camera fitting with the new-spot event,
 * and the debug keys. Each test owns a Play instance and sets saved values or scene objects
 * directly. It then drives input through Run and checks saved data, scene state or lines written
 * to the log through Logged.
 */
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

namespace SolraVio.Tests
{
    public class ServiceTests
    {
        [Fact]
        public void AchievementsReportWhatChangedSinceTheLastReport()
        {
            using var play = new Play();
            Assert.IsType<PlayGamesPlatform>(Social.Active);
            Assert.True(Social.localUser.authenticated);
            play.Saved.LvlBestScore = 25;
            play.Saved.TotalPoints = 40;
            // Ten of the 40 points count as already reported, so 30 remain to be sent.
            play.Saved.TotalPointsReported = 10;
            play.Saved.GameOversCount = 2;
            // With 2 game overs already saved, this call makes a third.
            play.GameOver();
            play.Run("click MenuEventGameOver.BtnAchiev");
            foreach (var games in new[] { "ach_50_games", "ach_125_games", "ach_300_games" })
                Assert.True(play.Logged(games + " +3 steps"));
            // Total points advance by the unreported difference, 40 - 10 = 30.
            Assert.True(play.Logged("ach_total_points +30 steps"));
            // No ach_30_points unlock may be logged while the best score is 25.
            Assert.False(play.Logged("ach_30_points unlocked"));
            Assert.Equal(3, play.Saved.GameOversCountReported);
            Assert.Equal(40, play.Saved.TotalPointsReported);

            play.Run("click MenuEventGameOver.BtnLeaderBoard");
            // The leaderboard button posts the saved best score of 25.
            Assert.True(play.Logged("Play Games: score 25 on board_best_score"));
            // The second report finds no new game overs, so the games achievements advance by 0
            // steps.
            Assert.True(play.Logged("ach_50_games +0 steps"));
        }

        [Fact]
        public void SavedDataIsObscuredAndSurvivesARestart()
        {
            using var play = new Play();
            play.Saved.CoinsCount = 98765;
            play.Saved.CurrentTheme = "Snow";
            var file = File.ReadAllText(Path.Combine(play.Data, "PlayerPrefs.json"));
            // The key name, the number and the theme text must not appear in plain form in the
            // prefs file, while IsSoundOn is still stored under its readable name.
            Assert.DoesNotContain("CoinsCount", file);
            Assert.DoesNotContain("98765", file);
            Assert.DoesNotContain("Snow", file);
            Assert.Contains("IsSoundOn", file);

            // Restarting reloads from the same data folder, so the values must read back
            // unchanged.
            play.Start();
            Assert.Equal(98765, play.Saved.CoinsCount);
            // The theme is stored as Snow and read back lower-cased as snow.
            Assert.Equal("snow", play.Saved.CurrentTheme);
            // DeleteAll returns values to their defaults, here zero coins and sound on.
            play.Saved.DeleteAll();
            Assert.Equal(0, play.Saved.CoinsCount);
            Assert.True(play.Saved.IsSoundOn);
        }

        [Fact]
        public void TheTestLevelModePlaysOnePiece()
        {
            using var play = new Play();
            play.Saved.IsTutorialPassed = true;
            // Starting with a piece name enters test level mode on that piece, with no play levels
            // queued.
            play.Start("Lvl3");
            var levels = play.Get<LevelsManager>();
            Assert.Equal("Lvl3", levels.CurrentLevel.Name);
            Assert.Empty(levels.PlayLevels);
            play.StartRound();
            play.Shoot();
            play.Run("trigger FlagBottom", "wait 5");
            // Finishing the hole replays Lvl3 instead of advancing, and the level score is 1.
            Assert.Equal("Lvl3", levels.CurrentLevel.Name);
            Assert.Equal(1, play.Get<GameInfo>().levelScore);
        }

        [Fact]
        public void MatchingPutsAPiecesFieldPartsEdgeToEdge()
        {
            using var play = new Play();
            // Takes a play level that is not active, then shifts two of its field parts away from
            // their places.
            var level = play.Get<LevelsManager>().PlayLevels.First(l => !l.IsActive);
            var parts = level.LevelTrans.Find(Constants._fieldPartHolder);
            parts.GetChild(1).position += new Vector3(0.5f, 0.7f, 0);
            parts.GetChild(2).position += new Vector3(-0.3f, -1, 0);
            MatchHelper.GetInstance().MathAllInLevel(level.LevelTrans);
            // For each adjacent pair of parts, vertex 0 of the left part and vertex 1 of the right
            // part must meet in world space after matching.
            for (int i = 1; i < 3; i++)
            {
                var left = parts.GetChild(i - 1);
                var right = parts.GetChild(i);
                Assert.Equal(left.TransformPoint(left.GetComponent<MeshFilter>().sharedMesh.vertices[0]),
                    right.TransformPoint(right.GetComponent<MeshFilter>().sharedMesh.vertices[1]));
            }
            var ball = level.BallPos;
            MatchHelper.GetInstance().AlignLevelPos(level.LevelTrans);
            // AlignLevelPos must leave BallPos unchanged while centring GetPos, with x midway
            // between the first and third parts and y midway between TopY and ButtomY.
            Assert.Equal(ball, level.BallPos);
            Assert.Equal((parts.GetChild(0).position.x + parts.GetChild(2).position.x) / 2, level.GetPos.x, 4);
            Assert.Equal((level.TopY + level.ButtomY) / 2, level.GetPos.y, 4);

            // After the top object is detached, AlignLevelPos must log that it is missing and
            // still leave the field parts under the level.
            level.LevelTrans.Find(Constants._topObj).SetParent(null);
            MatchHelper.GetInstance().AlignLevelPos(level.LevelTrans);
            Assert.True(play.Logged("topObj is null in level"));
            Assert.Same(level.LevelTrans, parts.parent);
        }

        [Fact]
        public void TheCameraFitsTheScreenAndAnnouncesEachNewSpot()
        {
            using var play = new Play();
            var cam = Camera.main;
            var bounds = play.Get<CameraCtrl.SceneObjSettings>();
            Assert.Equal(6.5f, cam.orthographicSize);
            // The side bounds sit 9.75 plus 0.5 units from the camera centre, where 9.75 is 6.5
            // times the 1.5 aspect of 960 by 640.
            Assert.Equal(cam.transform.position.x + 9.75f + 0.5f, bounds.BoundRight.position.x, 3);
            Assert.Equal(cam.transform.position.x - 9.75f - 0.5f, bounds.BoundLeft.position.x, 3);
            UnityEngine.Screen.SetResolution(1280, 720, true);
            play.Get<CameraRatioMaker>().Initialize();
            // At 1280 by 720 the height-to-width ratio is 0.5625, against 640/960 ≈ 0.667, so the
            // size becomes 6.5 × 0.5625 / 0.667 ≈ 5.48.
            Assert.Equal(6.5f * 0.5625f / (640f / 960), cam.orthographicSize, 3);
            // Restores 960 by 640 so that the rest of the test runs at the size checked above.
            UnityEngine.Screen.SetResolution(960, 640, true);
            play.Get<CameraRatioMaker>().Initialize();

            play.StartRound();
            int spots = 0;
            float distance = -1;
            var levels = play.Get<LevelsManager>();
            // The handler counts events and records how far the camera is from the point 7.75
            // units right of the current checkpoint each time one fires.
            GameEvent.OnNewSpot += () => { spots++; distance = Mathf.Abs(cam.transform.position.x - (levels.CurrentCheckPoint.x + 7.75f)); };
            play.Shoot();
            play.Run("trigger FlagBottom", "wait 2");
            // No event fires within 2 s of the flag and exactly one fires by 3 s, when the camera
            // is near its target but not yet on it.
            Assert.Equal(0, spots);
            play.Run("wait 1");
            Assert.Equal(1, spots);
            Assert.InRange(distance, 0.001f, 0.3f);
        }

        [Fact]
        public void DebugKeys()
        {
            using var play = new Play();
            play.StartRound();
            play.Shoot();
            play.Run("trigger Coin");
            var coins = play.Get<LevelsManager>().CurrentLevel.Coins;
            Assert.Contains(coins, c => !c.CoinTrans.gameObject.activeSelf);
            // R resets the piece, so every coin comes back and the ball returns to the tee.
            play.Run("key R", "wait 1");
            Assert.All(coins, c => Assert.True(c.CoinTrans.gameObject.activeSelf));
            Assert.Equal(play.Get<LevelsManager>().CurrentLevel.BallPos.x, play.Game.Ball.transform.position.x, 3);

            // E and T write debug lines with the second-chance count and the current level name.
            play.Run("key E", "key T");
            Assert.True(play.Logged("Count2ndChance: 0"));
            Assert.True(play.Logged("CurrLvl: " + play.Get<LevelsManager>().CurrentLevel.Name));
            var rabbit = GameObject.Find("MainRabbit").GetComponent<RabbitBehaviour>();
            // K starts the rabbit's JumpIn state, and Space returns it to None.
            play.Run("key K");
            Assert.Equal(RabbitBehaviour.RabbitState.JumpIn, rabbit.currState);
            play.Run("key Space");
            Assert.Equal(RabbitBehaviour.RabbitState.None, rabbit.currState);
            play.Run("key I");
            Assert.True(play.Active("NewRecordRabbit"));
            play.Run("key O", "wait 1");
            Assert.False(play.Active("NewRecordRabbit"));
        }
    }
}
