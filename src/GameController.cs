/*
 * Runs the top-level game loop as a small state machine that Zenject ticks every frame, moving
 * between waiting, menu, playing and game over while reacting to gameplay events raised elsewhere.
 * Initialize seeds first-session prefs, then subscribes handlers to GameEvent, GameTestEvent and
 * two injected signals, and Dispose removes those handlers again. Event handlers mostly switch the
 * menu, ball and punch cursor states and set the state field. Tick then runs the per-state work,
 * and stateCheck makes the game-over bookkeeping run once per game over. Persistent counters such
 * as carrots, best score and game-over count live in DataPrefsSaver.instance, while per-run values
 * live in the shared GameInfo.
 */
using System;
using UnityEngine;
using Zenject;
using System.Collections;
using Random = UnityEngine.Random;

namespace SolraVio
{
    /// <summary>
    /// Bound through all its interfaces, so the container calls Initialize once, Tick every frame
    /// and Dispose at teardown.
    /// </summary>
    public class GameController : IInitializable, ITickable, IDisposable
    {
        /// <summary>
        /// Menu has no case in Tick, so the loop idles there until an event handler sets another
        /// state. Restart makes Tick call SetStartPrePlay, which always ends in Playing, either
        /// directly or through StartTutorial.
        /// </summary>
        private enum GameStates
        {
            WaitingToStart,
            Restart,
            Playing,
            GameOver,
            Menu
        }

        private GameStates state;
        /// <summary>
        /// The last state whose one-shot work has already run. UpdateGameOver acts only while this
        /// differs from state and then syncs it, so handlers that set GameOver without touching
        /// stateCheck trigger the bookkeeping exactly once.
        /// </summary>
        private GameStates stateCheck;
        
        private readonly Settings settings;
        private readonly Ball ball;
        private readonly PunchCursor punchCursor;
        private readonly AsyncProcessor asyncProcessor;
        private readonly CameraCtrl cameraCtrl;
        private readonly LevelsManager levelManager;
        private readonly RabbitsManager rabbitManager;
        private readonly GameInfo gameInfo;
        private readonly AudioPlayer auPlayer;

        private readonly LeaderBoardSettings.Settings leaderBoards;
        private readonly AudioWarehouse auWareHouse;
        private readonly TapAreaClicker tapAreClicker;
        private readonly InitData initData;

        private SignalFlagBottomTouch signalFlagTouch;
        private SignalLvlComplete signalLvlComplete;
        /// <summary>
        /// Filled by Zenject field injection instead of the constructor, so it is not yet available
        /// inside the constructor.
        /// </summary>
        [Inject] private MenuHandler menuHandler;

        /// <summary>
        /// Game-over count at the last revive offer, seeded from the saved count in Initialize. The
        /// revive prompt needs the current count to sit at least reviveShowEvery away from it.
        /// </summary>
        private int reviveCount;
        private int interAdCount;


        public GameController
        (
            Settings settings,
            Ball ball,
            PunchCursor punchCursor,
            AsyncProcessor asyncProcessor,
            CameraCtrl cameraCtrl,
            LevelsManager levelManager,
            RabbitsManager rabbitManager,
            GameInfo gameInfo,
            AudioPlayer auPlayer,
            SignalFlagBottomTouch signalFlagTouch,
            SignalLvlComplete signalLvlComplete,
            LeaderBoardSettings.Settings leaderBoards,
            AudioWarehouse auWareHouse,
            TapAreaClicker tapAreClicker,
            InitData initData
        )
        {
            this.settings = settings;
            this.ball = ball;
            this.punchCursor = punchCursor;
            this.asyncProcessor = asyncProcessor;
            this.cameraCtrl = cameraCtrl;
            this.levelManager = levelManager;
            this.rabbitManager = rabbitManager;
            this.gameInfo = gameInfo;
            this.auPlayer = auPlayer;
            this.signalFlagTouch = signalFlagTouch;
            this.signalLvlComplete = signalLvlComplete;
            this.leaderBoards = leaderBoards;
            this.initData = initData;
            this.auWareHouse = auWareHouse;
            this.tapAreClicker = tapAreClicker;
        }

