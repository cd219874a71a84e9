/*
 * Turns shop button presses into static action calls, one method per button, so purchase, ad and
 * restore handling lives in whichever classes subscribe.
 */
using System;
using UnityEngine;
using Zenject;

namespace SolraVio
{
    /// <summary>
    /// Gets button click events and invokes static actions to trigger classes that listen
    /// </summary>
    public class MenuEventShop : MonoBehaviour
    {
        /// <summary>
        /// These are static, so subscriptions outlive any one shop screen; a listener that never
        /// unsubscribes keeps being called and stays referenced.
        /// </summary>
        public static Action OnBtnHome              = delegate { };
        public static Action OnBtnBuyPremium        = delegate { };
        public static Action OnBtnWatchAd           = delegate { };
        public static Action OnBtnGetFreeCarrot     = delegate { };
        public static Action OnBtnRestorePremium    = delegate { };

        public void BtnHome()
        {
            OnBtnHome.Invoke();
        }
        
        public void BtnBuyPremium()
        {
            OnBtnBuyPremium.Invoke();
        }

        public void BtnWatchAd()
        {
            OnBtnWatchAd.Invoke();
        }

        public void BtnGetFreeCarrot()
        {
            OnBtnGetFreeCarrot.Invoke();
        }
        
        public void BtnRestorePremium()
        {
            OnBtnRestorePremium.Invoke();
        }
    }
}
