/*
 * Exposes test buttons that fire static actions; three of them carry an int supplied by the
 * button, such as a coin or carrot amount or a chance.
 */
using System;
using UnityEngine;
using Zenject;

namespace SolraVio
{
    /// <summary>
    /// Gets button click events and invokes static actions to trigger classes that listen
    /// </summary>
    public class MenuEventTest : MonoBehaviour
    {
        public static Action OnBtnHome         = delegate { };
        public static Action OnBtnReset        = delegate { };
        /// <summary>
        /// Action&lt;int&gt; fields pair with methods taking one int, the shape a Unity button
        /// click entry can call with a fixed argument set in the Inspector.
        /// </summary>
        public static Action<int> OnBtnAddCoins    = delegate { };
        public static Action<int> OnBtnAddCarrots  = delegate { };
        public static Action<int> OnBtnChance      = delegate { };

        public void BtnHome()
        {
            OnBtnHome.Invoke();
        }

        public void BtnAddCoins(int coins)
        {
            OnBtnAddCoins.Invoke(coins);
        }

        public void BtnAddCarrots(int carrots)
        {
            OnBtnAddCarrots.Invoke(carrots);
        }

        public void BtnReset()
        {
            OnBtnReset.Invoke();
        }

        public void BtnChance(int chance)
        {
            OnBtnChance.Invoke(chance);
        }
    }
}
