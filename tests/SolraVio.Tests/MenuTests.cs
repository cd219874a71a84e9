/*
 * Walks through each menu screen by its buttons: game over, the revive countdown, the rate prompt,
 * the shop, the out-of-carrots notice, themes and flags, language choice, sound and pause, and the
 * test panel. Every test starts a Play over fresh saved data, so counts begin at 10 carrots and 0
 * coins, and a round costs 2 carrots. Calls to outside services show up as log lines or written
 * files. The tests check them through play.Logged, play.Log and the files under play.Data.
 */
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace SolraVio.Tests
{
    public class MenuTests
    {
        [Fact]
        public void TheGameOverMenuButtons()
        {
            using var play = new Play();
            // GameOver starts a round from level 1, paying 2 of the 10 carrots, and ends it with
            // the close button.
            play.GameOver();
            Assert.Equal(MenuStates.GameOver, play.Menu);
            Assert.Equal("1", play.Text("TxtLvlAchieve"));
            Assert.Equal("8", play.Text("TxtCarrotsQTY"));
            // The like panel appears on the first game over. Liking pays 50 coins, and the panel
            // stays hidden on later game overs.
            Assert.True(play.Active("PanelLikeOnFB"));

            play.Run("click MenuEventGameOver.BtnLikeFB");
            Assert.Equal(50, play.Saved.CoinsCount);
            Assert.True(play.Logged("OpenURL: https://facebook.com/example"));
            // The leaderboard button posts the reached level as the score before showing the
            // board. Sharing saves a screenshot as MyImage.png in the data folder and sends it
            // through an Android intent along with the level text.
            play.Run("click MenuEventGameOver.BtnLeaderBoard", "click MenuEventGameOver.BtnAchiev", "click MenuEventGameOver.BtnShare");
            Assert.True(play.Logged("Play Games: score 1 on board_best_score"));
            Assert.True(play.Logged("Play Games: leaderboard board_best_score shown"));
            Assert.True(play.Logged("Play Games: achievements shown"));
            Assert.True(File.Exists(Path.Combine(play.Data, "MyImage.png")));
            Assert.Contains(play.Log, l => l.Contains("startActivity") && l.Contains("I reached level 1 #RabbitGolf")
                && l.Contains("EXTRA_STREAM, android.net.Uri.fromFile"));

            play.Run("click MenuEventGameOver.BtnShop");
            Assert.Equal(MenuStates.Shop, play.Menu);
            play.Run("click MenuEventShop.BtnHome");
            Assert.Equal(MenuStates.HomeScreen, play.Menu);
            play.GameOver();
            Assert.False(play.Active("PanelLikeOnFB"));
            // Restarting pays another 2 carrots, taking the count from 8 to 4.
            play.Run("click MenuEventGameOver.BtnReStart", "wait 3");
            Assert.Equal(MenuStates.InGameTimer, play.Menu);
            Assert.Equal(4, play.Saved.CarrotsCount);
        }

        [Fact]
        public void TheReviveCountdownClosesIntoGameOver()
        {
            using var play = new Play();
            play.ToRevive();
            Assert.Equal(MenuStates.Revive4Video, play.Menu);
            // Two seconds into the offer, the countdown shows 3. After 4.1 seconds more it ends in
            // game over and resets the second-chance counter to 0.
            play.Run("wait 2");
            Assert.Equal("3", play.Text("TxtCountDown"));
            play.Run("wait 4.1");
            Assert.Equal(MenuStates.GameOver, play.Menu);
            Assert.Equal(0, play.Get<GameInfo>().count2ndChance);
        }

        [Fact]
        public void TheRatePromptOpensTheStoreThenTheGameOverMenu()
        {
            using var play = new Play();
            // With two game overs already saved, the loss after the restart brings up the prompt.
            // The saved IsRateUs flag is set once the prompt shows.
            play.Saved.GameOversCount = 2;
            play.GameOver();
            play.Run("click MenuEventGameOver.BtnReStart", "wait 3");
            play.Shoot();
            play.Run("trigger Bounds", "wait 2");
            Assert.Equal(MenuStates.RateUs, play.Menu);
            Assert.True(play.Saved.IsRateUs);
            // Answering yes opens the store page and then shows the game-over menu.
            play.Run("click MenuEvent.BtnRateUsYes");
            Assert.True(play.Logged("OpenURL: market://details?id=com.example.solravio"));
            Assert.Equal(MenuStates.GameOver, play.Menu);
        }

        [Fact]
        public void TheShopGivesCarrotsAndLeavesPremiumUnbought()
        {
            using var play = new Play();
            play.Run("click MenuEventHomeScreen.BtnGetFreeCarrots");
            Assert.Equal(MenuStates.Shop, play.Menu);
            // The free carrot adds 5 (10 to 15) and starts a 29-minute wait that hides the collect
            // button. An ad then adds 3 more, for 18.
            play.Run("click MenuEventShop.BtnGetFreeCarrot");
            Assert.Equal(15, play.Saved.CarrotsCount);
            Assert.Equal("29", play.Text("TxtCarrotWaitMins"));
            Assert.False(play.Active("BtnCarrotGet"));
            play.Run("click MenuEventShop.BtnWatchAd");
            Assert.Equal(18, play.Saved.CarrotsCount);
            Assert.Equal("18", play.Text("TxtCarrotsQTY"));
            // The store refuses the premium purchase, so the saved premium flag stays off.
            // Restoring shows the not-bought message in a popup, which OK closes.
            play.Run("click MenuEventShop.BtnBuyPremium");
            Assert.True(play.Logged("Store declined"));
            Assert.False(play.Saved.IsBunnyPremium);
            play.Run("click MenuEventShop.BtnRestorePremium");
            Assert.Equal("Premium wasn't bought on this account.", play.Text("TxtMessage"));
            play.Run("click PopupView.BtnOk");
            Assert.False(play.Active("PopupPanel"));
            play.Run("click MenuEventShop.BtnHome");
            Assert.Equal(MenuStates.HomeScreen, play.Menu);
        }

        [Fact]
        public void TooFewCarrotsOpenTheNoticeThatLeadsToTheShop()
        {
            using var play = new Play();
            // With 1 carrot, below the round cost of 2, the round is refused without charging
            // anything. The notice shows its out-of-carrots labels rather than the revive's
            // not-enough label.
            play.Saved.CarrotsCount = 1;
            play.StartRound();
            Assert.Equal(MenuStates.OutOfCarrots, play.Menu);
            Assert.Equal(1, play.Saved.CarrotsCount);
            Assert.True(play.Active("PanelOutOfCarrotLabels"));
            Assert.False(play.Active("LabelNotEnoughCarrots"));
            play.Run("click MenuEvent.BtnGoShopFromCarrotsOut");
            Assert.Equal(MenuStates.Shop, play.Menu);
        }

        [Fact]
        public void BuyingAThemeAppliesItAndTheNextStartRestoresIt()
        {
            using var play = new Play();
            // 150 coins are enough for a theme, and the warning sign is shown. After Egypt costs
            // 100, the 50 coins left no longer show it.
            play.Saved.CoinsCount = 150;
            play.Start();
            Assert.True(play.Active("WarningSign"));
            play.Run("click MenuEvent.BtnThemes");
            Assert.Equal(MenuStates.ThemeShow, play.Menu);
            Assert.Equal("150", play.Text("TxtCoinsQTY"));
            play.Run("click ThemeEgypt.ClickTheme");
            Assert.Equal(50, play.Saved.CoinsCount);
            Assert.Equal("50", play.Text("TxtCoinsQTY"));
            Assert.Equal("egypt", play.Saved.CurrentTheme);
            AssertEgypt(play);
            play.Run("click MenuEventThemes.BtnHome");
            Assert.False(play.Active("WarningSign"));

            // Restarting over the same saved data must apply the saved theme again.
            play.Start();
            AssertEgypt(play);
        }

        /// <summary>
        /// Egypt changes the grass colour, the background texture, the ball's gravity scale and
        /// physics material, the coin value and animation key, and the state text colour. All are
        /// checked together, so a theme that is only partly applied fails.
        /// </summary>
        static void AssertEgypt(Play play)
        {
            var theme = play.Get<ThemesController.Settings>();
            Assert.Equal(new Color(0.93f, 0.8f, 0.5f, 1), theme.GrassUpMat.color);
            Assert.Equal("Egypt", theme.BackGMat.mainTexture.name);
            Assert.Equal(1.2f, play.Game.Ball.GetComponent<Rigidbody2D>().gravityScale);
            Assert.Equal("BallEgypt", play.Game.Ball.GetComponent<Collider2D>().sharedMaterial.name);
            Assert.Equal(2, play.Get<ThemesController>().CoinValue);
            Assert.Equal("IsCoin2", play.Get<ThemesController>().CoinAnimKey);
            Assert.Equal(new Color(0.45f, 0.25f, 0.1f, 1), play.Get<MenuHandler>().TxtGameState.color);
        }

        [Fact]
        public void AFlagBoughtShowsOnTheNextLevelsSign()
        {
            using var play = new Play();
            // 120 coins buy flag 2 for 100. Its sign key is stored and set as an animator bool on
            // the next level's flag sign.
            play.Saved.CoinsCount = 120;
            play.Run("click MenuEvent.BtnThemes", "click UIFlag_2.FlagClick");
            Assert.Equal(20, play.Saved.CoinsCount);
            Assert.Equal(2, play.Saved.FlagIdSelected);
            Assert.Equal("FlagGreen", play.Saved.FlagSignKeySlc);
            play.Run("click MenuEventThemes.BtnHome");
            play.StartRound();
            Assert.True(play.Get<LevelsManager>().CurrentLevel.FlagSign.GetComponent<Animator>().GetBool("FlagGreen"));
        }

        [Fact]
        public void PickingALanguageLocalizesTheGame()
        {
            using var play = new Play();
            var home = play.Get<MenuStateHomeScreen.SceneObjSettings>();
            // Opening the language panel slides the base line to zero. Choosing a flag moves it
            // back down to -700, saves the language code and moves the selected flag under the
            // selection circle.
            play.Run("click MenuEventHomeScreen.BtnLanguage", "wait 0.5");
            Assert.Equal(Vector2.zero, home.PanelBaseLine.anchoredPosition);
            play.Run("click FlagRu.Click", "wait 0.5");
            Assert.Equal(new Vector2(0, -700), home.PanelBaseLine.anchoredPosition);
            Assert.Equal("ru", play.Saved.CurrLanguage);
            Assert.Same(home.CircleSelectedFlag, GameObject.Find("FlagRu").transform.parent);
            Assert.Equal("FlagRu", play.Get<MyLocalizationManager.SceneSettings>().ImgBtnCurrLang.sprite.name);
            Assert.Equal("Title_ru", GameObject.Find("ImgTitle").GetComponent<UnityEngine.UI.Image>().sprite.name);
            // Theme names, the title sprite and the level label follow the language. The level
            // label switches to a Cyrillic font at its own anchored position.
            play.Run("click MenuEvent.BtnThemes");
            Assert.Contains("ЕГИПЕТ", play.Game.Screen());
            play.Run("click MenuEventThemes.BtnHome");
            play.StartRound();
            var label = play.Get<ThemesController.SceneObjSettings>().LabelLevel;
            Assert.Equal("Cyrillic", label.font.name);
            Assert.Equal(new Vector2(-100, 280), ((RectTransform)label.transform).anchoredPosition);

            // After a restart the saved language is loaded again, and popup messages come out
            // translated.
            play.Start();
            Assert.Equal("ru", SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
            play.Run("click MenuEventHomeScreen.BtnGetFreeCarrots", "click MenuEventShop.BtnRestorePremium");
            Assert.Equal("Премиум не покупался на этом аккаунте.", play.Text("TxtMessage"));
        }

        [Fact]
        public void SoundAndPauseButtons()
        {
            using var play = new Play();
            play.StartRound();
            var music = play.Get<BackGroundMusicPlayer.SceneObjSettings>().Source;
            var ball = play.Game.Ball.GetComponent<AudioSource>();
            // Sound off mutes the ball, stops the music and swaps the icon, and pressing again
            // undoes each of these.
            play.Run("click MenuEvent.BtnSound");
            Assert.False(play.Saved.IsSoundOn);
            Assert.True(ball.mute);
            Assert.False(music.isPlaying);
            Assert.EndsWith("soundOff", play.Get<BtnSoundController.SceneObjSettings>().IconSound.sprite.name);
            play.Run("click MenuEvent.BtnSound");
            Assert.True(play.Saved.IsSoundOn);
            Assert.False(ball.mute);
            Assert.True(music.isPlaying);

            // Pause freezes time with timeScale 0, shows the pause label and the fade, and stops
            // the music.
            play.Run("click MenuEvent.BtnPause");
            Assert.Equal(0, Time.timeScale);
            Assert.True(play.Active("LabelPause"));
            Assert.True(play.Active("BackGroundFade"));
            Assert.False(music.isPlaying);
            float fill = play.Get<MenuHandler>().Indicator.fillAmount;
            // Pressing and holding while paused must not charge a shot: the cursor stays in Rotate
            // and the indicator fill is unchanged.
            play.Run("press", "wait 1", "release");
            Assert.Equal(PunchStates.Rotate, play.Get<PunchCursor>().CurrentState);
            Assert.Equal(fill, play.Get<MenuHandler>().Indicator.fillAmount);
            play.Run("click MenuEvent.BtnPause");
            Assert.Equal(1, Time.timeScale);
            Assert.False(play.Active("LabelPause"));
            Assert.True(music.isPlaying);

            // Toggling sound off and back on around closing the round leaves the menu audio source
            // at full volume.
            play.Run("click MenuEvent.BtnSound", "click MenuEvent.BtnClose", "click MenuEvent.BtnSound");
            Assert.Equal(1, play.Get<MenuHandler>().AuSource.volume);
        }

        [Fact]
        public void TheTestPanelChangesSavedValues()
        {
            using var play = new Play();
            // The test panel adds the given amounts, 10+5 carrots and 0+5 coins, and sets the
            // carrot chance to 40%. Reset puts back 10 carrots, 0 coins and sound on.
            play.Run("click MenuEventHomeScreen.BtnTest", "click MenuEventTest.BtnAddCarrots 5", "click MenuEventTest.BtnAddCoins 5", "click MenuEventTest.BtnChance 40");
            Assert.Equal("15", play.Text("TxtCarrotQty"));
            Assert.Equal("5", play.Text("TxtCoinsQty"));
            Assert.Equal(5, play.Saved.CoinsCount);
            Assert.Equal("Chance: 40%", play.Text("TxtCarrotsChance"));
            Assert.Equal(40, play.Get<LevelsManager.Settings>().CarrotChance);
            play.Run("click MenuEventTest.BtnReset");
            Assert.Equal("10", play.Text("TxtCarrotQty"));
            Assert.Equal("0", play.Text("TxtCoinsQty"));
            Assert.True(play.Saved.IsSoundOn);
            play.Run("click MenuEventTest.BtnHome");
            Assert.Equal(MenuStates.HomeScreen, play.Menu);

            // Static test hooks reach the live menu: one writes the game-state text, and the other
            // ends the round in game over.
            MenuTestEvent.ShowText("Hello");
            Assert.Equal("Hello", play.Text("TxtGameState"));
            GameTestEvent.GameOverWithGift();
            Assert.Equal(MenuStates.GameOver, play.Menu);
        }
    }
}
