/*
 * Declares the game's Zenject signal types; each carries no payload except SignalFlagBottomTouch,
 * which passes one bool to its handlers.
 */
namespace SolraVio
{
    using UnityEngine;
    using Zenject;

    #region Unsorted
    public class SignalCatchCarrot : Signal<SignalCatchCarrot> { }
    #endregion
    #region GamePlay
    public class SignalSuccessfulShot : Signal<SignalSuccessfulShot> { }
    public class SignalPerfectShot : Signal<SignalPerfectShot> { }
    public class SignalFlagBottomTouch : Signal<SignalFlagBottomTouch, bool> { }
    public class SignalLvlComplete : Signal<SignalLvlComplete> { }
    #endregion

}
