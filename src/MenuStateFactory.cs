/*
 * Maps a MenuStates value to its MenuState class and builds it through Zenject's DiContainer. The
 * container injects each state's constructor dependencies, and any extra arguments from
 * MenuHandler.ChangeState fill the remaining parameters. A new instance is made on every call.
 */
using ModestTree;
using Zenject;

namespace SolraVio
{
    public class MenuStateFactory
    {
        readonly DiContainer container;

        public MenuStateFactory(DiContainer container)
        {
            this.container = container;
        }

        /// <summary>
        /// The container matches constructorArgs by type to constructor parameters it cannot supply
        /// itself, such as the message string passed for MenuStates.ShowText.
        /// </summary>
        public MenuState Create(MenuStates state, params object[] constructorArgs)
        {
            switch (state)
            {
                case MenuStates.None:
                    {
                        return container.Instantiate<MenuStateNone>(constructorArgs);
                    }
                case MenuStates.HomeScreen:
                    {
                        return container.Instantiate<MenuStateHomeScreen>(constructorArgs);
                    }
                // Enum names and class names differ in places: InGameStart builds MenuStateStart,
                // InGameTimer builds MenuStateTimerShow and ThemeShow builds MenuStateTheme.
                case MenuStates.InGameStart:
                    {
                        return container.Instantiate<MenuStateStart>(constructorArgs);
                    }
                case MenuStates.InGameTimer:
                    {
                        return container.Instantiate<MenuStateTimerShow>(constructorArgs);
                    }
                case MenuStates.GameOver:
                    {
                        return container.Instantiate<MenuStateGameOver>(constructorArgs);
                    }
                case MenuStates.ShowText:
                    {
                        return container.Instantiate<MenuStateShowText>(constructorArgs);
                    }
                case MenuStates.RateUs:
                    {
                        return container.Instantiate<MenuStateRateUs>(constructorArgs);
                    }
                case MenuStates.ThemeShow:
                    {
                        return container.Instantiate<MenuStateTheme>(constructorArgs);
                    }
                case MenuStates.Shop:
                    {
                        return container.Instantiate<MenuStateShop>(constructorArgs);
                    }
                case MenuStates.Revive4Video:
                    {
                        return container.Instantiate<MenuStateReviveForVideo>(constructorArgs);
                    }
                case MenuStates.OutOfCarrots:
                {
					return container.Instantiate<MenuStateOutOfCarrots>(constructorArgs);
				}
				case MenuStates.Tutorial:
				{
					return container.Instantiate<MenuStateTutorial>(constructorArgs);
				}
                case MenuStates.Test:
                    {
                        return container.Instantiate<MenuStateTest>(constructorArgs);
                    }
                default:
                    // A value with no case here throws an exception instead of returning null.
                    throw Assert.CreateException();
            }
        }
    }
}
