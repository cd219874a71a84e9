/*
 * Tests the rules of a round: how many revives are offered and how often, and when the rate prompt
 * appears. It also covers how a round ends by clock or close button, which rabbits cheer for each
 * kind of shot, when landing sounds play, how level pieces chain, and what closing the tutorial
 * does. Losing builds a Play tuned through InitData and starts a round, and Lose shoots and sends
 * the ball out of bounds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace SolraVio.Tests
{
    public class RoundRuleTests
    {
        /// <summary>
        /// Revives are allowed from level 1 and every reviveShowEvery game overs. The 50 carrots
        /// keep the rising revive costs from running short.
        /// </summary>
        static Play Losing(int reviveShowEvery = 1, bool rate = false)
        {
            var play = new Play();
            var init = play.Get<InitData>();
            init.Ads.revivePassedLevel = 1;
            init.Ads.reviveShowEvery = reviveShowEvery;
            init.Rate.isEnabled = rate;
            play.Saved.CarrotsCount = 50;
            play.StartRound();
            return play;
        }

        static void Lose(Play play)
        {
            // The shot is fired, and then the Bounds trigger ends it as a loss. Two seconds let
            // the next menu open.
            play.Shoot();
            play.Run("trigger Bounds", "wait 2");
        }

        [Fact]
        public void RevivesStopAtTheChanceLimit()
        {
            using var play = Losing();
            // Each loss raises count2ndChance by one, up to 3. The fourth loss goes straight to
            // game over and clears the counter.
            for (int i = 1; i <= 3; i++)
            {
                Lose(play);
                Assert.Equal(MenuStates.Revive4Video, play.Menu);
                Assert.Equal(i, play.Get<GameInfo>().count2ndChance);
                play.Run("click MenuEventRevive.BtnEatCarrots", "wait 2");
            }
            Lose(play);
            Assert.Equal(MenuStates.GameOver, play.Menu);
            Assert.Equal(0, play.Get<GameInfo>().count2ndChance);
        }

        [Fact]
        public void RevivesAreOfferedOnlyEveryReviveShowEveryGameOvers()
        {
            // With reviveShowEvery at 2, the first loss skips the offer and the second shows it.
            using var play = Losing(reviveShowEvery: 2);
            Lose(play);
            Assert.Equal(MenuStates.GameOver, play.Menu);
            play.Run("click MenuEventGameOver.BtnReStart", "wait 3");
            Lose(play);
            Assert.Equal(MenuStates.Revive4Video, play.Menu);
        }

        [Fact]
        public void TheRatePromptComesOnceAfterEnoughGameOvers()
        {
            using var play = Losing(reviveShowEvery: 5, rate: true);
            // With two game overs saved, the next loss shows the prompt. After it is declined, a
            // later loss goes to game over, since the prompt comes only once and reviveShowEvery 5
            // keeps revives away.
            play.Saved.GameOversCount = 2;
            Lose(play);
            Assert.Equal(MenuStates.RateUs, play.Menu);
            play.Run("click MenuEvent.BtnRateUsNo", "click MenuEventGameOver.BtnReStart", "wait 3");
            Lose(play);
            Assert.Equal(MenuStates.GameOver, play.Menu);
        }

        [Fact]
        public void AfterARevivedGameIsLostTheShopLeadsHome()
        {
            using var play = Losing(rate: true);
            // With one saved game over, the first loss offers a revive, and the loss after the
            // revive shows the prompt.
            play.Saved.GameOversCount = 1;
            Lose(play);
            play.Run("click MenuEventRevive.BtnEatCarrots", "wait 2");
            Lose(play);
            Assert.Equal(MenuStates.RateUs, play.Menu);
            // Unlike the shop opened from the revive offer, the shop opened from game over leads
            // home.
            play.Run("click MenuEvent.BtnRateUsNo", "click MenuEventGameOver.BtnShop", "click MenuEventShop.BtnHome");
            Assert.Equal(MenuStates.HomeScreen, play.Menu);
        }

        [Fact]
        public void TheClockRunningOutAndTheCloseButtonEndTheRound()
        {
            using var play = new Play();
            play.StartRound();
            // Eight seconds runs the clock out: the state text changes, and the clock source has
            // played and stopped. Three seconds more open game over and count it once.
            play.Run("wait 8");
            Assert.Equal("Time is up", play.Text("TxtGameState"));
            var clock = play.Get<MenuStateTimerShow.SceneObjSettings>().ClockAuSource;
            Assert.NotEmpty(clock.played);
            Assert.False(clock.isPlaying);
            play.Run("wait 3");
            Assert.Equal(MenuStates.GameOver, play.Menu);
            Assert.Equal("1", play.Text("TxtLvlAchieve"));
            Assert.Equal(1, play.Saved.GameOversCount);

            // Ending the restarted round with the close button also counts as a game over, raising
            // the count to 2.
            play.Run("click MenuEventGameOver.BtnReStart", "wait 3", "click MenuEvent.BtnClose", "wait 1");
            Assert.Equal(MenuStates.GameOver, play.Menu);
            Assert.Equal(2, play.Saved.GameOversCount);
        }

        /// <summary>The shot kind decides which background rabbits cheer.</summary>
        [Fact]
        public void TheShotKindChoosesTheCheeringRabbits()
        {
            using var play = new Play();
            // A carrot chance of 100 places a carrot on every level, so each shot can touch one.
            play.Get<LevelsManager.Settings>().SetCarrotChance(100);
            play.StartRound();
            string Cheering(params string[] contacts)
            {
                // The rabbits are read before the shot because reaching the hole moves play to the
                // next level.
                var rabbits = play.Get<LevelsManager>().CurrentLevel.RabbitsBackHol;
                play.Shoot();
                play.Run(contacts);
                play.Run("trigger FlagBottom", "wait 5");
                return string.Join(",", new[] { rabbits.AnimRabbitCard, rabbits.AnimRabbitClap, rabbits.AnimRabbitClapJump }
                    .Where(a => a.GetBool("IsOn")).Select(a => a.name));
            }
            // Touching the ground and a carrot wakes all three rabbits. A clean shot wakes two,
            // and a ground touch alone wakes only the clapping one.
            Assert.Equal("RabbitCard,RabbitClap,RabbitClapJump", Cheering("collide Ground", "trigger Carrot"));
            Assert.Equal("RabbitClap,RabbitClapJump", Cheering());
            Assert.Equal("RabbitClap", Cheering("collide Ground"));
        }

        [Fact]
        public void LandingSoundsFollowTheRules()
        {
            using var play = new Play();
            play.StartRound();
            var ball = play.Game.Ball;
            var source = ball.GetComponent<AudioSource>();
            var body = ball.GetComponent<Rigidbody2D>();
            var hits = play.Get<BallStatePunched.Settings>().HitGroundClips.Select(h => h.Sound).ToList();
            // Only clips from the hit-ground list are counted among everything the ball's source
            // has played.
            int Hits() => source.played.Count(hits.Contains);

            play.Shoot();
            play.Run("wait 0.5", "collide Ground");
            Assert.Equal(1, Hits());
            // A new contact two frames after leaving the ground plays no second clip.
            play.Run("exit", "frames 2", "collide Ground");
            Assert.Equal(1, Hits());

            // A kinematic body keeps the velocity set here, and a slow fall of -1 plays no clip.
            body.isKinematic = true;
            body.velocity = new Vector2(1, -1);
            play.Run("exit", "wait 0.4", "collide Ground");
            Assert.Equal(1, Hits());

            // A fast fall close to the ball's start position plays no clip either.
            body.velocity = new Vector2(1, -8);
            ball.transform.position = play.Get<LevelsManager>().CurrentLevel.BallPos + new Vector3(0.2f, 0.5f, 0);
            play.Run("exit", "wait 0.4", "collide Ground");
            Assert.Equal(1, Hits());
        }

        [Fact]
        public void LevelPiecesChainEdgeToEdgeWithinTheCamera()
        {
            using var play = new Play();
            play.StartRound();
            var first = play.Get<LevelsManager>().CurrentLevel;
            // Four holes let the level pieces scroll on.
            for (int i = 0; i < 4; i++)
            {
                play.Shoot();
                play.Run("trigger FlagBottom", "wait 5");
            }
            var levels = play.Get<LevelsManager>();
            // The active play and in-between pieces, sorted left to right, form the chain, and the
            // first level must be gone from it.
            var chain = levels.PlayLevels.Concat(levels.BtwLevels).Where(l => l.IsActive).OrderBy(l => l.GetPos.x).ToList();
            Assert.True(chain.Count >= 4);
            Assert.DoesNotContain(chain, l => l.Name == "Lvl1");
            Assert.False(first.IsActive);
            foreach (var l in chain)
            {
                // Each piece must stay between the camera's bottom and top edges.
                Assert.True(l.ButtomY > Tools.LBCamPos.y);
                Assert.True(l.TopY < Tools.RTCamPos.y);
            }
            for (int i = 1; i < chain.Count; i++)
            {
                // The first vertex of each piece's right mesh must match the second vertex of the
                // next piece's left mesh exactly in world space. Neighbouring pieces must also
                // differ in type.
                var end = chain[i - 1].FieldR.TransformPoint(chain[i - 1].MeshRVertices[0]);
                var start = chain[i].FieldL.TransformPoint(chain[i].MeshLVertices[1]);
                Assert.Equal(end, start);
                Assert.NotEqual(chain[i - 1].Type, chain[i].Type);
            }
        }

        [Fact]
        public void ClosingTheTutorialSkipsToTheNextLevel()
        {
            using var play = new Play();
            // Closing the tutorial marks it passed, hides the ball and moves to a level other than
            // Lvl1. After five seconds the level reads 2 and the carrots are 8, two below the
            // starting 10.
            play.Run("click MenuEventHomeScreen.BtnHowToPlay", "wait 2", "click MenuEvent.BtnClose");
            Assert.False(play.Game.Ball.activeSelf);
            Assert.True(play.Saved.IsTutorialPassed);
            Assert.NotEqual("Lvl1", play.Get<LevelsManager>().CurrentLevel.Name);
            play.Run("wait 5");
            Assert.Equal("2", play.Text("TxtLevelNumb"));
            Assert.Equal(8, play.Saved.CarrotsCount);
        }
    }
}
