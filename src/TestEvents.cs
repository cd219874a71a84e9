/*
 * Holds two sets of static Action events, one for game flow and one for menu actions, that any
 * code can invoke or subscribe to. Each starts as an empty delegate, so invoking one with no
 * handlers does nothing instead of throwing.
 */
using System;

namespace SolraVio
{
    public class GameTestEvent
    {
        public static Action RestartLevel = () => { };
        public static Action RestartNewGame = () => { };
        public static Action GameOver = () => { };
        public static Action GameOverWithGift = () => { };
        public static Action GameOverWithVideo = () => { };
        public static Action OutOfBounds = () => { };
        public static Action OnTimeUp = () => { };

        /// <summary>
        /// The bool argument is passed through to the handlers unchanged.
        /// </summary>
        public static Action<bool> LevelComplete = (value) => { };
        public static Action<bool> CompleteFull = (value) => { };
    }
    
    public class MenuTestEvent
    {
        public static Action InGameStart = () => { };
        public static Action InGameTimer = () => { };
        public static Action GameOver = () => { };
        /// <summary>
        /// Handlers receive the message text passed to Invoke.
        /// </summary>
        public static Action<string> ShowText = (message) => { };
        public static Action RateUs = () => { };
        public static Action Gift = () => { };
        /// <summary>
        /// The int is handed to handlers as the coin amount.
        /// </summary>
        public static Action<int> EarnCoins = (value) => { };
        public static Action ThemeShow = () => { };
        public static Action RewardedVideo = () => { };
        public static Action Tutorial = () => { };
        public static Action OutOfCarrots = () => { };
    }
}
