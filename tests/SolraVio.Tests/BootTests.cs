/*
 * Starts the game as on a first launch and checks the saved starting values, the home screen
 * texts, the music and the order in which services initialize. It then quits the game, checks that
 * no service handler is left on any static event, and restarts to confirm that a changed coin
 * count is read back from the save.
 */
using System;
using System.Linq;
using System.Reflection;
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
            // This fails if sign-in was never logged (index -1), and also if it was logged after
            // the theme row.
            Assert.InRange(signIn, 0, themeRow - 1);

            play.Saved.CoinsCount = 7;
            // Quitting disposes the services, which leave none of their handlers on the game's
            // static events.
            play.Game.Quit();
            // Collects the handlers on every static delegate field in the game's assembly. Open
            // generic types are skipped because their static fields cannot be read. Static
            // handlers, handlers on nested types and handlers on MenuState instances are not
            // counted.
            var left = typeof(GameController).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .SelectMany(f => (f.GetValue(null) as Delegate)?.GetInvocationList() ?? new Delegate[0])
                .Where(h => h.Target != null && !h.Target.GetType().IsNested && !(h.Target is MenuState));
            Assert.Empty(left.Select(h => h.Target.GetType().Name + "." + h.Method.Name));
            // The restart must read back the 7 coins saved before quitting, and the carrots must
            // stay at 10.
            play.Start();
            Assert.Equal("7", play.Text("TxtCoinsAmount"));
            Assert.Equal(10, play.Saved.CarrotsCount);
        }
    }
}
