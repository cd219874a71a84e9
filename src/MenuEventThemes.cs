using System;
using UnityEngine;
using Zenject;

namespace SolraVio
{
    /// <summary>
    /// Gets button click events and invokes static actions to trigger classes that listen
    /// </summary>
    public class MenuEventThemes : MonoBehaviour
    {
        /// <summary>
        /// Empty default so Invoke is a no-op with no subscribers.
        /// </summary>
        public static Action OnBtnHome = delegate { };

        public void BtnHome()
        {
            OnBtnHome.Invoke();
        }
    }
}