        public void Initialize()
        {
            Application.targetFrameRate = settings.FPS;

            if (this.leaderBoards.DoAuthenticate)
            {
                LeaderBoardCtrl.Authenticate();
            }
            
            gameInfo.Reset();
            // Both fields still hold the enum default WaitingToStart here, so the first Tick runs
            // StartingState.
            stateCheck = state;
            reviveCount = DataPrefsSaver.instance.GameOversCount;
            interAdCount = DataPrefsSaver.instance.GameOversCount;

            // Seeds prefs before any tick or handler can read CarrotsCount or Sessions.
            FirstEnter();

            GameEvent.OnStartPrePlay += SetStartPrePlay;
            GameEvent.OnStartPlay += SetStartPlay;
            GameEvent.OnGameOverFromClose += GameOverFromClose;
            GameEvent.OnRestartLevel += RestartLevel;
            GameEvent.OnOutOfBounds += OutOfBounds;
            GameEvent.OnTimeUp += TimeUp;
            GameEvent.OnRestartGame += RestartGame;
            GameEvent.OnTutorial += StartTutorial;
            GameEvent.OnOutOfCarrots += OutOfCarrots;
            GameEvent.OnResetPrefs += OnResetPrefs;

            // Zenject signal subscriptions: FlagButtomTouch receives a bool from the flag signal,
            // while LevelComplete takes no arguments.
            this.signalFlagTouch += FlagButtomTouch;
            this.signalLvlComplete += LevelComplete;

            //test
            GameTestEvent.RestartNewGame += RestartGame;
            GameTestEvent.RestartLevel += TestRestartLevel;
            GameTestEvent.GameOver += TestGameOver;
            GameTestEvent.OnTimeUp += TimeUp;
            GameTestEvent.OutOfBounds += OutOfBounds;
            GameTestEvent.GameOverWithGift += GameOverWithGift;
            GameTestEvent.GameOverWithVideo += GameOverWithVideo;
        }

        public void Dispose()
        {
            // Removes every handler that Initialize added, so the events stop calling into this
            // controller once the container disposes it.
            GameEvent.OnStartPrePlay -= SetStartPrePlay;
            GameEvent.OnStartPlay -= SetStartPlay;
            GameEvent.OnGameOverFromClose -= GameOverFromClose;
            GameEvent.OnRestartLevel -= RestartLevel;
            GameEvent.OnResetPrefs -= OnResetPrefs;
            GameEvent.OnOutOfBounds -= OutOfBounds;
            GameEvent.OnTimeUp -= TimeUp;
            GameEvent.OnRestartGame -= RestartGame;
            GameEvent.OnTutorial -= StartTutorial;
            GameEvent.OnOutOfCarrots -= OutOfCarrots;

            this.signalFlagTouch -= FlagButtomTouch;
            this.signalLvlComplete -= LevelComplete;

            //test
            GameTestEvent.RestartNewGame -= RestartGame;
            GameTestEvent.RestartLevel -= TestRestartLevel;
            GameTestEvent.GameOver -= TestGameOver;
            GameTestEvent.OnTimeUp -= TimeUp;
            GameTestEvent.OutOfBounds -= OutOfBounds;
            GameTestEvent.GameOverWithGift -= GameOverWithGift;
            GameTestEvent.GameOverWithVideo -= GameOverWithVideo;
        }

        public void Tick()
        {
            // Debug key that works in any state: it reloads the current level with isReActiveCoin
            // set to true, then sets play up again.
            if (Input.GetKeyDown(KeyCode.R))
            {
                RestartLevel(true);
            }

            if (Input.GetKeyDown(KeyCode.E))
            {
                Debug.Log(ExtensionMethods.StrColored("Count2ndChance: ", DebugColors.purple) + gameInfo.count2ndChance);
            }

            // Per-frame dispatch. WaitingToStart and Restart hand off to setup code that changes
            // the state, Playing polls input every frame, and GameOver does its work only on the
            // first tick after entry.
            switch (state)
            {
                case GameStates.WaitingToStart:
                    StartingState();
                    break;
                case GameStates.Restart:
                    SetStartPrePlay();
                    break;
                case GameStates.Playing:
                    UpdatePlaying();
                    break;
                case GameStates.GameOver:
                    UpdateGameOver();
                    break;
            }
        }

