using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SolraVio.Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SolraVio.Tests
{
    /// <summary>The host's scene on fresh saved data, started; every log line is kept, and no
    /// exception may be logged.</summary>
    public class Play : IDisposable
    {
        public readonly string Data = Path.Combine(Path.GetTempPath(), "solravio-" + Guid.NewGuid().ToString("N"));
        public readonly List<string> Log = new List<string>();
        readonly List<string> exceptions = new List<string>();
        public Game Game { get; private set; }

        public Play(string testLevel = null)
        {
            Application.logMessageReceived += Record;
            Start(testLevel);
        }

        void Record(string text, string stack, LogType type)
        {
            Log.Add(text);
            if (type == LogType.Exception) exceptions.Add(text);
        }

        /// <summary>Quits the scene and starts a new one over the same saved data.</summary>
        public void Start(string testLevel = null)
        {
            Game?.Quit();
            Game = Game.Build(Data, testLevel);
            UnityEngine.Random.InitState(7);
            Game.Frames(1);
        }

        /// <summary>Past the tutorial, from the home screen to the swing of a round.</summary>
        public void StartRound()
        {
            Saved.IsTutorialPassed = true;
            Run("click MenuEventHomeScreen.BtnPlay", "wait 3");
        }

        /// <summary>A round ended with the close button: the game-over menu, with no revive.</summary>
        public void GameOver()
        {
            StartRound();
            Run("click MenuEvent.BtnClose", "wait 0.5");
        }

        /// <summary>A round lost at once, with revives offered from the first level.</summary>
        public void ToRevive()
        {
            Get<InitData>().Ads.revivePassedLevel = 1;
            Get<InitData>().Rate.isEnabled = false;
            StartRound();
            Shoot();
            Run("trigger Bounds", "wait 2");
        }

        public bool Logged(string text) => Log.Any(l => l.Contains(text));

        public void Shoot() => Run("press", "wait 0.3", "release", "wait 0.5");

        public void Run(params string[] commands)
        {
            foreach (var c in commands) Game.Run(c);
        }

        public T Get<T>() => Game.Resolve<T>();
        public MenuStates Menu => Get<MenuHandler>().State;
        public DataPrefsSaver Saved => DataPrefsSaver.instance;

        /// <summary>The text of the active UI text of that name.</summary>
        public string Text(string name) => Game.Canvas.gameObject.GetComponentsInChildren<UnityEngine.UI.Text>()
            .First(t => t.name == name && t.isActiveAndEnabled).text;

        public bool Active(string name) => GameObject.Find(name) != null;

        public void Dispose()
        {
            Game.Quit();
            Application.logMessageReceived -= Record;
            Directory.Delete(Data, true);
            Assert.Empty(exceptions);
        }
    }
}
