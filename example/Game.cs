// The host's commands: it runs the game's frames at 30 a second and stands in for the touch
// screen, the buttons and the physics engine's contact reports.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Cyvalin.PopUp;
using UnityEngine;
using UnityEngine.UI;

namespace SolraVio.Host
{
    public sealed partial class Game
    {
        /// <summary>
        /// Each frame advances the engine by a fixed thirtieth of a second, so game time depends
        /// only on how many frames run, not on real time.
        /// </summary>
        public const float FrameTime = 1f / 30;
        /// <summary>
        /// Set by the collide command and read by exit, which replays that same contact; it stays
        /// null until the first collide.
        /// </summary>
        Collision2D lastCollision;

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++) EngineHost.Frame(FrameTime);
        }

        /// <summary>
        /// Rounds up to whole frames: 1 second gives 30 frames, and 0.04 gives ceiling(1.199) = 2.
        /// The 1e-3 stops float error such as 30.0001 from adding a 31st frame. Zero gives no
        /// frames.
        /// </summary>
        public void Wait(float seconds) => Frames((int)Math.Ceiling(seconds / FrameTime - 1e-3));

        public void Quit() => EngineHost.Quit();

        /// <summary>Runs one command line; the README lists the commands.</summary>
        public void Run(string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Invariant culture makes "0.5" parse the same under any locale. A bad or missing
            // number throws FormatException or IndexOutOfRangeException, and Program's command
            // loop reports either one as unreadable.
            float Num(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
            switch (words[0])
            {
                case "screen": Console.Write(Screen()); break;
                case "wait": Wait(Num(1)); break;
                case "frames": Frames((int)Num(1)); break;
                // Without both coordinates, the press lands at the screen's centre, for example
                // (400, 300) on an 800 by 600 screen.
                case "press": Touch(true, words.Length > 2 ? new Vector2(Num(1), Num(2)) : new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f)); break;
                case "release": Touch(false, Input.mousePosition); break;
                case "key":
                    // Key names parse ignoring case, and an unknown name throws ArgumentException.
                    // The frame that follows lets the game read the key.
                    EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                    Frames(1);
                    break;
                case "click": Click(words[1], words.Length > 2 ? (int?)int.Parse(words[2]) : null); break;
                case "trigger": Contact(words[1], "OnTriggerEnter2D"); break;
                case "collide": Contact(words[1], "OnCollisionEnter2D"); break;
                case "exit":
                    if (lastCollision != null) Ball.SendMessage("OnCollisionExit2D", lastCollision);
                    break;
                default: Console.WriteLine("unknown command: " + words[0]); break;
            }
        }

        void Touch(bool down, Vector2 at)
        {
            // The pointer state is set first and then a frame runs, so the game's per-frame input
            // checks see the press or release.
            EngineHost.SetMouse(at, down);
            Frames(1);
        }

        /// <summary>What a UI button does: the method on a component of the active object; a frame
        /// then runs.</summary>
        public void Click(string target, int? arg = null)
        {
            // The target is split at its last dot, so "Panel.Open" means object Panel and method
            // Open. A target without a dot makes Substring throw ArgumentOutOfRangeException,
            // which the command loop reports as unreadable.
            int dot = target.LastIndexOf('.');
            // GameObject.Find returns only active objects, so a method on a hidden panel cannot be
            // reached; a null result flows through ?. to the message below.
            var go = GameObject.Find(target.Substring(0, dot));
            string method = target.Substring(dot + 1);
            // The first component with a public instance method of that name and a matching
            // parameter count wins. IsSpecialName leaves out property accessors and operators.
            var found = go?.GetComponents<MonoBehaviour>()
                .Select(b => (b, m: b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(m => m.Name == method && !m.IsSpecialName && m.GetParameters().Length == (arg == null ? 0 : 1))))
                .FirstOrDefault(x => x.m != null);
            if (found?.m == null)
            {
                Console.WriteLine("no active " + target);
                return;
            }
            // Invoke wraps the method's own exceptions in TargetInvocationException. Logging the
            // inner exception keeps the host running, and the frame below still runs.
            try { found.Value.m.Invoke(found.Value.b, arg == null ? null : new object[] { arg.Value }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            Frames(1);
        }

        /// <summary>The physics engine's report: the ball meets the object of that name or tag nearest to it.</summary>
        void Contact(string name, string message)
        {
            if (!Ball.activeInHierarchy)
            {
                Console.WriteLine("the ball is not in play");
                return;
            }
            var ball = Ball.transform.position;
            // A candidate matches by name or tag, must be active and must have an enabled
            // Collider2D. The one whose transform is nearest the ball wins.
            var collider = EngineHost.Objects.Where(o => o.activeInHierarchy && (o.name == name || o.tag == name))
                .Select(o => o.GetComponent<Collider2D>()).Where(c => c != null && c.enabled)
                .OrderBy(c => Vector2.Distance(c.transform.position, ball)).FirstOrDefault();
            if (collider == null)
            {
                Console.WriteLine("no " + name + " to meet");
                return;
            }
            if (message == "OnTriggerEnter2D")
            {
                Ball.SendMessage(message, collider);
                return;
            }
            var b = collider.bounds;
            // The contact point is the ball's position clamped into the collider's bounds: a ball
            // at (2, 5) against x 0 to 6 and y -1 to 0.2 gives (2, 0.2).
            var point = new Vector2(Mathf.Clamp(ball.x, b.min.x, b.max.x), Mathf.Clamp(ball.y, b.min.y, b.max.y));
            lastCollision = new Collision2D(collider, new ContactPoint2D(point));
            Ball.SendMessage(message, lastCollision);
        }

        /// <summary>What the player sees, and the saved values.</summary>
        public string Screen()
        {
            var menu = Resolve<MenuHandler>();
            var levels = Resolve<LevelsManager>();
            var cursor = Resolve<PunchCursor>();
            var save = DataPrefsSaver.instance;
            var o = new System.Text.StringBuilder();
            o.AppendLine("menu: " + menu.State);
            // Panels are the canvas's active direct children, except any carrying an AudioSource,
            // such as MenuAudio, and PopupView, which gets its own line.
            o.AppendLine("panels: " + string.Join(", ", Canvas.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.GetComponent<AudioSource>() == null && t.name != "PopupView").Select(t => t.name)));
            var popup = PopupView.instance;
            foreach (var text in Canvas.gameObject.GetComponentsInChildren<Text>().Where(t => t.isActiveAndEnabled && !t.transform.IsChildOf(popup.transform)))
                o.AppendLine("  " + text.name + ": " + text.text);
            // The popup counts as open when its first child, the PopupPanel made in BuildMenus, is
            // active.
            if (popup.transform.GetChild(0).gameObject.activeSelf)
                o.AppendLine("popup: " + string.Join(" | ", popup.GetComponentsInChildren<Text>().Select(t => t.text)));
            o.AppendLine($"game: level {levels.CurrentLevel?.Name}, ball {(Ball.activeInHierarchy ? Ball.transform.position.ToString() : "hidden")}, "
                + $"cursor {cursor.CurrentState} (power {cursor.PowerCooficient}), clock {menu.Indicator.fillAmount:F2}, "
                + $"music {(Resolve<BackGroundMusicPlayer.SceneObjSettings>().Source.isPlaying ? "on" : "off")}, time scale {Time.timeScale}");
            o.AppendLine($"saved: coins {save.CoinsCount}, best coins {save.CoinsTOP}, carrots {save.CarrotsCount}, best score {save.LvlBestScore}, "
                + $"game overs {save.GameOversCount}, theme {save.CurrentTheme}, flag {save.FlagIdSelected} ({save.FlagSignKeySlc}), language {save.CurrLanguage}, "
                + $"premium {save.IsBunnyPremium}, tutorial passed {save.IsTutorialPassed}, sound {save.IsSoundOn}");
            return o.ToString();
        }
    }
}
