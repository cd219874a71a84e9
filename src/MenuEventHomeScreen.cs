/*
 * Each public method takes no arguments, so a UI button's click list can call it, and it fires the
 * matching static Action. Because the fields are static, every instance of this component raises
 * to the same listeners.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace SolraVio
{
    /// <summary>
    /// Gets button click events and invokes static actions to trigger classes that listen
    /// </summary>
    public class MenuEventHomeScreen : MonoBehaviour
    {
        /// <summary>
        /// Starts as an empty delegate, so Invoke never meets null when no listener is attached.
        /// These are public fields rather than events, so any code can replace one with = and drop
        /// its existing listeners.
        /// </summary>
        public static Action OnBtnPlay            = delegate { };
        public static Action OnBtnThemes          = delegate { };
        public static Action OnBtnHowToPlay       = delegate { };
        public static Action OnBtnMoreGames       = delegate { };
        public static Action OnBtnGetFreeCarrots  = delegate { };
        public static Action OnBtnTest            = delegate { };
        public static Action OnBtnLanguagesBack   = delegate { };
        public static Action OnBtnLanguage        = delegate { };

        public void BtnPlay()
        {
            OnBtnPlay.Invoke();
        }

        public void BtnThemes()
        {
            OnBtnThemes.Invoke(); 
        }

        public void BtnHowToPlay()
        {
            OnBtnHowToPlay.Invoke();
        }

        public void BtnMoreGames()
        {
            OnBtnMoreGames.Invoke();
        }

        public void BtnGetFreeCarrots()
        {
            OnBtnGetFreeCarrots.Invoke();
        }

        public void BtnTest()
        {
            OnBtnTest.Invoke();
        }

        public void BtnLanguagesBack()
        {
            OnBtnLanguagesBack.Invoke();
        }

        public void BtnLanguage()
        {
            OnBtnLanguage.Invoke();
        }
    }
}