        /// <summary>
        /// waitingToStart state: sets up the ball waiting to be aimed and smacked
        /// </summary>
        private void StartingState()
        {
            //changes state
            ball.ChangeState(BallStates.Start);

            //check Carrots
            gameInfo.isGotEnoughCarrots =
                DataPrefsSaver.instance.CarrotsCount >= settings.GameCarrotCost;

            // The carrot check above only records whether the cost is affordable, and RestartGame
            // is what deducts it. With the home screen enabled the state becomes Menu, which Tick
            // ignores, so play waits for a menu-driven event; otherwise play is set up at once.
            if (settings.IsHomeScreenAtStart)
            {
                punchCursor.ChangeState(PunchStates.NotShown);

                state = GameStates.Menu;
                menuHandler.ChangeState(MenuStates.HomeScreen);
            }
            else
            {
                SetStartPrePlay();
            }

            // Syncs stateCheck so the state just chosen is not treated as a pending transition.
            stateCheck = state;
        }

        /// <summary>
        /// playing handles the punch and its various phases and states
        /// </summary>
        private void UpdatePlaying()
        {
            // The power cursor opens only from Rotate, the aiming swing, so a tap while it is hidden
            // or already powering does nothing.
            if (punchCursor.CurrentState == PunchStates.Rotate)
            {
                if (tapAreClicker.ClickOnTapArea())
                {
                    punchCursor.ChangeState(PunchStates.Power);
                }
            }

            // A release anywhere fires the punch once the cursor is in Power. Hiding the cursor in
            // the same step makes later releases do nothing until SetStartPlay or a tap puts it
            // back into Rotate and then Power.
            if (Input.GetMouseButtonUp(0))
            {
                if (punchCursor.CurrentState == PunchStates.Power)
                {
                    punchCursor.ChangeState(PunchStates.NotShown);
                    rabbitManager.MainRabbitPunch();
                }
            }
        }

        /// <summary>
        /// gameOver handles the player loosing
        /// </summary>
        private void UpdateGameOver()
        {
            // Every tick after the first one in GameOver exits here, until the state changes
            // again.
            if (state == stateCheck)
            {
                return;
            }

            // Restores normal speed; this also keeps the scaled WaitForSeconds delays in the
            // game-over coroutines from being stretched or stalled.
            if (Time.timeScale != 1f)
            {
                Time.timeScale = 1f;
            }

            //Save GameOvers
            DataPrefsSaver.instance.GameOversCount++;

            //Save Best score
            if (DataPrefsSaver.instance.LvlBestScore < gameInfo.levelScore)
            {
                // Keeps the highest levelScore reached: a saved best of 4 and a run ending on 6
                // stores 6, while a run ending on 3 leaves 4.
                DataPrefsSaver.instance.LvlBestScore = gameInfo.levelScore;
            }

            ball.ChangeState(BallStates.Dead);
            punchCursor.ChangeState(PunchStates.NotShown);

            // Raised only after the game-over count and best score have been saved.
            GameEvent.OnGameOverFinal();

            stateCheck = state;
        }

        /// <summary>
        /// readyToPlay sets the state for the game, when the game is ready to be played
        /// </summary>
        private void SetStartPrePlay()
        {
            //tutorial
            if (!DataPrefsSaver.instance.IsTutorialPassed)
            {
                // An unfinished tutorial overrides any restart, because StartTutorial resets the
                // run and level itself and then sets Playing.
                StartTutorial();
                return;
            }

            ball.ChangeState(BallStates.Start);
            punchCursor.ChangeState(PunchStates.NotShown);

            menuHandler.ChangeState(MenuStates.InGameStart);
            // Places the rabbit at the level manager's current checkpoint, so callers must restart
            // or advance the level before calling this.
            rabbitManager.MainRabbitAppear(levelManager.CurrentCheckPoint, false);
            
            state = GameStates.Playing;
            stateCheck = state;
        }

