/*
 * Relays game-over screen clicks. Each public Btn method is for hooking up to a UI button and
 * invokes the same-named static Action. Listeners subscribe to the static fields, so they need no
 * reference to the component, and the empty default delegates keep a click with no listeners from
 * throwing.
 */
using System;
using UnityEngine;

namespace SolraVio
{


    public class MenuEventGameOver : MonoBehaviour
    {
        public static Action OnBtnHome = delegate { };
        public static Action OnBtnReStart = delegate { };
        public static Action OnBtnShop = delegate { };
        public static Action OnBtnLikeFB = delegate { };
        public static Action OnBtnLeaderBoard = delegate { };
        public static Action OnBtnShare = delegate { };
        public static Action OnBtnAchiev = delegate { };

        public void BtnAchiev()
        {
            OnBtnAchiev();
        }

        public void BtnHome()
        {
            OnBtnHome();
        }

        public void BtnReStart()
        {
            OnBtnReStart();
        }

        public void BtnShop()
        {
            OnBtnShop();
        }

        public void BtnLikeFB()
        {
            OnBtnLikeFB();
        }
        public void BtnLeaderBoard()
        {
            OnBtnLeaderBoard();
        }
        public void BtnShare()
        {
            OnBtnShare();
        }

    }
}
