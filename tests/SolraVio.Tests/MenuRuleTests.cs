/*
 * Exercises the menu rules that involve prices, saved unlocks and timers: buying and selecting
 * themes and flags with coins, and what a theme does to the scenery. It also covers the premium
 * purchase, the free-carrot cooldown, revive costs and refunds, the shop reached from the revive
 * offer, and the first language choice. Each test builds a fresh Play over new saved data and
 * drives it with click, wait and trigger commands. It then checks saved values, the menu state and
 * the sounds the menu source played.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace SolraVio.Tests
{
    public class MenuRuleTests
    {
        [Fact]
        public void ThemesAndFlagsAreBoughtSelectedOrDenied()
        {
            using var play = new Play();
            // 160 coins pay 100 for Egypt, leaving 60. That is too few for Snow but enough for
            // flag 1 at 50, and the remaining 10 cannot buy flag 3.
            play.Saved.CoinsCount = 160;
            play.Run("click MenuEvent.BtnThemes");
            var sounds = play.Get<MenuStateTheme.Settings>();
            var played = play.Get<MenuHandler>().AuSource.played;

            // Buying a theme plays the open-theme clip and choosing an owned theme plays the
            // select clip. These must be the last two sounds played.
            play.Run("click ThemeEgypt.ClickTheme", "click ThemeNormal.ClickTheme");
            Assert.Equal(60, play.Saved.CoinsCount);
            Assert.Equal("normal", play.Saved.CurrentTheme);
            Assert.Equal(new[] { sounds.ClipOpenTheme.Sound, sounds.ClipSelectTheme.Sound }, played.TakeLast(2));
            play.Run("click ThemeSnow.ClickTheme");
            Assert.Equal(sounds.ClipNotAvailable.Sound, played.Last());
            Assert.False(play.Saved.GetIsThemeUnlock("Snow"));

            play.Run("click UIFlag_1.FlagClick", "click UIFlag_0.FlagClick", "click UIFlag_3.FlagClick");
            Assert.Equal(10, play.Saved.CoinsCount);
            Assert.Equal(0, play.Saved.FlagIdSelected);
            Assert.True(play.Saved.GetIsFlagUnlock(1));
            Assert.False(play.Saved.GetIsFlagUnlock(3));
            Assert.Equal(new[] { sounds.ClipFlagBuy.Sound, sounds.ClipFlagSelect.Sound, sounds.ClipFlagDenied.Sound }, played.TakeLast(3));
        }

        [Fact]
        public void SnowFallsInTheSnowThemeAndCandyRaisesTheScenery()
        {
            using var play = new Play();
            play.Saved.CoinsCount = 500;
            // The handles are taken before the theme changes, so the same objects are compared
            // afterwards.
            var snow = play.Get<ParticlesManager>().SnowLoop;
            var mountains = play.Get<LevelsManager>().CurrentLevel.LevelTrans.GetComponentsInChildren<Transform>().First(t => t.name == "Mountains");
            float y = mountains.localPosition.y;
            play.Run("click MenuEvent.BtnThemes", "click ThemeSnow.ClickTheme");
            Assert.True(snow.gameObject.activeSelf);
            // The snow loop is reparented under the main camera so that it follows the view.
            Assert.Same(Camera.main.transform, snow.transform.parent);
            Assert.Equal(y, mountains.localPosition.y);
            play.Run("click ThemeCandy.ClickTheme");
            Assert.False(snow.gameObject.activeSelf);
            // Candy raises the mountains by 1.5 local units, compared to 4 decimals. Going back to
            // Normal returns them to their starting height.
            Assert.Equal(y + 1.5f, mountains.localPosition.y, 4);
            play.Run("click ThemeNormal.ClickTheme");
            Assert.Equal(y, mountains.localPosition.y, 4);
        }

        [Fact]
        public void PremiumUnlocksEverythingAndRevivesForFree()
        {
            using var play = new Play();
            // Approving the premium product through the purchasing test hook sets the saved flag
            // and unlocks every theme and flag at once.
            UnityPurchasing.ApproveForTest(Purchaser.instance.PurBunnyPremium.ID);
            Assert.True(play.Saved.IsBunnyPremium);
            Assert.True(new[] { "Normal", "Egypt", "Snow", "Candy" }.All(play.Saved.GetIsThemeUnlock));
            Assert.True(Enumerable.Range(0, 4).All(play.Saved.GetIsFlagUnlock));
            // After a restart, the carrot amount text reads Max instead of a number.
            play.Start();
            Assert.Equal("Max", play.Text("TxtCarrotAmount"));
            play.ToRevive();
            play.Run("click MenuEventRevive.BtnEatCarrots", "wait 2");
            Assert.Equal(MenuStates.InGameTimer, play.Menu);
            // A round costs 2 of the 10 starting carrots, and the revive leaves the count at 8, so
            // a premium revive costs nothing.
            Assert.Equal(8, play.Saved.CarrotsCount);
        }

        [Fact]
        public void TheFreeCarrotWaitSurvivesARestart()
        {
            using var play = new Play();
            // Collecting the free carrot and then restarting must keep the cooldown. The collect
            // button stays hidden, 29 minutes remain, and the +5 (10 to 15) is not granted again.
            play.Run("click MenuEventHomeScreen.BtnGetFreeCarrots", "click MenuEventShop.BtnGetFreeCarrot");
            play.Start();
            play.Run("click MenuEventHomeScreen.BtnGetFreeCarrots");
            Assert.False(play.Active("BtnCarrotGet"));
            Assert.Equal("29", play.Text("TxtCarrotWaitMins"));
            Assert.Equal(15, play.Saved.CarrotsCount);
        }

        [Fact]
        public void EachReviveCostsMoreCarrotsUntilTheyRunShort()
        {
            using var play = new Play();
            // The round costs 2 (10 to 8) and the first revive 2 more (6). The second revive costs
            // 4 (2), and the third needs more than the 2 left, so it opens the not-enough notice
            // and the carrots stay at 2.
            play.ToRevive();
            play.Run("click MenuEventRevive.BtnEatCarrots", "wait 2");
            Assert.Equal(6, play.Saved.CarrotsCount);
            play.Shoot();
            play.Run("trigger Bounds", "wait 2", "click MenuEventRevive.BtnEatCarrots", "wait 2");
            Assert.Equal(2, play.Saved.CarrotsCount);
            play.Shoot();
            play.Run("trigger Bounds", "wait 2", "click MenuEventRevive.BtnEatCarrots");
            Assert.Equal(MenuStates.OutOfCarrots, play.Menu);
            Assert.True(play.Active("LabelNotEnoughCarrots"));
            Assert.False(play.Active("PanelOutOfCarrotLabels"));
            Assert.Equal(2, play.Saved.CarrotsCount);
        }

        [Fact]
        public void AWatchedVideoRefundsTheRoundAndRestartsTheLevel()
        {
            using var play = new Play();
            play.ToRevive();
            play.Run("click MenuEventRevive.BtnWatchVideo", "wait 2");
            // Watching the video gives back the round's 2 carrots (8 to 10) and returns the ball
            // to the level's starting x.
            Assert.Equal(10, play.Saved.CarrotsCount);
            Assert.Equal(MenuStates.InGameTimer, play.Menu);
            Assert.Equal(play.Get<LevelsManager>().CurrentLevel.BallPos.x, play.Game.Ball.transform.position.x, 3);
        }

        [Fact]
        public void TheShopReachedFromTheReviveOfferLeadsBackToIt()
        {
            using var play = new Play();
            play.ToRevive();
            // Five seconds is still inside the revive countdown, which the countdown test sees
            // ending after about 6.1 seconds.
            play.Run("wait 5", "click MenuEventRevive.BtnGoToShop");
            Assert.Equal(MenuStates.Shop, play.Menu);
            // When the shop is reached from the revive offer, its home button shows a back arrow
            // and returns to the offer.
            Assert.EndsWith("btnBack", play.Get<MenuStateShop.SceneObjSettings>().ImgBtnBackHome.sprite.name);
            play.Run("click MenuEventShop.BtnHome", "wait 1");
            Assert.Equal(MenuStates.Revive4Video, play.Menu);
        }

        [Fact]
        public void TheOutOfCarrotsNoticeLeavesNoRoundHandlersBehind()
        {
            using var play = new Play();
            // One carrot is below the round cost of 2, so the round never starts and the
            // out-of-carrots notice opens.
            play.Saved.CarrotsCount = 1;
            play.StartRound();
            play.Run("click MenuEvent.BtnGoShopFromCarrotsOut", "click MenuEventShop.BtnHome");
            // Closing the tutorial after leaving the notice must not count a game over. A handler
            // left behind by the unstarted round would raise the count.
            play.Run("click MenuEventHomeScreen.BtnHowToPlay", "wait 2", "click MenuEvent.BtnClose", "wait 1");
            Assert.Equal(0, play.Saved.GameOversCount);
        }

        [Theory]
        [InlineData("fr-FR", "fr")]
        [InlineData("ja-JP", "en")]
        public void TheFirstLanguageIsTheDevicesWhenSupported(string device, string expected)
        {
            // The UI culture is process-wide, so it is restored in finally to keep other tests
            // unaffected.
            var culture = CultureInfo.CurrentUICulture;
            CultureInfo.CurrentUICulture = new CultureInfo(device);
            try
            {
                // The language is picked when fresh saved data first starts, so Play is built
                // after the culture is set. Japanese is not supported and falls back to English.
                using var play = new Play();
                Assert.Equal(expected, play.Saved.CurrLanguage);
            }
            finally { CultureInfo.CurrentUICulture = culture; }
        }
    }
}
