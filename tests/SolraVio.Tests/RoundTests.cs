/*
 * Drives whole play sessions through the Play harness and checks one round from start to finish.
 * It covers paying the entry cost and starting the swing, charging and releasing a shot, picking
 * items up in flight, scoring and moving to the next tee, going out of bounds, and the first-run
 * tutorial. Each test owns a Play in a using block. It starts a round or clicks a menu button,
 * feeds scripted strings such as press, release, wait and trigger to Run, then reads saved values,
 * menu state and UI text.
 */
using System.Linq;
using SolraVio.Host;
using UnityEngine;
using Xunit;

namespace SolraVio.Tests
{
    public class RoundTests
    {
        [Fact]
        public void PlayPaysTheCarrotCostAndStartsTheSwingAndTheClock()
        {
            using var play = new Play();
            play.StartRound();
            // Expects 8 carrots left once the round's carrot cost has been taken.
            Assert.Equal(8, play.Saved.CarrotsCount);
            Assert.Equal(MenuStates.InGameTimer, play.Menu);
            Assert.Equal(PunchStates.Rotate, play.Get<PunchCursor>().CurrentState);
            Assert.Equal("1", play.Text("TxtLevelNumb"));
            var indicator = play.Get<MenuHandler>().Indicator;
            // The clock indicator must be partly filled, neither empty nor full, which shows the
            // timer has begun counting.
            Assert.InRange(indicator.fillAmount, 0.01f, 0.99f);
            var levels = play.Get<LevelsManager>();
            // A normal round must not start on Lvl1, the piece the tutorial test plays.
            Assert.NotEqual("Lvl1", levels.CurrentLevel.Name);
            Assert.Equal(levels.CurrentLevel.BallPos.x, play.Game.Ball.transform.position.x, 3);
        }

        [Fact]
        public void ThePowerCursorFillsWhileHeldAndTheReleaseLaunchesTheBall()
        {
            using var play = new Play();
            play.StartRound();
            var cursor = play.Get<PunchCursor>();
            // A quick press, release and short wait leave the cursor in Rotate, so a tap alone
            // does not start charging.
            play.Run("press 900 600", "release", "wait 0.2");
            Assert.Equal(PunchStates.Rotate, cursor.CurrentState);
            play.Run("press", "wait 0.25");
            Assert.Equal(PunchStates.Power, cursor.CurrentState);
            // Lit dots are those with full alpha, and their count must equal the power
            // coefficient, so the dot row tracks the charge.
            Assert.Equal(cursor.PowerCooficient, cursor.CursorDots.Count(d => d.material.color.a == 1));
            Assert.InRange(cursor.PowerCooficient, 2, 6);
            int power = cursor.PowerCooficient;
            // The aim is taken from the ball to the last cursor dot before release, the direction
            // the launch must follow.
            var aim = (Vector2)(cursor.LastCursotDot.position - play.Game.Ball.transform.position);
            play.Run("release", "wait 0.35");
            var body = play.Game.Ball.GetComponent<Rigidbody2D>();
            Assert.False(body.isKinematic);
            Assert.True(play.Game.Ball.GetComponentInChildren<TrailMaker>().emit);
            Assert.NotEmpty(play.Game.Ball.GetComponentInChildren<TrailMaker>().Points);
            // Launched along the cursor with PunchForce x power, then pulled down by gravity only.
            float speed = 2.5f * power;
            // Only x is compared because gravity changes y during the wait. For example, power 4
            // gives speed 10, and an aim of (0.6, 0.8) expects an x velocity of 6.
            Assert.Equal(aim.normalized.x * speed, body.velocity.x, 3);
        }