        private void SetStartPlay()
        {
            // Rotate is the only cursor state from which UpdatePlaying lets a tap open the power
            // phase.
            punchCursor.ChangeState(PunchStates.Rotate);

            // While the tutorial is showing, its menu stays up instead of the timer.
            if(menuHandler.State != MenuStates.Tutorial)
            {
                menuHandler.ChangeState(MenuStates.InGameTimer);
            }
        }

        private void FirstEnter()
        {
            // A zero session count marks the first run; incrementing it below keeps this seeding
            // from repeating.
            if (DataPrefsSaver.instance.Sessions == 0)
            {
                DataPrefsSaver.instance.CarrotsCount = settings.CarrotsAtStart;
                DataPrefsSaver.instance.IsSoundOn = true;
                DataPrefsSaver.instance.GameVersion = settings.GameVersion;

                if (settings.IsAddExtraItems)
                {
                    // Overwrites the starting carrot count set just above, so this flag replaces
                    // CarrotsAtStart rather than adding to it.
                    DataPrefsSaver.instance.CoinsCount = 1000;
                    DataPrefsSaver.instance.CarrotsCount = 50;
                }

                DataPrefsSaver.instance.Sessions++;
            }
        }

        private void RestartGame()
        {
            //reset 
            gameInfo.Reset();

            //Level
            levelManager.RestartNewGame();

            //Carrots
            if(DataPrefsSaver.instance.CarrotsCount >= settings.GameCarrotCost)
            {
                // Deducts the entry cost only when it can be paid: 12 carrots with a cost of 5
                // leaves 7 and sets the flag, while 3 carrots stay at 3 and the flag is cleared.
                // Play starts either way, and the flag records any shortfall.
                DataPrefsSaver.instance.CarrotsCount -= settings.GameCarrotCost;
                gameInfo.isGotEnoughCarrots = true;
            }
            else
            {
                gameInfo.isGotEnoughCarrots = false;
            }

            // Runs after the level restart because SetStartPrePlay places the rabbit at the new
            // current checkpoint.
            SetStartPrePlay();
            cameraCtrl.SetToCurrentLevel();
        }

        private void RestartLevel(bool isReActiveCoin)
        {
            // Replays the same level without charging carrots or resetting GameInfo, so the score
            // and revive count carry over.
            levelManager.RestartLevel(levelManager.CurrentLevel, isReActiveCoin);
            SetStartPrePlay();
        }

        private void GameOverFromClose()
        {
            // Closing gives up any remaining revives for this run.
            gameInfo.count2ndChance = 0;

            // stateCheck is left behind, so the next Tick runs the UpdateGameOver bookkeeping. The
            // menu opens straight away instead of going through the delayed coroutine.
            state = GameStates.GameOver;
            if(settings.IsBonusesInMenuGameover)
            {
                menuHandler.ChangeState(MenuStates.GameOver, true); // can use bonus for Lose
            }
            else
            {
                menuHandler.ChangeState(MenuStates.GameOver, false); // ON / OFF bonus for Lose
            }
            

            
        }

        private void OutOfBounds()
        {
            // The state becomes GameOver at once so the bookkeeping runs on the next tick, while
            // the coroutine holds the text on screen for DurTimeTxtState before picking the
            // follow-up menu.
            menuHandler.ChangeState(MenuStates.ShowText, "Out of bounds");
            auWareHouse.PlayGameSound(menuHandler.AuSource, settings.SoundFail);

            state = GameStates.GameOver;
            // The coroutine runs on AsyncProcessor because this plain class has no StartCoroutine
            // of its own.
            asyncProcessor.StartCoroutine(WaitAndBeforGameOverMenus(settings.DurTimeTxtState));
        }

        private void TimeUp()
        {
            asyncProcessor.StartCoroutine(IETimeUp());
        }

