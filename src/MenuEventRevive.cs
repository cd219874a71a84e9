/*
 * Relays the revive screen's four buttons to static actions shared by every instance; each method
 * only invokes its matching field.
 */
using System;
using UnityEngine;
using Zenject;

namespace SolraVio
{
    /// <summary>
    /// Gets button click events and invokes static actions to trigger classes that listen
    /// </summary>
    public class MenuEventRevive : MonoBehaviour
    {
        /// <summary>
        /// The empty default delegate lets a press with no subscriber pass silently instead of
        /// throwing.
        /// </summary>
        public static Action OnBtnClose         = delegate { };
        public static Action OnBtnWatchVideo    = delegate { };
        public static Action OnBtnGoToShop      = delegate { };
        public static Action OnBtnEatCarrots    = delegate { };

        public void BtnClose()
        {
            OnBtnClose.Invoke();
        }

        public void BtnWatchVideo()
        { 
            OnBtnWatchVideo.Invoke();
        }

        public void BtnGoToShop()
        {
            OnBtnGoToShop.Invoke();
        }
        
        public void BtnEatCarrots()
        {
            OnBtnEatCarrots.Invoke();
        }
    }
}