        [Fact]
        public void CoinsAndCarrotsArePickedUpInFlight()
        {
            using var play = new Play();
            // Sets the carrot chance to 100 before the round starts, so that a carrot can be
            // triggered.
            play.Get<LevelsManager.Settings>().SetCarrotChance(100);
            play.StartRound();
            play.Shoot();
            play.Run("trigger Coin", "trigger Coin", "trigger Carrot");
            Assert.Equal(2, play.Saved.CoinsCount);
            Assert.Equal(2, play.Saved.CoinsTOP);
            // One carrot picked up raises the count from 8, left after the round cost, to 9.
            Assert.Equal(9, play.Saved.CarrotsCount);
            var coins = play.Get<LevelsManager>().CurrentLevel.Coins;
            // Collected coins are deactivated rather than removed, so exactly two of the level's
            // coins must be inactive.
            Assert.Equal(2, coins.Count(c => !c.CoinTrans.gameObject.activeSelf));
            Assert.False(play.Get<LevelsManager>().CurrentLevel.Carrot.activeSelf);
            Assert.True(play.Get<ParticlesManager>().ReturnParticleSys(ParticlesManager.ParticleType.pickItem2).isPlaying);
        }

        [Fact]
        public void AHoleInOneScoresAndMovesToTheNextTee()
        {
            using var play = new Play();
            play.StartRound();
            var levels = play.Get<LevelsManager>();
            var first = levels.CurrentLevel;
            play.Shoot();
            play.Run("trigger LevelCompleteCollider");
            // A finish on the first shot is labelled Hole in one, and the best score of 1 counts
            // as a new record.
            Assert.Equal("Hole in one", play.Text("TxtGameState"));
            Assert.Equal(1, play.Saved.LvlBestScore);
            Assert.True(play.Active("NewRecordRabbit"));
            play.Run("trigger FlagBottom");
            Assert.True(first.RabbitsBackHol.AnimRabbitClapJump.GetBool("IsOn"));
            Assert.True(play.Get<ParticlesManager>().FireWorks[0].isPlaying);
            // Touching the flag bottom switches CurrentLevel to another piece at once, while the
            // level number and cursor update only after the wait.
            Assert.NotSame(first, levels.CurrentLevel);
            play.Run("wait 5");
            Assert.Equal("2", play.Text("TxtLevelNumb"));
            Assert.Equal(PunchStates.Rotate, play.Get<PunchCursor>().CurrentState);
            Assert.Equal(levels.CurrentLevel.BallPos.x, play.Game.Ball.transform.position.x, 3);
            // The camera must sit 7.75 units to the right of the new ball position.
            Assert.Equal(levels.CurrentLevel.BallPos.x + 7.75f, Camera.main.transform.position.x, 2);
        }

        [Fact]
        public void LeavingTheFieldEndsTheRoundWithAReviveOffer()
        {
            using var play = new Play();
            play.StartRound();
            play.Shoot();
            // Completes the first hole so that the out-of-bounds shot happens on the second tee.
            play.Run("trigger LevelCompleteCollider", "trigger FlagBottom", "wait 5");
            play.Shoot();
            play.Run("trigger Bounds");
            Assert.Equal("Out of bounds", play.Text("TxtGameState"));
            play.Run("wait 2");
            // The revive offer appears only after a 2 s wait following the Out of bounds message.
            Assert.Equal(MenuStates.Revive4Video, play.Menu);
            Assert.Equal(1, play.Saved.GameOversCount);
            // The best score is expected to be 2 after finishing one hole and failing on the next.
            Assert.Equal(2, play.Saved.LvlBestScore);
        }

        [Fact]
        public void TheTutorialStepsFromHoldToReleaseToPassed()
        {
            using var play = new Play();
            // Entering through the home screen Play button instead of StartRound leads into the
            // tutorial on Lvl1.
            play.Run("click MenuEventHomeScreen.BtnPlay", "wait 2");
            Assert.Equal(MenuStates.Tutorial, play.Menu);
            Assert.Equal("Lvl1", play.Get<LevelsManager>().CurrentLevel.Name);
            Assert.Equal("Touch and hold", play.Text("ImgTutorial1"));
            play.Run("press", "wait 0.2");
            Assert.Equal("Release", play.Text("ImgTutorial2"));
            // Pressing alone does not mark the tutorial as passed; only the release does.
            Assert.False(play.Saved.IsTutorialPassed);
            play.Run("release");
            Assert.True(play.Saved.IsTutorialPassed);
        }
    }
}
