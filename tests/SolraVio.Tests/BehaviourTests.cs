/*
 * These tests build the game through a Play host and move it on with scripted steps: "wait"
 * advances seconds, "frames" runs whole frames, and "press"/"release" tap at a screen point. After
 * each step a test checks positions, animator bools, scales or counters. Each test owns its Play
 * in a using declaration, so the host is disposed when the test ends. Components made inside a
 * test get their field values from an anonymous object through Wiring.Wire.
 */
using System.Linq;
using SolraVio.Host;
using UnityEngine;
using Xunit;

namespace SolraVio.Tests
{
    public class BehaviourTests
    {
        [Fact]
        public void ParallaxScrollsOnlyWhileMovingAndSnapsBack()
        {
            using var play = new Play();
            var level = play.Get<LevelsManager>().CurrentLevel;
            var mountains = level.LevelTrans.GetComponentsInChildren<Transform>().First(t => t.name == "Mountains");
            var start = mountains.localPosition;
            play.Run("wait 1");
            // With parallax not yet switched on, a full second passes and the layer must not move
            // at all.
            Assert.Equal(start, mountains.localPosition);
            level.MakeParallax(true);
            play.Run("wait 1");
            // After one second of parallax the layer's x must have grown by 0.5 * 0.2 = 0.1,
            // checked to two decimals.
            Assert.Equal(start.x + 0.5f * 0.2f, mountains.localPosition.x, 2);
            level.MakeParallax(false);
            // Parallax is now off, so from this point the layer must stay wherever the first
            // second left it.
            var stopped = mountains.localPosition;
            play.Run("wait 1");
            Assert.Equal(stopped, mountains.localPosition);
            // Going back to the initial parallax state restores the exact starting position, not
            // just an approximate one.
            level.SetInitParallax();
            Assert.Equal(start, mountains.localPosition);
        }

        [Fact]
        public void RabbitsSetOneAnimatorBoolAndSlideInAndOut()
        {
            using var play = new Play();
            play.Run("frames 1");
            var rabbit = GameObject.Find("MainRabbit").GetComponent<RabbitBehaviour>();
            rabbit.ChangeState(RabbitBehaviour.RabbitState.InTheHoleCarrot);
            // TrueBools holds the animator bools that are currently true, so each state has to
            // leave exactly one bool set, and None leaves no bool set.
            Assert.Equal(new[] { "InTheHole_Carrot" }, rabbit.AnimatorComp.TrueBools);
            rabbit.ChangeState(RabbitBehaviour.RabbitState.None);
            Assert.Empty(rabbit.AnimatorComp.TrueBools);
            Assert.Null(rabbit.SpriteRen.sprite);

            var holder = play.Get<LevelsManager>().CurrentLevel.RabbitsBackHol;
            var card = holder.AnimRabbitCard.transform;
            float hidden = card.localPosition.y;
            holder.ShowRabbitCard(true);
            play.Run("wait 0.3");
            // Within 0.3 s the card must rise by 0.64 and then stop. Hiding all rabbits must bring
            // it back to exactly the height it had at the start.
            Assert.Equal(hidden + 0.64f, card.localPosition.y, 4);
            holder.SetActiveAllRabbits(false);
            play.Run("wait 0.3");
            Assert.Equal(hidden, card.localPosition.y, 4);
        }

        [Fact]
        public void CloudsSwayAroundWhereTheyStarted()
        {
            using var play = new Play();
            var clouds = play.Get<LevelsManager>().CurrentLevel.LevelTrans.GetComponentsInChildren<SmoothMover>().Single().transform;
            float start = clouds.localPosition.x;
            play.Run("wait 3");
            // The expected x is start - 0.5 * sin(t / 2 * 2π), which reduces to sin(π t). That is
            // a sway of 0.5 either side of the start with a 2-second period. For example, at t = 3
            // the sine is sin(3π) = 0, so the cloud is back at its start.
            Assert.Equal(start - 0.5f * Mathf.Sin(Time.timeSinceLevelLoad / 2 * 2 * Mathf.PI), clouds.localPosition.x, 3);
        }

        [Fact]
        public void TheTrailRecordsOnlyWhileEmitting()
        {
            using var play = new Play();
            var trail = play.Game.Ball.GetComponentInChildren<TrailMaker>();
            play.Run("wait 0.5");
            // The trail has been running for half a second but is not emitting, so it must have
            // recorded nothing.
            Assert.Empty(trail.Points);
            trail.emit = true;
            play.Run("frames 3");
            // One point is recorded per frame while emitting, and the newest point is the
            // transform's current world position.
            Assert.Equal(3, trail.Points.Count);
            Assert.Equal(trail.transform.position, trail.Points[2]);
            trail.Clear();
            Assert.Empty(trail.Points);
        }

