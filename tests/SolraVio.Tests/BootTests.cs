using System.Linq;
using Xunit;

namespace SolraVio.Tests
{
    public class BootTests
    {
        [Fact]
        public void FirstLaunchSavesStartingValuesAndShowsTheHomeScreen()
        {
            using var play = new Play();
            Assert.Equal(MenuStates.HomeScreen, play.Menu);
            Assert.Equal(10, play.Saved.CarrotsCount);
            Assert.True(play.Saved.IsSoundOn);
            Assert.Equal(1f, play.Saved.GameVersion);
            Assert.Equal("10", play.Text("TxtCarrotAmount"));
            Assert.Equal("0", play.Text("TxtCoinsAmount"));
            Assert.Equal("0", play.Text("TxtTopScore"));
            Assert.True(play.Get<BackGroundMusicPlayer.SceneObjSettings>().Source.isPlaying);
            // Services initialize in binding order: the game controller's sign-in before the
            // menus' theme row.
            var signIn = play.Log.FindIndex(l => l.StartsWith("Play Games: signed in"));
            var themeRow = play.Log.FindIndex(l => l.StartsWith("UITheme selected"));
            Assert.InRange(signIn, 0, themeRow - 1);

            play.Saved.CoinsCount = 7;
            play.Start();
            Assert.Equal("7", play.Text("TxtCoinsAmount"));
            Assert.Equal(10, play.Saved.CarrotsCount);
        }
    }
}