        private IEnumerator IETimeUp()
        {
            menuHandler.ChangeState(MenuStates.ShowText, "Time is up");
            // The rabbit call reports whether its appearance needs time to play out before the
            // menus continue.
            bool doNeedDelay = rabbitManager.AppearOnBallPos();
            auWareHouse.PlayGameSound(menuHandler.AuSource, settings.SoundFail);

            state = GameStates.GameOver;
            
            // The total delay adds both waits: with WaitRabbitTimeUp 1.0 and DurTimeTxtState 1.5,
            // the follow-up menu appears after 2.5 seconds, or after 1.5 if no rabbit delay is
            // needed.
            yield return new WaitForSeconds(doNeedDelay ? settings.WaitRabbitTimeUp : 0.0f);
            asyncProcessor.StartCoroutine(WaitAndBeforGameOverMenus(settings.DurTimeTxtState));
        }


        private IEnumerator WaitAndBeforGameOverMenus(float waitTime)
        {
            // After the delay, exactly one follow-up menu opens, checked in priority order: rate
            // prompt, then revive offer, then the game-over menu.
            yield return new WaitForSeconds(waitTime);

            //RateUs
            if(DataPrefsSaver.instance.GameOversCount >= initData.Rate.showAfter && !DataPrefsSaver.instance.IsRateUs && initData.Rate.isEnabled)
            {
                // The rate prompt appears only once, because IsRateUs is saved as true. It takes
                // priority over a revive offer and also ends the run's revive chances.
                gameInfo.count2ndChance = 0;
                menuHandler.ChangeState(MenuStates.RateUs);
                DataPrefsSaver.instance.IsRateUs = true;
            }
            //2 chance

            else if (
                    (gameInfo.levelScore >= initData.Ads.revivePassedLevel) &&
                    initData.Ads.isUnityEnabled &&
                    (gameInfo.count2ndChance < settings.ReviveChanceLimit) &&
                    (Mathf.Abs(DataPrefsSaver.instance.GameOversCount - reviveCount) >= initData.Ads.reviveShowEvery) &&
                    AdsCtrl.GetInstance().IsUnityAdsReady()
                    )
            {
                // Every condition above must hold. With reviveShowEvery 2 and a baseline of 5, the
                // first offer comes at game-over count 7, the baseline moves to 7, and the next
                // offer needs 9, provided count2ndChance is still below ReviveChanceLimit.
                reviveCount = DataPrefsSaver.instance.GameOversCount;
                gameInfo.count2ndChance++;
                menuHandler.ChangeState(MenuStates.Revive4Video);
            }
            // end all chances
            else
            {
                // Going on to the game-over menu, the counter is cleared back to 0.
                gameInfo.count2ndChance = 0;

                 // Reached when neither prompt applies, and this path always allows the bonus.
                 menuHandler.ChangeState(MenuStates.GameOver, true);
            }
        }

        private void LevelComplete()
        {
            // Only shows the text and saves the best score, since scoring and advancing to the
            // next level happen in FlagButtomTouch.
            menuHandler.ChangeState(MenuStates.ShowText, "Hole in one");

            // Save best score
            if (DataPrefsSaver.instance.LvlBestScore < gameInfo.levelScore)
            {
                DataPrefsSaver.instance.LvlBestScore = gameInfo.levelScore;
            }
        }

        private void OnResetPrefs()
        {
            // Repeats the first-session seeding, which only writes anything if Sessions reads
            // zero.
            FirstEnter();
        }

        private void FlagButtomTouch(bool isCarrotGot)
        {
            //carrot
            rabbitManager.InHoleJump(levelManager.CurrentLevel, isCarrotGot);
            ball.SetInActive();

            // start next level
            levelManager.DoFireWorks(levelManager.CurrentLevel);

            // Test levels neither score nor advance. Otherwise the score rises by one, and
            // LevelNext runs only after InHoleJump and DoFireWorks have used the finished level's
            // index.
            if (!levelManager.IsLevelTest)
            {
                gameInfo.levelScore++;
                levelManager.LevelNext();
            }
        }

