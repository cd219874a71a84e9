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
            // Services initialize in binding order: ads before the game controller's sign-in.
            var ads = play.Log.FindIndex(l => l.StartsWith("Ads initialized"));
            var signIn = play.Log.FindIndex(l => l.StartsWith("Play Games: signed in"));
            Assert.InRange(ads, 0, signIn - 1);

            play.Saved.CoinsCount = 7;
            play.Start();
            Assert.Equal("7", play.Text("TxtCoinsAmount"));
            Assert.Equal(10, play.Saved.CarrotsCount);
        }
    }
}
