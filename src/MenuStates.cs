/*
 * Menu and screen states from None through Test; None is first, so it is the default zero value.
 */
namespace SolraVio
{
    public enum MenuStates
    {
        None,
        HomeScreen,
        InGameStart,
        InGameTimer,
        GameOver,
        ShowText,
        RateUs,
        ThemeShow,
        Revive4Video,
        Tutorial,
        Shop,
        OutOfCarrots,
        Test,
    }
}