        private void StartTutorial()
        {
            // Keeps SetStartPrePlay routing back here until the flag is set true.
            DataPrefsSaver.instance.IsTutorialPassed = false;

            gameInfo.Reset();

            levelManager.RestartNewGame();
            cameraCtrl.SetToCurrentLevel();

            ball.ChangeState(BallStates.Start);
            punchCursor.ChangeState(PunchStates.NotShown);

            menuHandler.ChangeState(MenuStates.InGameStart);
            // Switches to InGameStart first and then to Tutorial, so SetStartPlay sees the
            // Tutorial state and leaves the timer menu off.
            menuHandler.ChangeState(MenuStates.Tutorial);

            rabbitManager.MainRabbitAppear(levelManager.CurrentCheckPoint, true);

            // The state becomes Playing directly, bypassing SetStartPrePlay's tutorial check,
            // which would otherwise loop back here.
            state = GameStates.Playing;
            stateCheck = state;
        }

        private void OutOfCarrots()
        {
            // Resets the ball and cursor for the out-of-carrots menu but leaves state unchanged.
            ball.ChangeState(BallStates.Start);
            punchCursor.ChangeState(PunchStates.NotShown);
            menuHandler.ChangeState(MenuStates.OutOfCarrots);
        }

        #region Test
        private void TestRestartLevel()
        {
            RestartLevel(true);
        }

        private void TestGameOver()
        {
            menuHandler.ChangeState(MenuStates.GameOver);
            // Leaves stateCheck stale, so the next Tick runs the game-over bookkeeping without the
            // delayed menu choice.
            state = GameStates.GameOver;
        }

        private void GameOverWithGift()
        {
            menuHandler.ChangeState(MenuStates.GameOver, true);
            state = GameStates.GameOver;
        }

        private void GameOverWithVideo()
        {
            menuHandler.ChangeState(MenuStates.GameOver, true);
            state = GameStates.GameOver;
        }
        #endregion

        /// <summary>
        /// Inspector values bound by SolraVioSettingsInstaller and read by this controller.
        /// </summary>
        [Serializable]
        public class Settings
        {
            [SerializeField]
            private int fps;
            [SerializeField]
            private float gameVersion;
            [SerializeField]
            private bool isHomeScreenAtStart;
            [SerializeField]
            private bool isAddExtraItems;
            [SerializeField]
            private int carrotsAtStart;
            [SerializeField]
            private int gameCarrotCost;
            /// <summary>
            /// The Range attribute limits the inspector to 1–10, so at least one revive per run can
            /// be offered when the other conditions hold.
            /// </summary>
            [Range(1, 10)]
            [SerializeField]
            private int reviveChanceLimit;
            [Tooltip("Time duration of TxtState appearance")]
            [SerializeField]
            private float durTimeTxtState;
            /// <summary>
            /// Added to DurTimeTxtState in IETimeUp only when the rabbit reports that it needs the
            /// delay.
            /// </summary>
            [Tooltip("Wait time when rabbit appear on ball pos before gameOver menu")]
            [SerializeField]
            private float waitRabbitTimeUp;
            [Space(10)]
            [SerializeField]
            private string nonTapAreaName;
            [SerializeField]
            private AudioWarehouse.GameSoundTypes fail;
            [Space(5)]
            [SerializeField]
            private bool bonusesInMenuGameover;
            /// <summary>
            /// Hidden from the inspector but still serialized, so a value saved earlier is kept.
            /// </summary>
            [HideInInspector]
            [SerializeField]
            private bool interAdWhenBtnClose;

            public int FPS { get { return fps; } }
            public float GameVersion { get { return gameVersion; } }
            public float WaitRabbitTimeUp { get { return waitRabbitTimeUp; } }
            public bool IsHomeScreenAtStart { get { return isHomeScreenAtStart; } }
            public bool IsAddExtraItems { get { return isAddExtraItems; } }
            public int CarrotsAtStart { get { return carrotsAtStart; } }
            public int ReviveChanceLimit { get { return reviveChanceLimit; } }
            public int GameCarrotCost { get { return gameCarrotCost; } }
            public string NonTapAreaName { get { return nonTapAreaName; } }
            public AudioWarehouse.GameSoundTypes SoundFail { get { return fail; } }
            public bool IsBonusesInMenuGameover { get { return bonusesInMenuGameover; } }
            public bool IsInterAdWhenBtnClose { get { return interAdWhenBtnClose; } }
            public float DurTimeTxtState { get { return durTimeTxtState; } }
        }
    }
}