        [Fact]
        public void TestGolfPulsesItsButton()
        {
            using var play = new Play();
            var button = new GameObject("Button").transform;
            var golf = new GameObject("TestGolf").AddComponent<TestGolf>();
            Wiring.Wire(golf, new { btnWatchAd = button, scaler = new Vector2(1.2f, 1.2f), durat = 0.5f });
            play.Run("wait 0.5");
            // The button's scale pulses between 1.2 and 1 with a one-second cycle. It reaches 1.2
            // at 0.5 s, 1 at 1 s and 1.2 again at 1.5 s.
            Assert.Equal(1.2f, button.localScale.x, 2);
            play.Run("wait 0.5");
            Assert.Equal(1f, button.localScale.x, 2);
            play.Run("wait 0.5");
            Assert.Equal(1.2f, button.localScale.x, 2);
        }

        [Fact]
        public void UIDesignHelperLinesItemsUpByTheGap()
        {
            using var play = new Play();
            var helper = new GameObject("Helper").AddComponent<UIDesignHelper>();
            helper.gap = new Vector2(10, -50);
            helper.array = Enumerable.Range(0, 3).Select(i => (RectTransform)new GameObject("Item" + i, typeof(RectTransform)).transform).ToArray();
            helper.array[0].anchoredPosition = new Vector2(5, 5);
            helper.AlignFromFirst();
            // Each item is placed at the previous item's position plus the gap. Item 1 is (5 + 10,
            // 5 - 50) = (15, -45), and item 2 is (15 + 10, -45 - 50) = (25, -95).
            Assert.Equal(new Vector2(15, -45), helper.array[1].anchoredPosition);
            Assert.Equal(new Vector2(25, -95), helper.array[2].anchoredPosition);
        }

        public class Keeper : PersistentSingleton<Keeper> { }
        public class KeeperReader : MonoBehaviour { void Awake() => Keeper.Instance.name = "Read"; }

        [Fact]
        public void APersistentSingletonKeepsOneInstance()
        {
            using var play = new Play();
            var made = Keeper.Instance;
            // Reading Instance when no Keeper exists creates one, and the object it creates
            // carries HideAndDontSave.
            Assert.Equal(HideFlags.HideAndDontSave, made.gameObject.hideFlags);
            var second = new GameObject("Second").AddComponent<Keeper>();
            Assert.Same(made, Keeper.Instance);
            // A second Keeper added later must be destroyed, and Instance must keep pointing at
            // the first one. The == null check relies on Unity's destroyed-object equality.
            Assert.True(second == null);

            // Another behaviour's Awake reads Instance before the scene's own copy has woken.
            Object.Destroy(made.gameObject);
            var pair = new GameObject("Pair");
            // The object starts inactive so that both components wake together when it is
            // activated, with the reader's Awake running first.
            pair.SetActive(false);
            pair.AddComponent<KeeperReader>();
            var own = pair.AddComponent<Keeper>();
            pair.SetActive(true);
            // The scene's own Keeper has to survive and become Instance, even though the reader
            // touched Instance before this Keeper's Awake ran.
            Assert.True(own != null);
            Assert.Same(own, Keeper.Instance);
        }

        [Fact]
        public void TheColliderTapDetectorBlocksOnlyTheNonTapArea()
        {
            using var play = new Play();
            int taps = 0;
            ColliderTapAreaDetector.OnCanPunch += () => taps++;
            Wiring.Wire(new GameObject("Detector").AddComponent<ColliderTapAreaDetector>(), new { nonTapAreaName = "NonTapArea" });
            // Of these two taps, only one raises OnCanPunch.
            play.Run("press 480 320", "release", "press 900 600", "release");
            Assert.Equal(1, taps);
            // The new collider's name is "Block", not the configured non-tap area name. A tap on
            // it must therefore still count.
            var block = new GameObject("Block").AddComponent<BoxCollider2D>();
            // Converting the tapped screen point to world space places the collider directly under
            // the next tap.
            block.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(480, 320, 0));
            play.Run("press 480 320", "release");
            Assert.Equal(2, taps);
        }
    }
}
